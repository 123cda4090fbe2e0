/*
 * Stand-in for WPFLocalizeExtension's LocalizeDictionary, which NuGet here does not serve: setting
 * Culture switches the current thread's culture and UI culture, so that the resource strings read
 * afterwards follow the new language.
 */
using System.Globalization;
using System.Threading;

namespace WPFLocalizeExtension.Engine
{
    public class LocalizeDictionary
    {
        public static LocalizeDictionary Instance { get; } = new LocalizeDictionary();

        public CultureInfo Culture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
            set
            {
                Thread.CurrentThread.CurrentCulture = value;
                Thread.CurrentThread.CurrentUICulture = value;
            }
        }
    }
}
