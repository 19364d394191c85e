/*
 * Runs the about window loaded from the AboutUS nib: once the nib has connected the outlets,
 * AwakeFromNib writes fixed version and build strings into two labels. ReleaseDesignerOutlets
 * disposes of the three text-field outlets and sets them to null.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;
using ObjCRuntime;

namespace SmugmugUploader
{
	[Register("AboutUSController")]
	public class AboutUSController : NSWindowController
	{
		#region Constructors

		// Called when created from unmanaged code
		public AboutUSController (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public AboutUSController (NSCoder coder) : base (coder)
		{
		}
		
		// Call to load from the XIB/NIB file
		public AboutUSController () : base ("AboutUS")
		{
		}

		/// <summary>
		/// Runs after the nib has connected the outlets, so the labels can be filled here; in the
		/// constructors they are not yet connected.
		/// </summary>
		public override void AwakeFromNib ()
		{
		    base.AwakeFromNib ();
		
		    NSMutableAttributedString mutableAttributedString = new NSMutableAttributedString("team@photobackup.example");
                NSRange rng = new NSRange(0, mutableAttributedString.Length);
                NSUrl aURL = new NSUrl("http://google.com/");

		    versionNoLabel.StringValue = "1.0.0.0";
		    buildNoLabel.StringValue = "03";
		    
		
		}
		
		#endregion

		#region Helper Methods

		// Shortcut for accessing the typed window
		public new AboutUS Window {
		    // Casts the base window to AboutUS; the cast throws InvalidCastException if the nib's
		    // window is of another class.
		    get { return (AboutUS)base.Window; }
		}

		#endregion

		#region Private Variables

		#region Outlets
		[Outlet]
	    AppKit.NSTextField buildNoLabel {get; set;}
	
	    [Outlet]
	    AppKit.NSTextField teampbm {get; set;}
	
	    [Outlet]
	    AppKit.NSTextField versionNoLabel {get; set;}
		#endregion
		#endregion

		#region Private Methods
		//Releases the Designer Outlets.
		void ReleaseDesignerOutlets ()
		{
		    // Each outlet is disposed and then set to null, so a second call finds all three null
		    // and does nothing.
		    if (versionNoLabel != null) {
		        versionNoLabel.Dispose ();
		        versionNoLabel = null;
		    }
		    if (buildNoLabel != null) {
		        buildNoLabel.Dispose ();
		        buildNoLabel = null;
		    }
		    if (teampbm != null) {
		        teampbm.Dispose ();
		        teampbm = null;
		    }
		}
		#endregion
	}
}
