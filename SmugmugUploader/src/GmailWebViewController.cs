/*
 * Drives Google sign-in through the authorization-code flow with the out-of-band redirect. When
 * the nib wakes, it wipes the cookies and loads the consent URL, then checks each finished load
 * for a page title carrying the code. The code is exchanged for tokens by a form POST, and the
 * bearer token then fetches the profile. The email is stored in GlobalConstFile.GoogleEmail,
 * handed to the parent MainWindowController and logged by a BackgroundWorker before the window
 * closes.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Text;
using System.IO;

using Foundation;
using AppKit;
using WebKit;
using System.Web.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SmugmugUploader
{
	[Register ("GmailWebViewController")]
	public class GmailWebViewController : NSWindowController
	{
		#region Constructors
		private const string AUTH_URI = "https://accounts.google.com/o/oauth2/auth";
		/// <summary>
		/// With this redirect, no server receives the code; the handler reads it from the page
		/// title. The same value is sent again when the code is exchanged.
		/// </summary>
		private const string REDIRECT_URI = "urn:ietf:wg:oauth:2.0:oob";
		private const string GET_ACCESS_TOKEN_URI = "https://accounts.google.com/o/oauth2/token";
		private const string GET_USER_PROFILE_URI = "https://www.googleapis.com/oauth2/v1/userinfo";

		private const string SCOPE_USER_EMAIL = "https://www.googleapis.com/auth/userinfo.email";
		private const string SCOPE_GMAIL = "https://mail.google.com/";

		private const string RESPONSE_TYPE_CODE = "code";

		public static string CLIENT_ID_gmail = "YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com";
		public static string CLIENT_SECRET_gmail = "YOUR_GOOGLE_CLIENT_SECRET";
		/// <summary>
		/// Created only by the constructor that takes a MainWindowController; it posts the
		/// registration line off the UI thread.
		/// </summary>
		BackgroundWorker bgw_putIntoLogEntries;
		private MainWindowController parentObj;
		/// <summary>
		/// Backs Running: true while sign-in is under way, false after Close.
		/// </summary>
		bool running = true;

		// Called when created from unmanaged code
		public GmailWebViewController (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public GmailWebViewController (NSCoder coder) : base (coder)
		{
		}

		public GmailWebViewController(MainWindowController frmparentDravotiaL) : base ("GmailWebView")
		{
			parentObj = frmparentDravotiaL;

			bgw_putIntoLogEntries = new BackgroundWorker ();
			bgw_putIntoLogEntries.DoWork += bgw_putIntoLogEntries_DoWork;
			bgw_putIntoLogEntries.RunWorkerCompleted += bgw_putIntoLogEntries_RunWorkerCompleted;
		}

		public GmailWebViewController() : base("GmailWebView")
		{
			
		}

		void bgw_putIntoLogEntries_DoWork (object sender, DoWorkEventArgs e)
		{
			try {
				string upload_url = e.Argument.ToString ();
				// Any logging failure is swallowed here, so it can't affect sign-in. The posting
				// time is appended after the caller's own timestamp.
				GlobalConstFile.postToLogentries (GlobalConstFile.token_log_smugmug, upload_url + System.DateTime.Now);	
			} catch (Exception) {
			}
		}

		void bgw_putIntoLogEntries_RunWorkerCompleted (object sender, RunWorkerCompletedEventArgs e)
		{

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

		public void GoogleAuthentication()
		{
			try
			{
                // AwakeFromNib sets the same close behaviour just before calling this method. A
                // close made by the user goes through Close, so Running is cleared.
                Window.WindowShouldClose += delegate
                {
                    Close();
                    return true;
                };

                Close();
                // Deletes every cookie in the app-wide shared storage, so no earlier session
                // reaches the consent page; this is done again just before the load.
                clearCookie();
				
                // Values are inserted without URL escaping. response_type=code asks for an
                // authorization code, and the scope requests only the user's email.
                Uri _loginUrl = new Uri(string.Format("{0}?response_type={1}&client_id={2}&redirect_uri={3}&scope={4}",
																	  AUTH_URI, RESPONSE_TYPE_CODE, CLIENT_ID_gmail, REDIRECT_URI,SCOPE_USER_EMAIL));

				Running = true;

                // Attached before the URL is set, so the first load is seen; each call adds one
                // more handler.
                gmweb.FinishedLoad += new EventHandler<WebFrameEventArgs>(HandleFinishedLoad);
                clearCookie();
                gmweb.MainFrameUrl = _loginUrl.AbsoluteUri;
			}
			catch (Exception ex)
			{
                Console.WriteLine(ex);
			}
		}

		public void HandleFinishedLoad(object sender, WebFrameEventArgs e)
		{
			try
			{
                var url = ((WebView)sender).MainFrameUrl.ToString();
                Console.WriteLine(url);
                    var title = ((WebView)sender).MainFrameTitle.ToString();
                    Console.WriteLine(title);

                    // The test ignores case, but Replace removes only the exact 'Success code='
                    // prefix. For example, the title 'Success code=XYZ' yields the code 'XYZ',
                    // while any other casing would keep the prefix.
                    if (title.ToUpper().Contains("SUCCESS CODE="))
                    {
                        string code = title.Replace("Success code=", string.Empty);
                        Console.WriteLine(code);
                        GetAccessTokenGmail(code);
                    }
			}
			catch (Exception ex)
			{
                Console.WriteLine(ex);
			}
		}

		/// <summary>
		/// Exchanges the code for tokens and fetches the profile. Every failure is written to the
		/// console and leaves the window open.
		/// </summary>
		public void GetAccessTokenGmail(string code)
		{
			try
			{
				// The code is put into the form body unescaped, and redirect_uri repeats the value
				// sent in the consent URL.
				string parameters = string.Format("client_id={0}&client_secret={1}&grant_type=authorization_code&code={2}&redirect_uri={3}",CLIENT_ID_gmail, CLIENT_SECRET_gmail, code, REDIRECT_URI);

				HttpWebRequest _httpWebRequest = (HttpWebRequest)WebRequest.Create(GET_ACCESS_TOKEN_URI);

				_httpWebRequest.KeepAlive = false;
				_httpWebRequest.ProtocolVersion = HttpVersion.Version10;
				_httpWebRequest.Method = "POST";

				byte[] _byteVersion = System.Text.Encoding.UTF8.GetBytes(parameters);
				_httpWebRequest.ContentType = "application/x-www-form-urlencoded";

				_httpWebRequest.ContentLength = _byteVersion.Length;

				Stream _stream = _httpWebRequest.GetRequestStream();
				_stream.Write(_byteVersion, 0, _byteVersion.Length);
				_stream.Close();

				// GetResponse throws a WebException for an error status, such as a rejected code,
				// and the catch below reports it.
				HttpWebResponse _httpWebResponse = (HttpWebResponse)_httpWebRequest.GetResponse();
				using (StreamReader _streamReader = new StreamReader(_httpWebResponse.GetResponseStream()))
				{
					string _responseText = _streamReader.ReadToEnd();
					JObject _jObject = JObject.Parse(_responseText.ToString());

					string _accessToken = _jObject["access_token"].ToString();
					// A reply for an account that has consented before has no refresh_token; it is
					// then null, as it is never used.
					string _refreshToken = (string)_jObject["refresh_token"];

					using (WebClient wc = new WebClient())
					{
						// The format string has no placeholder for the token, so the URL ends with
						// an empty access_token= and the token travels only in the Authorization
						// header.
						string _url_address = string.Format("{0}?access_token=", GET_USER_PROFILE_URI, _accessToken);
						wc.Headers.Add("Authorization", string.Format("Bearer  {0}", _accessToken));
						wc.Encoding = Encoding.UTF8;
						string _userInfo = wc.DownloadString(_url_address);

						JObject _jUserInfo = JObject.Parse(_userInfo.ToString());
						string _email = _jUserInfo["email"].ToString();
						// The email scope alone gives no name, which is then worked out below.
						string _userName = (string)_jUserInfo["name"] ?? String.Empty;

						// Falls back to the part before '@'; for example, 'name@host' gives
						// 'name'.
						if (_userName == String.Empty)
						{
							_userName = _email.Split('@')[0].ToString();
						}
						if (_email != string.Empty) 
						{
							// Set before the log check, so the branch below always finds
							// GoogleEmail non-empty and logs the Google address.
							GlobalConstFile.GoogleEmail = _email;
							parentObj.GetCallFromGoogleFacebookBrowser (_email);
							if (GlobalConstFile.GoogleEmail != string.Empty) {
								// RunWorkerAsync throws while the worker is busy, which would skip
								// the Close below, so this log post is dropped instead.
								if (bgw_putIntoLogEntries.IsBusy != true) {
									bgw_putIntoLogEntries.RunWorkerAsync ("Email > " + GlobalConstFile.GoogleEmail + "user registered" + DateTime.Now);	
								}
							} else {
								if (bgw_putIntoLogEntries.IsBusy != true) {
									bgw_putIntoLogEntries.RunWorkerAsync ("Email > " + GlobalConstFile.FacebookEmail + "user registered" + DateTime.Now);	
								}
							}
							Close ();
						}
					}
				}
			}
			catch(Exception ex) 
			{
				Console.WriteLine (ex);
			}
		}
		/// <summary>
		/// Performs the same exchange and profile lookup as GetAccessTokenGmail. On success it
		/// only records the email, notifies the parent and closes, and posts no log line.
		/// </summary>
		public void GetAccessTokenGmail1(string codeGmail)
		{
			try
			{
				string parameters = string.Format("client_id={0}&client_secret={1}&grant_type=authorization_code&code={2}&redirect_uri={3}",CLIENT_ID_gmail, CLIENT_SECRET_gmail, codeGmail, REDIRECT_URI);

				HttpWebRequest _httpWebRequest = (HttpWebRequest)WebRequest.Create(GET_ACCESS_TOKEN_URI);

				_httpWebRequest.KeepAlive = false;
				_httpWebRequest.ProtocolVersion = HttpVersion.Version10;
				_httpWebRequest.Method = "POST";

				byte[] _byteVersion = System.Text.Encoding.UTF8.GetBytes(parameters);
				_httpWebRequest.ContentType = "application/x-www-form-urlencoded";

				_httpWebRequest.ContentLength = _byteVersion.Length;

				Stream _stream = _httpWebRequest.GetRequestStream();
				_stream.Write(_byteVersion, 0, _byteVersion.Length);
				_stream.Close();

				HttpWebResponse _httpWebResponse = (HttpWebResponse)_httpWebRequest.GetResponse();
				using (StreamReader _streamReader = new StreamReader(_httpWebResponse.GetResponseStream()))
				{
					string _responseText = _streamReader.ReadToEnd();
					JObject _jObject = JObject.Parse(_responseText.ToString());

					string _accessToken = _jObject["access_token"].ToString();
					string _refreshToken = (string)_jObject["refresh_token"];

					using (WebClient wc = new WebClient())
					{
						string _url_address = string.Format("{0}?access_token=", GET_USER_PROFILE_URI, _accessToken);
						wc.Headers.Add("Authorization", string.Format("Bearer  {0}", _accessToken));
						wc.Encoding = Encoding.UTF8;
						string _userInfo = wc.DownloadString(_url_address);

						JObject _jUserInfo = JObject.Parse(_userInfo.ToString());
						string _email = _jUserInfo["email"].ToString();
						// The email scope alone gives no name, which is then worked out below.
						string _userName = (string)_jUserInfo["name"] ?? String.Empty;

						if (_userName == String.Empty)
						{
							_userName = _email.Split('@')[0].ToString();
						}
						if (_email != string.Empty) 
						{
							GlobalConstFile.GoogleEmail = _email;
							parentObj.GetCallFromGoogleFacebookBrowser (_email);
							Close ();
						}
					}
				}
			}
			catch(Exception ex) 
			{
				Console.WriteLine (ex);
			}
		}


		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
            Window.WindowShouldClose += delegate
            {
                Close();
                return true;
            };
			// Sign-in starts as soon as the nib wakes.
			GoogleAuthentication();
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
		#endregion
		//strongly typed window accessor
		public new GmailWebView Window {
			get {
				return (GmailWebView)base.Window;
			}
		}

		[Outlet]
		WebView gmweb { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (gmweb != null) {
				gmweb.Dispose ();
				gmweb = null;
			}
		}
	}
}
