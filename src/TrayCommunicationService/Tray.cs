/*
 * Carries out the commands a local service sends to the tray over the WCF contracts it implements:
 * show a folder picker, switch the display language, restart logging, and shut down. Folder-picker
 * and language work runs on the WPF dispatcher through Invoke, so the calling service thread waits
 * until the UI step has finished. Settings are read fresh through a new SettingsReadController on
 * each call. The folder result goes back to the service through a DsaClient proxy rather than as a
 * return value.
 */
using System;
using System.ServiceModel;
using System.Windows;
using DSATray.Resources;
using DSATray.TrayCommunicationService;
using Intel.DSA.CommonCore.Controllers.Computer;
using Intel.DSA.CommonCore.Helpers;
using WPFLocalizeExtension.Engine;
using Application = System.Windows.Application;
using DSACommunicationServiceProxy;
using Intel.DSA.CommonCore.Models;

namespace DSATray.TrayCommunicationService
{
    // Imported inside the namespace, so that Global.Localization is found before System.Windows.Localization.
    using static Intel.DSA.CommonCore.Global;

    public class Tray : ITray, ITrayControl, ISettingsSupport
    {
        /// <summary>
        /// Reports its outcome by calling OpenFolderDialogResult, not by returning it. When a
        /// selector form is already open, it returns at once and sends nothing back.
        /// </summary>
        public void OpenFolderDialog()
        {
            // Don't show if it already exists
            if (DirectorySelector.OpenForm != null)
            {
                return;
            }

            // Invoke runs the dialog on the UI thread and blocks the caller until the user closes
            // it.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    var settingsReader = new SettingsReadController();
                    var directorySelector = new DirectorySelector();
                    // The stored directory is passed in as the starting folder, and a null result
                    // is treated as the user cancelling.
                    var directory = directorySelector.GetDirectory(settingsReader.GetDsaDirectory());

                    using (var communicationController = new DSACommunicationServiceProxy.DsaClient())
                    {
                        if (directory != null)
                        {
                            communicationController.OpenFolderDialogResult(SelectFolderResult.FolderChanged, directory);
                        }
                        else
                        {
                            communicationController.OpenFolderDialogResult(SelectFolderResult.DialogCancelled, null);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Failures while reading settings, showing the dialog or sending the first
                    // result all end up here.
                    Logging.TraceError("Failed to open folder dialog", exception, GetType(), nameof(OpenFolderDialog));

                    // Notify the server that the folder selector was unsuccessful
                    try
                    {
                        // A new proxy is opened because the first one may be faulted or may never
                        // have been created. Any error is swallowed so nothing escapes the
                        // dispatcher callback.
                        using (var communicationController = new DSACommunicationServiceProxy.DsaClient())
                        {
                            communicationController.OpenFolderDialogResult(SelectFolderResult.DialogError, null);
                        }
                    }
                    catch
                    {
                        // Best effort.
                    }
                }
            }));
        }

        public void UpdateLanguage()
        {
            // This stays the culture when reading the language setting throws.
            var culture = "en-US";
            try
            {
                var languageSetting = new SettingsReadController().GetLanguageSetting();
                culture = Localization.GetCultureFromLanguageSetting(languageSetting, System.Globalization.CultureInfo.CurrentUICulture.Name);
            }
            catch (Exception exception)
            {
                Logging.TraceError("Failed to get user's language setting. Falling back to English", exception, GetType(), nameof(UpdateLanguage));
            }

            // The setting is read before dispatching, so a read failure only falls back to English
            // and the UI step still runs.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // Comparing with the stored CultureSetting lets repeated calls with an
                    // unchanged language skip the reset and the context-menu rebuild.
                    if (((App)Application.Current).CultureSetting != culture)
                    {
                        System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
                        // Setting LocalizeDictionary's culture switches the strings that are bound
                        // through WPFLocalizeExtension; UpdateContextMenu then rebuilds the menu.
                        LocalizeDictionary.Instance.Culture = System.Globalization.CultureInfo.GetCultureInfo(culture);
                        ((App)Application.Current).CultureSetting = culture;
                        ((App)Application.Current).UpdateContextMenu();
                    }
                }
                catch (Exception exception)
                {
                    Logging.TraceError($"Setting language failed for {culture}", exception, GetType(), nameof(UpdateLanguage));
                }
            }));
        }

        public void RestartLogging()
        {
            var settings = new SettingsReadController();
            var logPath = settings.GetDsaLogDirectory();
            // The log directory is read again here, so a changed log location takes effect on
            // restart, with output going to Tray.log.
            Logging.Initialize(logPath, "Tray.log", false, true);
        }

        public void Stop()
        {
            Application.Current.Shutdown();
        }
    }
}
