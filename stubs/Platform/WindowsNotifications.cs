/*
 * Stand-in for the Windows notification platform (Windows.Data.Xml.Dom and
 * Windows.UI.Notifications from the Windows SDK), which can't be had here: the notifier writes
 * the toast's XML to the console in place of the Windows notification center.
 */
using System;

namespace Windows.Data.Xml.Dom
{
    public class XmlDocument : System.Xml.XmlDocument
    {
    }
}

namespace Windows.UI.Notifications
{
    using Windows.Data.Xml.Dom;

    public class ToastNotification
    {
        public ToastNotification(XmlDocument content)
        {
            Content = content;
        }

        public XmlDocument Content { get; }
    }

    public static class ToastNotificationManager
    {
        public static ToastNotifier CreateToastNotifier(string applicationId)
        {
            return new ToastNotifier(applicationId);
        }
    }

    public class ToastNotifier
    {
        private readonly string _applicationId;

        internal ToastNotifier(string applicationId)
        {
            _applicationId = applicationId;
        }

        public void Show(ToastNotification notification)
        {
            Console.WriteLine("[{0}] {1}", _applicationId, notification.Content.OuterXml);
        }
    }
}
