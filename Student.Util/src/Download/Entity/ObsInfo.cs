namespace Student.Util.Download.Entity
{
    /// <summary>
    /// An object's bucket and key, and the local file it is moved from or to.
    /// </summary>
    public class ObsInfo
    {
        public string BucketName { get; set; }

        public string ObjectKey { get; set; }

        public string DownloadUploadFile { get; set; }
    }
}
