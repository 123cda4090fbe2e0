using System.Runtime.Serialization;

namespace Intel.DSA.CommonCore.Models
{
    /// <summary>
    /// The user's language choice: a culture name such as "de-DE", or none to follow the system.
    /// </summary>
    [DataContract]
    public class LanguageSetting
    {
        [DataMember]
        public string Culture { get; set; }

        public bool UseSystemLanguage => string.IsNullOrEmpty(Culture);
    }
}
