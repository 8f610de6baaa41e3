/*
 * Pairs a path Geometry with an integer DataType that defaults to 14.
 */
using System.Windows.Media;

namespace lantevan.sdk.reader.DrawTool.UserControls
{
    public class GeometryDataEntity
    {
        /// <summary>
        ///     事件类型
        /// </summary>
        public int DataType { get; set; } = 14;

        /// <summary>
        ///     路径
        /// </summary>
        public Geometry UserSelectPathGeometry { get; set; }
    }
}
