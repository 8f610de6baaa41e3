/*
 * Carries a folder URL string, a bookmark JSON file path and separate upload and download flags as
 * plain get/set properties with no change notification. The strings start empty and both flags
 * start false.
 */
namespace SELMELIO.Models
{
    public class BookmarkTransferModel
    {
        private string sUrlFloder = "";
        private bool bUploadFlg = false;
        private string sBookmarkJsonFilePath = "";
        private bool bDownloadFlg = false;

        public string UrlFloder
        {
            get { return sUrlFloder; }
            set { sUrlFloder = value; }
        }

        public bool UploadFlg
        {
            get { return bUploadFlg; }
            set { bUploadFlg = value; }
        }

        public string BookmarkJsonFilePath
        {
            get { return sBookmarkJsonFilePath; }
            set { sBookmarkJsonFilePath = value; }
        }

        public bool DownloadFlg
        {
            get { return bDownloadFlg; }
            set { bDownloadFlg = value; }
        }
    }
}
