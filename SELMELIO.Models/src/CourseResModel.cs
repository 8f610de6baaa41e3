/*
 * Holds one course resource record exchanged as JSON through Json.NET, along with a few flags used
 * only in memory. Most properties are thin wrappers over private fields, and JsonProperty
 * attributes map them to the service's keys. Several keys differ from the C# name, such as "type"
 * for ResLyId and "total" for UseNum. Properties marked JsonIgnore never travel in JSON, so after
 * deserialization they hold their defaults until code sets them. Clone makes a shallow copy that
 * can be edited without changing the fields declared here on the original.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// 课程资源model
    /// </summary>
    public class CourseResModel : BaseModel
    {
        #region Fields
        /// <summary>
        /// Backing fields for the wrapped properties. Each one is a string, bool, int or long, so
        /// Clone's memberwise copy gives the copy its own values and needs no deeper copying.
        /// </summary>
        private string mId;
        private string mTitle;
        private string mRemarks;
        private string mResLyId;
        private string mResLYTitle;
        private string mResPath;
        private string mZynrlxId;
        private string mZynrlxName;
        private string mDzwjlx;
        private string mDzwjlxName;
        private string mFileFormat;
        private string mResImage;
        /// <summary>
        /// The move-up and move-down flags start as false and are only ever set in memory, because
        /// their properties are excluded from JSON.
        /// </summary>
        private bool mUpEnable;
        private bool mDownEnable;
        private int mSeq;
        private bool mShowRemark;
        private int mH5PageNum;
        private int mOffineStaus;
        private bool mShowSyncBtn;
        private string mResLxType;
        /// <summary>
        /// Filled through UseNum from the JSON key "total".
        /// </summary>
        private int mUseNum;
        private string mThumbUrl;
        private string mTbid;
        private bool mIsUsePinyinFont;
        private string mGroupName;
        /// <summary>
        /// A long, so file sizes above int.MaxValue (2147483647 bytes) still fit when read from
        /// "file_size".
        /// </summary>
        private long mFileSize;
        private int mOrder;
        private string mResCollect;
        private string mZyLxZhpt;
        private string mZyLxZhptName;
        private string mDzwjLxZhpt;
        private string mDzwjLxZhptName;
        #endregion

        #region Properties
        /// <summary>
        /// 资源ID
        /// </summary>
        [JsonProperty("id")]
        public string Id
        {
            get
            {
                return mId;
            }
            set
            {
                mId = value;
            }
        }

        /// <summary>
        /// 资源名称
        /// </summary>
        [JsonProperty("title")]
        public string Title
        {
            get
            {
                return mTitle;
            }
            set
            {
                mTitle = value;
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [JsonProperty("remarks")]
        public string Remarks
        {
            get
            {
                return mRemarks;
            }
            set
            {
                mRemarks = value;
            }
        }
        /// <summary>
        /// fromtype
        /// </summary>
        [JsonProperty("fromType")]
        public string FromType { get; set; }


        /// <summary>
        /// 资源来源ID
        /// </summary>
        [JsonProperty("type")]
        public string ResLyId
        {
            // The source ID travels under "type". The key "source_id" belongs to SourceId instead,
            // and nothing in this class keeps the two values related.
            get
            {
                return mResLyId;
            }
            set
            {
                mResLyId = value;
            }
        }

        /// <summary>
        /// 资源来源名称
        /// </summary>
        [JsonProperty("source_name")]
        public string ResLYTitle
        {
            get
            {
                return mResLYTitle;
            }
            set
            {
                mResLYTitle = value;
            }
        }

        /// <summary>
        /// 资源路径
        /// </summary>
        [JsonProperty("file_path")]
        public string ResPath
        {
            get
            {
                return mResPath;
            }
            set
            {
                mResPath = value;
            }
        }
        /// <summary>
        /// 课程教案课件资源类型ID
        /// </summary>
        [JsonProperty("ex_zynrlx")]
        public string ZynrlxId
        {
            get
            {
                return mZynrlxId;
            }
            set
            {
                mZynrlxId = value;
            }
        }
        /// <summary>
        /// 课程教案课件资源类型名称
        /// </summary>
        [JsonProperty("ex_zynrlx_name")]
        public string ZynrlxName
        {
            get
            {
                return mZynrlxName;
            }
            set
            {
                mZynrlxName = value;
            }
        }
        /// <summary>
        /// 资源格式
        /// </summary>
        [JsonProperty("file_format")]
        public string FileFormat
        {
            get
            {
                return mFileFormat;
            }
            set
            {
                mFileFormat = value;
            }
        }
        /// <summary>
        /// 资源缩略图URL
        /// </summary>
        [JsonIgnore]
        public string ResImage
        {
            // Excluded from JSON, so this thumbnail value is set only in memory. It is kept apart
            // from ThumbUrl, which is filled from "thumb_url".
            get
            {
                return mResImage;
            }
            set
            {
                mResImage = value;
            }
        }

        /// <summary>
        /// 电子文件类型id
        /// </summary>
        [JsonProperty("dzwjlx")]
        public string Dzwjlx
        {
            get
            {
                return mDzwjlx;
            }
            set
            {
                mDzwjlx = value;
            }
        }

        /// <summary>
        /// 电子文件类型名称
        /// </summary>
        [JsonProperty("dzwjlx_name")]
        public string DzwjlxName
        {
            get
            {
                return mDzwjlxName;
            }
            set
            {
                mDzwjlxName = value;
            }
        }
        /// <summary>
        /// 是否上移动作可用
        /// </summary>
        [JsonIgnore]
        public bool UpEnable
        {
            // Because of JsonIgnore, a freshly deserialized item reports false here. It keeps that
            // value until code sets it, for example after working out the item's position in a
            // list.
            get
            {
                return mUpEnable;
            }
            set
            {
                mUpEnable = value;
            }

        }
        /// <summary>
        /// 是否下移动作可用
        /// </summary>
        [JsonIgnore]
        public bool DownEnable
        {
            get
            {
                return mDownEnable;
            }
            set
            {
                mDownEnable = value;
            }

        }

        /// <summary>
        /// 序号
        /// </summary>
        [JsonProperty("seq")]
        public int Seq
        {
            // An int read from "seq". If the key is absent the value stays 0, and the untagged
            // Order property is a separate value that is not derived from it.
            get
            {
                return mSeq;
            }
            set
            {
                mSeq = value;
            }

        }
        /// <summary>
        /// 是否显示备注
        /// </summary>
        [JsonIgnore]
        public bool ShowRemark
        {
            // Excluded from JSON, so whether the remark is shown is decided in memory and defaults
            // to false.
            get
            {
                return mShowRemark;
            }
            set
            {
                mShowRemark = value;
            }

        }
        [JsonProperty("source_id")]
        public string SourceId
        {
            get;
            set;
        }

        /// <summary>
        /// The creator's ID arrives under "s_creator" and is exposed as UserId.
        /// </summary>
        [JsonProperty("s_creator")]
        public string UserId { get; set; }

        /// <summary>
        /// H5课件总页数
        /// </summary>
        [JsonProperty("h5_page_num")]
        public int H5PageNum
        {
            get
            {
                return mH5PageNum;
            }
            set
            {
                mH5PageNum = value;
            }
        }

        /// <summary>
        /// H5课件离线状态
        /// </summary>
        [JsonProperty("offline_status")]
        public int OffineH5Staus
        {
            // An int read from "offline_status". The property keeps the name OffineH5Staus, and
            // this class gives the codes no meaning.
            get
            {
                return mOffineStaus;
            }
            set
            {
                mOffineStaus = value;
            }
        }


        /// <summary>
        /// 是否显示更新按钮
        /// </summary>
        public bool ShowSyncBtn
        {
            // This property has neither JsonProperty nor JsonIgnore. Under Json.NET's default
            // settings it is therefore serialized under its own name "ShowSyncBtn", unlike the
            // flags above that are ignored.
            get
            {
                return mShowSyncBtn;
            }
            set
            {
                mShowSyncBtn = value;
            }
        }

        /// <summary>
        /// 原始资源站点标识
        /// </summary>
        [JsonProperty("ori_tree_code")]
        public string OriTreeCode { get; set; }

        /// <summary>
        /// 原始资源所属站点名称
        /// </summary>
        [JsonProperty("ori_tree_name")]
        public string OriTreeName { get; set; }

        /// <summary>
        ///资源推荐ID
        /// </summary>
        [JsonProperty("tb_id")]
        public string TbId
        {
            get { return mTbid; }
            set { mTbid = value; }
        }
        /// <summary>
        /// 资源类型:数据字典中的资源类型
        /// </summary>
        [JsonProperty("res_lx_type")]
        public string ResLxType
        {
            get { return mResLxType; }
            set { mResLxType = value; }
        }

        /// <summary>
        /// 使用数量
        /// </summary>
        [JsonProperty("total")]
        public int UseNum
        {
            // The usage count comes from the JSON key "total" into an int, so an absent key leaves
            // 0.
            get { return mUseNum; }
            set { mUseNum = value; }
        }


        /// <summary>
        /// 缩略图URL
        /// </summary>
        [JsonProperty("thumb_url")]
        public string ThumbUrl
        {
            get { return mThumbUrl; }
            set { mThumbUrl = value; }
        }

        /// <summary>
        /// 使用拼音字体
        /// </summary>
        public bool IsUsePinyinFont
        {
            // Like ShowSyncBtn, this property and GroupName carry no attribute, so default
            // Json.NET settings write them under their C# names.
            get { return mIsUsePinyinFont; }
            set { mIsUsePinyinFont = value; }
        }
        /// <summary>
        /// 拼音字体分组名称
        /// </summary>
        public string GroupName
        {
            get { return mGroupName; }
            set { mGroupName = value; }
        }
        /// <summary>
        /// 下载资源加密方式
        /// </summary>
        [JsonProperty("file_ecry_type")]
        public string EcryType { get; set; }

        /// <summary>
        /// Maps "file_size" into the long backing field mFileSize.
        /// </summary>
        [JsonProperty("file_size")]
        public long FileSize
        {
            get { return mFileSize; }
            set { mFileSize = value; }
        }
        /// <summary>
        /// Order has no attribute, so it is not tied to any service key and is unrelated in code to
        /// Seq.
        /// </summary>
        public int Order
        {
            get { return mOrder; }
            set { mOrder = value; }
        }
        /// <summary>
        /// The state from "s_state" is kept as a raw string with no parsing or checking here.
        /// </summary>
        [JsonProperty("s_state")]
        public string State { get; set; }
        /// <summary>
        /// 资源的收藏量
        /// </summary>
        [JsonProperty("rescollect")]
        public string ResCollect
        {
            // The collect count is stored as a string, so whatever text the JSON holds is passed
            // through as is. A caller that needs a number must parse it.
            get
            {
                return mResCollect;
            }
            set
            {
                mResCollect = value;
            }
        }
        /// <summary>
        /// 中小学课程资源类型的值
        /// </summary>
        [JsonProperty("zynrlx_zhpt")]
        public string ZyLxZhpt
        {
            // This value maps "zynrlx_zhpt", which is a separate key from "ex_zynrlx" behind
            // ZynrlxId. Setting one does not update the other.
            get
            {
                return this.mZyLxZhpt;
            }
            set
            {
                this.mZyLxZhpt = value;
            }
        }
        /// <summary>
        /// 中小学课程资源类型的名称
        /// </summary>
        [JsonProperty("zynrlx_zhpt_name")]
        public string ZyLxZhptName
        {
            get
            {
                return this.mZyLxZhptName;
            }
            set
            {
                this.mZyLxZhptName = value;
            }
        }

        /// <summary>
        /// 中小学电子文件类型的值
        /// </summary>
        [JsonProperty("dzwjlx_zhpt")]
        public string DzwjLxZhpt
        {
            // This value maps "dzwjlx_zhpt", which is separate from "dzwjlx" behind Dzwjlx, and
            // the two are never synchronized here.
            get
            {
                return this.mDzwjLxZhpt;
            }
            set
            {
                this.mDzwjLxZhpt = value;
            }
        }
        /// <summary>
        /// 中小学电子文件类型的名称
        /// </summary>
        [JsonProperty("dzwjlx_zhpt_name")]
        public string DzwjLxZhptName
        {
            get{return this.mDzwjLxZhptName;}
            set { this.mDzwjLxZhptName = value; }
        }

        #endregion
        #region CloneObject

        /// <summary>
        /// 把本身类型的对象克隆一份并返回
        /// </summary>
        public CourseResModel Clone()
        {
            // MemberwiseClone copies every field, including auto-property backing fields and
            // fields inherited from BaseModel. Each field declared here is a value type or an
            // immutable string, so setting copy.Seq = 5 leaves the original's Seq unchanged. Any
            // reference-type fields in BaseModel would be shared by both objects.
            return (CourseResModel)this.MemberwiseClone();
        }
        #endregion
    }
}
