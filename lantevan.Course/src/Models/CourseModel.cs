/*
 * Defines the data shapes for a course package and its resources. They serve as bindable view
 * models and as JSON payloads, and CourseModel is also mapped to the course_package table through
 * Column attributes. Most setters store the value and then call OnPropertyChanged with a lambda
 * naming the property. CourseModel builds BookChapterInfo from its textbook and chapter fields
 * whenever TbName or ChapterName is set, and holds its resources in an ObservableCollection of
 * CourseResModel. Both model classes copy themselves by a Newtonsoft JSON round-trip, so members
 * marked JsonIgnore come back at their defaults in the copy. CourseResCommitModel is a small plain
 * object carrying only a resource's id, type and remarks.
 */
using System.Collections.ObjectModel;

using Newtonsoft.Json;
using SELMELIO.Attributes;
using System.Linq.Expressions;
using SELMELIO.Models;
using SELMELIO.Utilities;

namespace lantevan.Course.Models
{
    /// <summary>
    /// 课程
    /// </summary>
    [Table("course_package")]
    public class CourseModel:BaseModel
    {
        /// <summary>
        /// Backing fields for the notifying properties below. These string fields have no
        /// initialiser, so an unassigned Id, Title, Tbid, TbName, ChapterId or ChapterName reads as
        /// null, and the int fields read as zero.
        /// </summary>
        private string mId;
        private string mTitle;
        private string mTbid;
        private string mTbName;
        private string mChapterId;
        private string mChapterName;
        private int mState;
        private int mCourseType;
        private int mQuoteCount;
        private int mCourseSource;

        /// <summary>
        /// 课程ID
        /// </summary>
        [JsonProperty("id")]
        [Column("id")]
        public string Id
        {
            get { return mId; }
            set
            {
                // The field is stored before OnPropertyChanged is called, so a handler that reads
                // Id during the notification already sees the new value; every notifying setter in
                // this file keeps this order.
                mId = value;
                // Passing a lambda rather than a string literal ties the notification to the
                // property itself, so renaming the property cannot leave a stale name here.
                OnPropertyChanged(() => this.Id);
            }
        }
        /// <summary>
        /// 课程名称
        /// </summary>
        [JsonProperty("title")]
        [Column("title")]
        public string Title
        {
            get { return mTitle; }
            set
            {
                mTitle = value;
                OnPropertyChanged(() => this.Title);
            }
        }
        /// <summary>
        /// 课本ID
        /// </summary>
        [JsonProperty("tb_id")]
        [Column("tb_id")]
        public string Tbid
        {
            get { return mTbid; }
            set
            {
                mTbid = value;
                OnPropertyChanged(() => this.Tbid);
            }
        }
        /// <summary>
        /// 课本名称
        /// </summary>
        [JsonProperty("tb_name")]
        [Column("tb_name")]
        public string TbName
        {
            get { return mTbName; }
            set
            {
                mTbName = value;
                OnPropertyChanged(() => this.TbName);
                // A null or empty textbook name clears BookChapterInfo outright. A non-empty name
                // rebuilds it only when a chapter name is present and Tbid is exactly 13
                // characters long. If those checks fail, the previous BookChapterInfo is left
                // untouched rather than cleared.
                if (string.IsNullOrEmpty(value))
                {
                    BookChapterInfo = string.Empty;
                }
                else
                {
                    if (!string.IsNullOrEmpty(this.ChapterName)&&
                        !string.IsNullOrEmpty(this.Tbid) && 
                        this.Tbid.Length==13 && 
                        !string.IsNullOrEmpty(this.ChapterName))
                    {
                        // For example, TbName "Math 7A", ChapterName "Unit 2" and a 13-character
                        // Tbid give "Math 7A -- Unit 2"; the incoming value is used, which equals
                        // the field just stored.
                        BookChapterInfo = string.Format("{0} -- {1}", value, this.ChapterName);
                    }                    
                }
            }
        }

        /// <summary>
        /// Initialised to an empty string, like mShoolName and mGroupIds below, so an unassigned
        /// school id, school name or group id list reads as "" rather than null.
        /// </summary>
        private string mSchoolId = string.Empty;
        [JsonProperty("sch_id")]
        [Column("sch_id")]
        public string SchoolId
        {
            get { return mSchoolId; }
            set
            {
                mSchoolId = value;
                OnPropertyChanged(() => SchoolId);
            }
        }
        private string mShoolName = string.Empty;
        [JsonProperty("sch_name")]
        [Column("sch_name")]
        public string ShoolName
        {
            get { return mShoolName; }
            set
            {
                mShoolName = value;
                OnPropertyChanged(() => ShoolName);
            }
        }

