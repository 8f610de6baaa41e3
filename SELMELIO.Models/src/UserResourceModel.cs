/*
 * Holds one user resource record as a property bag. Each property reads and writes its own backing
 * field with no checks or side effects. Most properties carry both a SELMELIO Column name and a
 * Newtonsoft JsonProperty name, so one instance can be read from or written to JSON under those
 * keys. Some are marked JsonIgnore, and others carry no attributes at all, such as transfer
 * progress and selection flags. Field initializers set starting values for State, PosType,
 * PvtbizType, NoteColor, IsMine and IsUsePinyinFont. Clone builds a fresh instance and copies a
 * fixed list of properties, so anything left off that list falls back to these initial values in
 * the copy.
 */
using System;
using SELMELIO.Attributes;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using SELMELIO.Enums;
using SELMELIO.Utilities;

namespace SELMELIO.Models
{
    /// <summary>
    /// Table names userresources for the whole type, and each Column attribute below names a column
    /// within it. BookChapterInfo, TbImage, UploadSource, ResData, the transfer fields and the two
    /// selection flags have no Column attribute.
    /// </summary>
    [Table("userresources")]
    public class UserResourceModel: BaseModel
    {


        /// <summary>
        /// Backing field for ID, the only property marked PrimaryKey. It starts null and nothing in
        /// this class generates a value, so an instance that is never assigned one keeps a null
        /// key. The setter stores strings of any length; MaxLength(64) is only declared by the
        /// attribute and is not checked here.
        /// </summary>
        private string mId;
        /// <summary>
        /// 主键
        /// </summary>
        [SELMELIO.Attributes.Column("id")]
        [PrimaryKey]
        [JsonProperty("id")]
        [MaxLength(64)]
        public string ID
        {
            get { return mId; }
            set { mId = value; }
        }

        /// <summary>
        /// Tbid allows 20 characters, while ID allows 64. The two are independent strings, and no
        /// code here derives one from the other.
        /// </summary>
        private string mTbid;
        /// <summary>
        /// 资源ID
        /// </summary>
        [SELMELIO.Attributes.Column("tb_id")]
        [JsonProperty("tb_id")]
        [MaxLength(20)]
        public string Tbid
        {
            get { return mTbid; }
            set { mTbid = value; }
        }

        private string mTbName;
        /// <summary>
        /// 资源名称
        /// </summary>
        [SELMELIO.Attributes.Column("tb_name")]
        [JsonProperty("tb_name")]
        [MaxLength(200)]
        public string TbName
        {
            get { return mTbName; }
            set { mTbName = value; }
        }

        /// <summary>
        /// The property holds the whole keyword string exactly as given and does no splitting,
        /// trimming or deduplication. The 128-character limit applies to the joined string, not to
        /// each keyword.
        /// </summary>
        private string mKeywords;
        /// <summary>
        /// 资源关键词  多个空格分开
        /// </summary>
        [SELMELIO.Attributes.Column("keywords")]
        [JsonProperty("keywords")]
        [MaxLength(128)]
        public string Keywords
        {
            get { return mKeywords; }
            set { mKeywords = value; }
        }

        private string mResume;
        /// <summary>
        /// 国家教育资源库 摘要
        /// </summary>
        [SELMELIO.Attributes.Column("resume")]
        [JsonProperty("resume")]
        [MaxLength(200)]
        public string Resume
        {
            get { return mResume; }
            set { mResume = value; }
        }

        private string mTitle;
        /// <summary>
        /// 标题
        /// </summary>
        [SELMELIO.Attributes.Column("title")]
        [JsonProperty("title")]
        [MaxLength(128)]
        public string Title
        {
            get { return mTitle; }
            set { mTitle = value; }
        }

        /// <summary>
        /// Nullable so an unknown year can stay null instead of 0. The setter accepts any integer,
        /// so the four-digit form in the comment is not enforced here: a value such as 16 or -1 is
        /// stored unchanged.
        /// </summary>
        private int? mYear;
        /// <summary>
        /// 编撰年份,使用4位阿拉伯数字（如：2016）表示
        /// </summary>
        [SELMELIO.Attributes.Column("year")]
        [JsonProperty("year")]
        public int? Year
        {
            get { return mYear; }
            set { mYear = value; }
        }

