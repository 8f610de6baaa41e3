using System;

namespace TALMETIA
{
    /// <summary>
    /// The textbook portal's session (Mellara.CU): its access token until Expires_Time, the
    /// signed-in user, the authorisation code the SDK sign-in takes, and the portal's version.
    /// </summary>
    public static class LANTEVAN
    {
        public static string AccessToken { get; set; } = string.Empty;

        public static DateTime Expires_Time { get; set; }

        public static string User_id { get; set; } = string.Empty;

        public static string userName { get; set; } = string.Empty;

        public static string AuthCode { get; set; } = string.Empty;

        public static string version { get; set; } = string.Empty;
    }
}
