namespace lantevan.sdk.utility.Paramter
{
    /// <summary>
    /// Which player opens a resource.
    /// </summary>
    public enum PlayerEunmType
    {
        Default,
        Player
    }
}
