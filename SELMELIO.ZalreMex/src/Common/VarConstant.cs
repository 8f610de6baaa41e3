namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// bucketAclPrivate holds the same value as OssAcl.Private, so keep both equal.
    /// </summary>
    public static class VarConstant
    {
        /// <summary>
        /// 私有的对象存储桶（DeviceModel.BucketAcl）
        /// </summary>
        public const string bucketAclPrivate = "private";
    }
}
