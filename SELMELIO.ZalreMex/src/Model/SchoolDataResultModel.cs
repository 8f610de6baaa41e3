/*
 * Holds one page of school search results as Json.NET reads it from keys prefixed with _APP_, with
 * each property mapping one key onto a private backing field. Counts default to zero and the list
 * to null when a key is absent from the response.
 */
using SELMELIO.ZalreMex.ViewModel;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SELMELIO.ZalreMex.Model
{
    public class SchoolDataResultModel
    {
        /// <summary>
        /// Backs PageCount, the total number of pages read from _APP_P_COUNT.
        /// </summary>
        private int roomCount = 0;
        private  int _currentPage = 0;
        private int _pageSize = 0;
        private int _resCount = 0;
        private List<SchoolViewModel> _schoolModelList = null;

        /// <summary>
        /// 总页数
        /// </summary>
        [JsonProperty("_APP_P_COUNT")]
        public int PageCount
        {
            get { return roomCount; }
            set { roomCount = value; }
        }

        [JsonProperty("_APP_P_NO")]
        public int CurrentPage
        {
            get { return _currentPage; }
            set { _currentPage = value; }
        }

        [JsonProperty("_APP_P_ROW_SIZE")]
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        [JsonProperty("_APP_RESULT_COUNT")]
        public int ResCount
        {
            get { return _resCount; }
            set { _resCount = value; }
        }

       

        /// <summary>
        /// Stays null, not empty, when the response has no _APP_RESULT_LIST, so callers must check
        /// for null before iterating.
        /// </summary>
        [JsonProperty("_APP_RESULT_LIST")]
        public List<SchoolViewModel> SchoolModelList
        {
            get { return _schoolModelList; }
            set { _schoolModelList = value; }
        }
    }
}
