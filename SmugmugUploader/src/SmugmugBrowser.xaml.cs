/*
 * Runs a three-legged OAuth 1.0 sign-in with Smugmug inside an embedded browser window and records
 * the resulting account. AuthenticateSmugmug has to run first. It fetches a request token, stores
 * it in GlobalConstFile and points the browser at the signed authorize page. When the browser
 * later lands on the callback address, the load-complete handler trades that request token for an
 * access token and checks it. It then reads the user's id and name, saves a new account to the
 * database and tells the main window to list it. The two steps share the token and secret only
 * through GlobalConstFile's static fields.
 */
using System;
using System.Net;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows;

namespace SmugmugUploader
{
    public partial class SmugmugBrowser : Window
    {
        /// <summary>
        /// Main window that receives the new account; it is used only after a successful sign-in.
        /// </summary>
        private MainWindow mainFrm;
        /// <summary>
        /// Set once the callback address is seen. The load handler's catch shows an error only when
        /// this is true, so errors from frames that are not the callback stay silent.
        /// </summary>
        public  bool authenticated = false;
        /// <summary>
        /// Compared upper-cased with "NEW" and "OLD" to pick how the main window lists the account;
        /// any other value saves the account without updating the list.
        /// </summary>
        private string callingWindow = "";
        /// <summary>
        /// Query part of the callback address, leading "?" included, for example
        /// "?oauth_token=abc".
        /// </summary>
        public string urlToPass = "";

        /// <summary>
        /// Any exception while building the window is swallowed, which leaves mainFrm unset.
        /// </summary>
        public SmugmugBrowser(MainWindow mainLoc,string callingWindow)
        {
            try
            {
                InitializeComponent();
                mainFrm = mainLoc;
                this.callingWindow = callingWindow;
            }
            catch (Exception ex)
            {

            }
        }

