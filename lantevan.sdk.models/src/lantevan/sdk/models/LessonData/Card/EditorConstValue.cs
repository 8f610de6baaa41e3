/*
 * Fixed card size, scale and version values; each card size is the base size multiplied by the
 * scale.
 */
namespace lantevan.sdk.models.LessonData.Card
{
    public class EditorConstValue
    {
        public const double CARD_HEIGHT = 54;//冷思考编辑器高度
        public const double CARD_WIDTH = 96;//冷思考编辑器宽度
        public const double CARD_SCALE = 10;//冷思考编辑器放大倍数

        public const double CURRENT_VERSION = 1.0;//当前版本1.0
    }
}
