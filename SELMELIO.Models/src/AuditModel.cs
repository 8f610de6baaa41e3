/*
 * Describes one audit request record together with its display state. Properties tagged with
 * Column and JsonProperty map to the "audit" table and to the server's JSON under matching names,
 * with ObjectId as the primary key. The remaining members are view-side data: JsonIgnore'd
 * annotation coordinates, a visibility flag, image collections, the requester's name and a derived
 * state text. Most properties are plain field wrappers; only ImageFileUrl and ImagesFullUrls go
 * through SetProperty. StateText is recomputed from ReviewResultName and ObjectType whenever
 * ReviewResultName is set, so the order in which those two are assigned matters.
 */
using SELMELIO.Attributes;
using SELMELIO.Enums;
using SELMELIO.Utilities;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Windows;

namespace SELMELIO.Models
{
    [Table("audit")]
    public class AuditModel : BaseModel
    {
        /// <summary>
        /// The literal repeats the Table attribute on the class, so renaming the table means
        /// changing both places.
        /// </summary>
        public static readonly new string TableName = "audit";

        #region 私有字段
        private string title;
        private string mAuditContent;
        private string mPos;
        private int isResourceOnline;
        private string auditUserId;
        private int pageNum;
        private int objectType;
        private int state;
        private string objectId;
        /// <summary>
        /// 文件大小
        /// </summary>
        private long mFileSize = 0;
        private string tbId;
        private string mChapterId;
        private string groupId;
        private string id;
        private string mCreateTime;
        private string mModifyTime;
        private string resultCode;
        private string msg;

        /// <summary>
        /// A public field, so Json.NET includes it when serializing; its value is read from
        /// App.DeviceType as each instance is constructed and cannot be reassigned afterwards.
        /// </summary>
        public readonly string DeviceType = App.DeviceType;     // 设备类型

        private float left;
        private float top;
        private float right;
        private Visibility mQuestionvisibility;
        private string review_result_name;
        #endregion

        #region 数据库，与服务是对应
        /// <summary>
        /// 与服务器及状态表ID对应
        /// </summary>
        [JsonProperty(propertyName: "id")]
        public string Id { get => id; set => id = value; }


