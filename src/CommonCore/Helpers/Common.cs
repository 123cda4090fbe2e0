using System;
using Microsoft.Win32;

namespace Intel.DSA.CommonCore.Helpers
{
    /// <summary>
    /// Facts about this build and this computer, and the web addresses for the user's region.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// The release number of .NET Framework 4.8, the lowest the program runs on.
        /// </summary>
        private const int REQUIRED_DOTNET_RELEASE = 528040;

        public static Version DsaVersion { get; set; }

        public static string DsaVersionString { get; set; }

        public static bool IsWin10 => Global.Registry.GetStringValue(RegistryHive.LocalMachine, "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "CurrentMajorVersionNumber") == "10";

        /// <summary>
        /// Reads the installed .NET Framework 4 release number; a missing one counts as too old.
        /// </summary>
        public static bool IsRequiredDotNetVersionInstalled()
        {
            return int.TryParse(Global.Registry.GetStringValue(RegistryHive.LocalMachine, "SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full", "Release"), out int release)
                   && release >= REQUIRED_DOTNET_RELEASE;
        }

        /// <summary>
        /// A beta build is compiled with the BETA symbol.
        /// </summary>
        public static bool IsProdBuild()
        {
#if BETA
            return false;
#else
            return true;
#endif
        }

        public static bool GetDsaUrl(string culture, bool isProd, out string url)
        {
            return GetRegionalUrl(isProd ? "DsaUrl" : "DsaBetaUrl", culture, out url);
        }

        public static bool GetFaqUrl(string culture, out string url)
        {
            return GetRegionalUrl("FaqUrl", culture, out url);
        }

        public static bool GetSupportUrl(string culture, out string url)
        {
            return GetRegionalUrl("SupportUrl", culture, out url);
        }

        public static bool GetIcipUrl(string culture, out string url)
        {
            return GetRegionalUrl("IcipUrl", culture, out url);
        }

        /// <summary>
        /// Looks the address up in the regional table of CommonCore's resources, where each entry
        /// is named after the page and the culture, such as "FaqUrl_de-DE".
        /// </summary>
        private static bool GetRegionalUrl(string page, string culture, out string url)
        {
            url = Resources.Resources.ResourceManager.GetString(page + "_" + culture, System.Globalization.CultureInfo.InvariantCulture);
            return url != null;
        }
    }
}
