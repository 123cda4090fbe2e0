using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using DSACommunicationServiceProxy;
using Hardcodet.Wpf.TaskbarNotification;
using Intel.DSA.CommonCore;
using Intel.DSA.CommonCore.Controllers.Computer;
using Intel.DSA.CommonCore.Controllers.Telemetry;
using Intel.DSA.CommonCore.Helpers;
using Intel.DSA.CommonCore.Interfaces;
using Intel.DSA.CommonCore.Models;
using Intel.DSA.CommonCore.Models.Telemetry;
using DSATray.Notifications;
using DSATray.TrayCommunicationService;
using DSATray.ViewModels;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.Win32;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;

namespace DSATray
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private const string APP_ID = "Intel.Dsa.Tray";
        private const int SCAN_CHECK_START_DELAY_MS = 100;
        private const int DEFAULT_SCAN_CHECK_INTERVAL_MS = 1000;
        private const string SCAN_CHECK_INTERVAL_SETTING = "ScanCheckIntervalMs";

        /// <summary>
        /// Used to control the behavior of the tray icon
        /// </summary>
        private TaskbarIcon _tb;

        /// <summary>
        /// How often to check for a new scan in ms
        /// </summary>
        private int _scanCheckInterval;

        /// <summary>
        /// Property to expose the culture setting
        /// </summary>
        public string CultureSetting { get => _cultureSetting; set => _cultureSetting = value; }

        /// <summary>
        /// Property to expose the users UI culture setting
        /// </summary>
        public string SystemCulture { get; private set; }

        /// <summary>
        /// Culture to use, is set based on selection and system culture
        /// </summary>
        private string _cultureSetting;

        /// <summary>
        /// Flag to indicate if a log message for a missing endpoint has already been recorded
        /// </summary>
        private bool _pollingFailedEndpointMissing;

        /// <summary>
        /// Flag to indicate if logging has been successfully initialized
        /// </summary>
        private bool _logInitialized;

        /// <summary>
        /// Host of WCF endpoint for the tray, allowing communication into tray
        /// </summary>
        private ServiceHost _trayCommunicationHost;

        /// <summary>
        /// Called on startup, inits the Application
        /// </summary>
        /// <param name="e">Startup event</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Base startup runs first so application resources exist before FindResource is called
            // on any branch below.
            base.OnStartup(e);

            // Hooked before anything else so failures during startup on the UI thread are also
            // logged; the handler checks _logInitialized because logging may not be set up yet.
            this.Dispatcher.UnhandledException += Dispatcher_UnhandledException;

            // Only one tray per process name may run; a second instance exits at once, and because
            // neither logging nor the pipe host is set up here, OnExit must cope with both being
            // absent.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            {
                Current.Shutdown();
            }
            else if (!Common.IsRequiredDotNetVersionInstalled())
            {
                //Alert user a reboot is needed to complete install. Tray needs to shutdown
                _tb = (TaskbarIcon)FindResource("MyNotifyIcon");
                // The icon is fetched only so the balloon has somewhere to appear; no polling or
                // pipe host is started in this branch, so the tray shows the reboot notice and
                // nothing else.
                NotifyUserRebootWin7();
            }
            else
            {
                // The version must be set before InitLogging, which writes it to the log, and
                // before telemetry, which is built with the string form.
                Common.DsaVersion = Assembly.GetExecutingAssembly().GetName().Version;
                Common.DsaVersionString = Common.DsaVersion.ToString();

                // Created and discarded; the constructor is relied on for its side effects before
                // any setting is read below.
                new SettingsReadController();
                Global.Telemetry = new TelemetryController(new DcaTelemetry(), Common.DsaVersionString);
                //start app
                InitApplication();
                InitTrayWcfHost();
            }
        }

        /// <summary>
        /// Called on exit of the application
        /// </summary>
        /// <param name="e"></param>
        protected override void OnExit(ExitEventArgs e)
        {
            // The pipe host is null when this is a second instance, when the reboot branch ran, or
            // when opening it failed.
            if (_trayCommunicationHost != null)
            {
                try
                {
                    // Close on a faulted host throws, so a faulted host is left for the Abort
                    // below.
                    if (_trayCommunicationHost.State != CommunicationState.Faulted)
                    {
                        _trayCommunicationHost.Close();
                    }
                }
                catch (Exception ex)
                {
                    // A Close that throws or times out must not stop the icon and logger clean-up
                    // below.
                    if (Global.Logging.IsActive)
                    {
                        Global.Logging.TraceError("Failed to close tray communication host", ex, GetType(), MethodBase.GetCurrentMethod().Name);
                    }
                }
                finally
                {
                    // Runs even if Close threw, so a host that is still not Closed is torn down
                    // with Abort rather than left open.
                    if (_trayCommunicationHost.State != CommunicationState.Closed)
                    {
                        _trayCommunicationHost.Abort();
                    }
                }
            }

            //dispose FIRST for performance
            try
            {
                // _tb is null when this instance shut down as a duplicate, because the icon
                // resource was never fetched.
                if (_tb != null)
                {
                    _tb.Dispose();
                }
                else if (Global.Logging.IsActive)
                {
                    Global.Logging.TraceWarning("Taskbar icon object not set", GetType(), MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception ex)
            {
                // Logging may be inactive on the early shutdown paths, so every trace here is
                // guarded by IsActive.
                if (Global.Logging.IsActive)
                {
                    Global.Logging.TraceError("Failed to dispose taskbar icon", ex, GetType(), MethodBase.GetCurrentMethod().Name);
                }
            }

            if (Global.Logging.IsActive)
            {
                Global.Logging.TraceInformation(string.Format("Exiting with exit code {0}", e.ApplicationExitCode), GetType(), MethodBase.GetCurrentMethod().Name);
            }
            // The logger is disposed and nulled last so every trace above can still write; later
            // code must check for null.
            Global.Logging?.Dispose();
            Global.Logging = null;

            base.OnExit(e);
        }

        /// <summary>
        /// Init the tray application ID and other items that are controlled from here
        /// </summary>
        private void InitApplication()
        {
            //setup Logging
            InitLogging();
            //systrem culture control
            SetCulture();

            // The toast activator registration only applies on Windows 10; older systems use the
            // balloon fallback in NotifyUser.
            if (Common.IsWin10)
            {
                // Configure the toast notification manager:
                // Register a notification activator -- when user clicks a toast, we will need to start a new process for them and navigate to the updates tab
                DesktopNotificationManagerCompat.RegisterAumidAndComServer<DsaNotificationActivator>(APP_ID);
                // Activator registration comes after the AUMID and COM server are registered under
                // the same APP_ID.
                DesktopNotificationManagerCompat.RegisterActivator<DsaNotificationActivator>();

                Global.Logging.TraceInformation("Registered notification handlers", GetType(), MethodBase.GetCurrentMethod().Name);
            }

            //init the tb icon for other functions
            _tb = (TaskbarIcon)FindResource("MyNotifyIcon");

            // A missing or non-numeric setting falls back to 1000 ms. A parsed value of zero or
            // less is kept as it is and passed straight to Task.Delay.
            if (!Int32.TryParse(ConfigurationManager.AppSettings[SCAN_CHECK_INTERVAL_SETTING], out _scanCheckInterval))
            {
                _scanCheckInterval = DEFAULT_SCAN_CHECK_INTERVAL_MS;
            }

            //The remainder of the startup work is done asynchronously so we immediately return here
            Task.Run(async () =>
            {
                // Polling starts 100 ms after startup on a thread-pool thread, so OnStartup
                // returns and the UI thread is never blocked by the service call.
                await Task.Delay(SCAN_CHECK_START_DELAY_MS);
                CheckForNewScan();
            });
        }

        /// <summary>
        /// Init logging and store the log file location
        /// </summary>
        private void InitLogging()
        {
            //get log directory from settings reader
            string logDirectory = new SettingsReadController().GetDsaLogDirectory();

            // Initialize may throw; _logInitialized is set only after it returns, so the
            // unhandled-exception handler never traces through a logger that failed to start.
            Global.Logging.Initialize(logDirectory, "Tray.log", false, true);
            _logInitialized = true;

            Global.Logging.TraceInformation("Started version " + Common.DsaVersionString, GetType(), MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Sets the language for DHA taskbar
        /// </summary>
        private void SetCulture()
        {
            //get the system culture
            SystemCulture = CultureInfo.CurrentUICulture.Name;

            // Any failure while reading the preference falls back to en-US rather than stopping
            // startup.
            try
            {
                //get setting from settings file using settingsreader
                LanguageSetting culturePreference = new SettingsReadController().GetLanguageSetting();

                //get correct culture from user setting
                _cultureSetting = Global.Localization.GetCultureFromLanguageSetting(culturePreference, CultureInfo.CurrentUICulture.Name);
            }
            catch (Exception e)
            {
                // This fallback also applies when the preference cannot be read at all, not only
                // when the language is unsupported.
                _cultureSetting = "en-US";
                Global.Logging.TraceError("Failed to get user's language setting. Falling back to English", e, GetType(), MethodBase.GetCurrentMethod().Name);
            }

            //attempt to set the culture or show error
            try
            {
                //create new culture info for the language we want to use
                WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = CultureInfo.GetCultureInfo(_cultureSetting);
                //use the new culture colde for UI elements like date and time
                FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                    new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture.IetfLanguageTag)));
                //use new culture code for setting all UI culture
                System.Threading.Thread.CurrentThread.CurrentUICulture = WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture;
            }
            catch (Exception e)
            {
                Global.Logging.TraceError("Setting language failed for " + _cultureSetting, e, GetType(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        ///     Init WCF endpoints so that other applciations (DSA UI) can communicate with tray
        /// </summary>
        private void InitTrayWcfHost()
        {
            // A failure here is logged and otherwise ignored; the tray keeps running without the
            // incoming pipe, and OnExit copes with a null or faulted host.
            try
            {
                _trayCommunicationHost = new ServiceHost(typeof(TrayCommunicationService.Tray));
                _trayCommunicationHost.AddServiceEndpoint(typeof (ITray), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), "net.pipe://localhost/dsatray/tray");
                _trayCommunicationHost.Open();

                Global.Logging.TraceInformation("Tray communication WCF service started", GetType(), MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception e)
            {
                Global.Logging.TraceError("Failed to start tray communication WCF service", e, GetType(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        ///     Get the tray tool tip text based on the number of updates
        /// </summary>
        /// <param name="updatesAvailable"></param>
        /// <returns></returns>
        private string GetToolTipText(Int32 updatesAvailable)
        {
            // The tooltip holds a title line and a status line, for example "title\n3 updates"
            // when updatesAvailable is 3.
            StringBuilder toolTipTextBuilder = new StringBuilder();

            //Add title - add application product name from assembly info
            toolTipTextBuilder.Append(DSATray.Resources.Resources.ToolTipTextTitle + Environment.NewLine);

            //Add update status
            if (updatesAvailable == 0)
            {
                toolTipTextBuilder.Append(DSATray.Resources.Resources.ToolTipTextUpToDate);
            }
            else if (updatesAvailable == 1)
            {
                toolTipTextBuilder.Append(DSATray.Resources.Resources.ToolTipText1Update);
            }
            else
            {
                toolTipTextBuilder.Append(string.Format(DSATray.Resources.Resources.ToolTipTextUpdates, updatesAvailable));
            }

            return toolTipTextBuilder.ToString();
        }

        /// <summary>
        ///    Polls for any new scan from DSA service via WCF on a timer
        /// </summary>
        private void CheckForNewScan()
        {
            // Every exit from this method schedules the next poll, so polling goes on until the
            // process ends; each pass uses a new client.
            AutoDetectDetails lastCheckDetails;

            try
            {
                using (DsaClient client = new DsaClient())
                {
                    lastCheckDetails = client.GetLastScanDetails();
                }
            }
            catch (Exception e)
            {
                // A missing endpoint, such as when the service is not running, is logged and sent
                // to telemetry only once per outage; the flag is cleared after the next successful
                // call.
                if (!_pollingFailedEndpointMissing && e is EndpointNotFoundException)
                {
                    //Only log this exception once
                    _pollingFailedEndpointMissing = true;
                    Global.Logging.TraceWarning("Failed to get last scan details because service endpoint not available", GetType(), MethodBase.GetCurrentMethod().Name);
                    Global.Telemetry.RecordException(new ServiceEndpointUnavailableException(), GetType(), MethodBase.GetCurrentMethod().Name);
                }
                else if (!(e is EndpointNotFoundException))
                {
                    // Any other failure is logged on every poll, so a persistent error repeats
                    // once per interval.
                    Global.Logging.TraceError("Failed to get last scan details", e, GetType(), MethodBase.GetCurrentMethod().Name);
                }
                //wait and then check again

                Task.Run(async () =>
                {
                    await Task.Delay(_scanCheckInterval);
                    CheckForNewScan();
                });

                return;
            }

            //This method is running on a background thread - any non-ui thread actions need to be on the ui dispatcher thread
            // Anything that fails after the service call is logged here so the reschedule below
            // still runs and polling goes on.
            try
            {
                _pollingFailedEndpointMissing = false;

                // A negative count is treated as having no scan result: the tooltip is cleared and the
                // icon falls back to NoState.
                if (lastCheckDetails.AvailableUpdates >= 0)
                {
                    // The tooltip and icon are bound to UI objects, so they must be set on the
                    // dispatcher thread; Invoke blocks this poll thread until that is done.
                    this.Dispatcher.Invoke(() =>
                                           {
                                               _tb.ToolTipText = GetToolTipText(lastCheckDetails.AvailableUpdates);

                                               if (lastCheckDetails.AvailableUpdates > 0)
                                               {
                                                   // State changes are logged only when the state
                                                   // actually moves, so a poll every second does not
                                                   // fill the log.
                                                   if (((NotifyIconViewModel)_tb.DataContext).TrayIconState !=
                                                       TrayState.UpdatesAvailable)
                                                   {
                                                       Global.Logging.TraceInformation("Setting icon to updates available", GetType(), MethodBase.GetCurrentMethod().Name);
                                                   }

                                                   ((NotifyIconViewModel)_tb.DataContext).TrayIconState = TrayState.UpdatesAvailable;
                                               }
                                               else
                                               {
                                                   if (((NotifyIconViewModel)_tb.DataContext).TrayIconState != TrayState.UpToDate)
                                                   {
                                                       Global.Logging.TraceInformation("Setting icon to up to date", GetType(), MethodBase.GetCurrentMethod().Name);
                                                   }

                                                   ((NotifyIconViewModel)_tb.DataContext).TrayIconState = TrayState.UpToDate;
                                               }
                                           });
                    // A missing or unparsable value counts as never notified, so the first time
                    // updates are seen the user is notified at once.
                    if (Int64.TryParse(Global.Registry.GetStringValue(RegistryHive.CurrentUser, "Software\\Intel\\Driver and Support Assistant", "lastNotified"), out var lastNotifiedTicks) == false)
                    {
                        lastNotifiedTicks = DateTime.MinValue.Ticks;
                    }

                    NotificationFrequencyEnum frequency = new SettingsReadController().GetNotificationFrequency();
                    // The earliest time the next notification is allowed; for example, a notification
                    // sent at tick T with Daily selected allows the next one after T +
                    // 864,000,000,000.
                    long lastAllowedTicks = lastNotifiedTicks;
                    bool alwaysNotify = false;
                    bool checkUpdateList = false;
                    // Any frequency value not listed adds nothing, so lastAllowedTicks equals
                    // lastNotifiedTicks and a notification is allowed on any poll after the last one.
                    switch (frequency)
                    {
                        // Always only sets a flag: the block below is skipped entirely and this branch
                        // never sends a notification itself.
                        case NotificationFrequencyEnum.Always:
                            //Skip all these checks
                            alwaysNotify = true;
                            break;
                        // NewUpdatesOnly notifies once a day like Daily, and between those times it
                        // still notifies when an update id appears that was not in the previous list.
                        case NotificationFrequencyEnum.NewUpdatesOnly:
                            // Once per day = 864,000,000,000 ticks
                            lastAllowedTicks += TimeSpan.TicksPerDay;

                            // Check list of updates
                            checkUpdateList = true;
                            break;
                        case NotificationFrequencyEnum.Daily:
                            // Once per day = 864,000,000,000 ticks
                            lastAllowedTicks += TimeSpan.TicksPerDay;
                            break;
                        case NotificationFrequencyEnum.Weekly:
                            //Once per week = 6,048,000,000,000 ticks
                            lastAllowedTicks += TimeSpan.TicksPerDay * 7;

                            break;
                    }

                    if (alwaysNotify == false)
                    {

                        //Update Notifications are only sent if there are updates available
                        if (lastCheckDetails.AvailableUpdates > 0)
                        {
                            //If there are updates available, then we need to notify the user if
                            //1) They are not supposed to be notified more (frequency checks)
                            //2) They haven't been notified recently (ok, this is true by the previous rule, but still verify)
                            //3) If we haven't notified them in this time period
                            if (DateTime.UtcNow.Ticks > lastAllowedTicks)
                            {
                                Global.Logging.TraceInformation(string.Format("lastCheckDetails.AvailableUpdates: {0}", lastCheckDetails.AvailableUpdates), GetType(), MethodBase.GetCurrentMethod().Name);
                                string lastNotifiedTicksString = lastNotifiedTicks == DateTime.MinValue.Ticks ? "never" : string.Format("{0} (UTC)", new DateTime(lastNotifiedTicks, DateTimeKind.Utc));
                                Global.Logging.TraceInformation(string.Format("lastNotifiedTicks: {0} ({1})", lastNotifiedTicks, lastNotifiedTicksString), GetType(), MethodBase.GetCurrentMethod().Name);

                                NotifyUser(lastCheckDetails.AvailableUpdates);
                                // The time and the id list are saved only after NotifyUser returns; if
                                // it throws, nothing is saved, and the user is asked again on a later
                                // poll.
                                Global.Registry.SetStringValue(RegistryHive.CurrentUser, "Software\\Intel\\Driver and Support Assistant", "lastNotified", DateTime.UtcNow.Ticks.ToString());
                                Global.Registry.SetStringValue(RegistryHive.CurrentUser, "Software\\Intel\\Driver and Support Assistant", "updateIds", lastCheckDetails.UpdateIds);
                            }
                            else if (checkUpdateList)
                            {
                                //User has chosen to only be notified if new updates become available
                                string previousUpdateIds = Global.Registry.GetStringValue(RegistryHive.CurrentUser, "Software\\Intel\\Driver and Support Assistant", "updateIds");
                                bool hasNew = true;
                                // With no saved list, every current update counts as new.
                                if (!string.IsNullOrEmpty(previousUpdateIds))
                                {
                                    // The ids form a ';'-separated list with an optional trailing ';'.
                                    // Comparison is exact and case-sensitive; for example, "a;b;"
                                    // against a saved "a;" finds b as new.
                                    string[] checkList = lastCheckDetails.UpdateIds.TrimEnd(';').Split(';');
                                    string[] baseList = previousUpdateIds.TrimEnd(';').Split(';');

                                    foreach (string checkId in checkList)
                                    {
                                        // Set again for each id, and the loop stops at the first id
                                        // that has no match, so hasNew is true only if some current id
                                        // is missing from the saved list.
                                        hasNew = true;
                                        foreach (string baseId in baseList)
                                        {
                                            if (checkId == baseId)
                                            {
                                                hasNew = false;
                                            }
                                        }

                                        if (hasNew)
                                        {
                                            break;
                                        }
                                    }
                                }

                                if (hasNew)
                                {
                                    Global.Logging.TraceInformation(string.Format("lastCheckDetails.AvailableUpdates: {0}", lastCheckDetails.AvailableUpdates), GetType(), MethodBase.GetCurrentMethod().Name);
                                    string lastNotifiedTicksString = lastNotifiedTicks == DateTime.MinValue.Ticks ? "never" : string.Format("{0} (UTC)", new DateTime(lastNotifiedTicks, DateTimeKind.Utc));
                                    Global.Logging.TraceInformation(string.Format("lastNotifiedTicks: {0} ({1})", lastNotifiedTicks, lastNotifiedTicksString), GetType(), MethodBase.GetCurrentMethod().Name);

                                    NotifyUser(lastCheckDetails.AvailableUpdates);
                                    Global.Registry.SetStringValue(RegistryHive.CurrentUser, "Software\\Intel\\Driver and Support Assistant", "lastNotified", DateTime.UtcNow.Ticks.ToString());
                                    Global.Registry.SetStringValue(RegistryHive.CurrentUser, "Software\\Intel\\Driver and Support Assistant", "updateIds", lastCheckDetails.UpdateIds);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Runs when the service reports a negative count: the tooltip is cleared and the
                    // icon goes back to the default state.
                    this.Dispatcher.Invoke(() =>
                                           {
                                               _tb.ToolTipText = null;

                                               if (((NotifyIconViewModel)_tb.DataContext).TrayIconState != TrayState.NoState)
                                               {
                                                   Global.Logging.TraceInformation("Setting icon to no state", GetType(), MethodBase.GetCurrentMethod().Name);
                                               }

                                               ((NotifyIconViewModel) _tb.DataContext).TrayIconState = TrayState.NoState;
                                           });
                }
            }
            catch (Exception e)
            {
                Global.Logging.TraceError("Failed to process last scan details", e, GetType(), MethodBase.GetCurrentMethod().Name);
            }

            //Do again later: create task that waits N ms and then task.run(checkfornewscan()
            Task.Run(async () =>
                     {
                         // This task is never awaited and no token can cancel it; it keeps
                         // rescheduling until the process exits.
                         await Task.Delay(_scanCheckInterval);
                         CheckForNewScan();
                     });
        }

        /// <summary>
        /// Notifies the user on an OS dependant notification system
        /// </summary>
        /// <param name="updatesAvailable"></param>
        private void NotifyUser(int updatesAvailable)
        {
            // Windows 10 uses toasts, whose activator was registered at startup; everything else
            // gets a balloon on the tray icon.
            if (Common.IsWin10)
            {
                NotifyUserWin10(updatesAvailable);
            }
            else
            {
                NotifyUserWin7(updatesAvailable);
            }

            Global.Logging.TraceInformation(string.Format("Notified user: {0} updates", updatesAvailable), GetType(), MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Notifies user using the win10 notification service
        /// </summary>
        /// <param name="updatesAvailable"></param>
        private void NotifyUserWin10(int updatesAvailable)
        {
            // Construct a toast content using https://github.com/Microsoft/UWPCommunityToolkit/edit/master/Microsoft.Toolkit.Uwp.Notifications/ToastContent.cs
            // This provides strongly-typed helpers so you don't need to remember XML formatting
            var toastContent = new ToastContent()
            {
                Visual = new ToastVisual()
                {
                    BindingGeneric = new ToastBindingGeneric()
                    {
                        Children =
                        {
                            new AdaptiveText()
                            {
                                Text = DSATray.Resources.Resources.NotificationTitle
                            },
                            new AdaptiveText()
                            {
                                Text = GetNotificationContent(updatesAvailable)
                            }
                        }
                    }
                },
                Actions = new ToastActionsCustom()
                {
                    Buttons =
                    {
                        new ToastButton(DSATray.Resources.Resources.NotificationButtonText, "scan")
                    }
                }
            };

            // The toolkit content is turned into XML and loaded into a Windows.Data.Xml.Dom
            // document, because that is what ToastNotification takes.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(toastContent.GetContent());
            var toast = new ToastNotification(doc);

            // The notifier comes from the compat manager so the toast is sent under the APP_ID
            // registered at startup.
            DesktopNotificationManagerCompat.CreateToastNotifier().Show(toast);
        }

        /// <summary>
        /// Notifies the user using the win7 fallback
        /// </summary>
        /// <param name="updatesAvailable"></param>
        private void NotifyUserWin7(int updatesAvailable)
        {
            // The icon may be null; the balloon is then skipped without an error.
            _tb?.ShowBalloonTip(DSATray.Resources.Resources.NotificationTitle, GetNotificationContent(updatesAvailable), BalloonIcon.Info);
        }

        /// <summary>
        /// Notifies user on win7 that they must reboot to finish installation.
        /// Alert won't display on Win10 due to the check in OnStartup
        /// </summary>
        private void NotifyUserRebootWin7()
        {
            _tb?.ShowBalloonTip(DSATray.Resources.Resources.NotificationRebootTitle, DSATray.Resources.Resources.NotificationRebootBody, BalloonIcon.Info);
        }

        /// <summary>
        /// Gets the notification content body for a certain amount of updates
        /// </summary>
        /// <param name="updatesAvailable"></param>
        /// <returns></returns>
        private string GetNotificationContent(int updatesAvailable)
        {
            string body;
            // Zero and two or more both use the plural format; callers only pass counts above
            // zero.
            if (updatesAvailable == 1)
            {
                body = DSATray.Resources.Resources.NotificationBodyUpdate;
            }
            else
            {
                body = string.Format(DSATray.Resources.Resources.NotificationBodyUpdates, updatesAvailable);
            }

            return body;
        }

        /// <summary>
        /// Captures unhandled exceptions in the UI thread
        /// </summary>
        private void Dispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            //we must not throw from this function or the app will crash
            try
            {
                // The logger may not be initialized when an exception happens early in startup, so
                // it is used only after InitLogging has finished.
                if (_logInitialized)
                {
                    Global.Logging.TraceError("Unhandled exception", e.Exception, GetType(), MethodBase.GetCurrentMethod().Name);
                }
                // Telemetry may be null before it is created; any failure ends up in the empty
                // catch so this handler never throws.
                Global.Telemetry.RecordException(e.Exception, this.GetType(), MethodBase.GetCurrentMethod().Name);
            }
            catch
            {
                //Unable to capture the exception - nothing else we can do
            }
        }

        /// <summary>
        ///     Function to update the tray menu, typically to show or hide the old updates item
        /// </summary>
        public void UpdateContextMenu()
        {
            // A new view model makes the ContextMenu binding read the menu again; the icon state
            // resets to the enum default until the next poll sets it.
            _tb.DataContext = new NotifyIconViewModel();
        }
    }

    /// <summary>
    /// This converter converts Radio Enums to bool and back
    /// </summary>
    public class RadioBoolToIntConverter : IValueConverter
    {
        /// <summary>
        /// Input is an enum value, result will be converted to bool
        /// </summary>
        /// <param name="value">Enum value (as a type object)</param>
        /// <param name="targetType">The output bool type</param>
        /// <param name="parameter">This is the name of the enum value to check</param>
        /// <param name="culture">Requeseted precedance of providing info</param>
        /// <returns>bool indicating if successful</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return false;

            // The bound value must be an enum or an int; a value of any other type throws
            // InvalidCastException.
            int enumValue = (int) value;

            // The parameter holds the numeric value as text, such as "2"; text that is not a
            // number throws FormatException.
            return parameter!= null && enumValue == int.Parse(parameter.ToString());
        }

        /// <summary>
        /// Input is a bool, result will be converted to an Enum
        /// </summary>
        /// <param name="value">bool value</param>
        /// <param name="targetType">The output enum type</param>
        /// <param name="parameter">The enum type to check</param>
        /// <param name="culture">Requeseted precedance of providing info</param>
        /// <returns>Enum value of the matching parameter if true, else Binding.DoNothing</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unchecking a radio button leaves the source unchanged; only the button that becomes
            // checked writes its value back.
            if ( value == null || !value.Equals(true) )
                return System.Windows.Data.Binding.DoNothing;

            // The parameter is returned as it is, usually a string, and WPF converts it to the
            // target type.
            return parameter;
        }
    }

    /// <summary>
    /// Public converter class to convert from TrayState to an icon path
    /// </summary>
    public class IconConverter : IValueConverter
    {
        /// <summary>
        /// Converts TrayState to a string of an image path
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A null value or one of the wrong type throws here and falls through to the
                // default icon in the catch.
                TrayState state = (TrayState) value;

                switch (state)
                {
                    case TrayState.CriticalUpdatesAvailable:
                        return "/Icons/dsa-fullweb-icon-critical.ico";
                    case TrayState.UpdatesAvailable:
                        return "/Icons/dsa-fullweb-icon-updates-available.ico";
                    case TrayState.Downloading:
                        return "/Icons/dsa-fullweb-icon-downloading.ico";
                    case TrayState.Installing:
                        return "/Icons/dsa-fullweb-icon-installing.ico";
                    case TrayState.UpToDate:
                        return "/Icons/dsa-fullweb-icon-up-to-date.ico";
                    case TrayState.RestartRequired:
                        return "/Icons/dsa-fullweb-icon-restart-required.ico";
                    case TrayState.NoState:
                        return "/Icons/dsa-fullweb-icon.ico";
                    default:
                        return "/Icons/dsa-fullweb-icon.ico";
                }
            }
            catch
            {
                return "/Icons/dsa-fullweb-icon.ico";
            }
        }

        /// <summary>
        /// Converts the string bask to a TrayState back - currently we don't use this so we throw if used
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only used one way; a two-way binding on this converter would throw.
            throw new NotSupportedException();
        }
    }
}
