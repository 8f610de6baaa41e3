namespace SELMELIO.Models
{
    /// <summary>
    /// The kind of device a transfer goes to.
    /// </summary>
    public enum DeviceType
    {
        COMPUTER,
        MOBILE,
        SERVER
    }
}
