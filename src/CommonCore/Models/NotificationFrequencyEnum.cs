/*
 * Notification choices, stored by member name, so renaming one makes stored settings read as the
 * default.
 */
using System.Runtime.Serialization;

namespace Intel.DSA.CommonCore.Models
{
    [DataContract]
    public enum NotificationFrequencyEnum
    {
        [EnumMember] Always,
        [EnumMember] NewUpdatesOnly,
        [EnumMember] Daily,
        [EnumMember] Weekly
    }
}
