/*
 * OAuth 1.0 request signing (RFC 5849) with HMAC-SHA1, used for every Smugmug request. The
 * parameters that GenerateSignature hands back in normalizedRequestParameters are exactly the
 * ones it signed, so callers rebuild the request URL from normalizedUrl and them.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace OAuth
{
    public class OAuthBase
    {
        public enum SignatureTypes
        {
            HMACSHA1
        }

        /// <summary>Adds oauth_version=1.0 to the signed parameters when true.</summary>
        public bool includeVersion;

        /// <summary>Seconds since 1970-01-01 UTC.</summary>
        public string GenerateTimeStamp()
        {
            return ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString();
        }

        public string GenerateNonce()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Percent-encodes every character but the unreserved ones (A-Z, a-z, 0-9, '-', '.', '_',
        /// '~') from its UTF-8 bytes, with upper-case hex.
        /// </summary>
        public string UrlEncode(string value)
        {
            StringBuilder result = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(value ?? ""))
            {
                char c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~')
                    result.Append(c);
                else
                    result.Append('%').Append(b.ToString("X2"));
            }
            return result.ToString();
        }

        /// <summary>
        /// Signs the request: the URL's own query parameters (decoded, then encoded once) and the
        /// oauth_ parameters are sorted into normalizedRequestParameters, and the base string of
        /// the method, normalizedUrl and those parameters is signed with the consumer secret and
        /// the token secret.
        /// </summary>
        public string GenerateSignature(Uri url, string consumerKey, string consumerSecret, string token, string tokenSecret, string httpMethod, string timeStamp, string nonce, SignatureTypes signatureType, out string normalizedUrl, out string normalizedRequestParameters)
        {
            List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
            foreach (string pair in url.Query.TrimStart('?').Split('&'))
            {
                if (pair == "")
                    continue;
                int equals = pair.IndexOf('=');
                string name = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? "" : pair.Substring(equals + 1);
                parameters.Add(new KeyValuePair<string, string>(UrlEncode(Decode(name)), UrlEncode(Decode(value))));
            }
            parameters.Add(new KeyValuePair<string, string>("oauth_consumer_key", UrlEncode(consumerKey)));
            parameters.Add(new KeyValuePair<string, string>("oauth_nonce", UrlEncode(nonce)));
            parameters.Add(new KeyValuePair<string, string>("oauth_signature_method", "HMAC-SHA1"));
            parameters.Add(new KeyValuePair<string, string>("oauth_timestamp", UrlEncode(timeStamp)));
            if (!string.IsNullOrEmpty(token))
                parameters.Add(new KeyValuePair<string, string>("oauth_token", UrlEncode(token)));
            if (includeVersion)
                parameters.Add(new KeyValuePair<string, string>("oauth_version", "1.0"));
            parameters.Sort((a, b) => a.Key == b.Key ? string.CompareOrdinal(a.Value, b.Value) : string.CompareOrdinal(a.Key, b.Key));

            List<string> joined = parameters.ConvertAll(p => p.Key + "=" + p.Value);
            normalizedRequestParameters = string.Join("&", joined.ToArray());
            normalizedUrl = url.Scheme.ToLowerInvariant() + "://" + url.Host.ToLowerInvariant() + (url.IsDefaultPort ? "" : ":" + url.Port) + url.AbsolutePath;

            string signatureBase = httpMethod.ToUpperInvariant() + "&" + UrlEncode(normalizedUrl) + "&" + UrlEncode(normalizedRequestParameters);
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(UrlEncode(consumerSecret) + "&" + UrlEncode(tokenSecret))))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(signatureBase)));
            }
        }

        private static string Decode(string value)
        {
            return Uri.UnescapeDataString(value.Replace('+', ' '));
        }
    }
}
