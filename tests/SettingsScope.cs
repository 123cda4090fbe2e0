/*
 * Constructor snapshots every value under the settings key in the current user's registry, then
 * deletes them; Dispose deletes whatever is there again and writes the snapshot back. CreateSubKey
 * opens the key, creating it if absent, so neither step fails on a missing key.
 */
using System;
using System.Linq;
using Intel.DSA.CommonCore.Controllers.Computer;
using Microsoft.Win32;

namespace DSATray.Tests
{
    /// <summary>
    /// Clears the shared settings for a test and puts back the values that were there before.
    /// </summary>
    public sealed class SettingsScope : IDisposable
    {
        private readonly Tuple<string, object>[] _saved;

        public SettingsScope()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(SettingsReadController.SettingsKey))
            {
                // ToArray reads the values now, while the key is open; a lazy Select would only
                // run after Clear had deleted them.
                _saved = key.GetValueNames().Select(name => Tuple.Create(name, key.GetValue(name))).ToArray();
                Clear(key);
            }
        }

        public void Dispose()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(SettingsReadController.SettingsKey))
            {
                // Clearing first removes names a test added that the snapshot does not hold.
                Clear(key);
                foreach (Tuple<string, object> value in _saved)
                {
                    key.SetValue(value.Item1, value.Item2);
                }
            }
        }

        private static void Clear(RegistryKey key)
        {
            foreach (string name in key.GetValueNames())
            {
                key.DeleteValue(name);
            }
        }
    }
}
