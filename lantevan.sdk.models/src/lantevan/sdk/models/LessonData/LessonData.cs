/*
 * Courseware page records that bind to a UI and travel as JSON, plus two converters that control
 * how they are read and written. A page's Content is written as JSON text by
 * StringToObjectConverter. After deserialization, the page's OnDeserialized hook turns that text
 * back into a typed model chosen by PreviewResourceType. CoursewarePageDataJsonConverter reads a
 * JSON object in two passes. It first copies properties matched by their JsonProperty name,
 * parsing int and bool leniently, then drops Content and lets the serializer populate everything
 * else. GroupData is a smaller grouping record in which only the group name raises change
 * notification.
 */
using Newtonsoft.Json;
using Microsoft.Practices.Prism.ViewModel;
using lantevan.sdk.models.Common;
using SELMELIO.Enums;
using SELMELIO.Models;
using SELMELIO.Attributes;
using System;
using System.Linq;
using SELMELIO.Utilities;

namespace lantevan.sdk.models.LessonData
{
    /// <summary>
    /// A single courseware page. Only GroupName, Thumbnail and IsSelected raise PropertyChanged, so
    /// bindings to any other property will not see later changes to it.
    /// </summary>
    public class CoursewarePageData : NotificationObject
    {
        #region fields
        private string _groupName;
        private string _thumbnail;
        /// <summary>
        /// PreviewResourceType writes this field without raising PropertyChanged, even though the
        /// field has a backing store.
        /// </summary>
        private PreviewResource _previewResourceType;
        private string _resGroupType;
        private bool _isSelected;
        #endregion

        #region properties
        public string GroupName
        {
            get { return _groupName; }
            set
            {
                _groupName = value;
                RaisePropertyChanged("GroupName");
            }
        }
        public string Id
        {
            get;
            set;
        }
        public string GroupId
        {
            get;
            set;
        }
        public string ResGroupType
        {
            get;
            set;
        }
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// With NullValueHandling.Ignore, a null Content is left out of the written JSON entirely
        /// instead of being written as null.
        /// </summary>
        [JsonConverter(typeof(StringToObjectConverter))]
        [JsonProperty("Content",NullValueHandling = NullValueHandling.Ignore)]
        public object Content
        { 
            get;
            set; 
        }
        public string Thumbnail
        {
            get { return _thumbnail; }
            set
            {
                _thumbnail = value;
                RaisePropertyChanged("Thumbnail");
            }
        }
        public string PreviewImage
        {
            get;
            set;
        }
        /// <summary>
        /// 预览文件的资源类型
        /// </summary>
        public PreviewResource PreviewResourceType
        {
            get { return _previewResourceType; }
            set { _previewResourceType = value; }
        }
        /// <summary>
        /// 教材类型 小学 ，幼儿 等
        /// </summary>
        public int subjectType { get; set; }
        /// <summary>
        /// Selection is UI state only, so it is neither written nor read as JSON.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// 资源id 用于识别唯一资源
        /// </summary>
        public string ResId { get; set; }
        /// <summary>
        /// 完全深复制
        /// </summary>
        /// <returns></returns>
        public CoursewarePageData DeepClone()
        {
            // The as cast yields null rather than throwing if the cloned object is not a
            // CoursewarePageData.
            return UtilityHelper.DeepClone(this) as CoursewarePageData;
        }
        public bool IsFromPreviewFun { get; set; }