        /// <summary>
        /// All group ids travel in this single string; nothing in this file splits, parses or
        /// validates it.
        /// </summary>
        private string mGroupIds = string.Empty;
        [JsonProperty("group_ids")]
        [Column("group_ids")]
        public string GroupIds
        {
            get { return mGroupIds; }
            set
            {
                mGroupIds = value;
                OnPropertyChanged(() => GroupIds);
            }
        }

        /// <summary>
        /// 章节ID
        /// </summary>
        [JsonProperty("ori_tree_code")]
        [Column("ori_tree_code")]
        public string ChapterId
        {
            get { return mChapterId; }
            set
            {
                mChapterId = value;
                OnPropertyChanged(() => this.ChapterId);
            }
        }
        /// <summary>
        /// 章节名称
        /// </summary>
        [JsonProperty("ori_tree_name")]
        [Column("ori_tree_name")]
        public string ChapterName
        {
            get { return mChapterName; }
            set
            {
                mChapterName = value;
                OnPropertyChanged(() => this.ChapterName);
                // Mirrors the TbName setter: an empty chapter name clears BookChapterInfo, but a
                // rebuild here also needs a non-empty ChapterId. Each setter only reads the other
                // fields, so the result depends on assignment order. If ChapterName is set before
                // Tbid or ChapterId, its rebuild is skipped. BookChapterInfo is then filled only
                // by a later TbName assignment made while the 13-character Tbid is already
                // present.
                if (string.IsNullOrEmpty(value))
                {
                    BookChapterInfo = string.Empty;
                }
                else
                {
                    if (!string.IsNullOrEmpty(this.TbName) &&
                        !string.IsNullOrEmpty(this.Tbid) &&
                        this.Tbid.Length == 13 &&
                        !string.IsNullOrEmpty(this.ChapterId))
                    {
                        // The text joins the stored TbName with the incoming chapter name, so
                        // "Math 7A" and "Unit 2" become "Math 7A -- Unit 2".
                        BookChapterInfo = string.Format("{0} -- {1}", TbName, value);
                    }                    
                }

            }
        }

        /// <summary>
        /// 课程状态
        /// </summary>
        [JsonProperty("s_state")]
        [Column("s_state")]
        public int State
        {
            get { return mState; }
            set 
            {
                mState = value; 
                OnPropertyChanged(() => this.State); 
            }
        }

        /// <summary>
        /// 课程类型
        /// </summary>
        [JsonProperty("course_type")]
        [Column("course_type")]
        [Default(0)]
        public int CourseType
        {
            get { return mCourseType; }
            set
            {
                mCourseType = value;
                OnPropertyChanged(() => this.CourseType);
            }
        }

        /// <summary>
        /// The field starts at "0", the same value as the Default attribute, so a newly constructed
        /// model already carries it before anything is loaded.
        /// </summary>
        private string mRangeType = "0";
        /// <summary>
        /// 适用范围
        /// </summary>
        [JsonProperty("range_type")]
        [Column("range_type")]
        [Default("0")]
        public string RangeType
        {
            get { return mRangeType; }
            set
            {
                mRangeType = value;
                OnPropertyChanged(() => RangeType);
            }

        }

        /// <summary>
        /// 课程来源
        /// </summary>
        [JsonProperty("course_source")]
        [Column("course_source")]
        [Default("0")]
        public int CourseSource
        {
            get { return mCourseSource; }
            set
            {
                mCourseSource = value;
                OnPropertyChanged(() => this.CourseSource);
            }
        }

        /// <summary>
        /// 引用次数
        /// </summary>
        [JsonProperty("quote_numb")]
        [Column("quote_numb")]
        public int QuoteCount
        {
            get { return mQuoteCount; }
            set
            {
                mQuoteCount = value;
                OnPropertyChanged(() => this.QuoteCount);
            }
        }

        /// <summary>
        /// IsSelected and NewAddCourse are marked JsonIgnore. They are never read from or written
        /// to JSON, so a Clone always returns them as false.
        /// </summary>
        private bool mIsSelected;
        [JsonIgnore]
        public bool IsSelected
        {
            get { return mIsSelected; }
            set 
            {
                mIsSelected = value;
                OnPropertyChanged(() => this.IsSelected);
            }
        }

