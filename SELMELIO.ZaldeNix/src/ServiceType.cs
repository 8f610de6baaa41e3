namespace SELMELIO.ZaldeNix
{
    /// <summary>
    /// 资源服务器的类型（DeviceModel.ServiceType）
    /// </summary>
    public enum ServiceType
    {
        /// <summary>
        /// Numbers must match DeviceModel.ServiceType values, and 1 has no member.
        /// </summary>
        InHouse = 0,
        AliYun = 2,
        Local = 3,
        Tencent = 4
    }
}
