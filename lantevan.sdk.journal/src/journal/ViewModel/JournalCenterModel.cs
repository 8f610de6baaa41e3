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

        /// <summary>
        /// The journal's id, under the name the list control matches its initial journal by.
        /// </summary>
        public string Uid
        {
            get { return ID; }
        }

        private string chapterName;
        /// <summary>
        /// The text under the cover: the journal's name, or the chapter last read in it.
        /// </summary>
        public string ChapterName
        {
            get { return chapterName; }
            set { chapterName = value; OnPropertyChanged(); }
        }

        private string chapterDescription;
        /// <summary>
        /// The journal's download state as text; emptied to be read again.
        /// </summary>
        public string ChapterDescription
        {
            get { return chapterDescription; }
            set { chapterDescription = value; OnPropertyChanged(); }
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
