/*
 * Holds the bindable state for three ink surfaces: the whiteboard (BW members), the focusing board
 * (unprefixed members) and the max-screen board (Foucs and MX members). It also holds the pen,
 * eraser and shape toolbar choices, the page list, and the cloud blackboard save, delete and list
 * operations. Each setter raises OnPropertyChanged with its property's name, so those strings must
 * match the property names exactly for bound views to refresh. DrawGeometry keeps a preview stroke
 * in shared fields, so repeated mouse-move calls replace the shape instead of stacking strokes.
 * Cloud saves run on a pool task and report through saveCloufCallBack, which the constructor wires
 * to SaveFinish; the list operations drive the view model of HelperMethod.cloudWhiteboardWindow,
 * which need not be this instance.
 */
using DrawerLib.Helpers;
using Rostrum.BusinessContext;
using Rostrum.Entity;
using Rostrum.Util;
using Rostrum.Util.FileTransferApi;
using Rostrum.Util.HttpEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VirtualWhiteboard.Model;
using VirtualWhiteboard.Model.Control;

namespace VirtualWhiteboard.ViewModels
{
    
   
    /// <summary>
    /// One instance carries the state of all boards, and each board has its own stroke collection,
    /// drawing attributes, editing mode and eraser shape objects, so changing a BW member leaves
    /// the focusing and max-screen counterparts untouched. IsUploadS and errmsg are shared between
    /// the background upload work and SaveFinish, which reads them afterwards.
    /// </summary>
    public class ViewModel : NotifiedPopertyCHanged
    {
        /// <summary>
        /// Copied once, when the type is first used, because float is a value type; a later change
        /// to GraphicContext.DPIRatio is not reflected here or in size.
        /// </summary>
        public static float DPIRatio = GraphicContext.DPIRatio;

        /// <summary>
        /// Default eraser diameter for all three boards' EllipseStylusShape, scaled down by the DPI
        /// ratio; for example a ratio of 1.25 gives 68 / 1.25 = 54.4. This relies on DPIRatio being
        /// declared above it, because static field initializers run in text order.
        /// </summary>
        public static double size = 68.0f / DPIRatio;

        /// <summary>
        /// True is focusign blackboard maxscreen ,else is  whiteboard
        /// </summary>
        public bool IsFocusingMax = false;

        /// <summary>
        /// True is upload a blakcboard
        /// </summary>
        public bool IsUploadS = false;

        /// <summary>
        /// whiteboard history
        /// </summary>
        public Stack<StrokeCollection> BackGroundHistory = new Stack<StrokeCollection>();

        /// <summary>
        /// maxscreen history
        /// </summary>
        public Stack<StrokeCollection> MaxScreenHistory = new Stack<StrokeCollection>();

        public ViewModel()
        {
            // The upload paths invoke saveCloufCallBack directly, so this binding must exist
            // before UploadCloudWhiteboardStart runs.
            saveCloufCallBack = new SaveCloufCallBack(SaveFinish);
        }

        /// <summary>
        /// defined a class VirtualWhiteboardData
        /// </summary>
        public class VirtualWhiteboardData
        {
            public int CurrentPage;
            /// <summary>
            /// Cloud resource id of the page: sent as userResourceId on every save, and replaced by
            /// the id that AddAndUpdataCloud returns on the page's first successful save.
            /// </summary>
            public int WBId;
            public BitmapImage BackgroundImage = new BitmapImage();
            public StrokeCollection BWStrokeValue = new StrokeCollection();
            public bool IsBackgroundUnchanged;
            /// <summary>
            /// False until the page's first successful cloud save; passed to AddAndUpdataCloud on
            /// every save, and reset to false by DeltetCloud when the matching cloud resource is
            /// deleted, so the next save again stores a new id.
            /// </summary>
            public bool IsUploda;

            public List<System.Windows.Controls.Control> insertImageControls = new List<System.Windows.Controls.Control>();
            public List<System.Windows.Shapes.Line> insertLineControls = new List<System.Windows.Shapes.Line>();
            public List<TextBlock> insertTextBlockControls = new List<TextBlock>();
            public List<System.Windows.Shapes.Path> insertPathControls = new List<System.Windows.Shapes.Path>();
            /// <summary>
            /// Per-page stroke snapshots, kept apart from the view model's BackGroundHistory and
            /// MaxScreenHistory stacks.
            /// </summary>
            public Stack<StrokeCollection> History = new Stack<StrokeCollection>();

            /// <summary>
            /// Pack-relative path of the page background; it points at the same image that
            /// this_Load loads as the whiteboard default.
            /// </summary>
            public string secletBackground = "/VirtualWhiteboard;component/Resources/WBBackground.png";
            /// <summary>
            /// Sent as fileId when this page is uploaded; it stays empty unless assigned.
            /// </summary>
            public string WhiteboardID = string.Empty;
        }

        /// <summary>
        /// Cache the blackboard infomation
        /// </summary>
        public ObservableCollection<ThumbnailModel> BlackboardThumbnailList { get; set; } = new ObservableCollection<ThumbnailModel>();

        /// <summary>
        /// _BlackboardSelectedIndex
        /// </summary>
        private int _BlackboardSelectedIndex = 0;
        /// <summary>
        /// Select blackboard  maxscreen
        /// </summary>
        public int BlackboardSelectedIndex
        {
            get { return this._BlackboardSelectedIndex; }
            set
            {
                this._BlackboardSelectedIndex = value;
                this.OnPropertyChanged("BlackboardSelectedIndex");
            }
        }

        /// <summary>
        /// Select blackboard or whiteboard
        /// </summary>
        public string secletBoard = "BackGroundboard";
        /// <summary>
        /// secletBoard
        /// </summary>
        public string SecletBoard
        {
            get { return this.secletBoard; }
            set
            {
                // The backing field is public too, so assigning secletBoard directly skips both
                // this notification and the toolbar refresh below.
                this.secletBoard = value;
                this.OnPropertyChanged("SecletBoard");
                // After the board switch, the pen panel and the eraser panel refresh through
                // SetOption, and then the pen panel's mode check is refreshed; the ?. calls skip
                // any panel that does not exist yet.
                WBDataContext.penColorAndSizeSet?.SetOption();
                WBDataContext.eraserSizeControl?.SetOption();
                WBDataContext.penColorAndSizeSet?.SetModeChecked();
            }
        }

        public Drawer Drawer;
        #region BackGroundboard 属性
        /// <summary>
        /// 背景图片
        /// </summary>
        private BitmapImage backgroundImage = new BitmapImage();

        /// <summary>
        /// 背景图片
        /// </summary>
        public BitmapImage BackgroundImage
        {
            get { return this.backgroundImage; }
            set
            {
                this.backgroundImage = value;
                this.OnPropertyChanged("BackgroundImage");
            }
        }


        private bool bWisHitTest = true;

