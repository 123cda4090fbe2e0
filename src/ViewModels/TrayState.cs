/*
 * Tray status values. NoState is zero, the default for an unset value.
 */
namespace DSATray.ViewModels
{
    public enum TrayState
    {
        NoState = 0,
        UpdatesAvailable,
        CriticalUpdatesAvailable,
        Downloading,
        Installing,
        RestartRequired,
        UpToDate
    }
}
