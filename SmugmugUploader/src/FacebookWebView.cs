/*
 * Declares the AppKit window class that the Facebook sign-in nib instantiates. It only forwards
 * the native handle and coder construction paths and the nib-awake call to NSWindow.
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
	[Register ("FacebookWebView")]
	public class FacebookWebView : NSWindow
	{
		#region Constructors
		// Called when created from unmanaged code
		public FacebookWebView (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public FacebookWebView (NSCoder coder) : base (coder)
		{
		}
		public  override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
		#endregion
	}
}
