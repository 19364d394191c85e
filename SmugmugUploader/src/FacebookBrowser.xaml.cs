/*
 * Facebook sign-in through the implicit flow: the login dialog redirects with the access token in
 * the URL, the Graph API's "me?fields=email" gives the account's email with that token, and the
 * email is handed to the main window.
 */
using System;
using System.Net;
using System.Text;
using System.Windows;
using Newtonsoft.Json.Linq;

namespace SmugmugUploader.FacebookLogin
{
    public partial class FacebookBrowser : Window
    {
        private const string AUTH_URI = "https://www.facebook.com/dialog/oauth";
        private const string REDIRECT_URI = "https://www.facebook.com/connect/login_success.html";
        private const string GRAPH_URI = "https://graph.facebook.com/";

        public static string _FacebookAppId = "YOUR_FACEBOOK_APP_ID";
        public static string _FacebookExtendedPermissions = "user_about_me,email";

        private MainWindow mainFrm;

        public FacebookBrowser(MainWindow mainLoc)
        {
            InitializeComponent();
            mainFrm = mainLoc;
        }

        public void AuthenticateFacebook()
        {
            webBrowser_Awesomium.Source = new Uri(string.Format("{0}?client_id={1}&redirect_uri={2}&response_type=token&display=popup&scope={3}",
                AUTH_URI, _FacebookAppId, Uri.EscapeDataString(REDIRECT_URI), _FacebookExtendedPermissions));
        }

        /// <summary>
        /// Every page load lands here; only the redirect that carries access_token goes on to read
        /// the email.
        /// </summary>
        private void webBrowser_Awesomium_LoadingFrameComplete(object sender, Awesomium.Core.FrameEventArgs e)
        {
            try
            {
                string url = e.Url.ToString();
                int tokenAt = url.IndexOf("access_token=");
                if (url.StartsWith(REDIRECT_URI) && tokenAt >= 0)
                {
                    string accessToken = url.Substring(tokenAt + "access_token=".Length).Split('&')[0];
                    using (WebClient wc = new WebClient())
                    {
                        wc.Encoding = Encoding.UTF8;
                        string email = JObject.Parse(wc.DownloadString(GRAPH_URI + "me?fields=email&access_token=" + accessToken))["email"].ToString();
                        if (email != string.Empty)
                        {
                            mainFrm.GetCallFromGoogleFacebookBrowser(email);
                            Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
