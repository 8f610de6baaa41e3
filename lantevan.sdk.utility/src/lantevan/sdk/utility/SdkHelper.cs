namespace lantevan.sdk.utility
{
    public static class SdkHelper
    {
        /// <summary>
        /// The version of the SDK (this assembly).
        /// </summary>
        public static string GetVersion()
        {
            return typeof(SdkHelper).Assembly.GetName().Version.ToString();
        }
    }
}
