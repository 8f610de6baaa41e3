using Newtonsoft.Json;
using SELMELIO.Models;

namespace lantevan.sdk.journal.ViewModel
{
   public class JournalCenterModel:TransferJournalModel
    {
        /// <summary>
        /// Defaults to true, so a journal is downloadable unless the response or caller sets it
        /// false.
        /// </summary>
        bool isHasDownloadAccess = true;
        /// <summary>
        /// 是否有下载权限
        /// </summary>
        public bool IsHasDownloadAccess
        {

            get
            {
                return isHasDownloadAccess;
            }
            set
            {
                isHasDownloadAccess = value;
            }
        }

    }


    public class JournalCenterModelRootobject
    {
        JournalCenterModel[] journalCenterModels;

        /// <summary>
        /// Null until assigned; callers should check before iterating.
        /// </summary>
        public JournalCenterModel[] JournalCenterModels
        {
            get { return journalCenterModels; }
            set { journalCenterModels = value; }
        }
    }
}
