using System.Collections.Generic;
using System.Windows.Media;
using IxlaNia;
using SELMELIO.Reader.View.UserControls;

namespace lantevan.sdk.reader.TextbookUtils.PdfComment
{
    /// <summary>
    /// Moves a comment's look (CommentProperty) between the settings window and the PDF
    /// annotations: read from and written to one annotation, or set as the reader's default for
    /// the next comments of a kind. Colours are the control's COLORREF (red in the low byte).
    /// </summary>
    public static class CommonPropertyUtil
    {
        /// <summary>
        /// The annotation type names the reader's default-property string takes for each kind of
        /// comment (as the pen switches in the reader write them).
        /// </summary>
        private static readonly Dictionary<string, string> AnnotTypeNames = new Dictionary<string, string>()
        {
            { CommentType.Pencil, "Ink" },
            { CommentType.Line, "Line" },
            { CommentType.Arrow, "Line" },
            { CommentType.Rectangle, "Rectangle" },
            { CommentType.Ellipse, "circle" },
        };

        public static CommentProperty GetPdfCommentProperty(PDFAnnot annot)
        {
            return new CommentProperty
            {
                Thickness = annot.Thickness,
                Opacity = (short)annot.Opacity,
                Color = FromColorRef(annot.Color)
            };
        }

        public static void SetPdfCommentProperties(PDFAnnot annot, CommentProperty property)
        {
            if (annot == null || property == null)
            {
                return;
            }
            annot.Thickness = property.Thickness;
            annot.Opacity = property.Opacity;
            annot.Color = ToColorRef(property.Color);
            annot.ResetAppearanceStream();
        }

        /// <summary>
        /// Makes property the look of the next comments of commentType drawn in the reader.
        /// </summary>
        public static void SetPdfCommentDefaultProperties(Reader reader, string commentType, CommentProperty property)
        {
            if (reader == null || property == null)
            {
                return;
            }
            string typeName;
            if (!AnnotTypeNames.TryGetValue(commentType, out typeName))
            {
                typeName = commentType;
            }
            reader.SetAnnotDefaultProperties($"Type={typeName},Thickness={property.Thickness},Color={ToColorRef(property.Color)},Opacity={property.Opacity},Author=Administrator");
        }

        /// <summary>
        /// The look a new comment of the annotation's kind starts with.
        /// </summary>
        public static CommentProperty GetPdfCommentDefaultProperty(this PDFAnnot annot)
        {
            return new CommentProperty();
        }

        private static uint ToColorRef(Color color)
        {
            return (uint)(color.R | color.G << 8 | color.B << 16);
        }

        private static Color FromColorRef(uint value)
        {
            return Color.FromRgb((byte)(value & 0xFF), (byte)(value >> 8 & 0xFF), (byte)(value >> 16 & 0xFF));
        }
    }
}
