/*
 * Holds a bookmark request as four settable values (book ID, page number, PDF file name and user
 * ID), each a plain field behind a property with no checks, so null strings or a negative page are
 * stored as given.
 */
namespace SELMELIO.SelvaRa.Paramter
{
    /// <summary>
    /// 书签参数
    /// </summary>
    public class BookMarkParamter
    {
        private string bookID;

        /// <summary>
        /// 书本ID
        /// </summary>
        public string BookID
        {
            get { return bookID; }
            set { bookID = value; }
        }

        /// <summary>
        /// Defaults to 0 until set, and nothing here checks it against the PDF's page count.
        /// </summary>
        private int pageNum;

        /// <summary>
        /// 页数
        /// </summary>
        public int PageNum
        {
            get { return pageNum; }
            set { pageNum = value; }
        }

        private string pdfFileName;

        /// <summary>
        /// PDF文件名
        /// </summary>
        public string PdfFileName
        {
            get { return pdfFileName; }
            set { pdfFileName = value; }
        }

        private string userID;

        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserID
        {
            get { return userID; }
            set { userID = value; }
        }
    }
}