        #region Authenticate Smugmug
        /// <summary>
        /// Runs legs one and two of the sign-in; the third runs in
        /// webBrowser_Awesomium_LoadingFrameComplete once the browser reaches the callback. Nothing
        /// is returned, and success shows only as the browser navigating.
        /// </summary>
        public void AuthenticateSmugmug()
        {
            try
            {
                string normUrl, normParams;

                //First Request 
                OAuth.OAuthBase objOauth = new OAuth.OAuthBase();

                try
                {
                    Uri uri = new Uri("https://api.smugmug.com/services/oauth/getRequestToken.mg");
                    string consumerKey = GlobalConstFile.Smugmug_CONSUMER_KEY;
                    string consumerSecret = GlobalConstFile.Smugmug_CONSUMER_SECRET;
                    string timeStamp = objOauth.GenerateTimeStamp();
                    string nonce = objOauth.GenerateNonce();
                    objOauth.includeVersion = true;
                    // Signed with an empty token and secret because no token exists yet. The
                    // signature covers this timestamp and nonce, so the same values must reach the
                    // query string, which they do through normParams.
                    string sig = objOauth.GenerateSignature(uri, consumerKey, consumerSecret, "", "", "GET", timeStamp, nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out normUrl, out normParams);

                    // normParams already holds the oauth_ parameters in signed order, so only the
                    // URL-encoded signature is appended.
                    string resultUrl = normUrl + "?" + normParams + "&oauth_signature=" + objOauth.UrlEncode(sig);

                    var myUri = new Uri(resultUrl);
                    HttpWebRequest WebReq = (HttpWebRequest)WebRequest.Create(myUri);
                    string tokenResp;
                    using (HttpWebResponse resp = (HttpWebResponse)WebReq.GetResponse())
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(resp.GetResponseStream()))
                        tokenResp = sr.ReadToEnd();
                    // A reply missing either field leaves the window blank and shows no message.
                    if (tokenResp.Contains("oauth_token=") && tokenResp.Contains("oauth_token_secret="))
                    {
                        // Parsed by position: "oauth_token=abc&oauth_token_secret=def" gives "abc"
                        // and "def". The values go into static fields because the callback handler
                        // signs leg three with them.
                        GlobalConstFile.RespToken_Smg = tokenResp.Split('&')[0].Replace("oauth_token=", "");
                        GlobalConstFile.RespSecret_Smg = tokenResp.Split('&')[1].Replace("oauth_token_secret=", "");

                        // 2nd Request 
                        uri = new Uri("https://api.smugmug.com/services/oauth/authorize.mg?Access=Full&Permissions=Modify");
                        timeStamp = objOauth.GenerateTimeStamp();
                        nonce = objOauth.GenerateNonce();
                        objOauth.includeVersion = true;
                        // Signed with the request token and secret just received.
                        sig = objOauth.GenerateSignature(uri, consumerKey, consumerSecret, GlobalConstFile.RespToken_Smg, GlobalConstFile.RespSecret_Smg, "GET", timeStamp, nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out normUrl, out normParams);

                        resultUrl = normUrl + "?" + normParams + "&oauth_signature=" + objOauth.UrlEncode(sig);

                        myUri = new Uri(resultUrl);
                        this.Title = "Smugmug Authenticaiton";

                        // The authorize page is shown rather than fetched so the user can sign in
                        // there; the load-complete handler reacts when the browser reaches the
                        // callback address.
                        webBrowser_Awesomium.Source = myUri;
                    }
                }
                catch (Exception ex1)
                {
                    // Offline or the keys were refused: without a request token there is no
                    // sign-in page to show.
                    MessageBox.Show("Could not reach Smugmug. Please check your internet connection and try again.", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region GetBrowser LoadComplete
        /// <summary>
        /// Runs after every frame load but acts only on the callback address. Legs three and four
        /// run synchronously here, and the window closes when they finish or fail after the
        /// callback is seen.
        /// </summary>
        private void webBrowser_Awesomium_LoadingFrameComplete(object sender, Awesomium.Core.FrameEventArgs e)
        {
            try
            { 
                string navigatedUrl = e.Url.ToString();
                if (navigatedUrl.ToString().Contains("https://www.photo-backup.example/"))
                {
                    // Set before any request so that a failure below is reported by the catch.
                    authenticated = true;

                    Uri myUri = new Uri(navigatedUrl);

                    urlToPass = myUri.Query;

                    //3rd Request 
                    OAuth.OAuthBase obAuth = new OAuth.OAuthBase();
                    // Leg three: trade the approved request token for an access token.
                    Uri uri = new Uri("https://api.smugmug.com/services/oauth/getAccessToken.mg");
                    string consumerKey = GlobalConstFile.Smugmug_CONSUMER_KEY;
                    string consumerSecret = GlobalConstFile.Smugmug_CONSUMER_SECRET;
                    string timeStamp = obAuth.GenerateTimeStamp();
                    string nonce = obAuth.GenerateNonce();
                    obAuth.includeVersion = true;
                    string normUrl, normParams;
                    // Still signed with the request token stored by AuthenticateSmugmug, so that
                    // method must have run earlier in the same process.
                    string sig = obAuth.GenerateSignature(uri, consumerKey, consumerSecret, GlobalConstFile.RespToken_Smg, GlobalConstFile.RespSecret_Smg, "GET", timeStamp, nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out normUrl, out normParams);

                    string resultUrl = normUrl + "?" + normParams + "&oauth_signature=" + obAuth.UrlEncode(sig);

                    Uri resuri = new Uri(resultUrl);
                    HttpWebRequest WebReq = (HttpWebRequest)WebRequest.Create(resuri);
                    string tokenResp;
                    using (HttpWebResponse resp = (HttpWebResponse)WebReq.GetResponse())
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(resp.GetResponseStream()))
                        tokenResp = sr.ReadToEnd();

                    if (tokenResp.Contains("oauth_token=") && tokenResp.Contains("oauth_token_secret="))
                    {
                        // Overwrites the request token with the access token. If the reply lacks
                        // the fields, the request token stays, and leg four checks that one
                        // instead.
                        GlobalConstFile.RespToken_Smg = tokenResp.Split('&')[0].Replace("oauth_token=", "");
                        GlobalConstFile.RespSecret_Smg = tokenResp.Split('&')[1].Replace("oauth_token_secret=", "");
                    }

                    //4th Request
                    uri = new Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.auth.checkAccessToken");
                    consumerKey = GlobalConstFile.Smugmug_CONSUMER_KEY;
                    consumerSecret = GlobalConstFile.Smugmug_CONSUMER_SECRET;
                    timeStamp = obAuth.GenerateTimeStamp();
                    nonce = obAuth.GenerateNonce();
                    obAuth.includeVersion = true;
                    // Leg four asks the REST endpoint, which replies in XML, whether the stored
                    // token is valid.
                    sig = obAuth.GenerateSignature(uri, consumerKey, consumerSecret, GlobalConstFile.RespToken_Smg, GlobalConstFile.RespSecret_Smg, "GET", timeStamp, nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out normUrl, out normParams);

                    resultUrl = normUrl + "?" + normParams + "&oauth_signature=" + obAuth.UrlEncode(sig);

                    resuri = new Uri(resultUrl);
                    WebReq = (HttpWebRequest)WebRequest.Create(resuri);
                    using (HttpWebResponse resp = (HttpWebResponse)WebReq.GetResponse())
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(resp.GetResponseStream()))
                        tokenResp = sr.ReadToEnd();

                    // A reply whose stat is "fail" means an invalid token, and no user is read; a
                    // "fail" inside the user's name does not count.
                    if (!tokenResp.Contains("stat=\"fail\""))
                    {

                        // The XML reply is converted to JSON so the user fields can be read by
                        // path.
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(tokenResp);
                        string resp2 = JsonConvert.SerializeXmlNode(doc);

                        JObject reply = JObject.Parse(resp2);
                        // Expects rsp/Auth/User with id and Name attributes; JSON conversion of
                        // XML prefixes attributes with "@". A missing node throws into the outer
                        // catch, which says so and closes the window.
                        string[] arr = new string[] { reply["rsp"]["Auth"]["User"]["@id"].ToString(), reply["rsp"]["Auth"]["User"]["@Name"].ToString() };

                        GlobalConstFile.Smugmug_User_ID = arr[0];
                        GlobalConstFile.Smugmug_User_Name = arr[1];

                        //Add to DB AccountDetails 
                        bool accountExist = GlobalConstFile.checkFolderOrAccountExist("", "account", GlobalConstFile.Smugmug_User_ID);
                        // Duplicates are keyed on the Smugmug user id. An existing account gets
                        // only a message and keeps its stored tokens.
                        if (!accountExist)
                        {
                            // Saves the access token and secret together with the user name and
                            // id.
                            GlobalConstFile.addFolderOrAccountDetailsIntoDB("account"
                               , GlobalConstFile.Smugmug_User_Name
                               , "", GlobalConstFile.Smugmug_User_ID, GlobalConstFile.RespToken_Smg, GlobalConstFile.RespSecret_Smg
                           );

                            GlobalConstFile.updateAccountInfoInMainDB(GlobalConstFile.SmugmugUploader_UserEmail, GlobalConstFile.Smugmug_User_Name, GlobalConstFile.Smugmug_User_ID);

                            //Add to List
                            if (this.callingWindow.ToUpper() == "NEW")
                            {
                                // The two branches differ only in the tag passed on. Each one then
                                // calls GetAddedFolders_exist on the main window.
                                this.mainFrm.AddNewAccountToList(arr[1],"NEW");
                                this.mainFrm.GetAddedFolders_exist();
                            }
                            else if (this.callingWindow.ToUpper() == "OLD")
                            {
                                this.mainFrm.AddNewAccountToList(arr[1], "OLD");
                                this.mainFrm.GetAddedFolders_exist();
                            }
                        }
                        else
                        {
                            MessageBox.Show("Account already added.", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Token invalid/expired.", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }

                    // Reached on every path through the callback branch that did not throw,
                    // including a duplicate account or an invalid token.
                    this.Close();

                }

            }
            catch (Exception ex)
            {
                // The exchange failed or the reply was not as expected, so the account is not
                // saved: say so and close, rather than leave the window open.
                if (authenticated)
                {
                    MessageBox.Show("Your Smugmug account could not be connected. Please try again.", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    this.Close();
                }
            }
        }
        #endregion
    }
}