        /// <summary>
        /// 渗透
        /// </summary>
        public bool BWIsHitTest
        {
            get { return this.bWisHitTest; }
            set
            {
                this.bWisHitTest = value;
                this.OnPropertyChanged("BWIsHitTest");
            }
        }

        private bool drawingToolisHitTest = true;

        public bool DrawingToolisHitTest
        {
            get { return this.drawingToolisHitTest; }
            set
            {
                this.drawingToolisHitTest = value;
                this.OnPropertyChanged("DrawingToolisHitTest");
            }
        }

        /// <summary>
        /// 笔迹集合
        /// </summary>
        private StrokeCollection bWstrokeValue = new StrokeCollection();

        /// <summary>
        /// 笔迹集合
        /// </summary>
        public StrokeCollection BWStrokeValue
        {
            get { return this.bWstrokeValue; }
            set
            {
                this.bWstrokeValue = value;
                this.OnPropertyChanged("BWStrokeValue");
            }
        }

        /// <summary>
        /// 笔属性
        /// </summary>
        private DrawingAttributes bWDrawingAttributes = new DrawingAttributes();

        /// <summary>
        /// 笔属性
        /// </summary>
        public DrawingAttributes BWDrawingAttributes
        {
            get { return this.bWDrawingAttributes; }
            set
            {
                this.bWDrawingAttributes = value;
                this.OnPropertyChanged("BWDrawingAttributes");
            }
        }

        private InkCanvasEditingMode bwEditingMode = InkCanvasEditingMode.Ink;

        /// <summary>
        /// 画笔状态
        /// </summary>
        public InkCanvasEditingMode BWEditingMode
        {
            get { return this.bwEditingMode; }
            set
            {
                this.bwEditingMode = value;
                // Leaving point-erase mode always drops the forced eraser cursor, so BWForceCursor
                // can stay true only while EraseByPoint is active; entering that mode leaves the
                // flag as it was.
                if (this.bwEditingMode != InkCanvasEditingMode.EraseByPoint)
                {
                    this.BWForceCursor = false;
                }
                this.OnPropertyChanged("BWEditingMode");
            }
        }

        /// <summary>
        /// 橡皮擦状态
        /// </summary>
        private StylusShape bwEraserShape = new EllipseStylusShape(size, size, 0.0);

        /// <summary>
        /// 橡皮擦状态
        /// </summary>
        public StylusShape BWEraserShape
        {
            get { return this.bwEraserShape; }
            set
            {
                this.bwEraserShape = value;
                this.OnPropertyChanged("BWEraserShape");
            }
        }

        /// <summary>
        /// VirtualWhiteboard Data
        /// </summary>
        private List<VirtualWhiteboardData> virtualWhiteboardDatas = new List<VirtualWhiteboardData>();
        /// <summary>
        /// VirtualWhiteboard Data
        /// </summary>
        public List<VirtualWhiteboardData> VirtualWhiteboardDatas
        {
            get { return this.virtualWhiteboardDatas; }
            set
            {
                this.virtualWhiteboardDatas = value;
                this.OnPropertyChanged("VirtualWhiteboardDatas");
            }
        }
        /// <summary>
        /// 当前页码
        /// </summary>
        private int bwCurrentPage = 0;
        /// <summary>
        /// 当前页码
        /// </summary>
        public int BwCurrentPage
        {
            get { return this.bwCurrentPage; }
            set
            {
                this.bwCurrentPage = value;
                this.OnPropertyChanged("BwCurrentPage");
                this.OnPropertyChanged("BwCurrentPageShow");
            }
        }
        private int bwCurrentPageShow = 1;
        /// <summary>
        /// 当前页码
        /// </summary>
        public int BwCurrentPageShow
        {
            // The getter recomputes the shown page from the zero-based index on every read, e.g.
            // bwCurrentPage 0 shows 1, so a value stored through the setter lasts only until the
            // next read. BwCurrentPage's setter raises the change for this property too.
            get { bwCurrentPageShow = bwCurrentPage + 1; return this.bwCurrentPageShow; }
            set
            {
                this.bwCurrentPageShow = value;
                this.OnPropertyChanged("BwCurrentPageShow");
            }
        }
        /// <summary>
        /// Starts at 1 and is raised only by SetTotalpage when pages exist, so an empty page list
        /// still shows one page; SetbtPageEnabled compares against it.
        /// </summary>
        private int totalPageShow = 1;

        /// <summary>
        /// 总页码
        /// </summary>
        public int TotalPageShow
        {
            get { return this.totalPageShow; }
            set
            {
                this.totalPageShow = value;
                this.OnPropertyChanged("TotalPageShow");
            }
        }
        /// <summary>
        /// 上一页按钮是否可用
        /// </summary>
        private bool bwLfetPageIsEnabled = false;

        /// <summary>
        /// 上一页按钮是否可用
        /// </summary>
        public bool BwLfetPageIsEnabled
        {
            get { return this.bwLfetPageIsEnabled; }
            set
            {
                this.bwLfetPageIsEnabled = value;
                this.OnPropertyChanged("BwLfetPageIsEnabled");
            }
        }

        /// <summary>
        /// 下一页按钮是否可用
        /// </summary>
        private bool bwRightPageIsEnabled = false;
        /// <summary>
        /// 下一页按钮是否可用
        /// </summary>
        public bool BwRightPageIsEnabled
        {
            get { return this.bwRightPageIsEnabled; }
            set
            {
                this.bwRightPageIsEnabled = value;
                this.OnPropertyChanged("BwRightPageIsEnabled");
            }
        }
        /// <summary>
        /// 置顶
        /// </summary>
        private bool isTopmost = false;
        /// <summary>
        /// 置顶
        /// </summary>
        public bool IsTopmost
        {
            get { return this.isTopmost; }
            set
            {
                this.isTopmost = value;
                this.OnPropertyChanged("IsTopmost");
            }
        }
        #endregion
        #region  FocusingBoard  属性
        private bool isHitTest = true;

        /// <summary>
        /// 渗透
        /// </summary>
        public bool IsHitTest
        {
            get { return this.isHitTest; }
            set
            {
                this.isHitTest = value;
                this.OnPropertyChanged("IsHitTest");
            }
        }

        /// <summary>
        /// 透明度
        /// </summary>
        private double opacityValue = 0.01;

        /// <summary>
        /// 透明度
        /// </summary>
        public double OpacityValue
        {
            get { return this.opacityValue; }
            set
            {
                this.opacityValue = value;
                this.OnPropertyChanged("OpacityValue");
            }
        }

        /// <summary>
        /// 笔迹集合
        /// </summary>
        private StrokeCollection strokeValue = new StrokeCollection();

        /// <summary>
        /// 笔迹集合
        /// </summary>
        public StrokeCollection StrokeValue
        {
            get { return this.strokeValue; }
            set
            {
                this.strokeValue = value;
                this.OnPropertyChanged("StrokeValue");
            }
        }

