using SELMELIO.CalveNix;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// One file upload in parts: the file's last write time, the name its parts are cached under on
    /// the server, and the answer to the last part.
    /// </summary>
    public class PostCacheInfo
    {
        public string FileLastWriteTime { get; set; }

        public string CacheFileName { get; set; }

        public HttpFilePartUploadResponse HttpFilePartUploadResponse { get; set; }
    }
}
