/*
 * Exposes static names to other code: a key fetched from SecurContext.GetPdfKey on every read,
 * four bucket names forwarded from ObsConstant, and one fixed log-files bucket name.
 */
namespace Student.Util
{
    public class DigiContants
    {
        public static string BookIndexPathEncKey => BusinessContext.SecurContext.GetPdfKey();

        public static string ResourceBucketName => Download.ObsConstant.ResourceBucketName;
        public static string ProductBucketName => Download.ObsConstant.ProductBucketName;
        public static string ApplicationBucketName => Download.ObsConstant.ApplicationBucketName;
        public static string CDNVirtualBucketName => Download.ObsConstant.CDNVirtualBucketName;
        public static string LogFilesBucketName => "feedback-log";
    }
}