        /// <summary>
        /// 笔属性
        /// </summary>
        private DrawingAttributes drawingAttributes = new DrawingAttributes();

        /// <summary>
        /// 笔属性
        /// </summary>
        public DrawingAttributes DrawingAttributes
        {
            get { return this.drawingAttributes; }
            set
            {
                this.drawingAttributes = value;
                this.OnPropertyChanged("DrawingAttributes");
            }
        }

        private InkCanvasEditingMode editingMode = InkCanvasEditingMode.Ink;

        /// <summary>
        /// 画笔状态
        /// </summary>
        public InkCanvasEditingMode EditingMode
        {
            get { return this.editingMode; }
            set
            {
                this.editingMode = value;
                // Same rule as BWEditingMode, but tied to BGForceCursor: any mode other than
                // EraseByPoint clears the focusing board's forced cursor.
                if (this.editingMode != InkCanvasEditingMode.EraseByPoint)
                {
                    this.BGForceCursor = false;
                }
                this.OnPropertyChanged("EditingMode");
            }
        }

        /// <summary>
        /// 橡皮擦状态
        /// </summary>
        private StylusShape eraserShape = new EllipseStylusShape(size, size, 0.0);

        /// <summary>
        /// 橡皮擦状态
        /// </summary>
        public StylusShape EraserShape
        {
            get { return this.eraserShape; }
            set
            {
                this.eraserShape = value;
                this.OnPropertyChanged("EraserShape");
            }
        }
        #endregion

        #region MaxScreenBoard
        /// <summary>
        /// 笔迹集合
        /// </summary>
        private StrokeCollection strokeValueFoucs = new StrokeCollection();

        /// <summary>
        /// 笔迹集合
        /// </summary>
        public StrokeCollection StrokeValueFoucs
        {
            get { return this.strokeValueFoucs; }
            set
            {
                this.strokeValueFoucs = value;
                this.OnPropertyChanged("StrokeValueFoucs");
            }
        }

        /// <summary>
        /// 笔属性
        /// </summary>
        private DrawingAttributes drawingAttributesFoucs = new DrawingAttributes();

        /// <summary>
        /// 笔属性
        /// </summary>
        public DrawingAttributes DrawingAttributesFoucs
        {
            get { return this.drawingAttributesFoucs; }
            set
            {
                this.drawingAttributesFoucs = value;
                this.OnPropertyChanged("DrawingAttributesFoucs");
            }
        }

        private InkCanvasEditingMode editingModeFoucs = InkCanvasEditingMode.Ink;

        /// <summary>
        /// 画笔状态
        /// </summary>
        public InkCanvasEditingMode EditingModeFoucs
        {
            get { return this.editingModeFoucs; }
            set
            {
                this.editingModeFoucs = value;
                // Same rule again for the max-screen board: leaving EraseByPoint clears
                // MXForceCursor.
                if (this.editingModeFoucs != InkCanvasEditingMode.EraseByPoint)
                {
                    this.MXForceCursor = false;
                }
                this.OnPropertyChanged("EditingModeFoucs");
            }
        }

        /// <summary>
        /// 橡皮擦状态
        /// </summary>
        private StylusShape eraserShapeFoucs = new EllipseStylusShape(size, size, 0.0);

        /// <summary>
        /// 橡皮擦状态
        /// </summary>
        public StylusShape EraserShapeFoucs
        {
            get { return this.eraserShapeFoucs; }
            set
            {
                this.eraserShapeFoucs = value;
                this.OnPropertyChanged("EraserShapeFoucs");
            }
        }

        /// <summary>
        /// 渗透
        /// </summary>
        private bool mXisHitTest = true;

        /// <summary>
        /// 渗透
        /// </summary>
        public bool MXIsHitTest
        {
            get { return this.mXisHitTest; }
            set
            {
                this.mXisHitTest = value;
                this.OnPropertyChanged("MXIsHitTest");
            }
        }
        /// <summary>
        /// 聚焦快照
        /// </summary>
        private BitmapSource focusingBmp;
        /// <summary>
        /// 聚焦快照
        /// </summary>
        public BitmapSource FocusingBmp
        {
            get { return this.focusingBmp; }
            set
            {
                this.focusingBmp = value;
                this.OnPropertyChanged("FocusingBmp");
            }
        }
        #endregion
        /// <summary>
        /// 笔颜色是否选中
        /// </summary>
        private bool whiteIsChecked = true;
        /// <summary>
        /// 笔颜色是否选中
        /// </summary>
        public bool WhiteIsChecked
        {
            get { return this.whiteIsChecked; }
            set
            {
                this.whiteIsChecked = value;
                this.OnPropertyChanged("WhiteIsChecked");
            }
        }
        /// <summary>
        /// 笔颜色是否选中
        /// </summary>
        private bool redIsChecked = false;
        /// <summary>
        /// 笔颜色是否选中
        /// </summary>
        public bool RedIsChecked
        {
            get { return this.redIsChecked; }
            set
            {
                this.redIsChecked = value;
                this.OnPropertyChanged("RedIsChecked");
            }
        }

        /// <summary>
        /// 笔颜色是否选中
        /// </summary>
        private bool yellowIsChecked = false;

        /// <summary>
        /// 笔颜色是否选中
        /// </summary>
        public bool YellowIsChecked
        {
            get { return this.yellowIsChecked; }
            set
            {
                this.yellowIsChecked = value;
                this.OnPropertyChanged("YellowIsChecked");
            }
        }

        /// <summary>
        /// 笔颜色是否选中
        /// </summary>
        private bool blueIsChecked = false;

        /// <summary>
        /// 笔颜色是否选中
        /// </summary>
        public bool BlueIsChecked
        {
            get { return this.blueIsChecked; }
            set
            {
                this.blueIsChecked = value;
                this.OnPropertyChanged("BlueIsChecked");
            }
        }

        /// <summary>
        /// 笔颜色是否选中
        /// </summary>
        private bool blackIsChecked = false;

        /// <summary>
        /// 笔颜色是否选中
        /// </summary>
        public bool BlackIsChecked
        {
            get { return this.blackIsChecked; }
            set
            {
                this.blackIsChecked = value;
                this.OnPropertyChanged("BlackIsChecked");
            }
        }

        /// <summary>
        /// 笔颜色是否选中
        /// </summary>
        private bool greenIsChecked = false;

        /// <summary>
        /// 笔颜色是否选中
        /// </summary>
        public bool GreenIsChecked
        {
            get { return this.greenIsChecked; }
            set
            {
                this.greenIsChecked = value;
                this.OnPropertyChanged("GreenIsChecked");
            }
        }

        /// <summary>
        /// 笔颜色是否选中
        /// </summary>
        private bool pinkIsChecked = false;

        /// <summary>
        /// 笔颜色是否选中
        /// </summary>
        public bool PinkIsChecked
        {
            get { return this.pinkIsChecked; }
            set
            {
                this.pinkIsChecked = value;
                this.OnPropertyChanged("PinkIsChecked");
            }
        }

