/*
 * Carries the settings for opening a textbook PDF: a book id, paths to the PDF, to a blank-page
 * PDF and to an FDF file, a subscription flag, a user id, an encryption string, and three page
 * numbers. It is a plain holder that does not derive from BaseModel. Its setters only assign
 * fields and raise no change notification, so bound views do not see later changes.
 */
using System;

namespace SELMELIO.Models
{
    public class OpenPDFFileParamter
    {
        #region 成员变量

        /// <summary>
        /// Every field starts at its type default until set: null strings, false for the flag, and
        /// 0 for all three page numbers.
        /// </summary>
        private String mTextBookID;
        private String mPDFFilePath;
        private String mPDFBlankPageFilePath;
        private String mFDFFilePath;
        private Boolean mIsSubscibe;
        private String mUserID;
        /// <summary>
        /// Documented as the encryption key even though the name says type. It is an opaque string,
        /// and nothing here reads or checks it.
        /// </summary>
        private String mEncrpytionType;
        /// <summary>
        /// The start and end pages are stored as given; nothing here checks that the start is not
        /// after the end or that either is positive.
        /// </summary>
        private Int32 mBookPageIndexS;
        private Int32 mBookPageIndexE;
        /// <summary>
        /// Stored separately from the start index, so a caller can give the book's printed first
        /// page number independently of the range.
        /// </summary>
        private Int32 mBookFirstPageNum;

        #endregion

        #region 属性

        /// <summary>
        /// 教材ID
        /// </summary>
        public String TextBookID
        {
            get { return this.mTextBookID; }
            set { this.mTextBookID = value; }
        }

        /// <summary>
        /// PDF 文件
        /// </summary>
        public String PDFFilePath
        {
            get { return this.mPDFFilePath; }
            set { this.mPDFFilePath = value; }
        }

        /// <summary>
        /// PDF 文件:  空白页文件
        /// </summary>
        public String PDFBlankPageFilePath
        {
            get { return this.mPDFBlankPageFilePath; }
            set { this.mPDFBlankPageFilePath = value; }
        }

        /// <summary>
        /// FDF 文件 （关联，备注，白板）
        /// </summary>
        public String FDFFilePath
        {
            get { return this.mFDFFilePath; }
            set { this.mFDFFilePath = value; }
        }

        /// <summary>
        /// 是否订阅文件
        /// </summary>
        public Boolean IsSubscibe
        {
            get { return this.mIsSubscibe; }
            set { this.mIsSubscibe = value; }
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        public String UserID
        {
            get { return this.mUserID; }
            set { this.mUserID = value; }
        }

        /// <summary>
        /// 加密Key
        /// </summary>
        public String EncrpytionType
        {
            get { return this.mEncrpytionType; }
            set { this.mEncrpytionType = value; }
        }

        /// <summary>
        /// 课本有效内容-开始页
        /// </summary>
        public Int32 BookPageIndexS
        {
            get { return this.mBookPageIndexS; }
            set { this.mBookPageIndexS = value; }
        }

        /// <summary>
        /// 课本有效内容-结束页
        /// </summary>
        public Int32 BookPageIndexE
        {
            get { return this.mBookPageIndexE; }
            set { this.mBookPageIndexE = value; }
        }

        /// <summary>
        /// 课本的首页号
        /// </summary>
        public Int32  BookFirstPageNum
        {
            get { return this.mBookFirstPageNum; }
            set { this.mBookFirstPageNum = value; }
        }

        #endregion
    }
}