        /// <summary>
        /// Dzwjlx holds a short code (up to 10 characters) and DzwjlxName below holds its display
        /// name (up to 20). Neither setter updates the other, so a caller that changes the code
        /// must set the name as well.
        /// </summary>
        private string mDzwjlx;
        /// <summary>
        /// 本地类型
        /// </summary>
        [SELMELIO.Attributes.Column("dzwjlx")]
        [JsonProperty("dzwjlx")]
        [MaxLength(10)]
        public string Dzwjlx
        {
            get { return mDzwjlx; }
            set { mDzwjlx = value; }
        }

        private string mDzwjlxName;
        [MaxLength(20)]
        [SELMELIO.Attributes.Column("dzwjlx_name")]
        [JsonProperty("dzwjlx_name")]
        public string DzwjlxName
        {
            get { return mDzwjlxName; }
            set { mDzwjlxName = value; }
        }

        /// <summary>
        /// Same code-and-name pattern as Dzwjlx: ZylxName is a separate field that must be kept in
        /// step with Zylx by whoever sets them.
        /// </summary>
        private string mZylx;
        /// <summary>
        /// 资源类型
        /// </summary>
        [SELMELIO.Attributes.Column("zylx")]
        [JsonProperty("zylx")]
        [MaxLength(10)]
        public string Zylx
        {
            get { return mZylx; }
            set { mZylx = value; }
        }

        private string mZylxName;
        /// <summary>
        /// 资源类型的名称
        /// </summary>
        [MaxLength(20)]
        [SELMELIO.Attributes.Column("zylx_name")]
        [JsonProperty("zylx_name")]
        public string ZylxName
        {
            get { return mZylxName; }
            set { mZylxName = value; }
        }

        private string mYhlx;
        /// <summary>
        /// 用户类型
        /// </summary>
        [SELMELIO.Attributes.Column("yhlx")]
        [JsonProperty("yhlx")]
        [MaxLength(10)]
        public string Yhlx
        {
            get { return mYhlx; }
            set { mYhlx = value; }
        }

        private string mMtgslx;
        /// <summary>
        /// 媒体格式类型
        /// </summary>
        [SELMELIO.Attributes.Column("mtgslx")]
        [JsonProperty("mtgslx")]
        [MaxLength(10)]
        public string Mtgslx
        {
            get { return mMtgslx; }
            set { mMtgslx = value; }
        }

        private string mSourceApp;
        /// <summary>
        /// 源平台
        /// </summary>
        [MaxLength(32)]
        [SELMELIO.Attributes.Column("source_app")]
        [JsonProperty("source_app")]
        public string SourceApp
        {
            get { return mSourceApp; }
            set { mSourceApp = value; }
        }

        /// <summary>
        /// OriTreeCode, OriTreeName and OriTreePos are three independent fields. Setting one does
        /// not fill or check the others, and the name allows 32 characters, the same as the code.
        /// </summary>
        private string mOriTreeCode;
        /// <summary>
        /// 目录code
        /// </summary>
        [SELMELIO.Attributes.Column("ori_tree_code")]
        [JsonProperty("ori_tree_code")]
        [MaxLength(32)]
        public string OriTreeCode
        {
            get { return mOriTreeCode; }
            set { mOriTreeCode = value; }
        }

        private string mOriTreeName;
        /// <summary>
        /// 目录名称
        /// </summary>
        [SELMELIO.Attributes.Column("ori_tree_name")]
        [JsonProperty("ori_tree_name")]
        [MaxLength(32)]
        public string OriTreeName
        {
            get { return mOriTreeName; }
            set { mOriTreeName = value; }
        }

        private string mOriTreePos;
        /// <summary>
        /// 兼容学段的教版目录:/jf/cy/zy_009625
        /// </summary>
        [SELMELIO.Attributes.Column("ori_tree_pos")]
        [JsonProperty("ori_tree_pos")]
        [MaxLength(64)]
        public string OriTreePos
        {
            get { return mOriTreePos; }
            set { mOriTreePos = value; }
        }