        /// <summary>
        /// 笔尺寸大小是否选中
        /// </summary>
        private bool minIsChecked = true;
        
        /// <summary>
        /// 笔尺寸大小是否选中
        /// </summary>
        public bool MinIsChecked
        {
            get { return this.minIsChecked; }
            set
            {
                this.minIsChecked = value;
                this.OnPropertyChanged("MinIsChecked");
            }
        }

        /// <summary>
        /// 笔尺寸大小是否选中
        /// </summary>
        private bool midIsChecked = false;
        /// <summary>
        /// 笔尺寸大小是否选中
        /// </summary>
        public bool MidIsChecked
        {
            get { return this.midIsChecked; }
            set
            {
                this.midIsChecked = value;
                this.OnPropertyChanged("MidIsChecked");
            }
        }

        /// <summary>
        /// 笔尺寸大小是否选中
        /// </summary>
        private bool maxIsChecked = false;

        /// <summary>
        /// 笔尺寸大小是否选中
        /// </summary>
        public bool MaxIsChecked
        {
            get { return this.maxIsChecked; }
            set
            {
                this.maxIsChecked = value;
                this.OnPropertyChanged("MaxIsChecked");
            }
        }

        /// <summary>
        /// 橡皮尺寸大小是否选中
        /// </summary>
        private bool size1IsChecked = false;
        /// <summary>
        /// 橡皮尺寸大小是否选中
        /// </summary>
        public bool Size1IsChecked
        {
            get { return this.size1IsChecked; }
            set
            {
                this.size1IsChecked = value;
                this.OnPropertyChanged("Size1IsChecked");
            }
        }

        /// <summary>
        /// 橡皮尺寸大小是否选中
        /// </summary>
        private bool size2IsChecked = false;

        /// <summary>
        /// 橡皮尺寸大小是否选中
        /// </summary>
        public bool Size2IsChecked
        {
            get { return this.size2IsChecked; }
            set
            {
                this.size2IsChecked = value;
                this.OnPropertyChanged("Size2IsChecked");
            }
        }

        /// <summary>
        /// 橡皮尺寸大小是否选中
        /// </summary>
        private bool size3IsChecked = false;

        /// <summary>
        /// 橡皮尺寸大小是否选中
        /// </summary>
        public bool Size3IsChecked
        {
            get { return this.size3IsChecked; }
            set
            {
                this.size3IsChecked = value;
                this.OnPropertyChanged("Size3IsChecked");
            }
        }

        /// <summary>
        /// 橡皮尺寸大小是否选中
        /// </summary>
        private bool size4IsChecked = false;

        /// <summary>
        /// 橡皮尺寸大小是否选中
        /// </summary>
        public bool Size4IsChecked
        {
            get { return this.size4IsChecked; }
            set
            {
                this.size4IsChecked = value;
                this.OnPropertyChanged("Size4IsChecked");
            }
        }

        /// <summary>
        /// 橡皮尺寸大小是否选中
        /// </summary>
        private bool size5IsChecked = false;

        /// <summary>
        /// 橡皮尺寸大小是否选中
        /// </summary>
        public bool Size5IsChecked
        {
            get { return this.size5IsChecked; }
            set
            {
                this.size5IsChecked = value;
                this.OnPropertyChanged("Size5IsChecked");
            }
        }

        /// <summary>
        /// 笔状态
        /// </summary>
        private bool inkChecked = true;

        /// <summary>
        /// 笔状态
        /// </summary>
        public bool InkChecked
        {
            get { return this.inkChecked; }
            set
            {
                this.inkChecked = value;
                this.OnPropertyChanged("InkChecked");
            }
        }

        /// <summary>
        /// 线条状态
        /// </summary>
        private bool lineChecked = false;

        /// <summary>
        /// 线条状态
        /// </summary>
        public bool LineChecked
        {
            get { return this.lineChecked; }
            set
            {
                this.lineChecked = value;
                this.OnPropertyChanged("LineChecked");
            }
        }

        /// <summary>
        /// 圆形状态
        /// </summary>
        private bool circleChecked = false;

        /// <summary>
        /// 圆形状态
        /// </summary>
        public bool CircleChecked
        {
            get { return this.circleChecked; }
            set
            {
                this.circleChecked = value;
                this.OnPropertyChanged("CircleChecked");
            }
        }

        /// <summary>
        /// 矩形状态
        /// </summary>
        private bool rectangleChecked = false;

        /// <summary>
        /// 矩形状态
        /// </summary>
        public bool RectangleChecked
        {
            get { return this.rectangleChecked; }
            set
            {
                this.rectangleChecked = value;
                this.OnPropertyChanged("RectangleChecked");
            }
        }

        /// <summary>
        /// 画笔状态
        /// </summary>
        private DrawMode bwMode = DrawMode.Pen;

        /// <summary>
        /// 画笔状态
        /// </summary>
        public DrawMode BWMode
        {
            get { return this.bwMode; }
            set
            {
                this.bwMode = value;
                this.OnPropertyChanged("BWMode");
            }
        }

        #region 记录画笔模式
        /// <summary>
        /// 画笔模式
        /// </summary>
        private DrawMode bgMode = DrawMode.Pen;

        /// <summary>
        /// 画笔模式
        /// </summary>
        public DrawMode BGMode
        {
            get { return this.bgMode; }
            set
            {
                this.bgMode = value;
                this.OnPropertyChanged("BGMode");
            }
        }


        /// <summary>
        /// 画笔模式
        /// </summary>
        private DrawMode mxMode = DrawMode.Pen;

        /// <summary>
        /// 画笔模式
        /// </summary>
        public DrawMode MXMode
        {
            get { return this.mxMode; }
            set
            {
                this.mxMode = value;
                this.OnPropertyChanged("MXMode");
            }
        }
        #endregion

        /// <summary>
        ///鼠标笔模式
        /// </summary>
        private DrawMode bWMouseMode = DrawMode.Pen;

        /// <summary>
        /// 画笔模式
        /// </summary>
        public DrawMode BWMouseMode
        {
            get { return this.bWMouseMode; }
            set
            {
                this.bWMouseMode = value;
                this.OnPropertyChanged("BWMouseMode");
            }
        }

        /// <summary>
        ///鼠标笔模式
        /// </summary>
        private DrawMode mXMouseMode = DrawMode.Pen;

        /// <summary>
        /// 画笔模式
        /// </summary>
        public DrawMode MXMouseMode
        {
            get { return this.mXMouseMode; }
            set
            {
                this.mXMouseMode = value;
                this.OnPropertyChanged("MXMouseMode");
            }
        }

        /// <summary>
        ///鼠标笔模式
        /// </summary>
        private DrawMode bGMouseMode = DrawMode.Pen;

