/*
 * Outcome of the folder picker, which the tray reports back to the service.
 */
using System.Runtime.Serialization;

namespace Intel.DSA.CommonCore.Models
{
    [DataContract]
    public enum SelectFolderResult
    {
        [EnumMember] FolderChanged,
        [EnumMember] DialogCancelled,
        [EnumMember] DialogError
    }
}
