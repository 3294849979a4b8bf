namespace RenbeRia.Silverlight.Play.Common
{
    using System;
    using System.Reflection;

    /// <summary>
    /// AppVer holds Nextplay assembly version information.
    /// </summary>
    public static class AppVer
    {
        private static string _appVer = Assembly.GetExecutingAssembly().FullName;

        /// <summary>
        /// Determines the current Version of the Nextplay assembly.
        /// </summary>
        public static string Version
        {
            get
            {
                var val = _appVer.Split(',')[1];
                return val.Split('=')[1];
            }
        }
    }
}
