/*
 * Wraps a recommended-resource response: State takes the "_APP_RESULT_OPT_CODE" value and LstRes
 * takes the "res_list" array, with each element becoming a RecommendResModel. Either one stays
 * null when its key is missing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// 推荐资源结果数据
    /// </summary>
    public class RecommendResResultModel
    {
        private string mState;

        private List<RecommendResModel> mLstRes;

        #region Properties

        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string State
        {
            get { return mState; }
            set { mState = value; }
        }

        [JsonProperty("res_list")]
        public List<RecommendResModel> LstRes
        {
            get { return mLstRes; }
            set { mLstRes = value; }
        }

        #endregion
    }
}
