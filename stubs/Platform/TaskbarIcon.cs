/*
 * Stand-in for Hardcodet.NotifyIcon.Wpf's TaskbarIcon, which NuGet here does not serve. The
 * notification area belongs to the Windows shell, so this keeps the values that the tray gives it
 * (tooltip, icon, and, as a FrameworkElement, its DataContext and ContextMenu) and writes each
 * balloon it is asked to show to the console.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public enum BalloonIcon
    {
        Info
    }

    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register(nameof(IconSource), typeof(ImageSource), typeof(TaskbarIcon));

        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        public string ToolTipText { get; set; }

        public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
        {
            Console.WriteLine("[{0}] {1}: {2}", symbol, title, message);
        }

        public void Dispose()
        {
        }
    }
}
