/*
 * Declares the asynchronous remote operations the app uses: EPG and channel lists, categories, raw
 * downloads, licence XML, login, device unregistration, statistics, session extension, package
 * activation and listing, channel blackout, and stream locking. Most calls take a login hash, and
 * several have an overload without one or an anonymous variant.
 */
using RenbeRia.Silverlight.Play.Common.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace RenbeRia.Silverlight.Play.Common.Services
{
    public interface IMainNavigationItems
    {
        Task<List<EpgData>> GetEpg(string loginHash);
        Task<List<EpgData>> GetEpg();
        /// <summary>
        /// Has the same parameter shape as the GetEpg overload further down; the two differ only in
        /// name.
        /// </summary>
        Task<List<EpgData>> GetEpgWithHours(String loginHash, DateTime start, DateTime stop);
        Task<UserChannels> GetUserItemsToWatchAnon();
        Task<UserChannels> GetUserItemsToWatch(String loginhash);
        Task<CategoriesResponse> GetCategories(string loginhash);
        Task<CategoriesResponse> GetCategories();
        Task<System.IO.Stream> GetStream(string url, string loginhash);
        Task<byte[]> GetBytes(string url, string loginhash);

        Task<AUTXMLData> GetAUTXML(string loginhash);
        Task<AUTXMLData> GetAUTXML(string loginhash, String package);

        Task<UnregDev> UnregDev(string loginhash, string eqid);

        Task<LoginResponse> LogInAndGetResponse(UserData userData, UserDataCst cst);

        Task<String> SaveStats(StatsData data);

        Task<String> ExtendSession(String loginhash);

        Task<List<EpgData>> GetEpg(String loginHash, DateTime startTime, DateTime stopTime);
        Task<ActivatePackageStep1Response> ActivatePackageStep1(string msisdn, string package);
        /// <summary>
        /// The second activation call for the same msisdn, taking an operation key and a token in
        /// place of the package.
        /// </summary>
        Task<ActivatePackageStep2Response> ActivatePackageStep2(string msisdn, string operationKey, string token);

        Task<PackagesData> GetPackageList(string loginhash);

        Task<Blackout> GetBlackoutForChannel(String loginhash, String channelid);

        Task<LockStatus> LockStream(String loginhash);
        Task<LockStatus> UnlockStream(String loginhash);
        Task<Boolean> SendCountRunStats(String code,Boolean isanonymous);
    }
}
