namespace lantevan.sdk.utility
{
    public enum SdkEvents
    {
        /// <summary>
        /// None is the zero value, which an unset field of this type holds.
        /// </summary>
        None,
        StateChanged
    }
}
