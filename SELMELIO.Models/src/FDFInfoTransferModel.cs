/*
 * A plain holder for one FDF item's transfer paths, names and flags.
 */
namespace SELMELIO.Models
{
    public class FDFInfoTransferModel
    {
        public string UrlFloder { get; set; }
        public string FDFName { get; set; }
        public string LocalFolder { get; set; }
        /// <summary>
        /// Starts as true, so a new instance is marked for upload until it is set to false.
        /// </summary>
        public bool UploadFlg { get; set; }= true;
        public string FDFJsonFilePath { get; set; }
        public string LastWriteTime { get; set; }
        public long UpdateFlag { get; set; }
    }
}