        /// <summary>
        /// 画笔模式
        /// </summary>
        public DrawMode BGMouseMode
        {
            get { return this.bGMouseMode; }
            set
            {
                this.bGMouseMode = value;
                this.OnPropertyChanged("BGMouseMode");
            }
        }
        /// <summary>
        /// 向Strokes中添加的点
        /// </summary>
        public System.Windows.Point drawerIntPos;
        /// <summary>
        /// 上一笔Strokes
        /// </summary>
        public Stroke drawerLastStroke;

        /// <summary>
        /// 生成椭圆段
        /// </summary>
        /// <param name="st">左上角的点</param>
        /// <param name="ed">右下角的点</param>
        /// <returns>本段椭圆路径</returns>
        private List<System.Windows.Point> GenerateEclipseGeometry(System.Windows.Point st, System.Windows.Point ed)
        {
            // Half the width and height of the dragged box. They turn negative when the drag goes
            // up or left, which only reverses the direction of travel around the same ellipse.
            var a = 0.5 * (ed.X - st.X);  //长轴
            var b = 0.5 * (ed.Y - st.Y);  //短轴
            var pts = new List<System.Windows.Point>();

            //生成椭圆线段
            for (double angle = 0; angle <= Math.PI * 2; angle += 0.01)
            {
                // Each point is the box center plus (a·cos, b·sin). Example: st (0,0) and ed
                // (100,50) give a = 50, b = 25 and center (50,25), so angle 0 yields (100,25) and
                // angle π/2 about (50,50). The 0.01-radian step gives roughly 629 points, and the
                // last one sits just short of a full turn, next to the first.
                pts.Add(new System.Windows.Point(0.5 * (st.X + ed.X) + a * Math.Cos(angle), 0.5 * (st.Y + ed.Y) + b * Math.Sin(angle)));
            }
            return pts;
        }
        /// <summary>
        /// 画图
        /// </summary>
        /// <param name="mode"></param>
        public void DrawGeometry(DrawingAttributes drawingAttributes, System.Windows.Input.MouseEventArgs e, DrawMode mode, System.Windows.Controls.InkCanvas inkCanvas)
        {
            // Called with the mouse event on each move of a shape drag; drawerIntPos must already
            // hold the drag's start point. Only Line, Rectangle and Circle build a stroke. For any
            // other mode currentStroke stays null, so the previous preview is removed and nothing
            // replaces it.
            Stroke currentStroke = null;
            // This sets the tip on the caller's attributes object, not on the new stroke. The
            // Stroke constructor gives the stroke its own DrawingAttributes, and only color, width
            // and height are copied onto it below.
            drawingAttributes.StylusTip = StylusTip.Ellipse;
            System.Windows.Point currentPos = e.GetPosition(inkCanvas);
            if (mode == DrawMode.Line)
            {
                // A two-point straight stroke from the drag anchor to the cursor.
                currentStroke = new Stroke(new StylusPointCollection(new List<System.Windows.Point> { new System.Windows.Point(drawerIntPos.X, drawerIntPos.Y), new System.Windows.Point(currentPos.X, currentPos.Y) }));
                currentStroke.DrawingAttributes.Color = drawingAttributes.Color;
                currentStroke.DrawingAttributes.Width = drawingAttributes.Width;
                currentStroke.DrawingAttributes.Height = drawingAttributes.Height;
            }
            else if (mode == DrawMode.Rectangle)
            {
                var pts = new List<System.Windows.Point>();
                // Corners run anchor, (anchor X, cursor Y), cursor, (cursor X, anchor Y), then the
                // anchor again to close the outline; e.g. anchor (10,10) and cursor (60,40) give
                // (10,10), (10,40), (60,40), (60,10), (10,10).
                pts.Add(new System.Windows.Point(drawerIntPos.X, drawerIntPos.Y));
                pts.Add(new System.Windows.Point(drawerIntPos.X, currentPos.Y));
                pts.Add(new System.Windows.Point(currentPos.X, currentPos.Y));
                pts.Add(new System.Windows.Point(currentPos.X, drawerIntPos.Y));
                pts.Add(new System.Windows.Point(drawerIntPos.X, drawerIntPos.Y));
                // This changes the caller's attributes object, so curve fitting stays off on it
                // for later strokes drawn with the same object.
                drawingAttributes.FitToCurve = false;
                currentStroke = new Stroke(new StylusPointCollection(pts));
                currentStroke.DrawingAttributes.Color = drawingAttributes.Color;
                currentStroke.DrawingAttributes.Width = drawingAttributes.Width;
                currentStroke.DrawingAttributes.Height = drawingAttributes.Height;
            }
            else if (mode == DrawMode.Circle)
            {
                currentStroke = new Stroke(new StylusPointCollection(GenerateEclipseGeometry(drawerIntPos, currentPos)));
                currentStroke.DrawingAttributes.Color = drawingAttributes.Color;
                currentStroke.DrawingAttributes.Width = drawingAttributes.Width;
                currentStroke.DrawingAttributes.Height = drawingAttributes.Height;
            }
            // Swapping out the previous preview keeps only the latest shape on the canvas while
            // dragging. Once a drag ends, drawerLastStroke has to be cleared before the next drag
            // starts, otherwise the first call of that drag removes the finished shape.
            if (drawerLastStroke != null)
            {
                inkCanvas.Strokes.Remove(drawerLastStroke);
            }
            if (currentStroke != null)
            {
                inkCanvas.Strokes.Add(currentStroke);
            }
            // Remembers this call's stroke, or null, so the next call knows what to remove.
            drawerLastStroke = currentStroke;
            currentStroke = null;
        }

        /// <summary>
        /// bWForceCursor
        /// </summary>
        private bool bWForceCursor = false;

        /// <summary>
        /// bWForceCursor
        /// </summary>
        public bool BWForceCursor
        {
            get { return this.bWForceCursor; }
            set
            {
                this.bWForceCursor = value;
                this.OnPropertyChanged("BWForceCursor");
            }
        }
        /// <summary>
        /// bGForceCursor
        /// </summary>
        private bool bGForceCursor = false;

        /// <summary>
        /// bGForceCursor
        /// </summary>
        public bool BGForceCursor
        {
            get { return this.bGForceCursor; }
            set
            {
                this.bGForceCursor = value;
                this.OnPropertyChanged("BGForceCursor");
            }
        }
        /// <summary>
        /// mXForceCursor
        /// </summary>
        private bool mXForceCursor = false;

        /// <summary>
        /// mXForceCursor
        /// </summary>
        public bool MXForceCursor
        {
            get { return this.mXForceCursor; }
            set
            {
                this.mXForceCursor = value;
                this.OnPropertyChanged("MXForceCursor");
            }
        }


        #region 云黑板
        /// <summary>
        /// The three cloud visibilities all start collapsed; QueryCloud's failure path collapses
        /// the list and shows the empty-state element.
        /// </summary>
        private Visibility mCloudListVisbile = Visibility.Collapsed;
        public Visibility CloudListVisbile
        {
            get { return this.mCloudListVisbile; }
            set 
            { 
                this.mCloudListVisbile = value;
                this.OnPropertyChanged("CloudListVisbile");
            }
        }

