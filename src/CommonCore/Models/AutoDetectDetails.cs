using System.Runtime.Serialization;

namespace Intel.DSA.CommonCore.Models
{
    /// <summary>
    /// The outcome of the service's last scan: how many updates it found (negative when there is
    /// no result) and their ids as a ';'-separated list.
    /// </summary>
    [DataContract]
    public class AutoDetectDetails
    {
        [DataMember]
        public int AvailableUpdates { get; set; }

        [DataMember]
        public string UpdateIds { get; set; }
    }
}