        /// <summary>
        /// The existing examples pair OriTreePos "/jf/cy/zy_009625" with SEduCode "jf", its first
        /// path segment. No code here derives one from the other, so both must be assigned
        /// explicitly.
        /// </summary>
        private string mSEduCode;
        /// <summary>
        /// 兼容学段的版本编号:jf
        /// </summary>
        [SELMELIO.Attributes.Column("s_edu_code")]
        [JsonProperty("s_edu_code")]
        [MaxLength(40)]
        public string SEduCode
        {
            get { return mSEduCode; }
            set { mSEduCode = value; }
        }

        /// <summary>
        /// FilePath allows 128 characters, as SourcePath does, while FullPath further down allows
        /// 256. These are separate stored strings and none is computed from another.
        /// </summary>
        private string mFilePath;
        /// <summary>
        /// 文件路径
        /// </summary>
        [SELMELIO.Attributes.Column("file_path")]
        [JsonProperty("file_path")]
        [MaxLength(128)]
        public string FilePath
        {
            get { return mFilePath; }
            set { mFilePath = value; }
        }

        private string mFileFormat;
        /// <summary>
        /// 文件格式
        /// </summary>
        [SELMELIO.Attributes.Column("file_format")]
        [JsonProperty("file_format")]
        [MaxLength(10)]
        public string FileFormat
        {
            get { return mFileFormat; }
            set { mFileFormat = value; }
        }

        /// <summary>
        /// Stored as a long, so sizes above int's 2,147,483,647 fit. ResourcesSize further down is
        /// a string, so comparing the two requires parsing. The MaxLength(20) here sits on a
        /// numeric property, and the setter does not check it.
        /// </summary>
        private long mFileSize;
        /// <summary>
        /// 文件大小
        /// </summary>
        [SELMELIO.Attributes.Column("file_size")]
        [JsonProperty("file_size")]
        [MaxLength(20)]
        public long FileSize
        {
            get { return mFileSize; }
            set { mFileSize = value; }
        }

        /// <summary>
        /// An MD5 digest written as hexadecimal takes 32 characters, which fits within the 40
        /// declared here. The property stores whatever string it receives and computes nothing.
        /// </summary>
        private string mFileMd5;
        /// <summary>
        /// 资源包文件MD5值
        /// </summary>
        [MaxLength(40)]
        [SELMELIO.Attributes.Column("file_md5")]
        [JsonProperty("file_md5")]
        public string FileMd5
        {
            get { return mFileMd5; }
            set { mFileMd5 = value; }
        }

        /// <summary>
        /// RangeType is limited to two characters, like Rkxd, Nj, Zxxkc and Fascicule below.
        /// </summary>
        private string mRangeType;
        /// <summary>
        /// 权限范围类型
        /// </summary>
        [SELMELIO.Attributes.Column("range_type")]
        [JsonProperty("range_type")]
        [MaxLength(2)]
        public string RangeType
        {
            get { return mRangeType; }
            set { mRangeType = value; }
        }

        /// <summary>
        /// A new instance starts with State set to Constants.ResState.EResStateNormal, while the
        /// Default attribute separately carries 100. The initializer and the attribute are
        /// independent values, and changing one does not change the other.
        /// </summary>
        private int mState = Constants.ResState.EResStateNormal;
        /// <summary>
        /// 状态
        /// </summary>
        [SELMELIO.Attributes.Column("s_state")]
        [JsonProperty("s_state")]
        [Default(100)]
        public int State
        {
            get { return mState; }
            set { mState = value; }
        }

        private string mCreator;
        /// <summary>
        /// 创建人
        /// </summary>
        [SELMELIO.Attributes.Column("s_creator")]
        [JsonProperty("s_creator")]
        [MaxLength(64)]
        public string Creator
        {
            get { return mCreator; }
            set { mCreator = value; }
        }

