/*
 * Pairs one canvas element with the single animation setting that a player step runs or resets on
 * it.
 */
using lantevan.sdk.models.LessonData.Card.Animations;
using lantevan.sdk.reader.XCard.Items;

namespace lantevan.sdk.reader.XCard
{
    class PlayCanvasItem
    {
        /// <summary>
        /// 元素
        /// </summary>
        public CanvasDragItem PlayItem { get; set; }

        /// <summary>
        /// 动画
        /// </summary>
        public AnimationSettings Settings { get; set; }
    }
}
