/*
 * Carries one entry of an annotation's modification record list, mapping the JSON keys fdf_name
 * and last_modify_time onto string properties through Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// 标注修改记录列表实体类
    /// </summary>
    public class AnnotInfoModel : BaseModel
    {
        #region - Private Variables -

        private int mID;

        private string mTbId;

        private string mFDFName;

        /// <summary>
        /// Kept as the raw JSON text, with no date parsing here.
        /// </summary>
        private string mLastModifyTime;

        #endregion - Private Variables -
        #region - Public Properties -

        [JsonProperty("fdf_name")]
        public string FDFName { set => mFDFName = value; get => mFDFName; }
        /// <summary>
        /// 最后修改时间
        /// </summary>
        [JsonProperty("last_modify_time")]
        public string LastModifyTime { set => mLastModifyTime = value; get => mLastModifyTime; }

        #endregion - Public Properties -
    }
}
