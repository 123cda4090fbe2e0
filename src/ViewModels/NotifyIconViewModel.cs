using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Intel.DSA.CommonCore.Helpers;
using Intel.DSA.CommonCore.Resources;

namespace DSATray.ViewModels
{
    // Imported inside the namespace, so that Global.Localization is found before System.Windows.Localization.
    using static Intel.DSA.CommonCore.Global;

    /// <summary>
    /// Bound as the tray icon's DataContext; App replaces the whole instance to refresh the menu
    /// and sets TrayIconState on the UI thread.
    /// </summary>
    public class NotifyIconViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the icon state value, allow us to visual DSA Tray's state
        /// </summary>
        private TrayState _trayIconState;

        /// <summary>
        /// Returns the correct context(left click) menu based on the local DSA configuration
        /// </summary>
        public ContextMenu ContextMenu
        {
            get
            {
                ContextMenu returnMenu;

                //check what type of menu we should with options for
                if (!Common.IsRequiredDotNetVersionInstalled())
                {
                    returnMenu = (ContextMenu)Application.Current.FindResource("NeedRebootSysTrayMenu");
                }
                else
                {
                    returnMenu = (ContextMenu)Application.Current.FindResource("PrimarySysTrayMenu");
                }

                // FindResource throws when a key is missing instead of returning null, so this
                // check does not catch a missing key.
                if (returnMenu == null)
                    return default(ContextMenu);

                //a resource was found, so the item names are properly localized, set them since WPF Localize extension is not working for this file 
                //Note: had issues with this file being the only file not getting correct localization
                foreach (MenuItem item in returnMenu.Items)
                {
                    //switch through items, options are below
                    switch (item.Name)
                    {
                        case "CheckForNewDrivers":
                            item.Header = Resources.Resources.CheckForNewDrivers;
                            break;
                        case "FrequentlyAskedQuestions":
                            item.Header = Resources.Resources.FrequentlyAskedQuestions;
                            break;
                        case "GetSupport":
                            item.Header = Resources.Resources.GetSupport;
                            break;
                        case "ProductImprovementOptIn":
                            item.Header = Resources.Resources.ProductImprovementOptIn;
                            break;
                        case "Exit":
                            item.Header = Resources.Resources.Exit;
                            break;
                        default:
                            //do nothing
                            break;
                    }
                }

                return returnMenu;
            }
        }

        /// <summary>
        /// Pulls DSA in the foreground
        /// </summary>
        public ICommand CheckForDriversCommand
        {
            get
            {
                // Each get returns a new command object; this works because the binding reads the
                // property only when the menu is built.
                return new RelayCommand(_ =>
                {
                    Process.Start(GetDsaUrl());
                });
            }
        }

        /// <summary>
        /// Loads the FAQ page associated with DSA
        /// </summary>
        public ICommand FrequentlyAskQuestionsCommand
        {
            get
            {
                return new RelayCommand(_ => { Process.Start(GetFaqUrl()); });
            }
        }

        /// <summary>
        /// Launches and end user support site
        /// </summary>
        public ICommand GetSupportCommand
        {
            get
            {
                return new RelayCommand(_ => { Process.Start(GetSupportUrl()); });
            }
        }

        /// <summary>
        /// Toggles the opt in for the Onsite ICIP feeture, DCA
        /// </summary>
        public ICommand DcaToggleOptInCommand
        {
            get
            {
                return new RelayCommand(_ =>
                                    {
                                        // Process.Start throws when the path or URL cannot be
                                        // opened; the error is logged and the menu click is
                                        // otherwise ignored.
                                        try
                                        {
                                            string command;
                                            //Launch DCA if it is available
                                            if (DcaHelper.IsDcaAvailable())
                                            {
                                                command = DcaHelper.DcaExecutablePath();
                                            }
                                            else
                                            {
                                                //launch legacy
                                                command = GetIcipUrl();
                                            }

                                            Process.Start(command);
                                        }
                                        catch (Exception e)
                                        {
                                            Logging.TraceError("Unable to run ICIP Command", e, GetType(), "DcaToggleOptInCommand");
                                        }
                                    });
            }
        }

        /// <summary>
        /// Exits DSA Tray
        /// </summary>
        public ICommand ExitCommand
        {
            get
            {
                return new RelayCommand(_ =>
                                    {
                                        Application.Current.Shutdown();
                                    });
            }
        }

        public TrayState TrayIconState
        {
            get { return _trayIconState; }
            set
            {
                _trayIconState = value;
                RaisePropertyChanged("TrayIconState");
            }
        }

        /// <summary>
        /// Gets URL for the DSA intel page
        /// </summary>
        /// <returns>Url as string</returns>
        private static string GetDsaUrl()
        {
            // A regional URL comes first, then the beta or production default depending on the
            // build type.
            if (Common.GetDsaUrl(Localization.GetCurrentCulture(), Common.IsProdBuild(), out string dsaUrl))
            {
                return dsaUrl;
            }
            else if (!Common.IsProdBuild())
            {
                return Intel.DSA.CommonCore.Resources.Resources.DsaBetaUrl;
            }
            else
            {
                return Intel.DSA.CommonCore.Resources.Resources.DsaUrl;
            }
        }

        /// <summary>
        /// Gets URL for the FAQ Page
        /// </summary>
        /// <returns>Url as string</returns>
        private static string GetFaqUrl()
        {
            if (Common.GetFaqUrl(Localization.GetCurrentCulture(), out string faqUrl))
            {
                return faqUrl;
            }
            else
            {
                return Resources.Resources.FAQUrl;
            }
        }

        /// <summary>
        /// Gets URL for the Customer Support site
        /// </summary>
        /// <returns>Url as string</returns>
        private static string GetSupportUrl()
        {
            if (Common.GetSupportUrl(Localization.GetCurrentCulture(), out string supportUrl))
            {
                return supportUrl;
            }
            else
            {
                return Resources.Resources.SupportUrl;
            }
        }

        /// <summary>
        /// Gets URL for the DCA Tool Setting
        /// </summary>
        /// <returns>Url as string</returns>
        private static string GetIcipUrl()
        {
            if (Common.GetIcipUrl(Localization.GetCurrentCulture(), out string dcaUrl))
            {
                //found regional dca url
                return dcaUrl;
            }
            return Resources.Resources.IcipLink;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Names are passed as literal strings, so renaming a property means changing the string
        /// passed here as well.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
