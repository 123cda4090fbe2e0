/*
 * The shared objects that every part of the tray and the service reach through one place. Each
 * is settable so that a program can put its own in place (App sets Telemetry at start-up, and
 * disposes and clears Logging at exit).
 */
using Intel.DSA.CommonCore.Controllers.Telemetry;
using Intel.DSA.CommonCore.Helpers;

namespace Intel.DSA.CommonCore
{
    public static class Global
    {
        public static LoggingHelper Logging { get; set; } = new LoggingHelper();

        public static TelemetryController Telemetry { get; set; }

        public static RegistryHelper Registry { get; set; } = new RegistryHelper();

        public static LocalizationHelper Localization { get; set; } = new LocalizationHelper();
    }
}
