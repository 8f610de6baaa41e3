namespace Rostrum.Util.FileTransferApi
{
    /// <summary>
    /// The record of an uploaded file on the personal cloud, sent to add or update it.
    /// </summary>
    public class UploadCloudFile
    {
        /// <summary>
        /// The client's own id of the file (a blackboard page's id).
        /// </summary>
        public string fileId { get; set; }

        public string name { get; set; }

        /// <summary>
        /// A FileTransferApi.UPLOAD_ENTITY_TYPE.
        /// </summary>
        public int uploadType { get; set; }

        public string url { get; set; }

        /// <summary>
        /// The file's extension without the dot.
        /// </summary>
        public string suffix { get; set; }

        /// <summary>
        /// The picture shown for it.
        /// </summary>
        public string pic { get; set; }

        /// <summary>
        /// Bytes.
        /// </summary>
        public long size { get; set; }

        /// <summary>
        /// The cloud record to update; the server's answer when it is added.
        /// </summary>
        public int userResourceId { get; set; }
    }
}
