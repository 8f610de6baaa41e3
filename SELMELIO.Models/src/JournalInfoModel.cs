/*
 * Holds a textbook's title, cover image URL and link URL, mapped by Newtonsoft.Json to the keys
 * title, coverUrl and linkUrl. Each setter passes its backing field by reference, with the new
 * value, to SetProperty inherited from BaseModel.
 */
using SELMELIO.Utilities;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// No property reads or depends on another, so they may be assigned in any order.
    /// </summary>
    public class JournalInfoModel : BaseModel
    {
        private string mTitle;
        /// <summary>
        /// 教材标题
        /// </summary>
        [JsonProperty("title")]
        public string Title
        {
            get { return mTitle; }
            set { SetProperty(ref mTitle, value); }
        }

        private string mCoverUrl;
        /// <summary>
        /// 教材Logo封面
        /// </summary>
        [JsonProperty("coverUrl")]
        public string CoverUrl
        {
            get { return mCoverUrl; }
            set { mCoverUrl = value; SetProperty(ref mCoverUrl, value); }
        }
        private string mLinkUrl;
        /// <summary>
        /// 教材连接url,目前用于app端获取教材id
        /// </summary>
        [JsonProperty("linkUrl")]
        public string LinkUrl
        {
            get { return mLinkUrl; }
            set { mLinkUrl = value; SetProperty(ref mLinkUrl, value); }
        }
    }


}
