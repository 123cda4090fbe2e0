using System;
using System.Globalization;
using System.Linq;
using Intel.DSA.CommonCore.Models;

namespace Intel.DSA.CommonCore.Helpers
{
    /// <summary>
    /// Chooses the culture that the user interface shows.
    /// </summary>
    public class LocalizationHelper
    {
        private const string DEFAULT_CULTURE = "en-US";

        /// <summary>
        /// The cultures that the program has text for.
        /// </summary>
        private static readonly string[] SupportedCultures =
        {
            "en-US", "de-DE", "es-ES", "fr-FR", "it-IT", "ja-JP", "ko-KR", "pt-BR", "ru-RU", "zh-CN", "zh-TW"
        };

        public string GetCurrentCulture()
        {
            return CultureInfo.CurrentUICulture.Name;
        }

        /// <summary>
        /// Gives the chosen culture, or the system's where the setting follows the system; a
        /// culture that the program does not support gives en-US.
        /// </summary>
        public string GetCultureFromLanguageSetting(LanguageSetting setting, string systemCulture)
        {
            string culture = setting.UseSystemLanguage ? systemCulture : setting.Culture;
            return SupportedCultures.FirstOrDefault(supported => string.Equals(supported, culture, StringComparison.OrdinalIgnoreCase)) ?? DEFAULT_CULTURE;
        }
    }
}
