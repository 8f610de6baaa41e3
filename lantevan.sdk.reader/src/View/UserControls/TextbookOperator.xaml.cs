/*
 * Drives the reader's arc-shaped tool menu: clicks on arcs, icons and sub-arcs open or close a
 * submenu and are turned into a main-menu type that SwitchMainMenusEvents acts on. SelectArc is
 * the one place that shows a single arc's background, submenu and hidden icon while restoring all
 * the others, and most handlers call it first. Handlers share the name of the open arc, a click
 * guard that each handler sets to 1 and some reset after a delay, and a PencilInfo record of
 * width, type and a stamp string. Results leave the control as RouteEvent.FireEvent broadcasts of
 * SubMenuTypesChanged or MainMenusTypesChanged, and through the LogoClicked, CaptureMenuClicked,
 * BookMarkMenuClicked and SpotlightMenuClicked events. Several handlers detach mouse handlers from
 * an icon or arc before SwitchMainMenusEvents attaches them again, so the order of the detach and
 * the switch matters.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Shapes;
using Microsoft.Expression.Shapes;
using System.Windows.Media;
using SELMELIO.Logs;
using System.Windows.Input;
using SELMELIO.Enums;
using SELMELIO.DataAnalytics;
using SELMELIO.Utilities;
using SELMELIO.Threading;
using System.Windows;
using SELMELIO.Controls;
using System.Windows.Media.Effects;


namespace lantevan.sdk.reader.View.UserControls
{
    public partial class TextbookOperator : UserControl
    {
        public event TextBookSubManusEventHandler EraserMenuClicked; //橡皮子菜单点击事件
        public event TextBookSubManusEventHandler PencilMenuClicked;//铅笔子菜单点击事件
        public event TextBookSubManusEventHandler HighlightMenuClicked;//高亮子菜单点击事件
        public event TextBookSubManusEventHandler PushpinMenuClicked;//图钉子菜单点击事件

        /// <summary>
        /// These three are raised only from SwitchMainMenusEvents, and only when they have at least
        /// one subscriber.
        /// </summary>
        public event TextBookMainMenusEventHandler CaptureMenuClicked;  //截图菜单点击事件
        public event TextBookMainMenusEventHandler BookMarkMenuClicked; //书签菜单点击事件
        public event TextBookMainMenusEventHandler SpotlightMenuClicked;//聚光菜单点击事件
        public event LogoEventHandelre LogoClicked;//Logo点击事件
        

        /// <summary>
        /// Arc_MouseDown sets this and compares it with the clicked arc's Name to decide whether to
        /// open or collapse; ShowOperator and the pushpin handlers reset it to an empty string.
        /// </summary>
        private string mStrCurArcName;  //弧形菜单当前点击的名称，再次点击收起用
        /// <summary>
        /// 0 means a click is accepted and 1 means it is ignored; every guarded handler sets it to
        /// 1 on entry, and some handlers queue a reset to 0 through Task.RunAfter with a 400
        /// argument.
        /// </summary>
        private int mMouseClickCount;   //点击次数统计（防连点）
        /// <summary>
        /// SetPencilInfo writes PencilWidth, PencilType_MouseDown writes PencilTypeFlg and
        /// SwitchMainMenusEvents writes StampIdentification for each drawing mode.
        /// </summary>
        private PencilInfo mPencilInfo; //铅笔图钉宽度以及画笔种类，设置当前图钉以及铅笔的类型

        public TextbookOperator()
        {
            // Must run before any handler, because every named arc, image and grid used below
            // comes from the XAML it loads.
            InitializeComponent();
        }

        /// <summary>
        /// 显示弧形菜单
        /// </summary>
        /// <param name="strName"></param>
        public void SelectArc(string strName)
        {
            // Every child of gridArc is cast to Arc, so the grid may hold only Arc elements or the
            // cast throws. A name that matches no child closes every submenu and shows every icon;
            // callers use this to reset the menu.
            for (int i = 0; i < gridArc.Children.Count; i++)
            {
                if (((Arc)gridArc.Children[i]).Name == strName)
                {
                    // The matching arc shows its background and submenu and hides its own icon, so
                    // the open submenu replaces the icon.
                    this.ShowArcBK(((Arc)gridArc.Children[i]).Name, true);
                    this.ShowArcMenu(((Arc)gridArc.Children[i]).Name, true);
                    this.ShowArcImage(((Arc)gridArc.Children[i]).Name, false);
                }
                else
                {
                    // Every other arc is put back to its closed state, so at most the matching arc
                    // stays open after one call.
                    this.ShowArcBK(((Arc)gridArc.Children[i]).Name, false);
                    this.ShowArcMenu(((Arc)gridArc.Children[i]).Name, false);
                    this.ShowArcImage(((Arc)gridArc.Children[i]).Name, true);
                }
            }
        }
        /// <summary>
        /// Only the highlight, pencil and pushpin arcs have background arcs; the other names fall
        /// through to default and change nothing. Opacity is toggled instead of Visibility, so the
        /// background arcs keep their place in the layout.
        /// </summary>
        private void ShowArcBK(string strArcName, bool isShow)
        {
            switch (strArcName)
            {
                case "arcHighlight":
                    HighlightMenuArc1.Opacity = isShow ? 1 : 0;
                    HighlightMenuArc2.Opacity = isShow ? 1 : 0;
                    HighlightMenuArc3.Opacity = isShow ? 1 : 0;
                    HighlightMenuArc4.Opacity = isShow ? 1 : 0;
                    break;
                case "arcPencil":
                    PencilMenuArc1.Opacity = isShow ? 1 : 0;
                    PencilMenuArc2.Opacity = isShow ? 1 : 0;
                    PencilMenuArc3.Opacity = isShow ? 1 : 0;
                    PencilMenuArc4.Opacity = isShow ? 1 : 0;
                    break;
                case "arcPushpin":
                    // The pushpin submenu has two background arcs, where highlight and pencil have
                    // four.
                    PushpinMenuArcList.Opacity = isShow ? 1 : 0;
                    PushpinMenuArcInput.Opacity = isShow ? 1 : 0;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Submenus are Collapsed when hidden, so they take no layout space and get no mouse input.
        /// </summary>
        private void ShowArcMenu(string strArcName, bool isShow)
        {
            switch (strArcName)
            {
                case "arcHighlight":
                    arcHighlightMenu.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
                    // Hover fills left on the sub-arcs are cleared on every show or hide, so
                    // reopening the menu does not show the last hovered item as lit.
                    DelSubMenuFillColer(arcHighlightMenu);
                    break;
                case "arcPencil":
                    arcPencilMenu.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
                    DelSubMenuFillColer(arcPencilMenu);
                    break;
                case "arcPushpin":
                    // The pushpin submenu is shown or hidden without clearing fills, unlike the
                    // highlight and pencil submenus.
                    arcPushpinMenu.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
                    break;
                default:
                    break;
            }
        }

        // 清空下拉菜单鼠标移动进来是的颜色
        private void DelSubMenuFillColer(Grid grid)
        {
            // OfType skips any child of the grid that is not an Arc, so mixed content here is
            // allowed, unlike gridArc in SelectArc.
            foreach (Arc item in grid.Children.OfType<Arc>())
            {
                item.Fill = null;
            }
        }

        /// <summary>
        /// Icons use Hidden instead of Collapsed, so a hidden icon still holds its space and the
        /// other icons do not shift. This switch covers all six arcs, including capture, spotlight
        /// and bookmark, which have no submenu.
        /// </summary>
        private void ShowArcImage(string strArcName, bool isShow)
        {
            switch (strArcName)
            {
                case "arcHighlight":
                    arcHighlightImage.Visibility = isShow ? Visibility.Visible : Visibility.Hidden;
                    break;
                case "arcPencil":
                    arcPencilImage.Visibility = isShow ? Visibility.Visible : Visibility.Hidden;
                    break;
                case "arcPushpin":
                    arcPushpinImage.Visibility = isShow ? Visibility.Visible : Visibility.Hidden;
                    break;
                case "arcSpotlight":
                    arcSpotlightImage.Visibility = isShow ? Visibility.Visible : Visibility.Hidden;
                    break;
                case "arcCapture":
                    arcCaptureImage.Visibility = isShow ? Visibility.Visible : Visibility.Hidden;
                    break;
                case "arcBookmark":
                    arcBookmarkImage.Visibility = isShow ? Visibility.Visible : Visibility.Hidden;
                    break;
                default:
                    break;
            }
        }

        //鼠标点击弧形菜单
        private void Arc_MouseDown(object sender, MouseEventArgs e)
        {
            // While the guard is 1 the click is dropped, so a quick double click cannot open and
            // close the menu in one go.
            if (mMouseClickCount == 0)
            {
                mMouseClickCount = 1;
                //点击弧笔，橡皮，高亮和图钉时，当前弧形菜单被弹出。再次点击后，收起弧笔，橡皮，高亮和图钉的子弧形菜单。弹出当当前点击的弧形菜单的子菜单
                if (this.mStrCurArcName == ((Arc)sender).Name)
                {
                    //此处为了防止，点击弧笔，又点击弧笔后，橡皮子菜单被打开一瞬间的优化
                    LogicalTreeHelper.GetParent(((Arc)sender)).SetFillColor(new SolidColorBrush(Color.FromArgb(0x7F, 0xFF, 0xFF, 0xFF)));
                    // A second click on the open arc closes everything: the same arc name toggles
                    // the menu shut.
                    this.SelectArc("");
                    this.mStrCurArcName = "";//清空当前点击状态
                    // Only this branch queues the guard reset; the open branch below resets it
                    // directly only for the three arcs that have no submenu.
                    Task.RunAfter(() => mMouseClickCount = 0, 400);
                }
                else
                {
                    //收起弧笔，橡皮，高亮和图钉的子弧形菜单。弹出当当前点击的弧形菜单的子菜单
                    this.SelectArc(((Arc)sender).Name);
                    //记录当前点击的弧形菜单
                    this.mStrCurArcName = ((Arc)sender).Name;

                    // Capture, bookmark and spotlight have no submenu, so selecting one also
                    // broadcasts MainMenusTypesChanged with None, which SwitchMainMenusEvents
                    // sends through Task.RunAfter with a 200 argument.
                    if (mStrCurArcName == "arcCapture" || mStrCurArcName == "arcBookmark" || mStrCurArcName == "arcSpotlight")
                    {
                        mMouseClickCount = 1;
                        SwitchMainMenusEvents(MainMenusTypes.None);
                        // Reset right away, so the user can click capture, bookmark or spotlight
                        // at once without waiting for a delayed reset.
                        mMouseClickCount = 0;
                    }
                }
            }
        }
        //外部调用，以免弧形菜单一直处于打开状态
        public void ShowOperator() 
        {
            // Does the same reset as a second click on an open arc, but without touching the click
            // guard, so a caller can close the menu at any time.
            LogicalTreeHelper.GetParent(arcPencil).SetFillColor(new SolidColorBrush(Color.FromArgb(0x7F, 0xFF, 0xFF, 0xFF)));
            this.SelectArc("");
            this.mStrCurArcName = "";//清空当前点击状态
        }
        // 弧形菜单鼠标滑过动作
        private void Arc_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        //鼠标触碰铅笔菜单外圆
        void PencilMenuEllipse_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the pencil ring records the width from the current width marks and reopens
            // pencil mode; the guard is set here and not reset in this handler.
            if (mMouseClickCount == 0)
            {
                e.Handled = true;
                mMouseClickCount = 1;
                // 单击时间再向事件汇报事件类型
                int nCurSelectFlg = int.Parse(((SolidColorBrush)PencilMenuEllipse3.Fill).Color.A.ToString() + ((SolidColorBrush)PencilMenuEllipse6.Fill).Color.A.ToString() + ((SolidColorBrush)PencilMenuEllipse10.Fill).Color.A.ToString());
                SetPencilInfo(nCurSelectFlg);
                SwitchMainMenusEvents(MainMenusTypes.Pencil);
            }
        }
        //鼠标触碰铅笔菜单弧线
        void PencilMenuArc_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (mMouseClickCount == 0)
            {
                e.Handled = true;
                mMouseClickCount = 1;
                // 单击时间再向事件汇报事件类型
                int nCurSelectFlg = int.Parse(((SolidColorBrush)PencilMenuEllipse3.Fill).Color.A.ToString() + ((SolidColorBrush)PencilMenuEllipse6.Fill).Color.A.ToString() + ((SolidColorBrush)PencilMenuEllipse10.Fill).Color.A.ToString());
                SetPencilInfo(nCurSelectFlg);
                SwitchMainMenusEvents(MainMenusTypes.Pencil);
            }
        }
        // 触碰铅笔的弧形菜单进行菜单切换
        private void PencilType_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closes the menu first, then the image's Tag picks the pen or pushpin type; a Tag
            // that matches no case leaves PencilTypeFlg unchanged.
            if (mMouseClickCount == 0)
            {
                mMouseClickCount = 1;
                this.SelectArc("");
                switch ((sender as Image).Tag.ToString())
                {
                    // 细线笔
                    case "slimLinePenCheck":
                        ((UIElement)gridImage.FindName("arcPencilImage")).MouseEnter -= Image_MouseEnter;
                        ((UIElement)gridImage.FindName("arcPencilImage")).MouseDown -= Image_MouseDown;
                        // The pencil icon's handlers are detached here, and SwitchMainMenusEvents
                        // attaches them again in its Pencil case, so the icon keeps one
                        // subscription.
                        mPencilInfo.PencilTypeFlg = 1;
                        break;
                    // 粗体笔
                    case "boldPenCheck":
                        ((UIElement)gridImage.FindName("arcPencilImage")).MouseEnter -= Image_MouseEnter;
                        ((UIElement)gridImage.FindName("arcPencilImage")).MouseDown -= Image_MouseDown;
                        mPencilInfo.PencilTypeFlg = 2;
                        break;
                    // 细线图钉
                    case "slimLinePushpinCheck":
                        ((UIElement)gridImage.FindName("PushpinMenuArcList")).MouseDown -= PushpinMenuArc_MouseDown;
                        ((UIElement)gridImage.FindName("arcPushpinImage")).MouseDown -= Image_MouseDown;
                        mPencilInfo.PencilTypeFlg = 3;
                        break;
                    // 粗体图钉
                    case "boldPushpinCheck":
                        ((UIElement)gridImage.FindName("arcPushpinImage")).MouseDown -= Image_MouseDown;
                        ((UIElement)gridImage.FindName("PushpinMenuArcInput")).MouseLeftButtonDown -= PushpinMenuStackPanel_MouseDown;
                        mPencilInfo.PencilTypeFlg = 4;
                        break;
                    default:
                        break;
                }
                //记录铅笔类型
                SetPencilInfo(new SELMELIO.Config.Config().GetCurrentPencilType());
                Task.RunAfter(() => mMouseClickCount = 0, 400);
                //触发铅笔菜单事件
                SwitchMainMenusEvents(MainMenusTypes.Pencil);
            }
        }

        // 高亮弧线菜单鼠标按下
        private void HighlightMenuArc_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The handler detaches itself from the sender's visual parent, and
            // SwitchMainMenusEvents attaches it to the highlight arc again, so the highlight arc
            // keeps a single handler.
            if (mMouseClickCount == 0)
            {
                mMouseClickCount = 1;
                ((UIElement)VisualTreeHelper.GetParent((DependencyObject)sender)).MouseLeftButtonDown -= HighlightMenuArc_MouseDown;
                // 单击时间再向事件汇报事件类型
                this.SelectArc("");
                //记录铅笔类型
                SetPencilInfo(new SELMELIO.Config.Config().GetCurrentPencilType());
                SwitchMainMenusEvents(MainMenusTypes.Highlight);
                Task.RunAfter(() => mMouseClickCount = 0, 400);
            }
            // Marked handled even when the guard drops the click, so the click never reaches the
            // arcs behind the submenu.
            e.Handled = true;
        }
        // 记录铅笔的宽度
        private void SetPencilInfo(int nCurSelectFlg)
        {
            // The switch runs inside Task.Run, so PencilWidth may change after this method
            // returns; code that fires events straight after the call should not expect the new
            // width yet.
            Task.Run(() =>
            {
                switch (nCurSelectFlg)
                {
                    // 33, 248 and 255 are the joined alpha texts the width handlers build; they
                    // give widths 4, 7 and 10, and any other value gives 4.
                    case 33:
                        mPencilInfo.PencilWidth = 4;
                        break;
                    case 248:
                        mPencilInfo.PencilWidth = 7;
                        break;
                    case 255:
                        mPencilInfo.PencilWidth = 10;
                        break;
                    default:
                        mPencilInfo.PencilWidth = 4;
                        break;
                }
            });
        }

        //侵擦弧线菜单鼠标按下进来
        private void EraserMenuArc_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The eraser arc switches to eraser mode without closing the menu and leaves the guard
            // at 1.
            if (mMouseClickCount == 0)
            {
                e.Handled = true;
                mMouseClickCount = 1;
                // 单击时间再向事件汇报事件类型
                SwitchMainMenusEvents(MainMenusTypes.EraserAll);
            }
        }
        // 侵擦图片鼠标按下进来
        private void EraserImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Closes the menu and detaches the highlight icon's handlers, which the Highlight case
            // of SwitchMainMenusEvents attaches again.
            if (mMouseClickCount == 0)
            {
                mMouseClickCount = 1;
                this.SelectArc("");
                ((UIElement)gridImage.FindName("arcHighlightImage")).MouseEnter -= Image_MouseEnter;
                ((UIElement)gridImage.FindName("arcHighlightImage")).MouseDown -= Image_MouseDown;
                // 单击时间再向事件汇报事件类型
                HandleEraserMenuClicked(EraserMenuHighligheArcEraser);
                // The reset is queued before the switch, so the 400 delay runs while the eraser
                // events are sent.
                Task.RunAfter(() => mMouseClickCount = 0, 400);
                //触发橡皮菜单事件
                SwitchMainMenusEvents(MainMenusTypes.EraserAll);
            }
            e.Handled = true;
        }
        //侵擦子菜单项目点击处理
        void HandleEraserMenuClicked(Arc arc)
        {
            // The arc's Name picks the mode: the eraser choice is sent through Task.RunAfter with
            // a 200 argument, clear is sent at once, and any other name fires nothing.
            switch (arc.Name)
            {
                // 橡皮
                case "EraserMenuArcEraser":
                    //设置橡皮类型
                   Task.RunAfter(() =>   RouteEvent.FireEvent<SubMenuTypesChanged>(null, new SubMenuTypesChanged
                   {
                       NewSubMenuType = SubMenuTypes.Eraser
                   }),200);
                    break;
                // 清空
                case "EraserMenuArcClear":
                    // Clear is broadcast with a null sender, so listeners must not depend on the
                    // sender.
                    RouteEvent.FireEvent<SubMenuTypesChanged>(null, new SubMenuTypesChanged
                    {
                        NewSubMenuType = SubMenuTypes.Clear
                    });
                    break;
                default:
                    break;
            }
        }
        // 图钉弧线菜单鼠标按下
        void PushpinMenuArc_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Detaches the pushpin icon, the input arc and this handler's own parent subscription
            // before SwitchMainMenusEvents' Pushpin case removes and adds them again, so nothing
            // is left subscribed twice.
            if (mMouseClickCount == 0)
            {
                e.Handled = true;
                mMouseClickCount = 1;
                // 点击弧线的时候把图片恢复阿尔法1
                ((UIElement)gridImage.FindName("arcPushpinImage")).MouseLeftButtonDown -= Image_MouseDown;
                ((UIElement)gridImage.FindName("arcPushpinImage")).MouseEnter -= Image_MouseEnter;
                ((UIElement)gridImage.FindName("PushpinMenuArcInput")).MouseLeftButtonDown -= PushpinMenuStackPanel_MouseDown;
                ((UIElement)VisualTreeHelper.GetParent((DependencyObject)sender)).MouseLeftButtonDown -= PushpinMenuArc_MouseDown;
                // 单击时间再向事件汇报事件类型
                // 先恢复当前宽度选项的选中状态
                int nCurSelectFlg = int.Parse(((SolidColorBrush)PencilMenuEllipse3.Fill).Color.A.ToString() + ((SolidColorBrush)PencilMenuEllipse6.Fill).Color.A.ToString() + ((SolidColorBrush)PencilMenuEllipse10.Fill).Color.A.ToString());
                SetPencilInfo(nCurSelectFlg);
                SwitchMainMenusEvents(MainMenusTypes.Pushpin);
                // Cleared so the next click on an arc opens it instead of being read as a second
                // click that closes it.
                mStrCurArcName = "";
            }
        }
        /// <summary>
        /// Works like PushpinMenuArc_MouseDown, but first puts the list arc's fill back to
        /// semi-transparent white, so a hover color does not stay after the click.
        /// </summary>
        void PushpinMenuStackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (mMouseClickCount == 0)
            {
                //先把弧线菜单的图片恢复成原来的颜色
                PushpinMenuArcList.Fill = new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF));
                e.Handled = true;
                mMouseClickCount = 1;
                // 点击弧线的时候把图片恢复阿尔法1
                ((UIElement)gridImage.FindName("arcPushpinImage")).MouseLeftButtonDown -= Image_MouseDown;
                ((UIElement)gridImage.FindName("arcPushpinImage")).MouseEnter -= Image_MouseEnter;
                ((UIElement)gridImage.FindName("PushpinMenuArcInput")).MouseDown -= PushpinMenuStackPanel_MouseDown;
                ((UIElement)VisualTreeHelper.GetParent((DependencyObject)sender)).MouseLeftButtonDown -= PushpinMenuArc_MouseDown;
                // 单击时间再向事件汇报事件类型
                // 先恢复当前宽度选项的选中状态
                int nCurSelectFlg = int.Parse(((SolidColorBrush)PencilMenuEllipse3.Fill).Color.A.ToString() + ((SolidColorBrush)PencilMenuEllipse6.Fill).Color.A.ToString() + ((SolidColorBrush)PencilMenuEllipse10.Fill).Color.A.ToString());
                // The width is taken from the current width marks, as in the other pushpin
                // handler.
                SetPencilInfo(nCurSelectFlg);
                SwitchMainMenusEvents(MainMenusTypes.Pushpin);
                // Cleared so the next click on any arc opens it instead of closing it.
                mStrCurArcName = "";
            }
        }
        //图钉子菜单项目点击处理
        void HandelPushpinMenuClicked(Arc arc)
        {
            // Text input is broadcast at once, while the attachment list goes through
            // Task.RunAfter with a 200 argument; any other name fires nothing.
            switch (arc.Name)
            {
                // 图钉文本框
                case "PushpinMenuArcInput":
                    //设置图钉类型为文本输入
                    RouteEvent.FireEvent<SubMenuTypesChanged>(null, new SubMenuTypesChanged
                    {
                        NewSubMenuType = SubMenuTypes.LableInput
                    });
                    break;
                // 图钉附件
                case "PushpinMenuArcList":
                    //设置图钉类型为附件
                    Task.RunAfter(() => RouteEvent.FireEvent<SubMenuTypesChanged>(null, new SubMenuTypesChanged
                    {
                        NewSubMenuType = SubMenuTypes.LableList
                    }), 200);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 图钉和铅笔宽度图片按下的时候触发动作切换选中和非选中状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            //当鼠标滑动到弧笔，橡皮，高亮和图钉时，其他选中的图钉和铅笔菜单背景色解除高亮显示
            if (((Image)sender).Opacity != 1)
            {
                // Only a dimmed icon (opacity not 1) opens a submenu on hover. The Tag must be a
                // FrameworkElement whose Name equals the matching arc's name, or SelectArc finds
                // nothing and closes all submenus.
                this.SelectArc(((FrameworkElement)((Image)sender).Tag).Name);
            }
        }

        // 图片鼠标按下进来
        private void Image_MouseDown(object sender, MouseEventArgs e)
        {
            // Closes every submenu, then switches on the image's Name; a name that matches no case
            // leaves the guard at 1 and fires nothing.
            if (mMouseClickCount == 0)
            {
                mMouseClickCount = 1;
                this.SelectArc("");
                switch (((Image)sender).Name)
                {
                    case "arcCaptureImage":
                        // 截图
                        //触发截图菜单事件
                        //xml 教室强行回后台首页Bug 4424
                        new SELMELIO.Config.Config().Set(XmlNode.CaptureMode, XmlNode.Enabled, "0");
                        SwitchMainMenusEvents(MainMenusTypes.Capture);
                        break;
                    case "arcPencilImage":
                        // 铅笔
                        ((Image)sender).MouseEnter -= Image_MouseEnter;
                        ((Image)sender).MouseDown -= Image_MouseDown;
                        //触发铅笔菜单事件
                        SwitchMainMenusEvents(MainMenusTypes.Pencil);
                        break;
                    case "arcPushpinImage":
                        ((Image)sender).MouseEnter -= Image_MouseEnter;
                        ((Image)sender).MouseDown -= Image_MouseDown;
                        //触发图钉菜单事件
                        SwitchMainMenusEvents(MainMenusTypes.Pushpin);
                        break;
                    case "arcSpotlightImage":
                        //触发聚光菜单事件
                        SwitchMainMenusEvents(MainMenusTypes.Spotlight);
                        break;
                    case "arcBookmarkImage":
                        //书签
                        //xml 教室强行回后台首页Bug 4424
                                new SELMELIO.Config.Config().Set(XmlNode.CaptureMode, XmlNode.Enabled, "0");
                        SwitchMainMenusEvents(MainMenusTypes.Bookmark);
                        break;
                    case "arcHighlightImage":
                        ((Image)sender).MouseEnter -= Image_MouseEnter;
                        ((Image)sender).MouseDown -= Image_MouseDown;
                        // 高亮
                        SwitchMainMenusEvents(MainMenusTypes.Highlight);
                        break;
                    default:
                        break;
                }
            }
        }
        // 外部菜单按钮切换事件处理
        private void SwitchMainMenusEvents(MainMenusTypes menuType)
        {
            { 
                {
                    // Each drawing mode marks its main arc with alpha 0x80 white, broadcasts the
                    // new sub-menu type, stores a stamp string in mPencilInfo and calls
                    // LogoClicked with false. Capture, bookmark and spotlight only raise their own
                    // events.
                    switch (menuType)
                    {
                        case MainMenusTypes.Pencil://铅笔弧线菜单显示处理
                            // 添加记录当前选中的阿尔法
                                ((Arc)gridArc.FindName("arcPencil")).Fill = new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF));
                                // 当前只点开弧线菜单不显示选中状态
                                ((Image)gridImage.FindName("arcPencilImage")).Visibility = System.Windows.Visibility.Visible;
                                // Logs the three width-mark alpha values that the width handlers
                                // join, so the chosen pencil width can be traced in the log.
                                LogsIOProxy.Debug(string.Format("TextbookOpreator.SetStatus: Ellipse3: {0}, Ellipse6: {1}, Ellipse10: {2}", ((SolidColorBrush)PencilMenuEllipse3.Fill).Color.A, ((SolidColorBrush)PencilMenuEllipse6.Fill).Color.A, ((SolidColorBrush)PencilMenuEllipse10.Fill).Color.A));
                                ((FrameworkElement)((Image)gridImage.FindName("arcPencilImage")).Tag).Visibility = System.Windows.Visibility.Visible;
                                // A disabled bookmark icon here means the pencil controls also
                                // lost hit testing, so both are turned back on together.
                                if (!((Image)gridImage.FindName("arcBookmarkImage")).IsEnabled)
                                {
                                    ((Image)gridImage.FindName("arcPencilImage")).IsHitTestVisible = true;
                                    PencilMenuArc1.IsHitTestVisible = true;
                                    PencilMenuArc2.IsHitTestVisible = true;
                                    PencilMenuArc3.IsHitTestVisible = true;
                                    PencilMenuArc4.IsHitTestVisible = true;
                                    ((Image)gridImage.FindName("arcBookmarkImage")).IsEnabled = true;
                                }
                            
                                ((Image)gridImage.FindName("arcPencilImage")).Opacity = 1;
                                ((Image)gridImage.FindName("arcPencilImage")).MouseEnter += Image_MouseEnter;
                                ((Image)gridImage.FindName("arcPencilImage")).MouseDown += Image_MouseDown;
                           
                            // The pencil mode is broadcast only after the icon's handlers are
                            // attached again, so the icon can take clicks once listeners react.
                            RouteEvent.FireEvent<SubMenuTypesChanged>(null, new SubMenuTypesChanged
                            {
                                NewSubMenuType = SubMenuTypes.Pencil

                            });
                            // Each mode writes its own stamp string to mPencilInfo: Pencil,
                            // Highlight and Pushpin each use a different value.
                            mPencilInfo.StampIdentification = "3369";
                            // Null-checked because LogoClicked may have no subscribers; the
                            // argument false is passed the same way by every drawing mode.
                            if (LogoClicked != null)
                            {
                                LogoClicked(false);
                            }
                            break;
                        case MainMenusTypes.Highlight://高亮弧线菜单显示处理
                            // 添加记录当前选中的阿尔法
                            ((Arc)gridArc.FindName("arcHighlight")).Fill = new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF));
                    
                                ((Arc)gridArc.FindName("arcHighlight")).MouseDown += HighlightMenuArc_MouseDown;
                                ((Image)gridImage.FindName("arcHighlightImage")).Visibility = System.Windows.Visibility.Visible;
                                ((Image)gridImage.FindName("arcHighlightImage")).IsEnabled = true;
                                ((Image)gridImage.FindName("arcHighlightImage")).MouseDown += Image_MouseDown;

                                // 调用显示弧形菜单接口
                                // 点击高亮菜单，显示高亮菜单的子菜单
                                this.SelectArc(((Arc)gridArc.FindName("arcHighlight")).Name);

                          
                            // Highlight is broadcast as the Line sub-menu type, after SelectArc
                            // has opened the highlight submenu.
                            RouteEvent.FireEvent<SubMenuTypesChanged>(null, new SubMenuTypesChanged
                            {
                                NewSubMenuType = SubMenuTypes.Line
                            });

                            mPencilInfo.StampIdentification = "3364";
                            if (LogoClicked != null)
                            {
                                LogoClicked(false);
                            }
                            break;
                        case MainMenusTypes.Pushpin://图钉弧线菜单显示处理
                            // 添加记录当前选中的阿尔法
                                ((Arc)gridArc.FindName("arcPushpin")).Fill = new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF));
                                ((Arc)gridArc.FindName("arcPushpin")).MouseDown -= PushpinMenuArc_MouseDown;
                                ((Arc)gridArc.FindName("arcPushpin")).MouseDown += PushpinMenuArc_MouseDown;
                                ((UIElement)gridImage.FindName("PushpinMenuArcInput")).MouseLeftButtonDown -= PushpinMenuStackPanel_MouseDown;
                                ((UIElement)gridImage.FindName("PushpinMenuArcInput")).MouseLeftButtonDown += PushpinMenuStackPanel_MouseDown;
                                ((Image)gridImage.FindName("arcPushpinImage")).Visibility = Visibility.Visible;
                                // Re-enables the bookmark icon if a drawing mode left it disabled.
                                if (!((Image)gridImage.FindName("arcBookmarkImage")).IsEnabled)
                                {
                                    ((Image)gridImage.FindName("arcBookmarkImage")).IsEnabled = true;
                                    ((Image)gridImage.FindName("arcBookmarkImage")).IsHitTestVisible = true;
                                }
                          
                                ((Image)gridImage.FindName("arcPushpinImage")).IsEnabled = true;
                                ((Image)gridImage.FindName("arcPushpinImage")).MouseDown += Image_MouseDown;

                                // 调用显示弧形菜单接口
                                // 点击图钉菜单，显示图钉菜单的子菜单
                                this.SelectArc(((Arc)gridArc.FindName("arcPushpin")).Name);

                            
                            // Pushpin broadcasts no SubMenuTypesChanged here; its sub-type is
                            // chosen later from the pushpin submenu.
                            mPencilInfo.StampIdentification = "3366";
                            if (LogoClicked != null)
                            {
                                LogoClicked(false);
                            }
                            break;
                        case MainMenusTypes.EraserAll://橡皮弧线菜单显示处理
                            // 设置侵擦类型
                            RouteEvent.FireEvent<SubMenuTypesChanged>(null, new SubMenuTypesChanged()
                            {
                                NewSubMenuType = SubMenuTypes.Eraser
                            });
                            //logo呼出
                            if (LogoClicked != null)
                            {
                                LogoClicked(false);
                            }
                            break;
                        case MainMenusTypes.Clear:
                            // 清除所有
                            Task.RunAfter(() => RouteEvent.FireEvent<SubMenuTypesChanged>(null, new SubMenuTypesChanged
                            {
                                NewSubMenuType = SubMenuTypes.Clear
                            }), 200);
                            break;
                        case MainMenusTypes.Bookmark:
                            // 书签
                            if (BookMarkMenuClicked != null)
                            {     //添加书签埋点
                                // Records a bookmark analytics entry before the event is raised,
                                // and only when the event has a subscriber.
                                ArgServiceForIE navigateArgs = new ArgServiceForIE(true);
                                ArgAnalyticsForService.AddReadBookSign(navigateArgs);
                                BookMarkMenuClicked();
                            }

                            break;
                        case MainMenusTypes.Capture:
                            // 截图
                            if (CaptureMenuClicked != null)
                            {
                                // The capture setting was already written by Image_MouseDown
                                // before this case is reached from the capture icon.
                                CaptureMenuClicked();
                            }
                            break;
                        case MainMenusTypes.Spotlight:
                            // 聚光
                            if (SpotlightMenuClicked != null)
                            {
                                SpotlightMenuClicked();
                            }
                            break;
                        // Sent when an arc with no submenu is chosen, so listeners can drop the
                        // current main mode; the broadcast goes through Task.RunAfter with a 200
                        // argument.
                        case MainMenusTypes.None:
                            // 当选中截图子菜单后，截图菜单没有被选中。再次点击截图菜单关闭截图菜单。但是在截图处于打开状态时触发的特殊处理
                            Task.RunAfter(() => RouteEvent.FireEvent<MainMenusTypesChanged>(null, new MainMenusTypesChanged
                            {
                                NewMenuType = MainMenusTypes.None
                            }), 200);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