        private bool mNewAddCourse;
        [JsonIgnore]
        public bool NewAddCourse
        {
            get { return mNewAddCourse; }
            set
            {
                mNewAddCourse = value;
                OnPropertyChanged(() => this.NewAddCourse);
            }
        }

        /// <summary>
        /// 课程创建信息
        /// </summary>
        [JsonProperty("s_creator")]
        [Column("s_creator")]
        public string Creator { get; set; }
        /// <summary>
        /// Creator, CreatorName, CreateTime and Modifier are plain auto-properties that call no
        /// OnPropertyChanged, so a bound view is not told when they change. Times are kept as
        /// strings exactly as received, with no parsing.
        /// </summary>
        [JsonProperty("s_creator_name")]
        [Column("s_creator_name")]
        public string CreatorName { get; set; }
        [JsonProperty("s_create_time")]
        [Column("s_create_time")]
        public string CreateTime { get; set; }
        
        /// <summary>
        /// 课程修改信息
        /// </summary>
        [JsonProperty("s_modifier")]
        [Column("s_modifier")]
        public string Modifier { get; set; }
        /// <summary>
        /// ModifierName and ModifyTime have explicit backing fields, but their setters also skip
        /// OnPropertyChanged.
        /// </summary>
        private string mModifierName;
        [JsonProperty("s_modifier_name")]
        [Column("s_modifier_name")]
        public string ModifierName
        {
            get { return mModifierName; }
            set 
            {
                mModifierName = value;
            }
        }
        private string mModifyTime;
        [JsonProperty("s_modify_time")]
        [Column("s_modify_time")]
        public string ModifyTime
        {
            get { return mModifyTime; }
            set 
            {
                mModifyTime = value;
            }
        }

        /// <summary>
        /// Starts empty and carries no Column or JsonProperty attribute. It is filled only by the
        /// TbName and ChapterName setters, or by direct assignment, so a course without complete
        /// textbook data reads as "".
        /// </summary>
        private string mBookChapterInfo = string.Empty;
        
        /// <summary>
        /// 显示和编辑界面显示的信息
        /// </summary>
        public string BookChapterInfo
        {
            get { return mBookChapterInfo; }
            set
            {
                mBookChapterInfo = value;
                OnPropertyChanged(() => this.BookChapterInfo);
            }
        }

        /// <summary>
        /// ResCount is a stored value loaded from res_count; nothing in this class keeps it equal
        /// to ResLst.Count.
        /// </summary>
        private int mResCount;
        /// <summary>
        /// 资源数量
        /// </summary>
        [JsonProperty("res_count")]
        [Column("res_count")]
        public int ResCount
        {
            get { return mResCount; }
            set
            {
                mResCount = value;
                OnPropertyChanged(() => ResCount);
            }
        }

        /// <summary>
        /// The collection starts empty, so items can be added to ResLst without a null check.
        /// Assigning a new collection replaces the instance and notifies ResLst, so bindings move
        /// to the new instance. The JSON key res_info maps to this collection, while the table
        /// column of the same name maps to the ResInfo string; nothing in this file converts
        /// between the two.
        /// </summary>
        private ObservableCollection<CourseResModel> mResLst = new ObservableCollection<CourseResModel>();
        /// <summary>
        /// 资源集合
        /// </summary>
        [JsonProperty("res_info")]
        public ObservableCollection<CourseResModel> ResLst
        {
            get { return mResLst; }
            set
            {
                mResLst = value;
                OnPropertyChanged(() => ResLst);
            }
        }

        /// <summary>
        /// 要序列化json对象需要的对象
        /// </summary>
        [JsonIgnore]
        [Column("res_info")]
        public string ResInfo { get; set; }

        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns></returns>
        public CourseModel Clone()
        {
            // Copies by serializing to JSON and reading it back, which yields a separate object
            // graph, including new CourseResModel items in ResLst. IsSelected, NewAddCourse and
            // ResInfo are JsonIgnore and come back at their defaults. Deserialization goes through
            // the setters, so TbName and ChapterName apply their BookChapterInfo rules again on
            // the copy.
            string json = JsonConvert.SerializeObject(this);
            return JsonConvert.DeserializeObject<CourseModel>(json);
        }
    }