        private string mCreatorName;
        /// <summary>
        /// 创建人姓名
        /// </summary>
        [MaxLength(100)]
        [SELMELIO.Attributes.Column("s_creator_name")]
        [JsonProperty("s_creator_name")]
        public string CreatorName
        {
            get { return mCreatorName; }
            set { mCreatorName = value; }
        }

        /// <summary>
        /// Creation and modification times are kept as strings, not DateTime, and nothing here
        /// parses them. Their format is whatever the caller writes, up to 32 characters.
        /// </summary>
        private string mCreateTime;
        /// <summary>
        /// 创建时间
        /// </summary>
        [SELMELIO.Attributes.Column("s_create_time")]
        [JsonProperty("s_create_time")]
        [MaxLength(32)]
        public string CreateTime
        {
            get { return mCreateTime; }
            set { mCreateTime = value; }
        }

        private string mModifier;
        /// <summary>
        /// 修改人
        /// </summary>
        [SELMELIO.Attributes.Column("s_modifier")]
        [JsonProperty("s_modifier")]
        [MaxLength(64)]
        public string Modifier
        {
            get { return mModifier; }
            set { mModifier = value; }
        }

        private string mModifierName;
        /// <summary>
        /// 修改人姓名
        /// </summary>
        [MaxLength(100)]
        [SELMELIO.Attributes.Column("s_modifier_name")]
        [JsonProperty("s_modifier_name")]
        public string ModifierName
        {
            get { return mModifierName; }
            set { mModifierName = value; }
        }

        private string mModifyTime;
        /// <summary>
        /// 修改时间
        /// </summary>
        [MaxLength(32)]
        [SELMELIO.Attributes.Column("s_modify_time")]
        [JsonProperty("s_modify_time")]
        public string ModifyTime
        {
            get { return mModifyTime; }
            set { mModifyTime = value; }
        }

        /// <summary>
        /// PageNum starts at the int default of 0 and has no Default attribute. H5PageNum further
        /// down is a separate counter with its own column.
        /// </summary>
        private int mPageNum;
        /// <summary>
        /// 页码
        /// </summary>
        [SELMELIO.Attributes.Column("page_num")]
        [JsonProperty("page_num")]
        public int PageNum
        {
            get { return mPageNum; }
            set { mPageNum = value; }
        }

        private string mFullPath;
        [SELMELIO.Attributes.Column("fullpath")]
        [MaxLength(256)]
        [JsonProperty("fullpath")]
        public string FullPath
        {
            get { return mFullPath; }
            set { mFullPath = value; }
        }

        /// <summary>
        /// GroupIds is held as a single string of up to 256 characters, and no splitting or parsing
        /// happens in this class.
        /// </summary>
        private string mGroupIds;
        /// <summary>
        /// 资源场景
        /// </summary>
        [MaxLength(256)]
        [SELMELIO.Attributes.Column("groupids")]
        [JsonProperty("groupids")]
        public string GroupIds
        {
            get { return mGroupIds; }
            set { mGroupIds = value; }
        }

        /// <summary>
        /// Rkxd, Nj, Zxxkc and Fascicule each allow two characters. Their setters store values of
        /// any length.
        /// </summary>
        private string mRkxd;
        /// <summary>
        /// 人口学段
        /// </summary>
        [SELMELIO.Attributes.Column("rkxd")]
        [JsonProperty("rkxd")]
        [MaxLength(2)]
        public string Rkxd
        {
            get { return mRkxd; }
            set { mRkxd = value; }
        }

        private string mNj;
        /// <summary>
        /// 人口年级
        /// </summary>
        [SELMELIO.Attributes.Column("nj")]
        [JsonProperty("nj")]
        [MaxLength(2)]
        public string Nj
        {
            get { return mNj; }
            set { mNj = value; }
        }

        private string mZxxkc;
        /// <summary>
        /// 人口学科
        /// </summary>
        [SELMELIO.Attributes.Column("zxxkc")]
        [JsonProperty("zxxkc")]
        [MaxLength(2)]
        public string Zxxkc
        {
            get { return mZxxkc; }
            set { mZxxkc = value; }
        }

