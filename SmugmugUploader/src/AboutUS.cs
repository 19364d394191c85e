using System;
using System.Linq;
using Foundation;
using AppKit;
using ObjCRuntime;

namespace SmugmugUploader
{
    [Register("AboutUS")]
    public class AboutUS : NSWindow
    {
        #region Constructors
        // Called when created from unmanaged code
        public AboutUS(IntPtr handle)
            : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public AboutUS(NSCoder coder)
            : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            
        }
		#endregion
    }
}