        /// <summary>
        /// 审核数据ID,一般为章节或题库id
        /// </summary>
        [PrimaryKey]
        [NotNull]
        [Column("ObjectId")]
        [JsonProperty(propertyName: "ObjectId")]
        public string ObjectId
        {
            get
            {
                return objectId;
            }
            // The attributes mark this as primary key and NotNull, but the setter itself performs
            // no check and accepts null.
            set
            {
                objectId = value;
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Column("State")]
        [JsonProperty(propertyName: "State")]
        public int State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// 对象类型
        /// </summary>
        [Column("ObjectType")]
        [NotNull]
        [JsonProperty(propertyName: "ObjectType")]
        public int ObjectType
        {
            get { return objectType; }
            set { objectType = value; }
        }

        /// <summary>
        /// 请求人id
        /// </summary>
        [Column("AuditUserId")]
        [JsonProperty(propertyName: "AuditUserId")]
        public string AuditUserId
        {
            get { return auditUserId; }
            set { this.auditUserId = value; }
        }

        /// <summary>
        /// 总页面数
        /// </summary>
        [Column("PageNum")]
        [JsonProperty(propertyName: "PageNum")]
        public int PageNum
        {
            get { return pageNum; }
            set { pageNum = value; }
        }

        /// <summary>
        /// 线上资源请求 0线下1线上
        /// </summary>
        [Column("IsResourceOnline")]
        [JsonProperty(propertyName: "IsResourceOnline")]
        public int IsResourceOnline
        {
            get { return isResourceOnline; }
            set { this.isResourceOnline = value; }
        }

        /// <summary>
        /// 文件大小 单位是kb
        /// </summary>
        [Column("FileSize")]
        [JsonProperty(propertyName: "FileSize")]
        public long FileSize
        {
            get { return mFileSize; }
            set { this.mFileSize = value; }
        }


        [Column("Title")]
        [JsonProperty(propertyName: "Title")]
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// 内容
        /// </summary>
        [Column("AuditContent")]
        [JsonProperty(propertyName: "AuditContent")]
        public string AuditContent
        {
            get { return mAuditContent; }
            set { mAuditContent = value; }
        }

        /// <summary>
        /// 批注的位置
        /// </summary>
        [Column("Pos")]
        [JsonProperty(propertyName: "Pos")]
        public string Pos
        {
            get { return mPos; }
            set { mPos = value; }
        }

        /// <summary>
        /// 对应知识点（章，节）
        /// </summary>
        [Column("TbId")]
        [JsonProperty(propertyName: "TbId")]
        public string TbId
        {
            get { return tbId; }
            set { tbId = value; }
        }

        /// <summary>
        /// 对应章(书)
        /// </summary>
        [Column("ChapterId")]
        [JsonProperty(propertyName: "ChapterId")]
        public string ChapterId
        {
            get { return mChapterId; }
            set { mChapterId = value; }
        }

        /// <summary>
        /// 区域
        /// </summary>
        [Column("GroupId")]
        [JsonProperty(propertyName: "GroupId")]
        public string GroupId
        {
            get { return groupId; }
            set { groupId = value; }
        }

        /// <summary>
        /// ResultCode and Msg carry no Column or JsonProperty attribute, unlike their neighbours in
        /// this region; Json.NET still matches them by property name.
        /// </summary>
        public string ResultCode
        {
            get { return resultCode; }
            set { resultCode = value; }
        }

        public string Msg
        {
            get { return msg; }
            set { msg = value; }
        }
        #endregion

        #region 其它字段

        /// <summary>
        /// 批注的坐下左右位置
        /// </summary>
        [JsonIgnore]
        public float Left { get => left; set => left = value; }

        /// <summary>
        /// Left, Right and Top are all JsonIgnore'd, so annotation coordinates are neither written
        /// to nor read from the server JSON.
        /// </summary>
        [JsonIgnore]
        public float Right { get => right; set => right = value; }

        [JsonIgnore]
        public float Top { get => top; set => top = value; }

        /// <summary>
        /// Excluded from JSON, and its setter is private, so only code inside this class can change
        /// it.
        /// </summary>
        [JsonIgnore]
        public Visibility Questionvisibility { get => mQuestionvisibility; private set => mQuestionvisibility = value; }
        #endregion

        /// <summary>
        /// 请求时间
        /// </summary>
        [Column("CreateTime")]
        [JsonProperty(propertyName: "CreateTime")]
        public string CreateTime
        {
            get { return mCreateTime; }
            set { this.mCreateTime = value; }
        }

        /// <summary>
        /// 修改时间
        /// </summary>
        [Column("ModifyTime")]
        [JsonProperty(propertyName: "ModifyTime")]
        public string ModifyTime
        {
            get { return mModifyTime; }
            set { this.mModifyTime = value; }
        }

        /// <summary>
        /// 请求人图片路径
        /// </summary>
        public string ImageFileUrl
        {
            // Has no Column or JsonProperty attribute, so Json.NET binds it by the name
            // ImageFileUrl; its backing field is this class's own, separate from the one in
            // AuditImageModel.
            get { return imageFileUrl; }
            set { SetProperty(ref imageFileUrl, value); }
        }

        /// <summary>
        /// 审核结果【退回，反建】
        /// </summary>
        [JsonProperty(propertyName: "review_result_name")]
        public string ReviewResultName
        {
            get
            {
                return review_result_name;
            }
            set
            {
                review_result_name = value;
                // StateText is derived from the new result name and whatever ObjectType holds at
                // this moment. For example, in new AuditModel { ReviewResultName = x, ObjectType =
                // 2 } the text is computed with ObjectType 0, and setting ObjectType afterwards
                // does not refresh it.
                StateText = App.AuditState(value, ObjectType);
            }
        }

        /// <summary>
        /// 留言图片
        /// </summary>
        public ObservableCollection<AuditImageModel> ImageFileLocalPaths
        {
            get { return imageFileLocalPath; }
            // Assigned directly, not through SetProperty; the collection starts null, so it must
            // be assigned before items are added. Adding or removing items still raises
            // ObservableCollection's own change events.
            set { imageFileLocalPath = value; }
        }

        /// <summary>
        /// 退回图片
        /// </summary>
        public ObservableCollection<AuditImageModel> ImagesFullUrls
        {
            get { return mImagesFullUrls; }
            // Goes through SetProperty, unlike ImageFileLocalPaths; also starts null until a
            // collection is assigned.
            set { SetProperty(ref mImagesFullUrls, value); }
        }


        /// <summary>
        /// 请求人姓名
        /// </summary>
        public string AuditUserName
        {
            get { return auditUserName; }
            set { auditUserName = value; }
        }

        /// <summary>
        /// 状态文本
        /// </summary>
        public string StateText
        {
            get { return stateText; }
            // Plain assignment; any value set here is overwritten the next time ReviewResultName
            // is set.
            set { stateText = value; }
        }

        /// <summary>
        /// 修订列表的批注对象
        /// </summary>
        public object AuditObject
        {
            // Typed object, so readers must cast to whatever was stored; it has no JsonIgnore, so
            // Json.NET serializes whatever it holds.
            get { return auditObject; }
            set { auditObject = value; }
        }

        /// <summary>
        /// 右键 菜单的 （资源审核）
        /// </summary>
        public bool IsPopMenuRes
        {
            // Backed by a field that starts true, so the resource-audit menu flag is on unless a
            // caller clears it.
            get { return isPopMenuRes; }
            set { this.isPopMenuRes = value; }
        }

        /// <summary>
        /// Backing fields for the view-side properties; the reference-typed ones start null.
        /// </summary>
        private ObservableCollection<AuditImageModel> mImagesFullUrls;

        private string imageFileUrl;
        private ObservableCollection<AuditImageModel> imageFileLocalPath;
        private string auditUserName;

        private string stateText;

        private object auditObject;

        private bool isPopMenuRes = true;
    }
}
