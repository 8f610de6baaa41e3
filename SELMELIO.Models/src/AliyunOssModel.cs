/*
 * Holds connection settings for an object storage bucket as plain settable properties over private
 * fields. Nothing here checks or fills them, so callers must set each value before using it.
 */
namespace SELMELIO.Models
{
    /// <summary>
    /// 对象存储连接配置数据模型
    /// </summary>
    public class AliyunOssModel : BaseModel
    {
        private string mEndpoint;

        private string mAccessKeyId;

        private string mAccessKeySecret;

        private string mBucketName;

        public string Endpoint { get => mEndpoint; set => mEndpoint = value; }

        public string AccessKeyId { get => mAccessKeyId; set => mAccessKeyId = value; }

        public string AccessKeySecret { get => mAccessKeySecret; set => mAccessKeySecret = value; }

        public string BucketName { get => mBucketName; set => mBucketName = value; }
    }
}
