using System;
using System.Linq;
using Foundation;
using AppKit;
using ObjCRuntime;

namespace SmugmugUploader
{
	[Register("AboutUSWindow")]
	public class AboutUSWindow : NSWindow
	{
		#region Constructors
		
		// Called when created from unmanaged code
		public AboutUSWindow (IntPtr handle) : base (handle)
		{
		    Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public AboutUSWindow (NSCoder coder) : base (coder)
		{
		    Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion
		
		#region Private Variables

		#region Outlets
		[Outlet]
		AppKit.NSTextField buildLabel { get; set; }
		[Outlet]
		AppKit.NSTextField versionLabel { get; set; }
		#endregion
		#endregion

		#region Private Methods
		//Releases the Designer Outlets.
		void ReleaseDesignerOutlets ()
		{
		    if (versionLabel != null) {
		        versionLabel.Dispose ();
		        versionLabel = null;
		    }
		    if (buildLabel != null) {
		        buildLabel.Dispose ();
		        buildLabel = null;
		    }
		}
		#endregion
	}
}
