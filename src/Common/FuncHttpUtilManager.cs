/*
 * Wraps the app's HTTP calls: it builds form query strings, sends GET and POST requests through
 * HttpWebRequest, downloads images to files or Android bitmaps, and calls devices with Basic or
 * Digest credentials. Relative paths are joined to the static url_prex, which starts from the
 * REMOTESHOP_URL_PREX environment variable. The two confirm methods switch url_prex between two
 * fixed endpoints on their second attempt, and that change lasts for every later call. POST
 * traffic flows from the confirm methods to PostWebRequstJSON or PostWebRequstJSONAsync, then to
 * PostWebRequstAsync, which returns an empty string on failure that its callers turn into null.
 * The GET, POST and image-file paths call IgnoreBadCertificates first.
 */
using Android.Graphics;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Essentials;
using static PelteLin.Const;
using Permission = Android.Content.PM.Permission;

namespace PelteLin.Common
{
    class FuncHttpUtilManager
    {
        /// <summary>
        /// url prefix
        /// </summary>
        public static string url_prex = System.Environment.GetEnvironmentVariable("REMOTESHOP_URL_PREX") ?? "";

        /// <summary>
        /// security certificate
        /// </summary>
        public static void IgnoreBadCertificates()
        {
            // When BeanFactory.isNetwork is true the existing callback is left in place; otherwise
            // the ServicePointManager callback, which is shared by HttpWebRequest calls across the
            // process, is replaced.
            if (BeanFactory.isNetwork)
            {
                return;
            }
            // The installed callback accepts a server certificate only when the TLS policy check
            // reports no errors.
            ServicePointManager.ServerCertificateValidationCallback = AcceptAllCertifications;
        }