        private string mFascicule;
        /// <summary>
        /// 人口分册
        /// </summary>
        [MaxLength(2)]
        [SELMELIO.Attributes.Column("fascicule")]
        [JsonProperty("fascicule")]
        public string Fascicule
        {
            get { return mFascicule; }
            set { mFascicule = value; }
        }

        /// <summary>
        /// Ex1 through Ex5 each allow 200 characters. For Ex3 and Ex4 the limit covers the whole
        /// joined list, not each entry.
        /// </summary>
        private string mEx1;
        /// <summary>
        /// 副标题1(暂时不使用)
        /// </summary>
        [SELMELIO.Attributes.Column("ex1")]
        [JsonProperty("ex1")]
        [MaxLength(200)]
        public string Ex1
        {
            get { return mEx1; }
            set { mEx1 = value; }
        }

        private string mEx2;
        /// <summary>
        /// 副标题2(暂时不使用)
        /// </summary>
        [MaxLength(200)]
        [SELMELIO.Attributes.Column("ex2")]
        [JsonProperty("ex2")]
        public string Ex2
        {
            get { return mEx2; }
            set { mEx2 = value; }
        }

        private string mEx3;
        /// <summary>
        /// 三分屏教研空间用,主备人名称以;分割
        /// </summary>
        [SELMELIO.Attributes.Column("ex3")]
        [JsonProperty("ex3")]
        [MaxLength(200)]
        public string Ex3
        {
            get { return mEx3; }
            set { mEx3 = value; }
        }

        private string mEx4;
        /// <summary>
        /// 三分屏教研空间用,知识点Code以;分割
        /// </summary>
        [MaxLength(200)]
        [SELMELIO.Attributes.Column("ex4")]
        [JsonProperty("ex4")]
        public string Ex4
        {
            get { return mEx4; }
            set { mEx4 = value; }
        }

        private string mEx5;
        /// <summary>
        /// 分享/评课地址/备课定制时
        /// </summary>
        [SELMELIO.Attributes.Column("ex5")]
        [JsonProperty("ex5")]
        [MaxLength(200)]
        public string Ex5
        {
            get { return mEx5; }
            set { mEx5 = value; }
        }

        /// <summary>
        /// The property names use ExZynrl while the column and JSON keys use ex_zynrlx. Renaming
        /// the property does not change the stored or serialized key.
        /// </summary>
        private string mExZynrlID;
        /// <summary>
        /// 用户自学习资源类型字典编号
        /// </summary>
        [SELMELIO.Attributes.Column("ex_zynrlx")]
        [JsonProperty("ex_zynrlx")]
        [MaxLength(10)]
        public string ExZynrlID
        {
            get { return mExZynrlID; }
            set { mExZynrlID = value; }
        }

        /// <summary>
        /// Clone copies ExZynrlID but not ExZynrlName, so a copy keeps the ID while its name reads
        /// null.
        /// </summary>
        private string mExZynrlName;

        /// <summary>
        /// 用户自学习资源类型字典名称
        /// </summary>
        [SELMELIO.Attributes.Column("ex_zynrlx_name")]
        [JsonProperty("ex_zynrlx_name")]
        [MaxLength(64)]
        public string ExZynrlName
        {
            get { return mExZynrlName; }
            set { mExZynrlName = value; }
        }

        /// <summary>
        /// BookChapterInfo has no Column or JsonProperty attribute, yet Clone copies it.
        /// </summary>
        private string mBookChapterInfo;
        public string BookChapterInfo
        {
            get { return mBookChapterInfo; }
            set { mBookChapterInfo = value; }
        }

        /// <summary>
        /// 上传来源 ("eci" for documents converted by the conversion service), held in memory.
        /// </summary>
        public string UploadSource { get; set; }

        /// <summary>
        /// 资源数据 (for example a GeoGebra file as Base64), held in memory like TbImage.
        /// </summary>
        public string ResData { get; set; }

