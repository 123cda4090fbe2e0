/*
 * Stand-in for the telemetry sink of the data-collection agent, a separate program that can't be
 * had here: it writes each event to the log in place of handing it to the agent.
 */
using System.Collections.Generic;
using System.Linq;
using Intel.DSA.CommonCore.Interfaces;

namespace Intel.DSA.CommonCore.Controllers.Telemetry
{
    public class DcaTelemetry : ITelemetry
    {
        public void RecordEvent(string eventName, IDictionary<string, string> properties)
        {
            Global.Logging?.TraceInformation(eventName + ": " + string.Join(", ", properties.Select(property => property.Key + "=" + property.Value)), GetType(), nameof(RecordEvent));
        }
    }
}
