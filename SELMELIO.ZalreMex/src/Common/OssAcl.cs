namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 对象存储桶的访问权限（DeviceModel.BucketAcl）
    /// </summary>
    public static class OssAcl
    {
        /// <summary>
        /// Same lower-case value as VarConstant.bucketAclPrivate, so keep both equal.
        /// </summary>
        public const string Private = "private";
    }
}
