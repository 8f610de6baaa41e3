/*
 * Holds a saved drawing state: the whiteboard background number, the strokes as a string, the
 * current page index and the toolbar items placed on the ink canvas.
 */
using SELMELIO.Controls.Adorners;
using System.Collections.Generic;

namespace lantevan.sdk.reader.DrawTool.UserControls
{
    public class DrawHistoryRoot
    {
        public int WhiteBoardBG { get; set; } = -1;
        public string Strokes { get; set; }

        /// <summary>
        ///     课件真翻动
        /// </summary>
        public int CurrentPageIndex { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can add items without a null check.
        /// </summary>
        public List<InkCanvasChildItem> DataList { get; set; } =
            new List<InkCanvasChildItem>();//工具栏操作对应工具项数据集合
    }
}
