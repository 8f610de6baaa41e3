using SELMELIO.Utilities;
using SELMELIO.ZalreMex.Model;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// 课本编辑工具
    /// </summary>
    public class TextBookTool
    {
        /// <summary>
        /// 笔的颜色
        /// </summary>
        public uint PencilColor { get; set; }
        /// <summary>
        /// 厚度
        /// </summary>
        public short Thinkniss { get; set; }
        /// <summary>
        /// 笔的类型
        /// </summary>
        public PencilType PenType { get; set; }
        /// <summary>
        /// 高亮色
        /// </summary>
        public uint HighlightClor { get; set; }
        /// <summary>
        /// 编辑模式
        /// </summary>
        public EditType EditTool { get; set; }

   

    }
}
