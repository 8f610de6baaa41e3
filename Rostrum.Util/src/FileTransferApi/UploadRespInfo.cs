namespace Rostrum.Util.FileTransferApi
{
    /// <summary>
    /// The server's answer to an upload.
    /// </summary>
    public class UploadRespInfo
    {
        /// <summary>
        /// Where the server keeps the uploaded file.
        /// </summary>
        public string Fileurl { get; set; }
    }
}
