namespace lantevan.sdk.utility
{
    public enum EvtaVelErrorCode : long
    {
        None = 0,

        /// <summary>
        /// The service was called too often.
        /// </summary>
        InvokeTooFrequently = 429
    }
}
