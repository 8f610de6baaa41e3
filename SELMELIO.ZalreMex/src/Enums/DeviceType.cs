namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 设备表中的设备类别（devices.dev_flag）
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Value 0 must match devices.dev_flag.
        /// </summary>
        DownLoad = 0
    }
}
