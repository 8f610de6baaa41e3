/*
 * Holds one page of an activity listing read from JSON by Newtonsoft.Json. The page counters and
 * the ActivityViewModel entries are filled from the underscore-prefixed keys named on each
 * property. BActivityResultModel carries it as its data payload.
 */
using SELMELIO.ZalreMex.ViewModel.BRecite;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace SELMELIO.ZalreMex.Model.BRecite
{
    public class ActivityListResultModel
    {
        private int _pageCount;
        private int _currentPage;
        private int _pageSize;
        private int _acResCount;
        /// <summary>
        /// Stays null until the JSON supplies _APP_RESULT_LIST, so callers should expect null when
        /// that key is absent.
        /// </summary>
        private List<ActivityViewModel> _activityList;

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
        public int ACResCount
        {
            get { return _acResCount; }
            set { _acResCount = value; }
        }

        [JsonProperty("_APP_RESULT_LIST")]
        public List<ActivityViewModel> ActivityList
        {
            get { return _activityList; }
            set { _activityList = value; }
        }
    }
}
