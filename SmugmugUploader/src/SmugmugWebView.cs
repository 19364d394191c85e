/*
 * Declares the AppKit window class that the SmugmugWebView nib instantiates. It only forwards the
 * native handle and coder construction paths and the nib-awake call to NSWindow, and keeps no
 * state of its own.
 */
using System;
using System.Linq;

using Foundation;
using AppKit;

using Facebook;
using ObjCRuntime;
using WebKit;

namespace SmugmugUploader
{
    [Register ("SmugmugWebView")]
    public class SmugmugWebView : NSWindow
    {
        #region Constructors
        // Called when created from unmanaged code
        public SmugmugWebView (IntPtr handle) : base (handle)
        {
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public SmugmugWebView (NSCoder coder) : base (coder)
        {
        }
        
        public  override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
        }
        #endregion
    }
}
