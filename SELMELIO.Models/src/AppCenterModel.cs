/*
 * Describes one app-store entry whose properties carry Newtonsoft JSON names and, for some,
 * appcenter table and column names through Table and Column attributes; three small wrapper
 * classes bind response keys to a list or a single entry. Only ApplyId through Description have
 * Column attributes. The JsonIgnore properties (the IsShow flags, mask text, backup path,
 * progress, image urls, item width) hold view state that JSON serialization skips. ProductIds is
 * one comma-separated string, and LstProductIds turns it into a list on first read and keeps it.
 * The wrappers map _APP_RESULT_LIST, _APP_RESULT_MAP and _APP_RESULT_OPT_CODE onto their
 * properties.
 */
using SELMELIO.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SELMELIO.Models
{
    /// <summary>
    /// 应用商店表实体类
    /// </summary>
    [Table("appcenter")]
    public class AppCenterModel : BaseModel
    {
        #region  字段

        /// <summary>
        /// Storage for the properties with explicit get and set bodies; those accessors only return
        /// or assign the field, so nothing is checked or converted on assignment.
        /// </summary>
        private string mApplyId;
        private string mApplyName;
        private string mApplyType;
        private string mRkxd;
        private string mZxxkc;
        private string mBannerUrl;
        private string mDownloadUrl;
        private string mStartUrl;
        private string mMd5;
        private string mVersionNumber;
        private string mImageUrl;
        private string mProValueInfo;
        private int mProValue;
        private string mDetailImageUrl1;
        private string mDetailImageUrl2;
        private string mDetailImageUrl3;
        private string mDescription;
        private int mOnlineTool;
        private double mItemWidth;
        private string mProductIds;
        /// <summary>
        /// Cache for LstProductIds: null means the list has not been built yet, and the getter then
        /// fills it once from ProductIds.
        /// </summary>
        List<string> mLstProductIds;
        private string mGroupName;
        private int mSort;
        #endregion

        #region 属性

        /// <summary>
        /// 应用ID
        /// </summary>
        [Column("apply_id")]
        [MaxLength(32)]
        [NotNull]
        [JsonProperty("apply_id")]
        public string ApplyId
        {
            // ApplyId has both the apply_id column name and the apply_id JSON key, with MaxLength
            // 32 and NotNull attributes; the other column-mapped properties down to Description
            // pair a column name with the same JSON key in the same way.
            get { return mApplyId; }
            set { mApplyId = value; }
        }

        /// <summary>
        /// 应用名称
        /// </summary>
        [Column("apply_name")]
        [MaxLength(200)]
        [NotNull]
        [JsonProperty("apply_name")]
        public string ApplyName
        {
            // ApplyName allows up to 200 characters by its MaxLength attribute; ApplyId and
            // ApplyName are the only properties that also carry NotNull.
            get { return mApplyName; }
            set { mApplyName = value; }
        }

        /// <summary>
        /// 应用类型
        /// </summary>
        [Column("apply_type")]
        [JsonProperty("apply_type")]
        public string ApplyType
        {
            get { return mApplyType; }
            set { mApplyType = value; }
        }

        /// <summary>
        /// 入口小导（网址链接）
        /// </summary>
        [Column("rkxd")]
        [JsonProperty("rkxd")]
        public string Rkxd
        {
            get { return mRkxd; }
            set { mRkxd = value; }
        }

        /// <summary>
        /// 载体学科
        /// </summary>
        [Column("zxxkc")]
        [JsonProperty("zxxkc")]
        public string Zxxkc
        {
            get { return mZxxkc; }
            set { mZxxkc = value; }
        }

        /// <summary>
        /// 应用图片（首页推荐）
        /// </summary>
        [Column("banner_url")]
        [JsonProperty("banner_url")]
        public string BannerUrl
        {
            get { return mBannerUrl; }
            set { mBannerUrl = value; }
        }

        /// <summary>
        /// 软件下载地址
        /// </summary>
        [Column("download_url")]
        [JsonProperty("download_url")]
        public string DownloadUrl
        {
            get { return mDownloadUrl; }
            set { mDownloadUrl = value; }
        }

        /// <summary>
        /// 应用启动地址
        /// </summary>
        [Column("start_url")]
        [JsonProperty("start_url")]
        public string StartUrl
        {
            get { return mStartUrl; }
            set { mStartUrl = value; }
        }

        /// <summary>
        /// 文件md5
        /// </summary>
        [Column("md5")]
        [JsonProperty("md5")]
        public string Md5
        {
            get { return mMd5; }
            set { mMd5 = value; }
        }

        /// <summary>
        /// 版本号
        /// </summary>
        [Column("version_number")]
        [JsonProperty("version_number")]
        public string VersionNumber
        {
            get { return mVersionNumber; }
            set { mVersionNumber = value; }
        }

        /// <summary>
        /// 软件简介
        /// </summary>
        [Column("apply_description")]
        [JsonProperty("apply_description")]
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        /// <summary>
        /// 截图url（以逗号隔开）
        /// </summary>
        [JsonProperty("screen_shot")]
        public string DetailImages { get; set; }

        /// <summary>
        /// 是否为在线工具 0否 1是
        /// </summary>
        [JsonProperty("online")]
        public int OnlineTool
        {
            // OnlineTool has a JSON key, online, but no Column attribute, unlike the properties
            // above it.
            get { return mOnlineTool; }
            set { mOnlineTool = value; }
        }

        /// <summary>
        /// 是否显示安装按钮
        /// </summary>
        [JsonIgnore]
        public bool IsShowInstall { get; set; }

        /// <summary>
        /// 是否显示打开按钮
        /// </summary>
        [JsonIgnore]
        public bool IsShowOpen { get; set; }

        /// <summary>
        /// 是否显示下载中按钮
        /// </summary>
        [JsonIgnore]
        public bool IsShowDownloading { get; set; }

        /// <summary>
        /// 是否显示更新按钮
        /// </summary>
        [JsonIgnore]
        public bool IsShowUpdate { get; set; }

        /// <summary>
        /// 是否显示卸载按钮
        /// </summary>
        [JsonIgnore]
        public bool IsShowDelete { get; set; }

        /// <summary>
        /// 是否为在线工具 替换为中文
        /// </summary>
        [JsonIgnore]
        public bool IsOnlineTool { get; set; }

        /// <summary>
        /// 是否显示菜单
        /// </summary>
        [JsonIgnore]
        public bool IsShowMenu { get; set; }

        /// <summary>
        /// 显示遮罩
        /// </summary>
        [JsonIgnore]
        public bool IsMask { get; set; }

        /// <summary>
        /// 遮罩提示语
        /// </summary>
        [JsonIgnore]
        public string MaskText { get; set; }

        /// <summary>
        /// 备份路径
        /// </summary>
        [JsonIgnore]
        public string BackupPath { get; set; }

        /// <summary>
        /// 图片url
        /// </summary>
        [JsonIgnore]
        public string ImageUrl { get; set; }

        /// <summary>
        /// 下载进度
        /// </summary>
        [JsonIgnore]
        public int ProValue { get; set; }

        /// <summary>
        /// 下载进度详情
        /// </summary>
        [JsonIgnore]
        public string ProValueInfo { get; set; }

        /// <summary>
        /// 详细介绍图片1
        /// </summary>
        [JsonIgnore]
        public string DetailImageUrl1 { get; set; }

        /// <summary>
        /// 详细介绍图片2
        /// </summary>
        [JsonIgnore]
        public string DetailImageUrl2 { get; set; }

        /// <summary>
        /// 详细介绍图片3
        /// </summary>
        [JsonIgnore]
        public string DetailImageUrl3 { get; set; }

        /// <summary>
        /// 项宽度
        /// </summary>
        [JsonIgnore]
        public double ItemWidth { get; set; }

        /// <summary>
        /// 产品Id集合，多个用，隔开
        /// </summary>
        public string ProductIds { get; set; }

        /// <summary>
        /// 产品id集合
        /// </summary>
        public List<string> LstProductIds
        {
            get
            {
                // The list is built lazily on the first read and then reused, so changing
                // ProductIds afterwards leaves the list as it was; assigning null through the
                // setter makes the next read rebuild it from the current ProductIds.
                if (mLstProductIds == null)
                {
                    if (string.IsNullOrWhiteSpace(ProductIds))
                    {
                        // A null, empty or whitespace-only ProductIds gives a one-item list
                        // holding "1000" instead of an empty list.
                        mLstProductIds = new List<string> { "1000" };
                    }
                    else
                    {
                        // Splits on both the ASCII comma and the full-width comma and drops empty
                        // pieces but does not trim: "12,,34，56" gives ["12", "34", "56"], while
                        // "12, 34" gives ["12", " 34"] with the space kept.
                        mLstProductIds = ProductIds.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    }
                }

                // Callers receive the cached list instance itself, so items they add or remove
                // show up in every later read.
                return mLstProductIds;
            }
            set
            {
                // Replaces the cache directly without touching ProductIds, so after a set the
                // string and the list can hold different ids.
                mLstProductIds = value;
            }
        }

        /// <summary>
        /// 分组标识
        /// </summary>
        [JsonProperty("group_name")]
        public string GroupName
        {
            // GroupName and Sort, like OnlineTool, carry only JSON keys (group_name and
            // group_sort) and no Column attribute.
            get { return this.mGroupName; }
            set { this.mGroupName = value; }
        }

        /// <summary>
        /// 分组顺序
        /// </summary>
        [JsonProperty("group_sort")]
        public int Sort
        {
            get { return this.mSort; }
            set { this.mSort = value; }
        }

        #endregion

    }

    /// <summary>
    /// 应用列表数据集
    /// </summary>
    public class AppCenterListResult
    {
        /// <summary>
        /// 应用集合
        /// </summary>
        [JsonProperty("_APP_RESULT_LIST")]
        public List<AppCenterModel> LstData { get; set; }
    }

    /// <summary>
    /// 应用某列表数据集
    /// </summary>
    public class AppOnlineListResult
    {
        /// <summary>
        /// 应用集合
        /// </summary>
        [JsonProperty("_APP_RESULT_LIST")]
        public List<AppToolModel> LstData { get; set; }
    }

    /// <summary>
    /// 应用数据集
    /// </summary>
    public class AppCenterDataResult
    {
        /// <summary>
        /// 应用实体
        /// </summary>
        [JsonProperty("_APP_RESULT_MAP")]
        public AppCenterModel AppData { get; set; }

        /// <summary>
        /// 请求状态 成功返回success
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Result { get; set; }
    }
}
