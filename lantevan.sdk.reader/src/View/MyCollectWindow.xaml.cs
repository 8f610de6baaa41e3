/*
 * Shows the user's collected courseware pages in a window that can float or snap beside the open
 * textbook, and turns toolbar and context-menu actions into edits on the shared
 * MyCollectionViewModel.Instance.SourceList. Each CoursewarePageData carries a State (the delete
 * paths set 1, hide sets 2, show sets 0), a GroupId/GroupName/GroupOrder, and an Order string
 * built as GroupOrder followed by a four-digit item number, so GroupOrder 1001 with item 1003
 * gives "10011003". Group and item actions rewrite these fields, usually call RefreshAllOrder, and
 * then call RefreshView, which refreshes the grouped view and saves locally. Docking works from
 * page edges set on the window from outside (LeftPageScreenPointX, RightPageScreenPointX,
 * PageScreenPointY, PageHeight): mouse-up and ProcessDock compare the window's edges against them
 * and resize or move the window.
 */
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.reader.View.Textbook;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.models.LessonData;
using SELMELIO.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using SELMELIO.Utilities;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// MyCollectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MyCollectWindow : utility.View.SDKBaseWindow
    {
        /// <summary>
        /// Raised by the add-file button with the view model's current ChapterInfo; nothing happens
        /// if no handler is attached.
        /// </summary>
        public System.Action<ChaptersInfo> OnClickAddUserRes;

        /// <summary>
        /// One window is built when the type is first used, and each constructor call overwrites
        /// this with the newest instance, as does ReIniWindow.
        /// </summary>
        private static MyCollectWindow _instance = new MyCollectWindow();

        /// <summary>
        /// Lock object used only around clearing isDragging in the title-bar handler.
        /// </summary>
        private static object moveObject = new object();

        public static MyCollectWindow Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Invoked on every location change with the window's left and right screen X and
        /// DockWidth.
        /// </summary>
        internal Action<double, double, double> WhenMouseMoveDockHandler;
        /// <summary>
        /// Invoked after each dock, after the PageHeight == 0 reset in ProcessDock, and when a drag
        /// is released on the title area.
        /// </summary>
        internal Action HideDockHandler;

        /// <summary>
        /// 停靠宽度
        /// </summary>
        internal double DockWidth = 200;
        /// <summary>
        /// 窗体下方相比较教材预留出来的底下高度
        /// </summary>
        internal double offsetHeight = 8;
        /// <summary>
        /// 窗体是否停靠
        /// </summary>
        internal bool IsDocked { get; set; }
        /// <summary>
        /// 窗体停靠的位置
        /// </summary>
        internal int DockSide = -1;

        /// <summary>
        /// 翻页左上角位置
        /// </summary>
        internal int LeftPageScreenPointX { get; set; }

        /// <summary>
        /// 翻页右上角位置
        /// </summary>
        internal int RightPageScreenPointX { get; set; }

        /// <summary>
        /// 翻页页面高度
        /// </summary>
        internal int PageHeight { get; set; }

        /// <summary>
        /// 翻页最顶部
        /// </summary>
        internal int PageScreenPointY { get; set; }

        /// <summary>
        /// Screen X of the window's left and right edges, worked out on mouse-up and passed to
        /// ProcessDock.
        /// </summary>
        double leftX, rightX;
        bool isDragging;
        /// <summary>
        /// Screen point where the last title-bar drag started; it is only written here.
        /// </summary>
        System.Windows.Point tempPoint; //移动点的位置
        /// <summary>
        /// Wires this window into the view-model singleton so that sync messages, group-order
        /// refreshes, empty-data notices and hide requests reach whichever window was constructed
        /// most recently.
        /// </summary>
        public MyCollectWindow()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(MyCollectWindow_Loaded);
            this.SDKWindowType = utility.View.SDKWindowType.NonModal;
            // The view model calls these back from its own code; each callback posts to or checks
            // this window's dispatcher before touching UI.
            MyCollectionViewModel.Instance.SyncMessageAction = new Action<string>(ShowSyncMessage);
            MyCollectionViewModel.Instance.RefreshViewWhenExChangeGroupOrderAction = new Action(RefreshView);
            MyCollectionViewModel.Instance.NotifyDataMsgAction = new Action<string>(NotifyNoDataMsg);
            this.DataContext = MyCollectionViewModel.Instance;
            MyCollectionViewModel.Instance.OnlyHide = new Action(HideWindow);
          
            // Replaces the static instance, so Instance always points at the latest constructed
            // window.
            _instance = this;
            // The textbook id is copied once here; btn_sync_Click reads it again from the reader
            // at click time.
            MyCollectionViewModel.Instance.TextbookId = lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.TextbookID;
            // Removing before adding keeps this window's handler from being attached twice to the
            // reader's history-sync event.
            lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.WhenHistoryUserDataSyncCompletedHandler -= SyncHistoryUserData;
            lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.WhenHistoryUserDataSyncCompletedHandler += SyncHistoryUserData;

            this.PreviewMouseLeftButtonUp += MyCollectWindow_PreviewMouseLeftButtonUp;
            this.StateChanged += MyCollectWindow_StateChanged;
            this.LocationChanged += MyCollectWindow_LocationChanged;
        }

        /// <summary>
        /// Called from the view model, possibly off the UI thread; the toast is posted to the
        /// application dispatcher from a thread-pool thread by giving that thread a
        /// DispatcherSynchronizationContext first.
        /// </summary>
        private void NotifyNoDataMsg(string msg)
        {
             System.Threading.ThreadPool.QueueUserWorkItem((a) =>
             {
                 // SynchronizationContext.Current is null on a pool thread unless set, so this
                 // line is needed before Current.Post below.
                 System.Threading.SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                 System.Threading.SynchronizationContext.Current.Post((p1) =>
                 {
                     this.ShowToastInfo(new SELMELIO.Windows.ToastInfo() { Content = msg, IconType = SELMELIO.Windows.ToastMessageIconType.Tips });
                 }, null);
             });
        }

        /// <summary>
        /// On release of the left button anywhere in the window, decides whether the window should
        /// dock, stay docked or undock, using its edges in screen coordinates.
        /// </summary>
        private void MyCollectWindow_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Without a presentation source PointToScreen throws, so a window not yet shown is
            // ignored.
            if (PresentationSource.FromVisual(this) == null)
            {
                return;
            }

            System.Windows.Point pt = e.GetPosition(this);
            System.Windows.Point screenPt = this.PointToScreen(pt);
            // The screen point is passed through the matrix from GetTransformFromDevice before it
            // is compared with the page edges.
            System.Windows.Media.Matrix m = SELMELIO.Utilities.VisualHelper.GetTransformFromDevice(this);
            screenPt = m.Transform(screenPt);
            // pt is relative to the window, so subtracting it from the screen point gives the left
            // edge: a click at pt.X 100 that maps to screen X 700 gives leftX 600, and rightX is
            // 600 plus ActualWidth.
            leftX = screenPt.X - pt.X;
            rightX = screenPt.X + (this.ActualWidth - pt.X);

            if (IsDocked)
            {
                // ProcessDock runs first with dockSide -1 and may dock the window again and change
                // DockSide before the switch reads it.
                ProcessDock(leftX, rightX);
                switch (DockSide)
                {
                    // Docked on the left: if the left edge now lies inside the band between the
                    // two page edges (each shifted left by 50), the window undocks and returns to
                    // 800 by 600.
                    case 0:
                        if (leftX > LeftPageScreenPointX - 50 && leftX < RightPageScreenPointX - 50)
                        {
                            DockSide = -1;
                            isDragging = false;
                            this.Width = 800;
                            this.Height = 600;
                            IsDocked = false;
                            MyCollectionViewModel.Instance.IsDocked = false;

                        }
                        break;
                    // Docked on the right: undocks when the right edge lies between the left page
                    // edge minus 50 and the right page edge plus 50.
                    case 1:
                        if (rightX > LeftPageScreenPointX - 50 && rightX < RightPageScreenPointX + 50)
                        {
                            DockSide = -1;
                            isDragging = false;
                            this.Width = 800;
                            this.Height = 600;
                            IsDocked = false;
                            MyCollectionViewModel.Instance.IsDocked = false;
                        }
                        break;
                }
            }
            else
            {
                ProcessDock(leftX, rightX);
            }
        }

        /// <summary>
        /// 窗口移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyCollectWindow_LocationChanged(object sender, EventArgs e)
        {
            // Same guard as on mouse-up, because PointToScreen needs the window to be attached to
            // a presentation source.
            if (PresentationSource.FromVisual(this) == null)
            {
                return;
            }

            // Unlike mouse-up, these screen X values of the top-left and top-right corners are
            // passed on without the device transform.
            System.Windows.Point pt = this.PointToScreen(new System.Windows.Point(0, 0));
            System.Windows.Point pt2 = this.PointToScreen(new System.Windows.Point(this.ActualWidth, 0));

            lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.SetMoveHandler();
            if (WhenMouseMoveDockHandler != null)
            {
                WhenMouseMoveDockHandler(pt.X, pt2.X, DockWidth);
            }
        }

        /// <summary>
        /// Only the maximized case is handled; btnNormal_Click hides the button again and restores
        /// the normal state.
        /// </summary>
        private void MyCollectWindow_StateChanged(object sender, EventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                this.btnNormal.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 窗体拖动后是否停靠页面事件
        /// </summary>
        /// <param name="leftX"></param>
        /// <param name="rightX"></param>
        internal void ProcessDock(double leftX, double rightX, int dockSide = -1)
        {
            System.Windows.Media.Matrix m = SELMELIO.Utilities.VisualHelper.GetTransformFromDevice(this);
            // With dockSide -1 the side comes from position: the left edge at or past the left
            // page edge, or the right edge past the right page edge; a negative left edge or a
            // zero or negative right edge skips that side.
            if (dockSide == -1)
            {
                if (leftX <= LeftPageScreenPointX && LeftPageScreenPointX >= 0)
                {
                    // With room for DockWidth left of the page, the window docks only after being
                    // dragged 50 * M11 beyond the page edge: with DockWidth 200,
                    // LeftPageScreenPointX 500 and M11 1, leftX 440 docks at Left 300, while leftX
                    // 470 changes nothing.
                    if (LeftPageScreenPointX - DockWidth >= 0)
                    {
                        if (leftX <= LeftPageScreenPointX - 50 * m.M11)
                        {
                            DockSide = 0;
                            this.Width = DockWidth;
                            this.Height = PageHeight - (offsetHeight / m.M11);
                            this.Top = PageScreenPointY + 3 / m.M11;
                            this.Left = LeftPageScreenPointX - DockWidth;
                            IsDocked = true;
                            MyCollectionViewModel.Instance.IsDocked = true;
                            isDragging = false;
                            if (HideDockHandler != null)
                            {
                                HideDockHandler();
                            }
                        }
                    }else
                    {
                        DockSide = 0;
                        this.Width = DockWidth;
                        this.Left = 0;
                        this.Height = PageHeight - (offsetHeight / m.M11);
                        this.Top = PageScreenPointY + 3 / m.M11;
                        IsDocked = true;
                        MyCollectionViewModel.Instance.IsDocked = true;
                        isDragging = false;
                        if (HideDockHandler != null)
                        {
                            HideDockHandler();
                        }
                    }
                }
                else if (rightX > RightPageScreenPointX && RightPageScreenPointX > 0)
                {
                    // Room is measured against SystemParameters.WorkArea.Width; with enough room
                    // the window docks flush to the right page edge once its right edge passes
                    // that edge by 50 * M11.
                    if(System.Windows.SystemParameters.WorkArea.Width - RightPageScreenPointX >= DockWidth)
                    {
                        if (rightX >= RightPageScreenPointX + 50 * m.M11)
                        {
                            DockSide = 1;
                            this.Width = DockWidth;
                            this.Height = PageHeight - (offsetHeight / m.M11);
                            this.Top = PageScreenPointY + 3 / m.M11;
                            this.Left = RightPageScreenPointX;
                            IsDocked = true;
                            MyCollectionViewModel.Instance.IsDocked = true;
                            isDragging = false;
                            if (HideDockHandler != null)
                            {
                                HideDockHandler();
                            }
                        }
                    }
                    else
                    {
                        DockSide = 1;
                        this.Width = DockWidth;
                        this.Height = PageHeight - (offsetHeight / m.M11);
                        this.Top = PageScreenPointY + 3 / m.M11;
                        this.Left = System.Windows.SystemParameters.WorkArea.Width - DockWidth;
                        IsDocked = true;
                        MyCollectionViewModel.Instance.IsDocked = true;
                        isDragging = false;
                        if (HideDockHandler != null)
                        {
                            HideDockHandler();
                        }
                    }
                }else if(PageHeight == 0)
                {
                    DockSide = -1;
                    double screenwidth = SystemParameters.WorkArea.Width;
                    double screenheight = SystemParameters.WorkArea.Height;
                    // Two thirds of the work-area width plus 20, multiplied by M11 and capped at
                    // 800: a 1920-wide work area with M11 1 gives 1300, so the width becomes 800.
                    this.Width = (screenwidth * 2.0 / 3.0 + 20) * m.M11;
                    if (this.Width > 800) this.Width = 800;
                    this.Height = 600;
                    IsDocked = false;
                    MyCollectionViewModel.Instance.IsDocked = false;
                    isDragging =false;
                    if (HideDockHandler != null)
                    {
                        HideDockHandler();

                    }
                }
            }else if(dockSide == 0)
            {
                if (LeftPageScreenPointX - DockWidth >= 0)
                {
                    if (leftX <= LeftPageScreenPointX - 50 * m.M11)
                    {
                        DockSide = 0;
                        this.Width = DockWidth;
                        this.Height = PageHeight - (offsetHeight / m.M11);
                        this.Top = PageScreenPointY + 3 / m.M11;
                        this.Left = LeftPageScreenPointX - DockWidth;
                        IsDocked = true;
                        MyCollectionViewModel.Instance.IsDocked = true;
                        isDragging = false;
                        if (HideDockHandler != null)
                        {
                            HideDockHandler();
                        }
                    }
                }
                else
                {
                    DockSide = 0;
                    this.Width = DockWidth;
                    this.Left = 0;
                    this.Height = PageHeight - (offsetHeight / m.M11);
                    this.Top = PageScreenPointY + 3 / m.M11;
                    IsDocked = true;
                    MyCollectionViewModel.Instance.IsDocked = true;
                    isDragging = false;
                    if (HideDockHandler != null)
                    {
                        HideDockHandler();
                    }
                }
            }
            else
            {
                // Any dockSide other than -1 and 0 applies the right-side rules in the same way.
                if (SystemParameters.WorkArea.Width - RightPageScreenPointX >= DockWidth)
                {
                    if (rightX >= RightPageScreenPointX + 50 * m.M11)
                    {
                        DockSide = 1;
                        this.Width = DockWidth;
                        this.Height = PageHeight - (offsetHeight / m.M11);
                        this.Top = PageScreenPointY + 3 / m.M11;
                        this.Left = RightPageScreenPointX;
                        IsDocked = true;
                        MyCollectionViewModel.Instance.IsDocked = true;
                        isDragging = false;
                        if (HideDockHandler != null)
                        {
                            HideDockHandler();
                        }
                    }
                }
                else
                {
                    DockSide = 1;
                    this.Width = DockWidth;
                    this.Height = PageHeight - (offsetHeight / m.M11);
                    this.Top = PageScreenPointY + 3 / m.M11;
                    this.Left = System.Windows.SystemParameters.WorkArea.Width - DockWidth;
                    IsDocked = true;
                    MyCollectionViewModel.Instance.IsDocked = true;
                    isDragging = false;
                    if (HideDockHandler != null)
                    {
                        HideDockHandler();
                    }
                }
            }
        }

        /// <summary>
        /// Empty handler, detached and reattached around the sizing in MyCollectWindow_Loaded.
        /// </summary>
        private void MyCollectWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs when the reader finishes a history user-data sync: the waiting control that
        /// btn_syncHistory_Click showed is hidden through the dispatcher, while
        /// AddExistUserResToList runs on the calling thread.
        /// </summary>
        private void SyncHistoryUserData(bool isNeedRefresh)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.waitingControl.Visibility = Visibility.Collapsed;
            }));
            MyCollectionViewModel.Instance.AddExistUserResToList();
        }

        /// <summary>
        /// Queued at Render priority, so callers return before it runs; it clears group fields on
        /// State 1 items, refreshes the view behind the "myCollectionViewSource" resource and saves
        /// the list locally, so every caller also persists.
        /// </summary>
        private void RefreshView()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                var _resourceViewSource = (CollectionViewSource)this.FindResource("myCollectionViewSource");
                // ToList takes a snapshot of the State 1 items before they are changed.
                MyCollectionViewModel.Instance.SourceList.Where(d => d.State == 1).ToList().ForEach(d =>
                {
                    d.GroupId = "";
                    d.GroupName = "";
                    d.Order = "";
                d.GroupOrder = 0;
                } );
                _resourceViewSource.View.Refresh();

                MyCollectionViewModel.Instance.SaveDataLocal();
            }), DispatcherPriority.Render);
        }

        /// <summary>
        /// Used by the view model to report sync results with the Ok icon.
        /// </summary>
        private void ShowSyncMessage(string message)
        {
            ShowToastInfo(new SELMELIO.Windows.ToastInfo
            {
                Content = message,
                IconType = SELMELIO.Windows.ToastMessageIconType.Ok
            });
        }

        /// <summary>
        /// Puts a new window into the static instance; the SelectionMode line sets the list on this
        /// window, not on the new one.
        /// </summary>
        public void ReIniWindow()
        {
            _instance = new MyCollectWindow();
            this.collectionList.SelectionMode = SelectionMode.Multiple;
        }

        /// <summary>
        /// 显示浮动提示消息
        /// </summary>
        /// <param name="info"></param>
        private void ShowToastInfo(ToastInfo info)
        {
            try
            {
                // Toasts are dropped silently while the reader has no document open.
                if (!lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.IsDocOpened)
                {
                    return;
                }
                // Off the UI thread the method calls itself again through a synchronous
                // Dispatcher.Invoke, so the toast is always shown from the dispatcher thread.
                if (this.Dispatcher.CheckAccess())
                {
                    ToastWin.ShowAsyncToaster(this.gridTitle, info,true);
                }
                else
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        ShowToastInfo(info);
                    }));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sizes the window with the same formula as the PageHeight == 0 reset in ProcessDock, then
        /// centers it in the work area using ActualWidth and ActualHeight.
        /// </summary>
        private void MyCollectWindow_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Media.Matrix m = SELMELIO.Utilities.VisualHelper.GetTransformFromDevice(this);
            double screenwidth = SystemParameters.WorkArea.Width;
            double screenheight = SystemParameters.WorkArea.Height;
            // SizeChanged is detached while Width and Height are set and attached again
            // afterwards, so this sizing does not raise the handler.
            this.SizeChanged -= MyCollectWindow_SizeChanged;
            this.Width = (screenwidth * 2.0 / 3.0 + 20) * m.M11;
            if (this.Width > 800) this.Width = 800;
            this.Height = 600;
            this.Left = (screenwidth - this.ActualWidth) / 2;
            this.Top = (screenheight - this.ActualHeight) / 2;
            this.SizeChanged += MyCollectWindow_SizeChanged;
        }

        /// <summary>
        /// Called by the view model; the close logic is dispatched so it runs on the UI thread.
        /// </summary>
        private void HideWindow()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                btnClose_Click(null, null);
            }));
        }

        #region 窗体DIY处理
        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left mouse button is down, so the drag starts only when
            // the button is pressed.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                System.Windows.Point pt = e.GetPosition(this);
                System.Windows.Point screenPt = this.PointToScreen(pt);
                tempPoint = screenPt;
                this.DragMove();
                isDragging = true;
            }
            else
            {
                // Otherwise dragging is cleared under the lock and HideDockHandler is invoked.
                lock (moveObject)
                {
                    isDragging = false;
                }

                if (HideDockHandler != null)
                {
                    HideDockHandler();
                }
            }
        }

        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isDragging = false;
            if (HideDockHandler != null)
            {
                HideDockHandler();
            }
        }

        /// <summary>
        /// The window is hidden rather than closed, so the static instance stays usable; the view
        /// model is marked not shown, the list is saved and the reader is activated.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
            MyCollectionViewModel.Instance.IsShow = false;
            MyCollectionViewModel.Instance.SaveDataLocal();
            BaseBookReader.Instance.Activate();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Walks up the visual tree from obj itself and returns the first element of type T, or
        /// null once the root is passed without a match.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject obj) where T : class
        {
            while (obj != null)
            {
                if (obj is T)
                    return obj as T;

                obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
            }
            return null;
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DeleteSelectData();
        }

        /// <summary>
        /// Acts only if at least one selected item is not already deleted; after confirmation every
        /// selected item is marked State 1 and its ordering and group fields are cleared.
        /// </summary>
        private void DeleteSelectData()
        {
            if (MyCollectionViewModel.Instance.SourceList.ToList().Where(u => u.IsSelected && u.State != 1).Count() > 0)
            {
                if (CustomMessageBox.Question("是否删除?", "确定", "取消", this, System.Windows.WindowStartupLocation.CenterOwner))
                {
                    List<string> uids = new List<string>();
                    foreach (CoursewarePageData data in MyCollectionViewModel.Instance.SourceList)
                    {
                        if (data.IsSelected)
                        {
                            data.State = 1;
                            data.IsChanaged = true;
                            data.Order = "";
                            data.GroupId = "";
                            data.GroupName = "";
                            data.GroupOrder = 0;
                            // User-added resources are also removed through the view model, with
                            // distinct ResIds joined by commas, for example "a1,b2".
                            if (data.From == CoursewareCatelog.UserRes && !uids.Contains(data.ResId))
                            {
                                uids.Add(data.ResId);
                            }
                        }
                    }
                    if (uids.Count > 0)
                    {
                        string id = string.Join(",", uids);
                        MyCollectionViewModel.Instance.DeleteUserResource(id);
                    }
                    MyCollectionViewModel.Instance.RefreshAllOrder();
                    // RefreshView is queued, so the SaveDataLocal call below runs first and
                    // RefreshView saves again when it runs.
                    RefreshView();
                    MyCollectionViewModel.Instance.SaveDataLocal();
                }
            }
            else
            {
                // No live selection: the toast tells apart a list with items (nothing selected)
                // from an empty list.
                if (MyCollectionViewModel.Instance.SourceList.Count > 0)
                {
                    ShowToastInfo(new ToastInfo()
                    {
                        IconType = SELMELIO.Windows.ToastMessageIconType.Tips,
                        Content = "还未选择删除数据"
                    });
                }
                else
                {
                    ShowToastInfo(new ToastInfo()
                    {
                        IconType = SELMELIO.Windows.ToastMessageIconType.Tips,
                        Content = "暂无数据"
                    });
                }
            }
        }

        /// <summary>
        /// 同步我的收藏数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_sync_Click(object sender, RoutedEventArgs e)
        {
            MyCollectionViewModel.Instance.SyncMyCollectionData(lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.TextbookID);
        }

        /// <summary>
        /// 添加文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_addUserRes_Click(object sender, RoutedEventArgs e)
        {
            if (OnClickAddUserRes != null)
            {
                OnClickAddUserRes(MyCollectionViewModel.Instance.ChapterInfo);
            }
        }

        /// <summary>
        /// Clicking a group-header text box makes it editable; TextBox_LostFocus turns it read-only
        /// again.
        /// </summary>
        private void TextBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox tb = (sender as TextBox);
                if (tb == null)
                {
                    return;
                }
                tb.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Commits a group rename when the header text box loses focus; the finally block makes the
        /// box read-only on every path, including the early returns.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox tb = (sender as TextBox);
                if (tb == null)
                {
                    return;
                }
                try
                {
                    CollectionViewGroup group = tb.DataContext as CollectionViewGroup;
                    if (group == null)
                    {
                        return;
                    }
                    // Unchanged text does nothing, and empty text puts back the group's current
                    // name.
                    if (tb.Text == group.Name.ToString())
                    {
                        return;
                    }
                    if (String.IsNullOrEmpty(tb.Text))
                    {
                        tb.Text = group.Name.ToString();
                        return;
                    }
                    // Rejects a name already used by any item in SourceList, whatever its State;
                    // the old name is restored and focus goes back to the box.
                    var result = MyCollectionViewModel.Instance.SourceList.Where(d => d.GroupName == tb.Text);
                    if (result != null && result.Count() > 0)
                    {
                        tb.Text = group.Name.ToString();
                        CustomMessageBox.Info("已存在该名称，请重新输入", "确定", "", this, System.Windows.WindowStartupLocation.CenterOwner);
                        tb.Focus();
                        return;
                    }
                    // Items are matched to SourceList by Id, and every matching entry gets the new
                    // GroupName and is flagged as changed.
                    foreach (CoursewarePageData row in group.Items)
                    {
                        foreach (CoursewarePageData data in MyCollectionViewModel.Instance.SourceList)
                        {
                            if (data.Id == row.Id)
                            {
                                data.GroupName = tb.Text;
                                data.IsChanaged = true;
                                break;
                            }
                        }
                    }
                    RefreshView();
                }
                catch
                {

                }
                finally
                {
                    tb.IsReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Inserts copies of the selected live items directly after the last selected one, then
        /// moves every later item down to make room.
        /// </summary>
        private void mi_copy_Click(object sender, RoutedEventArgs e)
        {
            if (MyCollectionViewModel.Instance.SourceList.ToList().Where(u => u.IsSelected && u.State != 1).Count() == 0)
            {
                CustomMessageBox.Info("请先选中要复制的内容", "确定", "", this, System.Windows.WindowStartupLocation.CenterOwner);
                return;
            }
            // Order strings have equal length when every GroupOrder has four digits, so ordering
            // them as strings gives the same order as comparing them as numbers.
            var oldSechdule = MyCollectionViewModel.Instance.SourceList.Where(d => d.IsSelected && d.State != 1).OrderBy(d => d.Order).ToList();
            CoursewarePageData lastOrderPage = oldSechdule.LastOrDefault(); //用于插入之后的排序
            // Characters 4 to 7 are the item number: Order "10011003" gives 1003, and the copies
            // are numbered from 1004.
            int order = int.Parse(lastOrderPage.Order.Substring(4, 4));
            //取出需要后移的数据
            var orderDataList = MyCollectionViewModel.Instance.SourceList.Where(d => d.State != 1 && int.Parse(d.Order.Substring(4, 4)) > order).OrderBy(d => d.Order).ToList();
            foreach (CoursewarePageData pageData in oldSechdule)
            {
                // A JSON round trip makes an independent copy, which then receives the last
                // selected item's group, the next number, Version 0 and a fresh Id.
                var p = SELMELIO.Utilities.JsonHelper.Instance.JsonsDeserialize<CoursewarePageData>(SELMELIO.Utilities.JsonHelper.Instance.SerializeString(pageData));
                p.GroupId = lastOrderPage.GroupId;
                p.GroupName = lastOrderPage.GroupName;
                p.GroupOrder = lastOrderPage.GroupOrder;
                p.Order = string.Format("{0}{1}", p.GroupOrder, ++order);
                p.Version = 0;
                p.Id = Guid.NewGuid().ToString("N");
                MyCollectionViewModel.Instance.SourceList.Add(p);
            }
            // Later items continue the numbering after the copies: with two copies taking 1004 and
            // 1005, the item that was 1004 becomes 1006.
            foreach (CoursewarePageData data in orderDataList)
            {
                data.Order = string.Format("{0}{1}", data.GroupOrder, ++order);
                data.IsChanaged = true;
            }
            RefreshView();
        }

        private void mi_del_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectData();
        }

        /// <summary>
        /// Splits a group at the clicked item: that item and every live item after it in the same
        /// group move into a new group placed after all existing groups.
        /// </summary>
        private void mi_addGroup_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi == null || mi.DataContext == null)
            {
                return;
            }
            var pageData = mi.DataContext as CoursewarePageData;
            if (pageData == null)
            {
                return;
            }
            string currentGroupName = pageData.GroupName;
            string oriGroupId = pageData.GroupId;
            int oriGroupOrder = pageData.GroupOrder;
            // The full Order is compared as a number, so "10011003" is 10011003, and only items
            // after the clicked one in its original group are moved.
            long oriOrder = long.Parse(pageData.Order);
            string groupName = "未命名";
            string newGroupId = Guid.NewGuid().ToString("N");
            int maxGroupOrder = MyCollectionViewModel.Instance.GetMaxGroupOrder();
            // If any live group name already starts with the default name, a counter kept on the
            // view model is incremented and added as a suffix.
            var oldData = MyCollectionViewModel.Instance.SourceList.Where(d => d.State != 1 && d.GroupName.StartsWith(groupName));
            if (oldData != null && oldData.Count() > 0)
            {
                groupName = "未命名_" + (++MyCollectionViewModel.Instance.GroupSameNameCount).ToString();
            }
            // With a highest GroupOrder of 1002 the new group gets 1003, the clicked item
            // "10031000" and the next moved item "10031001".
            pageData.GroupOrder = maxGroupOrder + 1;
            pageData.GroupName = groupName;
            pageData.IsChanaged = true;
            pageData.GroupId = newGroupId;
            var moveData = MyCollectionViewModel.Instance.SourceList.Where(d => d.GroupId == oriGroupId && long.Parse(d.Order) > oriOrder).OrderBy(d => d.Order).ToList();
            int order = 1000;
            pageData.Order = string.Format("{0}{1}", pageData.GroupOrder, order);
            order++;
            foreach (CoursewarePageData data in moveData)
            {
                // moveData also holds deleted items, which are skipped here and keep their old
                // fields.
                if (data.State != 1)
                {
                    data.GroupOrder = pageData.GroupOrder;
                    data.GroupId = newGroupId;
                    data.GroupName = groupName;
                    data.Order = string.Format("{0}{1}", pageData.GroupOrder, order);
                    order++;
                    data.IsChanaged = true;
                }
            }
            MyCollectionViewModel.Instance.RefreshAllOrder();
            RefreshView();
        }

        /// <summary>
        /// Merges a group into the group just before it by GroupOrder, after confirmation.
        /// </summary>
        private void mi_del_group_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi == null || mi.DataContext == null)
            {
                return;
            }
            CollectionViewGroup group = mi.DataContext as CollectionViewGroup;
            if (group == null || String.IsNullOrEmpty(group.Name.ToString()))
            {
                return;
            }
            string currentGroupName = group.Name.ToString();
            var classifyData = MyCollectionViewModel.Instance.SourceList.Where(d => d.State != 1 && d.GroupName == currentGroupName);
            CoursewarePageData pageData = classifyData.FirstOrDefault();
            if (pageData == null)
            {
                return;
            }
            // This is the smallest GroupOrder among live items, so the first group cannot be
            // merged upward.
            int maxIndex = MyCollectionViewModel.Instance.SourceList.Where(d => d.State != 1).Min(d => d.GroupOrder);
            if (pageData.GroupOrder == maxIndex)
            {
                return;
            }
            // Needs a group whose GroupOrder is exactly one less; if none exists the method
            // returns without changes.
            int targetGroupOrder = pageData.GroupOrder - 1;
            //targetGroupOrder的分组数据
            var targetClassifyData = MyCollectionViewModel.Instance.SourceList.Where(d => d.State != 1 && d.GroupOrder == targetGroupOrder).OrderByDescending(d => d.Order);
            CoursewarePageData targetPageData = targetClassifyData.FirstOrDefault();
            if (targetPageData == null)
            {
                return;
            }
            if (!CustomMessageBox.Question("是否删除当前分组?\n删除分组后，当前分组内容会合并到上一个分组", "确定", "取消", this, System.Windows.WindowStartupLocation.CenterOwner))
            {
                return;
            }

            var moveData = MyCollectionViewModel.Instance.SourceList.Where(d => d.State != 1 && d.GroupId == pageData.GroupId).OrderBy(d => d.Order).ToList();
            int order = int.Parse(targetPageData.Order.Substring(4, 4)) + 1;
            foreach (CoursewarePageData data in moveData)
            {
                data.GroupId = targetPageData.GroupId;
                data.GroupName = targetPageData.GroupName;
                data.GroupOrder = targetPageData.GroupOrder;
                data.Order = string.Format("{0}{1}", data.GroupOrder, order);
                data.IsChanaged = true;
                order++;
            }
            MyCollectionViewModel.Instance.RefreshAllOrder();
            RefreshView();
        }

        /// <summary>
        /// Deletes a whole group with its contents after confirmation, marking each live member
        /// State 1 and clearing its ordering and group fields.
        /// </summary>
        private void mi_del_group7Items_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi == null || mi.DataContext == null)
            {
                return;
            }
            CollectionViewGroup group = mi.DataContext as CollectionViewGroup;
            if (group == null || String.IsNullOrEmpty(group.Name.ToString()))
            {
                return;
            }
            string currentGroupName = group.Name.ToString();
            if (!CustomMessageBox.Question("是否删除当前分组及分组内容?", "确定", "取消", this, System.Windows.WindowStartupLocation.CenterOwner))
            {
                return;
            }
            foreach (CoursewarePageData data in MyCollectionViewModel.Instance.SourceList.Where(d => d.State != 1 && d.GroupName == currentGroupName).ToList())
            {
                data.State = 1;
                data.IsChanaged = true;
                data.Order = "";
                data.GroupId = "";
                data.GroupName = "";
                data.GroupOrder = 0;
            }
            MyCollectionViewModel.Instance.RefreshAllOrder();
            RefreshView();
        }

        /// <summary>
        /// Folds all live items into one group named "默认" with GroupOrder 1000, keeping their
        /// current order and numbering them "10001000", "10001001" and so on; RefreshAllOrder is
        /// not called here.
        /// </summary>
        private void mi_del_All_Group_Click(object sender, RoutedEventArgs e)
        {
            if (!CustomMessageBox.Question("是否删除所有分组信息?\n此操作会保留分组内容", "确定", "取消", this, System.Windows.WindowStartupLocation.CenterOwner))
            {
                return;
            }
            var newData = MyCollectionViewModel.Instance.SourceList.Where(d => d.State != 1).OrderBy(d => d.Order).ToList();

            int groupOrder = 1000;
            int order = 1000;
            string newGroupId = Guid.NewGuid().ToString("N");
            string groupName = "默认";
            foreach (CoursewarePageData data in newData)
            {
                data.GroupId = newGroupId;
                data.GroupName = groupName;
                data.GroupOrder = groupOrder;
                data.Order = string.Format("{0}{1}", data.GroupOrder, order);
                data.IsChanaged = true;
                order++;
            }

            RefreshView();
        }

        /// <summary>
        /// Swaps a group with the one just before it; GroupOrder 1000 counts as the first position,
        /// and the swap itself is done by the view model.
        /// </summary>
        private void mi_move_Group_up_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi == null || mi.DataContext == null)
            {
                return;
            }
            CollectionViewGroup group = mi.DataContext as CollectionViewGroup;
            if (group == null || String.IsNullOrEmpty(group.Name.ToString()))
            {
                return;
            }
            string currentGroupName = group.Name.ToString();
            CoursewarePageData srcData = MyCollectionViewModel.Instance.SourceList.Where(d => d.State != 1 && d.GroupName == currentGroupName).FirstOrDefault();
            if (srcData == null)
            {
                return;
            }
            int index = srcData.GroupOrder;
            if (index == 1000)
            {
                return;
            }
            int targetGroupOrder = index - 1;
            CoursewarePageData targetData = MyCollectionViewModel.Instance.SourceList.Where(d => d.State != 1 && d.GroupOrder == targetGroupOrder).FirstOrDefault();
            if (targetData == null)
            {
                return;
            }
            string targetGroupName = targetData.GroupName;
            MyCollectionViewModel.Instance.ExChangeGroupOrderByNameAction(currentGroupName, targetGroupName);
            RefreshView();
        }

        private void btnNormal_Click(object sender, RoutedEventArgs e)
        {
            this.btnNormal.Visibility = Visibility.Collapsed;
            this.WindowState = WindowState.Normal;
        }

        /// <summary>
        /// Swaps a group with the one just after it; the last-position test uses the largest
        /// GroupOrder over every item in SourceList, deleted ones included.
        /// </summary>
        private void mi_move_Group_down_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi == null || mi.DataContext == null)
            {
                return;
            }
            CollectionViewGroup group = mi.DataContext as CollectionViewGroup;
            if (group == null || String.IsNullOrEmpty(group.Name.ToString()))
            {
                return;
            }
            string currentGroupName = group.Name.ToString();
            CoursewarePageData srcData = MyCollectionViewModel.Instance.SourceList.Where(d => d.State != 1 && d.GroupName == currentGroupName).FirstOrDefault();
            if (srcData == null)
            {
                return;
            }
            int index = srcData.GroupOrder;
            int minIndex = MyCollectionViewModel.Instance.SourceList.Max(d => d.GroupOrder);
            if (minIndex == index)
            {
                return;
            }
            int targetGroupOrder = index + 1;
            CoursewarePageData targetData = MyCollectionViewModel.Instance.SourceList.Where(d => d.State != 1 && d.GroupOrder == targetGroupOrder).FirstOrDefault();
            if (targetData == null)
            {
                return;
            }
            string targetGroupName = targetData.GroupName;
            MyCollectionViewModel.Instance.ExChangeGroupOrderByNameAction(currentGroupName, targetGroupName);
            RefreshView();
        }

        /// <summary>
        /// Finds the first header text box under the list whose text equals the group name, makes
        /// it editable, focuses it and places the caret at the end; TextBox_LostFocus then commits
        /// the rename.
        /// </summary>
        private void mi_Ren_group_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi == null || mi.DataContext == null)
            {
                return;
            }
            CollectionViewGroup group = mi.DataContext as CollectionViewGroup;
            if (group == null || String.IsNullOrEmpty(group.Name.ToString()))
            {
                return;
            }
            string cuGroupName = group.Name.ToString();
            var cell = mi.Parent;
            foreach (TextBox childCell in SELMELIO.Utilities.VisualHelper.GetChildObjects<TextBox>(collectionList))
            {
                if (childCell.Text == cuGroupName)
                {
                    childCell.IsReadOnly = false;
                    childCell.Focus();
                    childCell.SelectionStart = childCell.Text.Length;
                    break;
                }
            }
        }

        /// <summary>
        /// Sets every live member of a group to State 2, unless any member already has State 2.
        /// </summary>
        private void mi_move_Group_Hide_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi == null || mi.DataContext == null)
            {
                return;
            }
            CollectionViewGroup group = mi.DataContext as CollectionViewGroup;
            if (group == null || String.IsNullOrEmpty(group.Name.ToString()))
            {
                return;
            }
            string currentGroupName = group.Name.ToString();
            var src = MyCollectionViewModel.Instance.SourceList.Where(d => d.State == 2 && d.GroupName == currentGroupName);
            if (src.Count() > 0)
            {
                return;
            }
            var dstData = MyCollectionViewModel.Instance.SourceList.Where(d => d.State != 1 && d.GroupName == currentGroupName).ToList();
            foreach (CoursewarePageData data in dstData)
            {
                data.State = 2;
                data.IsChanaged = true;
            }
            MyCollectionViewModel.Instance.RefreshAllOrder();
            RefreshView();
        }

        /// <summary>
        /// Sets every live member of a group back to State 0, unless any member already has State
        /// 0.
        /// </summary>
        private void mi_move_Group_Show_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi == null || mi.DataContext == null)
            {
                return;
            }
            CollectionViewGroup group = mi.DataContext as CollectionViewGroup;
            if (group == null || String.IsNullOrEmpty(group.Name.ToString()))
            {
                return;
            }
            string currentGroupName = group.Name.ToString();
            var src = MyCollectionViewModel.Instance.SourceList.Where(d => d.State == 0 && d.GroupName == currentGroupName);
            if (src.Count() > 0)
            {
                return;
            }

            var dstData = MyCollectionViewModel.Instance.SourceList.Where(d => d.State != 1 && d.GroupName == currentGroupName).ToList();
            foreach (CoursewarePageData data in dstData)
            {
                data.State = 0;
                data.IsChanaged = true;
            }
            MyCollectionViewModel.Instance.RefreshAllOrder();
            RefreshView();
        }

        /// <summary>
        /// Shows the waiting control before asking the reader to sync user data;
        /// SyncHistoryUserData hides it when the reader raises its completion event.
        /// </summary>
        private void btn_syncHistory_Click(object sender, RoutedEventArgs e)
        {
            waitingControl.Visibility = Visibility.Visible;
            lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.SyncUserDataRes(sender, e);
        }
    }
}
