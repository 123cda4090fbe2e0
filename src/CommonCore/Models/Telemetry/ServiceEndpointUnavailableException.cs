using System;

namespace Intel.DSA.CommonCore.Models.Telemetry
{
    /// <summary>
    /// Recorded in telemetry when the service's endpoint cannot be reached.
    /// </summary>
    public class ServiceEndpointUnavailableException : Exception
    {
        public ServiceEndpointUnavailableException() : base("The service endpoint is not available")
        {
        }
    }
}
