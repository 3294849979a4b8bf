/*
 * Logs accounts in through the navigation service, either one account from a login and password or
 * every saved account read from the Sterling database, and keeps each successful response in an
 * in-memory list. Each successful login publishes UserLogonCompleted2Event, which this class also
 * handles itself to record the code and fetch customer data for its packages. Timers then extend
 * each login hash's session. Logout clears the lists, disposes the timers and truncates saved
 * accounts, and device unregistration also removes the stored device identity first.
 */
using System;
using Microsoft.Practices.Prism.Events;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Models;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;
using RenbeRia.Silverlight.Play.Common.Storage;
using System.Linq;
using System.Reactive.Threading.Tasks;

namespace RenbeRia.Silverlight.Play.Common.Services
{
    public class LoginService : ILoginService
    {
        IMainNavigationItems navItemSrv;

        LoginResponseEx loginResponse;
        /// <summary>
        /// One timer per call to startRefreshSession(string); they are disposed and removed only in
        /// logoutInternal.
        /// </summary>
        List<Timer> refreshSessionTimers = new List<Timer>();
        SterlingService sterlingService;
        IEventAggregator _eventAggregator;

        public LoginService(IMainNavigationItems navItemSrv
            , SterlingService sterlingService, IEventAggregator eventAggregator)
        {
            
            this.navItemSrv = navItemSrv;
            this.sterlingService = sterlingService;
            this._eventAggregator = eventAggregator;
            // Both handlers run on a background thread, not the caller's thread.
            this._eventAggregator.GetEvent<DeviceUnregisteredEvent>().Subscribe(deviceUnregisteredEventHandler, ThreadOption.BackgroundThread);
            this._eventAggregator.GetEvent<UserLogonCompleted2Event>().Subscribe(UserLoggedOK, ThreadOption.BackgroundThread);

            loginResponses = new List<LoginResponse>();
            // The wrapper is built from the list created on the line above, so this order must
            // stay.
            loginResponse = new LoginResponseEx(loginResponses);
            codesInfo = new List<CodeInfo>();
            customerDataForPackage = new List<CustomerDataForPackage>();
        }

        List<LoginResponse> loginResponses;
        List<CodeInfo> codesInfo;
        List<CustomerDataForPackage> customerDataForPackage;

        public List<CodeInfo> GetActiveCodesInfo()
        {
            // Returns the live list, so callers see later additions and the clear done at logout.
            return codesInfo;
        }

        public async void UserLoggedOK(UserLogonEventData data)
        {
            // Only the extended event data carries a login response; other payloads are ignored.
            if (data is UserLogonEventDataExt)
            {
                var logondata = data as UserLogonEventDataExt;
                var code = new CodeInfo(logondata.GetEndDate(), logondata.Login, logondata.GetPackageName());

                // Prevents repeated entries, as judged by CodeInfo's own equality.
                if (!this.codesInfo.Contains(code))
                {
                    this.codesInfo.Add(code);
                }

                // Runs on a pool thread with no caller, so a failed request for the licence data
                // must end here instead of crashing the program.
                try
                {
                    await SetCustomDataForPackages(logondata.LoginResponse.loginhash, logondata.LoginResponse.AllStreamPackagesCodes);
                }
                catch (Exception)
                {
                }
            }
        }
   
        /// <summary>
        /// Removes the device identity before the common logout, then announces the logout with a
        /// null payload.
        /// </summary>
        void deviceUnregisteredEventHandler(object obj)
        {
            deleteUserDataCst();
            logoutInternal();
            this._eventAggregator.GetEvent<UserLogoutCompletedEvent>().Publish(null);
        }

        LoginResponseEx ILoginService.loginResponse
        {
            get
            {
                return loginResponse;
            }
        }


        public string  GetLoginUserHash()
        {
            // The first stored response is the reference; null means no successful login since the
            // last logout.
            if (this.loginResponses != null && this.loginResponses.Any())
            {
                return this.loginResponses[0].loginhash;
            }

            return null;
        }

        public List<string> GetLoginUserHashes()
        {
            // One hash per successful login, in login order; an empty list when none are stored.
            var hashes = loginResponses.Select(response => response.loginhash).ToList();

            return hashes;
        }
        
        private List<UserData> UserData { get; set; }

        bool ILoginService.IsUserLogged()
        {
            return !String.IsNullOrEmpty(GetLoginUserHash());
        }

        public bool IsFirstLogin
        {
            get
            {
                // True when no saved accounts were loaded, the list is empty, or none of the
                // loaded entries is active.
                var result = UserData == null || !UserData.Any() || !isActiveUserData();

                return result;
            }
        }

