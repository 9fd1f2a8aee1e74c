/*
 * Wraps every call the app makes to its web service in one shared client. Most public methods
 * build a form holding the api key, an action name and usually the device id and the serial number
 * from the global profile in MainActivity.PInfo. They post it with a fresh WebClientEx to the
 * address fixed at construction and turn the reply text into a code, a model or a list. Many also
 * write the reply into the local SQLite store through Database, or update the shared profile,
 * activity counters and Database.FromAnswerId, which later requests read. A few methods post JSON
 * to another site path instead. Failures mostly become sentinel values such as null, -1, "0" or
 * "-3", which callers must check.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Telephony;
using Android.Text.Format;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Android.Net;
using DraroVo.Models;
namespace DraroVo.classes
{
    /// <summary>
    /// Reached only through the static shared instance, because the constructor is private. So Url,
    /// the TLS protocol choice and the certificate callback are set once per process. The Database
    /// and GeneralMethods instances below are reused by every call, so local writes from all
    /// methods go through the same db object.
    /// </summary>
    class APIMethodes
    {
        /// <summary>
        /// Sent as the "api_key" field in every form posted to Url. The JSON calls to the other
        /// site path authorise with a Basic header instead and do not send it.
        /// </summary>
        private const string API_KEY = "YOUR_API_KEY";
        /// <summary>
        /// Local SQLite access that many methods use to store what the server returns: periods,
        /// menstrual rows, child measurements, questions, answers and the single PersonalInfo row.
        /// </summary>
        Database db = new Database();
		GeneralMethods GM = new GeneralMethods();
		/// <summary>
		/// Read only once, when shared is constructed and Url is built from it. Assigning it later
		/// has no effect on the address the instance posts to.
		/// </summary>
		public static string urlRand = "";
        /// <summary>
        /// Created during type initialisation, after urlRand has been set. That ordering is why Url
        /// picks up the initial value of urlRand.
        /// </summary>
        public static readonly APIMethodes shared = new APIMethodes();
        /// <summary>
        /// Holds the Base64 length of the last payload prepared by SendImageSimple or SendVoice.
        /// Client_UploadProgressChanged divides by it. Each new upload overwrites it, so it
        /// reflects only the most recent one.
        /// </summary>
        public static int imagesize;


        /// <summary>
        /// Endpoint for every form-encoded call in the class. It is fixed in the constructor and
        /// never reassigned, so all actions share one address and differ only by the Action field.
        /// </summary>
        string Url;
        /// <summary>
        /// WebClient subclass used for every request. The methods create one per call inside a
        /// using block, so headers added by one call (Authorization, Content-Type, Cookie) never
        /// leak into another, and each call gets its own timeout.
        /// </summary>
        public class WebClientEx : WebClient
        {
            /// <summary>
            /// Milliseconds. Callers set it again before uploading: 30 seconds for most calls, 15
            /// seconds for SendVoice and Answer. GetWebRequest reads the value when the request is
            /// created, so it must be set before UploadValues or UploadString is called.
            /// </summary>
            public int Timeout { get; set; } = 30_000;

            public WebClientEx() : base()
            {
                // Disables both the request cache and intermediate caching. Polling calls such as
                // the chat and notification fetches send the same form repeatedly, and without
                // this a cached reply could hide new answers.
                CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
                Headers.Add("Cache-Control", "no-cache");
            }

            /// <summary>
            /// WebClient calls this once per upload to create the request. Applying the settings
            /// here ties them to each request rather than to the client, and Timeout is read at
            /// that moment.
            /// </summary>
            protected override WebRequest GetWebRequest(Uri address)
            {
                // سعی می‌کنیم WebRequest را با توجه به HttpWebRequest تنظیم کنیم
                var req = base.GetWebRequest(address);
                // WebRequest.Timeout bounds the synchronous upload calls used almost everywhere.
                // The asynchronous upload started in SendImageSimple does not follow this value.
                req.Timeout = this.Timeout; // این Timeout کل کل درخواست را تعیین می‌کند (Connect+Read)

                // The proxy, keep-alive and ServicePoint settings exist only on HttpWebRequest.
                // Any other request type returned by the base class gets only the timeout.
                if (req is HttpWebRequest http)
                {
                    // A null proxy sends requests straight to the host and skips the system proxy
                    // lookup.
                    http.Proxy = null;
                    // Each call closes its connection when done, which matches the
                    // one-client-per-call pattern. No pooled connection is reused between polls.
                    http.KeepAlive = false;
                    // With Expect100Continue off, the POST body is sent at once instead of first
                    // waiting for a 100-Continue reply. Large Base64 image and voice forms would
                    // otherwise pause on that handshake.
                    http.ServicePoint.Expect100Continue = false;
                    // ServicePoint is shared by all requests to the same host. These two values
                    // therefore apply to every connection the process opens to that host, not just
                    // this request.
                    http.ServicePoint.ConnectionLeaseTimeout = Timeout;
                    http.ServicePoint.MaxIdleTime = Timeout;
                }

                return req;
            }
        }

        /// <summary>
        /// Runs once through shared. It builds Url, installs the process-wide certificate callback
        /// and selects the TLS versions before any request is made.
        /// </summary>
        private APIMethodes()
        {
            Url = GeneralMethods.ZenvariaAPI + urlRand;
            InstallGlobalSslBypass();
            ServicePointManager.Expect100Continue = false;
            // The combined TLS 1.2 and 1.3 flags are tried first, and if the runtime rejects them
            // only TLS 1.2 is set. ServicePointManager settings are global, so they affect every
            // WebRequest in the app, not only this class.
            try { ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13; }
            catch { ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12; }
        }
	
		/// <summary>
		/// Registers the push token for this device. It returns false for a blank token, when no
		/// serial number can be found, or on any exception, which is reported to Crashes. It
		/// returns true once the post completes, whatever the reply body says.
		/// </summary>
		public bool SaveDeviceToken(string deviceToken)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(deviceToken))
                    return false;
                // The serial number is looked up in MainActivity.PInfo first, then in
                // ZenvariaService.PInfo. The call can therefore succeed when only the service has
                // a loaded profile, for example when no activity is open.
                string serialNumber = MainActivity.PInfo?.SerialNumber;
                if (string.IsNullOrWhiteSpace(serialNumber))
                    serialNumber = ZenvariaService.PInfo?.SerialNumber;
                if (string.IsNullOrWhiteSpace(serialNumber))
                    return false;
                // Fills the shared GeneralMethods.android_id from Settings.Secure when it is still
                // empty. Later calls in this class, which read that static field directly, then
                // reuse the value.
                if (string.IsNullOrWhiteSpace(GeneralMethods.android_id))
                    GeneralMethods.android_id = Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId);
                NameValueCollection values = new NameValueCollection();
				values.Add("api_key", API_KEY);
				values.Add("action", "SaveDeviceToken");
				values.Add("SerialNumber", serialNumber);
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("DeviceToken", deviceToken);
                values.Add("Device", "Android");
                values.Add("BundleId", "org.zenvaria.oomaapp");
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30000;
                    // The reply bytes are not inspected. Success is judged only by the absence of
                    // an exception.
                    wc.UploadValues(Url, "Post", values);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Crash reporting sits in its own empty catch, so a failure while reporting cannot
                // escape. The method still returns false.
                try { Crashes.TrackError(ex); } catch { }
				return false;
			}
		}

        /// <summary>
        /// The API and media addresses the server gives (fields api and cdn). Any network or JSON
        /// failure gives null.
        /// </summary>
        public JObject GetServerConfig()
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "GetServerConfig");
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    return JObject.Parse(Encoding.UTF8.GetString(result).Trim());
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Guard that keeps the callback below from being assigned more than once per process.
        /// </summary>
        static private bool _sslBypassInstalled = false;
        /// <summary>
        /// Replaces any earlier global certificate callback with one that accepts a certificate
        /// only when SslPolicyErrors is None. It therefore accepts exactly the certificates that
        /// pass the standard chain and name checks. The callback applies to every HttpWebRequest in
        /// the process.
        /// </summary>
        private static void InstallGlobalSslBypass()
        {
            if (_sslBypassInstalled) return;
            _sslBypassInstalled = true;

            ServicePointManager.ServerCertificateValidationCallback =
                (object sender,
                 X509Certificate certificate,
                 X509Chain chain,
                 System.Net.Security.SslPolicyErrors sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }


        /// <summary>
        /// Returns the trimmed reply text unchanged. Any exception becomes "-1", so a caller cannot
        /// tell a server "-1" from a network failure. MainActivity.PInfo is read while the form is
        /// built, before the try, so it must be loaded or the call throws.
        /// </summary>
        public string GetPlayerById(int id)
        {
            NameValueCollection values = new NameValueCollection
                {
                    { "id", id.ToString() },
                    { "api_key", API_KEY },
                    { "Action", "GetPlayerById" },
                    { "AndroidId", GeneralMethods.android_id },
                    { "SerialNumber", MainActivity.PInfo.SerialNumber }
                };
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    string returned = (Encoding.UTF8.GetString(result)).Trim();
                    return returned;
                }
            }
            catch (Exception)
            {
                return "-1";
            }
        }
        /// <summary>
        /// There is no try block, so network and JSON errors reach the caller. The reply "access
        /// denied", compared in lower case, gives an empty dictionary. Any other reply is parsed as
        /// a JSON object, from which AskQuestion later reads the "Question" key.
        /// </summary>
        public Dictionary<string, object> GetQuestionById(int id)
        {
            NameValueCollection values = new NameValueCollection
                {
                    { "QuestionId", id.ToString() },
                    { "api_key", API_KEY },
                    { "Action", "GetQuestionById" },
                    { "AndroidId", GeneralMethods.android_id },
                    { "SerialNumber", MainActivity.PInfo.SerialNumber }
                };
            using (var wc = new WebClientEx())
            {
                wc.Timeout = 30_000;
                byte[] result = wc.UploadValues(Url, "Post", values);
                string returned = (Encoding.UTF8.GetString(result)).Trim();
                if (returned.ToLower() != "access denied")
                    return JsonConvert.DeserializeObject<Dictionary<string, object>>(returned);
                return new Dictionary<string, object>();
            }

        }

        /// <summary>
        /// The six prices from the last GetPrices call, in the order the server sent them. It is
        /// null whenever the last fetch failed or the reply was not exactly six fields.
        /// </summary>
        public static int[] oomaprices = null;
        /// <summary>
        /// Expects a reply of six integers separated by '|'. For example "100|200|300|400|500|600"
        /// becomes oomaprices {100, 200, 300, 400, 500, 600} and the method returns true. Five or
        /// seven fields, or a non-numeric field (which throws in int.Parse and is caught), leave
        /// oomaprices null and return false.
        /// </summary>
        public bool GetPrices()
        {
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "AndroidId", GeneralMethods.android_id },
                    { "SerialNumber", MainActivity.PInfo.SerialNumber },
                    { "Action", "GetPrices3" }
                };
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    string returned = (Encoding.UTF8.GetString(result)).Trim();
                    var vals = returned.Split('|');
                    if (vals == null)
                    {
                        oomaprices = null;
                        return false;
                    }

                    if (vals.Count() == 6)
                    {
                        oomaprices = new int[6] { int.Parse(vals[0]), int.Parse(vals[1]), int.Parse(vals[2]), int.Parse(vals[3]), int.Parse(vals[4]), int.Parse(vals[5]) };
                        return true;
                    }
                    else
                    {
                        oomaprices = null;
                        return false;
                    }

                }
            }
            catch (Exception ex)
            {
                oomaprices = null;
                return false;
            }

        }

        /// <summary>
        /// Inserts every received month into the local ChildMonth table before returning the same
        /// list. It inserts again on each call rather than checking for existing rows. A reply that
        /// parses to null makes the loop throw, which is caught and returns null.
        /// </summary>
        public List<ChildMonth> GetChildMonths()
        {
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "AndroidId", GeneralMethods.android_id },
                    { "SerialNumber", MainActivity.PInfo.SerialNumber },
                    { "Action", "GetChildMonths" }
                };
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    List<ChildMonth> returned = JsonConvert.DeserializeObject<List<ChildMonth>>(Encoding.UTF8.GetString(result).Trim());
                    foreach (var m in returned)
                    {
                        db.InserToTable<ChildMonth>(m, Database.dbName);
                    }
                    return returned;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// A trimmed reply of five characters or fewer, such as "0", "-1" or "[]", means there is
        /// nothing to return and gives null. Longer replies are parsed as a category list. There is
        /// no try block, so network errors and bad JSON reach the caller.
        /// </summary>
        public List<StickersCategory> GetNewStickersCategory(int VersionCode)
        {
            NameValueCollection values = new NameValueCollection();
            values.Add("api_key", API_KEY);
            values.Add("Action", "GetNewStickersCategory");
            values.Add("VersionCode", VersionCode.ToString());
            values.Add("AndroidId", GeneralMethods.android_id);
            values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
            using (var wc = new WebClientEx())
            {
                wc.Timeout = 30_000;
                byte[] result = wc.UploadValues(Url, "Post", values);
                string returned = (Encoding.UTF8.GetString(result)).Trim();
                if (returned.Length > 5)
                    return JsonConvert.DeserializeObject<List<StickersCategory>>(returned);
                else
                    return null;
            }
        }
        /// <summary>
        /// Same short-reply rule as the sticker calls: five characters or fewer gives null,
        /// anything longer is parsed into a JSON object dictionary. Exceptions are not caught here.
        /// </summary>
        public Dictionary<string, object> GetWHoChildGrowth()
        {
            NameValueCollection values = new NameValueCollection();
            values.Add("api_key", API_KEY);
            values.Add("Action", "GetWHoChildGrowth");
            values.Add("AndroidId", GeneralMethods.android_id);
            values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
            using (var wc = new WebClientEx())
            {
                wc.Timeout = 30_000;
                byte[] result = wc.UploadValues(Url, "Post", values);
                string returned = (Encoding.UTF8.GetString(result)).Trim();
                if (returned.Length > 5)
                    return JsonConvert.DeserializeObject<Dictionary<string, object>>(returned);
                else
                    return null;
            }
        }
        /// <summary>
        /// Fetches the stickers of one category with the same five-character cut-off for "no data".
        /// There is no try block, so failures propagate to the caller.
        /// </summary>
        public List<Sticker> SelectStickersByCategory(int CategoryId)
        {
            NameValueCollection values = new NameValueCollection();
            values.Add("api_key", API_KEY);
            values.Add("Action", "SelectStickersByCategory");
            values.Add("CategoryId", CategoryId.ToString());
            values.Add("AndroidId", GeneralMethods.android_id);
            values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
            using (var wc = new WebClientEx())
            {
                wc.Timeout = 30_000;
                byte[] result = wc.UploadValues(Url, "Post", values);
                string returned = (Encoding.UTF8.GetString(result)).Trim();
                if (returned.Length > 5)
                    return JsonConvert.DeserializeObject<List<Sticker>>(returned);
                else
                    return null;

            }
        }

        /// <summary>
        /// Same request and five-character rule as the other dictionary fetches. Everything is
        /// inside a try, so any failure also gives null, and callers cannot tell "no data" from an
        /// error.
        /// </summary>
        public Dictionary<string, object> GetProfileVisit(int UserId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("UserId", UserId.ToString());
                values.Add("api_key", API_KEY);
                values.Add("Action", "GetProfileVisit");
                values.Add("AndroidId", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    string returned = (Encoding.UTF8.GetString(result)).Trim();
                    if (returned.Length > 5)
                        return JsonConvert.DeserializeObject<Dictionary<string, object>>(returned);
                    else
                        return null;
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Parses the whole reply as a single Post with no length check and no try. A failure
        /// throws to the caller, and an empty reply can make Json.NET return null.
        /// </summary>
        public Models.Post GetPostByPermlink(string Permlink)
        {
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("Permlink", Permlink);
                values.Add("api_key", API_KEY);
                values.Add("Action", "GetPostByPermlink");
                values.Add("AndroidId", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    return JsonConvert.DeserializeObject<Post>(Encoding.UTF8.GetString(result).Trim());
                }
            }
        }
        /// <summary>
        /// Parses the reply as a wallpaper list. Any network or JSON failure gives null.
        /// </summary>
        public List<Wallpaper> GetWallpapers()
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "GetWallpapers");
                values.Add("AndroidId", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    return JsonConvert.DeserializeObject<List<Wallpaper>>(Encoding.UTF8.GetString(result).Trim());
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Same pattern as GetPostByPermlink but keyed by numeric id. Exceptions reach the caller.
        /// </summary>
        public Models.Post GetPostById(int id)
        {
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("PostId", id.ToString());
                values.Add("api_key", API_KEY);
                values.Add("Action", "GetPostById");
                values.Add("AndroidId", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    return JsonConvert.DeserializeObject<Post>(Encoding.UTF8.GetString(result).Trim());
                }
            }
        }
        /// <summary>
        /// Sends the new serial as "newSerial" alongside the current one and returns the trimmed
        /// reply as-is. It returns "0" on any exception.
        /// </summary>
        public string AddSerialToUser(string newSerial)
        {
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "Action", "AddSerialAccessToUser" },
                    { "AndroidId", GeneralMethods.android_id },
                    { "SerialNumber", MainActivity.PInfo.SerialNumber },
                    { "newSerial", newSerial }
                };
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    return (Encoding.UTF8.GetString(result)).Trim();
                }
            }
            catch
            {
                return "0";
            }

        }
        /// <summary>
        /// Registers the user on another site path: DomainAddress followed by the REST path ending
        /// in "register". It posts a JSON body built from the dictionary, with a Basic
        /// authorization header, and does not use Url or the api key. The reply is parsed as
        /// LoginZenvariaSubdomain, and any failure gives null. DomainAddress is joined as given, so
        /// it should not end with '/'.
        /// </summary>
        public Models.LoginZenvariaSubdomain RegisterInSubdomain(string username, string firstname, string lastname, string pass, string mobile, string email, string DomainAddress)
        {
            var dc = new Dictionary<string, string> { { "UserName", username },
                                                      { "Firstname", firstname },
                                                      { "Lastname", lastname },
                                                      { "EmailAddress", email },
                                                      { "Pass", pass },
                                                      { "MobileNO", mobile } };
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    try
                    {
                        var authorization = "Basic " + FormatHelper.EncodeBase64("YOUR_USERNAME:YOUR_PASSWORD");
                        wc.Headers.Add("Authorization", authorization);
                        // The body is a JSON string from SerializeObject. This header tells the
                        // endpoint to read it as JSON rather than as form fields.
                        wc.Headers.Add("Content-Type", "application/json");
                        wc.Headers.Add("Cookie", "digits_countrycode=98");
                        string value = JsonConvert.SerializeObject(dc);
                        string returned = wc.UploadString(DomainAddress + "/wp-json/restapi/v1/" + "register", "Post", value);
                        LoginZenvariaSubdomain result = JsonConvert.DeserializeObject<LoginZenvariaSubdomain>(returned);
                        return result;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Asks the other site for an automatic login by mobile number and returns the parsed login
        /// result. It returns null for every kind of failure. The TLS protocol choice is applied
        /// again here, as in the constructor, before the request is made.
        /// </summary>
        public Models.LoginZenvariaSubdomain GetAutoLogin(string mobile, string DomainAddress)
        {
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            }
            catch
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }
            var dc = new Dictionary<string, string> { { "UserName", mobile } };
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    var authorization = "Basic " + FormatHelper.EncodeBase64("YOUR_USERNAME:YOUR_PASSWORD");
                    wc.Headers.Add("Authorization", authorization);
                    wc.Headers.Add("Content-Type", "application/json");
                    wc.Headers.Add("Cookie", "digits_countrycode=98");
                    string value = JsonConvert.SerializeObject(dc);
                    try
                    {
                        // TrimEnd('/') lets callers pass the domain with or without a trailing
                        // slash. Both forms produce the same single-slash path.
                        string returned = wc.UploadString(DomainAddress.TrimEnd('/') + "/wp-json/restapi/v1/autologin", "Post", value);
                        var result = JsonConvert.DeserializeObject<LoginZenvariaSubdomain>(returned);
                        return result;
                    }
                    catch (WebException ex)
                    {
                        // Only the null result reaches the caller.

                        try
                        {
                            // The error response is read to the end and disposed, which releases
                            // its stream. The text itself is discarded.
                            using var errResp = ex.Response;
                            using var stream = errResp?.GetResponseStream();
                            using var reader = stream == null ? null : new System.IO.StreamReader(stream);
                            reader?.ReadToEnd();
                        }
                        catch { }

                        return null;
                    }
                    catch (Exception ex)
                    {
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Posts a fixed JSON body with a slug and a limit of 5 to a fixed shop address. It returns
        /// the parsed product list, or null when any step fails.
        /// </summary>
        public List<Cloth> GetClothList()
        {
            Dictionary<string, string> dictionaryValues = new Dictionary<string, string> { { "slug", "0to2" }, { "limit", "5" } };
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    try
                    {
                        var authorization = "Basic " + FormatHelper.EncodeBase64("YOUR_USERNAME:YOUR_PASSWORD");
                        wc.Headers.Add("Authorization", authorization);
                        wc.Headers.Add("Content-Type", "application/json");
                        wc.Headers.Add("Cookie", "digits_countrycode=98");
                        string value = JsonConvert.SerializeObject(dictionaryValues);
                        string returned = wc.UploadString("https://shop.example/wp-json/restapi/v1/productlist", "Post", value);
                        List<Cloth> result = JsonConvert.DeserializeObject<List<Cloth>>(returned);
                        return result;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Fetches a Cloth list through the main form endpoint rather than the shop path used by
        /// GetClothList. It returns null on any failure.
        /// </summary>
        public List<Cloth> ShowClothes()
        {

            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "AndroidId", GeneralMethods.android_id },
                    { "SerialNumber", MainActivity.PInfo.SerialNumber },
                    { "Action", "ShowClothes" }
                };
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    List<Cloth> CategoryChangedDate = JsonConvert.DeserializeObject<List<Cloth>>(Encoding.UTF8.GetString(result).Trim());
                    return CategoryChangedDate;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Expects "credit$access". For example "12500$gold" sets UserCredit to 12500 and Acces to
        /// "gold", saves the profile and returns "1". The return value of InsertOrUpdateTable is
        /// ignored. double.Parse uses the device's current culture. A reply without '$' throws on
        /// vals[1] after UserCredit has already changed in memory but before it is saved, and the
        /// method returns "0".
        /// </summary>
        public string GetUserAccesAndCredit()
        {
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "Action", "GetUserAccesAndCredit" },
                    { "AndroidId", GeneralMethods.android_id },
                    { "SerialNumber", MainActivity.PInfo.SerialNumber }
                };
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    var vals = (Encoding.UTF8.GetString(result)).Trim().Split('$');
                    MainActivity.PInfo.UserCredit = double.Parse(vals[0]);
                    MainActivity.PInfo.Acces = vals[1];
                    db.InsertOrUpdateTable<PersonalInfo>(MainActivity.PInfo, Database.dbName);

                    return "1";
                }
            }
            catch
            {
                return "0";
            }
        }
        /// <summary>
        /// Returns null when the reply is "Updated", meaning no newer version. Otherwise it returns
        /// the AndroidVersion parsed from the reply. Failures also give null, so null alone does
        /// not tell "current" from "could not check".
        /// </summary>
        public AndroidVersion UpdateExist(bool ForceReturn)
        {
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "Action", "UpdateExist" },
                    { "AndroidId", GeneralMethods.android_id },
                    { "SerialNumber", MainActivity.PInfo.SerialNumber }
                };
            // With ForceReturn the build code sent is 40 lower than the real one. The server then
            // answers as it would for an older build.
            if (ForceReturn)
                values.Add("VersionCode", (GM.GetBuildVersonCode() - 40).ToString());//for test
            else
                values.Add("VersionCode", GM.GetBuildVersonCode().ToString());
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    var returned = (Encoding.UTF8.GetString(result)).Trim();
                    if (returned == "Updated")
                        return null;
                    else
                        return JsonConvert.DeserializeObject<AndroidVersion>(returned);
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the trimmed reply as-is, or "-2" when the request or decoding fails.
        /// </summary>
        public string GetFriendInvited()
        {
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "Action", "GetFriendInvited" },
                    { "AndroidId", GeneralMethods.android_id },
                    { "SerialNumber", MainActivity.PInfo.SerialNumber }
                };
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    return (Encoding.UTF8.GetString(result)).Trim();
                }
            }
            catch
            {
                return "-2";
            }
        }
        /// <summary>
        /// Pulls the server profile into MainActivity.PInfo and the local table, and reports what
        /// happened as a string code. "00" means an upload is in progress, "-1"/"0" mean the server
        /// reports nothing newer, "1" and "2" mean an update without or with a new avatar, "3"
        /// means only the avatar was fetched, "-2" is an id mismatch or failed save, and "-3" is a
        /// failure.
        /// </summary>
        public string GetPersonalInfo()
        {
            // SetPersonalInfo raises InfoProfileUploading while it uploads local edits. Skipping
            // the download then keeps the server copy from overwriting those edits before they
            // arrive.
            if (GeneralMethods.InfoProfileUploading)
                return "00";
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "Action", "GetPersonalInfo" },
                    { "AndroidId", GeneralMethods.android_id },
                    { "SerialNumber", MainActivity.PInfo.SerialNumber }
                };
            // ModifiedDate is sent as a JSON date string, so the server can compare it with its
            // own copy. Calling .Value happens before the try, so a profile with no ModifiedDate
            // throws to the caller instead of returning a code.
            values.Add("ModifiedDate", JsonConvert.SerializeObject(MainActivity.PInfo.ModifiedDate.Value));
            try
            {

                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    var returned = (Encoding.UTF8.GetString(result)).Trim();
                    // In this branch the local profile is already current. The only work left is
                    // to download the avatar when a link is known but GeneralMethods.ProfilePhoto
                    // has not been loaded.
                    if (returned == "-1" || returned == "0")//Same Modified Date or No File
                    {
                        string path = Android.App.Application.Context.FilesDir.AbsolutePath;
                        if (!string.IsNullOrEmpty(MainActivity.PInfo.AvatarLink) && GeneralMethods.ProfilePhoto == null)
                        {
                            // The download and save are not wrapped here, unlike in the branch
                            // below. An error goes to the outer catch and the method returns "-3".
                            using (Bitmap bmp = GM.GetImageBitmapFromUrl(GeneralMethods.ZenvariaCDN + MainActivity.PInfo.AvatarLink))
                            {
                                GM.SaveImageInPath(bmp, path, "ZenvariaProfileImage", Bitmap.CompressFormat.Jpeg);
                            }
                            return "3";
                        }
                        else
                            return returned;
                    }
                    else
                    {
                        // Anything other than "-1" or "0" is treated as profile JSON. A reply that
                        // parses to null is reported as "-3", while one that is not JSON at all
                        // throws into the outer catch and also gives "-3".
                        APIPersonalInfo p = JsonConvert.DeserializeObject<APIPersonalInfo>(returned);
                        if (p == null)
                            return "-3";//Access DENAIED
                        // The reply is applied only when its ID matches the local profile's ID. A
                        // different user's record falls through to "-2" without touching local
                        // data.
                        if (MainActivity.PInfo.ID == p.ID)
                        {
                            string code = "1";//no update in profile image
                            string path = Android.App.Application.Context.FilesDir.AbsolutePath;
                            // The image is downloaded only when the link differs from the stored
                            // one. A failed download keeps code "1" but still lets the other
                            // fields update. The new AvatarLink is copied into PInfo only when the
                            // download succeeds.
                            if (MainActivity.PInfo.AvatarLink != p.AvatarLink)
                            {
                                try
                                {
                                    using (Bitmap bmp = GM.GetImageBitmapFromUrl(GeneralMethods.ZenvariaCDN + p.AvatarLink))
                                    {

                                        GM.SaveImageInPath(bmp, path, "ZenvariaProfileImage", Bitmap.CompressFormat.Jpeg);
                                        code = "2";//update in profile image
                                        MainActivity.PInfo.AvatarLink = p.AvatarLink;
                                    }
                                }
                                catch
                                {
                                    code = "1";//no update in profile image
                                }
                            }
                            try
                            {
                                MainActivity.PInfo.BirthDay = p.BirthDay;
                                MainActivity.PInfo.ChildBirth = p.ChildBirth;
                                MainActivity.PInfo.Email = p.Email;
                                MainActivity.PInfo.FirstName = p.FirstName;
                                MainActivity.PInfo.LastName = p.LastName;
                                MainActivity.PInfo.About_me = p.About_me;
                                // The nullable cycle fields are copied only when the server has a
                                // value, so a null on the server keeps the local setting. Plain
                                // fields such as Email, Mobile or WantBaby are always overwritten,
                                // even with null.
                                if (p.MenstrualLength.HasValue)
                                    MainActivity.PInfo.MenstrualLength = p.MenstrualLength;
                                if (p.MenstrualMax.HasValue)
                                    MainActivity.PInfo.MenstrualMax = p.MenstrualMax;
                                if (p.MenstrualMin.HasValue)
                                    MainActivity.PInfo.MenstrualMin = p.MenstrualMin;
                                MainActivity.PInfo.Mobile = p.Mobile;
                                MainActivity.PInfo.ModifiedDate = p.ModifiedDate;
                                if (p.PeriodLength.HasValue)
                                    MainActivity.PInfo.PeriodLength = p.PeriodLength;
                                if (p.PregnancyStartDay.HasValue)
                                    MainActivity.PInfo.PregnancyStartDay = p.PregnancyStartDay;
                                if (p.RegularMenstrual.HasValue)
                                    MainActivity.PInfo.RegularMenstrual = p.RegularMenstrual;
                                MainActivity.PInfo.SerialNumber = p.SerialNumber;
                                MainActivity.PInfo.Status = p.Status;
                                MainActivity.PInfo.UserName = p.UserName;
                                MainActivity.PInfo.WantBaby = p.WantBaby;
                                MainActivity.PInfo.Acces = p.Acces;
                                // Runs after Acces has been replaced, so DetectAccess sees the
                                // server's value.
                                GM.DetectAccess("GetPersonalInfo");
                                MainActivity.PInfo.UserCredit = p.UserCredit;
                                MainActivity.PInfo.EarnMoney = p.EarnMoney;
                                MainActivity.PInfo.InviteCount = p.InviteCount;
                                MainActivity.PInfo.StartActionDate = p.StartActionDate;
                                // The code is returned only when the save succeeds. If
                                // InsertOrUpdateTable returns false, control falls out of the try
                                // block to "-2", even though PInfo in memory already holds the new
                                // values.
                                if (db.InsertOrUpdateTable<PersonalInfo>(MainActivity.PInfo, Database.dbName))
                                    return code;//code = 1 no update in profile image //2 update in profile image
                            }
                            catch
                            {
                                return "-3";//return bad response(DeserializeObject)
                            }
                        }
                        return "-2";//bad serial number
                    }
                }
            }
            catch
            {
                return "-3";
            }
        }

        /// <summary>
        /// Registers a new account. It returns the server's integer code together with a
        /// user-facing message in ResultOfActivation, which is left empty for codes outside 4 to
        /// -4. Codes the client adds itself: -6 for a non-numeric reply, -5 for a WebException and
        /// -7 for any other exception.
        /// </summary>
        public int RegisterFreeUserApp(string firstname, string lastname, string username, string mobile, string password, string serialnumber, string deviceandroidid, string introducer, string email, out string ResultOfActivation)
        {
            int result = 0;
            ResultOfActivation = "";
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "Action", "RegisterFreeUserApp" },
                    { "SerialNumber", serialnumber },
                    { "AndroidId", deviceandroidid },
                    { "Username", username },
                    { "Password", password },
                    { "Firstname", firstname },
                    { "Lastname", lastname },
                    { "Mobile", mobile },
                    { "Introducer", introducer },
                    { "Email", email },
                    { "Device", "Android" }
                };
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] response = wc.UploadValues(Url, "Post", values);
                    var returned = (Encoding.UTF8.GetString(response)).Trim();
                    // Invariant culture makes a signed reply such as "-3" parse the same way on
                    // every device locale.
                    if (!int.TryParse(returned, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result))
                    {
                        ResultOfActivation = "پاسخ سرور نامعتبر است. لطفاً چند دقیقه دیگر دوباره تلاش کنید.";
                        return -6;
                    }
                    // The pattern also matches an empty string. A first name that is empty or only
                    // ASCII letters and digits is replaced by a fixed word in the greeting; the
                    // replacement does not affect what was sent.
                    if (Regex.IsMatch(firstname, "^[a-zA-Z0-9]*$"))
                        firstname = "دوست";
                    switch (result)
                    {
                        case 4:
                            ResultOfActivation = firstname + " عزیز از اینکه به جمع اومایی ها پیوسته اید بسیار خرسندیم، ";
                            break;
                        case 3:
                            ResultOfActivation = firstname + " عزیز از اینکه شما به جمع کاربران اپلیکیشن اندروید اوما نیز پیوسته اید بسیار خرسندیم، ";
                            break;
                        case 2:
                            ResultOfActivation = firstname + " عزیز برای فعالسازی مجدد اپلیکیشن اوما ";
                            break;
                        case 1:
                            ResultOfActivation = "کاربر گرامی  گوشی همراه دیگری با این شماره تلفن فعال شده است، در صورتیکه قصد فعالسازی این گوشی بجای گوشی همراه پیشین دارید، ";
                            break;
                        case 0:
                            ResultOfActivation = "خطای ناشناخته، ارتباط خود با اینترنت را بررسی نمایید";
                            break;
                        case -1:
                            ResultOfActivation = "شماره سریال وارد شده نامعتبر می باشد، لطفاً در صورت داشتن شماره سریال، آن را بصورت صحیح وارد کرده و در غیر این صورت شماره سریال را پاک کرده و دوباره تلاش نمایید.";
                            break;
                        case -2:
                            ResultOfActivation = "شماره سریال وارد شده پیش از این با نام کاربری و شماره موبایل دیگری مورد استفاده قرار گرفته است.";
                            break;
                        case -3:
                            // The suggested username adds a random number from 0 to 9998. For
                            // example "sara" might become "sara4821".
                            var rnd = new Random(); ResultOfActivation = "نام کاربری وارد شده متعلق به شخص دیگری می باشد، نام کاربری پیچیده تری شامل کلمه و عدد (مانند " + username + rnd.Next(9999).ToString() + ") انتخاب نمایید.";
                            break;
                        case -4:
                            ResultOfActivation = "پیش از این کاربری با این شماره همراه فعال شده است، در صورتیکه این شماره متعلق به شماست با کلیک بر روی 'فراموشی نام کاربری' حساب کاربری خود را بازیابی نمایید.";
                            break;
                    }
                }
            }
            catch (WebException webEx)
            {
                // A Timeout status gives the slow-connection message. Every other WebException
                // status gets the cannot-connect message.
                if (webEx.Status == WebExceptionStatus.Timeout)
                    ResultOfActivation = "پاسخی از سرور دریافت نشد (کندی اینترنت). لطفاً دوباره تلاش کنید.";
                else
                    ResultOfActivation = "ارتباط با سرور برقرار نشد. لطفاً اینترنت را بررسی کنید (در صورت روشن بودن VPN خاموش کنید).";
                result = -5;
            }
            catch (Exception ex)
            {
                // The trace id is the UTC time to the second in yyMMdd-HHmmss form, so support can
                // match the message to a moment in time.
                var traceId = DateTime.UtcNow.ToString("yyMMdd-HHmmss");
                // کمی جزئیات علمی اما خلاصه برای پشتیبانی.
                var brief = ex.GetType().Name + ": " + ex.Message;
                // The exception type and message are capped at 180 characters so the dialog text
                // stays bounded.
                if (brief.Length > 180) brief = brief.Substring(0, 180);

                ResultOfActivation =
                    "خطای داخلی رخ داد. لطفاً دوباره تلاش کنید."
                    + "\n" + "کد پیگیری: " + traceId
                    + "\n" + "جزئیات: " + brief;

                result = -7;
            }
            return result;
        }
        /// <summary>
        /// Completes login with a validation code. It replaces the local profile and imports the
        /// user's periods, menstrual rows and child measurements from the reply. Password is not
        /// sent to the server; it is only stored in the new local profile. It returns -1 or -2 from
        /// the server, 1 when the profile is saved, and 0 otherwise.
        /// </summary>
        public int ActivateLogin(string Username, string AndroidId, string ValidationCode, string Password)
        {
            NameValueCollection values = new NameValueCollection();
            values.Add("api_key", API_KEY);
            values.Add("ValidationCode", ValidationCode);
            values.Add("Action", "ActivateLoginWithCalendar");
            values.Add("AndroidId", AndroidId);
            values.Add("Username", Username);
            values.Add("Device", "Android");

            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    var returned = (Encoding.UTF8.GetString(result)).Trim();

                    // Only the exact replies "-1" and "-2" are passed back as numbers. Everything
                    // else must be the JSON bundle.
                    if ((returned.Length == 2 && returned == "-1") || (returned.Length == 2 && returned == "-2")) //Invalid
                    {
                        return int.Parse(returned, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // The bundle must contain the Periods, Menstruals, ChildMeasurements and
                        // Info keys. A missing key throws KeyNotFoundException, which the catch
                        // turns into 0, but rows already inserted by then stay in the local
                        // tables.
                        var Data = JsonConvert.DeserializeObject<Dictionary<string, object>>(returned);
                        var periods = JsonConvert.DeserializeObject<List<Period>>(Data["Periods"].ToString());
                        var Menstruals = JsonConvert.DeserializeObject<List<MenstrualProperty>>(Data["Menstruals"].ToString());
                        var ChildMeasurement = JsonConvert.DeserializeObject<List<ChildMeasurement>>(Data["ChildMeasurements"].ToString());
                        var personalInfo = JsonConvert.DeserializeObject<APIPersonalInfo>(Data["Info"].ToString());
                        // periodIndex counts the periods, so LMP takes the StartDate of the last period
                        // in the order the server sent them. With three periods, LMP is the third
                        // one's StartDate.
                        int periodIndex = 0;
                        DateTime? LMP = null;
                        if (periods != null)
                            foreach (Period p in periods)
                            {
                                periodIndex++;
                                db.InserToTable<Period>(p, Database.dbName);
                                if (periodIndex == periods.Count)
                                    LMP = p.StartDate;
                            }
                        if (Menstruals != null)
                            foreach (MenstrualProperty m in Menstruals)
                            {
                                db.InserToTable<MenstrualProperty>(m, Database.dbName);
                            }
                        if (ChildMeasurement != null)
                            foreach (ChildMeasurement m in ChildMeasurement)
                            {
                                // A new object is stored instead of m, and only these five fields
                                // are copied. Any other property of the received row is left at
                                // its default on the stored copy.
                                db.InserToTable<ChildMeasurement>(new ChildMeasurement { ChildId = m.ChildId, InputDate = m.InputDate, Weight = m.Weight, Height = m.Height, Head = m.Head }, Database.dbName);
                            }


                        var personalinfo1 = new PersonalInfo() { Password = Password, ID = personalInfo.ID, AvatarLink = personalInfo.AvatarLink, BirthDay = personalInfo.BirthDay,
                            ChildBirth = personalInfo.ChildBirth, Email = personalInfo.Email,  FirstName = personalInfo.FirstName, LastName = personalInfo.LastName,
                            MenstrualLength = personalInfo.MenstrualLength, MenstrualMax = personalInfo.MenstrualMax, MenstrualMin = personalInfo.MenstrualMin,
                            Mobile = personalInfo.Mobile, ModifiedDate = personalInfo.ModifiedDate, PeriodLength = personalInfo.PeriodLength, PregnancyStartDay = personalInfo.PregnancyStartDay,
                            RegularMenstrual = personalInfo.RegularMenstrual, SerialNumber = personalInfo.SerialNumber, Status = personalInfo.Status,
                            UserName = personalInfo.UserName, WantBaby = personalInfo.WantBaby, Acces = personalInfo.Acces, UserCredit = personalInfo.UserCredit,
                            EarnMoney = personalInfo.EarnMoney, InviteCount = personalInfo.InviteCount, StartActionDate = personalInfo.StartActionDate,
                            About_me = personalInfo.About_me, LMP = LMP, ZenvariaCalendarBackupDate = DateTime.Now
                        };
                        // The activation code is derived from numbers computed from the device id
                        // and the profile's serial number. A change to either gives a different
                        // code.
                        personalinfo1.ActivationCode = personalinfo1.ActivationCode = GeneralMethods.GenerateActivationCode(GeneralMethods.ConvertStringToNum(AndroidId), GeneralMethods.ConvertStringToNum(personalinfo1.SerialNumber));

                        // All profile rows are deleted before the insert, so the table keeps a
                        // single profile. If the insert then fails, the table is left empty, PInfo
                        // still holds the old profile, and 0 is returned.
                        db.DeleteAllRows<PersonalInfo>(Database.dbName);
                        if (db.InsertOrUpdateTable<PersonalInfo>(personalinfo1, Database.dbName))
                        {
                            MainActivity.PInfo = personalinfo1;
                            return 1; //Actived Replace Resault

                        }
                        else
                        {
                            return 0; //Deactived
                        }
                    }
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// The user's input goes through FormatHelper.toEnglishNumber before it is sent. Failure
        /// returns "-1", the same value the server uses for an error, so callers handle both alike.
        /// </summary>
        public string ForgotPassword(string UserInfo)
        {
            UserInfo = FormatHelper.toEnglishNumber(UserInfo);
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "UserInfo", UserInfo },
                    { "Action", "ForgetPassword_Request" }
                };

            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    return (Encoding.UTF8.GetString(result)).Trim();//-1 error, -2 User not Exist 0,1 Sms Send
                }
            }
            catch
            {
                return "-1";
            }

        }
        /// <summary>
        /// Returns the trimmed reply to the verification step unchanged. A transport failure is
        /// again reported as "-1".
        /// </summary>
        public string ForgotPasswordVerification(string Username, string VerifyCode)
        {
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "Username", Username },
                    { "VerifyCode", VerifyCode },
                    { "Action", "ForgetPassword_Verification" }
                };
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    return (Encoding.UTF8.GetString(result)).Trim();//-1 error, -2 User not Exist 0,1 Sms Send
                }
            }
            catch
            {
                return "-1";
            }


        }
        /// <summary>
        /// The child's photo is read from childtemp.jpg in the app's files directory, so the caller
        /// must write it there before passing imagechanged true. Otherwise an empty image field is
        /// sent. The birthday goes as a JSON date string and the booleans as "True"/"False". It
        /// returns the trimmed reply, or "-3" on failure.
        /// </summary>
        public string InsertChild(string name, DateTime birthday, bool gender, bool active, bool imagechanged)
        {
            var imagebase64 = "";
            if (imagechanged)
            {
                var pathImage = System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "childtemp.jpg");
                imagebase64 = GM.ConvertFileToBase64String(pathImage);
            }

            var values = new NameValueCollection
            {
                { "api_key", API_KEY },
                { "AndroidId", GeneralMethods.android_id },
                { "SerialNumber", MainActivity.PInfo.SerialNumber },
                { "name", name },
                { "birthday", JsonConvert.SerializeObject(birthday) },
                { "gender", gender.ToString() },
                { "active", active.ToString() },
                { "image", imagebase64 },
			{ "Action", "InsertChildRevised" }
            };
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    // Uses the Uri overload of UploadValues. It targets the same Url as the string
                    // overloads used elsewhere.
                    Uri ZenvariaApi = new Uri(Url);
                    byte[] result = wc.UploadValues(ZenvariaApi, "Post", values);
                    return (Encoding.UTF8.GetString(result)).Trim();
                }
            }
            catch
            {
                return "-3";
            }
        }
        /// <summary>
        /// Returns the trimmed reply unchanged, or "-3" when the request fails. Active goes as
        /// "True" or "False".
        /// </summary>
        public string DeleteChild(int ChildId, bool Active)
        {
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "AndroidId", GeneralMethods.android_id },
                    { "SerialNumber", MainActivity.PInfo.SerialNumber },
                    { "id", ChildId.ToString() },
                    { "Action", "DeletChild" },
                    { "active", Active.ToString() }
                };

            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    return (Encoding.UTF8.GetString(result)).Trim();
                }
            }
            catch
            {
                return "-3";
            }
        }
        /// <summary>
        /// Same form as InsertChild plus the child id. The photo follows the same childtemp.jpg
        /// rule, and failure returns "-3".
        /// </summary>
        public string UpdateChild(int id, string name, DateTime birthday, bool gender, bool active, bool imagechanged)
        {
            var imagebase64 = "";
            if (imagechanged)
            {
                var pathImage = System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "childtemp.jpg");
                imagebase64 = GM.ConvertFileToBase64String(pathImage);
            }
            var values = new NameValueCollection
            {
                { "api_key", API_KEY },
                { "AndroidId", GeneralMethods.android_id },
                { "SerialNumber", MainActivity.PInfo.SerialNumber },
                { "id", id.ToString() },
                { "name", name },
                { "birthday", JsonConvert.SerializeObject(birthday) },
                { "gender", gender.ToString() },
                { "active", active.ToString() },
                { "image", imagebase64 },
                    { "Action", "EditChildRevised" }
            };

            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    return (Encoding.UTF8.GetString(result)).Trim();
                }
            }
            catch
            {
                return "-3";
            }
        }

        /// <summary>
        /// When AddIfNotExist is true, each child goes through db.AddChildIfNotExist before the
        /// list is returned. A reply that parses to null throws in the loop and becomes null. The
        /// same reply with AddIfNotExist false returns null as the list without failing.
        /// </summary>
        public List<Child> GetChildren(bool AddIfNotExist)
        {
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "AndroidId", GeneralMethods.android_id },
                    { "SerialNumber", MainActivity.PInfo.SerialNumber },
                    { "Action", "GetChildren" }
                };

            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    List<Child> children = JsonConvert.DeserializeObject<List<Child>>(Encoding.UTF8.GetString(result).Trim());
                    if (AddIfNotExist)
                        foreach (var c in children)
                        {
                            db.AddChildIfNotExist(c);
                        }
                    return children;
                }
            }
            catch
            {
                return null;
            }

        }
        /// <summary>
        /// Same reply handling as GetChildren but without any local writes. Failures give null.
        /// </summary>
        public List<Child> GetChildrenSelction()
        {
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "AndroidId", GeneralMethods.android_id },
                    { "SerialNumber", MainActivity.PInfo.SerialNumber },
                    { "Action", "GetChildrenSelection" }
                };

            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    List<Child> children = JsonConvert.DeserializeObject<List<Child>>(Encoding.UTF8.GetString(result).Trim());
                    return children;
                }
            }
            catch (Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// The only child query that sends no device id or serial number. It always asks for the
        /// first page of 12 (skip 0, take 12).
        /// </summary>
        public List<Child> GetChildrenChildBirth()
        {
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "Action", "GetChildrenChildBirth" },
                    { "take", "12" },
                    { "skip", "0" }
                };

            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    List<Child> children = JsonConvert.DeserializeObject<List<Child>>(Encoding.UTF8.GetString(result).Trim());
                    return children;
                }
            }
            catch (Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// Returns the trimmed reply unchanged, or "-1" when the request fails.
        /// </summary>
        public string ForgetPasswordChangePassword(string Username, string VerifyCode, string Password)
        {
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "Username", Username },
                    { "VerifyCode", VerifyCode },
                    { "Password", Password },
                    { "Action", "ForgetPassword_ChangePassword" }
                };
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    return (Encoding.UTF8.GetString(result)).Trim();
                }
            }
            catch
            {
                return "-1";
            }
        }
        /// <summary>
        /// Confirms a registration code, then stores the returned profile as the only local row and
        /// makes it the current PInfo. Unlike ActivateLogin, the reply is a bare profile with no
        /// calendar data, so LMP and the backup date stay unset. It returns -1 or -2 from the
        /// server, 1 after a save, and 0 otherwise.
        /// </summary>
        public int ValidateRegisterationCode(string ValidationCode, string firstname, string lastname, string username, string mobile, string password, string serialnumber, string deviceandroidid, string introducer, string email)
        {
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "ValidationCode", ValidationCode },
                    { "Action", "ValidateRegisterationCode" },
                    { "SerialNumber", serialnumber },
                    { "AndroidId", deviceandroidid },
                    { "Username", username },
                    { "Password", password },
                    { "Firstname", firstname },
                    { "Lastname", lastname },
                    { "Mobile", mobile },
                    { "Introducer", introducer },
                    { "Email", email },
                    { "Device", "Android" }
                };

            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    var returned = (Encoding.UTF8.GetString(result)).Trim();

                    if (returned == "-1")
                    {
                        return -1;
                    }
                    else if (returned == "-2")
                    {
                        return -2;
                    }
                    else
                    {
                        APIPersonalInfo p = JsonConvert.DeserializeObject<APIPersonalInfo>(returned);
                        var p1 = new PersonalInfo() { Password = password, ID = p.ID, AvatarLink = p.AvatarLink, BirthDay = p.BirthDay,
                            ChildBirth = p.ChildBirth, Email = p.Email, FirstName = p.FirstName, LastName = p.LastName, About_me = p.About_me,
                            MenstrualLength = p.MenstrualLength, MenstrualMax = p.MenstrualMax, MenstrualMin = p.MenstrualMin, Mobile = p.Mobile,
                            ModifiedDate = p.ModifiedDate, PeriodLength = p.PeriodLength, PregnancyStartDay = p.PregnancyStartDay,
                            RegularMenstrual = p.RegularMenstrual, SerialNumber = p.SerialNumber, Status = p.Status, UserName = p.UserName,
                            WantBaby = p.WantBaby, Acces = p.Acces, UserCredit = p.UserCredit, EarnMoney = p.EarnMoney, InviteCount = p.InviteCount,
                            StartActionDate = p.StartActionDate
                        };
                        p1.ActivationCode = p1.ActivationCode = GeneralMethods.GenerateActivationCode(GeneralMethods.ConvertStringToNum(deviceandroidid), GeneralMethods.ConvertStringToNum(p1.SerialNumber));
                        db.DeleteAllRows<PersonalInfo>(Database.dbName);
                        if (db.InsertOrUpdateTable<PersonalInfo>(p1, Database.dbName))
                        {
                            MainActivity.PInfo = p1;
                            return 1;
                        }
                        else return 0;
                    }

                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Signs in by username or mobile. The reply "#1" means blocked and "#2" invalid, and
        /// replies starting "1#", "2#" or "3#" are returned whole for the caller to split.
        /// Otherwise the reply is the same JSON bundle ActivateLogin handles, and success returns
        /// "4". StartActionDate is copied into the new profile as well.
        /// </summary>
        public string LoginAndroid(string Username, string Password, string AndroidId)
        {
            NameValueCollection values = new NameValueCollection
                {
                    { "api_key", API_KEY },
                    { "Action", "LoginByUsernameMobileRevise" },
                    { "AndroidId", AndroidId },
                    { "Username", Username },
                    { "Password", Password },
                    { "Device", "Android" }
                };

            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    var returned = (Encoding.UTF8.GetString(result)).Trim();

                    if (returned == "#1") //Blocked
                    {
                        return "#1";
                    }
                    else if (returned == "#2") //Invalid
                    {
                        return "#2";
                    }
                    else if (returned.StartsWith("1#") || returned.StartsWith("2#") || returned.StartsWith("3#"))
                    {
                        // نتیجه پشتیبانی/مسدود به صورت string برگردانده می‌شود
                        return returned;
                    }
                    else
                    {
                        var Data = JsonConvert.DeserializeObject<Dictionary<string, object>>(returned);
                        var periods = JsonConvert.DeserializeObject<List<Period>>(Data["Periods"].ToString());
                        var Menstruals = JsonConvert.DeserializeObject<List<MenstrualProperty>>(Data["Menstruals"].ToString());
                        var ChildMeasurement = JsonConvert.DeserializeObject<List<ChildMeasurement>>(Data["ChildMeasurements"].ToString());
                        var personalInfo = JsonConvert.DeserializeObject<APIPersonalInfo>(Data["Info"].ToString());
                        int periodIndex = 0;
                        DateTime? LMP = null;
                        if (periods != null)
                            foreach (Period p in periods)
                            {
                                periodIndex++;
                                db.InserToTable<Period>(p, Database.dbName);
                                if (periodIndex == periods.Count)
                                    LMP = p.StartDate;
                            }
                        if (Menstruals != null)
                            foreach (MenstrualProperty m in Menstruals)
                            {
                                db.InserToTable<MenstrualProperty>(m, Database.dbName);
                            }
                        if (ChildMeasurement != null)
                            foreach (ChildMeasurement m in ChildMeasurement)
                            {
                                db.InserToTable<ChildMeasurement>(new ChildMeasurement { ChildId = m.ChildId, InputDate = m.InputDate, Weight = m.Weight, Height = m.Height, Head = m.Head }, Database.dbName);
                            }

                        // Built from the server profile plus the locally entered password. LMP is
                        // the last received period's start, and the backup date is now, so a fresh
                        // login counts as just backed up.
                        var personalinfo1 = new PersonalInfo() { Password = Password, ID = personalInfo.ID, AvatarLink = personalInfo.AvatarLink,
                            BirthDay = personalInfo.BirthDay, ChildBirth = personalInfo.ChildBirth, Email = personalInfo.Email,
                            FirstName = personalInfo.FirstName, LastName = personalInfo.LastName, About_me = personalInfo.About_me,
                            MenstrualLength = personalInfo.MenstrualLength, MenstrualMax = personalInfo.MenstrualMax,
                            MenstrualMin = personalInfo.MenstrualMin, Mobile = personalInfo.Mobile, ModifiedDate = personalInfo.ModifiedDate,
                            PeriodLength = personalInfo.PeriodLength, PregnancyStartDay = personalInfo.PregnancyStartDay,
                            RegularMenstrual = personalInfo.RegularMenstrual, SerialNumber = personalInfo.SerialNumber, Status = personalInfo.Status,
                            UserName = personalInfo.UserName, WantBaby = personalInfo.WantBaby, Acces = personalInfo.Acces,
                            UserCredit = personalInfo.UserCredit, EarnMoney = personalInfo.EarnMoney, InviteCount = personalInfo.InviteCount,
                            StartActionDate = personalInfo.StartActionDate, LMP = LMP, ZenvariaCalendarBackupDate = DateTime.Now
                        };
                        personalinfo1.ActivationCode = GeneralMethods.GenerateActivationCode(GeneralMethods.ConvertStringToNum(AndroidId), GeneralMethods.ConvertStringToNum(personalinfo1.SerialNumber));

                        // As in ActivateLogin, the old profile rows are cleared before the insert.
                        // A failed insert therefore leaves the table empty while PInfo keeps the
                        // previous user, and "0" is returned.
                        db.DeleteAllRows<PersonalInfo>(Database.dbName);
                        if (db.InsertOrUpdateTable<PersonalInfo>(personalinfo1, Database.dbName))
                        {
                            MainActivity.PInfo = personalinfo1;
                            return "4"; //Actived Replace Resault
                        }
                        else
                            return "0";
                    }
                }
            }
            catch (WebException err)
            {
                var responce = err.Response as HttpWebResponse;
                if (responce != null)
                {
                    using (var reader = new System.IO.StreamReader(responce.GetResponseStream()))
                    {
                        reader.ReadToEnd();
                    }
                }
                return "0";
            }
            catch (Exception)
            {

                return "0";
            }
        }

        /// <summary>
        /// Pages through the latest posts. A reply of 50 characters or fewer, such as "[]" or a
        /// short error word, means no more posts and gives null. On success PostActivity.PaperCount
        /// grows by take, not by the number returned. With take 10 and a last page of 7 posts, it
        /// still grows by 10.
        /// </summary>
        public Post[] Get_Last_Post(string sort_by, int skip, int take)
        {
            {
                try
                {
                    string returned = "";
                    NameValueCollection values = new NameValueCollection
                        {
                            { "sort_by", sort_by.ToString() },
                            { "skip", skip.ToString() },
                            { "take", take.ToString() },
                            { "recordCount", 0.ToString() },
                            { "api_key", API_KEY },
                            { "Action", "Get_LastPost" },
                            { "CompInfo", GeneralMethods.android_id },
                            { "SerialNumber", MainActivity.PInfo.SerialNumber }
                        };

                    using (var wc = new WebClientEx())
                    {
                        wc.Timeout = 30_000;
                        byte[] result = wc.UploadValues(Url, "Post", values);
                        returned = Encoding.UTF8.GetString(result);
                        if (returned.Length > 50)
                        {
                            var data = JsonConvert.DeserializeObject<Post[]>(returned);
                            PostActivity.PaperCount += take;
                            return data;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Serialises the local menstrual rows, periods and child measurements into one JSON object
        /// and uploads it. Only the exact reply "1" updates and saves ZenvariaCalendarBackupDate.
        /// The raw reply is returned either way, and any failure while reading, serialising or
        /// sending gives "-5".
        /// </summary>
        public string BackupCalendarData()
        {
            try
            {
                var Menstruals = db.GetMenstrualProperties();
                var Periods = db.GetTableData<Period>(Database.dbName).ToList();
                var ChildMeasurements = db.GetChildMeasurement();
                Dictionary<string, object> Data = new Dictionary<string, object>
                {
                    { "Menstruals", Menstruals }, { "Periods", Periods }, { "ChildMeasurements", ChildMeasurements }
                };
                var s = JsonConvert.SerializeObject(Data);
                NameValueCollection values = new NameValueCollection
                    {
                        { "api_key", API_KEY },
                        { "Action", "BackupUserLocalData" },
                        { "CompInfo", GeneralMethods.android_id },
                        { "SerialNumber", MainActivity.PInfo.SerialNumber },
                        { "Data", s },
                        { "UserId", MainActivity.PInfo.ID.ToString() }
                    };
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    string returned = Encoding.UTF8.GetString(result);
                    // The reply is not trimmed here, so "1" followed by whitespace does not count
                    // as success.
                    if (returned == "1")
                    {
                        MainActivity.PInfo.ZenvariaCalendarBackupDate = DateTime.Now;
                        db.InsertOrUpdateTable<PersonalInfo>(MainActivity.PInfo, Database.dbName);
                    }
                    return returned;
                }
            }
            catch
            {
                return "-5";
            }
        }

        /// <summary>
        /// Uploads local profile edits. PInfo.PersonalInfoSync false means there are unsent
        /// changes. A true result covers several cases: already synced, an upload in progress,
        /// first import, success, and any exception. Only the replies "-1" and "-2" return false.
        /// After a failure PersonalInfoSync stays false, so the next call tries again.
        /// </summary>
        public bool SetPersonalInfo()
        {

            if (!MainActivity.PInfo.PersonalInfoSync.HasValue)//First False for First Import
                return true;//First Import
            // An upload already in flight counts as handled, so overlapping calls do not post the
            // same profile twice.
            if (MainActivity.PInfo.PersonalInfoSync.Value || GeneralMethods.InfoProfileUploading)
                return true;
            try
            {
                // Raised before any work and cleared on every path below. While it is set,
                // GetPersonalInfo returns "00" instead of pulling the server copy.
                GeneralMethods.InfoProfileUploading = true;
                // Only the editable profile fields are sent. Acces, UserCredit, EarnMoney,
                // InviteCount and Password are never part of this upload.
                var profile = new APIPersonalInfo()
                {
                    AvatarLink = MainActivity.PInfo.AvatarLink,
                    BirthDay = MainActivity.PInfo.BirthDay,
                    ChildBirth = MainActivity.PInfo.ChildBirth,
                    Email = MainActivity.PInfo.Email,
                    FirstName = MainActivity.PInfo.FirstName,
                    ID = MainActivity.PInfo.ID,
                    LastName = MainActivity.PInfo.LastName,
                    About_me = MainActivity.PInfo.About_me,
                    MenstrualLength = MainActivity.PInfo.MenstrualLength,
                    MenstrualMax = MainActivity.PInfo.MenstrualMax,
                    MenstrualMin = MainActivity.PInfo.MenstrualMin,
                    Mobile = MainActivity.PInfo.Mobile,
                    ModifiedDate = MainActivity.PInfo.ModifiedDate,
                    RegularMenstrual = MainActivity.PInfo.RegularMenstrual,
                    PeriodLength = MainActivity.PInfo.PeriodLength,
                    PregnancyStartDay = MainActivity.PInfo.PregnancyStartDay,
                    SerialNumber = MainActivity.PInfo.SerialNumber,
                    Status = MainActivity.PInfo.Status,
                    UserName = MainActivity.PInfo.UserName,
                    WantBaby = MainActivity.PInfo.WantBaby,
                    StartActionDate = MainActivity.PInfo.StartActionDate
                };

                string buildResult = JsonConvert.SerializeObject(profile);
                NameValueCollection values = new NameValueCollection
                    {
                        { "api_key", API_KEY },
                        { "Action", "SetPersonalInfo" },
                        { "CompInfo", GeneralMethods.android_id },
                        { "SerialNumber", MainActivity.PInfo.SerialNumber },
                        { "PersonalInfoString", buildResult }
                    };
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    string returned = Encoding.UTF8.GetString(result);
                    if (returned == "-1" || returned == "-2")//Not Success
                    {
                        GeneralMethods.InfoProfileUploading = false;
                        return false;
                    }

                    // The server returns the new modification date as JSON. Storing it keeps the
                    // next GetPersonalInfo comparison from treating this upload as a server
                    // change. A reply that is neither "-1", "-2" nor a date throws and ends in the
                    // catch with true.
                    MainActivity.PInfo.ModifiedDate = JsonConvert.DeserializeObject<DateTime>(returned);
                    MainActivity.PInfo.PersonalInfoSync = true;
                    db.InsertOrUpdateTable<PersonalInfo>(MainActivity.PInfo, Database.dbName);
                    GeneralMethods.InfoProfileUploading = false;

                    return true;
                }
            }
            catch (Exception)
            {
                GeneralMethods.InfoProfileUploading = false;
                return true;
            }

        }
        /// <summary>
        /// Uploads ZenvariaProfileImage.jpg from the app's files directory as Base64. Any reply
        /// other than "-1" is stored untrimmed as the new AvatarLink and saved. "-1" and any
        /// exception return false.
        /// </summary>
        public bool UploadAvatar()
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "UploadAvatar");
                string path = System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "ZenvariaProfileImage.jpg");
                string buildResult = GM.ConvertFileToBase64String(path);
                values.Add("AvatarBase64String", buildResult);
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    string returned = Encoding.UTF8.GetString(result);
                    if (returned == "-1")//Not Success(visit)
                        return false;
                    MainActivity.PInfo.AvatarLink = returned;
                    db.InsertOrUpdateTable<PersonalInfo>(MainActivity.PInfo, Database.dbName);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends a chat image without waiting for a result. The upload runs asynchronously and
        /// nothing here reports whether it succeeded. ParentId is added only when it is above zero.
        /// Errors while preparing the form are silently dropped.
        /// </summary>
        public void SendImageSimple(Activity cx, Bitmap bitmap, int QuestionId, int ParentId, string Text)
        {
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    NameValueCollection values = new NameValueCollection();
                    values.Add("api_key", API_KEY);
                    values.Add("Action", "SendImage");

                    string buildResult = GM.ConvertFileToBase64String(bitmap);
                    // Base64 text is pure ASCII, so this count equals the string length. It is the
                    // size used as the progress denominator.
                    imagesize = Encoding.ASCII.GetByteCount(buildResult);
                    values.Add("ImageFormat", "jpg");
                    values.Add("ImageBase64String", buildResult);
                    values.Add("CompInfo", GeneralMethods.android_id);
                    values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                    values.Add("QuestionId", QuestionId.ToString());
                    if (ParentId > 0)
                        values.Add("ParentId", ParentId.ToString());
                    values.Add("Text", Text);

                    Uri end = new Uri(Url);
                    wc.UploadValuesAsync(end, "Post", values);
                }
            }
            catch
            { }


        }

        /// <summary>
        /// Uploads a recorded voice file as Base64 with a 15-second timeout, and returns the raw
        /// reply or "-3" on failure. ParentId is sent only when it has a value, and a reply threads
        /// under that parent.
        /// </summary>
        public string SendVoice(Activity cx, string PathVoice, int QuestionId, string VoiceUploadName, string time, int? ParentId, string QuestionType)
        {
            try
            {
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 15_000;
                    NameValueCollection values = new NameValueCollection();
                    values.Add("api_key", API_KEY);
                    values.Add("Action", "SendVoice");
                    string buildResult = GM.ConvertFileToBase64String(PathVoice);
                    imagesize = Encoding.ASCII.GetByteCount(buildResult);
                    if (ParentId.HasValue)
                        values.Add("ParentId", ParentId.ToString());
                    values.Add("FileName", VoiceUploadName);
                    values.Add("VoiceBase64String", buildResult);
                    values.Add("CompInfo", GeneralMethods.android_id);
                    values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                    values.Add("QuestionId", QuestionId.ToString());
                    values.Add("Time", time);
                    values.Add("QuestionType", QuestionType);
                    Uri end = new Uri(Url);
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    string returned = Encoding.UTF8.GetString(result);
                    return returned;
                }
            }
            catch
            {
                return "-3";
            }

        }
        /// <summary>
        /// Hears the upload's progress and does nothing with it.
        /// </summary>
        private void Client_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Same paging rules as Get_Last_Post, filtered by category. Replies of 50 characters or
        /// fewer give null, and PaperCount advances by take.
        /// </summary>
        public Post[] Get_PostsByCategory(int category_id, string sort_by, int skip, int take)
        {
            {
                try
                {
                    string returned = "";
                    NameValueCollection values = new NameValueCollection
                        {
                            { "sort_by", sort_by.ToString() },
                            { "category_id", category_id.ToString() },
                            { "skip", skip.ToString() },
                            { "take", take.ToString() },
                            { "recordCount", 0.ToString() },
                            { "api_key", API_KEY },
                            { "Action", "Get_PostsByCategory" },
                            { "CompInfo", GeneralMethods.android_id },
                            { "SerialNumber", MainActivity.PInfo.SerialNumber }
                        };

                    using (var wc = new WebClientEx())
                    {
                        wc.Timeout = 30_000;
                        byte[] result = wc.UploadValues(Url, "Post", values);
                        returned = Encoding.UTF8.GetString(result);
                        if (returned.Length > 50)
                        {
                            var data = JsonConvert.DeserializeObject<Post[]>(returned);
                            PostActivity.PaperCount += take;
                            return data;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Pages through the user's saved posts with the same 50-character cut-off and the same
        /// PaperCount update.
        /// </summary>
        public Post[] Get_PostsSaveUser(int skip, int take)
        {
            {
                try
                {
                    string returned = "";
                    NameValueCollection values = new NameValueCollection
                        {
                            { "skip", skip.ToString() },
                            { "take", take.ToString() },
                            { "recordCount", 0.ToString() },
                            { "api_key", API_KEY },
                            { "Action", "Get_PostsSavedUser" },
                            { "CompInfo", GeneralMethods.android_id },
                            { "SerialNumber", MainActivity.PInfo.SerialNumber }
                        };

                    using (var wc = new WebClientEx())
                    {
                        wc.Timeout = 30_000;
                        byte[] result = wc.UploadValues(Url, "Post", values);
                        returned = Encoding.UTF8.GetString(result);
                        if (returned.Length > 50)
                        {
                            var data = JsonConvert.DeserializeObject<Post[]>(returned);
                            PostActivity.PaperCount += take;
                            return data;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Keyword search over posts. It shares the paging rules of the other post lists and
        /// advances PostActivity.PaperCount by take.
        /// </summary>
        public Post[] Get_Post_ByKeyword(string keyword, string sort_by, int skip, int take)
        {
            try
            {
                string returned = "";
                NameValueCollection values = new NameValueCollection
                        {
                            { "sort_by", sort_by.ToString() },
                            { "keyword", keyword },
                            { "skip", skip.ToString() },
                            { "take", take.ToString() },
                            { "recordCount", 0.ToString() },
                            { "api_key", API_KEY },
                            { "Action", "Get_PostByKeyword" },
                            { "CompInfo", GeneralMethods.android_id },
                            { "SerialNumber", MainActivity.PInfo.SerialNumber }
                        };

                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    returned = Encoding.UTF8.GetString(result);
                    if (returned.Length > 50)
                    {
                        var data = JsonConvert.DeserializeObject<Post[]>(returned);
                        PostActivity.PaperCount += take;
                        return data;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Keyword search over questions. It fills missing Type values from the raw JSON, then
        /// merges local unread state through DoQuestionsChanges. QuestionsActivity.PaperCount grows
        /// by take. A reply that parses to null becomes an empty array.
        /// </summary>
        public Question[] Get_Question_ByKeyword(string keyword, string sort_by, int skip, int take)
        {
            try
            {
                string returned = "";
                NameValueCollection values = new NameValueCollection
                        {
                            { "sort_by", sort_by.ToString() },
                            { "keyword", keyword },
                            { "skip", skip.ToString() },
                            { "take", take.ToString() },
                            { "recordCount", 0.ToString() },
                            { "api_key", API_KEY },
                            { "Action", "Get_QuestionByKeyword" },
                            { "CompInfo", GeneralMethods.android_id },
                            { "SerialNumber", MainActivity.PInfo.SerialNumber }
                        };

                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    returned = Encoding.UTF8.GetString(result);
                    if (returned.Length > 50)
                    {
                        var data = JsonConvert.DeserializeObject<Question[]>(returned);
                        FillSearchQuestionTypes(returned, data);
                        QuestionsActivity.PaperCount += take;
                        return DoQuestionsChanges(data?.ToList() ?? new List<Question>()).ToArray();
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Walks the raw JSON array alongside the parsed questions by index, so row i supplies the
        /// type for question i. Only blank Type values are filled. For example, a row with
        /// "askType": "A" and no other type key gives that question Type "A".
        /// </summary>
        private void FillSearchQuestionTypes(string rawJson, Question[] questions)
        {
            if (questions == null || string.IsNullOrWhiteSpace(rawJson))
                return;
            try
            {
                var root = JArray.Parse(rawJson);
                // Math.Min keeps the index valid if the raw array and the parsed array ever differ
                // in length.
                int count = Math.Min(root.Count, questions.Length);
                for (int i = 0; i < count; i++)
                {
                    var question = questions[i];
                    if (question != null && string.IsNullOrWhiteSpace(question.Type))
                    {
                        var questionType = GetFirstJsonValue(root[i] as JObject,
                            "Type", "type", "QuestionType", "questionType", "Question_Type", "AskType", "askType");
                        if (!string.IsNullOrWhiteSpace(questionType))
                            question.Type = questionType;
                    }
                }
            }
            catch
            {
                //Search still works if an older API deployment does not include type.
            }
        }

        /// <summary>
        /// Returns the text of the first listed property that exists with a non-null value. Lookup
        /// ignores case, so "Type" and "type" match the same property. A numeric value comes back
        /// as its string form, for example 2 becomes "2".
        /// </summary>
        private static string GetFirstJsonValue(JObject row, params string[] names)
        {
            if (row == null || names == null)
                return null;
            foreach (var name in names)
            {
                var token = row.GetValue(name, StringComparison.OrdinalIgnoreCase);
                if (token != null && token.Type != JTokenType.Null)
                    return token.ToString();
            }
            return null;
        }
        /// <summary>
        /// Requests categories with a fixed date sent without zero padding, "1900/1/1 0:0:0". It
        /// then flattens the reply into a tree-ordered list under the category whose id is 4. Any
        /// failure, including a reply that parses to null, gives null.
        /// </summary>
        public List<Category> Get_Categories()
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                DateTime DT = new DateTime(1900, 1, 1);
                values.Add("datetime", DT.Year.ToString() + "/" + DT.Month.ToString() + "/" + DT.Day.ToString() + " " + DT.Hour.ToString() + ":" + DT.Minute.ToString() + ":" + DT.Second.ToString());
                values.Add("api_key", API_KEY);
                values.Add("Action", "Get_Categories");

                string returned = "";

                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    returned = Encoding.UTF8.GetString(result);
                }

                List<Category> categories = JsonConvert.DeserializeObject<List<Category>>(returned);
                // The category with id 4 is only the starting point and is not itself added to the
                // list. If no such category exists, root is null and SortCategory starts from
                // the top-level entries whose Parent_id is 0.
                var root = categories.Where(c => c.id == 4).FirstOrDefault();
                List<Category> newList = new List<Category>();
                SortCategory(ref newList, root, categories);

                return newList;
            }
            catch
            {
                return null;
            }

        }
        /// <summary>
        /// Depth-first, pre-order flattening. Each parent is followed at once by its children,
        /// ordered by SortIndex, and each child's Level is one more than its parent's. For example,
        /// root A (SortIndex 1) with child A1, then root B (SortIndex 2), gives A level 0, A1 level
        /// 1, B level 0.
        /// </summary>
        private void SortCategory(ref List<Category> CategorySortedList, Category Parent, List<Category> CategoryList)
        {
            if (Parent == null)
            {
                foreach (Category c in CategoryList.Where(c => c.Parent_id == 0).OrderBy(c => c.SortIndex))
                {
                    c.Level = 0;
                    CategorySortedList.Add(c);
                    SortCategory(ref CategorySortedList, c, CategoryList);
                }
            }
            else
            {
                foreach (Category c in CategoryList.Where(c => c.Parent_id == Parent.id).OrderBy(c => c.SortIndex))
                {
                    c.Level = Parent.Level + 1;
                    CategorySortedList.Add(c);
                    SortCategory(ref CategorySortedList, c, CategoryList);
                }
            }
        }
        /// <summary>
        /// Orders comments for display. Top-level comments come newest first (descending id), and
        /// the replies under each come oldest first, because the recursion always passes false. For
        /// example, ids 1 and 2 at top level with replies 3 and 4 under 1 give 2, 1, 3, 4.
        /// </summary>
        private void SortComment(ref List<CommentPost> CommentSortedList, int ParentId, List<CommentPost> CommentList, bool Descending)
        {
            if (Descending)
            {
                foreach (CommentPost c in CommentList.Where(c => c.Parent_id == ParentId).OrderByDescending(c => c.id))
                {
                    CommentSortedList.Add(c);
                    SortComment(ref CommentSortedList, c.id, CommentList, false);
                }
            }
            else
            {
                foreach (CommentPost c in CommentList.Where(c => c.Parent_id == ParentId).OrderBy(c => c.id))
                {
                    CommentSortedList.Add(c);
                    SortComment(ref CommentSortedList, c.id, CommentList, false);
                }
            }
        }


        /// <summary>
        /// The reply is the new like count. NumberStyles.Integer accepts surrounding whitespace and
        /// a sign, so " 12\n" parses as 12. Anything non-numeric, or a network failure, returns -1.
        /// </summary>
        public int IncreasePostLike(int PostId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("PostId", PostId.ToString());
                values.Add("api_key", API_KEY);
                values.Add("Action", "Increase_Post_ike");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                int likecount;
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] response = wc.UploadValues(Url, "Post", values);
                    likecount = int.Parse(Encoding.UTF8.GetString(response), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                }
                return likecount;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Returns the integer the server replies with, or -1 when the request or parse fails.
        /// </summary>
        public int RemoeFrmMyQyestion(int QuestiontId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("QuestiontId", QuestiontId.ToString());
                values.Add("api_key", API_KEY);
                values.Add("Action", "RemoveFromMyQuestions");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] response = wc.UploadValues(Url, "Post", values);
                    int likecount = int.Parse(Encoding.UTF8.GetString(response), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                    return likecount;
                }
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Allow is sent as "True" or "False". The numeric reply is returned, or -1 on failure.
        /// </summary>
        public int SetAllowAnswerUnlimited(int QuestiontId, bool Allow)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("Id", QuestiontId.ToString());
                values.Add("Allow", Allow.ToString());
                values.Add("api_key", API_KEY);
                values.Add("Action", "SetAllowAnswerUnlimited");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] response = wc.UploadValues(Url, "Post", values);
                    int likecount = int.Parse(Encoding.UTF8.GetString(response), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                    return likecount;
                }
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Returns the server's integer for the question's setting, or -1 on any failure. Callers
        /// need to treat -1 as unknown rather than as a setting.
        /// </summary>
        public int GetAllowAnswerUnlimited(int QuestiontId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("Id", QuestiontId.ToString());
                values.Add("api_key", API_KEY);
                values.Add("Action", "GetAllowAnswerUnlimited");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] response = wc.UploadValues(Url, "Post", values);
                    int likecount = int.Parse(Encoding.UTF8.GetString(response), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                    return likecount;
                }
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Only the account whose UserName is "support" sends the UserId it was given. Every other
        /// user always sends its own ID, whatever UserId was passed. It returns the numeric reply,
        /// or -1 on failure.
        /// </summary>
        public int DeleteAnswer(int AnswerId, int QuestionId, int UserId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("AnswerId", AnswerId.ToString());
                values.Add("QuestionId", QuestionId.ToString());
                values.Add("api_key", API_KEY);
                values.Add("Action", "DeleteAnswer");
                if (MainActivity.PInfo.UserName == "support")
                    values.Add("UserId", UserId.ToString());
                else
                    values.Add("UserId", MainActivity.PInfo.ID.ToString());
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] response = wc.UploadValues(Url, "Post", values);
                    int likecount = int.Parse(Encoding.UTF8.GetString(response), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                    return likecount;
                }
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Posts a sticker into a question's chat. It returns true once the post completes, without
        /// inspecting the reply, and false on any exception. ParentId is sent only when present.
        /// </summary>
        public bool SendSticker(string StickerName, string CategoryId, int QuestionId, int? ParentId, string QuestionType)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("StickerName", StickerName);
                values.Add("CategoryId", CategoryId);
                values.Add("QuestionId", QuestionId.ToString());
                values.Add("QuestionType", QuestionType);
                if (ParentId.HasValue)
                    values.Add("ParentId", ParentId.ToString());
                values.Add("api_key", API_KEY);
                values.Add("Action", "SendSticker");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    wc.UploadValues(Url, "Post", values);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the new dislike count from the reply, or -1 when the request or number parse
        /// fails.
        /// </summary>
        public int IncreasePostDisLike(int PostId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("PostId", PostId.ToString());
                values.Add("api_key", API_KEY);
                values.Add("Action", "Increase_Post_DisLike");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                int likecount;
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] response = wc.UploadValues(Url, "Post", values);
                    likecount = int.Parse(Encoding.UTF8.GetString(response), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                }
                return likecount;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Same contract as IncreasePostLike: the new like count, or -1 on failure.
        /// </summary>
        public int DecreasePostLike(int PostId)
        {
            try
            {

                NameValueCollection values = new NameValueCollection();
                values.Add("PostId", PostId.ToString());
                values.Add("api_key", API_KEY);
                values.Add("Action", "Decrease_Post_Like");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                int likecount;
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] response = wc.UploadValues(Url, "Post", values);
                    likecount = int.Parse(Encoding.UTF8.GetString(response), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                }
                return likecount;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Same contract as IncreasePostDisLike: the new dislike count, or -1 on failure.
        /// </summary>
        public int DecreasePostDisLike(int PostId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("PostId", PostId.ToString());
                values.Add("api_key", API_KEY);
                values.Add("Action", "Decrease_Post_DisLike");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                int likecount;
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] response = wc.UploadValues(Url, "Post", values);
                    likecount = int.Parse(Encoding.UTF8.GetString(response), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                }
                return likecount;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Records a post view without waiting on a result. The reply and every error are ignored.
        /// </summary>
        public void VisitPost(int PostId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("PostId", PostId.ToString());
                values.Add("api_key", API_KEY);
                values.Add("Action", "Visit_Post");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    wc.UploadValues(Url, "Post", values);
                }
            }
            catch
            { }
        }


        /// <summary>
        /// Returns the post's comments ordered by SortComment, starting from the top-level comments
        /// whose Parent_id is 0. A comment whose Parent_id points to a comment missing from the
        /// reply is never reached and is left out. Failures give null.
        /// </summary>
        public List<CommentPost> Select_Comments_By_PostID(int PostId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("PostId", PostId.ToString());
                values.Add("api_key", API_KEY);
                values.Add("Action", "Select_Comments_By_PostID");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    List<CommentPost> CatList = JsonConvert.DeserializeObject<List<CommentPost>>(Encoding.UTF8.GetString(result));
                    List<CommentPost> SortedCatList = new List<CommentPost>();
                    SortComment(ref SortedCatList, 0, CatList, true);
                    return SortedCatList;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Sends a new comment and returns the id the server assigns, or -1 on failure. The Status
        /// field is always the same fixed value.
        /// </summary>
        public int PostComment(string comment, int ParentId, int PostId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection
                    {
                        { "api_key", API_KEY },
                        { "Action", "Post_Comment" },
                        { "CompInfo", GeneralMethods.android_id },
                        { "SerialNumber", MainActivity.PInfo.SerialNumber },
                        { "Comment", comment },
                        { "Parent_id", ParentId.ToString() },
                        { "Post_id", PostId.ToString() },
                        { "Status", "تایید شد" }
                    };

                int id;
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] response = wc.UploadValues(Url, "Post", values);
                    id = int.Parse(Encoding.UTF8.GetString(response), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                }
                return id;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Pages through the latest questions. Each Block flag on the profile adds its own field
        /// only when true, so the server sees the field's presence rather than a yes/no value.
        /// QuestionsActivity.QuestionCount grows by the actual number of questions returned.
        /// </summary>
        public List<Question> Get_Last_Questions_Update(int skip, int take)
        {
            {
                try
                {
                    string returned = "";
                    NameValueCollection values = new NameValueCollection
                        {
                            { "skip", skip.ToString() },
                            { "take", take.ToString() },
                            { "api_key", API_KEY },
                            { "Action", "Get_Last_Questions" },
                            { "CompInfo", GeneralMethods.android_id },
                            { "SerialNumber", MainActivity.PInfo.SerialNumber }
                        };
                    if (MainActivity.PInfo.BlockCommonMedical)
                        values.Add("BCommonMedical", "Yes");
                    if (MainActivity.PInfo.BlockContraception)
                        values.Add("BContraception", "Yes");
                    if (MainActivity.PInfo.BlockFoodOrder)
                        values.Add("BFoodOrder", "Yes");
                    if (MainActivity.PInfo.BlockLactation)
                        values.Add("BLactation", "Yes");
                    if (MainActivity.PInfo.BlockMedicalCenters)
                        values.Add("BMedicalCenters", "Yes");
                    if (MainActivity.PInfo.BlockOtherCommon)
                        values.Add("BOtherCommon", "Yes");
                    if (MainActivity.PInfo.BlockOtherMedical)
                        values.Add("BOtherMedical", "Yes");
                    if (MainActivity.PInfo.BlockPregnancy)
                        values.Add("BPregnancy", "Yes");
                    if (MainActivity.PInfo.BlockPrePregnancy)
                        values.Add("BPrePregnancy", "Yes");
                    if (MainActivity.PInfo.BlockReligious)
                        values.Add("BReligious", "Yes");
                    if (MainActivity.PInfo.BlockSelectName)
                        values.Add("BSelectName", "Yes");
                    using (var wc = new WebClientEx())
                    {
                        wc.Timeout = 30_000;
                        byte[] result = wc.UploadValues(Url, "Post", values);
                        returned = Encoding.UTF8.GetString(result);
                        if (returned.Length > 50)
                        {
                            List<Question> data = JsonConvert.DeserializeObject<List<Question>>(returned);
                            QuestionsActivity.QuestionCount += data.Count();
                            return DoQuestionsChanges(data);
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Same filters, 50-character cut-off and counting as Get_Last_Questions_Update. Only the
        /// Action name sent differs.
        /// </summary>
        public List<Question> Get_Last_Questions_Real(int skip, int take)
        {
            {
                try
                {
                    string returned = "";
                    NameValueCollection values = new NameValueCollection
                        {
                            { "skip", skip.ToString() },
                            { "take", take.ToString() },
                            { "api_key", API_KEY },
                            { "Action", "Get_Last_Questions_Real" },
                            { "CompInfo", GeneralMethods.android_id },
                            { "SerialNumber", MainActivity.PInfo.SerialNumber }
                        };
                    if (MainActivity.PInfo.BlockCommonMedical)
                        values.Add("BCommonMedical", "Yes");
                    if (MainActivity.PInfo.BlockContraception)
                        values.Add("BContraception", "Yes");
                    if (MainActivity.PInfo.BlockFoodOrder)
                        values.Add("BFoodOrder", "Yes");
                    if (MainActivity.PInfo.BlockLactation)
                        values.Add("BLactation", "Yes");
                    if (MainActivity.PInfo.BlockMedicalCenters)
                        values.Add("BMedicalCenters", "Yes");
                    if (MainActivity.PInfo.BlockOtherCommon)
                        values.Add("BOtherCommon", "Yes");
                    if (MainActivity.PInfo.BlockOtherMedical)
                        values.Add("BOtherMedical", "Yes");
                    if (MainActivity.PInfo.BlockPregnancy)
                        values.Add("BPregnancy", "Yes");
                    if (MainActivity.PInfo.BlockPrePregnancy)
                        values.Add("BPrePregnancy", "Yes");
                    if (MainActivity.PInfo.BlockReligious)
                        values.Add("BReligious", "Yes");
                    if (MainActivity.PInfo.BlockSelectName)
                        values.Add("BSelectName", "Yes");
                    using (var wc = new WebClientEx())
                    {
                        wc.Timeout = 30_000;
                        byte[] result = wc.UploadValues(Url, "Post", values);
                        returned = Encoding.UTF8.GetString(result);
                        if (returned.Length > 50)
                        {
                            List<Question> data = JsonConvert.DeserializeObject<List<Question>>(returned);
                            QuestionsActivity.QuestionCount += data.Count();
                            return DoQuestionsChanges(data);
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Copies UnreadCount, SeenUntilId and, when blank, Type from the stored row of each
        /// question onto the received object. The same list is changed in place and returned.
        /// Questions not stored locally keep the server's values, and a null list throws.
        /// </summary>
        public List<Question> DoQuestionsChanges(List<Question> Questions)
        {
            foreach (var questionResive in Questions)
            {
                var question = db.GetQuestion(questionResive.id);
                if (question != null)
                {
                    questionResive.UnreadCount = question.UnreadCount;
                    questionResive.SeenUntilId = question.SeenUntilId;
                    // Single-question sync does not return Type, so preserve the
                    // local value instead of letting it become null and default to simple.
                    if (string.IsNullOrWhiteSpace(questionResive.Type))
                        questionResive.Type = question.Type;
                }

            }
            return Questions;
        }

        /// <summary>
        /// Pages through hot questions. It shares the 50-character cut-off, adds the returned count
        /// to QuestionCount and merges local state.
        /// </summary>
        public List<Question> Get_Hot_Questions(int skip, int take)
        {
            {
                try
                {
                    string returned = "";
                    NameValueCollection values = new NameValueCollection
                        {
                            { "skip", skip.ToString() },
                            { "take", take.ToString() },
                            { "api_key", API_KEY },
                            { "Action", "Get_Hot_Questions" },
                            { "CompInfo", GeneralMethods.android_id },
                            { "SerialNumber", MainActivity.PInfo.SerialNumber }
                        };

                    using (var wc = new WebClientEx())
                    {
                        wc.Timeout = 30_000;
                        byte[] result = wc.UploadValues(Url, "Post", values);
                        returned = Encoding.UTF8.GetString(result);
                        if (returned.Length > 50)
                        {
                            List<Question> data = JsonConvert.DeserializeObject<List<Question>>(returned);
                            QuestionsActivity.QuestionCount += data.Count();
                            return DoQuestionsChanges(data);
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Pages through one user's questions, with the same reply rules and local merge as the
        /// other question lists.
        /// </summary>
        public List<Question> Get_Questions_ByUser(int UserId, int skip, int take)
        {
            {
                try
                {
                    string returned = "";
                    NameValueCollection values = new NameValueCollection
                        {
                            { "skip", skip.ToString() },
                            { "take", take.ToString() },
                            { "UserId", UserId.ToString() },
                            { "api_key", API_KEY },
                            { "Action", "Get_Questions_ByUser" },
                            { "CompInfo", GeneralMethods.android_id },
                            { "SerialNumber", MainActivity.PInfo.SerialNumber }
                        };
                    using (var wc = new WebClientEx())
                    {
                        wc.Timeout = 30_000;
                        byte[] result = wc.UploadValues(Url, "Post", values);
                        returned = Encoding.UTF8.GetString(result);
                        if (returned.Length > 50)
                        {
                            List<Question> data = JsonConvert.DeserializeObject<List<Question>>(returned);
                            QuestionsActivity.QuestionCount += data.Count();
                            return DoQuestionsChanges(data);
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                catch
                {
                    return null;
                }
            }

        }
        /// <summary>
        /// Returns the server's integer. A positive id is also written to the local question with
        /// the new title, body, fixed status, current time and a permlink from the title. Zero or
        /// negative replies are returned without a local change, and any exception gives 0. The id
        /// goes both as "Id" and as "QuestionId".
        /// </summary>
        public int EditQuestion(string title, string Definition, string Tags, int QuestionId, string Category, bool BlockUsers)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "EditQuestion");
                values.Add("Id", QuestionId.ToString());
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                values.Add("Title", title);
                values.Add("Body", Definition);
                values.Add("Tags", Tags);
                values.Add("Device", "Android");
                values.Add("QuestionId", QuestionId.ToString());
                values.Add("Category", Category);
                if (BlockUsers)
                    values.Add("BlockUsers", "yes");
                else
                    values.Add("BlockUsers", "no");
                int questionId;
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] response = wc.UploadValues(Url, "Post", values);
                    questionId = int.Parse(Encoding.UTF8.GetString(response), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                }
                if (questionId > 0)
                {
                    Question q = new Question { Title = title, Body = Definition, id = questionId, Status = "منتشر شد", ModifiedDate = DateTime.Now, Permlink = GM.Get_permlink(title), Category = Category };
                    db.EditQuestion(q);
                    return questionId;
                }
                return questionId;
            }
            catch
            {
                return 0;
            }

        }
        /// <summary>
        /// Creates a question and returns its id, or 0 with the exception message in error. A
        /// positive id is stored locally only when subscribing to its notifications succeeds. The
        /// stored copy is the server's full question when GetQuestionById returns one, otherwise
        /// one built from the arguments.
        /// </summary>
        public int AskQuestion(string title, string Definition, string Tags, string Type, string Category, bool BlockUsers, out string error)
        {
            try
            {
                error = "";
                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "AddQuestion");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                values.Add("Title", title);
                values.Add("Type", Type);
                values.Add("Body", Definition);
                values.Add("Tags", Tags);
                values.Add("Device", "Android");
                values.Add("Category", Category);
                if (BlockUsers)
                    values.Add("BlockUsers", "yes");
                else
                    values.Add("BlockUsers", "no");
                int questionId;
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] response = wc.UploadValues(Url, "Post", values);
                    questionId = int.Parse(Encoding.UTF8.GetString(response), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                }
                if (questionId > 0)
                {
                    if (AddQuestionNotification(questionId))
                    {
                        Question q = null;
                        Dictionary<string, object> d = null;
                        try { d = GetQuestionById(questionId); } catch { }
                        if (d != null && d.ContainsKey("Question"))
                            q = JsonConvert.DeserializeObject<Question>(d["Question"].ToString());
                        if (q == null)
                            q = new Question { Title = title, Body = Definition, id = questionId, User_id = MainActivity.PInfo.ID, Status = "منتشر شد", Visit_Count = 0, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now, Device = "android", Permlink = GM.Get_permlink(title), AnswerCount = 0, Type = Type, Category = Category, BlockUsers = BlockUsers, RemoveMine = false };
                        db.InserToTable<Question>(q, Database.dbName);
                    }
                }
                return questionId;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return 0;
            }

        }

        /// <summary>
        /// Returns the server's integer reply, or -1 when the request or parse fails.
        /// </summary>
        public int EditAboutMe(string AboutME)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "EditAboutMe");
                values.Add("AndroidId", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                values.Add("AboutME", AboutME);

                int result;
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] response = wc.UploadValues(Url, "Post", values);
                    string returned = Encoding.UTF8.GetString(response);
                    result = int.Parse(returned, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                }
                return result;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Opens a chat room. The reply object holds "answers" and "userQuestioner", and the loop
        /// sorts each answer by its User_id. Rows from 198508 delete answers, rows from 227159
        /// update likes, and the rest are real answers. Answers for QuestionId are returned, and
        /// those for other questions become a notification. Every processed row raises
        /// Database.FromAnswerId to the highest id seen, and later polls start from it.
        /// </summary>
        public List<Answer> Get_ChatRoom_Start(Context cx, int QuestionId, int FromAnswerId, int UserQuestionerId, out User questioner, bool Synced, bool AllowUpdate = false)
        {
            try
            {
                string returned = "";
                NameValueCollection values = new NameValueCollection
                    {
                        { "QuestionId", QuestionId.ToString() },
                        { "FromAnswerId", FromAnswerId.ToString() },
                        { "UserQuestionerId", UserQuestionerId.ToString() },
                        { "api_key", API_KEY }
                    };
                if (Synced)
                    values.Add("Synced", "1");
                else
                    values.Add("Synced", "0");
                values.Add("Action", "Get_CahtRoom_Start_ReplyTest");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);

                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    returned = Encoding.UTF8.GetString(result);
                    if (returned.Length > 50)
                    {
                        var dict = JsonConvert.DeserializeObject<Dictionary<string, object>>(returned);
                        List<Answer> data = JsonConvert.DeserializeObject<List<Answer>>(dict["answers"].ToString());
                        User user = JsonConvert.DeserializeObject<User>(dict["userQuestioner"].ToString());
                        questioner = user;
                        List<Answer> NewDataAll = new List<Answer>();
                        List<int> QuestionIds = new List<int>();
                        List<string> Names = new List<string>();
                        int Count = 0;
                        foreach (Answer a in data)
                        {
                            // Body holds the id of the answer to delete. It is removed from the
                            // local table every time, but the count drops only when that answer
                            // was collected earlier in this same batch, and it is then also
                            // removed from the returned list.
                            if (a.User_id == 198508)
                            {
                                int DeleteId = -1;
                                int.TryParse(a.Body, out DeleteId);
                                if (DeleteId > 0)
                                {
                                    db.DeleteRowByPrimaryKey<Answer>(DeleteId, Database.dbName);
                                    Answer r = NewDataAll.Find(c => c.id == DeleteId);
                                    if (r != null)
                                    {
                                        db.DecreaseAnswerCount(a.Question_id, a.CreatedDate);
                                        NewDataAll.Remove(r);
                                    }

                                }
                                if (a.id > Database.FromAnswerId)
                                    Database.FromAnswerId = a.id;
                            }
                            else if (a.User_id == 227159)
                            {
                                int LikeId = 0;
                                int LikeCount = 0;
                                if (!string.IsNullOrEmpty(a.Body))
                                {
                                    var blocks = a.Body.Split('|');
                                    if (blocks.Length >= 2 &&
                                        int.TryParse(blocks[0], out LikeId) &&
                                        int.TryParse(blocks[1], out LikeCount) &&
                                        LikeId != 0)
                                    {
                                        db.UpdateAnswerLike(LikeId, LikeCount);
                                        var r = NewDataAll.Find(c => c.id == LikeId);
                                        if (r != null) r.LikeCount = LikeCount;
                                    }
                                }
                                if (a.id > Database.FromAnswerId)
                                    Database.FromAnswerId = a.id;
                            }
                            else
                            {
                                if (a.Question_id == QuestionId)
                                {
                                    NewDataAll.Add(a);
                                    // Checked once per answer. An answer for the open question is
                                    // stored and counted only when CheckQuestionState returns
                                    // true, but it is returned either way.
                                    bool SQL = (db.CheckQuestionState(QuestionId));
                                    if (SQL)
                                    {
                                        db.InserToTable<Answer>(a, Database.dbName);
                                        db.IncreaseAnswerCount(a.Question_id, a.CreatedDate);
                                    }
                                }
                                else
                                {
                                    db.IncreaseAnswerCount(a.Question_id, a.CreatedDate);
                                    db.InserToTable<Answer>(a, Database.dbName);


                                    Count++;
                                    if (!Names.Contains(a.Firstname))
                                        Names.Add(a.Firstname);
                                    if (!QuestionIds.Contains(a.Question_id))
                                        QuestionIds.Add(a.Question_id);
                                }
                                if (a.id > Database.FromAnswerId)
                                    Database.FromAnswerId = a.id;
                            }

                        }
                        // A notification is built only when answers arrived for questions other
                        // than the open one. QuestionIds has one entry or more here, so Names is
                        // never empty.
                        if (QuestionIds.Count > 0)
                        {
                            db.UpdateUnreadMessages(QuestionIds);
                            string qtext = "";
                            string ContentTitle = Count.ToString() + " پیام جدید در اوماچت";
                            string MessageText = "پیام ";

                            // Joins the names after a fixed word of five characters. Every name
                            // but the last is preceded by "، ", and the last of two or more by " و
                            // ". With "Sara" and "Mina" the loop gives that word followed by "،
                            // Sara و Mina".
                            for (int i = 0; i < Names.Count; i++)
                            {
                                if (i == Names.Count - 1 && i != 0)
                                {
                                    MessageText += " و " + Names[i];
                                }
                                else
                                {
                                    MessageText += "، " + Names[i];
                                }
                            }
                            // Dropping two characters leaves the word's remaining three characters
                            // in front of the names. Substring(5, …) later skips those three plus
                            // the separator, so only the names reach NotifText.
                            MessageText = MessageText.Substring(2, MessageText.Length - 2);
                            if (QuestionIds.Count == 1)
                                qtext = " در پرسش \"" + db.GetQuestionTitle(QuestionIds[0]) + "\"";
                            else
                            {
                                qtext = "";
                                for (int i = 0; i < QuestionIds.Count; i++)
                                {
                                    if (i == QuestionIds.Count - 1 && i != 0)
                                    {
                                        qtext += " و '" + db.GetQuestionTitle(QuestionIds[i]) + "'";
                                    }
                                    else
                                    {
                                        qtext += "، '" + db.GetQuestionTitle(QuestionIds[i]) + "'";
                                    }
                                }
                                // Removes the separator in front of the first title, so several
                                // titles read as a list ending with the last one after " و ".
                                qtext = qtext.Substring(2, qtext.Length - 2);
                                qtext = "در پرسش های " + qtext;
                            }
                            // The trimmed text is capped at 40 characters, which leaves at most 35
                            // characters of names. When the cap applies, an ellipsis marks the
                            // cut.
                            int charlength = 0;
                            if (MessageText.Length > 40)
                                charlength = 40;
                            else
                                charlength = MessageText.Length;
                            string NotifText = "";
                            if (charlength == 40)
                                NotifText = "پاسخ " + MessageText.Substring(5, charlength - 5) + "... در اوما";
                            else
                                NotifText = "پاسخ " + MessageText.Substring(5, charlength - 5) + " در اوما";
                            // The notification is silent only when every question in the batch is
                            // silenced. It is posted with the highest question id in the batch.
                            bool silentNotification = QuestionIds.Count > 0 && QuestionIds.All(c => db.ShouldSilenceQuestionNotification(c));
                            GM.ShowNotification(cx, NotifText, ContentTitle, qtext, QuestionIds.Max(), "QuestionsActivity", false, silentNotification);

                            QuestionsActivity.AllowQuestionUpdate = AllowUpdate;
                        }
                        return NewDataAll;
                    }
                    else
                    {
                        questioner = null;
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                questioner = null;
                return null;
            }
        }

        /// <summary>
        /// Polls for new answers while a chat is open. The reply is a plain answer list, and the
        /// checks run in a different order than in Get_Chat_Room_Start. Any row for the open
        /// question, including delete or like rows, goes into the returned list, but those two
        /// kinds of rows are never stored. When ThisChatAnswerId is 0, FromAnswerId is sent in its
        /// place.
        /// </summary>
        public List<Answer> Get_ChatRoom_Notification(Context cx, int QuestionId, int FromAnswerId, int ThisChatAnswerId, bool Synced, bool AllowUpdate = false)
        {
            try
            {
                string returned = "";
                NameValueCollection values = new NameValueCollection
                    {
                        { "FromAnswerId", FromAnswerId.ToString() },
                        { "api_key", API_KEY }
                    };
                values.Add("QuestionId", QuestionId.ToString());
                values.Add("UpdatePresence", "1");
                if (Synced)
                    values.Add("Synced", "1");
                else
                    values.Add("Synced", "0");
                values.Add("Action", "Get_CahtRoom_Notification_Reply_Delete");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                if (ThisChatAnswerId == 0)
                    values.Add("ThisChatAnswerId", FromAnswerId.ToString());
                else
                    values.Add("ThisChatAnswerId", ThisChatAnswerId.ToString());
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    returned = Encoding.UTF8.GetString(result);
                    if (returned.Length > 50)
                    {
                        List<Answer> data = JsonConvert.DeserializeObject<List<Answer>>(returned);
                        List<Answer> NewDataAll = new List<Answer>();
                        List<int> QuestionIds = new List<int>();
                        List<string> Names = new List<string>();
                        int Count = 0;
                        foreach (Answer a in data)
                        {
                            if (a.Question_id == QuestionId)
                            {
                                // Rows from the delete and like senders are kept out of the local
                                // table and out of the answer count for the open question, even
                                // though they are still returned.
                                bool SQL = (db.CheckQuestionState(QuestionId) && a.User_id != 198508 && a.User_id != 227159);
                                if (SQL)
                                {
                                    db.InserToTable<Answer>(a, Database.dbName);
                                    db.IncreaseAnswerCount(a.Question_id, a.CreatedDate);
                                }
                                NewDataAll.Add(a);

                            }
                            else if (a.User_id == 198508)
                            {
                                int DeleteId = -1;
                                int.TryParse(a.Body, out DeleteId);
                                if (DeleteId > 0)
                                {
                                    db.DeleteRowByPrimaryKey<Answer>(DeleteId, Database.dbName);
                                    db.DecreaseAnswerCount(a.Question_id, a.CreatedDate);
                                }
                            }
                            else if (a.User_id == 227159)
                            {
                                int LikeId = 0;
                                int LikeCount = 0;
                                if (!string.IsNullOrEmpty(a.Body))
                                {
                                    var blocks = a.Body.Split('|');
                                    if (blocks.Length >= 2 &&
                                        int.TryParse(blocks[0], out LikeId) &&
                                        int.TryParse(blocks[1], out LikeCount) &&
                                        LikeId != 0)
                                    {
                                        db.UpdateAnswerLike(LikeId, LikeCount);
                                    }
                                }
                            }
                            else
                            {
                                db.InserToTable<Answer>(a, Database.dbName);
                                db.IncreaseAnswerCount(a.Question_id, a.CreatedDate);

                                Count++;
                                if (!Names.Contains(a.Firstname))
                                    Names.Add(a.Firstname);
                                if (!QuestionIds.Contains(a.Question_id))
                                    QuestionIds.Add(a.Question_id);
                            }
                            // Every row, including delete and like rows, moves
                            // Database.FromAnswerId forward, so the next poll does not fetch them
                            // again.
                            if (a.id > Database.FromAnswerId)
                                Database.FromAnswerId = a.id;

                        }
                        if (QuestionIds.Count > 0)
                        {
                            db.UpdateUnreadMessages(QuestionIds);
                            string qtext = "";
                            string ContentTitle = Count.ToString() + " پیام جدید در اوماچت";
                            string MessageText = "پیام ";

                            for (int i = 0; i < Names.Count; i++)
                            {
                                if (i == Names.Count - 1 && i != 0)
                                {
                                    MessageText += " و " + Names[i];
                                }
                                else
                                {
                                    MessageText += "، " + Names[i];
                                }
                            }
                            MessageText = MessageText.Substring(2, MessageText.Length - 2);
                            if (QuestionIds.Count == 1)
                                qtext = " در پرسش \"" + db.GetQuestionTitle(QuestionIds[0]) + "\"";
                            else
                            {
                                qtext = "";
                                for (int i = 0; i < QuestionIds.Count; i++)
                                {
                                    if (i == QuestionIds.Count - 1 && i != 0)
                                    {
                                        qtext += " و '" + db.GetQuestionTitle(QuestionIds[i]) + "'";
                                    }
                                    else
                                    {
                                        qtext += "، '" + db.GetQuestionTitle(QuestionIds[i]) + "'";
                                    }
                                }
                                qtext = qtext.Substring(2, qtext.Length - 2);
                                qtext = "در پرسش های " + qtext;
                            }
                            int charlength = 0;

                            if (MessageText.Length > 40)
                                charlength = 40;
                            else
                                charlength = MessageText.Length;
                            string NotifText = "";
                            if (charlength == 40)
                                NotifText = "پاسخ " + MessageText.Substring(5, charlength - 5) + "... در اوما";
                            else
                                NotifText = "پاسخ " + MessageText.Substring(5, charlength - 5) + " در اوما";
                            bool silentNotification = QuestionIds.Count > 0 && QuestionIds.All(c => db.ShouldSilenceQuestionNotification(c));
                            GM.ShowNotification(cx, NotifText, ContentTitle, qtext, QuestionIds.Max(), "QuestionsActivity", false, silentNotification);

                            QuestionsActivity.AllowQuestionUpdate = AllowUpdate;

                        }
                        return NewDataAll;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Background poll for answers across all followed questions. It takes the serial number
        /// and device id as arguments instead of reading them from MainActivity.PInfo. It returns
        /// the whole received list, marker rows included, after storing answers, applying deletions
        /// and likes, and posting a notification.
        /// </summary>
        public List<Answer> Get_Answers_Notification(Context cx, int FromAnswerId, string SerialNumber, string android_id, bool AllowUpdate)
        {
            try
            {
                string returned = "";
                NameValueCollection values = new NameValueCollection
                    {
                        { "FromAnswerId", FromAnswerId.ToString() },
                        { "api_key", API_KEY },
                        { "Action", "Get_Answers_Notification_Reply_Delete" },
                        { "CompInfo", android_id },
                        { "SerialNumber", SerialNumber }
                    };
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    returned = Encoding.UTF8.GetString(result);
                    if (returned.Length > 50)
                    {
                        List<Answer> data = JsonConvert.DeserializeObject<List<Answer>>(returned);

                        List<int> QuestionIds = new List<int>();
                        List<string> Names = new List<string>();
                        int Count = 0;
                        foreach (Answer a in data)
                        {
                            if (a.User_id == 198508)
                            {
                                int DeleteId = -1;
                                int.TryParse(a.Body, out DeleteId);
                                if (DeleteId > 0)
                                {
                                    db.DeleteRowByPrimaryKey<Answer>(DeleteId, Database.dbName);
                                    db.DecreaseAnswerCount(a.Question_id, a.CreatedDate);
                                }
                                if (a.id > Database.FromAnswerId)
                                    Database.FromAnswerId = a.id;
                            }
                            else if (a.User_id == 227159)
                            {
                                int LikeId = 0;
                                int LikeCount = 0;
                                if (!string.IsNullOrEmpty(a.Body))
                                {
                                    var blocks = a.Body.Split('|');
                                    if (blocks.Length >= 2 &&
                                        int.TryParse(blocks[0], out LikeId) &&
                                        int.TryParse(blocks[1], out LikeCount) &&
                                        LikeId != 0)
                                    {
                                        db.UpdateAnswerLike(LikeId, LikeCount);
                                        // The like count is also set on the matching answer in the
                                        // returned list, so callers see the updated value without
                                        // reloading.
                                        var r = data.Find(c => c.id == LikeId);
                                        if (r != null) r.LikeCount = LikeCount;
                                    }
                                }
                                if (a.id > Database.FromAnswerId)
                                    Database.FromAnswerId = a.id;
                            }
                            else
                            {
                                db.InserToTable<Answer>(a, Database.dbName);
                                db.IncreaseAnswerCount(a.Question_id, a.CreatedDate);

                                Count++;
                                if (!Names.Contains(a.Firstname))
                                    Names.Add(a.Firstname);
                                if (!QuestionIds.Contains(a.Question_id))
                                    QuestionIds.Add(a.Question_id);
                                if (a.id > Database.FromAnswerId)
                                    Database.FromAnswerId = a.id;

                            }

                        }
                        if (QuestionIds.Count > 0)
                        {
                            db.UpdateUnreadMessages(QuestionIds);
                            string qtext = "";
                            string ContentTitle = Count.ToString() + " پیام جدید در اوماچت";
                            string MessageText = "پیام ";

                            for (int i = 0; i < Names.Count; i++)
                            {
                                if (i == Names.Count - 1 && i != 0)
                                {
                                    MessageText += " و " + Names[i];
                                }
                                else
                                {
                                    MessageText += "، " + Names[i];
                                }
                            }
                            MessageText = MessageText.Substring(2, MessageText.Length - 2);
                            if (QuestionIds.Count == 1)
                                qtext = " در پرسش \"" + db.GetQuestionTitle(QuestionIds[0]) + "\"";
                            else
                            {
                                qtext = "";
                                for (int i = 0; i < QuestionIds.Count; i++)
                                {
                                    if (i == QuestionIds.Count - 1 && i != 0)
                                    {
                                        qtext += " و '" + db.GetQuestionTitle(QuestionIds[i]) + "'";
                                    }
                                    else
                                    {
                                        qtext += "، '" + db.GetQuestionTitle(QuestionIds[i]) + "'";
                                    }
                                }
                                qtext = qtext.Substring(2, qtext.Length - 2);
                                qtext = "در پرسش های " + qtext;
                            }
                            int charlength = 0;

                            if (MessageText.Length > 40)
                                charlength = 40;
                            else
                                charlength = MessageText.Length;
                            string NotifText = "";
                            if (charlength == 40)
                                NotifText = "پاسخ " + MessageText.Substring(5, charlength - 5) + "... در اوما";
                            else
                                NotifText = "پاسخ " + MessageText.Substring(5, charlength - 5) + " در اوما";
                            // Cleared before the notification is shown. Only the notification
                            // branch changes GeneralMethods.AllowRefresh; batches without new
                            // answers leave it as it was.
                            GeneralMethods.AllowRefresh = false;
                            bool silentNotification = QuestionIds.Count > 0 && QuestionIds.All(c => db.ShouldSilenceQuestionNotification(c));
                            GM.ShowNotification(cx, NotifText, ContentTitle, qtext, QuestionIds.Max(), "QuestionsActivity", false, silentNotification);

                            QuestionsActivity.AllowQuestionUpdate = AllowUpdate;

                        }
                        return data;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Posts an answer with a 15-second timeout and returns the new answer id, or -1 on
        /// failure. A ParentId of -1 means no parent, so the field is left out.
        /// </summary>
        public int Answer(string Text, int QuestionId, int ParentId, string QuestionType)
        {
            try
            {

                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "AddAnswerWithReply");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                values.Add("Body", Text);
                values.Add("QuestionType", QuestionType);
                if (ParentId != -1)
                    values.Add("ParentId", ParentId.ToString());
                values.Add("Question_id", QuestionId.ToString());
                values.Add("Device", "Android");
                int answerId;
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 15_000;
                    byte[] response = wc.UploadValues(Url, "Post", values);
                    answerId = int.Parse(Encoding.UTF8.GetString(response), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                }
                return answerId;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Expects a JSON array and reads only its first element. It returns {VisitCount,
        /// LikeCount} in that order. Replies of two characters or fewer, such as "[]", give null,
        /// and a longer reply holding no element throws on lv[0] and also gives null.
        /// </summary>
        public int[] GetPost_LikeAndVisit(int PostId)
        {

            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "Get_Single_Post_LikeAndVisit");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                values.Add("PostId", PostId.ToString());
                values.Add("Device", "Android");
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    var returned = Encoding.UTF8.GetString(result);
                    if (returned.Length > 2)
                    {
                        var lv = JsonConvert.DeserializeObject<LikeAndVisit[]>(returned);
                        int[] visitAndLike = new int[2];
                        visitAndLike[0] = lv[0].VisitCount;
                        visitAndLike[1] = lv[0].LikeCount;
                        return visitAndLike;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Expects "views|answers". For example "120|8" gives {120, 8}. Extra fields are ignored,
        /// and an empty reply, fewer than two fields or a non-numeric field gives null.
        /// </summary>
        public int[] Get_QuestionViewAndAnswerCount(int QuestionId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "Get_QuestionViewAndAnswerCount");
                values.Add("AndroidId", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                values.Add("QuestionId", QuestionId.ToString());
                values.Add("Device", "Android");
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    var returned = Encoding.UTF8.GetString(result);
                    if (string.IsNullOrWhiteSpace(returned))
                        return null;
                    var parts = returned.Trim().Split('|');
                    if (parts.Length < 2)
                        return null;
                    int viewsCount = 0;
                    int answersCount = 0;
                    if (!int.TryParse(parts[0], out viewsCount) || !int.TryParse(parts[1], out answersCount))
                        return null;
                    return new int[] { viewsCount, answersCount };
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Success is judged by length alone: any reply exactly one character long returns true,
        /// whatever the character. The reply is not trimmed, so one character plus a newline
        /// returns false. AskQuestion stores a new question locally only when this returns true.
        /// </summary>
        public bool AddQuestionNotification(int QuestionId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "AddQuestionNotification");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                values.Add("QuestionId", QuestionId.ToString());
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    var returned = Encoding.UTF8.GetString(result).Length;
                    if (returned == 1)
                        return true;
                    else
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Same one-character-length rule as AddQuestionNotification. Any failure returns false.
        /// </summary>
        public bool RemoveQuestionNotification(int QuestionId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "RemoveQuestionNotification");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                values.Add("QuestionId", QuestionId.ToString());
                values.Add("Device", "Android");
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    var returned = Encoding.UTF8.GetString(result).Length;
                    if (returned == 1)
                        return true;
                    else
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike the add and remove calls, this compares the trimmed reply with exactly "1". Sound
        /// is sent as lowercase "true" or "false".
        /// </summary>
        public bool SetQuestionNotificationSound(int QuestionId, bool Sound)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "SetQuestionNotificationSound");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                values.Add("QuestionId", QuestionId.ToString());
                values.Add("Sound", Sound ? "true" : "false");
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    var returned = Encoding.UTF8.GetString(result).Trim();
                    if (returned == "1")
                        return true;
                    else
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same one-character-length success rule as the notification calls. Failures give false.
        /// </summary>
        public bool AddPostSaved(int PostId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "AddPostSaved");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                values.Add("PostId", PostId.ToString());
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    var returned = Encoding.UTF8.GetString(result).Length;
                    if (returned == 1)
                        return true;
                    else
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Same one-character-length rule. The post id goes in the field named "QuestionId".
        /// </summary>
        public bool RemovePostSaved(int PostId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "RemovePostSaved");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                values.Add("QuestionId", PostId.ToString());
                values.Add("Device", "Android");
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    var returned = Encoding.UTF8.GetString(result).Length;
                    if (returned == 1)
                        return true;
                    else
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns true once the post completes, whatever the reply, and false only on an
        /// exception.
        /// </summary>
        public bool DecreaseLikeAnswer(int AnswerId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "DecreaseLikeAnswer");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                values.Add("AnswerId", AnswerId.ToString());
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    wc.Timeout = 30_000;
                    wc.UploadValues(Url, "Post", values);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Like DecreaseLikeAnswer, the reply is ignored. True means only that the request finished
        /// without an exception.
        /// </summary>
        public bool IncreaseLikeAnswer(int AnswerId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "IncreaseLikeAnswer");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                values.Add("AnswerId", AnswerId.ToString());
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    wc.UploadValues(Url, "Post", values);
                    return true;

                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the users who liked the answer, parsed from the untrimmed reply, or null on any
        /// failure.
        /// </summary>
        public List<User> FindWhoLiked(int AnswerId)
        {
            try
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("api_key", API_KEY);
                values.Add("Action", "FindWhoLiked");
                values.Add("CompInfo", GeneralMethods.android_id);
                values.Add("SerialNumber", MainActivity.PInfo.SerialNumber);
                values.Add("AnswerId", AnswerId.ToString());
                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    return JsonConvert.DeserializeObject<List<User>>(Encoding.UTF8.GetString(result));

                }
            }
            catch
            {
                return null;
            }


        }

        /// <summary>
        /// Pages through public messages. Replies of 20 characters or fewer give null.
        /// PostListMessageActivity.CountShow grows by the actual number of messages returned.
        /// </summary>
        public List<PublicMessage> Get_Last_PublicMessages(int skip, int take)
        {
            try
            {
                string returned = "";
                NameValueCollection values = new NameValueCollection
                    {
                        { "take", take.ToString() },
                        { "skip", skip.ToString() },
                        { "recordCount", 0.ToString() },
                        { "api_key", API_KEY },
                        { "Action", "Get_LastPublicMessages" },
                        { "CompInfo", GeneralMethods.android_id },
                        { "SerialNumber", MainActivity.PInfo.SerialNumber }
                    };

                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    returned = Encoding.UTF8.GetString(result);
                    if (returned.Length > 20)
                    {
                        var data = JsonConvert.DeserializeObject<List<PublicMessage>>(returned);
                        PostListMessageActivity.CountShow += data.Count;
                        return data;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Background check for a new public message. The exact untrimmed reply "empty" means none.
        /// Otherwise the message is parsed and shown as a notification whose title puts the
        /// optional Prefix, followed by a space, before the sender's name. Its body is the message
        /// converted from HTML to text. Failures give null.
        /// </summary>
        public PublicMessage Get_New_PublicMessages(Context cx, int id, string SerialNumber, string android_id)
        {
            try
            {
                string returned = "";
                NameValueCollection values = new NameValueCollection();
                values.Add("PostId", id.ToString());
                values.Add("recordCount", 0.ToString());
                values.Add("api_key", API_KEY);
                values.Add("Action", "Get_New_PublicMessages");
                values.Add("CompInfo", android_id);
                values.Add("SerialNumber", SerialNumber);


                using (var wc = new WebClientEx())
                {
                    wc.Timeout = 30_000;
                    byte[] result = wc.UploadValues(Url, "Post", values);
                    returned = Encoding.UTF8.GetString(result);
                    if (returned != "empty")
                    {
                        var data = JsonConvert.DeserializeObject<PublicMessage>(returned);
                        string prefix = "";
                        if (!string.IsNullOrEmpty(data.Prefix))
                            prefix = data.Prefix + " ";
                        string msgtitle = "پیام " + prefix + data.Firstname + " " + data.Lastname + " در اوما";
                        GM.ShowNotification(cx, msgtitle, data.Title, GM.ConvertHtmlToText(data.Body), data.Id, "PublicMessagesActivity", false, false);
                        return data;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Json.NET target for GetPost_LikeAndVisit. Each reply element is mapped onto these two
        /// counts by property name.
        /// </summary>
        public struct LikeAndVisit
        {
            public int LikeCount { get; set; }
            public int VisitCount { get; set; }
        }
    }
}
