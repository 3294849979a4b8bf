/*
 * Models service replies that report failure through an error code string: CommonResponse holds
 * that string, and its subclasses add exact-match checks for the codes each call can return.
 * LoginResponse holds the user's packages and works out which stream package codes they may use.
 * Those codes include ones implied by package weight metrics, and the list is cached on first use.
 * LoginResponseEx merges several login replies, taking the distinct union of their code lists and
 * granting a check if any reply grants it. The remaining types are small value holders with custom
 * equality and exceptions that carry fixed resource messages for login failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Newtonsoft.Json;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.Models;
using Caliburn.Micro;

namespace RenbeRia.Silverlight.Play.Common.Services
{
    /// <summary>
    /// "extended" object for manipulating one or more LoginResponse objects 
    /// </summary>
    public class LoginResponseEx
    {
        /// <summary>
        /// Keeps the given list by reference rather than copying it, so later changes to that list
        /// show up in every property and check below.
        /// </summary>
        public LoginResponseEx(List<LoginResponse> loginResponses)
        {
            this.loginResponses = loginResponses;
        }
        public List<string> UserOrginalStreamPackageCodes
        {
            get
            {
                // Flattens each reply's own list and drops duplicates, keeping first-seen order.
                // For example, replies with [A,B] and [B,C] give [A,B,C]. Each read builds a new
                // list.
                var x = loginResponses.SelectMany(loginResponse => loginResponse.UserOrginalStreamPackageCodes, (loginResponse, code) => code);
                return x.Distinct().ToList();
            }
        }
        public List<string> UserOrginalAllPackageCodes
        {
            get
            {
                var x = loginResponses.SelectMany(loginResponse => loginResponse.UserOrginalAllPackageCodes, (loginResponse, code) => code);
                return x.Distinct().ToList();
            }
        }

        public List<string> AllStreamPackagesCodes
        {
            get
            {
                var x = loginResponses.SelectMany(loginResponse => loginResponse.AllStreamPackagesCodes, (loginResponse, code) => code);
                return x.Distinct().ToList();
            }
        }

        public bool IsDataPackageActive()
        {
            // Stops at the first reply that reports an active data package; an empty list gives
            // false.
            foreach (var loginResponse in loginResponses)
            {
                if (loginResponse.IsDataPackageActive())
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsSpecialPackageActive()
        {
            foreach (var loginResponse in loginResponses)
            {
                if (loginResponse.IsSpecialPackageActive())
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsChannelAccessAllowed(string packageCode)
        {
            // Access is granted if any wrapped reply grants it, so merging replies can only widen
            // access.
            foreach (var loginResponse in loginResponses)
            {
                if (loginResponse.IsChannelAccessAllowed(packageCode))
                {
                    return true;
                }
            }
            return false;
        }

        private List<LoginResponse> loginResponses;
    }

    public class CustomerDataForPackage : IEquatable<CustomerDataForPackage>
    {
        public string PackageCode { get; set; }
        public string CustomerData { get; set; }
        public string LoginHash { get; set; }

        public bool Equals(CustomerDataForPackage o)
        {
            // Equality uses PackageCode and LoginHash only, so two entries for the same package
            // and login match even when their CustomerData differs.
            return PackageCode.Equals(o.PackageCode) && LoginHash.Equals(o.LoginHash) ;
        }

        public override bool Equals(object obj)
        {
            return (obj is CustomerDataForPackage && this.Equals((CustomerDataForPackage)obj));
        }

        public override int GetHashCode()
        {
            // Multiplies the two string hashes; it reads the same two fields as Equals, so equal
            // objects hash alike.
            return this.PackageCode.GetHashCode() * this.LoginHash.GetHashCode();
        }
    }

    public class UserLogonEventDataExt : UserLogonEventData
    {
        public LoginResponse LoginResponse { get; set; }
        public bool IsFromAutoLogon { get; set; }

        public DateTime GetEndDate()
        {
            // Without a LoginResponse this falls back to DateTime.MinValue; with one, it reads
            // that reply's first package.
            if (this.LoginResponse != null)
            {
                return LoginResponse.GetEndDate();
            }
            return DateTime.MinValue;
        }

        public string GetPackageName()
        {
            if (this.LoginResponse != null)
            {
                return LoginResponse.GetPackageName();
            }
            return string.Empty;
        }
    }

    public class CodeInfo:IEquatable<CodeInfo>
    {
        private readonly DateTime _endDate;
        private readonly string _codeName;
        private readonly string _packetName;

        public CodeInfo(DateTime endDate, string codeName, string packetName)
        {
            _endDate = endDate;
            _codeName = codeName;
            _packetName = packetName;
        }

        public string EndDate
        {
            get
            {
                // Writes day, month and four-digit year separated by dots, so the 5th of March
                // renders as 05.03 followed by the year.
                return _endDate.ToString("dd.MM.yyyy");
            }
        }

        public string CodeName
        {
            get { return _codeName; }
        }

        public string PacketName
        {
            get { return _packetName; }
        }

        #region Equality members

        public bool Equals(CodeInfo other)
        {
            // Equality rests on CodeName alone, whatever the end date or packet name, and
            // GetHashCode hashes the same field, so sets and Distinct keep one entry per code
            // name.
            return (other != null) && (CodeName.Equals(other.CodeName));
        }

        public override bool Equals(object other)
        {
            // The as cast yields null for other types, which the typed Equals treats as not equal.
            return Equals(other as CodeInfo);
        }

        public override int GetHashCode()
        {
            return CodeName.GetHashCode();
        }

        #endregion
    }

    public class CommonResponse
    {
        public string error { get; set; }

        public bool IsError()
        {
            // Any non-empty code counts as an error, including codes that none of the specific
            // checks match.
            return (!String.IsNullOrEmpty(error));
        }

        public bool IsUnknownError()
        {
            // Calling Equals on the literal keeps these checks false when error is null; matching
            // is exact and case-sensitive.
            return "UNKNOWN_ERROR".Equals(error);
        }

        public bool IsWrongInputParamsError()
        {
            return "INPUT_PARAMS_ERROR".Equals(error);
        }

        public bool IsWrongUser()
        {
            return "USER_NOT_FOUND".Equals(error);
        }
    }

    public class Blackout : CommonResponse
    {
        /// <summary>
        /// Deserialized flag that IsBlackout reports as is; channel is stored alongside it.
        /// </summary>
        public bool result { get; set; }
        public bool IsBlackout()
        {
            return result;
        }

        public string channel { get; set; }
    }

    public class PackagesData : CommonResponse
    {
        public List<Package> packagesdata { get; set; }
    }

    public class UnregDev : CommonResponse
    {

        public bool IsWrongDevID()
        {
            return "COULD_NOT_REMOVE_EQUIPMENT".Equals(error);
        }

    }

    public class LockStatus : CommonResponse
    {

        public bool IsStreamLocked()
        {
            return "STREAM_LOCKED_BY_DIFFERENT_DEVICE".Equals(error);
        }

    }

    public class CommonActivationResponse : CommonResponse
    {
        public bool IsOperatorError()
        {
            // Looks for the marker anywhere in error, not only at its start.
            return error.Contains("OPERATION_ERROR_");
        }

        public string getOperatorCodeError()
        {
            if (IsOperatorError())
            {
                try
                {
                    // Drops as many leading characters as the marker has, so "OPERATION_ERROR_42"
                    // yields "42". When the marker check fails, the result is an empty string.
                    var constSize = "OPERATION_ERROR_".Length;
                    var rCodeError = error.Substring(constSize, error.Length - constSize);
                    return rCodeError;
                }
                catch (ArgumentOutOfRangeException)
                {
                    return string.Empty;
                }
            }
            return string.Empty;
        }

        public bool IsOperatorSMSError()
        {
            return error.Contains("ERROR_SENDING_SMS_");
        }

        public string getOperatorSMSError()
        {
            if (IsOperatorSMSError())
            {
                try
                {
                    // Same scheme with the SMS marker: "ERROR_SENDING_SMS_7" yields "7".
                    var constSize = "ERROR_SENDING_SMS_".Length;
                    var rCodeError = error.Substring(constSize, error.Length - constSize);
                    return rCodeError;
                }
                catch (ArgumentOutOfRangeException)
                {
                    return string.Empty;
                }
            }
            return string.Empty;
        }
    }

    public class ActivatePackageStep2Response : CommonActivationResponse
    {

        public bool IsTokenNotFoundError()
        {
            return "TOKEN_NOT_FOUND".Equals(error);
        }

    }

    public class ActivatePackageStep1Response : CommonActivationResponse
    {
        /// <summary>
        /// Key returned by the first activation step.
        /// </summary>
        public String operationKey { get; set; }

        public bool IsWrongPackageCodeError()
        {
            return "PACKAGE_NOT_FOUND".Equals(error);
        }

        public bool IsTooManyRequestError()
        {
            return "TOO_FREQUENT_TOKEN_REQUEST".Equals(error);
        }

        public bool IsActivationInProgressError()
        {
            return "ACTIVATION_ALLREADY_IN_PROGRESS".Equals(error);
        }

        public bool IsActivePromotionPackagesError()
        {
            return "ACTIVE_PROMO_PACKAGE_EXISTS".Equals(error);
        }

        public bool IsPackageActiveError()
        {
            return "SERVICE_ALLREADY_ACTIVE".Equals(error);
        }

        public bool IsSupportContactRequired()
        {
            // This checks a different code from LoginResponse.IsSupportContactRequired, although
            // both have the same name.
            return "PLEASE_CONTACT_SUPPORT".Equals(error);
        }

    }

    public class LoginResponse : CommonResponse
    {
        /// <summary>
        /// Protected so subclasses can set the hash directly.
        /// </summary>
        protected String _loginhash;

        public String loginhash
        {
            get { return _loginhash; }
            set { _loginhash = value; }
        }

        public virtual string apiversion { get; set; }


        public List<Package> packages { get; set; }

        /// <summary>
        /// Stays null until AllStreamPackagesCodes is first read.
        /// </summary>
        private List<String> AllStreamPackagesCodesCache;

        private List<string> ImplicitStreamPackagesCodes
        {
            get
            {
                // Pairs every metrics entry with every package. For each package that is neither a
                // date nor an extra package, a metric key is kept when its value is below that
                // package's weight. For example, metrics {A:1, B:5} with one such package of
                // weight 3 yield [A]. A key repeats once for each package it qualifies under.
                var x = Package.packagesMetrics.SelectMany(
                                                    item => packages,
                                                    (item, package) => new { item, package }
                                                  ).Where(d =>
                                                        {
                                                            if (d.package.IsDate == false && d.package.IsExtra == false)
                                                            {
                                                                return d.item.Value < d.package.weight;
                                                            }
                                                            return false;
                                                        }
                                                  ).Select(d=>d.item.Key);
                
                return x.ToList();
            }
        }

        public List<string> UserOrginalStreamPackageCodes
        {
            get
            {
                // Only date packages are excluded here; extra packages stay in.
                var x = packages.Where(item => item.IsDate == false ).Select(item => item.code);
                return x.ToList();
            }
        }

        public List<string> UserOrginalAllPackageCodes
        {
            get
            {
                // Includes every package code with no filtering, date packages included.
                var x = packages.Select(item => item.code);
                return x.ToList();
            }
        }

        public List<string> AllStreamPackagesCodes
        {
            get
            {
                // Built on first read and then reused, so changes to packages after that are not
                // reflected. The list appends the implicit codes to the explicit non-date codes
                // without removing duplicates.
                if (AllStreamPackagesCodesCache == null)
                {
                    var cache = new List<string>();

                    var x = packages.Where(item => item.IsDate == false).Select(item => item.code);
                    cache.AddRange(x);

                    cache.AddRange(this.ImplicitStreamPackagesCodes);

                    AllStreamPackagesCodesCache = cache;
                }

                return AllStreamPackagesCodesCache;
            }
        }

        public bool IsDataPackageActive()
        {
            // True when at least one package has IsDate set; an empty package list gives false.
            var result = packages.Any(package => package.IsDate);
            return result;
        }

        public bool IsSpecialPackageActive()
        {
            var result = packages.Any(package => package.IsExtra);
            return result;
        }

        public bool IsChannelAccessAllowed(string packageCode)
        {
            // Reads the cached list, so whatever packages held at the first read decides every
            // later answer.
            var result = AllStreamPackagesCodes.Contains(packageCode);
            return result;
        }

        public bool IsUserRegisteredInDatabaseError()
        {
            return "EQUIPMENTID_DOES_NOT_MATCH".Equals(error);
        }

        public bool IsWrongUserOrPassword()
        {
            return "WRONG_LOGIN_OR_PASSWORD".Equals(error);
        }

        public bool IsAccountInactive()
        {
            return "ACCOUNT_INACTIVE".Equals(error);
        }

        public bool IsSupportContactRequired()
        {
            return "APPLICATION_ERROR_2".Equals(error);
        }

        public DateTime GetEndDate()
        {
            // Reads only the first package, so at least one package must be present; a null
            // endDate maps to DateTime.MinValue.
            var result = packages[0].endDate ?? DateTime.MinValue;
            return result;
        }

        public string GetPackageName()
        {
            // Like GetEndDate, this takes the name from the first package only.
            var result = packages[0].name;
            return result;
        }

    }

    public class EpgResponse : CommonResponse
    {
        public List<EpgData> epgdata { get; set; }
    }

    public class UserDeviceRegisteredException : Exception
    {
        /// <summary>
        /// Each exception in this group takes its message from a CommonResource string.
        /// </summary>
        public UserDeviceRegisteredException()
            : base(CommonResource.LOGIN_EQUIPMENTID_DOES_NOT_MATCH)
        {
        }
    }

    public class WrongUserOrPasswordException : Exception
    {
        public WrongUserOrPasswordException()
            : base(CommonResource.LOGIN_WRONG_LOGIN_OR_PASSWORD)
        {
        }

        /// <summary>
        /// Lets the caller supply the message in place of the resource text.
        /// </summary>
        public WrongUserOrPasswordException(string customMsg)
            : base(customMsg)
        {
        }
    }

    public class AccountInactiveException : Exception
    {
        public AccountInactiveException()
            : base(CommonResource.LOGIN_ACCOUNT_INACTIVE)
        {
        }
    }

    public class LoginSupportContactRequiredException : Exception
    {
        public LoginSupportContactRequiredException()
            : base(CommonResource.LOGIN_APPLICATION_ERROR_2)
        {
        }
    }

    public class LoginException : Exception
    {
        public LoginException()
            : base(RenbeRia.Silverlight.Play.Common.CommonResource.LOGIN_ERROR)
        {
        }
    }
}
