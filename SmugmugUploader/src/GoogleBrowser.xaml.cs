/*
 * Google sign-in through the authorization-code flow with the out-of-band redirect: the consent
 * page shows the code in its title ("Success code=..."), the code is exchanged for an access token
 * by a form POST, and the profile read with that token gives the email that is handed to the main
 * window.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using Newtonsoft.Json.Linq;

namespace SmugmugUploader.GoogleLogin
{
    public partial class GoogleBrowser : Window
    {
        private const string AUTH_URI = "https://accounts.google.com/o/oauth2/auth";
        private const string REDIRECT_URI = "urn:ietf:wg:oauth:2.0:oob";
        private const string GET_ACCESS_TOKEN_URI = "https://accounts.google.com/o/oauth2/token";
        private const string GET_USER_PROFILE_URI = "https://www.googleapis.com/oauth2/v1/userinfo";
        private const string SCOPE_USER_EMAIL = "https://www.googleapis.com/auth/userinfo.email";
        private const string RESPONSE_TYPE_CODE = "code";

        public static string CLIENT_ID_gmail = "YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com";
        public static string CLIENT_SECRET_gmail = "YOUR_GOOGLE_CLIENT_SECRET";

        private MainWindow mainFrm;

        public GoogleBrowser(MainWindow mainLoc)
        {
            InitializeComponent();
            mainFrm = mainLoc;
        }

        public void GoogleAuthentication()
        {
            webBrowser_Awesomium.Source = new Uri(string.Format("{0}?response_type={1}&client_id={2}&redirect_uri={3}&scope={4}",
                AUTH_URI, RESPONSE_TYPE_CODE, CLIENT_ID_gmail, REDIRECT_URI, SCOPE_USER_EMAIL));
        }

        private void webBrowser_Awesomium_LoadingFrameComplete(object sender, Awesomium.Core.FrameEventArgs e)
        {
            try
            {
                string title = webBrowser_Awesomium.Title;
                if (title.ToUpper().Contains("SUCCESS CODE="))
                {
                    GetAccessTokenGmail(title.Replace("Success code=", string.Empty));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Exchanges the code for an access token, reads the profile's email with it and, when
        /// there is one, hands it to the main window and closes.
        /// </summary>
        public void GetAccessTokenGmail(string code)
        {
            string parameters = string.Format("client_id={0}&client_secret={1}&grant_type=authorization_code&code={2}&redirect_uri={3}", CLIENT_ID_gmail, CLIENT_SECRET_gmail, code, REDIRECT_URI);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(GET_ACCESS_TOKEN_URI);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            byte[] body = Encoding.UTF8.GetBytes(parameters);
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }

            string accessToken;
            using (StreamReader reader = new StreamReader(request.GetResponse().GetResponseStream()))
            {
                accessToken = JObject.Parse(reader.ReadToEnd())["access_token"].ToString();
            }

            using (WebClient wc = new WebClient())
            {
                wc.Headers.Add("Authorization", "Bearer " + accessToken);
                wc.Encoding = Encoding.UTF8;
                string email = JObject.Parse(wc.DownloadString(GET_USER_PROFILE_URI))["email"].ToString();
                if (email != string.Empty)
                {
                    GlobalConstFile.GoogleEmail = email;
                    mainFrm.GetCallFromGoogleFacebookBrowser(email);
                    Close();
                }
            }
        }
    }
}