    /// <summary>
    /// 课程资源
    /// </summary>
    public class CourseResModel : BaseModel
    {
        /// <summary>
        /// Uses the same store-then-notify pattern as CourseModel. This class has JSON names only
        /// and no Column attributes, so none of its properties is mapped to a table column here.
        /// </summary>
        private string mId;
        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty("id")]
        public string Id
        {
            get { return mId; }
            set
            {
                mId = value;
                OnPropertyChanged(() => Id);
            }
        }

        private string mTitle;
        /// <summary>
        /// 标题
        /// </summary>
        [JsonProperty("title")]
        public string Title
        {
            get { return mTitle; }
            set
            {
                mTitle = value;
                OnPropertyChanged(() => Title);
            }
        }

        private string mRemarks = string.Empty;
        /// <summary>
        /// 备注
        /// </summary>
        [JsonProperty("remarks")]
        public string Remarks
        {
            get { return mRemarks; }
            set
            {
                mRemarks = value;
                OnPropertyChanged(() => Remarks);
            }
        }

        /// <summary>
        /// Read from and written to the JSON key "type", the same key CourseResCommitModel uses for
        /// its ResLyId.
        /// </summary>
        private string mResLyId;
        /// <summary>
        /// 资源来源ID
        /// </summary>
        [JsonProperty("type")]
        public string ResLyId
        {
            get { return mResLyId; }
            set
            {
                mResLyId = value;
                OnPropertyChanged(() => ResLyId);
            }
        }

        private string mResLYTitle;
        /// <summary>
        /// 资源来源
        /// </summary>
        [JsonProperty("source_name")]
        public string ResLYTitle
        {
            get { return mResLYTitle; }
            set
            {
                mResLYTitle = value;
                OnPropertyChanged(() => ResLYTitle);
            }
        }

        private string mResPath;
        /// <summary>
        /// 资源路径
        /// </summary>
        [JsonProperty("file_path")]
        public string ResPath
        {
            get { return mResPath; }
            set
            {
                mResPath = value;
                OnPropertyChanged(() => ResPath);
            }
        }

        private string mZynrlxId;
        /// <summary>
        /// 资源内容类型
        /// </summary>
        [JsonProperty("ex_zynrlx")]
        public string ZynrlxId
        {
            get { return mZynrlxId; }
            set
            {
                mZynrlxId = value;
                OnPropertyChanged(() => ZynrlxId);
            }
        }

        private string mZynrlxName;
        /// <summary>
        /// 资源内容名称
        /// </summary>
        [JsonProperty("ex_zynrlx_name")]
        public string ZynrlxName
        {
            get { return mZynrlxName; }
            set
            {
                mZynrlxName = value;
                OnPropertyChanged(() => ZynrlxName);
            }
        }

        private string mFileFormat;
        /// <summary>
        /// 资源格式
        /// </summary>
        [JsonProperty("file_format")]
        public string FileFormat
        {
            get { return mFileFormat; }
            set
            {
                mFileFormat = value;
                OnPropertyChanged(() => FileFormat);
                // A non-null format recomputes ResImage through
                // ResourcesHelper.GetResIconByExtension; a null format skips the lookup and keeps
                // whatever ResImage held before. ResImage is JsonIgnore, so this setter is what
                // restores it when a copy or any JSON payload containing file_format is
                // deserialized.
                if (FileFormat != null)
                {
                    ResImage = ResourcesHelper.GetResIconByExtension(FileFormat);
                }
            }
        }

        private string mResImage;
        /// <summary>
        /// 资源图片地址
        /// </summary>
        [JsonIgnore]
        public string ResImage
        {
            get { return mResImage; }
            set
            {
                mResImage = value;
                this.OnPropertyChanged(() => ResImage);
            }
        }

        /// <summary>
        /// 资源关联ID
        /// </summary>
        [JsonProperty("source_id")]
        public string SourceId { get; set; }

        private string mDzwjlx;
        /// <summary>
        /// 电子文件类型
        /// </summary>
        [JsonProperty("dzwjlx")]
        public string Dzwjlx
        {
            get { return mDzwjlx; }
            set
            {
                mDzwjlx = value;
                OnPropertyChanged(() => Dzwjlx);
            }
        }

        private string mDzwjlxName;
        /// <summary>
        /// 电子文件类型名称
        /// </summary>
        [JsonProperty("dzwjlx_name")]
        public string DzwjlxName
        {
            get { return mDzwjlxName; }
            set
            {
                mDzwjlxName = value;
                OnPropertyChanged(() => DzwjlxName);
            }
        }

