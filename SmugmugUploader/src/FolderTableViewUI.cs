using System;

using Foundation;
using AppKit;

namespace SmugmugUploader
{
	[Register ("FolderTableViewUI")]
	public class FolderTableViewUI : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public FolderTableViewUI (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public FolderTableViewUI (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion

		[Outlet]
		NSTextField nameLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (nameLabel != null) {
				nameLabel.Dispose ();
				nameLabel = null;
			}
		}
	}
}
