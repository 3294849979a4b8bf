/*
 * Wraps a TV service's HTTP API: each public method takes a constant URL template and uses
 * string.Replace to put caller values in place of its $-placeholders. It fetches the URL as text,
 * mostly through GetContent, then turns the text into a model object with JsonConvert or Factory.
 * Most methods put a loginhash string into the path. Login and package activation take credentials
 * or an msisdn instead, and the anonymous overloads take nothing. Failures from GetContent reach
 * the caller as exceptions. Only LogInAndGetResponse and SendCountRunStats catch them and return a
 * fallback value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using RenbeRia.Silverlight.Play.Common.Models;
using Newtonsoft.Json;
using System.Net;
using System.Globalization;

namespace RenbeRia.Silverlight.Play.Common.Services
{
    /// <summary>
    /// The only state is the two clients made in the constructor. Apart from GetBytes, each request
    /// builds its own URL and creates and disposes its own client, so calls do not depend on one
    /// another's order.
    /// </summary>
    public class MainNavigationItems : IMainNavigationItems
    {
        private const string API = "http://api.tvservice.example";

        /// <summary>
        /// $CODE is filled by SendCountRunStats with either the caller's code or ANON_AP_CODE.
        /// </summary>
        private const string COUNT_STATS_URL = "http://stats.tvservice.example/run/CheckTVCode.php?code=$CODE";

        private const string API_VER = "v1";

        // The guide's dates in the path: the same form on every system, free of path separators.
        private const string DATE_FORMAT = "dd.MM.yyyy";

        private const string NXT_LOGIN_URL = "http://api.tvservice.example/v1/auth/login/login/$LOGIN/password/$PASS/equipmentID/$EQID/system/$SYSTEM";
        private const string NXT_GET_CHNLIST_URL = "http://api.tvservice.example/v1/epg/nxtgetchnlist/loginhash/$LOGIN_HASH";
        private const string NXT_GET_CATEGORY_DICT_URL = "http://api.tvservice.example/v1/epg/nxtgetcatdictionary/loginhash/$LOGIN_HASH";
        private const string NXT_GET_CATEGORY_DICT_ANON_URL = "http://api.tvservice.example/v1/epg/nxtgetcatdictionary";
        private const string NXT_LOGINDRM_URL = "http://api.tvservice.example/v1/auth/logindrm/loginhash/$LOGIN_HASH";
        private const string NXT_LOGINDRM_PACKAGE_URL = "http://api.tvservice.example/v1/auth/logindrm/loginhash/$LOGIN_HASH/package/$PACKAGE_CODE";
        private const string NXT_UNREG_DEV_URL = "http://api.tvservice.example/v1/auth/removeequipment/equipmentID/$EQID/loginhash/$LOGIN_HASH";
        /// <summary>
        /// Unlike the other templates, this one carries its values in a query string that already
        /// ends with randstr. SaveStats therefore sends it through GetContent3, which appends
        /// nothing. A "?ts=" suffix would end up inside the randstr value.
        /// </summary>
        private const string NXT_STATS_URL = "http://api.tvservice.example/stat/save.stat?session=$LOGIN_HASH&networkType=$NETTYPE&dataIn=$DATAIN&dataOut=$DATAOUT&contentName=$CONTENT_NAME&transmissionQuality=$TRANS_QUALITY&bufferingNumber=$BUFFERNING&latitude=$LAT&longtitude=$LONG&randstr=$RAND";
        private const string NXT_REF_HASH = "http://api.tvservice.example/v1/auth/extendsession/loginhash/$LOGIN_HASH";
        private const string NXT_GET_CHNLIST_ANON_URL = "http://api.tvservice.example/v1/epg/nxtgetpubchnlist/";
        private const string NXT_GET_EPG = "http://api.tvservice.example/v1/epg/nxtgetepgall/loginhash/$LOGIN_HASH/startDate/$START_DATE/endDate/$END_DATE";
        private const string NXT_GET_EPG_ANON = "http://api.tvservice.example/v1/epg/nxtgetpubepgall";
        private const string NXT_GET_EPG_TIMESPAN = "http://api.tvservice.example/v1/epg/nxtgetepgalltimestamp/loginhash/$LOGIN_HASH/startTimestamp/$START_DATETIME/endTimestamp/$END_DATETIME/";

        private const string NXT_ACTIVATE_PACKAGE_STEP1 = "http://api.tvservice.example/v1/auth/activateservicereq/msisdn/$MSISDN/package/$PACKAGECODE";
        private const string NXT_ACTIVATE_PACKAGE_STEP2 = "http://api.tvservice.example/v1/auth/activateserviceconf/msisdn/$MSISDN/operationKey/$OPERATIONKEY/token/$TOKEN";

        private const string NXT_PACKAGELIST = "http://api.tvservice.example/v1/auth/nxtgetavaillablepackages/loginhash/$LOGIN_HASH";

        private const string NXT_BLACKOUT = "http://api.tvservice.example/v1/epg/nxtcheckblackout/loginhash/$LOGIN_HASH/channelid/$CHANNELID";

        private const string NXT_LOCKSTREAM = "http://api.tvservice.example/v1/auth/lockstream/loginhash/$LOGIN_HASH";
        private const string NXT_UNLOCKSTREAM = "http://api.tvservice.example/v1/auth/unlockstream/loginhash/$LOGIN_HASH";

#pragma warning disable CS0414
        private readonly string ANON_AP_CODE = "XXX";
#pragma warning restore CS0414

        private WebClient client;
        /// <summary>
        /// Kept for the object's lifetime and used only by GetBytes, which sets no timeout on it,
        /// so HttpClient's default timeout applies.
        /// </summary>
        private HttpClient httpClientXML;

        /// <summary>
        /// The channel id goes into the path unescaped, so the caller must pass a value that is
        /// already safe in a path segment.
        /// </summary>
        public async Task<Blackout> GetBlackoutForChannel(string loginhash, string channelid)
        {
            string s = await GetContent(NXT_BLACKOUT.Replace("$LOGIN_HASH", loginhash).Replace("$CHANNELID", channelid));
            return JsonConvert.DeserializeObject<Blackout>(s);
            
        }

        public async Task<LockStatus> LockStream(string loginhash)
        {
            string s = await GetContent(NXT_LOCKSTREAM.Replace("$LOGIN_HASH", loginhash));
            return JsonConvert.DeserializeObject<LockStatus>(s);
        }

        public async Task<LockStatus> UnlockStream(string loginhash)
        {
            string s = await GetContent(NXT_UNLOCKSTREAM.Replace("$LOGIN_HASH", loginhash));
            return JsonConvert.DeserializeObject<LockStatus>(s);
        }

        public async Task<PackagesData> GetPackageList(string loginhash)
        {
            string s = await GetContent(NXT_PACKAGELIST.Replace("$LOGIN_HASH", loginhash));
            return JsonConvert.DeserializeObject<PackagesData>(s);
        }

        public MainNavigationItems()
        {
            client = new WebClient();
            httpClientXML = new HttpClient();
        }

        public async Task<UserChannels> GetUserItemsToWatch(string loginhash)
        {
            string res = await GetContent(NXT_GET_CHNLIST_URL.Replace("$LOGIN_HASH", loginhash));
            return Factory.createUserChannels(res);
        }

        public async Task<UserChannels> GetUserItemsToWatchAnon()
        {
            string res = await GetContent(NXT_GET_CHNLIST_ANON_URL);
            return Factory.createUserChannels(res);
            
        }

        /// <summary>
        /// Only contentName is escaped, because it is free text. All other fields go into the query
        /// as given. A null value makes Replace drop its placeholder, leaving an empty parameter,
        /// but a null contentName throws in Uri.EscapeDataString before any request is made.
        /// </summary>
        public async Task<string> SaveStats(StatsData data)
        {
            string url = NXT_STATS_URL.Replace("$LOGIN_HASH", data.session);
            url = url.Replace("$NETTYPE", data.networkType)
                    .Replace("$DATAIN", data.dataIn)
                    .Replace("$DATAOUT", data.dataOut)
                    .Replace("$CONTENT_NAME", Uri.EscapeDataString(data.contentName))
                    .Replace("$TRANS_QUALITY", data.transmissionQuality)
                    .Replace("$BUFFERNING", data.bufferingNumber)
                    .Replace("$LAT", data.latitude)
                    .Replace("$LONG", data.longtitude)
                    .Replace("$RAND", data.rand);

            return await GetContent3(url);

        }

        public async Task<UnregDev> UnregDev(string loginhash, string eqid)
        {
            string res = await GetContent(NXT_UNREG_DEV_URL.Replace("$LOGIN_HASH", loginhash).Replace("$EQID", eqid));
            return JsonConvert.DeserializeObject<UnregDev>(res);
        }

        /// <summary>
        /// Returns the raw response text without parsing it, leaving interpretation to the caller.
        /// </summary>
        public async Task<string> ExtendSession(string loginhash)
        {
            return await GetContent(NXT_REF_HASH.Replace("$LOGIN_HASH", loginhash));
        }

        /// <summary>
        /// Asks for a three-day window around today. If it is the 10th now, the dates sent are the
        /// 9th and the 11th in day.month.year form. Only the date part is used, so the current hour
        /// does not affect the request.
        /// </summary>
        public async Task<List<EpgData>> GetEpg(string loginHash)
        {
            DateTime time = DateTime.Now;
            string httpRes = await GetContent(NXT_GET_EPG.Replace("$LOGIN_HASH", loginHash).Replace("$START_DATE", (time - TimeSpan.FromDays(1)).Date.ToString(DATE_FORMAT, CultureInfo.InvariantCulture))
                .Replace("$END_DATE", (time + TimeSpan.FromDays(1)).Date.ToString(DATE_FORMAT, CultureInfo.InvariantCulture)));
            EpgResponse res = JsonConvert.DeserializeObject<EpgResponse>(httpRes);
            return res.epgdata;
        }

        /// <summary>
        /// HH is a 24-hour field, so 2 pm is sent as 14:00:00. The values go into the path as
        /// formatted, with their space and colons, and no culture is passed to ToString.
        /// </summary>
        public async Task<List<EpgData>> GetEpgWithHours(string loginHash, DateTime start, DateTime stop)
        {

            string dateTimeFormat = "yyyy-MM-dd HH:mm:ss";

            string httpRes = await GetContent(NXT_GET_EPG_TIMESPAN.Replace("$LOGIN_HASH", loginHash).Replace("$START_DATETIME", start.ToString(dateTimeFormat)).Replace("$END_DATETIME", stop.ToString(dateTimeFormat)));
            EpgResponse res = JsonConvert.DeserializeObject<EpgResponse>(httpRes);
            return res.epgdata;
        }

        /// <summary>
        /// Any time of day on startTime and stopTime is dropped by .Date, so the window covers
        /// whole days.
        /// </summary>
        public async Task<List<EpgData>> GetEpg(string loginHash, DateTime startTime, DateTime stopTime)
        {
            string httpRes = await GetContent(NXT_GET_EPG.Replace("$LOGIN_HASH", loginHash).Replace("$START_DATE", startTime.Date.ToString(DATE_FORMAT, CultureInfo.InvariantCulture))
                .Replace("$END_DATE", stopTime.Date.ToString(DATE_FORMAT, CultureInfo.InvariantCulture)));
            EpgResponse res = JsonConvert.DeserializeObject<EpgResponse>(httpRes);
            return res.epgdata;
        }

        public async Task<List<EpgData>> GetEpg()
        {
            string httpRes = await GetContent(NXT_GET_EPG_ANON);
            EpgResponse res = JsonConvert.DeserializeObject<EpgResponse>(httpRes);
            return res.epgdata;
        }

        public async Task<CategoriesResponse> GetCategories(string loginhash)
        {
            string cs = await GetContent(NXT_GET_CATEGORY_DICT_URL.Replace("$LOGIN_HASH", loginhash));
            return Factory.createCategoriesResponse(cs);
        }

        public async Task<CategoriesResponse> GetCategories()
        {
            string cs = await GetContent(NXT_GET_CATEGORY_DICT_ANON_URL);
            return Factory.createCategoriesResponse(cs);
        }

        /// <summary>
        /// Factory.createAUTXMLData parses the text, rather than JsonConvert.
        /// </summary>
        public async Task<AUTXMLData> GetAUTXML(string loginhash)
        {
            string res = await GetContent(NXT_LOGINDRM_URL.Replace("$LOGIN_HASH", loginhash));
            return RenbeRia.Silverlight.Play.Common.Models.Factory.createAUTXMLData(res);
        }

        /// <summary>
        /// Same as the overload above, with the package code added as an extra path segment.
        /// </summary>
        public async Task<AUTXMLData> GetAUTXML(string loginhash, string package)
        {
            string res = await GetContent(NXT_LOGINDRM_PACKAGE_URL.Replace("$LOGIN_HASH", loginhash).Replace("$PACKAGE_CODE",package));
            return RenbeRia.Silverlight.Play.Common.Models.Factory.createAUTXMLData(res);
        }

        public async Task<ActivatePackageStep1Response> ActivatePackageStep1(string msisdn, string package)
        {
            string res = await GetContent(NXT_ACTIVATE_PACKAGE_STEP1.Replace("$MSISDN", msisdn).Replace("$PACKAGECODE", package));
            return JsonConvert.DeserializeObject<ActivatePackageStep1Response>(res);
        }

        /// <summary>
        /// Each step is a single independent request. operationKey and token are passed in by the
        /// caller, and this class stores nothing between the two calls.
        /// </summary>
        public async Task<ActivatePackageStep2Response> ActivatePackageStep2(string msisdn, string operationKey, string token)
        {
            string res = await GetContent(NXT_ACTIVATE_PACKAGE_STEP2.Replace("$MSISDN", msisdn).Replace("$OPERATIONKEY", operationKey).Replace("$TOKEN", token));
            return JsonConvert.DeserializeObject<ActivatePackageStep2Response>(res);
        }

        /// <summary>
        /// Opens the response as a stream and returns it open. The caller owns the stream and must
        /// dispose it to release the connection.
        /// </summary>
        public async Task<Stream> GetStream(string url, string loginhash)
        {
            var wc = new WebClient();
            var stream = await wc.OpenReadTaskAsync(url);
            return stream;
        }

        /// <summary>
        /// Reads the body as bytes without checking the status code, so an error page comes back as
        /// its bytes.
        /// </summary>
        public async Task<byte[]> GetBytes(string url, string loginhash)
        {
            var res = await this.httpClientXML.GetAsync(url);
            return await res.Content.ReadAsByteArrayAsync();
        }

        /// <summary>
        /// Best-effort reporting: it waits at most 4 seconds. Any exception, including a timeout,
        /// yields false, and a non-success status also yields false, so callers never see an
        /// exception from here.
        /// </summary>
        public async Task<bool> SendCountRunStats(string code,bool isanonymous)
        {
            string url = null;
            if(isanonymous)
                url = COUNT_STATS_URL.Replace("$CODE",ANON_AP_CODE);
            else
                url = COUNT_STATS_URL.Replace("$CODE", code);

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(4);
                    HttpResponseMessage res = await client.GetAsync(url);
                    return res.IsSuccessStatusCode;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Appends "?ts=" and a new Guid so every request URL is unique and no cached response is
        /// reused. GetStringAsync throws on a non-success status, and the 10-second timeout throws
        /// as a cancellation. Both exceptions reach the caller. The method is virtual, so a
        /// subclass can change how most of the JSON methods get their text.
        /// </summary>
        public virtual async Task<string> GetContent(string url)
        {
            string res = null;

            using (HttpClient client = new HttpClient())
            {
                client.Timeout = TimeSpan.FromSeconds(10);
                res = await client.GetStringAsync(url + "?ts=" + Guid.NewGuid());
                
            }

            return res;
        }

        /// <summary>
        /// Same as GetContent, but it allows 25 seconds before timing out.
        /// </summary>
        public virtual async Task<string> GetContent2(string url)
        {
            string res = null;
            
            using (HttpClient client = new HttpClient())
            {
                client.Timeout = TimeSpan.FromSeconds(25);
                res = await client.GetStringAsync(url + "?ts=" + Guid.NewGuid());
            }

            return res;
        }

        /// <summary>
        /// Allows 25 seconds and sends the URL unchanged, without a ts suffix. It is meant for URLs
        /// that already contain a query string.
        /// </summary>
        public virtual async Task<string> GetContent3(string url)
        {
            string res = null;

            using (HttpClient client = new HttpClient())
            {
                client.Timeout = TimeSpan.FromSeconds(25);
                res = await client.GetStringAsync(url);
            }

            return res;
        }

        public async Task<LoginResponse> LogInAndGetResponse(UserData ud, UserDataCst cst)
        {
            // The login and password are escaped so characters such as / or ? stay within their
            // path segment. EqId and System are inserted as they are. This line runs outside the
            // try block, so a null login or password throws to the caller instead of producing an
            // error response.
            string url = NXT_LOGIN_URL.Replace("$LOGIN", Uri.EscapeDataString(ud.Login)).Replace("$PASS", Uri.EscapeDataString(ud.Password)).Replace("$EQID", cst.EqId.ToString()).Replace("$SYSTEM", ud.System);
            try
            {
                string req = await GetContent(url);
                return JsonConvert.DeserializeObject<LoginResponse>(req);
            }
            catch (Exception)
            {
                // Every failure, whether network, timeout, status or parse, becomes one response
                // object whose error field holds this fixed code. Callers check error instead of
                // catching exceptions.
                return new LoginResponse() { error = "SOME_UNKNOWN_ERROR" };
            }
        }
    }
}
