using System.Collections.Generic;

namespace Intel.DSA.CommonCore.Interfaces
{
    /// <summary>
    /// Where telemetry events go: an event name and its facts.
    /// </summary>
    public interface ITelemetry
    {
        void RecordEvent(string eventName, IDictionary<string, string> properties);
    }
}
