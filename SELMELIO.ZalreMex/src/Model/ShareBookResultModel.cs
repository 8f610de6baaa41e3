/*
 * Holds one page of share-package results as Json.NET reads it: an operation code, paging numbers
 * and the list of ShareBookDataModel items. It uses the same _APP_ keys as SchoolDataResultModel.
 * The integers default to zero and the list to null when a key is absent.
 */
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.Model
{
    public class ShareBookResultModel
    {
        private int resultFlag = 0;
        private int curPageNum=0;
        private int totlePageCount=0;
        private int totleResultCount=0;
        private int pageSize=0;
        private ShareBookDataModelList shareBookList = null;

        /// <summary>
        /// 操作结果
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public int Result
        {
            get { return resultFlag; }
            set { resultFlag = value; }
        }

        /// <summary>
        /// 当前页数
        /// </summary>
        [JsonProperty("_APP_P_NO")]
        public int CurPageNum
        {
            get { return curPageNum; }
            set { curPageNum = value; }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        [JsonProperty("_APP_P_COUNT")]
        public int TotlePageCount
        {
            get { return totlePageCount; }
            set { totlePageCount = value; }
        }

        /// <summary>
        /// 总条数
        /// </summary>
        [JsonProperty("_APP_RESULT_COUNT")]
        public int TotleResultCount
        {
            get { return totleResultCount; }
            set { totleResultCount = value; }
        }

        /// <summary>
        /// 每页数
        /// </summary>
        [JsonProperty("_APP_P_ROW_SIZE")]
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        /// <summary>
        /// 分享包列表
        /// </summary>
        [JsonProperty("_APP_RESULT_LIST")]
        public ShareBookDataModelList ShareBookList
        {
            get { return shareBookList; }
            set { shareBookList = value; }
        }
    }
}
