/*
 * Describes one element placed in the editor: its position, stacking value, type, ordering values,
 * size, angle, content string, mark, id and an optional list of animation settings. The second
 * constructor copies the value fields from any IEditorItemData but leaves the animation list null.
 * Callers that need that list filled must set it afterward, as Editor.DeepClone does.
 */
using Newtonsoft.Json;
using lantevan.sdk.models.LessonData.Card.Animations;
using System;
using System.Collections.ObjectModel;

namespace lantevan.sdk.models.LessonData.Card
{
    /// <summary>
    /// 编辑器中元素信息
    /// </summary>
    public class EditorItem:IEditorItemData
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public EditorItem() { }
        /// <summary>
        /// 构造函数
        /// </summary>
        public EditorItem(IEditorItemData data)
        {
            // A null source fails at once with a NullReferenceException that carries a message,
            // before any field is assigned.
            if (data == null) throw new NullReferenceException("构造字段时 data为空");
            this.X = data.X;
            this.Y = data.Y;
            this.Z = data.Z;
            this.Type = data.Type;
            this.Sort = data.Sort;
            this.EnterSort = data.EnterSort;
            this.LeaveSort = data.LeaveSort;
            this.Width = data.Width;
            this.Height = data.Height;
            this.Angle = data.Angle;
            this.Content = data.Content;
            this.Mark = data.Mark;
            this.Id = data.Id;
        }

        /// <summary>
        /// x坐标 
        /// </summary>
        public double X { get; set; }
        public double Y { get; set; }
        public int Z { get; set; }
        public ElementType Type { get; set; }
        public int Sort { get; set; }
        public int LeaveSort { get; set; }
        public int EnterSort { get; set; }
        /// <summary>
        /// 宽度
        /// </summary>
        public double Width { get; set; }
        /// <summary>
        /// 高度
        /// </summary>
        public double Height { get; set; }
        /// <summary>
        /// 角度
        /// </summary>
        public double Angle { get; set; }
        /// <summary>
        /// 图片地址 或 文本 或 公式字符串 或 音频 或 视频
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 标记 或 文字本身
        /// </summary>
        public string Mark { get; set; }
        /// <summary>
        /// 控制媒体类元素是否播放的ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Serialized as Sequence, the same JSON name Editor uses for its play list, and omitted
        /// when null.
        /// </summary>
        [JsonProperty("Sequence", NullValueHandling = NullValueHandling.Ignore)]
        public ObservableCollection<AnimationSettings> AnimationSettingList { get; set; }
    }
}
