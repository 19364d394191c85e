/*
 * Uploads one local photo or video file to a Smugmug album and records the result, with helpers
 * for that upload. SmugmugUpload signs a POST with the access token held in GlobalConstFile and
 * streams the file bytes in 4096-byte pieces. On a successful reply it writes a row through
 * updatePhotoStats and raises the account's photo or video count. ContentType and calculateMD5Hash
 * supply the request's MIME type and hash, and GetPhotoOrVideo picks which count to update.
 * validateSmugmugNew separately asks Smugmug whether a given token and secret still work.
 */
using System.Net;
using System.IO;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Windows;
using System.Security.Cryptography;
using System.Text;

namespace SmugmugUploader
{
    /// <summary>
    /// Holds no state: every member is static and reads keys and tokens from GlobalConstFile.
    /// </summary>
    public class SmugmugUploadHelper
    {
        /// <summary>
        /// Returns the new image id from the reply, or "" when the reply's stat is not OK or the
        /// method differs. File and network errors are not caught and reach the caller; the finally
        /// block only closes streams.
        /// </summary>
        public static string SmugmugUpload(string path, string albumId, string albumName)
        {
            string uploadId = "";
            HttpWebResponse response = null;
            HttpWebRequest request = null;
            Stream reqStream = null;
            string ret = "";
            StreamReader stream = null;
            Exception exception = null;
            DateTime startTime = DateTime.Now;

            OAuth.OAuthBase objOauth = new OAuth.OAuthBase();
            Uri myUri = new Uri("https://upload.smugmug.com/");
            string timeStamp = objOauth.GenerateTimeStamp();
            string nonce = objOauth.GenerateNonce();
            objOauth.includeVersion = true;
            string normUrl, normParams;
            // The signature covers POST on the bare upload address. The same timestamp and nonce
            // must appear in the Authorization header below, or the signature will not match.
            string sig = objOauth.GenerateSignature(myUri, GlobalConstFile.Smugmug_CONSUMER_KEY, GlobalConstFile.Smugmug_CONSUMER_SECRET, GlobalConstFile.RespToken_Smg, GlobalConstFile.RespSecret_Smg, "POST", timeStamp, nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out normUrl, out normParams);

            // The whole file is held in memory, and both the hash and the length come from these
            // same bytes.
            byte[] image = System.IO.File.ReadAllBytes(path);
            string image_md5 = calculateMD5Hash(image);
            int numBytes = image.Length;

            request = WebRequest.Create(myUri) as HttpWebRequest;
            request.UserAgent = "Smugmug uploader";
            // Buffering is turned off below, so the length must be set before the request stream
            // is opened, and exactly numBytes bytes must then be written.
            request.ContentLength = numBytes;
            request.Method = "POST";
            request.Headers.Add("X-Smug-Pretty", "true");
            request.AllowWriteStreamBuffering = false;
            request.KeepAlive = false;
            request.ProtocolVersion = HttpVersion.Version10;
            // An unknown extension gives null here, because ContentType catches the missing key.
            request.ContentType = ContentType(Path.GetExtension(path));

            // The value is the lower-case hex string from calculateMD5Hash.
            request.Headers["Content-MD5"] = image_md5;
            // The OAuth parameters travel in a header instead of the query string, with the
            // signature URL-encoded by HttpUtility.
            request.Headers.Add("Authorization", @"OAuth oauth_consumer_key=""" + GlobalConstFile.Smugmug_CONSUMER_KEY + @""",oauth_token=""" + GlobalConstFile.RespToken_Smg + @""",oauth_signature_method=""HMAC-SHA1"",oauth_signature=""" + HttpUtility.UrlEncode(sig) + @""",oauth_timestamp=""" + timeStamp + @""",oauth_nonce=""" + nonce + @""", oauth_version=""1.0""");

            request.Headers.Add("X-Smug-Version", "1.2.0");
            request.Headers.Add("X-Smug-ResponseType", "JSON");
            // Album id and file name travel as headers, so the body is only the raw file bytes.
            request.Headers.Add("X-Smug-AlbumID", albumId);
            
            request.Headers.Add("X-Smug-FileName", Path.GetFileName(path));

            startTime = DateTime.Now;
            try
            {
                reqStream = request.GetRequestStream();
                int start = 0;
                int step = 4096;

                DateTime startTime1 = DateTime.Now;
                // Writes full 4096-byte pieces and a shorter last one: a 10000-byte file goes out
                // as 4096, 4096 and 1808 bytes. When the length is an exact multiple of 4096, the
                // last pass writes zero bytes.
                while (start <= numBytes)
                {
                    if (start + step > numBytes) reqStream.Write(image, start, numBytes - start);
                    else reqStream.Write(image, start, step);
                    start += step;

                    double percentage = (start / (numBytes * 1.0)) * 100;
                    Console.WriteLine(DateTime.Now.ToString() + " > smugmug uploading: "+ Math.Round(percentage,0) + "%");
                }

                response = (HttpWebResponse)request.GetResponse();
                stream = new StreamReader(response.GetResponseStream());
                // The whole reply is upper-cased, so keys are read as "STAT", "METHOD" and
                // "IMAGE"/"ID", and the returned id is upper-case too.
                string responseString = stream.ReadToEnd().ToUpper();
                // Upper-casing turns escapes such as \n into \N, which JSON does not accept.
                // Doubling every backslash makes them literal text, so the parse succeeds.
                responseString = responseString.Replace("\\", "\\\\");

                JObject reply = JObject.Parse(responseString);
                if ((reply["STAT"].ToString().ToUpper() == "OK") && (reply["METHOD"].ToString().ToUpper() == "SMUGMUG.IMAGES.UPLOAD"))
                {
                    uploadId = reply["IMAGE"]["ID"].ToString();
                    // Key for the stats row: user id "123" and path "C:\p\a.jpg" give
                    // "123_C:\p\a.jpg".
                    string checksumT = GlobalConstFile.Smugmug_User_ID + "_" + path;
                
                    //Update Photo stats
                    string photoOrVideo = GetPhotoOrVideo(path);
                    // Only files that GetPhotoOrVideo recognises get a stats row and a count
                    // update; other files are uploaded but not recorded.
                    if (photoOrVideo.ToUpper() == "PHOTO")
    	            {
                         // albumId is passed as the set id, so the row is written. folderFullPath
                         // and failResponse are empty, and the upload flag is 1.
                         int dbUpdatedrows = updatePhotoStats(albumName, path, "", GlobalConstFile.Smugmug_User_ID, uploadId, albumId, checksumT, "", 1, "photo");
                          GlobalConstFile.updateOrganizedPhotoCountInMainDB_Account(GlobalConstFile.SmugmugUploader_UserEmail, "photo", GlobalConstFile.user_id_mineraTUser);

    	            }
                    else if (photoOrVideo.ToUpper() == "VIDEO")
    	            {
                         int dbUpdatedrows = updatePhotoStats(albumName, path, "", GlobalConstFile.Smugmug_User_ID, uploadId, albumId, checksumT, "", 1, "video");
                          GlobalConstFile.updateOrganizedPhotoCountInMainDB_Account(GlobalConstFile.SmugmugUploader_UserEmail, "video", GlobalConstFile.user_id_mineraTUser);
                    }
                }

                return uploadId;
            }
            finally
            {
                // Closed whether the upload succeeds or throws, so no connection is held.
                if (stream != null)
                {
                    stream.Close();
                }
                if (reqStream != null)
                {
                    reqStream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
        }

        #region "get PhotoInDB or VideoInDB from extension"
        /// <summary>
        /// Matches the extension case-insensitively against fixed lists and returns "photo",
        /// "video" or "" for anything else, including a name with no extension. A null name throws
        /// inside and also yields "". .WAV is in the video list.
        /// </summary>
        public static string GetPhotoOrVideo(string filename)
        {
            string result = "",returnString="";
            try
            {
                result = Path.GetExtension(filename);
                if (result.ToUpper() == ".JPG"
                    || result.ToUpper() == ".JPEG"
                    || result.ToUpper() == ".PNG"
                    || result.ToUpper() == ".GIF"
                    || result.ToUpper() == ".BMP"
                    || result.ToUpper() == ".TIFF"
                    || result.ToUpper() == ".TIF")
                {
                    returnString = "photo";
                    return returnString;
                }
                else if (result.ToUpper() == ".AVI"
                   || result.ToUpper() == ".MP4"
                   || result.ToUpper() == ".MOV"
                   || result.ToUpper() == ".3GP"
                   || result.ToUpper() == ".MPEG"
                   || result.ToUpper() == ".FLV"
                   || result.ToUpper() == ".WMV"
                   || result.ToUpper() == ".WAV"
                   || result.ToUpper() == ".MKV")
                {
                    returnString = "video";
                    return returnString;
                }
                else
                {
                    return returnString;
                }
            }
            catch (Exception ex)
            {
                return returnString;
            }
        } 
        #endregion

        /// <summary>
        /// Inserts one uploadStatus row and returns what insertDeleteUpdateQuery returns, or 0 when
        /// photosetID is empty or anything throws.
        /// </summary>
        private static int updatePhotoStats(string uploadInFolder, string filePath, string folderFullPath, string userId,
           string photoID, string photosetID, string checksumT, string failResponse, int upldChk, string photoOrVideo)
        {
            int result = 0;
            try
            {
                // No row is written without a set id; the caller's albumId decides this.
                if (photosetID != "")
                {
                    // Values are embedded as quoted literals with each single quote doubled, so
                    // "It's.jpg" becomes 'It''s.jpg'; upldChk is quoted too. filePath,
                    // uploadInFolder, checksumT and folderFullPath have no null guard, so a null
                    // one throws and the method returns 0.
                    string strQuery = "INSERT INTO uploadStatus ("
                              + "filePath, uploadedInFolder,userId"
                              + ",photoId,photosetId,checksumT"
                              + ",folderFullPath,responseIfFail,uploaded,photoOrVideo"
                              + ") VALUES ("
                              + "'" + filePath.Replace("'", "''") + "'"
                              + ",'" + uploadInFolder.Replace("'", "''") + "'"
                              + ",'" + (userId ?? "").Replace("'", "''") + "'"
                              + ",'" + (photoID ?? "").Replace("'", "''") + "'"
                              + ",'" + (photosetID ?? "").Replace("'", "''") + "'"
                              + ",'" + checksumT.Replace("'", "''") + "'"
                              + ",'" + folderFullPath.Replace("'", "''") + "'"
                              + ",'" + (failResponse ?? "").Replace("'", "''") + "'"
                              + ",'" + upldChk + "'"
                              + ",'" + (photoOrVideo ?? "").Replace("'", "''") + "'"
                              + ")";
                    result = mineraSqliteHelper.insertDeleteUpdateQuery(strQuery);
                }

                return result;
            }
            catch (Exception ex)
            {
                return result;
            }
        }

        #region Smugmug Methods
        /// <summary>
        /// Returns true unless the reply's stat is "fail". Network and other errors are thrown again
        /// to the caller.
        /// </summary>
        public static bool validateSmugmugNew(string token, string secret)
        {
            try
            {
                Console.WriteLine("calling validateSmugmugNew under loadSmugmugPhotoHttpUrls...");
                OAuth.OAuthBase objOauth = new OAuth.OAuthBase();
                // Signed with the caller's token and secret, trimmed, rather than the pair in
                // GlobalConstFile. This lets any saved pair be checked apart from the current
                // sign-in.
                string normUrl, normParams,timeStamp = objOauth.GenerateTimeStamp();
                // This is the JSON endpoint, unlike the XML one in the sign-in window. That is why
                // the failure test below looks for the JSON form of stat, written with no spaces
                // around the colon.
                Uri uri = new Uri("https://secure.smugmug.com/services/api/json/1.3.0/?method=smugmug.auth.checkAccessToken");
                string nonce = objOauth.GenerateNonce();
                objOauth.includeVersion = true;
                string consumerKey = GlobalConstFile.Smugmug_CONSUMER_KEY;
                string consumerSecret = GlobalConstFile.Smugmug_CONSUMER_SECRET;
                string sig = objOauth.GenerateSignature(uri, consumerKey, consumerSecret, token.Trim(), secret.Trim(), "GET", timeStamp, nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out normUrl, out normParams);
                Console.WriteLine(DateTime.Now.ToString() + " > validateSmugmugNew");
                string resultUrl = normUrl + "?" + normParams + "&oauth_signature=" + objOauth.UrlEncode(sig);

                Uri resuri = new Uri(resultUrl);
                HttpWebRequest WebReq = (HttpWebRequest)WebRequest.Create(resuri);
                string tokenResp;
                using (HttpWebResponse resp = (HttpWebResponse)WebReq.GetResponse())
                using (System.IO.StreamReader sr = new System.IO.StreamReader(resp.GetResponseStream()))
                    tokenResp = sr.ReadToEnd();
                Console.WriteLine(tokenResp);

                // Only the reply's own status marks a failure, not "fail" inside a name or title.
                if (!tokenResp.Contains("\"stat\":\"fail\""))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region MD5Hash
        /// <summary>
        /// Returns the MD5 digest as 32 lower-case hex characters, two per byte through "x2", so a
        /// byte of 10 becomes "0a". Returns "" if hashing throws, for example on a null array.
        /// </summary>
        public static string calculateMD5Hash(byte[] image)
        {
            try
            {
                MD5 md5 = MD5.Create();
                byte[] hash = md5.ComputeHash(image);

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                return "";
            }

        }
        #endregion

        #region ContentType
        /// <summary>
        /// Maps an extension, with or without the dot and in any case, to a MIME type: "JPG"
        /// becomes ".jpg" and gives "image/jpeg". An unknown or empty extension, or null, ends in
        /// the catch and gives null.
        /// </summary>
        public static string ContentType(string FileExtension)
        {
            try
            {
                if (!FileExtension.StartsWith(".")) FileExtension = "." + FileExtension;
                FileExtension = FileExtension.ToLower();

                // The table is rebuilt on every call. Add throws on a repeated key, and the catch
                // would then turn every lookup into null.
                Dictionary<string, string> mimeTypes = new Dictionary<string, string>();
                mimeTypes.Add(".bmp", "image/bmp");
                mimeTypes.Add(".gif", "image/gif");
                mimeTypes.Add(".jpeg", "image/jpeg");
                mimeTypes.Add(".jpg", "image/jpeg");
                mimeTypes.Add(".png", "image/png");
                mimeTypes.Add(".tif", "image/tiff");
                mimeTypes.Add(".tiff", "image/tiff");
                mimeTypes.Add(".doc", "application/msword");
                mimeTypes.Add(".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document");
                mimeTypes.Add(".pdf", "application/pdf");
                mimeTypes.Add(".ppt", "application/vnd.ms-powerpoint");
                mimeTypes.Add(".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation");
                mimeTypes.Add(".xlsx","application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
                mimeTypes.Add(".xls", "application/vnd.ms-excel");
                mimeTypes.Add(".csv", "text/csv");
                mimeTypes.Add(".xml", "text/xml");
                mimeTypes.Add(".txt", "text/plain");
                mimeTypes.Add(".zip", "application/zip");
                mimeTypes.Add(".ogg", "application/ogg");
                mimeTypes.Add(".mp3", "audio/mpeg");
                mimeTypes.Add(".wma", "audio/x-ms-wma");
                mimeTypes.Add(".wav", "audio/x-wav");
                mimeTypes.Add(".wmv", "video/x-ms-wmv");
                mimeTypes.Add(".swf", "application/x-shockwave-flash");
                mimeTypes.Add(".avi", "video/avi");
                mimeTypes.Add(".mp4", "video/mp4");
                mimeTypes.Add(".mpeg", "video/mpeg");
                mimeTypes.Add(".mpg", "video/mpeg");
                mimeTypes.Add(".mts", "video/mts");
                mimeTypes.Add(".m2ts", "video/m2ts");
                mimeTypes.Add(".m2t", "video/m2t");
                mimeTypes.Add(".qt", "video/quicktime");
                mimeTypes.Add(".mkv", "video/mkv");
                mimeTypes.Add(".3gp", "video/3gp");
                mimeTypes.Add(".mov", "video/quicktime");
                mimeTypes.Add(".3fr", "image/3fr");
                mimeTypes.Add(".ari", "image/ari");
                mimeTypes.Add(".arw", "image/arw");
                mimeTypes.Add(".bay", "image/bay");
                mimeTypes.Add(".crw", "image/crw");
                mimeTypes.Add(".cr2", "image/cr2");
                mimeTypes.Add(".cap", "image/cap");
                mimeTypes.Add(".dcs", "image/dcs");
                mimeTypes.Add(".dcr", "image/dcr");
                mimeTypes.Add(".dng", "image/dng");
                mimeTypes.Add(".drf", "image/drf");
                mimeTypes.Add(".eip", "image/eip");
                mimeTypes.Add(".erf", "image/erf");
                mimeTypes.Add(".fff", "image/fff");
                mimeTypes.Add(".iiq", "image/iiq");
                mimeTypes.Add(".k25", "image/k25");
                mimeTypes.Add(".kdc", "image/kdc");
                mimeTypes.Add(".mdc", "image/mdc");
                mimeTypes.Add(".mef", "image/mef");
                mimeTypes.Add(".mos", "image/mos");
                mimeTypes.Add(".mrw", "image/mrw");
                mimeTypes.Add(".nef", "image/nef");
                mimeTypes.Add(".nrw", "image/nrw");
                mimeTypes.Add(".obm", "image/obm");
                mimeTypes.Add(".orf", "image/orf");
                mimeTypes.Add(".pef", "image/pef");
                mimeTypes.Add(".ptx", "image/ptx");
                mimeTypes.Add(".pxn", "image/pxn");
                mimeTypes.Add(".r3d", "image/r3d");
                mimeTypes.Add(".raf", "image/raf");
                mimeTypes.Add(".raw", "image/raw");
                mimeTypes.Add(".rwl", "image/rwl");
                mimeTypes.Add(".rwt", "image/rwt");
                mimeTypes.Add(".rwz", "image/rwz");
                mimeTypes.Add(".sr2", "image/sr2");
                mimeTypes.Add(".srf", "image/srf");
                mimeTypes.Add(".srw", "image/srw");
                mimeTypes.Add(".x3f", "image/x3f");
                return mimeTypes[FileExtension];
            }
            catch (Exception ex)
            {
                return null;
            }
        } 
        #endregion
    }
}
