/*
 * xUnit tests of the shared core: how the shown culture is chosen, how settings get their defaults
 * in the registry and are read back, how regional addresses are looked up, how the log moves
 * between files, and what an exception event carries to the telemetry sink. The settings test
 * writes the current user's real registry key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Intel.DSA.CommonCore;
using Intel.DSA.CommonCore.Controllers.Computer;
using Intel.DSA.CommonCore.Controllers.Telemetry;
using Intel.DSA.CommonCore.Helpers;
using Intel.DSA.CommonCore.Interfaces;
using Intel.DSA.CommonCore.Models;
using Microsoft.Win32;
using Xunit;

namespace DSATray.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so tests of this collection never
    /// change the shared registry key at the same time.
    /// </summary>
    [Collection("Settings")]
    public class CommonCoreTests
    {
        [Fact]
        public void CultureIsTheChoiceOrTheSystemsAndEnglishWhereUnsupported()
        {
            var localization = new LocalizationHelper();

            // A stored choice wins over the system culture.
            Assert.Equal("de-DE", localization.GetCultureFromLanguageSetting(new LanguageSetting { Culture = "de-DE" }, "fr-FR"));
            // A new LanguageSetting has a null Culture, so UseSystemLanguage is true and the
            // system's fr-FR is returned.
            Assert.Equal("fr-FR", localization.GetCultureFromLanguageSetting(new LanguageSetting(), "fr-FR"));
            // An unsupported choice gives en-US, not the system culture.
            Assert.Equal("en-US", localization.GetCultureFromLanguageSetting(new LanguageSetting { Culture = "xx-XX" }, "fr-FR"));
            Assert.Equal("en-US", localization.GetCultureFromLanguageSetting(new LanguageSetting(), "tlh"));
        }

        [Fact]
        public void SettingsAreStoredWithTheirDefaultsAndReadBack()
        {
            using (new SettingsScope())
            {
                // The constructor stores the default of each missing value, which is what the
                // final assertion in this group checks for the download folder.
                var settings = new SettingsReadController();

                Assert.Equal("Logs", Path.GetFileName(settings.GetDsaLogDirectory()));
                // The stored default language is empty, which Read replaces with the empty
                // default, so the setting follows the system.
                Assert.True(settings.GetLanguageSetting().UseSystemLanguage);
                Assert.Equal(NotificationFrequencyEnum.NewUpdatesOnly, settings.GetNotificationFrequency());
                Assert.Equal(settings.GetDsaDirectory(), Global.Registry.GetStringValue(RegistryHive.CurrentUser, SettingsReadController.SettingsKey, SettingsReadController.DsaDirectoryName));

                Global.Registry.SetStringValue(RegistryHive.CurrentUser, SettingsReadController.SettingsKey, SettingsReadController.LanguageName, "ja-JP");
                Global.Registry.SetStringValue(RegistryHive.CurrentUser, SettingsReadController.SettingsKey, SettingsReadController.NotificationFrequencyName, "Weekly");
                Assert.Equal("ja-JP", settings.GetLanguageSetting().Culture);
                Assert.Equal(NotificationFrequencyEnum.Weekly, settings.GetNotificationFrequency());

                // "Hourly" names no member, so Enum.TryParse fails and the default NewUpdatesOnly
                // is returned.
                Global.Registry.SetStringValue(RegistryHive.CurrentUser, SettingsReadController.SettingsKey, SettingsReadController.NotificationFrequencyName, "Hourly");
                Assert.Equal(NotificationFrequencyEnum.NewUpdatesOnly, settings.GetNotificationFrequency());
            }
        }

        [Fact]
        public void RegionalAddressIsFoundOnlyWhereTheTableHasTheCulture()
        {
            // The lookup key is "SupportUrl_de-DE" in the resource table.
            Assert.True(Common.GetSupportUrl("de-DE", out string supportUrl));
            Assert.StartsWith("https://www.intel.de/", supportUrl);
            Assert.True(Common.GetDsaUrl("zh-CN", false, out string betaUrl));
            Assert.True(Common.GetDsaUrl("zh-CN", true, out string prodUrl));
            // Prod and beta read different entries, DsaUrl_zh-CN and DsaBetaUrl_zh-CN.
            Assert.NotEqual(prodUrl, betaUrl);

            // The test expects the table to have no FaqUrl_en-US entry, so the lookup returns
            // false with a null address.
            Assert.False(Common.GetFaqUrl("en-US", out string faqUrl));
            Assert.Null(faqUrl);
        }

        [Fact]
        public void SecondInitializeMovesTheLogAndDisposeEndsIt()
        {
            string first = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string second = Path.Combine(first, "moved");
            var log = new LoggingHelper();

            // With autoFlush true each line is on disk at once, so the files can be read back
            // before Dispose.
            log.Initialize(first, "Test.log", false, true);
            log.TraceInformation("first line", GetType(), "Test");
            // The second folder sits inside the first and is created here; the first file's writer
            // is disposed, so later lines go only to the second file.
            log.Initialize(second, "Test.log", false, true);
            log.TraceError("second line", new InvalidOperationException("broken"), GetType(), "Test");
            Assert.True(log.IsActive);
            log.Dispose();
            Assert.False(log.IsActive);

            string firstText = File.ReadAllText(Path.Combine(first, "Test.log"));
            string secondText = File.ReadAllText(Path.Combine(second, "Test.log"));
            Assert.Contains("INFO DSATray.Tests.CommonCoreTests.Test: first line", firstText);
            Assert.DoesNotContain("second line", firstText);
            Assert.Contains("ERROR DSATray.Tests.CommonCoreTests.Test: second line", secondText);
            // An exception is appended on the next line as its ToString, which starts with its
            // type name and message.
            Assert.Contains("System.InvalidOperationException: broken", secondText);

            // Reopening with overwrite false appends, so the earlier line survives.
            log.Initialize(first, "Test.log", false, true);
            log.Dispose();
            Assert.Contains("first line", File.ReadAllText(Path.Combine(first, "Test.log")));
            // Overwrite true opens with FileMode.Create, which empties the file.
            log.Initialize(first, "Test.log", true, true);
            log.Dispose();
            Assert.Equal(string.Empty, File.ReadAllText(Path.Combine(first, "Test.log")));
            // One recursive delete removes both folders, since the second lies inside the first.
            Directory.Delete(first, true);
        }

        [Fact]
        public void RecordedExceptionReachesTheSink()
        {
            var sink = new RecordingSink();

            new TelemetryController(sink, "1.2.3.4").RecordException(new TimeoutException("slow"), GetType(), "Poll");

            Assert.Equal("Exception", sink.EventName);
            Assert.Equal("1.2.3.4", sink.Properties["Version"]);
            Assert.Equal("System.TimeoutException", sink.Properties["ExceptionType"]);
            Assert.Equal("slow", sink.Properties["Message"]);
            Assert.Equal(GetType().FullName, sink.Properties["Type"]);
            Assert.Equal("Poll", sink.Properties["Method"]);
        }

        /// <summary>
        /// Keeps only the last event it receives, enough for one recorded exception.
        /// </summary>
        private class RecordingSink : ITelemetry
        {
            public string EventName;
            public IDictionary<string, string> Properties;

            public void RecordEvent(string eventName, IDictionary<string, string> properties)
            {
                EventName = eventName;
                Properties = properties;
            }
        }
    }
}
