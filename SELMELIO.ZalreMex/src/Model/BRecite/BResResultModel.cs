/*
 * Holds one page of a resource listing from JSON. It uses the same underscore-prefixed paging keys
 * as ActivityListResultModel but carries BResViewModel entries. BResultModel exposes it as its
 * data payload.
 */
using SELMELIO.ZalreMex.ViewModel.BRecite;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SELMELIO.ZalreMex.Model.BRecite
{
    public class BResResultModel
    {
        /// <summary>
        /// The paging integers default to 0 when their keys are absent, so a zero can mean either
        /// an empty result or a missing field.
        /// </summary>
        private int _pageCount;
        private int _currentPage;
        private int _pageSize;
        private int _resCount;
        private List<BResViewModel> _resList;

        [JsonProperty("_APP_P_COUNT")]
        public int PageCount
        {
            get { return _pageCount; }
            set { _pageCount = value; }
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

        [JsonProperty("_APP_RESULT_LIST")]
        public List<BResViewModel> ResList
        {
            get { return _resList; }
            set { _resList = value; }
        }
    }
}
