using System.Windows.Media;

namespace lantevan.sdk.reader.TextbookUtils.PdfComment
{
    /// <summary>The look of a kind of PDF comment: line thickness, opacity (percent) and colour.</summary>
    public class CommentProperty
    {
        public short Thickness { get; set; } = 2;

        public short Opacity { get; set; } = 100;

        public Color Color { get; set; } = Colors.Red;
    }
}
