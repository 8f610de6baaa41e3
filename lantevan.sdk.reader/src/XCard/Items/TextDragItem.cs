using System.Windows.Documents;
using lantevan.sdk.models.LessonData;

namespace lantevan.sdk.reader.XCard.Items
{
    /// <summary>
    /// A text box on a card.
    /// </summary>
    public class TextDragItem : RichTextDragItem
    {
        public TextDragItem()
            : base(ElementType.Text)
        {
            // A new text box starts 60 high, with size-24 placeholder text.
            Height = 60;
            element.FontSize = 24;
            element.Document = new FlowDocument(new Paragraph(new Run("请输入文字")));
        }
    }
}
