/*
 * Receives toast-notification activations from Windows through COM and opens the assistant's web
 * page. Windows calls Activate on the INotificationActivationCallback interface with the app user
 * model id, the argument string and an array of user-input key/value pairs. The base class wraps
 * that array in a read-only dictionary view and forwards everything to the abstract OnActivated.
 * DsaNotificationActivator, which COM creates by its class GUID, ignores those inputs and launches
 * the production or beta URL on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using DSATray.Resources;
using static Intel.DSA.CommonCore.Global;
using Intel.DSA.CommonCore.Helpers;

namespace DSATray.Notifications
{
    public abstract class NotificationActivator : NotificationActivator.INotificationActivationCallback
    {
        /// <summary>
        /// The GUID identifies the Windows callback interface, and because it is IUnknown-based,
        /// calls bind by method order. Changing the order or the signature breaks activation.
        /// </summary>
        [ComImport]
        [ComVisible(true)]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [Guid("53E31837-6600-4A81-9395-75CFFE746F94")]
        public interface INotificationActivationCallback
        {
            /// <summary>
            /// Strings marshal as wide-char pointers. The array length comes from the zero-based
            /// fourth parameter (SizeParamIndex = 3), so exactly dataCount entries are marshalled.
            /// </summary>
            void Activate(
                [In, MarshalAs(UnmanagedType.LPWStr)] string appUserModelId,
                [In, MarshalAs(UnmanagedType.LPWStr)] string invokedArgs,
                [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] NOTIFICATION_USER_INPUT_DATA[] data,
                [In, MarshalAs(UnmanagedType.U4)] uint dataCount);
        }

        /// <summary>
        /// Field order and LPWStr marshalling must match the native structure, which has two
        /// wide-string pointers.
        /// </summary>
        [Serializable]
        public struct NOTIFICATION_USER_INPUT_DATA
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Key;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Value;
        }

        /// <summary>
        /// dataCount is only used by the marshaller to size the array.
        /// </summary>
        public void Activate(string appUserModelId, string invokedArgs, NOTIFICATION_USER_INPUT_DATA[] data, uint dataCount)
        {
            OnActivated(invokedArgs, new NotificationUserInput(data), appUserModelId);
        }

        public abstract void OnActivated(string arguments, NotificationUserInput userInput, string appUserModelId);
    }

    public class NotificationUserInput : IReadOnlyDictionary<string, string>
    {
        /// <summary>
        /// Holds the marshalled array itself, so every lookup scans it rather than a hash table.
        /// </summary>
        NotificationActivator.NOTIFICATION_USER_INPUT_DATA[] _data;

        internal NotificationUserInput(NotificationActivator.NOTIFICATION_USER_INPUT_DATA[] data)
        {
            _data = data;
        }

        /// <summary>
        /// Linear search where the first match wins on duplicate keys. A missing key throws
        /// InvalidOperationException from First, not KeyNotFoundException.
        /// </summary>
        public string this[string key] => _data.First(i => i.Key == key).Value;

        public IEnumerable<string> Keys => _data.Select(i => i.Key);

        public IEnumerable<string> Values => _data.Select(i => i.Value);

        /// <summary>
        /// Counts raw entries, so duplicate keys are each counted.
        /// </summary>
        public int Count => _data.Length;

        public bool ContainsKey(string key)
        {
            return _data.Any(i => i.Key == key);
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _data.Select(i => new KeyValuePair<string, string>(i.Key, i.Value)).GetEnumerator();
        }

        /// <summary>
        /// Same linear scan as the indexer, but it sets null and returns false when the key is
        /// missing instead of throwing.
        /// </summary>
        public bool TryGetValue(string key, out string value)
        {
            foreach (var data in _data)
            {
                if (data.Key == key)
                {
                    value = data.Value;
                    return true;
                }
            }
            value = null;
            return false;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// ClassInterfaceType.None exposes only the implemented callback interface. The class GUID is
    /// the CLSID that COM uses to create this activator.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(NotificationActivator.INotificationActivationCallback))]
    [Guid("233525E0-5434-46EF-B464-FD7E45E2E145"), ComVisible(true)]
    public class DsaNotificationActivator : NotificationActivator
    {
        /// <summary>
        /// Every activation opens the page, whichever argument, input or app id arrives.
        /// </summary>
        public override void OnActivated(string arguments, NotificationUserInput userInput, string appUserModelId)
        {
            Logging.TraceInformation("Notification handler triggered", GetType(), nameof(OnActivated));

            // COM calls can arrive off the UI thread, so the launch is marshalled to the
            // dispatcher, and this call waits until OpenDsaPage returns.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(OpenDsaPage));

            void OpenDsaPage()
            {
                // Process.Start with a URL opens it through the shell in the default browser.
                // IsProdBuild picks between the production URL and the beta URL.
                Process.Start(Common.IsProdBuild() ? Intel.DSA.CommonCore.Resources.Resources.DsaUrl : Intel.DSA.CommonCore.Resources.Resources.DsaBetaUrl);
                Logging.TraceInformation("Started scan from notification", GetType(), nameof(OnActivated));
            }
        }
    }
}
