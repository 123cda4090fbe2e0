using System;
using System.IO;

namespace Intel.DSA.CommonCore.Helpers
{
    /// <summary>
    /// Finds the data-collection agent program through which the user joins the product
    /// improvement program.
    /// </summary>
    public static class DcaHelper
    {
        public static string DcaExecutablePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Intel", "DCA", "DCA.exe");
        }

        public static bool IsDcaAvailable()
        {
            return File.Exists(DcaExecutablePath());
        }
    }
}
