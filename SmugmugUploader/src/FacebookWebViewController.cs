/*
 * Drives the Facebook sign-in window. When the nib wakes, it wipes the shared cookies, loads a
 * Facebook OAuth dialog in the embedded WebView and checks every finished load. When a load lands
 * on the redirect that carries the token, it reads the account's email through the Graph API,
 * starts a background log post, hands the email to the parent MainWindowController and closes.
 * Running stays true until Close clears it.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using Foundation;
using AppKit;
using WebKit;
using Facebook;

namespace SmugmugUploader
{
	[Register ("FacebookWebViewController")]
	public class FacebookWebViewController : NSWindowController
	{
		private MainWindowController parentObj;
		private BackgroundWorker bgw_putIntoLogEntries;

		public static string _FacebookAppId = "YOUR_FACEBOOK_APP_ID";
		public static string _FacebookExtendedPermissions = "user_about_me,email";
		protected FacebookClient _fb = new FacebookClient();
		bool running = true;

		#region Constructors
		public FacebookWebViewController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public FacebookWebViewController (NSCoder coder) : base (coder)
		{
		}

		public FacebookWebViewController () : base ("FacebookWebView")
		{
		}
			
		/// <summary>
		/// Only this constructor sets the parent that receives the email and the worker that posts
		/// the log line.
		/// </summary>
		public FacebookWebViewController (MainWindowController frmparentDravotiaL) : base ("FacebookWebView")
		{
			parentObj = frmparentDravotiaL;

			bgw_putIntoLogEntries = new BackgroundWorker ();
			bgw_putIntoLogEntries.DoWork += bgw_putIntoLogEntries_DoWork;
			bgw_putIntoLogEntries.RunWorkerCompleted += bgw_putIntoLogEntries_RunWorkerCompleted;
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			// The constructor has already run, so the parent and the worker exist when sign-in
			// starts.
			AuthenticateFacebook ();
		}

		void bgw_putIntoLogEntries_DoWork (object sender, DoWorkEventArgs e)
		{
			try {
				string upload_url = e.Argument.ToString ();
				// Runs on a worker thread. The caller's message already ends with a timestamp, and
				// the posting time is appended as well. Any failure is swallowed here, so logging
				// never disturbs sign-in.
				GlobalConstFile.postToLogentries (GlobalConstFile.token_log_smugmug, upload_url + System.DateTime.Now);	
			} catch (Exception) {
			}
		}

		void bgw_putIntoLogEntries_RunWorkerCompleted (object sender, RunWorkerCompletedEventArgs e)
		{
			
		}

		#endregion

		public FacebookOAuthResult FacebookOAuthResult { get; private set; }

		public void AuthenticateFacebook()
		{
			try
			{
                // Sends a close made by the user through Close, so Running is cleared, and then
                // lets the window close.
                Window.WindowShouldClose += delegate
                {
                    Close();
                    return true;
                };

                Close();
                // Deletes every cookie in the app's shared storage, not only Facebook's, so no
                // earlier session is sent to the login page.
                clearCookie();
				
				string appId = _FacebookAppId;
				string extendedPermissions = _FacebookExtendedPermissions;

				Uri _loginUrl = GenerateLoginUrl(appId, extendedPermissions);

				Running = true;

                // Attached before the URL is set, so the first load is seen; each call adds one
                // more handler.
                fbwebview.FinishedLoad += new EventHandler<WebFrameEventArgs>(HandleFinishedLoad);
                fbwebview.MainFrameUrl = _loginUrl.AbsoluteUri;

			}
			catch (Exception ex)
			{
                Console.WriteLine(ex);
			}
		}

		public bool Running
		{
			get
			{
				return running;
			}
			private set
			{
				running = value;
			}
		}

		public override void Close()
		{
			base.Close();
			this.Window.Close();
			Running = false;
		}

		public void clearCookie()
		{
			NSHttpCookieStorage storage = NSHttpCookieStorage.SharedStorage;
			NSHttpCookie[] cookies = storage.Cookies;

			foreach (NSHttpCookie cookie in cookies)
			{
				storage.DeleteCookie(cookie);
			}
		}

		public void HandleFinishedLoad(object sender, WebFrameEventArgs e)
		{
			try
			{
                var url = ((WebView)sender).MainFrameUrl.ToString();
				FacebookOAuthResult authResult;
				// Every page load lands here. Only the redirect carrying the OAuth result parses,
				// so login-form pages fall through.
				if (_fb.TryParseOAuthCallbackUrl(new Uri(url),out authResult))
				{
					FacebookOAuthResult = authResult;
					_fb.AccessToken = FacebookOAuthResult.AccessToken;
					object result = _fb.Get("me?fields=email");
					var dict = (IDictionary<string, object>)result;
					// Throws if the response has no email field, for instance when the permission
					// was declined. The catch below logs the exception and the window stays open.
					string email = dict["email"].ToString();
					if (email != string.Empty)
					{
						// Kept as the Facebook address, which the log lines below and later ones read.
						GlobalConstFile.FacebookEmail = email;
						// RunWorkerAsync throws while the worker is busy, which would skip the
						// callback and the close below, so the log post is dropped instead.
						if (bgw_putIntoLogEntries.IsBusy != true)
						{
							if (GlobalConstFile.GoogleEmail != string.Empty) 
							{
								bgw_putIntoLogEntries.RunWorkerAsync ("Email > " + GlobalConstFile.GoogleEmail + "user registered" + DateTime.Now);	
							}
							else 
							{
								bgw_putIntoLogEntries.RunWorkerAsync ("Email > " + GlobalConstFile.FacebookEmail + "user registered" + DateTime.Now);	
							}
						}
						parentObj.GetCallFromGoogleFacebookBrowser(email);
						Close();
					}
				}

			}
			catch (Exception ex)
			{
				Console.WriteLine (ex);
			}
		}


		/// <summary>
		/// Builds an implicit-flow dialog URL. response_type=token returns the token inside the
		/// redirect URL that HandleFinishedLoad parses, and display=popup asks for a layout suited
		/// to a small window.
		/// </summary>
		Uri GenerateLoginUrl(string appId,string extendedPermissions)
		{
			var parameters = new Dictionary<string, object>();
			parameters["client_id"] = appId;
			parameters["redirect_uri"] = "https://www.dravotia.com";
			parameters["response_type"] = "token";
			parameters["type"] = "user_agent";
			parameters["display"] = "popup";
			parameters["scope"] = extendedPermissions;

			return _fb.GetLoginUrl (parameters);
		}

		//strongly typed window accessor
		public new FacebookWebView Window {
			get {
				return (FacebookWebView)base.Window;
			}
		}

		[Outlet]
		WebView fbwebview { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (fbwebview != null) {
				fbwebview.Dispose ();
				fbwebview = null;
			}
		}
	}
}