        /// <summary>
        /// certification
        /// </summary>
        private static bool AcceptAllCertifications(object sender, X509Certificate certification, X509Chain chain,
                                                    System.Net.Security.SslPolicyErrors sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;

        /// <summary>
        /// Builds a form-encoded string in the dictionary's enumeration order. Keys are lower-cased
        /// but not encoded; values are URL-encoded and their percent escapes upper-cased. Example:
        /// {"Name": "a b/c"} gives "name=a+b%2Fc".
        /// </summary>
        public static string http_build_query(Dictionary<string, string> paras)
        {
            StringBuilder sb = new StringBuilder();
            // Matches the lower-case hex escapes that UrlEncode produces, so %2f is rewritten as
            // %2F.
            Regex regex = new Regex("%[a-f0-9]{2}");

            string str = string.Empty;
            string str1 = string.Empty;
            int num = 0;
            foreach (string key in paras.Keys)
            {
                string str2 = key.ToLower();
                str = System.Web.HttpUtility.UrlEncode(paras[key]);
                // UrlEncode gives null for a null value, and that key is then left out of the
                // output.
                if (str != null)
                {
                    str1 = regex.Replace(str, (Match m) => m.Value.ToUpperInvariant());
                    // The & goes before every pair after the first position, so the string never
                    // ends with a separator.
                    if (num > 0)
                    {
                        sb.AppendFormat("&{0}={1}", str2, str1);
                    }
                    else
                    {
                        sb.AppendFormat("{0}={1}", str2, str1);
                    }
                }
                num++;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Saves the body to fileName only when the status is OK, Moved or Redirect and the
        /// Content-Type starts with "image" (case ignored); otherwise it returns false without
        /// writing. Errors from the request or the file are not caught and reach the caller.
        /// </summary>
        public static bool DownloadRemoteImageFile(string uri, string fileName)
        {
            IgnoreBadCertificates();
            //HttpWebRequest 
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            //HttpWebResponse 
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            var retVal = response.ContentType.StartsWith("image", StringComparison.OrdinalIgnoreCase);
            if ((response.StatusCode == HttpStatusCode.OK ||
                 response.StatusCode == HttpStatusCode.Moved ||
                 response.StatusCode == HttpStatusCode.Redirect) && retVal)
            {
                using (Stream inputStream = response.GetResponseStream())
                using (Stream outputStream = File.OpenWrite(fileName))
                {
                    // Copies the body in 4096-byte chunks until Read returns 0; the last pass
                    // writes zero bytes, which changes nothing.
                    byte[] buffer = new byte[4096];
                    int bytesRead;
                    do
                    {
                        bytesRead = inputStream.Read(buffer, 0, buffer.Length);
                        outputStream.Write(buffer, 0, bytesRead);
                    } while (bytesRead != 0);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Fetches url relative to url_prex and decodes it into a Bitmap. Any exception gives null,
        /// and so can a body that BitmapFactory cannot decode.
        /// </summary>
        public static Android.Graphics.Bitmap DownloadRemoteImage(string url)
        {
            try
            {
                using (WebClient wc = new WebClient())
                using (Stream stream = wc.OpenRead(url_prex + "/" + url))
                {
                    Android.Graphics.Bitmap bitmap = Android.Graphics.BitmapFactory.DecodeStream(stream);
                    return bitmap;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Blocking wrapper around the async GET. Task.Run starts it on the thread pool, so its
        /// continuation does not need the caller's synchronization context while Result waits. The
        /// async method already turns failures into an empty string.
        /// </summary>
        public static string GetWebRequst(string url, int pTimeOut = 3000)
        {
            Task<string> runSync = Task.Run(() => GetWebRequstAsync(url, pTimeOut));
            var result = runSync.Result;
            return result;
        }

        /// <summary>
        /// Takes a full URL, not one relative to url_prex. Returns the UTF-8 body, or an empty
        /// string after logging any failure, including an error status that GetResponseAsync raises
        /// as an exception.
        /// </summary>
        public static async Task<string> GetWebRequstAsync(string url, int pTimeOut = 3000)
        {
            try
            {
                IgnoreBadCertificates();
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(url));
                request.ContentType = "application/json";
                request.Timeout = pTimeOut;
                // Set the Method property of the request to GET.
                request.Method = "GET";
                using (WebResponse response = await request.GetResponseAsync())
                {
                    StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    var result = reader.ReadToEnd();
                    // Every successful body is written to the console in full.
                    Console.Out.WriteLine("Response: {0}", result);
                    return result;
                }
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("Error Response: {0}", e.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Joins url to url_prex and returns the parsed object. It returns null both for an empty
        /// body and for a body that JObject.Parse rejects, such as a JSON array.
        /// </summary>
        public async static Task<JObject> GetWebRequstJSONAsync(string url, int pTimeOut = 3000)
        {
            JObject result = null;
            try
            {
                var runSync = GetWebRequstAsync(url_prex + "/" + url, pTimeOut);
                string result1;
                if ((result1 = await runSync) != string.Empty)
                {
                    result = JObject.Parse(result1);
                    return result;
                }
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("Error Response: {0}", e.ToString());
            }
            return null;
        }


        /// <summary>
        /// Makes up to two synchronous POST attempts and returns the first response whose status is
        /// "ok" or "ng", logging the description for "ng". After two misses it returns null.
        /// </summary>
        public static JObject PostWebRequstJSONConfirm(string url, string param, int pTimeOut = 3000)
        {
            try
            {
                for (int i = 0; i < 2; i++)
                {
                    try
                    {
                        // Before the second attempt url_prex is flipped: from the first fixed
                        // endpoint to the second, and from any other value to the first. The new
                        // value stays in the static field for all later calls.
                        if (i == 1)
                        {
                            if (url_prex == "https://remotecounter.vendor.example:8443/RemoteShop/RemoteShop2_v1")
                            {
                                url_prex = "https://www.vendor.example/remoteCounterServer/RemoteShop/RemoteShop2_v1";
                            }
                            else
                            {
                                url_prex = "https://remotecounter.vendor.example:8443/RemoteShop/RemoteShop2_v1";
                            }

                               
                        }
                        var result = PostWebRequstJSON(url, param, pTimeOut);
                        // A null result or any other status falls through to the next attempt. A
                        // missing status field throws NullReferenceException, which the inner
                        // catch logs before retrying.
                        if (result != null)
                        {
                            var status = result["status"];
                            if (status.ToString() == "ok")
                            {
                                return result;
                            }
                            else if (status.ToString() == "ng")
                            {
                                status = result["description"];
                                FuncLog.LogWrite(status.ToString());
                                return result;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FuncLog.LogWrite(e);
                    }
                }
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("Error Response: {0}", e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Async counterpart of PostWebRequstJSONConfirm with one difference: any non-null response
        /// is returned whatever its status. Only a null result or an exception leads to the second
        /// attempt, which uses the switched url_prex. pResponseTime is passed down so the round
        /// trip can be recorded.
        /// </summary>
        public async static Task<JObject> PostWebRequstJSONConfirmAsync(string url, string param, int pTimeOut = 3000, bool pResponseTime = false)
        {
            try
            {
                for (int i = 0; i < 2; i++)
                {
                    try
                    {
                        if (i == 1)
                        {
                            if (url_prex == "https://remotecounter.vendor.example:8443/RemoteShop/RemoteShop2_v1")
                            {
                                url_prex = "https://www.vendor.example/remoteCounterServer/RemoteShop/RemoteShop2_v1";
                            }
                            else
                            {
                                url_prex = "https://remotecounter.vendor.example:8443/RemoteShop/RemoteShop2_v1";
                            }
                        }
                        var runSync = PostWebRequstJSONAsync(url, param, pTimeOut, pResponseTime);
                        var result = await runSync;
                        if (result != null)
                        {
                            var status = result["status"];
                            if (status.ToString() == "ok")
                            {
                                return result;
                            }
                            else if (status.ToString() == "ng")
                            {
                                status = result["description"];
                                FuncLog.LogWrite(status.ToString());
                                return result;
                            }

                            return result;
                        }
                    }
                    catch (Exception e)
                    {
                        FuncLog.LogWrite(e);
                    }
                }
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("Error Response: {0}", e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Times one POST to url_prex + "/" + url and logs its start, end and milliseconds. The
        /// outcome is recorded in the shared BeanFactory.NetworkState.
        /// </summary>
        public async static Task<JObject> PostWebRequstJSONAsync(string url, string param, int pTimeOut = 3000, bool pResponseTime = false)
        {
            JObject result = null;
            
            // endDateTime and duration are set here so that the catch block can reuse them.
            var startDateTime = DateTime.Now;

            DateTime endDateTime = DateTime.Now;
            TimeSpan duration = endDateTime - startDateTime;

            try
            {
                var runSync = PostWebRequstAsync(url_prex + "/" + url, param, pTimeOut);
                string result1;

                result1 = await runSync;

                endDateTime = DateTime.Now;
                duration = endDateTime - startDateTime;

                FuncLog.LogWrite(string.Format("PostWebRequstJSONAsync {0} - Start {1} End {2} / {3}", url, startDateTime.ToString("HHmmss.ff"), endDateTime.ToString("HHmmss.ff"), duration.TotalMilliseconds));
                // The error flag is set when result1 is empty. That is because
                // PostWebRequstAsync returns an empty string instead of throwing.
                BeanFactory.NetworkState.isNetworkError = result1 == string.Empty;
                // ResponseTime is updated only when asked for, even if the body came back empty.
                // It therefore holds the time of the last measured attempt.
                if (pResponseTime)
                {
                    BeanFactory.NetworkState.ResponseTime = duration;
                }

                if (result1 != string.Empty)
                {
                    // A body that is not a JSON object makes Parse throw, and the catch below then
                    // marks a network error.
                    result = JObject.Parse(result1);
                    return result;
                }
            }
            catch (Exception e)
            {
                endDateTime = DateTime.Now;
                duration = endDateTime - startDateTime;
                // This failure log reports the elapsed time in minutes, while the success log
                // above reports milliseconds.
                FuncLog.LogWrite(string.Format("{0} - Start {1} Error {2} / {3}", url, startDateTime.ToString("HHmmss.ff"), endDateTime.ToString("HHmmss.ff"), duration.TotalMinutes));
                
                Console.Out.WriteLine("Error Response: {0}", e.ToString());
                BeanFactory.NetworkState.isNetworkError = true;
            }
            return null;
        }


        /// <summary>
        /// Synchronous form of PostWebRequstJSONAsync. It blocks through Task.Run in the same way
        /// as GetWebRequst, and it neither sets NetworkState nor logs on success; failures give
        /// null.
        /// </summary>
        public static JObject PostWebRequstJSON(string url, string param, int pTimeOut = 3000)
        {
            JObject result = null;

            var startDateTime = DateTime.Now;

            DateTime endDateTime = DateTime.Now;
            TimeSpan duration = endDateTime - startDateTime;

            try
            {
                var runSync = Task.Run(() => PostWebRequstAsync(url_prex + "/" + url, param, pTimeOut));

                var result1 = runSync.Result;
                endDateTime= DateTime.Now;
                duration = endDateTime - startDateTime;
                if (result1 != string.Empty)
                {
                    result = JObject.Parse(result1);
                    return result;
                }
            }
            catch (Exception e)
            {
                endDateTime = DateTime.Now;
                duration = endDateTime - startDateTime;
                FuncLog.LogWrite(string.Format("{0} - Start {1} Error {2} / {3}", url, startDateTime.ToString("HHmmss.ff"), endDateTime.ToString("HHmmss.ff"), duration.TotalMinutes));
            }
            return null;
        }

        /// <summary>
        /// Posts param as a form body and returns the UTF-8 response. Every failure, including a
        /// null param or an error status, is logged and turned into an empty string, which the
        /// callers use as their failure signal.
        /// </summary>
        private static async Task<string> PostWebRequstAsync(string url, string param, int pTimeOut = 3000)
        {
            try
            {
                IgnoreBadCertificates();
                // Create a request using a URL that can receive a post. 
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(url));
                // Set the Method property of the request to POST.
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.Timeout = pTimeOut;
                // Create POST data and convert it to a byte array.

                if (param.Length > 0)
                {
                    // An empty param sends no body at all, so ContentLength is left unset in that
                    // case.
                    byte[] byteArray = Encoding.UTF8.GetBytes(param);
                    int length = byteArray.Length;

                    // ContentLength is the UTF-8 byte count, not the character count: "ä=1" is
                    // three characters but four bytes.
                    request.ContentLength = length;

                    // Get the request stream.
                    Stream dataStream = request.GetRequestStream();

                    dataStream.Write(byteArray, 0, byteArray.Length);
                }

                using (WebResponse response = await request.GetResponseAsync())
                {
                    StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    string result = reader.ReadToEnd();
                    return result;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
                return string.Empty;
            }
        }

        /// <summary>
        /// Sends a request with a hand-built Basic Authorization header and a 500 ms timeout. On a
        /// WebException that carries a response, the error body is returned. One without a
        /// response, such as a timeout, leaves the empty string, and other exceptions reach the
        /// caller.
        /// </summary>
        public static string WebRequestStandard(string url, Const.eHttpMethod eHttpMethod, string pUserID, string pPassword)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            var result = string.Empty;

            // Example: user "u" and password "p" give the header value "Basic dTpw".
            keyValues.Add("Authorization", string.Format("Basic {0}", Base64Encode(string.Format("{0}:{1}", pUserID, pPassword))));

            HttpWebRequest http = (HttpWebRequest)WebRequest.Create(url);
            http.Method = eHttpMethod.ToString();
            http.Timeout = 500;
            http.ContentType = "application/x-www-form-urlencoded";

            foreach (var entry in keyValues)
            {
                http.Headers.Add(entry.Key, entry.Value);
            }

            try
            {
                HttpWebResponse response = http.GetResponse() as HttpWebResponse;
                StreamReader sr = new StreamReader(response.GetResponseStream());
                result = sr.ReadToEnd();
                sr.Close();
            }
            catch (WebException webex)
            {
                if (webex.Response != null)
                {
                    StreamReader sr = new StreamReader(webex.Response.GetResponseStream());
                    result = sr.ReadToEnd();
                    sr.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// pUrl packs the target and the body as "url||body". Fewer than two non-empty parts
        /// returns an empty string, and any parts after the second are ignored. For "A||B", the
        /// body "B" is sent ASCII-encoded as application/octet-stream with Basic credentials and a
        /// 1000 ms timeout. Any failure is written to the console and the empty string is returned.
        /// </summary>
        public static string WebRequestHikvision(string pUrl, Const.eHttpMethod eHttpMethod, string pUserID, string pPassword)
        {
            string str = string.Empty;
            try
            {
                // Url and body are seperated by "||"
                var split = new string[] { "||" };
                string[] urlParams = pUrl.Split(split, StringSplitOptions.RemoveEmptyEntries);
                // Make sure url and body are specified
                if (urlParams.Length < 2)
                {
                    return "";
                }
                var url = urlParams[0];
                var body = urlParams[1];
                var baseUri = new Uri(url);
                var webRequest = WebRequest.Create(baseUri);
                var hikRequest = (HttpWebRequest)webRequest;
                hikRequest.ContentType = "application/octet-stream";
                hikRequest.Method = eHttpMethod.ToString();
                hikRequest.Timeout = 1000;
                var myNetworkCredential = new NetworkCredential(pUserID, pPassword);
                var myCredentialCache = new CredentialCache();
                // The credential is registered for the base URI under the Basic scheme.
                // PreAuthenticate lets later requests to that URI send it without waiting for a
                // challenge.
                myCredentialCache.Add(baseUri, "Basic", myNetworkCredential);
                hikRequest.PreAuthenticate = true;
                hikRequest.Credentials = myCredentialCache;
                var bodyBytes = Encoding.ASCII.GetBytes(body);
                hikRequest.ContentLength = bodyBytes.Length;
                // Get request stream and write body data
                var stream = hikRequest.GetRequestStream();
                stream.Write(bodyBytes, 0, bodyBytes.Length);
                // Get response stream and pipe it into a stream reader
                var response = webRequest.GetResponse();
                var dataStream = response.GetResponseStream();
                var reader = new StreamReader(dataStream, Encoding.Default);
                // Read back data and parse into string
                str = reader.ReadToEnd();
                // Clean up the streams to avoid leaks~
                dataStream.Close();
                response.Close();
                return str;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            return str;
        }

        /// <summary>
        /// Sends a request with the default method and Digest credentials under a 1000 ms timeout.
        /// It returns the body read with the platform default encoding, or an empty string on any
        /// failure, which is swallowed without logging.
        /// </summary>
        public static string WebRequestDigest(string pURL, string userID, string userPassword)
        {
            try
            {
                var baseUri = new Uri(pURL);
                var webRequest = WebRequest.Create(baseUri);
                var hikRequest = (HttpWebRequest)webRequest;

                hikRequest.Timeout = 1000;

                var myNetworkCredential = new NetworkCredential(userID, userPassword);
                var myCredentialCache = new CredentialCache();
                myCredentialCache.Add(baseUri, "Digest", myNetworkCredential);

                hikRequest.PreAuthenticate = true;
                hikRequest.Credentials = myCredentialCache;

                var response = webRequest.GetResponse();

                var dataStream = response.GetResponseStream();

                var reader = new StreamReader(dataStream, Encoding.Default);
                string str = reader.ReadToEnd();
                // Clean up the streams to avoid leaks~
                dataStream.Close();
                response.Close();
                return str;
            }
            catch (Exception ex)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Characters outside ASCII are replaced by '?' before encoding. Example: "u:p" becomes the
        /// bytes 75 3A 70 and then "dTpw".
        /// </summary>
        public static string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.ASCII.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        /// Unlike DownloadRemoteImage, this takes an absolute URL and lets download errors reach
        /// the caller. An empty body gives null, and so can bytes that BitmapFactory cannot decode.
        /// </summary>
        public static Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;

            using (var webClient = new WebClient())
            {
                var imageBytes = webClient.DownloadData(url);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }

            return imageBitmap;
        }
    }
}
