namespace lantevan.sdk.models
{
    /// <summary>
    /// Base of the SDK's server replies; each reply adds its own fields.
    /// </summary>
    public class SdkResultModel
    {
    }
}
