/*
 * Holds the state of one item drawn on a WPF drawing surface: its points, operation type, text
 * styling, ink stroke, selection and removal flags, page coordinates, and history operation. The
 * class is almost entirely get/set storage behind the IPEPDrawItemData interface. Its only
 * behavior is CopyModel, which builds a new instance from a chosen subset of the fields. Live WPF
 * objects (Brush, VisualObject, ShowOrder, Stroke) are marked JsonIgnore, so Newtonsoft.Json
 * leaves them out. The other public properties, such as StrokeBrush, Strokes, TextFamily and
 * RenderTransform, carry no such mark.
 */
using SELMELIO.Enums;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SELMELIO.Models
{
    /// <summary>
    /// 鍥惧舰瀵硅薄
    /// </summary>
    public class VisualObjectModel : IPEPDrawItemData
    {


        private bool IsResetStart = true;
        private bool? IsWidthDirection = null;
        private bool isFullScreen=false;
        private double wScale;
        private double hScale;
        private Point start;
        private Point end;
        private UserDrawOpreateType userOperate ;
        private Brush brush;
        private string text;
        private double textSize;
        private FontFamily textFamily;
        private FrameworkElement visualObject;
        private TextBlock showOrder;
        private int order = 0;
        /// <summary>
        /// isShowRect and isSelected start false, and neither is carried over by CopyModel. A copy
        /// therefore starts unselected, with no rectangle shown.
        /// </summary>
        private bool isShowRect;
        /// <summary>
        /// id is null until a caller sets ID. CopyModel does not copy it, so every copy starts with
        /// a null ID and must be given its own before anything looks it up by id.
        /// </summary>
        private string id;
        private bool isSelected = false;
        /// <summary>
        /// SourceId and TargetId start null and are not copied by CopyModel, so a copy carries no
        /// link to other items.
        /// </summary>
        private string sourceId = null;
        private string targetId = null;
        private bool isBackOrder;
        /// <summary>
        /// isPagePointHasValue defaults to false and goes with the four page coordinates below.
        /// CopyModel sets these backing fields directly in its initializer, so the flag and the
        /// coordinates reach the copy together.
        /// </summary>
        private bool isPagePointHasValue;
        /// <summary>
        /// The page coordinates default to 0, so an item whose flag was never set reads (0,0) for
        /// both corners. A copy of a source at left (10,20) and right (300,400) gets exactly those
        /// four values.
        /// </summary>
        private double pageLeftPointX=0;
        private double pageLeftPointY=0;
        private double pageRightPointX=0;
        private double pageRightPointY=0;
        /// <summary>
        /// Both page indexes start at -1 until assigned. CopyModel carries currentPageIndex, but
        /// rightPageIndex stays at -1 in the copy. For example, a source with CurrentPageIndex 2
        /// and RightPageIndex 3 yields a copy with 2 and -1.
        /// </summary>
        private int currentPageIndex = -1;
        private int rightPageIndex = -1;
        /// <summary>
        /// isAddStroke defaults to false and is not copied.
        /// </summary>
        private bool isAddStroke = false;
        private bool isStroke;
        /// <summary>
        /// IsStroke and Stroke are both copied by CopyModel. Stroke is a reference type, so the
        /// copy and its source hold the same Stroke instance, and edits to its points or drawing
        /// attributes show through both.
        /// </summary>
        private System.Windows.Ink.Stroke stroke;
        /// <summary>
        /// IsRemoved and UserHistoryOperate are not copied. A copy therefore starts not removed,
        /// with UserHistoryOperate at the enum's default value.
        /// </summary>
        private bool isRemoved;
        private UserHistoryOperateEnum userHistoryOperate;
        private bool isVisivile;
        private bool isCopyModel;

        /// <summary>
        /// 鍏ㄥ睆鏂瑰悜鏄痻杞寸户缁彉闀匡紝濡傛灉false 鍒檡杞寸户缁彉闀跨數鑴戒笉浼氭樉绀?
        /// </summary>
        public bool IsResetStartPoint { get { IsResetStart = true;  return IsResetStart; } set { IsResetStart = value; } }
        /// <summary>
        /// 鍏ㄥ睆鏂瑰悜鏈湴缂撳瓨
        /// </summary>
        public bool? IsWidth { get { IsWidthDirection = null; return IsWidthDirection; } set { IsWidthDirection = value; } }
        /// <summary>
        /// 鏄惁涓哄叏灞忔ā寮?
        /// </summary>
        public bool IsFullScreen { get { isFullScreen = false; return isFullScreen; } set { isFullScreen = value; } }
        /// <summary>
        /// 搴旂敤绋嬪簭瀹藉害鍙樺姩
        /// </summary>
        public double WScale { get { wScale = 0; return wScale; } set { wScale = value; } }
        /// <summary>
        /// 搴旂敤绋嬪簭楂樺害鍙樺姩
        /// </summary>
        public double HScale { get { hScale = 0; ; return hScale; } set { hScale = value; } }
        /// <summary>
        /// 璧风偣
        /// </summary>
        public Point Start { get; set; }
        /// <summary>
        /// 缁堢偣
        /// </summary>
        public Point End { get; set; }
        /// <summary>
        /// 鐢ㄦ埛鎿嶄綔绫诲瀷
        /// </summary>
        public UserDrawOpreateType UserOperate { get;  set; }
        /// <summary>
        /// 鐢诲埛
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Brush Brush { get; set; }
        /// <summary>
        /// 鏂囪
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// 瀛楀彿澶у皬
        /// </summary>
        public double TextSize { get; set; }
        /// <summary>
        /// 瀛椾綋
        /// </summary>
        public FontFamily TextFamily { get; set; }
        /// <summary>
        /// 鍥剧墖瀵硅薄
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public FrameworkElement VisualObject { get; set; }
        /// <summary>
        /// 搴忓彿鍙凤紝鏍峰紡
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public TextBlock ShowOrder { get; set; }

        /// <summary>
        /// 搴忓彿鍙?
        /// </summary>
        public int Order { get; set; }
        /// <summary>
        /// 鏄惁鏄剧ず鐭╁舰
        /// </summary>
        public bool IsShowRect { get { return isShowRect; } set { isShowRect = value; } }


        /// <summary>
        /// 闅忔満id鍙?
        /// </summary>
        public string ID { get { return id; } set { id = value; } }

        /// <summary>
        /// 鏄惁閫変腑
        /// </summary>
        public bool IsSelected { get { return isSelected; } set { isSelected = value; } }
        /// <summary>
        /// 鎹㈣浜掔ID
        /// </summary>
        public string SourceId { get { return sourceId; } set { sourceId = value; } }
        /// <summary>
        /// 鎹㈣浜掔ID
        /// </summary>
        public string TargetId { get { return targetId; } set { targetId = value; } }

        /// <summary>
        /// 鏄惁鏄悜涓婄Щ鍔ㄤ竴绾?
        /// </summary>
        public bool IsBackOrder { get { return isBackOrder; } set { isBackOrder = value; } }
        /// <summary>
        /// 鏄惁鏈変氦浜掑潗鏍?
        /// </summary>
        public bool IsPagePointHasValue { get { return isPagePointHasValue; } set { isPagePointHasValue = value; } }

        /// <summary>
        /// 椤甸潰宸﹁竟璧风偣X鍧愭爣
        /// </summary>
        public double PageLeftPointX { get { return pageLeftPointX; } set { pageLeftPointX = value; } }
        /// <summary>
        /// 椤甸潰宸﹁竟璧风偣Y鍧愭爣
        /// </summary>
        public double PageLeftPointY { get { return pageLeftPointY; } set { pageLeftPointY = value; } }
        /// <summary>
        /// 椤甸潰鍙宠竟缁堢偣X鍧愭爣
        /// </summary>
        public double PageRightPointX { get { return pageRightPointX; } set { pageRightPointX = value; } }
        /// <summary>
        /// 椤甸潰鍙宠竟缁堢偣Y鍧愭爣
        /// </summary>
        public double PageRightPointY { get { return pageRightPointY; } set { pageRightPointY = value; } }
        /// <summary>
        /// 褰撳墠椤靛簭鍙?
        /// </summary>
        public int CurrentPageIndex { get { return currentPageIndex; } set { currentPageIndex = value; } }
        /// <summary>
        /// 鍦ㄨ法瀹㈡埛绔偣瑙嗗浘鏃惰法瀹芥寮?
        /// </summary>
        public int RightPageIndex { get { return rightPageIndex; } set { rightPageIndex = value; } }
        /// <summary>
        /// 鏄惁娣诲姞绗旇 нcket瀵硅薄
        /// </summary>
        public bool IsAddStroke { get { return isAddStroke; } set { isAddStroke = value; } }
        /// <summary>
        /// 鏄惁涓虹瑪杩瑰璞?
        /// </summary>
        public bool IsStroke { get { return isStroke; } set { isStroke = value; } }
        /// <summary>
        /// 绗旇噺绗旇ncket瀵硅薄
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public System.Windows.Ink.Stroke Stroke { get { return stroke; } set { stroke = value; } }

        /// <summary>
        /// 鏄惁宸茬粡鍒犻櫎
        /// </summary>
        public bool IsRemoved { get { return isRemoved; } set { isRemoved = value;  } }

        /// <summary>
        /// 褰撳墠鍙栨秷 杩斿洖鐢ㄦ埛鎿嶄綔鍊?
        /// </summary>
        public UserHistoryOperateEnum UserHistoryOperate { get { return userHistoryOperate; } set { userHistoryOperate = value; } }

        /// <summary>
        /// 鎺у埗鏄惁鍙
        /// </summary>
        public bool IsVisivile { get { isVisivile = false; return isVisivile; } set { isVisivile = value; } }
        /// <summary>
        /// 鏄惁涓哄绉?
        /// </summary>
        public bool IsCopyModel { get { isCopyModel = false; return isCopyModel; } set { isCopyModel = value; } }
        /// <summary>
        /// 澶嶅埗鎵?湁姊佃兘涓庡睘鎬?
        /// </summary>
        /// <returns></returns>
        public VisualObjectModel CopyModel()
        {
            // Builds a shallow copy with an object initializer. Value fields such as Start, End,
            // TextSize, Width and Height are duplicated. Brush, TextFamily and Stroke are
            // references, so they end up shared with the source. Fields left out keep their
            // defaults in the copy: ID, Order, selection, SourceId and TargetId, LineWidth, Angle,
            // PathGeometryData, PagePoint, GroupId, Strokes, RenderTransform, Left and Top.
            // Callers that need these on the copy must set them after the call.
            return new VisualObjectModel() { Start=Start, End=End, UserOperate= UserOperate, Brush=Brush, Text=Text,  TextFamily = TextFamily,
            TextSize = TextSize , IsStroke = IsStroke,Stroke = Stroke, WScale = WScale, HScale = HScale ,Width = Width, Height = Height, isPagePointHasValue = isPagePointHasValue, 
                pageLeftPointX = pageLeftPointX,pageLeftPointY=pageLeftPointY, pageRightPointX = pageRightPointX, pageRightPointY = pageRightPointY,currentPageIndex= currentPageIndex  };
        }

        /// <summary>
        /// 妯洪绾垮銆佺嚎绮椼?鍙岀嚎鐨勭矖缁
        /// </summary>
        private double lineWidth;
        /// <summary>
        /// LineWidth starts at 0 and CopyModel does not copy it, so a copy needs its width set
        /// again.
        /// </summary>
        public double LineWidth { get { return lineWidth; } set { lineWidth = value; } }
        /// <summary>
        /// 鍘熺敤鎴锋搷浣滃瓧娈碉紝鑷韩浣跨敤鍛?
        /// </summary>
        public UserDrawOpreateType OriUserOperate { get; set; }
        /// <summary>
        /// 瑙掑害
        /// </summary>
        public double Angle { get; set; }

        /// <summary>
        /// The geometry is kept as a string next to the integer PathDataType. Neither is marked
        /// JsonIgnore, so both go into serialized JSON, while the live Brush and Stroke objects do
        /// not. Neither value is copied by CopyModel.
        /// </summary>
        public string PathGeometryData { get; set; }

        /// <summary>
        /// 鍒嗛〉姣斾緥
        /// </summary>
        public List<PolygonPointModel> PagePoint { get;  set; }

        /// <summary>
        /// 澶у皬
        /// </summary>
        public double Width { get; set; }
        /// <summary>
        /// 楂樺害
        /// </summary>
        public double Height { get; set; }
        /// <summary>
        /// L涔嬮噸鍙犲乏杈归棿璺?
        /// </summary>
        public double Left { get; set; }
        /// <summary>
        /// 棣栦箣閲嶅彔涓婁晶闂磋窛
        /// </summary>
        public double Top { get; set; }
        /// <summary>
        /// 鐢ㄦ埛閫夋嫨椤?
        /// </summary>
        public bool IsUserSelected { get; set; }
        /// <summary>
        /// 椤甸潰娓叉煋鍙樺舰 澶勭悊涓嶉潰鍚戝璞垫槸鍚﹂』瑕佽繘琛屽叧鑱斿喅瀹氾紙鍧愭爣鍩轰簬鍝釜搴旂敤绋嬪簭锛?
        /// </summary>
        public Transform RenderTransform { get; set; }
        /// <summary>
        /// 鐢诲埛棰滆壊鐨勫瓧绗︿覆
        /// </summary>
        public string BrushString { get; set; }
        /// <summary>
        /// 鏄惁涓哄唴閮ㄧ敾鏉?
        /// </summary>
        public bool IsInkCanvas { get; set; }
        /// <summary>
        /// 绗旇Щ棰滆壊
        /// </summary>
        public Brush StrokeBrush { get; set; }
        /// <summary>
        /// PathData绫诲瀷
        /// </summary>
        public int PathDataType { get; set; }
        /// <summary>
        /// 鍐呴儴鍒嗙粍Id
        /// </summary>
        public string GroupId { get; set; }
        /// <summary>
        /// 绗旇Щ闆嗗悎
        /// </summary>
        public System.Windows.Ink.StrokeCollection Strokes { get; set; }
    }
}
