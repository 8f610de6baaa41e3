namespace SELMELIO.ZalreMex.Paramter
{
    /// <summary>
    /// 书签参数
    /// </summary>
    public class BookMarkParamter
    {
        /// <summary>
        /// 书本ID
        /// </summary>
        private string mBookId;
        /// <summary>
        /// 页码
        /// </summary>
        private int mPageNum;
        /// <summary>
        /// PdfFileName
        /// </summary>
        private string mPdfFileName;

        private string mUserID;

        /// <summary>
        /// 书本ID
        /// </summary>
        public string BookID
        {
            get { return mBookId; }
            set{mBookId=value;}
        }

        /// <summary>
        /// 页码
        /// </summary>
        public int PageNum
        {
            get { return mPageNum; }
            set{mPageNum=value;}
        }

        /// <summary>
        /// PdfFileName
        /// </summary>
        public string PdfFileName
        {
            get { return mPdfFileName; }
            set { mPdfFileName = value; }
        }

        /// <summary>
        /// UserID
        /// </summary>
        public string UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }
    }
}
