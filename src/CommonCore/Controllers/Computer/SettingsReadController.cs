using System;
using System.Collections.Generic;
using System.IO;
using Intel.DSA.CommonCore.Models;
using Microsoft.Win32;

namespace Intel.DSA.CommonCore.Controllers.Computer
{
    /// <summary>
    /// Reads the settings that the service and the tray share. They live as strings in the
    /// current user's registry key that also holds the tray's notification state.
    /// </summary>
    public class SettingsReadController
    {
        public const string SettingsKey = "Software\\Intel\\Driver and Support Assistant";
        public const string LogDirectoryName = "logDirectory";
        public const string DsaDirectoryName = "dsaDirectory";
        public const string LanguageName = "language";
        public const string NotificationFrequencyName = "notificationFrequency";

        private const NotificationFrequencyEnum DEFAULT_FREQUENCY = NotificationFrequencyEnum.NewUpdatesOnly;

        private static readonly string DataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Intel", "DSA");

        /// <summary>
        /// The value of each setting that is not stored; an empty language follows the system.
        /// </summary>
        private static readonly Dictionary<string, string> Defaults = new Dictionary<string, string>
        {
            { LogDirectoryName, Path.Combine(DataDirectory, "Logs") },
            { DsaDirectoryName, Path.Combine(DataDirectory, "Downloads") },
            { LanguageName, string.Empty },
            { NotificationFrequencyName, DEFAULT_FREQUENCY.ToString() }
        };

        /// <summary>
        /// Stores the default of each setting that is missing, so that every program that reads
        /// the settings finds them all.
        /// </summary>
        public SettingsReadController()
        {
            foreach (var setting in Defaults)
            {
                if (Global.Registry.GetStringValue(RegistryHive.CurrentUser, SettingsKey, setting.Key) == null)
                {
                    Global.Registry.SetStringValue(RegistryHive.CurrentUser, SettingsKey, setting.Key, setting.Value);
                }
            }
        }

        public string GetDsaLogDirectory()
        {
            return Read(LogDirectoryName);
        }

        public string GetDsaDirectory()
        {
            return Read(DsaDirectoryName);
        }

        public LanguageSetting GetLanguageSetting()
        {
            return new LanguageSetting { Culture = Read(LanguageName) };
        }

        /// <summary>
        /// A value that names no frequency gives the default.
        /// </summary>
        public NotificationFrequencyEnum GetNotificationFrequency()
        {
            return Enum.TryParse(Read(NotificationFrequencyName), true, out NotificationFrequencyEnum frequency) ? frequency : DEFAULT_FREQUENCY;
        }

        /// <summary>
        /// A missing or empty value gives the default.
        /// </summary>
        private static string Read(string name)
        {
            string value = Global.Registry.GetStringValue(RegistryHive.CurrentUser, SettingsKey, name);
            return string.IsNullOrEmpty(value) ? Defaults[name] : value;
        }
    }
}
