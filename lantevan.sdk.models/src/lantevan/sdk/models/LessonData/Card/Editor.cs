/*
 * Models one editor canvas: a list of placed elements, a background string, a version number, an
 * id and an animation play list, with fixed dimensions computed from EditorConstValue. SaveType
 * lives only in memory, since it is excluded from JSON and defaults to New. DeepClone builds a
 * fresh Editor field by field. The copy gets its own element objects and its own play list, so
 * adding or removing items in one Editor leaves the other's lists unchanged.
 */
using Newtonsoft.Json;
using lantevan.sdk.models;
using lantevan.sdk.models.LessonData.Card;
using lantevan.sdk.models.LessonData.Card.Animations;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace lantevan.sdk.models.LessonData.Card
{
    /// <summary>
    /// 编辑器
    /// </summary>
    public class Editor
    {
        /// <summary>
        /// Starts as New, so any newly built Editor reports New until it is set, including one made
        /// by DeepClone or by deserializing.
        /// </summary>
        private CommentCardSaveType _saveType = CommentCardSaveType.New;
        /// <summary>
        /// 编辑器元素列表
        /// </summary>
        public List<EditorItem> Item { get; set; }
        /// <summary>
        /// 编辑器高度
        /// </summary>
        public double Height { get { return EditorConstValue.CARD_HEIGHT * EditorConstValue.CARD_SCALE; } }
        /// <summary>
        /// 编辑器宽度
        /// </summary>
        public double Width { get { return EditorConstValue.CARD_WIDTH * EditorConstValue.CARD_SCALE; } }
        /// <summary>
        /// 放大倍数
        /// </summary>
        public double Scale { get { return EditorConstValue.CARD_SCALE; } }
        /// <summary>
        /// 卡片背景
        /// </summary>
        public string Backgound { get; set; }
        /// <summary>
        /// Serialized under the name Sequence, and left out of the JSON entirely when null.
        /// </summary>
        [JsonProperty("Sequence", NullValueHandling = NullValueHandling.Ignore)]
        [Description("1.0动画")]
        public List<AnimationPlayItem> AnimationPlayList { get; set; }
        public double Version { get; set; }
        public string Id { get; set; }
        [Description("判断保存类型，前端自己赋值")]
        [JsonIgnore]
        public CommentCardSaveType SaveType
        {
            get { return _saveType; }
            set { _saveType = value; }
        }

        public Editor DeepClone()
        {
            var data = new Editor();
            data.Version = this.Version;
            data.Backgound = this.Backgound;
            // A null element list stays null in the copy rather than becoming empty; the play list
            // below is handled the same way.
            if (this.Item != null)
            {
                data.Item = new List<EditorItem>();
                foreach (var item in Item)
                {
                    // The copy constructor copies the interface fields only; the element's
                    // animations go into a list of the copy's own, or the play list of the copy
                    // would name animations that no element has.
                    var copy = new EditorItem(item);
                    if (item.AnimationSettingList != null)
                    {
                        // The new collection holds the same AnimationSettings objects, so a change
                        // to a setting's properties shows through both Editors, while adding or
                        // removing entries affects only one.
                        copy.AnimationSettingList = new System.Collections.ObjectModel.ObservableCollection<AnimationSettings>(item.AnimationSettingList);
                    }
                    data.Item.Add(copy);
                }
            }
            if (AnimationPlayList != null)
            {
                data.AnimationPlayList = new List<AnimationPlayItem>();
                foreach (var item in AnimationPlayList)
                {
                    // Each play item is copied through its own DeepClone instead of being shared
                    // between the two Editors.
                    data.AnimationPlayList.Add(item.DeepClone());
                }
            }
            return data;
        }
    }
}
