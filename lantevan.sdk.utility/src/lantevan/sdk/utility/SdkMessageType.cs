namespace lantevan.sdk.utility
{
    public enum SdkMessageType
    {
        /// <summary>
        /// Event is the zero value, which an unset field of this type holds.
        /// </summary>
        Event,
        Warning,
        Error
    }
}
