/*
 * Keeps the uploader's process-wide state in static fields and provides helpers for two stores: a
 * local SQLite file reached through mineraSqliteHelper, and a remote HTTP endpoint reached through
 * httpResponseFun. Every remote call posts an operation name, a table name and two JSON objects,
 * one of field values and one of filters, and select results are unwrapped from a success envelope
 * into a DataTable. verifyUserAndFix drives sign-up: it looks the email up, fills AffiliateCode
 * and user_id_mineraTUser, and creates the user row or the account-details row when either is
 * missing. The counter methods need user_id_mineraTUser to be set first. Most methods catch every
 * exception and return a default value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Threading;
using System.IO;
using System.Net.Mail;
using System.Net;
using System.Net.NetworkInformation;
using System.Data.SQLite;
using System.Windows;
using System.Collections.Concurrent;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Data;
using System.Net.Sockets;
using System.Web;

namespace SmugmugUploader
{
    public class GlobalConstFile
    {
        public static int freeUserQuota = 500;

        public static string AffiliateCode = "";
        public static string user_id_mineraTUser = "";

        public static bool informedUser = false;


        public static bool ShouldEnable = false;

        public static int countFoldersForScreenShot = 0;

        /// <summary>
        /// Builds the path of the local SQLite file under the roaming ApplicationData folder.
        /// DirectoryInfo only normalizes the path and does not create the folder, so the file may
        /// not exist yet when the path is returned.
        /// </summary>
        public static string smugmugUploaderAppDataFolderFileNameDb()
        {
            DirectoryInfo di = new DirectoryInfo(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\Fabrikam Labs\SmugmugUploader");
            return di.FullName + "\\smugmugUploader.sqlite";
        }

        #region Declarations

        public static bool reachedMainWorkingGrid = false;

        /// <summary>
        /// Created unsignaled, so any thread that waits on it blocks until some code calls Set.
        /// </summary>
        public static ManualResetEvent _busy_global = new ManualResetEvent(false);

        public static bool ShowCatchException = false;

        public static string userCurrentPlan = "";

        //main upload starts,files names and paths
        public static string[] directoriesArrayInGlobal;

        public static string GoogleEmail = "";

        public static string FacebookEmail = "";

        public static string SmugmugUploader_UserEmail = "";

        public static string Smugmug_CONSUMER_KEY = "YOUR_SMUGMUG_CONSUMER_KEY";

        public static string Smugmug_CONSUMER_SECRET = "YOUR_SMUGMUG_CONSUMER_SECRET";

        public static string RespToken_Smg = "";

        public static string RespSecret_Smg = "";

        public static string Smugmug_User_Name = "";

        public static string Smugmug_User_ID = "";


        public static List<string> listOfFilesToUpload = new List<string>();

        // Read by every folder row's upload thread while one of them adds albums.
        public static ConcurrentDictionary<String, String> dictAlbum_Smugmug = new ConcurrentDictionary<string, string>();


        #endregion Declarations

        public static int getTotalFilesQueuedForUpload = 0;

        public static StackPanel stkpnl_UC_AddNewAccount = new StackPanel();

        public static StackPanel stkpnl_UC_AddNewFolder = new StackPanel();

        /// <summary>
        /// A single shared connection object for the local database, built from the path above when
        /// the class is first used. scalarQuery runs its commands directly on this object and
        /// leaves it open. insertDeleteUpdateQuery and readerQuery each build their own short-lived
        /// connection from it instead.
        /// </summary>
        public static SQLiteConnection conForInsert = new SQLiteConnection("data source=" + smugmugUploaderAppDataFolderFileNameDb());

        /// <summary>
        /// Read from the appSettings section of the application configuration. When the key is
        /// absent the value is null; WebRequest.Create then throws, and httpResponseFun returns an
        /// empty string.
        /// </summary>
        public static string mineraEndpoint = System.Configuration.ConfigurationManager.AppSettings["mineraEndpoint"];
        /// <summary>
        /// Sent verbatim as the first field of every request body, so it already carries its own
        /// "key=" name.
        /// </summary>
        public static string mineraKey = "key=YOUR_API_KEY";

        /// <summary>
        /// Returns the hardware address of the first network interface, in enumeration order, whose
        /// address text is not empty. The text is hex digits without separators, for example
        /// 001A2B3C4D5E. If no interface has an address, it returns an empty string.
        /// </summary>
        public static string GetMACAddress()
        {
            // Use NetworkInterface class to get info about the network 
            // interfaces on the local computer

            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();

            string s = string.Empty;

            foreach (NetworkInterface n in interfaces)
            {
                // Once s is filled, later interfaces are skipped. An interface whose address text
                // is empty, such as loopback, leaves s empty, so the search moves on to the next
                // one.
                if (s == string.Empty)
                {
                    IPInterfaceProperties adapterProperties = n.GetIPProperties();

                    s = n.GetPhysicalAddress().ToString();
                }
            }

            return s;
        }

        /// <summary>
        /// Registers the given address in the local userInfo table when it is not there yet. It
        /// returns the number of rows the insert affected, which is 1 after a new insert. It
        /// returns 0 both when the address already exists and when any step throws, so 0 alone does
        /// not tell these cases apart.
        /// </summary>
        public static int MAC_AddressExistOrNot(String macAddress)
        {
            int res = 0;
            try
            {
                // Single quotes are doubled so the value stays inside the SQL string literal; for
                // example a'b becomes a''b.
                string sql = @"select mac_id from userInfo where mac_id='" + macAddress.Replace("'", "''") + "'";
                object obj = mineraSqliteHelper.scalarQuery(sql);
                // ExecuteScalar yields null when no row matches, which is the signal to insert.
                if (obj == null)
                {
                    string sql1 = @"INSERT INTO userInfo (mac_id,platform) VALUES ('" + macAddress.Replace("'", "''") + "', 'Windows')";
                    res = mineraSqliteHelper.insertDeleteUpdateQuery(sql1);
                }
                return res;
            }
            catch (Exception ex)
            {
                return res;
            }

        }

        /// <summary>
        /// Adds a row to folderAndAccountInfo unless checkFolderOrAccountExist finds a matching
        /// one. It returns true after an insert that did not throw, and false when a match exists
        /// or any step throws. A folderOrAccount value other than folder or account, in any case,
        /// never counts as existing, so such a row is always inserted.
        /// </summary>
        public static bool addFolderOrAccountDetailsIntoDB(String folderOrAccount, String folderOrUserName, String folderPath, String accountUser_id, String token, string token_secret)
        {
            string sql = "";

            int res = 0;
            try
            {
                if (checkFolderOrAccountExist(folderPath, folderOrAccount, accountUser_id) == false)
                {
                    // An empty account id selects the three-column form for a folder row. Any
                    // other id also writes the account id and both tokens; a null token in that
                    // branch throws inside the try, and the method returns false.
                    if (accountUser_id == "")
                    {
                        sql = @"INSERT INTO folderAndAccountInfo (folderOrAccount, folderOrUserName,folderFullPath) VALUES ('" + folderOrAccount.Replace("'", "''") + "','" + folderOrUserName.Replace("'", "''") + "','" + folderPath.Replace("'", "''") + "')";
                    }
                    else
                    {
                        sql = @"INSERT INTO folderAndAccountInfo (folderOrAccount, folderOrUserName,folderFullPath,userAccountId,token,token_secret) VALUES ('" + folderOrAccount.Replace("'", "''") + "','" + folderOrUserName.Replace("'", "''") + "','" + folderPath.Replace("'", "''") + "','" + accountUser_id.Replace("'", "''") + "','" + token.Replace("'", "''") + "','" + token_secret.Replace("'", "''") + "')";
                    }



                    res = mineraSqliteHelper.insertDeleteUpdateQuery(sql);
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Looks up a folder row by full path or an account row by account id, choosing the lookup
        /// by folderOrAccount compared case-insensitively. It returns true only when the scalar
        /// query finds a row. An unknown kind, no match or an exception all yield false, so a
        /// database error looks like "not found" to the caller.
        /// </summary>
        public static bool checkFolderOrAccountExist(String folderPath, String folderOrAccount, String accountUserId)
        {
            try
            {
                object obj = null;
                if (folderOrAccount.ToUpper() == "FOLDER")
                {
                    string sql = @"select folderFullPath from folderAndAccountInfo where folderFullPath='" + (folderPath.Replace("'", "''")) + "'";
                    obj = mineraSqliteHelper.scalarQuery(sql);
                }
                else if (folderOrAccount.ToUpper() == "ACCOUNT")
                {
                    string sql = @"select userAccountId from folderAndAccountInfo where userAccountId='" + accountUserId.Replace("'", "''") + "'";
                    obj = mineraSqliteHelper.scalarQuery(sql);
                }

                if (obj == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Brings the remote records for the email in line. When the user row exists, it stores the
        /// affiliate code and login id in the static fields, sets the Windows uploader flag, and
        /// creates the account-details row if there is none. When the user row does not exist, it
        /// registers the user, which in turn creates the account-details row. appName, platform and
        /// plan are passed on only in the registration branch. Errors are swallowed, so the static
        /// fields keep their old values if the lookup fails.
        /// </summary>
        public static void verifyUserAndFix(string email,string appName,string platform,string plan)
        {
            try
            {
                Dictionary<string, string> diWhere = new Dictionary<string, string>();
                Dictionary<string, string> diData = new Dictionary<string, string>();

                // The filter is loginEmail. The diData keys name the columns to return, and their
                // values are left empty.
                diWhere.Add("loginEmail", email);
                diData.Add("loginId", "");
                diData.Add("affiliateCode", "");

                string whereData = JsonConvert.SerializeObject(diWhere, Formatting.Indented);
                string selectData = JsonConvert.SerializeObject(diData, Formatting.Indented);

                string responseBack = httpResponseFun("select", "0", "pic_mineraTUser", whereData, selectData);
                // Unwraps the success envelope by cutting the prefix and removing the final
                // character, which is the envelope's closing brace. For example,
                // {"status":"success","data":[{"loginId":"7","affiliateCode":"x"}]} becomes
                // [{"loginId":"7","affiliateCode":"x"}]. An empty response from a failed call
                // makes Remove(-1) throw, which lands in the catch.
                responseBack = responseBack.Replace("{\"status\":\"success\",\"data\":", String.Empty);
                string data = responseBack.Remove(responseBack.Length - 1);
                DataTable dtUser = JsonConvert.DeserializeObject<DataTable>(data);

                // An empty array means the email has no user row yet.
                if (dtUser.Rows.Count > 0)
                {
                    AffiliateCode = dtUser.Rows[0]["affiliateCode"].ToString();
                    user_id_mineraTUser = dtUser.Rows[0]["loginId"].ToString();

                    updateExistingUserInMainDB(email);

                    Dictionary<string, string> diWhere1 = new Dictionary<string, string>();
                    Dictionary<string, string> diData1 = new Dictionary<string, string>();

                    diWhere1.Add("user_id", dtUser.Rows[0]["loginId"].ToString());
                    diData1.Add("id", "");

                    string whereData1 = JsonConvert.SerializeObject(diWhere1, Formatting.Indented);
                    string selectData1 = JsonConvert.SerializeObject(diData1, Formatting.Indented);

                    string responseBack1 = httpResponseFun("select", "0", "singleUploader_accountDetails", whereData1, selectData1);
                    responseBack1 = responseBack1.Replace("{\"status\":\"success\",\"data\":", String.Empty);
                    string data1 = responseBack1.Remove(responseBack1.Length - 1);

                    DataTable dtUser1 = JsonConvert.DeserializeObject<DataTable>(data1);

                    // An existing account-details row needs nothing more. Only a missing one is
                    // created, through a fresh lookup by email inside
                    // insertNewUserIntoDB_AccountTable.
                    if (dtUser1.Rows.Count > 0)
                    {
                    }
                    else
                    {
                        insertNewUserIntoDB_AccountTable(email);
                    }
                }
                else
                {
                    insertNewUserIntoDB_UserTable(email, appName, platform, plan);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sets smugmugUploader_windows to "1" on the user row matching the email, through the
        /// update operation. The parsed reply is not used.
        /// </summary>
        public static void updateExistingUserInMainDB(String loginEmail)
        {
            try
            {

                Dictionary<string, string> diWhere = new Dictionary<string, string>();
                Dictionary<string, string> diData = new Dictionary<string, string>();

                diWhere.Add("loginEmail", loginEmail);
                diData.Add("smugmugUploader_windows", "1");
                JObject jo1 = updateDatabase(diWhere, diData, "pic_mineraTUser");
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Makes a random code from a new GUID. Its 16 bytes encode to 24 base64 characters ending
        /// in "==". Dropping the padding leaves 22, and any '+' or '/' is removed as well. The
        /// result therefore has at most 22 letters and digits; for example, it has 20 if two such
        /// characters occurred.
        /// </summary>
        public static string createAffiliateCode()
        {
            Guid g = Guid.NewGuid();
            string GuidString = Convert.ToBase64String(g.ToByteArray());
            GuidString = GuidString.Replace("=", "");
            GuidString = GuidString.Replace("+", "");
            GuidString = GuidString.Replace("/", "");
            return GuidString;
        }

        /// <summary>
        /// Registers a new user row for the email with the Windows uploader flag, a fresh affiliate
        /// code and a random password, then creates the matching account-details row. The reply is
        /// not checked, so the account step runs even if registration failed; in that case it finds
        /// no user and does nothing.
        /// </summary>
        public static void insertNewUserIntoDB_UserTable(String loginEmail, String appName, String platform, String plan)
        {
            try
            {

                Dictionary<string, string> diWhere = new Dictionary<string, string>();
                Dictionary<string, string> diData = new Dictionary<string, string>();

                diWhere.Add("loginEmail", loginEmail);
                diWhere.Add("smugmugUploader_windows", "1");
                diWhere.Add("affiliateCode", createAffiliateCode());
                // Sign-in is through Google or Facebook; the password is random, so no one can log
                // in with the email alone.
                diWhere.Add("password", Guid.NewGuid().ToString("N"));

                string whereData = JsonConvert.SerializeObject(diWhere, Formatting.Indented);
                string selectData = JsonConvert.SerializeObject(diData, Formatting.Indented);

                // The two JSON strings are passed in swapped positions. As a result, the diWhere
                // values travel as the request's data field and the empty object {} travels as wh.
                string responseBack = httpResponseFun("register", "0", "pic_mineraTUser", selectData, whereData);

                insertNewUserIntoDB_AccountTable(loginEmail);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The argument is used as a login email. The method looks up that user's loginId, inserts
        /// an account-details row with user_id set to it, and then calls getUserIdOfEmail so that
        /// AffiliateCode and user_id_mineraTUser are filled. If no user row is found, nothing is
        /// inserted.
        /// </summary>
        public static void insertNewUserIntoDB_AccountTable(String returnUserId)
        {
            try
            {
                Dictionary<string, string> diWhere = new Dictionary<string, string>();
                Dictionary<string, string> diData = new Dictionary<string, string>();

                diWhere.Add("loginEmail", returnUserId);
                diData.Add("loginId", "");

                string whereData = JsonConvert.SerializeObject(diWhere, Formatting.Indented);
                string selectData = JsonConvert.SerializeObject(diData, Formatting.Indented);

                string responseBack = httpResponseFun("select", "0", "pic_mineraTUser", whereData, selectData);

                responseBack = responseBack.Replace("{\"status\":\"success\",\"data\":", String.Empty);
                string data = responseBack.Remove(responseBack.Length - 1);

                DataTable dtUser = JsonConvert.DeserializeObject<DataTable>(data);
                if (dtUser.Rows.Count > 0)
                {
                    Dictionary<string, string> diWhere1 = new Dictionary<string, string>();
                    Dictionary<string, string> diData1 = new Dictionary<string, string>();

                    diWhere1.Add("user_id", dtUser.Rows[0]["loginId"].ToString());

                    string whereData1 = JsonConvert.SerializeObject(diWhere1, Formatting.Indented);
                    string selectData1 = JsonConvert.SerializeObject(diData1, Formatting.Indented);

                    // As in registration, the row values go out in the data field and the empty
                    // object goes out in wh.
                    string responseBack1 = httpResponseFun("insert", "0", "singleUploader_accountDetails", selectData1, whereData1);

                    getUserIdOfEmail(returnUserId);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Posts an insert into uploader_Register with the email, app name, platform and plan. It
        /// uses the same swapped argument order, so these fields travel as data. The reply is
        /// discarded.
        /// </summary>
        public static void insertNewUserIntoDB(String loginEmail, String appName, String platform, String plan)
        {
            try
            {

                Dictionary<string, string> diWhere = new Dictionary<string, string>();
                Dictionary<string, string> diData = new Dictionary<string, string>();

                diWhere.Add("loginEmail", loginEmail);
                diWhere.Add("appName", appName);
                diWhere.Add("platform", platform);
                diWhere.Add("plan", plan);
                string whereData = JsonConvert.SerializeObject(diWhere, Formatting.Indented);
                string selectData = JsonConvert.SerializeObject(diData, Formatting.Indented);

                string responseBack = httpResponseFun("insert", "0", "uploader_Register", selectData, whereData);
            }
            catch (Exception ex)
            {
            }
        }

        #region ApiCall

        /// <summary>
        /// Posts one form-encoded request to mineraEndpoint and returns the raw response body. Any
        /// failure returns an empty string, including HTTP error statuses, which make GetResponse
        /// throw a WebException. Only data and wh are URL-encoded; op, ml and tb are inserted as
        /// given. The whereData parameter comes before selectData, but the body carries data before
        /// wh.
        /// </summary>
        public static string httpResponseFun(string op, string ml, string tb, string whereData, string selectData)
        {
            StreamReader reader = null;
            Stream stream = null;
            WebResponse res = null;
            // The body has this shape: the key field, then
            // &op=select&ml=0&tb=pic_mineraTUser&data=<encoded select JSON>&wh=<encoded where
            // JSON>, and finally &mineraVersion= with an empty value.
            string objRequestNew = mineraKey + "&op=" + op + "&ml=" + ml + "&tb=" + tb + "&data=" + HttpUtility.UrlEncode(selectData) + "&wh=" + HttpUtility.UrlEncode(whereData);
            objRequestNew = objRequestNew + "&mineraVersion=";
            string responseBack = "";

            try
            {
                WebRequest objRequest = WebRequest.Create(mineraEndpoint);

                objRequest.Method = "POST";

                // ContentLength must be the UTF-8 byte count, not the string length. It must be
                // set before the request stream is opened.
                byte[] byteArray = Encoding.UTF8.GetBytes(objRequestNew);

                objRequest.ContentType = "application/x-www-form-urlencoded";

                objRequest.ContentLength = byteArray.Length;

                stream = objRequest.GetRequestStream();
                stream.Write(byteArray, 0, byteArray.Length);
                // Closing the request stream completes the body before GetResponse sends it. The
                // same variable is then reused for the response stream.
                stream.Close();
                res = objRequest.GetResponse();

                Console.WriteLine(((HttpWebResponse)res).StatusDescription);
                //reading the HTTP content
                stream = res.GetResponseStream();
                reader = new StreamReader(stream);
                responseBack = reader.ReadToEnd();
                Console.WriteLine(responseBack);
                return responseBack;
            }
            catch (Exception ex)
            {
                return "";
            }
            finally
            {
                // Closes whatever was opened, on success and on failure alike. A stream that was
                // already closed can be closed again without error.
                if (reader != null) reader.Close();
                if (stream != null) stream.Close();
                if (res != null) res.Close();
            }
        }

        /// <summary>
        /// The photo plus video total for the account, written by both
        /// updateOrganizedPhotoCountInMainDB_Account overloads.
        /// </summary>
        public static int totalbackedUpCount = 0;

        /// <summary>
        /// Overwrites the account-details photo and video counts for the given user_id with the
        /// supplied values. totalbackedUpCount is set first, so it holds their sum even when the
        /// remote update fails; for example, 40 and 5 give 45.
        /// </summary>
        public static void updateOrganizedPhotoCountInMainDB_Account(String loginEmail,int phCount,int vdCount, string user_id_mineraTUser)
        {

            try
            {
                int total = phCount + vdCount;
                totalbackedUpCount = total;

                Dictionary<string, string> diWhere = new Dictionary<string, string>();
                Dictionary<string, string> diData = new Dictionary<string, string>();

                diWhere.Add("user_id", user_id_mineraTUser);
                diData.Add("smugmug_pic_count_windows", phCount.ToString());
                diData.Add("smugmug_vid_count_windows", vdCount.ToString());
                JObject jo = updateDatabase(diWhere, diData, "singleUploader_accountDetails");
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Adds one to the stored photo or video count, and to the monthly quota counter, by
        /// reading the row, incrementing and writing it back. Any value other than "photo", in any
        /// case, counts as a video. For example, a row with 10 photos, 3 videos and quota 12, given
        /// "Photo", becomes 11, 3 and 13, and totalbackedUpCount becomes 14.
        /// </summary>
        public static void updateOrganizedPhotoCountInMainDB_Account(String loginEmail, String photoOrVideo, string user_id_mineraTUser)
        {

            try
            {
                // Reset first, so the total stays 0 when the read fails or returns no row.
                totalbackedUpCount = 0;

                Dictionary<string, string> diWhere = new Dictionary<string, string>();
                Dictionary<string, string> diData = new Dictionary<string, string>();

                diWhere.Add("user_id", user_id_mineraTUser);
                diData.Add("smugmug_pic_count_windows", "");
                diData.Add("smugmug_vid_count_windows", "");
                diData.Add("monthly_quota_smugmug_windows", "");

                string whereData = JsonConvert.SerializeObject(diWhere, Formatting.Indented);//where
                string selectData = JsonConvert.SerializeObject(diData, Formatting.Indented);

                string responseBack = httpResponseFun("select", "0", "singleUploader_accountDetails", whereData, selectData);

                responseBack = responseBack.Replace("{\"status\":\"success\",\"data\":", String.Empty);
                string data = responseBack.Remove(responseBack.Length - 1);

                DataTable dtUser = JsonConvert.DeserializeObject<DataTable>(data);
                if (dtUser.Rows.Count > 0)
                {
                    int Ph = 0;
                    int Vd = 0;
                    int monthlyQuota = 0;
                    if (photoOrVideo.ToUpper() == "PHOTO")
                    {
                        // A missing or empty stored count converts from an empty string and throws
                        // a FormatException, which skips the write-back entirely.
                        Ph = Convert.ToInt32(dtUser.Rows[0]["smugmug_pic_count_windows"].ToString()) + 1;
                        Vd = Convert.ToInt32(dtUser.Rows[0]["smugmug_vid_count_windows"].ToString()) + 0;
                        monthlyQuota = Convert.ToInt32(dtUser.Rows[0]["monthly_quota_smugmug_windows"].ToString()) + 1;
                    }
                    else
                    {
                        Ph = Convert.ToInt32(dtUser.Rows[0]["smugmug_pic_count_windows"].ToString()) + 0;
                        Vd = Convert.ToInt32(dtUser.Rows[0]["smugmug_vid_count_windows"].ToString()) + 1;
                        monthlyQuota = Convert.ToInt32(dtUser.Rows[0]["monthly_quota_smugmug_windows"].ToString()) + 1;
                    }

                    totalbackedUpCount = Ph + Vd;

                    Dictionary<string, string> diWhere1 = new Dictionary<string, string>();
                    Dictionary<string, string> diData1 = new Dictionary<string, string>();

                    diWhere1.Add("user_id", user_id_mineraTUser);
                    diData1.Add("smugmug_pic_count_windows", Ph.ToString());
                    diData1.Add("smugmug_vid_count_windows", Vd.ToString());
                    diData1.Add("monthly_quota_smugmug_windows", monthlyQuota.ToString());
                    JObject jo = updateDatabase(diWhere1, diData1, "singleUploader_accountDetails");
                }

            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Returns "paid" when the first services_payments row for the email, filtered to
        /// service_type_name smugmug, carries that name in any case. It returns "free" when no row
        /// comes back. Any failure, including an empty reply, returns "" rather than "free", so
        /// callers must handle three outcomes.
        /// </summary>
        public static string getUserPaidOrFree(String email)
        {
            string result = "";
            try
            {



                Dictionary<string, string> diWhere = new Dictionary<string, string>();
                Dictionary<string, string> diData = new Dictionary<string, string>();

                diWhere.Add("loginEmail", email);
                diWhere.Add("service_type_name", "smugmug");
                diData.Add("id", "");
                diData.Add("service_type", "");
                diData.Add("service_type_name", "");

                string whereData = JsonConvert.SerializeObject(diWhere, Formatting.Indented);
                string selectData = JsonConvert.SerializeObject(diData, Formatting.Indented);

                string responseBack = httpResponseFun("select", "0", "services_payments", whereData, selectData);
                responseBack = responseBack.Replace("{\"status\":\"success\",\"data\":", String.Empty);
                string data = responseBack.Remove(responseBack.Length - 1);
                DataTable dtUser = JsonConvert.DeserializeObject<DataTable>(data);

                if (dtUser.Rows.Count > 0)
                {
                    if (dtUser.Rows[0]["service_type_name"].ToString().ToUpper() == "SMUGMUG")
                    {
                        result = "paid";
                    }
                    else { result = "free"; }
                }
                else
                {
                    result = "free";
                }

                return result;
            }
            catch (Exception ex)
            {
                return result;
            }
        }

        /// <summary>
        /// Stores the service user name and id on the pic_mineraTUser row for the email.
        /// </summary>
        public static void updateAccountInfoInMainDB(String loginEmail, String SmugmugUserName, String SmugmugUserID)
        {
            try
            {

                Dictionary<string, string> diWhere = new Dictionary<string, string>();
                Dictionary<string, string> diData = new Dictionary<string, string>();

                diWhere.Add("loginEmail", loginEmail);

                diData.Add("smugmug_username_windows", SmugmugUserName);
                diData.Add("smugmug_id_windows", SmugmugUserID);




                JObject jo = updateDatabase(diWhere, diData, "pic_mineraTUser");
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Null dictionary values serialize as JSON null, so the update asks the server to clear
        /// both columns on the row for the email.
        /// </summary>
        public static void updateAccountInfoInMainDB_OnRemove(String loginEmail, String SmugmugUserName, String SmugmugUserID)
        {
            try
            {

                Dictionary<string, string> diWhere = new Dictionary<string, string>();
                Dictionary<string, string> diData = new Dictionary<string, string>();

                diWhere.Add("loginEmail", loginEmail);

                diData.Add("smugmug_username_windows", null);
                diData.Add("smugmug_id_windows", null);




                JObject jo = updateDatabase(diWhere, diData, "pic_mineraTUser");
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Filled by getFlickrSmugmugOrganizerCount, which zeroes them first, so they read 0 after
        /// a failed call.
        /// </summary>
        public static int flickr_ph_total = 0;
        public static int flickr_vd_total = 0;
        public static int smugmug_ph_total = 0;
        public static int smugmug_vd_total = 0;
        public static int organizer_ph_total = 0;

        public static int flickr_ph_total_update = 0;
        public static int flickr_vd_total_update = 0;
        public static int smugmug_ph_total_update = 0;
        public static int smugmug_vd_total_update = 0;
        public static int organizer_ph_total_update = 0;

        /// <summary>
        /// Fetches one row of server-side sums across the account-details rows for
        /// user_id_mineraTUser and adds the per-platform sums into five totals. It stores the
        /// totals in the static fields and writes them to the user row of
        /// SmugmugUploader_UserEmail. Both of those fields must be set beforehand.
        /// </summary>
        public static void getFlickrSmugmugOrganizerCount()
        {
            try
            {
                flickr_ph_total = 0;
                flickr_vd_total = 0;
                smugmug_ph_total = 0;
                smugmug_vd_total = 0;
                organizer_ph_total = 0;

                Dictionary<string, string> diWhere = new Dictionary<string, string>();
                Dictionary<string, string> diData = new Dictionary<string, string>();

                // Each key is an aggregate expression with an alias, and the rows below read the
                // results under those alias names. The empty values only mark the entries as
                // columns to select.
                diData.Add("sum(`flickr_pic_count_windows`) as flickrPh_win", "");
                diData.Add("sum(`flickr_pic_count_mac`) as flickrPh_mac", "");
                diData.Add("sum(`flickr_pic_count_ios`) as flickrPh_ios", "");
                diData.Add("sum(`flickr_pic_count_android`) as flickrPh_and", "");
                diData.Add("sum(`flickr_vid_count_windows`) as flickrVd_win", "");
                diData.Add("sum(`flickr_vid_count_mac`) as flickrVd_mac", "");
                diData.Add("sum(`flickr_vid_count_ios`) as flickrVd_ios", "");
                diData.Add("sum(`flickr_vid_count_android`) as flickrVd_and", "");
                diData.Add("sum(`smugmug_pic_count_windows`) as smugmugPh_win", "");
                diData.Add("sum(`smugmug_pic_count_mac`) as smugmugPh_mac", "");
                diData.Add("sum(`smugmug_pic_count_ios`) as smugmugPh_ios", "");
                diData.Add("sum(`smugmug_pic_count_android`) as smugmugPh_and", "");
                diData.Add("sum(`smugmug_vid_count_windows`) as smugmugVd_win", "");
                diData.Add("sum(`smugmug_vid_count_mac`) as smugmugVd_mac", "");
                diData.Add("sum(`smugmug_vid_count_ios`) as smugmugVd_ios", "");
                diData.Add("sum(`smugmug_vid_count_android`) as smugmugVd_and", "");
                diData.Add("sum(`organizer_pic_organized_count_windows`) as organizedTotal", "");

                diWhere.Add("user_id", user_id_mineraTUser);

                string whereData = JsonConvert.SerializeObject(diWhere, Formatting.Indented);
                string selectData = JsonConvert.SerializeObject(diData, Formatting.Indented);

                string responseBack = httpResponseFun("select", "0", "singleUploader_accountDetails", whereData, selectData);

                responseBack = responseBack.Replace("{\"status\":\"success\",\"data\":", String.Empty);
                string data = responseBack.Remove(responseBack.Length - 1);

                DataTable dtUser = JsonConvert.DeserializeObject<DataTable>(data);
                if (dtUser.Rows.Count > 0)
                {

                    // Each total adds four platform sums; for example, Windows 5, Mac 2, iOS 0 and
                    // Android 1 give 8. A null sum arrives as an empty string and throws, which
                    // skips the rest of the method.
                    int flickrPh = Convert.ToInt32(dtUser.Rows[0]["flickrPh_win"].ToString())
                        + Convert.ToInt32(dtUser.Rows[0]["flickrPh_mac"].ToString())
                        + Convert.ToInt32(dtUser.Rows[0]["flickrPh_ios"].ToString())
                        + Convert.ToInt32(dtUser.Rows[0]["flickrPh_and"].ToString());

                    int flickrVd = Convert.ToInt32(dtUser.Rows[0]["flickrVd_win"].ToString())
                        + Convert.ToInt32(dtUser.Rows[0]["flickrVd_mac"].ToString())
                        + Convert.ToInt32(dtUser.Rows[0]["flickrVd_ios"].ToString())
                        + Convert.ToInt32(dtUser.Rows[0]["flickrVd_and"].ToString());

                    int smugmugPh = Convert.ToInt32(dtUser.Rows[0]["smugmugPh_win"].ToString())
                        + Convert.ToInt32(dtUser.Rows[0]["smugmugPh_mac"].ToString())
                        + Convert.ToInt32(dtUser.Rows[0]["smugmugPh_ios"].ToString())
                        + Convert.ToInt32(dtUser.Rows[0]["smugmugPh_and"].ToString());

                    int smugmugVd = Convert.ToInt32(dtUser.Rows[0]["smugmugVd_win"].ToString())
                        + Convert.ToInt32(dtUser.Rows[0]["smugmugVd_mac"].ToString())
                        + Convert.ToInt32(dtUser.Rows[0]["smugmugVd_ios"].ToString())
                        + Convert.ToInt32(dtUser.Rows[0]["smugmugVd_and"].ToString());

                    int organized = Convert.ToInt32(dtUser.Rows[0]["organizedTotal"].ToString());

                    // Assigned only after all five conversions succeed, so a conversion error
                    // leaves every total at 0 and sends no update.
                    flickr_ph_total = flickrPh;
                    flickr_vd_total = flickrVd;
                    smugmug_ph_total = smugmugPh;
                    smugmug_vd_total = smugmugVd;
                    organizer_ph_total = organized;


                    Dictionary<string, string> diWhere1 = new Dictionary<string, string>();
                    Dictionary<string, string> diData1 = new Dictionary<string, string>();

                    // The write is keyed on the email, while the read above is keyed on the login
                    // id.
                    diWhere1.Add("loginEmail", SmugmugUploader_UserEmail);

                    diData1.Add("flickr_photo_count", flickr_ph_total.ToString());
                    diData1.Add("flickr_video_count", flickr_vd_total.ToString());
                    diData1.Add("smugmug_photo_count", smugmug_ph_total.ToString());
                    diData1.Add("smugmug_video_count", smugmug_vd_total.ToString());
                    diData1.Add("organizer_photo_count", organizer_ph_total.ToString());


                    JObject jo = updateDatabase(diWhere1, diData1, "pic_mineraTUser");
                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Looks up the user row for the email, refreshes AffiliateCode and user_id_mineraTUser
        /// from it, and returns the loginId. It returns "" when no row matches or any step fails,
        /// and the fields stay unchanged in that case.
        /// </summary>
        public static string getUserIdOfEmail(String email)
        {
            try
            {
                Dictionary<string, string> diWhere = new Dictionary<string, string>();
                Dictionary<string, string> diData = new Dictionary<string, string>();

                diWhere.Add("loginEmail", email);
                diData.Add("loginId", "");
                diData.Add("affiliateCode", "");

                string whereData = JsonConvert.SerializeObject(diWhere, Formatting.Indented);
                string selectData = JsonConvert.SerializeObject(diData, Formatting.Indented);

                string responseBack = httpResponseFun("select", "0", "pic_mineraTUser", whereData, selectData);

                responseBack = responseBack.Replace("{\"status\":\"success\",\"data\":", String.Empty);
                string data = responseBack.Remove(responseBack.Length - 1);

                DataTable dtUser = JsonConvert.DeserializeObject<DataTable>(data);
                if (dtUser.Rows.Count > 0)
                {
                    AffiliateCode = dtUser.Rows[0]["affiliateCode"].ToString();
                    user_id_mineraTUser = dtUser.Rows[0]["loginId"].ToString();
                    return dtUser.Rows[0]["loginId"].ToString();
                }
                else { return ""; }

            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Sends an update for the rows matching diWhere with the values in diData, and parses the
        /// reply into a JObject. Here the argument order matches httpResponseFun's parameters. It
        /// returns null on any failure, including an empty reply, which JObject.Parse rejects.
        /// </summary>
        public static JObject updateDatabase(Dictionary<string, string> diWhere, Dictionary<string, string> diData, String tblName)
        {
            try
            {
                string whereData = JsonConvert.SerializeObject(diWhere, Formatting.Indented);
                string selectData = JsonConvert.SerializeObject(diData, Formatting.Indented);

                string responseBack = httpResponseFun("update", "0", tblName, whereData, selectData);
                return JObject.Parse(responseBack);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion ApiCall

        /// <summary>
        /// Appended to the webhook path by postToLogentries.
        /// </summary>
        public static string token_log_smugmug = "YOUR_LOGENTRIES_TOKEN";

        /// <summary>
        /// Posts the message as the body to a Logentries webhook whose path ends in the token. The
        /// message is encoded as ASCII, so characters outside that range are sent as '?'. The reply
        /// is read and discarded, and every error is swallowed inside the try.
        /// </summary>
        public static void postToLogentries(string token, string message)
        {
            try
            {
                WebRequest request = WebRequest.Create("https://webhook.logentries.com/noformat/logs/" + token);
                request.ContentType = "application/x-www-form-urlencoded";
                request.Method = "POST";

                byte[] byte1 = System.Text.Encoding.ASCII.GetBytes(message);

                request.ContentLength = byte1.Length;

                Stream reqST = request.GetRequestStream();
                reqST.Write(byte1, 0, byte1.Length);
                reqST.Close();

                using (WebResponse wr = request.GetResponse())
                using (StreamReader sr = new StreamReader(wr.GetResponseStream()))
                {
                    string result = sr.ReadToEnd().Trim();
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