        /// <summary>
        /// UpEnable and DownEnable start as true and are JsonIgnore, so a new or cloned resource
        /// has both move buttons enabled until something sets them otherwise.
        /// </summary>
        private bool mUpEnable = true;
        /// <summary>
        /// 上移按钮是否可用
        /// </summary>
        [JsonIgnore]
        public bool UpEnable
        {
            get { return mUpEnable; }
            set
            {
                mUpEnable = value;
                OnPropertyChanged(() => UpEnable);
            }
        }

        private bool mDownEnable = true;
        /// <summary>
        /// 下移按钮是否可用
        /// </summary>
        [JsonIgnore]
        public bool DownEnable
        {
            get { return mDownEnable; }
            set
            {
                mDownEnable = value;
                OnPropertyChanged(() => DownEnable);
            }
        }

        /// <summary>
        /// Seq is serialized as "seq" and changes only through this setter; the class does not
        /// renumber other resources when one is moved.
        /// </summary>
        private int mSeq;
        /// <summary>
        /// 排序字段
        /// </summary>
        [JsonProperty("seq")]
        public int Seq
        {
            get { return mSeq; }
            set
            {
                mSeq = value;
                OnPropertyChanged(() => Seq);
            }
        }

        /// <summary>
        /// 课本ID
        /// </summary>
        [JsonProperty("tb_id")]
        public string TbId { get; set; }

        /// <summary>
        /// 章节ID
        /// </summary>
        [JsonProperty("ori_tree_code")]
        public string OriTreeCode { get; set; }

        /// <summary>
        /// 章节名称
        /// </summary>
        [JsonProperty("ori_tree_name")]
        public string OriTreeName { get; set; }

        /// <summary>
        /// Starts as true and is JsonIgnore, so every deserialized or cloned resource shows its
        /// remark until the flag is switched off.
        /// </summary>
        private bool mShowRemark = true;
        /// <summary>
        /// 是否显示备注
        /// </summary>
        [JsonIgnore]
        public bool ShowRemark
        {
            get { return mShowRemark; }
            set
            {
                mShowRemark = value;
                OnPropertyChanged(() => ShowRemark);
            }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        [JsonProperty("s_creator")]
        public string UserId { get; set; }

        /// <summary>
        /// H5PageNum and OffineH5Staus are plain ints, so they read as zero when the payload omits
        /// h5_page_num or offline_status.
        /// </summary>
        private int mH5PageNum;
        /// <summary>
        /// H5总页数
        /// </summary>
        [JsonProperty("h5_page_num")]
        public int H5PageNum
        {
            get { return mH5PageNum; }
            set
            {
                mH5PageNum = value;
                OnPropertyChanged(() => H5PageNum);
            }
        }

        private int mOffineStaus;
        /// <summary>
        /// H5离线化状态
        /// </summary>
        [JsonProperty("offline_status")]
        public int OffineH5Staus
        {
            get { return mOffineStaus; }
            set
            {
                mOffineStaus = value;
                OnPropertyChanged(() => OffineH5Staus);
            }
        }

        /// <summary>
        /// Unlike UpEnable, DownEnable and ShowRemark, this flag has no JsonIgnore and no
        /// JsonProperty, so it keeps its value through a JSON round-trip instead of resetting.
        /// </summary>
        private bool mShowSyncBtn;
        /// <summary>
        /// 离线推送按钮是否显示
        /// </summary>
        public bool ShowSyncBtn
        {
            get { return mShowSyncBtn; }
            set
            {
                mShowSyncBtn = value;
                OnPropertyChanged(() => ShowSyncBtn);
            }
        }

        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns></returns>
        public CourseResModel Clone()
        {
            // Round-trips through JSON the same way CourseModel.Clone does. The copy's setters run
            // during deserialization, so ResImage is rebuilt from FileFormat, while UpEnable,
            // DownEnable and ShowRemark return to true.
            string json = JsonConvert.SerializeObject(this);
            return JsonConvert.DeserializeObject<CourseResModel>(json);
        }
    }

    #region 提交对象
    /// <summary>
    /// 提交课程资源对象
    /// </summary>
    public class CourseResCommitModel
    {
        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// 资源来源ID
        /// </summary>
        [JsonProperty("type")]
        public string ResLyId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [JsonProperty("remarks")]
        public string Remarks { get; set; }
    }
    #endregion
}
