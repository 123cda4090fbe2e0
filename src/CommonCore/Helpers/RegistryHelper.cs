using Microsoft.Win32;

namespace Intel.DSA.CommonCore.Helpers
{
    /// <summary>
    /// Reads and writes string values under a hive of the 64-bit registry view.
    /// </summary>
    public class RegistryHelper
    {
        /// <summary>
        /// Returns the value as text, or null when the key or the value is missing.
        /// </summary>
        public string GetStringValue(RegistryHive hive, string key, string name)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
            using (var subKey = baseKey.OpenSubKey(key))
            {
                return subKey?.GetValue(name)?.ToString();
            }
        }

        /// <summary>
        /// Writes the value, creating the key when it is missing.
        /// </summary>
        public void SetStringValue(RegistryHive hive, string key, string name, string value)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
            using (var subKey = baseKey.CreateSubKey(key))
            {
                subKey.SetValue(name, value ?? string.Empty, RegistryValueKind.String);
            }
        }
    }
}
