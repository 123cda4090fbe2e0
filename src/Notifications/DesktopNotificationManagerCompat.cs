/*
 * Registers the tray with Windows as the handler of its toast notifications, and gives the
 * notifier that shows toasts under the tray's app user model id (AUMID).
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using Intel.DSA.CommonCore;
using Microsoft.Win32;
using Windows.UI.Notifications;

namespace DSATray.Notifications
{
    public static class DesktopNotificationManagerCompat
    {
        private static string _aumid;

        /// <summary>
        /// Records the AUMID, and registers T's class id as a local COM server that starts this
        /// program, so that a toast clicked while the tray is not running starts it.
        /// </summary>
        public static void RegisterAumidAndComServer<T>(string aumid) where T : NotificationActivator
        {
            _aumid = aumid;
            Global.Registry.SetStringValue(RegistryHive.CurrentUser, "Software\\Classes\\CLSID\\{" + typeof(T).GUID + "}\\LocalServer32", string.Empty, Process.GetCurrentProcess().MainModule.FileName);
        }

        /// <summary>
        /// Registers T with COM, so that Windows hands the clicks on toasts to this process.
        /// </summary>
        public static void RegisterActivator<T>() where T : NotificationActivator
        {
            new RegistrationServices().RegisterTypeForComClients(typeof(T), RegistrationClassContext.LocalServer, RegistrationConnectionType.MultipleUse);
        }

        public static ToastNotifier CreateToastNotifier()
        {
            return ToastNotificationManager.CreateToastNotifier(_aumid);
        }
    }
}