        private Visibility mCloudPageVisbile = Visibility.Collapsed;
        public Visibility CloudPageVisbile
        {
            get { return this.mCloudPageVisbile; }
            set
            {
                this.mCloudPageVisbile = value;
                this.OnPropertyChanged("CloudPageVisbile");
            }
        }

        private Visibility mCloudNullVisbile = Visibility.Collapsed;
        public Visibility CloudNullVisbile
        {
            get { return this.mCloudNullVisbile; }
            set
            {
                this.mCloudNullVisbile = value;
                this.OnPropertyChanged("CloudNullVisbile");
            }
        }
        #endregion

        #region 云黑板 添加
        public void UploadCloudWhiteboardStart(UploadCloudFile uploadfiles, string path)
        {
            // IsBusy and LoadingMsg drive the busy display. IsUploadS and errmsg are reset first
            // because SaveFinish reads them after the background work to choose between its
            // success and failure messages.
            IsBusy = true;
            LoadingMsg = "正在保存...";
            IsUploadS = false;
            errmsg = "保存失败！";

            // Checked on the calling thread before any background work starts; with no connection
            // the message is shown here and saveCloufCallBack is not invoked.
            if (!this.IsConnected())
            {
                errmsg = "网络异常，保存失败！";
                IsBusy = false;
                CommonHelper.CreateMessageT(errmsg, null, 500, 3, 2);
                return;
            }
            // The lambda runs on a pool task started by UploadLogFiles: folder is the full path
            // passed in, and name is its file name. Each path through it clears IsBusy and invokes
            // saveCloufCallBack, so SaveFinish reports every outcome after this point.
            UploadLogFiles(path, (folder, name) =>
            {
                UploadRespInfo resultInfo = new UploadRespInfo();
                string filepah = folder;
                // A missing file ends the save after 50 ms with IsUploadS still false, so
                // SaveFinish shows the default failure text left in errmsg.
                if (!File.Exists(filepah))
                {
                    logger.Error(filepah + " doesnot exits");
                    Task.Run(async () =>
                    {
                        await Task.Delay(50);
                        IsBusy = false;
                        saveCloufCallBack(null);
                    });
                    return false;
                }

                try
                {
                    bool uploadS = false;
                    LoadingMsg = "正在上传...";
                    //上传文件
                    if (!HttpEngine.fileTransferApi.UploadFile(filepah, null, ref uploadS, ref resultInfo, ref errmsg))
                    {
                        // UploadFile reports failure through its return value and gets errmsg by
                        // reference, so any text it writes there is what SaveFinish later shows.
                        LoadingMsg = "保存失败！";
                        Task.Run(async () =>
                        {
                            // Clearing IsBusy and raising the callback happen 200 ms later on
                            // another pool task, after this lambda has already returned false.
                            await Task.Delay(200);
                            IsBusy = false;
                            saveCloufCallBack(null);
                        });
                        return false;
                    }

                    // BwCurrentPage is read when this background code runs, not when the save
                    // started, so a page change in between makes these fields and the
                    // IsUploda/WBId update below apply to the newly current page. An index outside
                    // VirtualWhiteboardDatas throws into the catch block.
                    uploadfiles.fileId = VirtualWhiteboardDatas[BwCurrentPage].WhiteboardID;
                    uploadfiles.name = Path.GetFileNameWithoutExtension(name);
                    uploadfiles.uploadType = (int)Rostrum.Util.FileTransferApi.FileTransferApi.UPLOAD_ENTITY_TYPE.Blackboard;
                    uploadfiles.url = resultInfo.Fileurl;
                    // suffix is the extension of the URL's last path segment without its dot: a
                    // segment ending in .png gives ".png", then "png". A segment with no extension
                    // gives an empty string, and Remove(0, 1) on it throws into the catch block.
                    uploadfiles.suffix = Path.GetExtension(new Uri(uploadfiles.url).Segments.Last()).Remove(0, 1);
                    uploadfiles.pic = resultInfo.Fileurl;
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(filepah);
                    // Size in bytes of the local file, read after the upload call.
                    uploadfiles.size = fileInfo.Length;
                    uploadfiles.userResourceId = VirtualWhiteboardDatas[BwCurrentPage].WBId;
                    string cloudErrmsg;
                    int userResourceId;

                    // IsUploadS is assigned before the delayed callback below, so SaveFinish sees
                    // this final result.
                    IsUploadS = HttpEngine.fileTransferApi.AddAndUpdataCloud(uploadfiles, out cloudErrmsg, out userResourceId, VirtualWhiteboardDatas[BwCurrentPage].IsUploda);

                    if (IsUploadS)
                    {
                        logger.Info("---上传数据成功---");
                        // Only the first successful save stores the returned id and marks the page
                        // uploaded. Later saves send the stored WBId, with IsUploda already true.
                        if (!VirtualWhiteboardDatas[BwCurrentPage].IsUploda)
                        {
                            VirtualWhiteboardDatas[BwCurrentPage].IsUploda = true;
                            VirtualWhiteboardDatas[BwCurrentPage].WBId = userResourceId;
                        }
                    }
                    else
                    {
                        // The cloud error text goes only to the log; the message shown later is
                        // still whatever errmsg holds.
                        this.LoadingMsg = "保存失败！";
                        logger.Info($"---上传数据失败=>{cloudErrmsg}---");
                    }

                    Task.Run(async () =>
                    {
                        await Task.Delay(200);
                        IsBusy = false;
                        saveCloufCallBack(null);
                    });
                }
                catch (Exception ex)
                {
                    // Unlike the other paths, an exception clears IsBusy and raises the callback
                    // at once, with no delay and from this pool thread.
                    logger.Error(ex);
                    LoadingMsg = "保存失败！";
                    IsBusy = false;
                    saveCloufCallBack(null);
                    return false;
                }

                // This bool becomes the task's result, which nothing in this class reads, because
                // UploadLogFiles has already returned.
                return true;
            });
        }

        public bool UploadLogFiles(string path, Func<string, string, bool> callback = null)
        {
            // Creates a cold task and starts it, so the callback runs on a pool thread. This
            // method returns true as soon as the task starts, whatever the callback returns later.
            var task = new Task<bool>(delegate
            {
                try
                {
                    string folder = path;
                    string name = Path.GetFileName(folder);
                    // With no callback the task result is simply true. Otherwise the whole path
                    // goes in as folder and its file name as name; a path ending in board.png
                    // gives board.png.
                    return callback == null || callback(folder, name);
                }
                catch (Exception ex)
                {
                    // Exceptions from the callback are logged and become a false task result, so
                    // they never reach the caller.
                    logger.Error(ex);
                    return false;
                }
            });
            task.Start();
            return true;
        }

