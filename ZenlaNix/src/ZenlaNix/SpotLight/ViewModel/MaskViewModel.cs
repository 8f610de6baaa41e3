using System.Windows;
using System.Windows.Media;
using SELMELIO.Models;

namespace ZenlaNix.SpotLight.ViewModel
{
    /// <summary>
    /// State of the spotlight and mask windows: pens, colours, font, the chosen tool and the mode.
    /// </summary>
    public class MaskViewModel : BaseModel
    {
        /// <summary>
        /// Each brush field gets its own SolidColorBrush. The pen and stroke brushes start out the
        /// same red but are separate objects, so changing one brush object leaves the other as it
        /// was.
        /// </summary>
        private Brush selectPenColor = new SolidColorBrush(Colors.Red);
        /// <summary>
        /// 画笔颜色
        /// </summary>
        public Brush SelectPenColor
        {
            get { return selectPenColor; }
            set { ChkAndSet(ref selectPenColor, value); }
        }

        private Brush strokeBrush = new SolidColorBrush(Colors.Red);
        /// <summary>
        /// 线条颜色
        /// </summary>
        public Brush StrokeBrush
        {
            get { return strokeBrush; }
            set { ChkAndSet(ref strokeBrush, value); }
        }

        /// <summary>
        /// The mask colour starts white, while the pen, stroke and text colours start red.
        /// </summary>
        private Brush selectedColor = new SolidColorBrush(Colors.White);
        /// <summary>
        /// 遮罩颜色
        /// </summary>
        public Brush SelectedColor
        {
            get { return selectedColor; }
            set { ChkAndSet(ref selectedColor, value); }
        }

        private Brush selectedFontColor = new SolidColorBrush(Colors.Red);
        /// <summary>
        /// 文字颜色
        /// </summary>
        public Brush SelectedFontColor
        {
            get { return selectedFontColor; }
            set { ChkAndSet(ref selectedFontColor, value); }
        }

        /// <summary>
        /// The pen width starts at 5 and the text size at 24.
        /// </summary>
        private double lineWidth = 5d;
        /// <summary>
        /// 画笔大小
        /// </summary>
        public double LineWidth
        {
            get { return lineWidth; }
            set { ChkAndSet(ref lineWidth, value); }
        }

        private double fontSize = 24d;
        /// <summary>
        /// 文字大小
        /// </summary>
        public double FontSize
        {
            get { return fontSize; }
            set { ChkAndSet(ref fontSize, value); }
        }

        /// <summary>
        /// This is read once, when the model is created, so a later change of the system message
        /// font does not reach an existing model.
        /// </summary>
        private FontFamily textFamily = SystemFonts.MessageFontFamily;
        /// <summary>
        /// 字体
        /// </summary>
        public FontFamily TextFamily
        {
            get { return textFamily; }
            set { ChkAndSet(ref textFamily, value); }
        }

        /// <summary>
        /// The three mode flags are stored independently. Nothing in this class clears one when
        /// another is set, so more than one can be true at the same time.
        /// </summary>
        private bool isShowMode;
        /// <summary>
        /// 演示模式（只播放，不编辑）
        /// </summary>
        public bool IsShowMode
        {
            get { return isShowMode; }
            set { ChkAndSet(ref isShowMode, value); }
        }

        private bool isEditModel;
        /// <summary>
        /// 编辑模式
        /// </summary>
        public bool IsEditModel
        {
            get { return isEditModel; }
            set { ChkAndSet(ref isEditModel, value); }
        }

        private bool isTempModel;
        /// <summary>
        /// 截图选区模式（还没有保存过的新遮罩）
        /// </summary>
        public bool IsTempModel
        {
            get { return isTempModel; }
            set { ChkAndSet(ref isTempModel, value); }
        }

        /// <summary>
        /// Like the toolbar visibilities below, this starts as Visible.
        /// </summary>
        private Visibility saveAsToVisibility = Visibility.Visible;
        /// <summary>
        /// 另存为按钮
        /// </summary>
        public Visibility SaveAsToVisibility
        {
            get { return saveAsToVisibility; }
            set { ChkAndSet(ref saveAsToVisibility, value); }
        }

        /// <summary>
        /// This stays null until a caller assigns it, so code that loads a mask has to handle the
        /// null case.
        /// </summary>
        private FillRectDataRoot fillRectData;
        /// <summary>
        /// 要加载的遮罩数据
        /// </summary>
        public FillRectDataRoot FillRectData
        {
            get { return fillRectData; }
            set { ChkAndSet(ref fillRectData, value); }
        }

        // 工具栏按钮的选中状态
        private bool isOperateChecked;
        /// <summary>
        /// Each tool flag is stored on its own, and setting one here does not clear the others.
        /// Keeping a single tool checked is left to whoever sets these flags.
        /// </summary>
        public bool IsOperateChecked
        {
            get { return isOperateChecked; }
            set { ChkAndSet(ref isOperateChecked, value); }
        }

