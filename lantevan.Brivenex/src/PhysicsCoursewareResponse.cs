/*
 * Holds one entry of a courseware listing, which is either a folder or a courseware, as read by
 * Newtonsoft.Json from the JSON keys named on each property. Several read-only values (IsCourse,
 * IsNeedShared, IsEmpty and the two local times) are worked out from the stored ones on every read
 * and never raise change notifications. Only IfOfficial, IsShowPopup and IsEditing call the
 * NotificationObject's RaisePropertyChanged, so those are the only properties whose changes reach
 * data bindings. IsShowPopup, IsEditing and Children are kept out of JSON, so after
 * deserialization they hold their defaults until other code sets them.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.Responses;
using System;
using System.Collections.Generic;

namespace lantevan.Brivenex
{
    /// <summary>
    /// 课件夹和课件的共用类
    /// </summary>
    public class PhysicsCoursewareResponse : NotificationObject
    {
        /// <summary>
        /// 是否删除
        /// </summary>
        [JsonProperty("isLogicDeleted")]
        public bool IsLogicDeleted { get; set; }

        /// <summary>
        /// 是否是文件夹
        /// </summary>
        [JsonProperty("isFolder")]
        public bool IsFolder { get; set; }

        /// <summary>
        /// 是否是课件
        /// </summary>
        [JsonIgnore]
        public bool IsCourse => !IsFolder;

        /// <summary>
        /// 课件创建时间
        /// </summary>
        [JsonProperty("created")]
        public DateTime Created { get; set; }

        /// <summary>
        /// Calls DateTime.ToLocalTime on every read. A value with Kind Utc is shifted by the
        /// machine's offset, a value with Kind Local is returned unchanged, and a value with Kind
        /// Unspecified is treated as UTC and shifted.
        /// </summary>
        [JsonIgnore]
        public DateTime CurrentDateTime => Created.ToLocalTime();

        /// <summary>
        /// Uses the same conversion for Updated. Setting Updated raises no notification, so a
        /// binding to this value does not refresh by itself.
        /// </summary>
        [JsonIgnore]
        public DateTime UpdatedDateTime => Updated.ToLocalTime();

        /// <summary>
        /// 课件更新时间
        /// </summary>
        [JsonProperty("updated")]
        public DateTime Updated { get; set; }

        /// <summary>
        /// 状态标识
        /// </summary>
        [JsonProperty("status")]
        public CoursewareStatus Status { get; set; }

        /// <summary>
        /// 是否官方
        /// </summary>
        [JsonProperty("ifOfficial")]
        public bool IfOfficial {
            // The value is kept in a backing field instead of an auto-property so that the setter
            // can notify bindings.
            get
            {
                return _ifOfficial;
            }
            // The setter raises PropertyChanged on every assignment, even when the value is
            // unchanged. The JSON deserializer also goes through this setter, so reading an item
            // raises one notification.
            set
            {
                _ifOfficial = value;
                // The lambda hands the property name to NotificationObject without a string
                // literal, so renaming the property also renames the notification.
                RaisePropertyChanged(() => IfOfficial);
            }
        }

        /// <summary>
        /// VIP专享：0 - 不是VIP；1 - VIP专享
        /// </summary>
        [JsonProperty("vip")]
        public int Vip { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        [JsonProperty("price")]
        public int Price { get; set; }

        /// <summary>
        /// 浏览次数
        /// </summary>
        [JsonProperty("viewCount")]
        public int ViewCount { get; set; }

        /// <summary>
        /// 举报数
        /// </summary>
        [JsonProperty("reportCount")]
        public int ReportCount { get; set; }

        /// <summary>
        /// 课件页数
        /// </summary>
        [JsonProperty("pageNum")]
        public int PageNum { get; set; }

        /// <summary>
        /// 排序值
        /// </summary>
        [JsonProperty("rank")]
        public int Rank { get; set; }

        /// <summary>
        /// 课件版本号
        /// </summary>
        [JsonProperty("version")]
        public int Version { get; set; }

        /// <summary>
        /// 是否分享
        /// </summary>
        [JsonProperty("isShared")]
        public bool IsShared { get; set; }

        /// <summary>
        /// 未分享
        /// </summary>
        [JsonIgnore]
        public bool IsNeedShared => !IsShared;

        /// <summary>
        /// 是否显示分享菜单
        /// </summary>
        [JsonIgnore]
        public bool IsShowPopup
        {
            get { return _isShowPopup; }
            // Follows the same notify-on-every-set pattern. The value is not read from JSON, so a
            // freshly deserialized item starts with the popup hidden (false).
            set { _isShowPopup = value; RaisePropertyChanged(() => IsShowPopup); }
        }

        /// <summary>
        /// 唯一标识
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// 当前用户modelId
        /// </summary>
        [JsonProperty("author")]
        public string Author { get; set; } = string.Empty;

        /// <summary>
        /// 上级课件Id,ParentId为0表示在根目录
        /// </summary>
        [JsonProperty("parentId")]
        public string ParentId { get; set; } = string.Empty;

        /// <summary>
        /// 显示的名称
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 简介
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// 课件的内容
        /// 包括：文件路径、资源文件数组等
        /// </summary>
        [JsonProperty("calbeVanwareInfo")]
        public CalbeVanwareInfoResponse CoursesInfo { get; set; } = new CalbeVanwareInfoResponse();

        /// <summary>
        /// 官课信息
        /// </summary>
        [JsonProperty("officialInfo", NullValueHandling = NullValueHandling.Ignore)]
        public OfficialInfoResponse OfficialInfo { get; set; } = new OfficialInfoResponse();

        /// <summary>
        /// 附加属性
        /// </summary>
        [JsonProperty("properties")]
        public PhysicsCoursewarePropertiesResponse Properties { get; set; } = new PhysicsCoursewarePropertiesResponse();

        /// <summary>
        /// 文件夹修改后，对应的图标
        /// </summary>
        [JsonProperty("folderIcon")]
        public string FolderIcon { get; set; } = string.Empty;

        /// <summary>
        /// 分享到的群组
        /// </summary>
        [JsonProperty("lantevanSharedGroups")]
        public List<SharedGroupInfoModel> LantevanSharedGroups { get; set; } = new List<SharedGroupInfoModel>();

        /// <summary>
        /// 课件，添加教案信息
        /// </summary>
        [JsonProperty("lessonPlan", NullValueHandling = NullValueHandling.Ignore)]
        public LessonPlan CourseLessonPlan { get; set; } = new LessonPlan();

        /// <summary>
        /// 获取子课件
        /// </summary>
        [JsonIgnore]
        public List<PhysicsCoursewareResponse> Children { get; set; } = new List<PhysicsCoursewareResponse>();

        /// <summary>
        /// 是否为空
        /// </summary>
        [JsonIgnore]
        public bool IsEmpty => string.IsNullOrEmpty(Id);

        /// <summary>
        /// This field backs IsShowPopup and starts as false.
        /// </summary>
        [JsonIgnore]
        bool _isShowPopup;

        /// <summary>
        /// This field backs IfOfficial and is filled through the public setter when JSON is read.
        /// </summary>
        [JsonIgnore]
        bool _ifOfficial;

        /// <summary>
        /// This field backs IsEditing. It starts as false on each new object and is never set from
        /// JSON.
        /// </summary>
        private bool mIsEditing = false;

        /// <summary>
        /// 转换后的编辑状态
        /// </summary>
        [JsonIgnore]
        public bool IsEditing
        {
            get => mIsEditing;
            // Assigning a value notifies bindings even if it equals the current one, so toggling
            // the edit state from the UI always refreshes the view.
            set
            {
                mIsEditing = value;
                RaisePropertyChanged(() => IsEditing);
            }
        }
    }
}
