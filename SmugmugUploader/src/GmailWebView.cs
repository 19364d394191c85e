/*
 * Declares the AppKit window for Google sign-in. It holds the same OAuth endpoint, scope and
 * client values as GmailWebViewController and keeps a reference to the main window controller.
 */
using System;

using Foundation;
using AppKit;
using WebKit;
using System.Web.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SmugmugUploader
{
	[Register ("GmailWebView")]
	public class GmailWebView : NSWindow
	{
		#region Constructors
		private const string AUTH_URI = "https://accounts.google.com/o/oauth2/auth";
		/// <summary>
		/// With this out-of-band redirect, Google shows the authorization code in the page instead
		/// of sending it to a server.
		/// </summary>
		private const string REDIRECT_URI = "urn:ietf:wg:oauth:2.0:oob";
		private const string GET_ACCESS_TOKEN_URI = "https://accounts.google.com/o/oauth2/token";
		private const string GET_USER_PROFILE_URI = "https://www.googleapis.com/oauth2/v1/userinfo";

		private const string SCOPE_USER_EMAIL = "https://www.googleapis.com/auth/userinfo.email";
		private const string SCOPE_GMAIL = "https://mail.google.com/";

		private const string RESPONSE_TYPE_CODE = "code";

		public static string CLIENT_ID_gmail = "YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com";
		public static string CLIENT_SECRET_gmail = "YOUR_GOOGLE_CLIENT_SECRET";
		private MainWindowController parentObj;

		// Called when created from unmanaged code
		public GmailWebView (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public GmailWebView (NSCoder coder) : base (coder)
		{
		}
		/// <summary>
		/// Stores the main window controller. This path goes through NSWindow's parameterless base
		/// constructor rather than loading from the nib.
		/// </summary>
		public GmailWebView (string x,MainWindowController mainObj) 
		{
			parentObj = mainObj;
		}
		public  override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
		#endregion
	}
}
