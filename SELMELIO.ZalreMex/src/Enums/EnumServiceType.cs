namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 服务器类型（DeviceModel.ServiceType）
    /// </summary>
    public enum EnumServiceType
    {
        /// <summary>
        /// Same numbers as ServiceType and DeviceTypes under other names. All three describe
        /// DeviceModel.ServiceType.
        /// </summary>
        WebServer = 0,
        Aliyun = 2,
        FileServer = 3,
        Other_FTP = 4
    }
}