        /// <summary>
        /// 是否在忙碌,在忙碌做一些限制
        /// </summary>
        private bool _IsBusy = false;
        /// <summary>
        /// Set true by UploadCloudWhiteboardStart and QueryCloud and cleared on their outcome
        /// paths, sometimes from a pool thread after a short delay.
        /// </summary>
        public bool IsBusy
        {
            get { return this._IsBusy; }
            set
            {
                this._IsBusy = value;
                this.OnPropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// 忙碌时所需要的消息提示
        /// </summary>
        private string _LoadingMsg;
        /// <summary>
        /// Written from pool threads during an upload; it moves from the saving text to the
        /// uploading text, and to the failure text on errors.
        /// </summary>
        public string LoadingMsg
        {
            get { return this._LoadingMsg; }
            set
            {
                this._LoadingMsg = value;
                this.OnPropertyChanged("LoadingMsg");
            }
        }

        #endregion

        #region 云黑板 删除
        public async void DeltetCloud(object sender)
        {
            // Reads the clicked item's data from the sender's DataContext, which is expected to be
            // a CloudWhiteboard whose WbId holds the numeric cloud id as a string.
            var cloudWhiteboardData = (sender as VirtualWhiteboard.Model.Control.CloudWhiteboard).DataContext as VirtualWhiteboard.Model.Control.CloudWhiteboard;
            var deleteS = await Task.Run(() =>
            {

                // WbId is parsed to int for the delete request, which runs on a pool thread; the
                // out error text is dropped and only the bool is kept.
                if (HttpEngine.fileTransferApi.DeleteCloud(int.Parse(cloudWhiteboardData.WbId), out string errmsg))
                {
                    return true;
                }
                return false;
            });

            if (deleteS)
            {
                // Busy state and page data are updated on the cloud window's view model, which may
                // be a different instance from this one.
                HelperMethod.cloudWhiteboardWindow.viewModel.IsBusy = false;
                // A local page whose WBId equals the deleted id gets IsUploda reset, so its next
                // save passes false again and stores a fresh id; Find touches only the first
                // match.
                if (HelperMethod.cloudWhiteboardWindow.viewModel.VirtualWhiteboardDatas.Find(x => x.WBId.ToString() == cloudWhiteboardData.WbId) != null)
                {
                    HelperMethod.cloudWhiteboardWindow.viewModel.VirtualWhiteboardDatas.Find(x => x.WBId.ToString() == cloudWhiteboardData.WbId).IsUploda = false;
                }
                CommonHelper.CreateMessageT("删除成功!", null, 500, 3, 1);
            }
            else
            {
                HelperMethod.cloudWhiteboardWindow.viewModel.IsBusy = false;
                CommonHelper.CreateMessageT("删除失败!", null, 500, 3, 2);
            }
            // The list reloads from page 1 whether or not the delete succeeded.
            QueryCloud();
        }

        /// <summary>
        /// 上传後調用
        /// </summary>
        /// <param name="paramObjs"></param>
        public void SaveFinish(params object[] paramObjs)
        {
            // The upload paths call the delegate with null, so paramObjs is null and unused; the
            // outcome comes from the shared IsUploadS and errmsg. Dispatcher.Invoke runs the
            // message on the UI thread and blocks the calling pool thread until that call returns.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (IsUploadS)
                {
                    CommonHelper.CreateMessageT("当前黑板页已被保存至个人云黑板!", null, 500, 3, 1);
                }
                else
                {
                    CommonHelper.CreateMessageT(errmsg, null, 500, 3, 2);
                }
            });
        }
        /// <summary>
        /// 上传後調用
        /// </summary>
        public delegate void SaveCloufCallBack(params object[] paramObjs);
        /// <summary>
        /// SaveCloufCallBack
        /// </summary>
        private SaveCloufCallBack saveCloufCallBack;


        /// <summary>
        /// 判断网络是否连接
        /// </summary>
        /// <returns></returns>
        private bool IsConnected()
        {
            // Asks the Windows InternetGetConnectedState API whether a connection is reported; the
            // connection flags written to Description are not examined.
            int Description = 0;
            return InternetGetConnectedState(out Description, 0);
        }
        /// <summary>
        /// Win32 import from wininet.dll; the reserved argument is always passed as 0 by
        /// IsConnected.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int connectionDescription, int reservedValue);

        /// <summary>
        /// Shared between UploadCloudWhiteboardStart, which resets it and passes it by reference to
        /// UploadFile, and SaveFinish, which shows it when IsUploadS is false.
        /// </summary>
        public string errmsg = "";
        #endregion

