/*
 * Stand-in for the DSA service, a server that can't be had here. It hosts the service's contract
 * (IDsa) at the address that the tray's App.config names, answers the tray's polls from the
 * update ids it is given, prints the folder picker's outcome, and sends the tray's commands
 * (ITray) from typed lines:
 *   updates <ids>       the ';'-list of update ids that GetLastScanDetails reports from now on
 *   folder              OpenFolderDialog
 *   language <culture>  stores the language setting (empty: follow the system), then UpdateLanguage
 *   logging <folder>    stores the log folder setting, then RestartLogging
 *   stop                Stop
 * Start it with the first ';'-list of update ids (none: no updates), then start DSATray.exe.
 * Mono has no net.pipe transport, so it runs on Windows only.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using DSACommunicationServiceProxy;
using DSATray.TrayCommunicationService;
using Intel.DSA.CommonCore;
using Intel.DSA.CommonCore.Controllers.Computer;
using Intel.DSA.CommonCore.Models;
using Microsoft.Win32;

namespace DsaService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class DsaService : IDsa
    {
        public string UpdateIds { get; set; } = string.Empty;

        public AutoDetectDetails GetLastScanDetails()
        {
            string updateIds = UpdateIds;
            return new AutoDetectDetails
            {
                UpdateIds = updateIds,
                AvailableUpdates = updateIds.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Length
            };
        }

        public void OpenFolderDialogResult(SelectFolderResult result, string folder)
        {
            Console.WriteLine("Folder dialog: {0} {1}", result, folder);
        }
    }

    public static class Program
    {
        private const string TRAY_ADDRESS = "net.pipe://localhost/dsatray/tray";

        public static void Main(string[] args)
        {
            var service = new DsaService { UpdateIds = args.Length > 0 ? args[0] : string.Empty };
            var trayConfiguration = ConfigurationManager.OpenExeConfiguration(typeof(DsaClient).Assembly.Location);
            var address = ServiceModelSectionGroup.GetSectionGroup(trayConfiguration).Client.Endpoints[0].Address;
            var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);

            using (var host = new ServiceHost(service))
            using (var trayFactory = new ChannelFactory<ITray>(binding, TRAY_ADDRESS))
            {
                host.AddServiceEndpoint(typeof(IDsa), binding, address);
                host.Open();
                Console.WriteLine("Serving {0}", address);

                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string[] words = line.Trim().Split(new[] { ' ' }, 2);
                    string argument = words.Length > 1 ? words[1] : string.Empty;
                    ITray tray = trayFactory.CreateChannel();
                    try
                    {
                        switch (words[0])
                        {
                            case "updates":
                                service.UpdateIds = argument;
                                break;
                            case "folder":
                                tray.OpenFolderDialog();
                                break;
                            case "language":
                                StoreSetting(SettingsReadController.LanguageName, argument);
                                tray.UpdateLanguage();
                                break;
                            case "logging":
                                StoreSetting(SettingsReadController.LogDirectoryName, argument);
                                tray.RestartLogging();
                                break;
                            case "stop":
                                tray.Stop();
                                break;
                            default:
                                Console.WriteLine("Commands: updates <ids>, folder, language <culture>, logging <folder>, stop");
                                break;
                        }
                        ((IClientChannel)tray).Close();
                    }
                    catch (Exception exception)
                    {
                        ((IClientChannel)tray).Abort();
                        Console.WriteLine("The tray did not answer: {0}", exception.Message);
                    }
                }
            }
        }

        private static void StoreSetting(string name, string value)
        {
            Global.Registry.SetStringValue(RegistryHive.CurrentUser, SettingsReadController.SettingsKey, name, value);
        }
    }
}
