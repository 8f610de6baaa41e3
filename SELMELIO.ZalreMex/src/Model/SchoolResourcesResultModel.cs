/*
 * Two nested types model a paged reply. SchoolResDataModel wraps the payload under data with
 * errCode and errMsg, and SchoolResResultModel holds the paging counters and the SchoolResModel
 * list under _APP_RESULT_LIST. Callers reach entries through SchoolResData and then SchoolResList,
 * and either level may be null when its key is missing or null in the JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SELMELIO.ZalreMex.Model
{
    public class SchoolResDataModel
    {
        private SchoolResResultModel mSchoolResData;
        
        private int mErrCode;
        
        private string mErrMessage;

        /// <summary>
        /// 学校资源数据
        /// </summary>
        [JsonProperty("data")]
        public SchoolResResultModel SchoolResData
        {
            get { return mSchoolResData; }
            set { mSchoolResData = value; }
        }

        [JsonProperty("errCode")]
        public int ErrCode
        {
            get { return mErrCode; }
            set { mErrCode = value; }
        }

        [JsonProperty("errMsg")]
        public string ErrMessage
        {
            get { return mErrMessage; }
            set { mErrMessage = value; }
        }
    }

    /// <summary>
    /// 学校资源库
    /// </summary>
    public class SchoolResResultModel
    {
        /// <summary>
        /// Page fields are copied as sent, and nothing here checks that they agree, for example
        /// that 3 pages of size 10 cover a ResCount of 25.
        /// </summary>
        private int mPageCount;

        private int mCurrentPage;

        private int mPageSize;

        private int mResCount;

        private List<SchoolResModel> mSchoolResList;

        [JsonProperty("_APP_P_COUNT")]
        public int PageCount
        {
            get { return mPageCount; }
            set { mPageCount = value; }
        }

        [JsonProperty("_APP_P_NO")]
        public int CurrentPage
        {
            get { return mCurrentPage; }
            set { mCurrentPage = value; }
        }

        [JsonProperty("_APP_P_ROW_SIZE")]
        public int PageSize
        {
            get { return mPageSize; }
            set { mPageSize = value; }
        }

        [JsonProperty("_APP_RESULT_COUNT")]
        public int ResCount
        {
            get { return mResCount; }
            set { mResCount = value; }
        }

        [JsonProperty("_APP_RESULT_LIST")]
        public List<SchoolResModel> SchoolResList
        {
            get { return mSchoolResList; }
            set { mSchoolResList = value; }
        }
    }
}
