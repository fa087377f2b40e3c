/*
 * Static values shared by every data-access call in the process; callers assign them before
 * querying, and each call sees the last assignment.
 */
namespace Common
{
    /// <summary>
    /// The session's settings that the queries read; the calling program sets them.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Padded with spaces so it can be joined straight after a table name.
        /// </summary>
        public static string dbNoLockString = " WITH (NOLOCK) ";

        public static class userInfo
        {
            public static string userId = string.Empty;
        }

        public static class companyInfo
        {
            public static string hoLocID = string.Empty;
            /// <summary>
            /// TrackUpdate's shorter overload logs this as the phId.
            /// </summary>
            public static string ActivePHID = string.Empty;
        }

        public static class generalSetting
        {
            public static string lang = string.Empty;
        }

        public static class softwareInfo
        {
            public static string softwareId = string.Empty;
        }

        public static class locationInfo
        {
            public static string locationID = string.Empty;
        }
    }
}
