/*
 * Records each exception as one event named Exception on the sink given at construction, tagged
 * with the version string fixed then and the exception's type, message, recording type and method.
 */
using System;
using System.Collections.Generic;
using Intel.DSA.CommonCore.Interfaces;

namespace Intel.DSA.CommonCore.Controllers.Telemetry
{
    /// <summary>
    /// Turns what the program records into events for its telemetry sink.
    /// </summary>
    public class TelemetryController
    {
        private readonly ITelemetry _sink;
        private readonly string _version;

        public TelemetryController(ITelemetry sink, string version)
        {
            _sink = sink;
            _version = version;
        }

        public void RecordException(Exception exception, Type type, string method)
        {
            // A new dictionary is built per call, and a null type gives a null Type property.
            _sink.RecordEvent("Exception", new Dictionary<string, string>
            {
                { "Version", _version },
                { "ExceptionType", exception.GetType().FullName },
                { "Message", exception.Message },
                { "Type", type?.FullName },
                { "Method", method }
            });
        }
    }
}
