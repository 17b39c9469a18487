using MessagePack;

namespace API
{
    /// <summary>
    /// The response for the app information request.
    /// </summary>
    [MessagePackObject]
    public class ApiGetAppInfoResponse
    {
        /// <summary>
        /// The available version.
        /// </summary>
        [Key(0)]
        public int AvailableVersion;

        /// <summary>
        /// The minimum working version.
        /// </summary>
        [Key(1)]
        public int MinimumWorkingVersion;

        /// <summary>
        /// The hints for the client.
        /// </summary>
        [Key(2)]
        public string[] Hints;

        /// <summary>
        /// The information message for the client.
        /// </summary>
        [Key(3)]
        public string InfoMessage;

        /// <summary>
        /// The information url for the client.
        /// </summary>
        [Key(4)]
        public string InfoUrl;

        /// <summary>
        /// The maintenance message for the client.
        /// </summary>
        [Key(5)]
        public string MaintenanceMessage;

        /// <summary>
        /// The available profile avatars.
        /// </summary>
        [Key(6)]
        public ClientProfileAvatar[] ProfileAvatars;

        /// <summary>
        /// The geographical data.
        /// </summary>
        [Key(7)]
        public API_Country[] GeoData;
    }
}
