/*
 * Holds one recommended resource item as read from a JSON response by Json.NET. Json.NET fills
 * each public property from the JSON key named in its JsonProperty attribute, and the private
 * backing fields hold the values. Apart from what it inherits from BaseModel, the class has no
 * logic of its own. Any key missing from the JSON leaves its property at the type default, so
 * strings stay null, numbers stay zero and the bool stays false.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// 推荐资源项数据
    /// </summary>
	public class RecommendResModel:BaseModel
	{
        /// <summary>
        /// The backing fields are private and have no attribute, so Json.NET reaches them only
        /// through the public properties below.
        /// </summary>
        private string mId;
        private string mTitle;
        private string mTbId;
        private bool mIsUsePinyinFont;
        private string mDzwjlx;
        private string mDzwjlxName;
        /// <summary>
        /// This is a long rather than an int, so a size above int.MaxValue (2,147,483,647) still
        /// fits without overflow.
        /// </summary>
        private long mFileSize;
        private int mTotalCount;
        private string mZynrlx;
        private string mZynrlxName;
        private string mZycj;
        private string mThumbUrl;
        private string mFileFormat;
        private string mShareResUserName;
        private int mH5PageNum;
        private string mResCollect;
        private string mZyLxZhpt;
        private string mZyLxZhptName;
        private string mDzwjLxZhpt;
        private string mDzwjLxZhptName;

		#region Properties

        [JsonProperty("id")]
        public string Id
        {
            get { return mId; }
            set { mId = value; }
        }

        [JsonProperty("tb_id")]
        public string TbId
        {
            get { return mTbId; }
            set { mTbId = value; }
        }

        /// <summary>
        /// This property has no JsonProperty, so Json.NET matches it by its own name, ignoring case
        /// when reading. It stays false unless the response has that key or code sets it.
        /// </summary>
        public bool IsUsePinyinFont
        {
            get { return mIsUsePinyinFont; }
            set { mIsUsePinyinFont = value; }
        }


        [JsonProperty("title")]
        public string Title
        {
            get { return mTitle; }
            set { mTitle = value; }
        }

        [JsonProperty("dzwjlx")]
        public string Dzwjlx
        {
            get { return mDzwjlx; }
            set { mDzwjlx = value; }
        }

        [JsonProperty("dzwjlx_name")]
        public string DzwjlxName
        {
            get { return mDzwjlxName; }
            set { mDzwjlxName = value; }
        }

        [JsonProperty("file_size")]
        public long FileSize
        {
            get { return mFileSize; }
            set { mFileSize = value; }
        }

        /// <summary>
        /// The JSON key is "total", which differs from the property name, so renaming the attribute
        /// string breaks the match.
        /// </summary>
        [JsonProperty("total")]
        public int TotalCount
        {
            get { return mTotalCount; }
            set { mTotalCount = value; }
        }

        /// <summary>
        /// The key has an "ex_" prefix that the property name drops, and the next two properties
        /// follow the same pattern.
        /// </summary>
        [JsonProperty("ex_zynrlx")]
        public string Zynrlx
        {
            get { return mZynrlx; }
            set { mZynrlx = value; }
        }

        [JsonProperty("ex_zynrlx_name")]
        public string ZynrlxName
        {
            get { return mZynrlxName; }
            set { mZynrlxName = value; }
        }

        [JsonProperty("ex_zycj")]
        public string Zycj
        {
            get { return mZycj; }
            set { mZycj = value; }
        }

        [JsonProperty("thumb_url")]
        public string ThumbUrl
        {
            get { return mThumbUrl; }
            set { mThumbUrl = value; }
        }

        [JsonProperty("file_format")]
        public string FileFormat
        {
            get { return mFileFormat; }
            set { mFileFormat = value; }
        }

        /// <summary>
        /// The key "s_creator_name" looks nothing like the property name, so search by the key when
        /// tracing where this value comes from.
        /// </summary>
        [JsonProperty("s_creator_name")]
        public string ShareResUserName
        {
            get { return mShareResUserName; }
            set { mShareResUserName = value; }
        }

        [JsonProperty("h5_page_num")]
        public int H5PageNum
        {
            get { return mH5PageNum; }
            set { mH5PageNum = value; }
        }

        [JsonProperty("rescollect")]
        public string ResCollect
        {
            get { return mResCollect; }
            set { mResCollect = value; }
        }

        /// <summary>
        /// The key contains "zynrlx" but the property is named ZyLxZhpt, so the mapping rests only
        /// on the attribute string.
        /// </summary>
        [JsonProperty("zynrlx_zhpt")]
        public string ZyLxZhpt
        {
            get { return mZyLxZhpt; }
            set { mZyLxZhpt = value; }
        }

        [JsonProperty("zynrlx_zhpt_name")]
        public string ZyLxZhptName
        {
            get { return mZyLxZhptName; }
            set { mZyLxZhptName = value; }
        }

        [JsonProperty("dzwjlx_zhpt")]
        public string DzwjLxZhpt
        {
            get { return mDzwjLxZhpt; }
            set { mDzwjLxZhpt = value; }
        }

        [JsonProperty("dzwjlx_zhpt_name")]
        public string DzwjLxZhptName
        {
            get { return mDzwjLxZhptName; }
            set { mDzwjLxZhptName = value; }
        }
		#endregion
	}
}
