/*
 * Holds a two-sided card: a title, element lists for the front and back, and a background string
 * for each side, with fixed size values taken from EditorConstValue. DeepClone copies the card by
 * a JSON round trip.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using lantevan.sdk.models;
using System.Collections.Generic;
using System.Windows;

namespace lantevan.sdk.models.LessonData.Card
{
    /// <summary>
    /// 卡片数据
    /// </summary>
    public class CardData
    {
        public string Title { get; set; }
        public List<EditorItem> Front { get; set; }
        public List<EditorItem> Back { get; set; }
        /// <summary>
        /// Computed from the constants, not stored: 54 × 10 gives a height of 540, and 96 × 10
        /// gives a width of 960.
        /// </summary>
        public double Height { get { return EditorConstValue.CARD_HEIGHT * EditorConstValue.CARD_SCALE; } }
        public double Width { get { return EditorConstValue.CARD_WIDTH * EditorConstValue.CARD_SCALE; } }
        public double Scale { get { return EditorConstValue.CARD_SCALE; } }
        /// <summary>
        /// 返回卡片背景
        /// </summary>
        public string Reversekgound { get; set; }
        /// <summary>
        /// 正面卡片
        /// </summary>
        public string FrontBackgound { get; set; }

        public CardData DeepClone()
        {
            // Height, Width and Scale are written to the JSON but have no setter, so deserializing
            // skips them; the copy computes the same values from the constants.
            var json = JsonConvert.SerializeObject(this);
            var data = JsonConvert.DeserializeObject<CardData>(json);
            return data;
        }
    }
}