        #region 查询
        public async void QueryCloud(int page = 1)
        {
            // Like DeltetCloud, this drives the cloud window's view model rather than necessarily
            // this instance; calling it with no argument loads page 1.
            HelperMethod.cloudWhiteboardWindow.viewModel.IsBusy = true;
            HelperMethod.cloudWhiteboardWindow.viewModel.LoadingMsg = "正在加载，请稍候...";
            PageResult<CloudWhiteboardRespData> resultsp = null;
            string msg = "";
            // The query runs on a pool thread and fills resultsp and msg by reference; an
            // exception inside it makes the result false, just like a failed query.
            var querySource = await Task.Run(() =>
            {
                try
                {
                    // Each request asks for cloudWhiteboardPageSize items, which is 15.
                    if (HttpEngine.fileTransferApi.QueryCloud(page, cloudWhiteboardPageSize, ref resultsp, ref msg))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {

                }
                return false;
            });

            if (querySource)
            {
                // On success the page number and result go to CloudWhiteboardLoad on the cloud
                // window's dispatcher thread, after the busy state is cleared.
                HelperMethod.cloudWhiteboardWindow.Dispatcher.Invoke(() =>
                 {
                     HelperMethod.cloudWhiteboardWindow.viewModel.IsBusy = false;
                     HelperMethod.cloudWhiteboardWindow.CloudWhiteboardLoad(page, resultsp);
                 });
            }
            else
            {
                // On failure msg is logged, a failure toast is shown, and the list is swapped for
                // the empty-state view through CloudListVisbile and CloudNullVisbile.
                logger.Error("HttpEngine.fileTransferApi.QueryCloud error " + msg);
                CommonHelper.CreateMessageT("获取数据失败!", null, 500, 3, 2);
                HelperMethod.cloudWhiteboardWindow.viewModel.CloudListVisbile = Visibility.Collapsed;
                HelperMethod.cloudWhiteboardWindow.viewModel.CloudNullVisbile = Visibility.Visible;
                HelperMethod.cloudWhiteboardWindow.viewModel.IsBusy = false;
            }
        }

        public void QueryFinish(params object[] paramObjs)
        {
            // Expects paramObjs[0] to be the int page and paramObjs[1] the PageResult. Shorter
            // arrays are ignored, and a first item that is not an int makes the cast throw. Unlike
            // QueryCloud, this calls CloudWhiteboardLoad on the current thread.
            if (paramObjs.Length > 1)
            {
                int page = (int)paramObjs[0];
                var resultsp = paramObjs[1] as PageResult<CloudWhiteboardRespData>;
                HelperMethod.cloudWhiteboardWindow.CloudWhiteboardLoad(page, resultsp);
            }
        }
        #endregion

        /// <summary>
        /// 黑板记载（由图片URL下载到本地）
        /// </summary>
        /// <param name="picUrl">图片URL</param>
        /// <param name="path">下载后本地图片路径，以绝对路径方式出现</param>
        /// <returns></returns>
        public bool DownloadPicture(string picUrl, string savePath, out string path, int timeOut = -1)
        {
            // The file name ends with the time of day formatted as HHmmssffff plus .jpg; e.g.
            // 14:03:07.1234 gives a name ending 1403071234.jpg. Two calls within the same
            // ten-thousandth of a second get the same name, and SaveBinaryFile deletes any
            // existing file first.
            string Pictupreurl = AppDomain.CurrentDomain.BaseDirectory + "Cache\\WBImage";
            savePath = Pictupreurl + DateTime.Now.ToString("HHmmssffff") + ".jpg";

            if (!Directory.Exists(Pictupreurl))
            {
                Directory.CreateDirectory(Pictupreurl);
            }
            bool isSaved = false;
            System.Net.WebResponse myResp = null;
            System.IO.Stream respStream = null;
            try
            {
                System.Net.HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(picUrl);
                // -1 keeps the request's default timeout; any other value is taken in
                // milliseconds.
                if (timeOut != -1)
                {
                    myReq.Timeout = timeOut;//设定连接目标网站的超时时间
                }
                // Request errors are not caught in this method: the finally block closes whatever
                // was opened, and the exception then reaches the caller.
                myResp = myReq.GetResponse();//获得目标网站的响应
                respStream = myResp.GetResponseStream();//获得响应流
                if (!myResp.ContentType.ToLower().StartsWith("text/"))//不对网页源码进行获取
                    isSaved = SaveBinaryFile(myResp, savePath);//将响应流存储到本地
            }
            finally
            {
                if (respStream != null)
                    respStream.Close();
                if (myResp != null)
                    myResp.Close();
            }
            // path is reported even when nothing was saved, such as for a text/ response, so
            // callers must check the return value before using the file.
            path = savePath;
            return isSaved;
        }

        /// <summary>
        /// 将响应流保存为文件流
        /// </summary>
        /// <param name="response"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        private static bool SaveBinaryFile(WebResponse response, string FileName)
        {
            // Copies the response body in 1024-byte chunks until Read returns 0. isSaved becomes
            // true only after the whole body has been written; an exception at any step propagates
            // after the finally block closes both streams.
            bool isSaved = false;
            byte[] nbytes = new byte[1024];
            System.IO.Stream outStream = null;
            System.IO.Stream inStream = null;
            try
            {
                // Any existing file at the target is removed before File.Create makes a new empty
                // one.
                if (File.Exists(FileName))
                    File.Delete(FileName);
                outStream = System.IO.File.Create(FileName);
                inStream = response.GetResponseStream();
                int readBytesCount;
                do
                {
                    readBytesCount = inStream.Read(nbytes, 0, nbytes.Length);
                    if (readBytesCount > 0)
                        outStream.Write(nbytes, 0, readBytesCount);
                } while (readBytesCount > 0);
                isSaved = true;
            }
            finally
            {
                if (outStream != null)
                    outStream.Close();
                if (inStream != null)
                    inStream.Close();
            }
            return isSaved;
            
        }

        public void this_Load()
        {
            // Whiteboard defaults: a 3×3 black pen in Ink mode and the built-in background image.
            // Setting BWEditingMode here also clears BWForceCursor.
            this.BWDrawingAttributes.Width = 3;
            this.BWDrawingAttributes.Height = 3;
            this.BWDrawingAttributes.Color = Colors.Black;
            this.BWEditingMode = InkCanvasEditingMode.Ink;
            this.BackgroundImage = new BitmapImage(new Uri(@"pack://application:,,,/VirtualWhiteboard;component/Resources/WBBackground.png", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// 查询总页数
        /// </summary>
        public void SetTotalpage()
        {
            // With no pages TotalPageShow keeps its previous value, which starts at 1.
            if (VirtualWhiteboardDatas.Count > 0)
            {
                TotalPageShow = VirtualWhiteboardDatas.Count;
            }
        }

        /// <summary>
        /// 设置上一页下一页可用
        /// </summary>
        public void SetbtPageEnabled()
        {
            // Enables previous/next from the 1-based shown page. Traces: page 1 of 1 disables
            // both; 5 of 5 enables only previous; 1 of 5 enables only next; 3 of 5 reaches the end
            // and enables both.
            if (BwCurrentPageShow == 1 && TotalPageShow == 1)
            {
                this.BwLfetPageIsEnabled = false;
                this.BwRightPageIsEnabled = false;
            }

            // The single-page case also lands here. The previous button stays false from the block
            // above, because TotalPageShow is not above 1.
            if (BwCurrentPageShow == TotalPageShow)
            {
                if (TotalPageShow > 1)
                {
                    this.BwLfetPageIsEnabled = true;
                }
                this.BwRightPageIsEnabled = false;
                return;
            }

            if (BwCurrentPageShow == 1)
            {
                if (TotalPageShow > 1)
                {
                    this.BwRightPageIsEnabled = true;
                }
                this.BwLfetPageIsEnabled = false;
                return;
            }

            this.BwLfetPageIsEnabled = true;
            this.BwRightPageIsEnabled = true;
        }

        public void Load()
        {

            // Focusing-board defaults: a 3×3 red pen in Ink mode; assigning EditingMode also
            // clears BGForceCursor.
            this.DrawingAttributes.Width = 3;
            this.DrawingAttributes.Height = 3;
            this.DrawingAttributes.Color = Colors.Red;
            this.EditingMode = InkCanvasEditingMode.Ink;

        }

        /// <summary>
        /// MaxScreenBoard 设置可穿透
        /// </summary>
        public void SetPenetrate()
        {
            // Switches the focusing board to pass-through: hit testing off and opacity 0.
            // SetNoPenetrate restores the field defaults, true and 0.01, and the two methods
            // change both values together.
            this.IsHitTest = false;
            this.OpacityValue = 0d;
        }
        /// <summary>
        /// MaxScreenBoard 设置不可穿透
        /// </summary>
        public void SetNoPenetrate()
        {
            this.IsHitTest = true;
            this.OpacityValue = 0.01;
        }

        /// <summary>
        /// 日志
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetLogger(typeof(ViewModel).FullName);

        /// <summary>
        /// 查询时每页数量
        /// </summary>
        private int cloudWhiteboardPageSize = 15;
        
    }
}
