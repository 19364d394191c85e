/*
 * Connects a Smugmug account through a three-step OAuth 1.0 flow shown in an embedded WebView.
 * AwakeFromNib starts AuthenticateSmugmug, which clears cookies, fetches a request token signed
 * with HMAC-SHA1, stores it in GlobalConstFile and loads the authorize page. Every finished page
 * load goes to HandleFinishedLoad; when the browser reaches the fixed return address while no user
 * ID is stored yet, it trades the request token for an access token, checks it through the REST
 * API and records the user. The token pair is shared through GlobalConstFile statics and
 * overwritten at each step, so the calls must run in this order. A new account is saved to the
 * databases, passed to the parent window's list, and logged by a background worker.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using Foundation;
using AppKit;
using ObjCRuntime;
using WebKit;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using OAuth;

namespace SmugmugUploader
{
    [Register("SmugmugWebViewController")]
    public class SmugmugWebViewController : NSWindowController
    {
        #region Private Variables
        /// <summary>
        /// Window controller that receives the new account; it is set only by the two-argument
        /// constructor.
        /// </summary>
        private MainWindowController parentObj;
        /// <summary>
        /// Compared after ToUpper with "NEW" and "OLD" to choose the mode passed to
        /// AddNewAccountToList, so "new" and "New" both match; any other value leaves the parent's
        /// list unchanged.
        /// </summary>
        private string callingWindow = string.Empty;
        bool running = true;

        /// <summary>
        /// Created only by the two-argument constructor; it posts one log line off the UI thread
        /// after an account is connected.
        /// </summary>
        private BackgroundWorker bgw_putIntoLogEntries;

		#region Outlets
		[Outlet]
		WebKit.WebView smugWebView { get; set; }
		#endregion

		#endregion

		#region Public Variables

		/// <summary>
		/// Holds the query part of the return URL, leading '?' included, e.g. "?oauth_token=abc"
		/// for a return URL ending in that query.
		/// </summary>
		public string urlToPass = string.Empty;
        /// <summary>
        /// Set true once the return address is reached; the catch in HandleFinishedLoad shows its
        /// error alert only when this is true, so failures on earlier page loads pass silently.
        /// </summary>
        public bool authenticated;
        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public SmugmugWebViewController(IntPtr handle)
            : base(handle)
        {
        }
        
        // Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public SmugmugWebViewController(NSCoder coder)
            : base(coder)
		{
		}
		
		// Call to load from the XIB/NIB file
        public SmugmugWebViewController()
            : base("SmugmugWebView")
		{
		}
		
        /// <summary>
        /// Loads the SmugmugWebView nib and wires the log worker's handlers; this constructor gives
        /// HandleFinishedLoad both a parent and a worker.
        /// </summary>
        public SmugmugWebViewController(MainWindowController frmparentDravotiaL, string callingWindow)
            : base("SmugmugWebView")
        {
            parentObj = frmparentDravotiaL;
            this.callingWindow = callingWindow;

            bgw_putIntoLogEntries = new BackgroundWorker();
            bgw_putIntoLogEntries.DoWork += new DoWorkEventHandler(bgw_putIntoLogEntries_DoWork);
            bgw_putIntoLogEntries.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_putIntoLogEntries_RunWorkerCompleted);
        }

		#endregion

		#region EventHandlers

        /// <summary>
        /// Starts the sign-in flow as soon as the nib is loaded, so the web view outlet is already
        /// connected when AuthenticateSmugmug uses it.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            AuthenticateSmugmug();
        }

        #endregion

        #region Background Workers
        
        /// <summary>
        /// e.Argument is the message given to RunWorkerAsync, which already ends in a time; the
        /// current time is appended again before posting. Any exception is swallowed, so a failed
        /// post shows nothing to the user.
        /// </summary>
        void bgw_putIntoLogEntries_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string rtrnVal = e.Argument.ToString();
                GlobalConstFile.postToLogentries(GlobalConstFile.token_log_smugmug, rtrnVal + DateTime.Now);
            }
            catch (Exception)
            {

            }
        }

        void bgw_putIntoLogEntries_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        #endregion

        #region Public Methods
        public void AuthenticateSmugmug()
        {
            try
            {
            	
                // Closing the window by its close button runs the overridden Close, which also
                // sets Running to false.
                Window.WindowShouldClose += (sender) => { Close(); return true; };
                
                // Removes stored cookies first so the sign-in page starts without an earlier
                // session.
                clearCookie();
                this.Close();
                string outUrl, outParams;
                
                OAuth.OAuthBase oAuth = new OAuth.OAuthBase();
                Running = true;
                try
                {
                    Uri uri = new Uri("https://api.smugmug.com/services/oauth/getRequestToken.mg");
                    string consumerKey = GlobalConstFile.Smugmug_CONSUMER_KEY;
                    string consumerSecret = GlobalConstFile.Smugmug_CONSUMER_SECRET;

                    string timeStamp = oAuth.GenerateTimeStamp();
                    string nonce = oAuth.GenerateNonce();
                    oAuth.includeVersion = true;

                    // Signs the request-token call with the consumer key and secret and an empty
                    // token and token secret; the normalized URL and parameters come back in
                    // outUrl and outParams, and the URL-encoded signature is appended last.
                    string signature = oAuth.GenerateSignature(uri, consumerKey, consumerSecret, String.Empty, String.Empty, "GET", timeStamp, nonce, OAuthBase.SignatureTypes.HMACSHA1, out outUrl, out outParams);
                    string strURI = outUrl + "?" + outParams + "&oauth_signature=" + oAuth.UrlEncode(signature);

                    Uri URI = new Uri(strURI);

                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(URI);
                    string responseString;
                    using (HttpWebResponse httpWResponse = (HttpWebResponse)webRequest.GetResponse())
                    using (StreamReader myReader = new StreamReader(httpWResponse.GetResponseStream()))
                        responseString = myReader.ReadToEnd();

                    // A good reply is form-encoded, e.g. "oauth_token=T&oauth_token_secret=S";
                    // splitting on '&' and stripping the names gives T and S, so the token must be
                    // the first pair and the secret the second. Without both fields no page is
                    // loaded and the view stays empty.
                    if (responseString.Contains("oauth_token=") && responseString.Contains("oauth_token_secret="))
                    {
                    	
                        GlobalConstFile.RespToken_Smg = responseString.Split('&')[0].Replace("oauth_token=", String.Empty);
                        GlobalConstFile.RespSecret_Smg = responseString.Split('&')[1].Replace("oauth_token_secret=", String.Empty);

                        // The authorize URL asks for full access with modify permission and is
                        // signed with the request token just stored.
                        uri = new Uri("https://api.smugmug.com/services/oauth/authorize.mg?Access=Full&Permissions=Modify");

                        timeStamp = oAuth.GenerateTimeStamp();
                        nonce = oAuth.GenerateNonce();
                        oAuth.includeVersion = true;

                        signature = oAuth.GenerateSignature(uri, consumerKey, consumerSecret, GlobalConstFile.RespToken_Smg, GlobalConstFile.RespSecret_Smg, "GET", timeStamp, nonce, OAuthBase.SignatureTypes.HMACSHA1, out outUrl, out outParams);
                        strURI = outUrl + "?" + outParams + "&oauth_signature=" + oAuth.UrlEncode(signature);

                        URI = new Uri(strURI);
                        
                        // The handler is attached before the URL is set, so the first load is seen
                        // too, and every later navigation inside the view also reaches
                        // HandleFinishedLoad.
                        smugWebView.FinishedLoad += HandleFinishedLoad;
                        smugWebView.MainFrameUrl = URI.AbsoluteUri;
                    }

                }
                catch (Exception)
                {
                    // Offline or the keys were refused: without a request token there is no
                    // sign-in page to load.
                    var alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "",
                        MessageText = "Could not reach Smugmug. Please check your internet connection and try again."
                    };
                    alert.AddButton("Ok");
                    alert.RunModal();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Does nothing until the frame URL contains the return address while Smugmug_User_ID is
        /// still empty; once an ID is stored, every later load is ignored.
        /// </summary>
        public void HandleFinishedLoad(object senders, WebFrameEventArgs e)
        {
            try
            {
                string curURL = ((WebView)senders).MainFrameUrl.ToString();
                Console.WriteLine(curURL);
                if (curURL.ToString().Contains("https://www.photobackup.example/") && GlobalConstFile.Smugmug_User_ID == String.Empty)
                {
                	authenticated = true;
                    Uri aURL = new Uri(curURL);

                    string parameters = aURL.Query;

                    urlToPass = parameters;

                    OAuthBase oAuth = new OAuthBase();
                    string outUrl, outParams;

                    // Trades the authorized request token for an access token, signing with the
                    // request token pair still held in GlobalConstFile.
                    Uri uri = new Uri("https://api.smugmug.com/services/oauth/getAccessToken.mg");
                    string consumerKey = GlobalConstFile.Smugmug_CONSUMER_KEY;
                    string consumerSecret = GlobalConstFile.Smugmug_CONSUMER_SECRET;

                    string timeStamp = oAuth.GenerateTimeStamp();
                    string nonce = oAuth.GenerateNonce();
                    oAuth.includeVersion = true;

                    string signature = oAuth.GenerateSignature(uri, consumerKey, consumerSecret, GlobalConstFile.RespToken_Smg, GlobalConstFile.RespSecret_Smg, "GET", timeStamp, nonce, OAuthBase.SignatureTypes.HMACSHA1, out outUrl, out outParams);
                    string strURI = outUrl + "?" + outParams + "&oauth_signature=" + oAuth.UrlEncode(signature);

                    Uri URI = new Uri(strURI);

                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(URI);
                    string responseString;
                    using (HttpWebResponse httpWResponse = (HttpWebResponse)webRequest.GetResponse())
                    using (StreamReader myReader = new StreamReader(httpWResponse.GetResponseStream()))
                        responseString = myReader.ReadToEnd();

                    // On success the shared pair is overwritten with the access token and secret,
                    // which every later call signs with; if either field is missing, the request
                    // token stays and the check below runs with it.
                    if (responseString.Contains("oauth_token=") && responseString.Contains("oauth_token_secret="))
                    {
                        GlobalConstFile.RespToken_Smg = responseString.Split('&')[0].Replace("oauth_token=", String.Empty);
                        GlobalConstFile.RespSecret_Smg = responseString.Split('&')[1].Replace("oauth_token_secret=", String.Empty);
                    }

                    // Verifies the access token against the 1.3.0 REST API; its XML reply carries
                    // the user's id and name as attributes of the User element.
                    uri = new Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.auth.checkAccessToken");
                    consumerKey = GlobalConstFile.Smugmug_CONSUMER_KEY;
                    consumerSecret = GlobalConstFile.Smugmug_CONSUMER_SECRET;

                    timeStamp = oAuth.GenerateTimeStamp();
                    nonce = oAuth.GenerateNonce();
                    oAuth.includeVersion = true;

                    signature = oAuth.GenerateSignature(uri, consumerKey, consumerSecret, GlobalConstFile.RespToken_Smg, GlobalConstFile.RespSecret_Smg, "GET", timeStamp, nonce, OAuthBase.SignatureTypes.HMACSHA1, out outUrl, out outParams);
                    strURI = outUrl + "?" + outParams + "&oauth_signature=" + oAuth.UrlEncode(signature);

                    URI = new Uri(strURI);

                    webRequest = (HttpWebRequest)WebRequest.Create(URI);
                    using (HttpWebResponse httpWResponse = (HttpWebResponse)webRequest.GetResponse())
                    using (StreamReader myReader = new StreamReader(httpWResponse.GetResponseStream()))
                        responseString = myReader.ReadToEnd();

                    // Only the reply's own status marks a failure, not "fail" inside the user's name.
                    if (!responseString.Contains("stat=\"fail\""))
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.LoadXml(responseString);
                        // Converting the XML to JSON turns attributes into "@"-prefixed keys, e.g.
                        // a User element with id="42" gives rsp.Auth.User["@id"] = "42". If an
                        // element is missing, the indexer returns null, the next lookup throws,
                        // and the outer catch handles it.
                        string jsonText = JsonConvert.SerializeXmlNode(xmldoc);

                        JObject objJsonData = JObject.Parse(jsonText);
                        string[] smugUserDetails = { objJsonData["rsp"]["Auth"]["User"]["@id"].ToString(), objJsonData["rsp"]["Auth"]["User"]["@Name"].ToString() };
                        GlobalConstFile.Smugmug_User_ID = smugUserDetails[0].ToString();
                        GlobalConstFile.Smugmug_User_Name = smugUserDetails[1].ToString();

                        // The log line names the Google email when one is set, otherwise the
                        // Facebook email; if the worker is still busy, the line is dropped.
                        if (GlobalConstFile.GoogleEmail != string.Empty)
                        {
                            if (!bgw_putIntoLogEntries.IsBusy)
                                bgw_putIntoLogEntries.RunWorkerAsync("Email > " + GlobalConstFile.GoogleEmail + "smugmug account added" + DateTime.Now);
                        }
                        else
                        {
                            if (!bgw_putIntoLogEntries.IsBusy)
                                bgw_putIntoLogEntries.RunWorkerAsync("Email > " + GlobalConstFile.FacebookEmail + "smugmug account added" + DateTime.Now);
                        }

                        // The account is stored only when its user ID is not yet in the database;
                        // the new row keeps the access token pair, and the main database entry
                        // gets the user's name and ID.
                        bool exist = GlobalConstFile.checkFolderOrAccountExist(String.Empty, "account", GlobalConstFile.Smugmug_User_ID);
                        if (!exist)
                        {
                            GlobalConstFile.addFolderOrAccountDetailsIntoDB("account", GlobalConstFile.Smugmug_User_Name, String.Empty, GlobalConstFile.Smugmug_User_ID,
                                                                            GlobalConstFile.RespToken_Smg, GlobalConstFile.RespSecret_Smg);
                            GlobalConstFile.updateAccountInfoInMainDB(GlobalConstFile.SmugmugUploader_UserEmail, GlobalConstFile.Smugmug_User_Name, GlobalConstFile.Smugmug_User_ID);
                            // The parent's list is refreshed only for a newly stored account; a
                            // duplicate goes to the alert instead.
                            if (this.callingWindow.ToUpper() == "NEW")
                            {
                                this.parentObj.AddNewAccountToList(smugUserDetails[1].ToString(), "NEW");

                                this.parentObj.GetAddedFolders_exist();
                            }
                            else if (this.callingWindow.ToUpper() == "OLD")
                            {
                                this.parentObj.AddNewAccountToList(smugUserDetails[1].ToString(), "OLD");

                                this.parentObj.GetAddedFolders_exist();
                            }
                        }
                        else
                        {
                        	var alert = new NSAlert
						    {
						        AlertStyle = NSAlertStyle.Informational,
						        InformativeText = "",
						        MessageText = "Account already added."
						    };
						    alert.AddButton("Ok");
						    var result = alert.RunModal();
                        }

                        this.Close();
                    }
                    else
                    {
                    	var alert = new NSAlert
					    {
					        AlertStyle = NSAlertStyle.Informational,
					        InformativeText = "",
					        MessageText = "Token invalid/expired."
					    };
					    alert.AddButton("Ok");
					    var result = alert.RunModal();
                    }

                    this.Close();
                }
            }
            catch (Exception)
            {
                // The exchange failed or the reply was not as expected, so the account is not
                // added: say so and close, rather than leave the window open.
                if (authenticated)
                {
                    var alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "",
                        MessageText = "Your Smugmug account could not be connected. Please try again."
                    };
                    alert.AddButton("Ok");
                    alert.RunModal();
                    this.Close();
                }
            }
        }
        #endregion

        #region Properties
        public bool Running
        {
            get { return running; }
            private set { running = value; }
        }
        #endregion

        /// <summary>
        /// Closes through the controller, then the window itself, and marks the flow as stopped;
        /// the WindowShouldClose handler also comes through here.
        /// </summary>
        public override void Close()
        {
            base.Close();
            this.Window.Close();
            Running = false;
        }
        
        #region private Methods
		
		/// <summary>
		/// Deletes every cookie in the process-wide shared storage, not only those set by this
		/// view.
		/// </summary>
		public void clearCookie()
		{
			var storage = NSHttpCookieStorage.SharedStorage;
		    var cookies = storage.Cookies;
		    foreach (NSHttpCookie cookie in cookies)
		    {
		        storage.DeleteCookie(cookie);
		    }
		}

		//Releases the Designer Outlets.
		void ReleaseDesignerOutlets()
		{
		    // Disposes of the web view outlet and sets it to null, so a second call does nothing.
		    if (smugWebView != null) {
		        smugWebView.Dispose();
		        smugWebView = null;
		    }
		}
		
		#endregion
		
        #region Helper Methods

        // Shortcut for accessing the typed window
        public new SmugmugWebView Window
        {
            // Casts the base window to SmugmugWebView; the cast throws InvalidCastException if the
            // nib's window is of another class.
            get { return (SmugmugWebView)base.Window; }
        }

        #endregion
    }
}
