/*
 * Represents one shared resource parsed from JSON, mapping snake_case keys onto properties that
 * raise BaseModel change notifications. Several setters derive display values as they run: ResSize
 * fills ShowResSize, ResType fills ResImage through ResourcesHelper, and ResTime trims the
 * incoming text. Newtonsoft assigns through these setters, so the derived values exist once those
 * keys have been deserialized. A newly constructed instance leaves ResImage and ShowResSize null.
 */
using SELMELIO.Models;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SELMELIO.Utilities;

namespace SELMELIO.ZalreMex.Model
{
    public class SharedResDataModel : BaseModel
    {
        private string mResTitle;
        private string mResAbstracts;
        private string mResThumbUrl;
        private string mResType;
        private string mResAuthor;
        /// <summary>
        /// Nullable, so a JSON null score stays null; the constructor starts it at 0 instead.
        /// </summary>
        private double? mResScore;
        private string mResId;
        private string mFilePath;
        private double mResSize;
        private string mExZynrlID;
        private string mExZynrlName;
        private string mDzwjlx;
        private string mDzwjlxName;
        private string mResFlg;
        private string mResImage;
        private string mShowResSize;
        private string mResShareUnit;
        private string mResSource;
        private string mResTime;

        /// <summary>
        /// 资源ID
        /// </summary>
        [JsonProperty("id")]
        public string ResId
        {
            get { return mResId; }
            set { mResId = value; OnPropertyChanged(() => ResId); }
        }
        /// <summary>
        /// 资源名称
        /// </summary>
        [JsonProperty("title")]
        public string ResTitle
        {
            get { return mResTitle; }
            set { mResTitle = value; OnPropertyChanged(() => ResTitle); }
        }
        /// <summary>
        /// 资源路径
        /// </summary>
        [JsonProperty("file_path")]
        public string FilePath
        {
            get { return mFilePath; }
            set { mFilePath = value; OnPropertyChanged(() => FilePath); }
        }

        /// <summary>
        /// 资源大小
        /// </summary>
        [JsonProperty("file_size")]
        public double ResSize
        {
            get { return mResSize; }
            set
            {
                mResSize = value;
                // ShowResSize is updated before ResSize's notification, dividing by 1048576 (1024
                // × 1024) and rounding to two decimals. For example, 3145728 gives "3" and 1572864
                // gives "1.5". Appending "" formats with the current culture, so the decimal
                // separator can differ by locale.
                this.ShowResSize = Math.Round(this.ResSize / 1048576, 2) + "";
                OnPropertyChanged(() => ResSize);
            }
        }
        /// <summary>
        /// 类型缩略图
        /// </summary>
        public string ResImage
        {
            // Has no JSON key of its own and is normally filled by the ResType setter.
            get { return mResImage; }
            set { mResImage = value; OnPropertyChanged(() => ResImage); }
        }
        /// <summary>
        /// 转换大小
        /// </summary>
        public string ShowResSize
        {
            get { return mShowResSize; }
            set { mShowResSize = value; OnPropertyChanged(() => ShowResSize); }
        }
        /// <summary>
        /// 共享单位
        /// </summary>
        [JsonProperty("org_name")]
        public string ResShareUnit
        {
            get { return mResShareUnit; }
            set { mResShareUnit = value; OnPropertyChanged(() => ResShareUnit); }
        }
        /// <summary>
        /// 资源来源名称
        /// </summary>
        [JsonProperty("range_name")]
        public string ResSource
        {
            get { return mResSource; }
            set { mResSource = value; OnPropertyChanged(() => ResSource); }
        }
        /// <summary>
        /// 资源得分
        /// </summary>
        [JsonProperty("score")]
        public double? ResScore
        {
            get { return mResScore; }
            set { mResScore = value; OnPropertyChanged(() => ResScore); }
        }
        /// <summary>
        /// 资源类型
        /// </summary>
        [JsonProperty("file_format")]
        public string ResType
        {
            get { return mResType; }
            set
            {
                mResType = value; OnPropertyChanged(() => ResType);
                // Recomputed on every ResType assignment, so the icon always tracks the latest
                // format. This runs only through the setter, not for the empty mResType set in the
                // constructor.
                ResImage = ResourcesHelper.GetResIconByExtension(ResType);
            }
        }
        /// <summary>
        /// 上传时间
        /// </summary>
        [JsonProperty("s_modify_time")]
        public string ResTime
        {
            get { return mResTime; }
            set
            {
                // A value longer than 10 characters keeps only its first 10 (a 19-character value
                // becomes its 10-character prefix). Null, empty and shorter values are stored
                // unchanged.
                if (!String.IsNullOrEmpty(value) && value.Length > 10)
                    value = value.Remove(10);
                mResTime = value; OnPropertyChanged(() => ResTime);
            }
        }
        /// <summary>
        /// 作者
        /// </summary>
        [JsonProperty("s_creator_name")]
        public string ResAuthor
        {
            get { return mResAuthor; }
            set { mResAuthor = value; OnPropertyChanged(() => ResAuthor); }
        }

        /// <summary>
        /// 资源类型标识ID
        /// </summary>
        [JsonProperty("ex_zynrlx")]
        public string ExZynrlID
        {
            get { return mExZynrlID; }
            set { mExZynrlID = value; OnPropertyChanged(() => ExZynrlID); }
        }
        /// <summary>
        /// 资源类型标识名称
        /// </summary>
        [JsonProperty("ex_zynrlx_name")]
        public string ExZynrlName
        {
            get { return mExZynrlName; }
            set { mExZynrlName = value; OnPropertyChanged(() => ExZynrlName); }
        }

        /// <summary>
        /// 资源细分类型标识ID
        /// </summary>
        [JsonProperty("dzwjlx")]
        public string Dzwjlx
        {
            get { return mDzwjlx; }
            set { mDzwjlx = value; OnPropertyChanged(() => Dzwjlx); }
        }
        /// <summary>
        /// 资源细分类型标识名称
        /// </summary>
        [JsonProperty("dzwjlx_name")]
        public string DzwjlxName
        {
            get { return mDzwjlxName; }
            set { mDzwjlxName = value; OnPropertyChanged(() => DzwjlxName); }
        }

        /// <summary>
        /// 多种资源类型的标识
        /// </summary>
        [JsonProperty("res_type")]
        public string ResFlg
        {
            get { return mResFlg; }
            set { mResFlg = value; OnPropertyChanged(() => ResFlg); }
        }

        /// <summary>
        /// Assigns backing fields directly, so no change notifications fire and the derived
        /// ResImage and ShowResSize stay null until their source setters run. String fields start
        /// empty rather than null, and the score starts at 0.
        /// </summary>
        public SharedResDataModel()
        {
            mResTitle = string.Empty;
            mResAbstracts = string.Empty;
            mResThumbUrl = string.Empty;
            mResType = string.Empty;
            mResAuthor = string.Empty;
            mResScore = 0;
            mResId = string.Empty;
            mFilePath = string.Empty;
        }
    }
}
