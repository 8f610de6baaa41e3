using System.Collections.Generic;

namespace lantevan.sdk.reader.View
{
    public partial class TextbookSelectChapter
    {
        private List<string> mActivedBooksId;

        /// <summary>
        /// The ids of the books the caller counts as activated (the courseware module's own list):
        /// when given, only those books are offered.
        /// </summary>
        public List<string> ActivedBooksId
        {
            get { return mActivedBooksId; }
            set
            {
                if (mActivedBooksId == null && value != null)
                {
                    Loaded += (s, e) => mSelectChapterVM.InitData(mInitTbid, mInitChapterid, false, mActivedBooksId);
                }
                mActivedBooksId = value;
            }
        }
    }
}
