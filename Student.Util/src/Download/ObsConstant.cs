using System.Configuration;

namespace Student.Util.Download
{
    /// <summary>
    /// The object store's address and bucket names, from appSettings of the same names.
    /// </summary>
    public static class ObsConstant
    {
        public static string ObsServerUrl = ConfigurationManager.AppSettings["ObsServerUrl"];

        public static string ResourceBucketName = ConfigurationManager.AppSettings["ResourceBucketName"];

        public static string ProductBucketName = ConfigurationManager.AppSettings["ProductBucketName"];

        public static string ApplicationBucketName = ConfigurationManager.AppSettings["ApplicationBucketName"];

        public static string CDNVirtualBucketName = ConfigurationManager.AppSettings["CDNVirtualBucketName"];
    }
}
