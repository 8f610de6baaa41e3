using System;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.models.LessonData.Card;
using lantevan.sdk.reader.XCard.Items;
using lantevan.sdk.reader.XCard.Items.GeometryItem;

namespace lantevan.sdk.reader.XCard.Helpers
{
    /// <summary>
    /// Makes the card element of a kind, new or from its saved form.
    /// </summary>
    public static class ElementFactory
    {
        /// <summary>
        /// Any kind without a case here throws ArgumentOutOfRangeException, so each new ElementType
        /// needs one.
        /// </summary>
        public static CanvasDragItem Create(ElementType type)
        {
            switch (type)
            {
                case ElementType.Image:
                    return new ImageDragItem();
                // From the kind alone the three video kinds all give a MediaDragItem. The
                // saved-item overload below also looks at Mark.
                case ElementType.Video:
                case ElementType.VideoFill:
                case ElementType.VideoPlan:
                    return new MediaDragItem();
                case ElementType.Formula:
                case ElementType.FormulaAnswer:
                case ElementType.FormulaFill:
                case ElementType.Mathematics:
                case ElementType.Chemical:
                    return new MathTypeDragItem();
                case ElementType.RegularPolygon:
                    return new RegularPolygonDragItem();
                case ElementType.SubCard:
                    return new CardDragItem();
                case ElementType.Text:
                    return new TextDragItem();
                case ElementType.Table:
                    return new TableDragItem();
                case ElementType.RegularMask:
                    return new RegularMaskDragItem();
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// The element a card saved; an embedded resource's kind is its mark.
        /// </summary>
        public static CanvasDragItem Create(EditorItem item)
        {
            CanvasDragItem element;
            // Audio and animation are saved under a video type, so only Mark tells them apart. Any
            // other mark loads as video.
            if (item.Type == ElementType.Video || item.Type == ElementType.VideoFill || item.Type == ElementType.VideoPlan)
            {
                element = item.Mark == "音频" ? new AudioDragItem() : item.Mark == "动画" ? (CanvasDragItem)new HtmlDragItem() : new MediaDragItem();
            }
            else
            {
                element = Create(item.Type);
            }
            // Each element restores its own saved state once it has been made.
            element.Load(item);
            return element;
        }
    }
}
