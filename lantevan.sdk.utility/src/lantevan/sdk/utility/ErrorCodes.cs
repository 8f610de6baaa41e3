namespace lantevan.sdk.utility
{
    /// <summary>
    /// Reply codes of the SDK's services.
    /// </summary>
    public static class ErrorCodes
    {
        /// <summary>
        /// The service is busy; the request may be sent again later.
        /// </summary>
        public const int Busy = 503;
    }
}