        /// <summary>
        /// 字符串 =》模型: content saved as text is read back as the model its kind is opened with
        /// (a card's Editor, a clip's or a favourite clip's FillRectDataRoot, an embedded resource's model).
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Content that is null, empty or already a model object is left untouched. Only
            // non-empty text is parsed.
            var text = Content as string;
            if (string.IsNullOrEmpty(text)) return;
            // Kinds with no case here keep Content as the raw text. For example, StaticImage with
            // text "{...}" becomes a FillRectDataRoot.
            switch (PreviewResourceType)
            {
                case PreviewResource.Card: Content = JsonConvert.DeserializeObject<Card.Editor>(text); break;
                case PreviewResource.StaticClips:
                case PreviewResource.StaticImage:
                case PreviewResource.DynamicImage:
                case PreviewResource.DynamicClips: Content = JsonConvert.DeserializeObject<FillRectDataRoot>(text); break;
                case PreviewResource.AnnotContent: Content = JsonConvert.DeserializeObject<CoursewareAnnotContentModel>(text); break;
            }
        }
        /// <summary>
        /// 这个属性只适用于客户端
        /// 新版本in意味着 从课件详查虚拟资源面板获取的
        /// old
        /// </summary>
        public CoursewareCatelog From { get; set; }
        public int AuditState { get; set; }
        /// <summary>
        /// 版本号 新版备课用
        /// 复制课件时 更新版本到最新
        /// </summary>
        public int Version { get; set; }
        /// <summary>
        /// 新版备课 在课件编辑器中 所有课件的内容会以字符串string的方式 修改 保存在本地
        /// 编辑器切换 或者 pagedata序列化时 再读取 字符串 =》模型
        /// 此处标志是否在编辑器内更改了内容
        /// </summary>
        public bool IsChanaged { get; set; }
        public string ModifyTime { get; set; }
        public string CreateTime { get; set; }
        /// <summary>
        /// 老备课课件的状态 给课件详查分类筛选用  课件详查部分 用 State
        /// </summary>
        public int State { get; set; }
        public int PosType { get; set; }
        public string Order { get; set; }
        public int GroupOrder { get; set; }
        #endregion
    }

    /// <summary>
    /// A grouping entry that shares the Id, GroupId, Order and GroupOrder shape of a page. Only its
    /// name notifies bindings.
    /// </summary>
    public class GroupData : NotificationObject
    {
        private string _groupName;

        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; RaisePropertyChanged("GroupName"); }
        }

        public string Id { get; set; }

        public string GroupId { get; set; }

        public string Order { get; set; }
        public int GroupOrder { get; set; }
    }

    /// <summary>
    /// 课件class类对应的继承于JsonConverter的json转换类
    /// 用于管理平台传出的json有些字段的类型不正确
    /// </summary>
    public class CoursewarePageDataJsonConverter: JsonConverter
    {
        /// <summary>
        /// The converter is read-only, so writing falls back to the serializer's normal handling
        /// and WriteJson is never used.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
           
        }

        /// <summary>
        /// Accepts every type, so it only applies where it is attached explicitly.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return true;
        }
       
        #region raw method

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // JObject.Load expects the reader to be at a JSON object, so only object tokens can be
            // read here.
            var jObject =
                 Newtonsoft.Json.Linq.JObject.Load(reader);

            // The instance is built through the contract's default creator, which needs a
            // parameterless construction path for the target type.
            var instance = serializer.ContractResolver.ResolveContract(objectType).DefaultCreator();
            foreach (var jsonProperty in jObject.Properties().Where(p => p.Value != null))
            {
                // Only properties carrying a JsonPropertyAttribute with a matching name take part
                // in this pass. On CoursewarePageData that is Content alone.
                var pi = objectType.GetProperties().Where(p => p.GetAttribute<JsonPropertyAttribute>() != null && p.GetAttribute<JsonPropertyAttribute>().PropertyName == jsonProperty.Name).FirstOrDefault();
                if (pi != null)
                {
                    try
                    {
                        // Values are parsed from their text form, so "12" and 12 both give 12.
                        // Unparsable text such as "abc" is skipped, and the property keeps its
                        // default.
                        if (pi.PropertyType == typeof(int))
                        {
                            int si;
                            if (int.TryParse(jsonProperty.Value.ToString(), out si))
                            {
                                pi.SetValue(instance, si, null);
                            }
                        }
                        else if (pi.PropertyType == typeof(bool))
                        {
                            bool si;
                            // bool.TryParse accepts "true" or "True" regardless of case, but "1"
                            // fails and the default is kept.
                            if (bool.TryParse(jsonProperty.Value.ToString(), out si))
                            {
                                pi.SetValue(instance, si, null);
                            }
                        }
                        else
                        {
                            // The token is stored as text. A JSON object bound to an object-typed
                            // property such as Content becomes its JSON text, so the target
                            // property must accept a string.
                            var tokenValue = jsonProperty.Value.ToObject(pi.PropertyType);
                            pi.SetValue(instance, tokenValue == null ? null : tokenValue.ToString(), null);
                        }
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }

                }
            }

            // Content has already been set as text above. It is removed so that Populate does not
            // run its converter over it again.
            jObject.Remove("Content");

            using (var jsonObjectReader = jObject.CreateReader())
            {
                // Populate the object properties
                serializer.Populate(jsonObjectReader, instance);

            }

            var pdData = instance as CoursewarePageData;
            if (pdData != null)
            {
                // A State missing from the JSON leaves State at 0, the value the category
                // filtering reads as its default.
                if (jObject.Property("State") == null)
                {
                    pdData.State = 0;
                }
            }
            return instance;
        }
        #endregion
    }

    public class StringToObjectConverter : JsonConverter
    {
        #region raw method

        /// <summary>
        /// Content is stored as text: a model is written as its JSON text, so reading gives it back
        /// as that text.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Text already in string form is written as is, while any model is first serialized to
            // JSON text. Either way the output is one JSON string value.
            writer.WriteValue(value as string ?? JsonConvert.SerializeObject(value));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Both a JSON null token and the literal text "null" read back as null. Any other
            // string is returned unchanged for OnDeserialized to parse.
            if (reader.Value as string == "null") return null;
            return reader.Value;
        }
        /// <summary>
        /// Accepts any type because the converter is attached directly to the Content property.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return true;
        }
        #endregion

    }
}
