namespace SELMELIO.HttpProxy.Files
{
    /// <summary>
    /// 加密类型
    /// </summary>
    public enum EncryptionType
    {
        /// <summary>
        /// 未加密
        /// </summary>
        None = 0,
        /// <summary>
        /// Values are explicit and non-contiguous; keep them stable, since stored or transmitted
        /// codes map to them.
        /// </summary>
        Scheme11 = 11,
        Scheme12 = 12,
        Scheme51 = 51,
    }
}
