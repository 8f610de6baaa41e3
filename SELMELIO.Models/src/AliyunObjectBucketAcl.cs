namespace SELMELIO.Models
{
    /// <summary>
    /// 对象存储桶的访问权限（DeviceModel.BucketAcl）
    /// </summary>
    public static class AliyunObjectBucketAcl
    {
        /// <summary>
        /// The object storage service's ACL name for a private bucket.
        /// </summary>
        public const string Bucket私有 = "private";
    }
}
