using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using lantevan.sdk.models.LessonData;

namespace lantevan.sdk.reader.XCard.Items
{
    /// <summary>
    /// An element that shows a rich-text editor (text, tables, a card's label). Its content is the
    /// editor's document as XAML; its mark the plain text.
    /// </summary>
    public abstract class RichTextDragItem : CanvasDragItem
    {
        /// <summary>
        /// The element's editor; the toolbar formats its selection.
        /// </summary>
        public readonly YATE.YATEditor element = new YATE.YATEditor
        {
            BorderThickness = new Thickness(0),
            Background = Brushes.Transparent,
            AcceptsTab = true
        };

        protected RichTextDragItem(ElementType type)
            : base(type)
        {
            Element = element;
        }

        protected override string SaveContent()
        {
            return XamlWriter.Save(element.Document);
        }

        protected override void LoadContent(string content)
        {
            if (string.IsNullOrEmpty(content)) return;
            element.Document = (FlowDocument)XamlReader.Parse(content);
        }

        protected override string SaveMark()
        {
            return new TextRange(element.Document.ContentStart, element.Document.ContentEnd).Text.Trim();
        }

        protected override void OnIsPlayerChanged()
        {
            element.IsReadOnly = IsPlayer;
            element.Focusable = !IsPlayer;
            element.IsHitTestVisible = !IsPlayer;
        }
    }
}
