namespace SELMELIO.Models
{
    /// <summary>
    /// 绘制多边形的坐标点
    /// </summary>
    public class PolygonPointModel
    {
        /// <summary>
        /// X坐标
        /// </summary>
        public double PointX { get; set; }
        
        /// <summary>
        /// Y坐标
        /// </summary>
        public double PointY { get; set; }

        /// <summary>
        /// 文档页面上记录的X坐标（相对单个页面的X坐标）
        /// </summary>
        public double PagePointX { get; set; }

        /// <summary>
        /// 文档页面上记录的Y坐标（相对单个页面的Y坐标）
        /// </summary>
        public double PagePointY { get; set; }

        //当前页的Index
        public int CurrentPageIndex { get; set; }

        /// <summary>
        /// True once PagePointX and PagePointY have been set. Because both default to 0, a real
        /// point at a page origin cannot otherwise be told apart from one that was never recorded.
        /// </summary>
        public bool IsPagePointHasValue { get; set; }
    }

    /// <summary>
    /// 文档绘制历史记录的实体
    /// </summary>
    public class HistoryEntity
    {
        /// <summary>
        /// 角度，旋转的角度
        /// </summary>
        public double Angle { get; set; } = 0;

        /// <summary>
        /// 绘制对象（矩形、椭圆、直线）在canvas上的X坐标
        /// </summary>
        public double Left { get; set; }

        /// <summary>
        /// 绘制对象（矩形、椭圆、直线）在canvas上的Y坐标
        /// </summary>
        public double Top { get; set; }

        /// <summary>
        /// 是否已移除
        /// </summary>
        public bool IsRemoved { get; set; }

        /// <summary>
        /// 绘制对象（矩形、椭圆）在canvas上的宽度（在矩形或椭圆类型下）
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// 绘制对象（矩形、椭圆）在canvas上的高度（在矩形或椭圆类型下）
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// 边框颜色
        /// </summary>
        public System.Windows.Media.Brush StrokeBrush { get; set; } = System.Windows.Media.Brushes.Red;

        /// <summary>
        /// 填充色
        /// </summary>
        public System.Windows.Media.Brush Brush { get; set; } = System.Windows.Media.Brushes.White;

        /// <summary>
        /// 边框宽度
        /// </summary>
        public double LineWidth { get; set; } = 1;

        /// <summary>
        /// 当前的顺序索引
        /// </summary>
        public int Order { get; set; } = 1;

        /// <summary>
        /// 目标绘制对象在Canvas上的唯一Id
        /// </summary>
        public string TargetId { get; set; }

        /// <summary>
        /// 在文字类型下的。文字内容。
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 在文字类型下的。文字大小。
        /// </summary>
        public double TextSize { get; set; }

        /// <summary>
        /// 在文字类型下的，选择的字体族
        /// </summary>
        public System.Windows.Media.FontFamily TextFamily { get; set; }
    }
}