        private bool isActiveUserData()
        {
            var result = UserData.Any(ud => ud.isActive);

            return result;
        }

        public async Task LogonUserWithPassword(string login, string pass, bool saveAuth = false)
        {
            var userData = new UserData();

            userData.Login = login;
            userData.Password = pass;
            var os = Environment.OSVersion;
            // Platform and version are joined with '|', e.g. "Win32NT|6.1.7601.65536".
            userData.System = String.Join("|", os.Platform.ToString(), os.Version.ToString());

            var userDataCst = GetUserDataCst();

            var lr = await navItemSrv.LogInAndGetResponse(userData, userDataCst);

            // Throws before anything is stored, so a rejected login leaves all lists unchanged.
            checkAndThrowIfErrors(lr);

            loginResponses.Add(lr);

            userData.EndData = lr.GetEndDate();

            // The account is marked active before saving; SetUserDataFromDisc reads saved entries
            // back through the USERDATA_ACTIVE index, filtered on true.
            if(saveAuth)
            {
                userData.isActive = true;
                saveUserData(userData);
            }

            var eventData = new UserLogonEventDataExt
            {
                Login = userData.Login,
                Name = userData.Login,
                LoginResponse = lr,
                IsFromAutoLogon = false
            };

            // Publishing this also runs UserLoggedOK in this class on a background thread.
            _eventAggregator.GetEvent<UserLogonCompleted2Event>().Publish(eventData);

            //uruchamiamy odswieżanie sesji
            startRefreshSession(lr.loginhash);
        }

        /// <summary>
        /// Requires UserData to be set by SetUserDataFromDisc first. Accounts are tried one after
        /// another, and a failing one does not stop the rest.
        /// </summary>
        public async Task LogonUser()
        {
            var userDataCst = GetUserDataCst();
            foreach (var ud in UserData)
            {
                var lr = await navItemSrv.LogInAndGetResponse(ud, userDataCst);

                try
                {
                    checkAndThrowIfErrors(lr);
                }
                catch (Exception e)
                {
                    var errorLogonData = new UserLogonErrorEventData
                    {
                        Login = ud.Login,
                        Name = ud.Login,
                        ErrorMessage = e.Message,
                        EndDate = ud.EndData,
                        IsFromAutoLogon = true
                    };
                    _eventAggregator.GetEvent<UserLogonErrorEvent>().Publish(errorLogonData);
                    // The inactive flag is changed only in memory here; nothing is saved.
                    ud.isActive = false;
                    continue;
                }

                this.loginResponses.Add(lr);

                var eventData = new UserLogonEventDataExt
                {
                    Login = ud.Login,
                    Name = ud.Login,
                    LoginResponse = lr,
                    IsFromAutoLogon = true
                };

                _eventAggregator.GetEvent<UserLogonCompleted2Event>().Publish(eventData);
            }

            // For example, with two saved accounts that both fail, two error events are published
            // and then this exception is thrown, so no refresh timers start.
            if (loginResponses.Any())
            {
                startRefreshSession();
            }
            else
            {
                throw new WrongUserOrPasswordException(CommonResource.LOGIN_ALL_SAVED_CODES_NOT_ACTIVE);
            }
        }

        
        UserDataCst GetUserDataCst()
        {
            // The device identity is created once, saved, and reused by every later login until
            // device unregistration truncates it.
            var ud = GetUserDataCstFromDsk();

            if (ud == null)
            {
                ud = new UserDataCst { EqId = Guid.NewGuid() };
                saveUserDataCst(ud);
            }

            return ud;
        }

        void saveUserDataCst(UserDataCst ud)
        {
            sterlingService.MainDatabase.Save(ud);
            // Flush writes the saved identity to storage at once.
            sterlingService.MainDatabase.Flush();
        }

        void deleteUserDataCst()
        {
            sterlingService.MainDatabase.Truncate(typeof(UserDataCst));
            sterlingService.MainDatabase.Flush();
        } 
       

        UserDataCst GetUserDataCstFromDsk()
        {
            // Looks for the single identity record stored under UserDataCst.Key and returns null
            // when there is none.
            var result = sterlingService.MainDatabase.Query<UserDataCst, string>()
                .Where(userDataCst => userDataCst.Key.Equals(UserDataCst.Key))
                .Select(userDataCst => userDataCst.LazyValue.Value);

            return result.FirstOrDefault();
        }

        async Task ILoginService.Logout()
        {
            logoutInternal();
            _eventAggregator.GetEvent<UserLogoutCompletedEvent>().Publish(null);
        }

