namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 存储设备的服务类型（DeviceModel.ServiceType）
    /// </summary>
    public enum DeviceTypes
    {
        /// <summary>
        /// Numbers match DeviceModel.ServiceType, as in ServiceType and EnumServiceType. 1 has no
        /// member.
        /// </summary>
        Http = 0,
        AliYun = 2,
        Https = 3,
        UcSql = 4
    }
}
