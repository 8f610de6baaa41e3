using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using SELMELIO.Enums;
using SELMELIO.Windows;
using lantevan.sdk.reader.DrawTool.UserControls;
using lantevan.sdk.reader.View.UserControls;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// 授课浮层: lies over the book in teaching mode and carries the teaching toolbar and the
    /// drawing layer (inkCanvas: pen, highlighter, laser pointer, eraser and shapes). Drawings are
    /// kept for the session under the keys the reader gives (a page spread, a resource window or a
    /// courseware page) and shown again when that key is loaded. The whiteboard covers the book
    /// with a board of its own pages.
    /// </summary>
    public partial class LessonControllerOverlay : WindowOverlay
    {
        /// <summary>
        /// The history mark of a pen stroke (items are marked by their ID).
        /// </summary>
        private const string StrokeHistoryId = "stroke";

        private readonly Dictionary<string, DrawHistoryRoot> mDrawData = new Dictionary<string, DrawHistoryRoot>();
        private readonly List<DrawHistoryRoot> mWhiteBoardPages = new List<DrawHistoryRoot>();
        private readonly Stack<Stroke> mStrokeHistory = new Stack<Stroke>();
        private int mWhiteBoardIndex;
        private Brush mWhiteBoardBrush;
        private WhiteBoardBarWindow mWhiteBoardBar;
        private TextbookBaseToolBar mToolBar;

        /// <summary>
        /// The key of the drawing shown before the whiteboard opened.
        /// </summary>
        private string mPageKey;

        /// <summary>
        /// 是否白板模式
        /// </summary>
        public bool isWhiteBoardModel;

        public LessonControllerOverlay()
        {
            InitializeComponent();
            inkCanvas.StrokeCollected += InkCanvas_StrokeCollected;
        }

        /// <summary>
        /// 绘图模式是否打开
        /// </summary>
        public bool IsDrawModelOpened { get; private set; }

        /// <summary>
        /// The teaching toolbar at the bottom.
        /// </summary>
        public TextbookBaseToolBar BaseToolBar
        {
            get { return bottomToolBarContainer.Content as TextbookBaseToolBar; }
            set { bottomToolBarContainer.Content = value; }
        }

        public bool UniversalToolbarVisible
        {
            get { return bottomToolBarContainer.Visibility == Visibility.Visible; }
            set { bottomToolBarContainer.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Makes the teaching toolbar the one whose pen settings the drawing layer follows.
        /// </summary>
        public void SetTextbookBaseToolBarState()
        {
            SetToolBar(BaseToolBar);
            if (BaseToolBar != null)
            {
                BaseToolBar.Visibility = Visibility.Visible;
            }
        }

        public void InternalSetTopmostState(bool isTopmost)
        {
            Topmost = isTopmost;
        }

        /// <summary>
        /// Draws with the colour and pen the toolbar offers, and tells the toolbar which shape is
        /// picked on the canvas.
        /// </summary>
        public void SetToolBar(TextbookBaseToolBar toolBar)
        {
            if (toolBar == null || ReferenceEquals(mToolBar, toolBar))
            {
                return;
            }
            mToolBar = toolBar;
            toolBar.SelectColorHandler = SetDrawColor;
            toolBar.SelectPenModelHandler = SetPenModel;
            inkCanvas.SelectPathButtonHandler = null;
            if (toolBar is ShowModelTextbookToolBar showModelToolBar)
            {
                inkCanvas.SelectPathButtonHandler = showModelToolBar.ReSelectShapeButton;
            }
            SetDrawColor(toolBar.SelectDrawColor);
        }

        /// <summary>
        /// 打开绘图: shows the layer (and the overlay) and draws with the chosen pen.
        /// </summary>
        public void OpenDraw()
        {
            if (!IsVisible)
            {
                Show();
            }
            inkCanvas.Visibility = Visibility.Visible;
            inkCanvas.IsHitTestVisible = true;
            IsDrawModelOpened = true;
            SetPenModel(mToolBar == null ? 0 : mToolBar.SelectDrawModel);
        }

        /// <summary>
        /// Clears the layer; keepOpen leaves drawing on (for the drawing of the next page or
        /// window), otherwise the layer is put away.
        /// </summary>
        public void ResetDrawModel(bool keepOpen = false)
        {
            ClearCanvas();
            if (keepOpen)
            {
                return;
            }
            inkCanvas.Visibility = Visibility.Collapsed;
            inkCanvas.UserOperate = UserDrawOpreateType.None;
            inkCanvas.isLaserModel = false;
            IsDrawModelOpened = false;
        }

        /// <summary>
        /// Keeps what is drawn under key (on the whiteboard: the board's page).
        /// </summary>
        public void SaveDrawData(string key)
        {
            if (isWhiteBoardModel)
            {
                mWhiteBoardPages[mWhiteBoardIndex] = GetDrawData();
                return;
            }
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            mPageKey = key;
            mDrawData[key] = GetDrawData();
        }

        /// <summary>
        /// Shows what was drawn under key (nothing when there is none).
        /// </summary>
        public void LoadDrawData(string key)
        {
            if (isWhiteBoardModel || string.IsNullOrEmpty(key))
            {
                return;
            }
            mPageKey = key;
            DrawHistoryRoot data;
            LoadCanvas(mDrawData.TryGetValue(key, out data) ? data : new DrawHistoryRoot());
        }

        public void ClearAllDraw(string key)
        {
            ClearCanvas();
            if (isWhiteBoardModel)
            {
                mWhiteBoardPages[mWhiteBoardIndex] = new DrawHistoryRoot { WhiteBoardBG = mWhiteBoardPages[mWhiteBoardIndex].WhiteBoardBG };
            }
            else if (!string.IsNullOrEmpty(key))
            {
                mDrawData.Remove(key);
            }
        }

        /// <summary>
        /// 指针: the drawings stay, the mouse reaches the book again.
        /// </summary>
        public void SetTool2Mouse()
        {
            inkCanvas.EditingMode = InkCanvasEditingMode.None;
            inkCanvas.UserOperate = UserDrawOpreateType.None;
            inkCanvas.isLaserModel = false;
            inkCanvas.IsHitTestVisible = isWhiteBoardModel;
        }

        /// <summary>
        /// 擦除: strokes are rubbed out, shapes taken away by a click.
        /// </summary>
        public void SetEditEraseModel()
        {
            inkCanvas.IsHitTestVisible = true;
            inkCanvas.isLaserModel = false;
            inkCanvas.UserOperate = UserDrawOpreateType.UserDraw;
            inkCanvas.EditingMode = InkCanvasEditingMode.EraseByStroke;
        }

        /// <summary>
        /// 选取: drawn shapes are picked to be moved (arrow keys) or deleted.
        /// </summary>
        public void ChanageSelect()
        {
            inkCanvas.IsHitTestVisible = true;
            inkCanvas.isLaserModel = false;
            inkCanvas.UserOperate = UserDrawOpreateType.None;
            inkCanvas.EditingMode = InkCanvasEditingMode.None;
        }

        /// <summary>
        /// The next press draws the shape (a path shape takes the toolbar's chosen outline).
        /// </summary>
        public void AddPath(Point p, UserDrawOpreateType opreateType, int dataType)
        {
            inkCanvas.IsHitTestVisible = true;
            inkCanvas.isLaserModel = false;
            inkCanvas.EditingMode = InkCanvasEditingMode.None;
            inkCanvas.AddPath(mToolBar?.UserSelectPathGeometry, p, opreateType, dataType);
        }

        /// <summary>
        /// 撤销: takes back the last stroke or the last change of a shape.
        /// </summary>
        public void RevertNew()
        {
            var history = inkCanvas.HistoryList;
            if (history.Count == 0)
            {
                return;
            }
            string id = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            if (id == StrokeHistoryId)
            {
                if (mStrokeHistory.Count > 0)
                {
                    inkCanvas.Strokes.Remove(mStrokeHistory.Pop());
                }
                return;
            }
            var item = inkCanvas.UserPaintObjects.LastOrDefault(m => m.ID == id);
            if (item != null && !item.RevertAction())
            {
                inkCanvas.RemoveItemHandler(item);
                inkCanvas.Children.Remove(item);
                inkCanvas.UserPaintObjects.Remove(item);
            }
        }

        /// <summary>
        /// 白板: covers the book with the board (its pages kept until the book closes).
        /// </summary>
        public void ShowWhiteBoardToolBar(Brush background)
        {
            if (!isWhiteBoardModel)
            {
                if (mWhiteBoardPages.Count == 0)
                {
                    mWhiteBoardPages.Add(new DrawHistoryRoot());
                    mWhiteBoardIndex = 0;
                }
                isWhiteBoardModel = true;
                LoadCanvas(mWhiteBoardPages[mWhiteBoardIndex]);
            }
            whiteBoardBg.Background = mWhiteBoardBrush ?? background;
            whiteBoardBg.Visibility = Visibility.Visible;
            inkCanvas.IsHitTestVisible = true;
            if (mWhiteBoardBar == null)
            {
                mWhiteBoardBar = new WhiteBoardBarWindow
                {
                    Owner = this,
                    OnClickExitWhiteBoard = () => btnExit_Click(null, null),
                    OnClickTurnPage = WhiteBoardTurnPage,
                    OnClickSelectBG = SetDrawBackground
                };
            }
            mWhiteBoardBar.Show();
            mWhiteBoardBar.Left = Left + (ActualWidth - mWhiteBoardBar.ActualWidth) / 2;
            mWhiteBoardBar.Top = Top;
        }

        /// <summary>
        /// Leaves the whiteboard; the drawing the book had (the spread at curLeftPage unless
        /// another was shown) comes back.
        /// </summary>
        public void HideWhiteBoardToolBar(int curLeftPage, string textbookId)
        {
            if (!isWhiteBoardModel)
            {
                return;
            }
            mWhiteBoardPages[mWhiteBoardIndex] = GetDrawData();
            isWhiteBoardModel = false;
            whiteBoardBg.Visibility = Visibility.Collapsed;
            mWhiteBoardBar?.Hide();
            LoadDrawData(string.IsNullOrEmpty(mPageKey) ? $"l{curLeftPage}" : mPageKey);
        }

        /// <summary>
        /// 白板退出按钮
        /// </summary>
        public void btnExit_Click(object sender, RoutedEventArgs e)
        {
            HideWhiteBoardToolBar(0, null);
            if (string.IsNullOrEmpty(mPageKey))
            {
                ClearCanvas();
            }
        }

        /// <summary>
        /// Goes to the board's next page (a new one after the last) or the one before.
        /// </summary>
        public void WhiteBoardTurnPage(bool isRightTurn)
        {
            if (!isWhiteBoardModel)
            {
                return;
            }
            int index = mWhiteBoardIndex + (isRightTurn ? 1 : -1);
            if (index < 0)
            {
                return;
            }
            mWhiteBoardPages[mWhiteBoardIndex] = GetDrawData();
            if (index == mWhiteBoardPages.Count)
            {
                mWhiteBoardPages.Add(new DrawHistoryRoot());
            }
            mWhiteBoardIndex = index;
            LoadCanvas(mWhiteBoardPages[index]);
        }

        public void SetDrawBackground(Brush brush, int tag)
        {
            mWhiteBoardBrush = brush;
            whiteBoardBg.Background = brush;
            if (isWhiteBoardModel)
            {
                mWhiteBoardPages[mWhiteBoardIndex].WhiteBoardBG = tag;
            }
        }

        /// <summary>
        /// Forgets the board's pages (the book closed).
        /// </summary>
        public void ClearWhiteBoardData()
        {
            if (isWhiteBoardModel)
            {
                HideWhiteBoardToolBar(0, null);
            }
            mWhiteBoardPages.Clear();
            mWhiteBoardIndex = 0;
            mWhiteBoardBrush = null;
            mDrawData.Clear();
            mPageKey = null;
            ClearCanvas();
        }

        private void SetDrawColor(SolidColorBrush brush)
        {
            if (brush == null)
            {
                return;
            }
            inkCanvas.SelectedColor = brush;
            inkCanvas.DefaultDrawingAttributes.Color = brush.Color;
        }

        /// <summary>
        /// 0 pen, 1 laser pointer (points, leaves nothing), 2 highlighter.
        /// </summary>
        private void SetPenModel(int model)
        {
            inkCanvas.IsHitTestVisible = true;
            inkCanvas.UserOperate = UserDrawOpreateType.None;
            inkCanvas.isLaserModel = model == 1;
            inkCanvas.EditingMode = model == 1 ? InkCanvasEditingMode.None : InkCanvasEditingMode.Ink;
            inkCanvas.Cursor = model == 1 ? Cursors.Cross : null;
            var attributes = inkCanvas.DefaultDrawingAttributes;
            attributes.IsHighlighter = model == 2;
            attributes.Width = attributes.Height = model == 2 ? 12 : inkCanvas.LineWidth;
        }

        private void InkCanvas_StrokeCollected(object sender, InkCanvasStrokeCollectedEventArgs e)
        {
            mStrokeHistory.Push(e.Stroke);
            inkCanvas.HistoryList.Add(StrokeHistoryId);
        }

        private DrawHistoryRoot GetDrawData()
        {
            var data = new DrawHistoryRoot { DataList = inkCanvas.UserPaintObjects.ToList() };
            if (isWhiteBoardModel)
            {
                data.WhiteBoardBG = mWhiteBoardPages[mWhiteBoardIndex].WhiteBoardBG;
                data.CurrentPageIndex = mWhiteBoardIndex;
            }
            if (inkCanvas.Strokes.Count > 0)
            {
                using (var ms = new MemoryStream())
                {
                    inkCanvas.Strokes.Save(ms);
                    data.Strokes = Convert.ToBase64String(ms.ToArray());
                }
            }
            return data;
        }

        private void LoadCanvas(DrawHistoryRoot data)
        {
            foreach (var item in inkCanvas.UserPaintObjects)
            {
                inkCanvas.RemoveItemHandler(item);
            }
            mStrokeHistory.Clear();
            inkCanvas.LoadData(data);
        }

        private void ClearCanvas()
        {
            LoadCanvas(new DrawHistoryRoot());
        }
    }
}
