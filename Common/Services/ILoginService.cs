/*
 * Declares the login session: logon with a password or without arguments, logout, login state,
 * user hashes, equipment id, and per-package customer licence data.
 */
using RenbeRia.Silverlight.Play.Common.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using Microsoft.SilverlightMediaFramework.Core;

namespace RenbeRia.Silverlight.Play.Common.Services
{
    public interface ILoginService
    {
        LoginResponseEx loginResponse { get; }

        bool IsFirstLogin { get; }

        String GetEquipmentId();

        String GetLoginUserHash();

        List<String> GetLoginUserHashes();

        bool IsUserLogged();

        Task Logout();

        void SetUserDataFromDisc();

        Task LogonUserWithPassword(string login, string pass, bool saveAuth = false);

        Task LogonUser();

        /// <summary>
        /// NextPlayer reads CustomerData from the result through a null-conditional, so a null
        /// result gives it no custom data.
        /// </summary>
        CustomerDataForPackage GetAuthXMLForPackageCode(String package);

        List<CodeInfo> GetActiveCodesInfo();
    }
}