        void logoutInternal()
        {
            // Resets in-memory state, removes saved accounts, then stops the refresh timers so no
            // session extension runs after logout.
            UserData = null;
            clearUserDataOnDsk();
            loginResponses.Clear();
            codesInfo.Clear();
            customerDataForPackage.Clear();
            refreshSessionTimers.ForEach(timer => timer.Dispose());
            refreshSessionTimers.Clear();
           
        }

        void clearUserDataOnDsk()
        {
            sterlingService.MainDatabase.Truncate(typeof(UserData));
        }

        public void SetUserDataFromDisc()
        {
            // Loads only entries whose USERDATA_ACTIVE index value is true.
            var userDatas = sterlingService.MainDatabase.Query<UserData, bool, Guid>("USERDATA_ACTIVE")
                .Where(item => item.Index.Equals(true))
                .Select(item => item.LazyValue.Value)
                .ToList();

            if (userDatas != null)
            {
                // When nothing is found, UserData keeps its previous value, so IsFirstLogin stays
                // true after startup.
                if (userDatas.Any())
                {
                    UserData = userDatas;
                }
            }    

        }

        void checkAndThrowIfErrors(LoginResponse lr)
        {
            // The checks run in order and the first match decides the exception, so the general
            // error test comes last.
            if(lr.IsUserRegisteredInDatabaseError())
                throw new UserDeviceRegisteredException();

            if (lr.IsWrongUserOrPassword())
                throw new WrongUserOrPasswordException();

            if(lr.IsAccountInactive())
                throw new AccountInactiveException();

            if(lr.IsSupportContactRequired())
                throw new LoginSupportContactRequiredException();

            if(lr.IsError())
            {
                throw new LoginException();
            }
        }

        void saveUserData(UserData ud)
        {          
            sterlingService.MainDatabase.Save(ud);
            sterlingService.MainDatabase.Flush();
        }

        //timer jest dla wszystich zestawów Loginhashow (wyścig nie jesst problemem fetuje po prostu wszytsko)
        public void startRefreshSession()
        {
            // Starts one timer per stored hash, using the snapshot taken on this line.
            var loginhashes = GetLoginUserHashes();

            foreach (var loginhash in loginhashes)
            {
                startRefreshSession(loginhash);
            }
        }

        public void startRefreshSession(string loginhash)
        {
             // Each timer holds its own hash. It fires first after five minutes and then every
             // ten. The empty error handler drops failed ExtendSession calls, so one failed
             // extension does not stop later ticks.
             refreshSessionTimers.Add(new Timer((state) =>
            {
                var task = navItemSrv.ExtendSession(loginhash);

                task.ToObservable().Subscribe(
                    x => { },
                    err => { },
                    () => { }
                 );
            }, null, TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(10)));
        }


        async Task SetCustomDataForPackages(string loginhash, List<string> packages)
        {
            var tasks = new List<Task<CustomerDataForPackage>>();
             // All package requests start at once and are then awaited together. With an empty
             // package list, no request is made.
             packages.ForEach(code =>
             {
                 tasks.Add(this.GetCustomData(loginhash, code));
             });

            // If any request fails, WhenAll throws and nothing from this batch is added to the
            // list.
            var results = await TaskEx.WhenAll(tasks);

            foreach (var cdata in results)
            {
              this.customerDataForPackage.Add(cdata);
            }
        }

        public CustomerDataForPackage GetAuthXMLForPackageCode(string package)
        {
            // Returns the first entry added for the package, or null when it has none. With two
            // logins sharing a package, the earlier fetch wins.
            var resp = this.customerDataForPackage.Where(cdata => cdata.PackageCode.Equals(package)).FirstOrDefault();

            return resp;
        }

        public async Task<CustomerDataForPackage> GetCustomData(string loginhash, string package)
        {
            var result =  await navItemSrv.GetAUTXML(loginhash, package);

            // Uses the AUTXMLData overload, which only tests IsError.
            checkAndThrowIfErrors(result);

            var cdata = new CustomerDataForPackage();

            cdata.CustomerData = result.customerdata;
            cdata.PackageCode = package;
            //ponieważ nie możemy być pewni, że w danym momencie nie zmienił się login
            cdata.LoginHash = loginhash;

            return cdata;
        }

        void checkAndThrowIfErrors(AUTXMLData uc)
        {
            if (uc.IsError())
                throw new Exception("Wystąpił problem podczas pobierania danych autoryzacyjnych z serwera") ;
        }

        public string GetEquipmentId()
        {
            // The identity is created by GetUserDataCst during login, so this relies on a login
            // having happened since any device unregistration.
            return GetUserDataCstFromDsk().EqId.ToString();
        }
    }
}