        private bool isMoHuChecked;
        public bool IsMoHuChecked
        {
            get { return isMoHuChecked; }
            set { ChkAndSet(ref isMoHuChecked, value); }
        }

        private bool isMoHu2Checked;
        public bool IsMoHu2Checked
        {
            get { return isMoHu2Checked; }
            set { ChkAndSet(ref isMoHu2Checked, value); }
        }

        private bool isMoHu3Checked;
        public bool IsMoHu3Checked
        {
            get { return isMoHu3Checked; }
            set { ChkAndSet(ref isMoHu3Checked, value); }
        }

        private bool isRubberChecked;
        public bool IsRubberChecked
        {
            get { return isRubberChecked; }
            set { ChkAndSet(ref isRubberChecked, value); }
        }

        private bool isTextChecked;
        public bool IsTextChecked
        {
            get { return isTextChecked; }
            set { ChkAndSet(ref isTextChecked, value); }
        }

        private bool isDrawChecked;
        public bool IsDrawChecked
        {
            get { return isDrawChecked; }
            set { ChkAndSet(ref isDrawChecked, value); }
        }

        private bool isDrawFreelineChecked;
        public bool IsDrawFreelineChecked
        {
            get { return isDrawFreelineChecked; }
            set { ChkAndSet(ref isDrawFreelineChecked, value); }
        }

        private bool isDrawLineChecked;
        public bool IsDrawLineChecked
        {
            get { return isDrawLineChecked; }
            set { ChkAndSet(ref isDrawLineChecked, value); }
        }

        private bool isDrawSpotLineChecked;
        public bool IsDrawSpotLineChecked
        {
            get { return isDrawSpotLineChecked; }
            set { ChkAndSet(ref isDrawSpotLineChecked, value); }
        }

        private bool isDrawRectChecked;
        public bool IsDrawRectChecked
        {
            get { return isDrawRectChecked; }
            set { ChkAndSet(ref isDrawRectChecked, value); }
        }

        private bool isDrawEllpChecked;
        public bool IsDrawEllpChecked
        {
            get { return isDrawEllpChecked; }
            set { ChkAndSet(ref isDrawEllpChecked, value); }
        }

        private bool isDrawArrowChecked;
        public bool IsDrawArrowChecked
        {
            get { return isDrawArrowChecked; }
            set { ChkAndSet(ref isDrawArrowChecked, value); }
        }
    

        /// <summary>
        /// Every button visibility starts as Visible, so a new model shows the whole toolbar until
        /// a caller hides parts of it.
        /// </summary>
        private Visibility scaleVisibility = Visibility.Visible;
        /// <summary>
        /// 放大按钮
        /// </summary>
        public Visibility ScaleVisibility
        {
            get { return scaleVisibility; }
            set { ChkAndSet(ref scaleVisibility, value); }
        }

        private Visibility rubberVisibility = Visibility.Visible;
        /// <summary>
        /// 橡皮按钮
        /// </summary>
        public Visibility RubberVisibility
        {
            get { return rubberVisibility; }
            set { ChkAndSet(ref rubberVisibility, value); }
        }

        private Visibility textBoxVisibility = Visibility.Visible;
        /// <summary>
        /// 文字按钮
        /// </summary>
        public Visibility TextBoxVisibility
        {
            get { return textBoxVisibility; }
            set { ChkAndSet(ref textBoxVisibility, value); }
        }

        private Visibility shapeVisibility = Visibility.Visible;
        /// <summary>
        /// 画笔与形状按钮
        /// </summary>
        public Visibility ShapeVisibility
        {
            get { return shapeVisibility; }
            set { ChkAndSet(ref shapeVisibility, value); }
        }

        private Visibility revertVisibility = Visibility.Visible;
        /// <summary>
        /// 撤销按钮
        /// </summary>
        public Visibility RevertVisibility
        {
            get { return revertVisibility; }
            set { ChkAndSet(ref revertVisibility, value); }
        }

        private Visibility textbookControlVisibility = Visibility.Visible;
        /// <summary>
        /// 移动教材按钮
        /// </summary>
        public Visibility TextbookControlVisibility
        {
            get { return textbookControlVisibility; }
            set { ChkAndSet(ref textbookControlVisibility, value); }
        }

        private Visibility toolbarOperateVisibility = Visibility.Visible;
        /// <summary>
        /// 遮罩操作按钮
        /// </summary>
        public Visibility ToolbarOperateVisibility
        {
            get { return toolbarOperateVisibility; }
            set { ChkAndSet(ref toolbarOperateVisibility, value); }
        }
    }
}
