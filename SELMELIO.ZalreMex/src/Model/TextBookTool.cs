/*
 * Holds the current settings of the textbook annotation toolbar: pencil colour, pen thickness, pen
 * form, highlighter colour and edit mode. The constructor sets defaults, and each property reads
 * and writes its field directly with no change notice, so a bound view does not see later changes.
 */
namespace SELMELIO.ZalreMex.Model
{
    /// <summary>
    /// 教材工具栏
    /// </summary>
    public class TextBookTool
    {
        public TextBookTool()
        {
            // Colours are raw uint values whose meaning depends on the code that draws with them.
            mPencilColor = 0x00FF;
            mThinkniss = 2;
            mPenType = PencilType.PencilCurve;
            mHighlightClor = 0xffff;
        }

        private uint mPencilColor;
        /// <summary>
        /// 当前铅笔的颜色
        /// </summary>
        public uint PencilColor
        {
            get { return mPencilColor; }
            set { mPencilColor = value; }
        }


        private short mThinkniss;
        /// <summary>
        /// 当前笔的粗细
        /// </summary>
        public short Thinkniss
        {
            get { return mThinkniss; }
            set { mThinkniss = value; }
        }

        private PencilType mPenType;
        /// <summary>
        /// 当前笔的形式
        /// </summary>
        public PencilType PenType
        {
            get { return mPenType; }
            set { mPenType = value; }
        }

        private uint mHighlightClor;
        /// <summary>
        /// 高亮笔颜色
        /// </summary>
        public uint HighlightClor
        {
            get { return mHighlightClor; }
            set { mHighlightClor = value; }
        }


        /// <summary>
        /// The constructor leaves this unset, so EditTool starts as the zero value of EditType.
        /// </summary>
        private EditType mEditType;
        /// <summary>
        /// 编辑方式
        /// </summary>
        public EditType EditTool
        {
            get { return mEditType; }
            set { mEditType = value; }
        }
        
    }
}