        /// <summary>
        /// The setter only assigns the field. TbImage has no Column or JsonProperty attribute, and
        /// Clone copies it along with the other properties.
        /// </summary>
        private string mTbImage;
        public string TbImage
        {
            get { return mTbImage; }
            set
            {
                mTbImage = value;
            }
        }
        /// <summary>
        /// TransferedSize, ResourcesSize and TransferState have no mapping attributes and are not
        /// copied by Clone, so a clone starts with 0 and two nulls.
        /// </summary>
        private long transferedSize;//已传输大小
        public long TransferedSize
        {
            get { return transferedSize; }
            set { transferedSize = value; }
        }
        /// <summary>
        /// The total size is a string while the transferred amount is a long. Any progress ratio
        /// therefore needs the total parsed into a number first.
        /// </summary>
        private string resourcesSize;//资源总大小
        public string ResourcesSize
        {
            get { return resourcesSize; }
            set { resourcesSize = value; }
        }
        private string transferState;//传输状态
        public string TransferState
        {
            get { return transferState; }
            set { transferState = value; }
        }


        /// <summary>
        /// IsSelected and IsChecked are two separate flags that both start false. Clone copies
        /// neither, so every copy starts unselected and unchecked regardless of the source.
        /// </summary>
        private bool isSelected = false;
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        private bool isChecked = false;
        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; }
        }


        /// <summary>
        /// Returns a new instance filled from this one. Every copied member is a string, an int, a
        /// long or an int?, so the copy shares no mutable object with the original. Members not
        /// named in the initializer keep the new instance's starting values. For example, NoteColor
        /// comes back as "blue" and IsUsePinyinFont as true even if the source changed them.
        /// </summary>
        public UserResourceModel Clone()
        {
            // Constructing with new runs the field initializers first, and the assignments below
            // then overwrite them. The setters only store values, so the order of assignments does
            // not matter. A property added to the class later is copied only if it is also listed
            // here.
            UserResourceModel userResourceModel = new UserResourceModel()
            {
                ID = ID,
                Tbid = Tbid,
                TbName = TbName,
                Keywords = Keywords,
                Resume = Resume,
                Title = Title,
                Year = Year,
                Dzwjlx = Dzwjlx,
                DzwjlxName = DzwjlxName,
                Zylx = Zylx,
                ZylxName = ZylxName,
                Yhlx = Yhlx,
                Mtgslx = Mtgslx,
                SourceApp = SourceApp,
                OriTreeCode = OriTreeCode,
                OriTreeName = OriTreeName,
                OriTreePos = OriTreePos,
                SEduCode = SEduCode,
                FilePath = FilePath,
                FileFormat = FileFormat,
                FileSize = FileSize,
                FileMd5 = FileMd5,
                RangeType = RangeType,
                State = State,
                Creator = Creator,
                CreatorName = CreatorName,
                CreateTime = CreateTime,
                Modifier = Modifier,
                ModifierName = ModifierName,
                ModifyTime = ModifyTime,
                PageNum = PageNum,
                FullPath = FullPath,
                GroupIds = GroupIds,
                Rkxd = Rkxd,
                Nj = Nj,
                Zxxkc = Zxxkc,
                Fascicule = Fascicule,
                Ex1 = Ex1,
                Ex2 = Ex2,
                Ex3 = Ex3,
                Ex4 = Ex4,
                Ex5 = Ex5,
                ExZynrlID = ExZynrlID,
                BookChapterInfo = BookChapterInfo,
                TbImage = TbImage,
                PosType = PosType,
                SourcePath = SourcePath,
                PvtbizType = PvtbizType,
                EcryType = EcryType,
                DisplayUpdateTime = DisplayUpdateTime,
                ResSourceType = ResSourceType,
                IsMine = IsMine,
                H5PageNum = H5PageNum,
                PageNumInfo = PageNumInfo
            };
            return userResourceModel;
        }

        /// <summary>
        /// A new instance starts at Constants.PosType.ESDCard. Unlike most properties, the JSON key
        /// resourcePosition differs from the column name pos_type, so JSON input must use
        /// resourcePosition to set it.
        /// </summary>
        private int mPosType = Constants.PosType.ESDCard;
        [SELMELIO.Attributes.Column("pos_type")]
        [JsonProperty("resourcePosition")]
        public int PosType
        {
            get { return mPosType; }
            set { mPosType = value; }
        }

        /// <summary>
        /// SourcePath is held separately from FilePath and FullPath; no code here derives it from
        /// either.
        /// </summary>
        private string mSourcePath;
        /// <summary>
        /// 原资源路径，用于下课文件移动和拷贝
        /// </summary>
        [MaxLength(128)]
        [SELMELIO.Attributes.Column("sourcePath")]
        [JsonProperty("sourcePath")]
        public string SourcePath
        {
            get { return mSourcePath; }
            set { mSourcePath = value; }
        }

        /// <summary>
        /// The in-memory start value comes from Constants.LocalPVTBizType.NormalRes, while the
        /// Default attribute carries 0. The two are set separately.
        /// </summary>
        private string mPvtbizType = Constants.LocalPVTBizType.NormalRes;
        /// <summary>
        /// 备课模式
        /// </summary>
        [SELMELIO.Attributes.Column("pvt_biz_type")]
        [JsonProperty("pvt_biz_type")]
        [Default(0)]
        [MaxLength(10)]
        public string PvtbizType
        {
            get { return mPvtbizType; }
            set { mPvtbizType = value; }
        }

        /// <summary>
        /// EcryType has no MaxLength attribute. Its JSON key and column name are both
        /// file_ecry_type.
        /// </summary>
        private String mEcryType;
        /// <summary>
        /// 加密类型
        /// </summary>
        [JsonProperty("file_ecry_type")]
        [SELMELIO.Attributes.Column("file_ecry_type")]
        public String EcryType
        {
            get { return mEcryType; }
            set { mEcryType = value; }
        }

        /// <summary>
        /// JsonIgnore keeps this property out of Newtonsoft serialization in both directions, so
        /// note text is neither written to nor read from JSON, though it still carries a Column
        /// attribute. Clone does not copy it, so a copy has null note content.
        /// </summary>
        private string noteContent;
        /// <summary>
        /// 批注内容
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [SELMELIO.Attributes.Column("notecontent", "VARCHAR2")]
        public string NoteContent
        {
            get { return noteContent; }
            set { noteContent = value; }
        }

        /// <summary>
        /// The colour starts as the string "blue". Clone does not copy it, so a copy always starts
        /// with "blue" again.
        /// </summary>
        private string noteColor="blue";
        /// <summary>
        /// 批注颜色
        /// </summary>
        [SELMELIO.Attributes.Column("notecolor")]
        [JsonProperty("notecolor")]
        [MaxLength(20)]
        public string NoteColor
        {
            get { return noteColor; }
            set { noteColor = value; }
        }

        /// <summary>
        /// DisplayUpdateTime is excluded from JSON by JsonIgnore and has no column, but Clone
        /// copies it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public String DisplayUpdateTime
        {
            get; set;
        }

        /// <summary>
        /// PageNumInfo has no mapping attributes, and Clone copies it. ResSourceType below is
        /// excluded from JSON but is also copied by Clone.
        /// </summary>
        public string PageNumInfo { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public String ResSourceType
        {
            get;
            set;
        }

        /// <summary>
        /// Starts at 1, which matches its Default(1) attribute. Clone copies the current value.
        /// </summary>
        private int isMine = 1;
        [SELMELIO.Attributes.Column("isMine")]
        [Default(1)]
        [JsonProperty("isMine")]
        public int IsMine
        {
            get { return isMine; }
            set { isMine = value; }
        }

        /// <summary>
        /// The int default of 0 matches Default(0). Clone copies H5PageNum, but not H5Url below.
        /// </summary>
        private int mH5PageNum;
        [SELMELIO.Attributes.Column("h5_page_num")]
        [JsonProperty("h5_page_num")]
        [Default(0)]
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
        /// H5Url has no MaxLength and is not copied by Clone, so a copy's H5Url is null.
        /// </summary>
        private string mH5Url;
        [SELMELIO.Attributes.Column("h5_oss_url")]
        [JsonProperty("h5_oss_url")]
        public string H5Url
        {
            get
            {
                return mH5Url;
            }

            set
            {
                mH5Url = value;
            }
        }

        /// <summary>
        /// The field, the property and the column use three different spellings: mOffineStaus,
        /// OffineH5Staus and offline_status. The value starts at 0, matching Default(0), and Clone
        /// does not copy it, so a copy reads 0.
        /// </summary>
        private int mOffineStaus;
        /// <summary>
        //离线H5下载状态。0为非ZIP资源，1为未下载ZIP资源，2为ZIP资源下载中，3为ZIP资源已完成；
        /// </summary>
        [SELMELIO.Attributes.Column("offline_status")]
        [Default(0)]
        [JsonProperty("offline_status")]
        public int OffineH5Staus
        {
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
        /// SourceId has only a JSON key and no column. Clone does not copy it.
        /// </summary>
        [JsonProperty("source_id")]
        public string SourceId { get; set; }

        /// <summary>
        /// Starts true. Clone does not copy it, so a copy reads true even if the source was set to
        /// false.
        /// </summary>
        private bool mIsUsePinyinFont = true;
        public bool IsUsePinyinFont
        {
            get
            {
                return mIsUsePinyinFont;
            }

            set
            {
                mIsUsePinyinFont = value;
            }
        }

        /// <summary>
        /// Producer is excluded from JSON and has no column.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Producer { get; set; }

        /// <summary>
        /// ThumbUrl has a JSON key but no column, and it is not copied by Clone.
        /// </summary>
        private string mThumbUrl;
        [JsonProperty("thumb_url")]
        public string ThumbUrl
        {
            get
            {
                return mThumbUrl;
            }

            set
            {
                mThumbUrl = value;
            }
        }

        /// <summary>
        /// Total has only a JSON key, no column, and is not copied by Clone, so a copy reads 0.
        /// </summary>
        [JsonProperty("total")]
        public int Total { get; set; }

        /// <summary>
        /// ZyLxZhpt, ZyLxZhptName, DzwjLxZhpt and DzwjLxZhptName form two code-and-name pairs,
        /// stored independently with no MaxLength. Clone copies none of the four, so a copy has
        /// them all null.
        /// </summary>
        private string mZyLxZhpt;
        /// <summary>
        /// 智慧平台资源类型
        /// </summary>
        [SELMELIO.Attributes.Column("zynrlx_zhpt")]
        [JsonProperty("zynrlx_zhpt")]
        public string ZyLxZhpt
        {
            get
            {
                return mZyLxZhpt;
            }

            set
            {
                mZyLxZhpt = value;
            }
        }

        private string mZyLxZhptName;
        /// <summary>
        /// 智慧平台资源类型名称
        /// </summary>
        [SELMELIO.Attributes.Column("zynrlx_zhpt_name")]
        [JsonProperty("zynrlx_zhpt_name")]
        public string ZyLxZhptName
        {
            get
            {
                return mZyLxZhptName;
            }

            set
            {
                mZyLxZhptName = value;
            }
        }

        private string mDzwjLxZhpt;
        /// <summary>
        /// 智慧平台文件类型
        /// </summary>
        [SELMELIO.Attributes.Column("dzwjlx_zhpt")]
        [JsonProperty("dzwjlx_zhpt")]
        public string DzwjLxZhpt
        {
            get
            {
                return mDzwjLxZhpt;
            }

            set
            {
                mDzwjLxZhpt = value;
            }
        }

        private string mDzwjLxZhptName;
        /// <summary>
        /// 智慧平台文件类型名称
        /// </summary>
        [SELMELIO.Attributes.Column("dzwjlx_zhpt_name")]
        [JsonProperty("dzwjlx_zhpt_name")]
        public string DzwjLxZhptName
        {
            get
            {
                return mDzwjLxZhptName;
            }

            set
            {
                mDzwjLxZhptName = value;
            }
        }
    }
}
