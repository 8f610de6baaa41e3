/*
 * Plain data holders for PDF annotation geometry. There is a set of four float edges, a rectangle
 * that also keeps its width, height and page number, a pair of WPF screen points with a size, and
 * a coordinate that records a page index and a start position alongside its four edges.
 */
using Xilium.CefGlue;
using static System.Net.Mime.MediaTypeNames;
using System.Windows;
using SELMELIO.Utilities;

namespace lantevan.sdk.reader.View.Textbook
{
    public class PdfAnnotPoint
    {
        public float Left { get; set; } //	左下角X坐标
        public float Top { get; set; } //	左下角Y坐标
        public float Right { get; set; } //	右上角X坐标
        public float Bottom { get; set; } //	右上角Y坐标
    }

    /// <summary>
    /// Width and Height are stored separately and are not derived from the edges here.
    /// </summary>
    class AnnotRectangle
    {
        public float Left { get; set; }
        public float Right { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public int PageNum { get; set; }
    }

    class AnnotScreenData
    {
        public Point Start { get; set; }
        public Point End { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public class AnnotCoordinate
    {
        //页码
        public int PageIndex { get; set; } = -1;

        /// <summary>
        /// This constructor leaves every edge and start value at 0 and the page index at -1.
        /// </summary>
        public AnnotCoordinate() { }

        /// <summary>
        /// StartX, StartY and PageIndex are not set here, so they stay at 0, 0 and -1.
        /// </summary>
        public AnnotCoordinate(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        // 左坐标
        public float Left { get; set; }

        //上坐标
        public float Top { get; set; }

        //右坐标
        public float Right { get; set; }

        //下坐标
        public float Bottom { get; set; }

        //横坐标
        public float StartX { get; set; }

        //纵坐标
        public float StartY { get; set; }
    }
}
