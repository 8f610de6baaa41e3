using SELMELIO.Enums;
using System.Collections.Generic;

namespace SELMELIO.Models
{
    /// <summary>
    /// Document-level record: one page or spread with its background, image size, scale and ink,
    /// plus DataList holding each drawn item; a new instance starts with an empty DataList rather
    /// than null.
    /// </summary>
    public class FillRectDataRoot
    {
        /// <summary>
        /// A public field rather than a property, but Newtonsoft.Json still serializes it.
        /// </summary>
        public List<FillRectDataModel> DataList = new List<FillRectDataModel>();

        /// <summary>
        /// Defaults to true, so a root built without setting it reports double-sheet.
        /// </summary>
        public bool IsDoubleSheet { get; set; } = true;

        public int CurrentPageIndex { get; set; }

        public int RightPageIndex { get; set; }

        public string CoverImage { get; set; }

        /// <summary>
        /// These corner coordinates are plain doubles; nothing in this class checks that left and
        /// right are ordered.
        /// </summary>
        public double LeftPointX { get; set; }

        public double LeftPointY { get; set; }

        public double RightPointX { get; set; }

        public double RightPointY { get; set; }

        public string BackgroundColor { get; set; }

        public string Strokes { get; set; }

        public int WhiteBoardBG { get; set; }

        public int ImageRealWidth { get; set; }
        public int ImageRealHeight { get; set; }
        public double Scale { get; set; }

        public double RectWidth { get; set; }

        public double RectHeight { get; set; }


        public bool IsEmbedResource { get; set; }
        public bool IsLongShootImage { get; set; }

        public string CourseId { get; set; }

        /// <summary>
        /// Ids of the records the document was made from.
        /// </summary>
        public List<string> BaseIDList { get; set; }
    }

    /// <summary>
    /// One entry of FillRectDataRoot.DataList; it repeats the page indexes and corner points so
    /// each item carries its own placement.
    /// </summary>
    public class FillRectDataModel
    {
        public UserDrawOpreateType UserOperate { get; set; }

        public string Text { get; set; }

        public double TextSize { get; set; }

        public string TextFamily { get; set; }

        public int Order { get; set; }

        public bool IsShowRect { get; set; } = true;

        public string SelectColor { get; set; }

        public double LeftPointX { get; set; }

        public double LeftPointY { get; set; }

        public double RightPointX { get; set; }

        public double RightPointY { get; set; }

        public double PageLeftPointX { get; set; }

        public double PageLeftPointY { get; set; }

        public double PageRightPointX { get; set; }

        public double PageRightPointY { get; set; }

        public int CurrentPageIndex { get; set; }

        public int RightPageIndex { get; set; }

        /// <summary>
        /// Defaults to true, and nothing in this class updates it when the Page* coordinates
        /// change.
        /// </summary>
        public bool IsPagePointHasValue { get; set; } = true;

        public double LineWidth { get; set; }

        /// <summary>
        /// Holds several geometry strings next to the single PathGeometryData below; neither is
        /// initialized.
        /// </summary>
        public List<string> PathGeometryDatas { get; set; }

        public double WidthScale { get; set; }

        public double HeightScale { get; set; }

        public double Angle { get; set; }

        public int Group { get; set; }

        public string PathGeometryData { get; set; }

        public List<PolygonPointModel> PagePoint { get; set; }

        /// <summary>
        /// A WPF reference type, so it is null unless set.
        /// </summary>
        public System.Windows.Media.MatrixTransform RenderTransform { get; set; }

        /// <summary>
        /// A WPF Matrix value; when never assigned it holds the identity matrix.
        /// </summary>
        public System.Windows.Media.Matrix Matrix { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public double DPIScale { get; set; }

        public string StrokeBrushColor { get; set; }
    }
}
