/*
 * Code-behind for a WPF toolbar in the textbook show mode. Most buttons only raise the matching
 * inherited callback (draw, erase, revert, select, exit and so on), while others open popups (pen,
 * eraser, shapes, more tools, collection) and set IsPopOpened. Pen colour and pen mode are kept in
 * step with the base class two ways: clicks write SelectDrawColor or SelectDrawModel, and the
 * DrawColorChanaged and DrawModelChanaged overrides update the swatches and radio buttons. The
 * logo collapses and expands sp_tool by animating its Width, and the collection list scrolls in
 * fixed wheel steps and tells a drag from a tap.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using SELMELIO.Controls.CustomControl;
using SELMELIO.Data;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Enums;
using SELMELIO.LedDigital;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Model;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using Newtonsoft.Json;
using lantevan.sdk.models;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.View.Textbook;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.utility;

namespace lantevan.sdk.reader.View.UserControls
{
    public partial class ShowModelTextbookToolBar : TextbookBaseToolBar
    {
        private WhiteBoardWin mWhiteBoardWin;
        /// <summary>
        /// Expand animation for sp_tool, from 0 to OriWidth. ShowStoryStart builds it on first use
        /// and replays it after that.
        /// </summary>
        private Storyboard storyboard;
        /// <summary>
        /// Width of sp_tool, read when the collapse storyboard is first built. The expand animation
        /// uses it as its end width.
        /// </summary>
        private double OriWidth;
        /// <summary>
        /// Collapse animation for sp_tool, from OriWidth to 0. HideStoryStart builds it on first
        /// use and replays it after that.
        /// </summary>
        private Storyboard storyboard2;
        /// <summary>
        /// 当前滚动位置
        /// </summary>
        private double scrollHOffset = 0;
        /// <summary>
        /// Starts true, so the first logo click collapses the panel.
        /// </summary>
        private bool mIsFullMode = true;
        /// <summary>
        /// Set by Grid_MouseMove when a pressed mouse moves more than 10 px sideways.
        /// Grid_MouseLeftButtonUp reads it and clears it, so the end of a drag does not open a
        /// resource.
        /// </summary>
        private bool isUserScroll;
        /// <summary>
        /// Screen position where the mouse went down over a collection item. It is the start point
        /// for the drag test.
        /// </summary>
        private Point mousePoint;
        public ShowModelTextbookToolBar()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against the inherited ToolsViewModel.
            DataContext = ToolsViewModel;
        }

        /// <summary>
        /// Makes the black swatch the starting pen colour. The steps match
        /// Border_MouseLeftButtonDown: tell the handler, store the colour, thin every swatch
        /// border, then thicken the chosen one.
        /// </summary>
        private void ShowModelTextbookToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            SelectColorHandler?.Invoke(bd_black.Background as SolidColorBrush);
            SelectDrawColor = bd_black.Background as SolidColorBrush;
            ResetSelectBorderStyle();
            bd_black.BorderThickness = new Thickness(3);
        }
        private void ShowFullToolbar() //点击全屏
        {
            ShowStoryStart();
        }

        private void ShowMinToolbar() //点击取消全屏
        {
            HideStoryStart();
        }
        private void radioWriteBorad_Click(object sender, RoutedEventArgs e)
        {
            OnClickWhiteBoard?.Invoke();
        }

        private void radioTimer_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks, so the tracking event below is sent only after the timer window
            // closes.
            var win = new TimerWindow3();
            win.Owner = Window.GetWindow(this);
            win.ShowDialog();

            var appStatis = new EventActivity
            {
                ActionId = "jx210045",  //计时器点击
                Passive = BaseBookReader.Instance.TextbookID,
                FromPos = "ShowModelTextbookToolBar.radioTimer_Click"
            };
            TrackerManager.Tracker.OnEvent(appStatis);
        }

        private void radioMagnifier_Click(object sender, RoutedEventArgs e)
        {
            OnClickMagnifier?.Invoke();
        }
        /// <summary>
        /// 切换最小化和全屏状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgLogo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Chooses the animation from the current mode, then flips the flag. OnLogoClick fires
            // on every click, in either direction.
            if (mIsFullMode)
            {
                ShowMinToolbar();
            }
            else
            {
                ShowFullToolbar();
            }
            mIsFullMode = !mIsFullMode;
            OnLogoClick?.Invoke();
        }

        private void radioDraw_Click(object sender, RoutedEventArgs e)
        {
            OnClickDraw?.Invoke();

            //奇怪的bug 需要延迟一下
            Dispatcher.BeginInvoke(new Action(() => { drawPop.IsOpen = true; }), System.Windows.Threading.DispatcherPriority.Render);
            // This is set right away, but the popup only opens once the deferred call runs.
            IsPopOpened = true;
        }

        private void radioEraser_Click(object sender, RoutedEventArgs e)
        {
            OnClickErase?.Invoke();

            // 奇怪的bug 需要延迟一下
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Both the flag and the popup are set inside the deferred call, so they happen
                // together after the current click has been processed.
                ToolsViewModel.IsDrawRubberChecked = true;
                eraserPop.IsOpen = true;
            }), System.Windows.Threading.DispatcherPriority.Render);
            IsPopOpened = true;
        }
        private void radioRevert_Click(object sender, RoutedEventArgs e)
        {
            OnClickRevert?.Invoke();
        }
        private void radioShape_Click(object sender, RoutedEventArgs e)
        {
            // shapePop_Closed resets IsPopOpened when this popup closes.
            shapePop.IsOpen = true;
            IsPopOpened = true;
        }

        private void radioRollcall_Click(object sender, RoutedEventArgs e)
        {
        }

        private void radioSideBar_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.MyCollectionViewModel.Instance.IsShowModel = true;
            this.radioSideBar.PointToScreen(new Point(0, this.radioSideBar.ActualWidth / 2));
            var mainWin = Window.GetWindow(this);
            // The popup spans the window width minus 10, shifted left by 5, which leaves 5 px on
            // each side. For a 1280-wide window that gives width 1270 at offset -5.
            this.myCollection.Width = mainWin.ActualWidth - 10;
            this.myCollection.HorizontalOffset = -5;
            this.myCollection.IsOpen = true;
            IsPopOpened = true;
        }
        private void radioMoreTools_Click(object sender, RoutedEventArgs e)
        {
            // The more-tools data is refreshed each time before the popup is shown.
            OnMoreTools?.Invoke(false);
            GetToolsModelData();
            moreToolsPop.IsOpen = true;
        }



        /// <summary>
        /// Saves a blackboard screenshot as a user resource named with a timestamp to the second,
        /// so two saves in the same second get the same name. SaveMyRes returns a pair: Item1 true
        /// shows the success toast; Item1 false with Item2 true shows the failure toast; both false
        /// shows nothing. An exception shows the failure toast and logs the full exception text.
        /// </summary>
        protected virtual void MWhiteBoardWin_OnImageUpload(object sender, BitmapSource e)
        {
            try
            {
                string resName = "黑板截图" + DateTime.Now.ToString("yyyyMMddHHmmss");
                var ret = BaseBookReader.Instance.SaveMyRes<BitmapSource>(e, resName);
                if (ret.Item1)
                {
                    BaseBookReader.Instance.ShowToastInfo(new ToastInfo()
                    {
                        Content = "已保存,请到我的资源中查看",
                        IconType = ToastMessageIconType.Info
                    });
                }
                else if(ret.Item2)
                {                        
                    BaseBookReader.Instance.ShowToastInfo(new ToastInfo()
                    {
                        Content = "黑板截图保存失败!",
                        IconType = ToastMessageIconType.Info
                    });
                }
            }
            catch (Exception exception)
            {
                BaseBookReader.Instance.ShowToastInfo(new ToastInfo()
                {
                    Content = "黑板截图保存失败!",
                    IconType = ToastMessageIconType.Info
                });
                // 记录错误的堆栈信息
                LogHelper.Instance.Error(exception.ToString());
            }
        }
        private void radioExit_Click(object sender, RoutedEventArgs e)
        {
            OnClickClassOver?.Invoke();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only Border swatches carry a colour; any other sender is ignored.
            if (!(sender is Border bd))
            {
                return;
            }

            SelectColorHandler?.Invoke(bd.Background as SolidColorBrush);
            SelectDrawColor = bd.Background as SolidColorBrush;
            ResetSelectBorderStyle();
            bd.BorderThickness = new Thickness(3);
            // Marks the mouse-down handled so parent elements do not also react to the swatch
            // click.
            e.Handled = true;
        }

        /// <summary>
        /// Sets every Border child of colorsSp to thickness 1. Other kinds of children are left
        /// alone. Callers then thicken the selected swatch to 3.
        /// </summary>
        private void ResetSelectBorderStyle()
        {
            foreach (var child in colorsSp.Children)
            {
                if (child is Border)
                {
                    (child as Border).BorderThickness = new Thickness(1);
                }
            }

        }

        private void radioLaser_Click(object sender, RoutedEventArgs e)
        {
            drawPop.IsOpen = false;
            // The pen popup closes even when the sender cannot be used. The button's Tag holds the
            // pen mode number.
            if (!(sender is SELMELIO.Controls.RadioButtons.IconVerticalTextRadioButton bd) || bd.Tag == null)
            {
                return;
            }
            int model = 0;
            // If the Tag is not an integer, TryParse leaves model at 0, which DrawModelChanaged
            // shows as the pen.
            int.TryParse(bd.Tag.ToString(), out model);
            SelectDrawModel = model;
            SelectPenModelHandler?.Invoke(model);
        }


        /// <summary>
        /// Maps mode 0 to pen, 1 to laser and 2 to highlighter. Any other value unchecks all three
        /// buttons.
        /// </summary>
        protected override void DrawModelChanaged(int model)
        {
            switch (model)
            {
                case 0:
                    radioPen.IsChecked = true;
                    break;
                case 1:
                    radioLaser.IsChecked = true;
                    break;
                case 2:
                    radioHighlighter.IsChecked = true;
                    break;
                default:
                    radioPen.IsChecked = false;
                    radioLaser.IsChecked = false;
                    radioHighlighter.IsChecked = false;
                    break;
            }
        }

        protected override void DrawColorChanaged(SolidColorBrush mSelectDrawColor)
        {
            ResetSelectBorderStyle();
            // Compares by Color value, not by brush instance, and stops at the first match. If no
            // swatch matches, every swatch stays at thickness 1.
            foreach (var child in colorsSp.Children)
            {
                if (child is Border bdTmp)
                {
                    if ((bdTmp.Background as SolidColorBrush).Color == mSelectDrawColor.Color)
                    {
                        bdTmp.BorderThickness = new Thickness(3);
                        return;
                    }
                }
            }
        }

        private void shapePop_Closed(object sender, EventArgs e)
        {
            IsPopOpened = false;
        }

        private void radioSelect_Click(object sender, RoutedEventArgs e)
        {
            OnClickSelect?.Invoke();
        }
        internal override void SetMagnifierVisible(bool value)
        {
            ToolsViewModel.IsMagnifierEnabled = value;
        }
        internal override void ShowToolBar()
        {
            base.ShowToolBar();
        }




        private void IconVerticalTextRadioButton_Click(object sender, RoutedEventArgs e)
        {
            // The popup closes as soon as a RadioButton is clicked, even if its DataContext is not
            // a MetaModel and no tool opens.
            if (sender is RadioButton)
            {
                moreToolsPop.IsOpen = false;
                var rb = sender as RadioButton;
                if (rb == null || rb.DataContext is MetaModel == false)
                {
                    return;
                }
                var mm = rb.DataContext as MetaModel;
                if (mm == null)
                {
                    return;
                }
                OpenTool(mm);
            }
        }

        private void moreToolsPop_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Shifts the popup left by a quarter of the list width. With toolsList 800 wide the
            // offset is -200.
            moreToolsPop.HorizontalOffset = -toolsList.ActualWidth / 4;
        }

        private void rb_shape_Click(object sender, RoutedEventArgs e)
        {
            var bd = sender as SELMELIO.Controls.RadioButtons.IconVerticalTextRadioButton;
            if (bd == null || bd.Tag == null)
            {
                return;
            }
            // TryParse overwrites this starting value; if the Tag does not parse, model becomes 0,
            // not 14.
            int model = 14;
            int.TryParse(bd.Tag.ToString(), out model);

            int masterShape = 0; //路径图形定义
            // Tags above 100 mark path shapes. The geometry comes from the button's Path content,
            // the Tag value is passed on as masterShape, and model is replaced by 14. For ordinary
            // shapes masterShape stays 0 and the Tag value itself picks the draw type.
            if (model > 100)
            {
                var path = bd.Content as Path;
                if (path == null)
                {
                    return;
                }
                UserSelectPathGeometry = path.Data;
                masterShape = model;
                model = 14;
            }
            // Enum.ToObject converts the integer to UserDrawOpreateType without checking that it
            // is a defined member.
            UserDrawOpreateType type = (UserDrawOpreateType)Enum.ToObject(typeof(UserDrawOpreateType), model);
            OnClickAddPath?.Invoke(new Point(0, 0), type, masterShape);

            var appStatis = new EventActivity
            {
                ActionId = "jx210052",  //教具面板中点击图形类工具
                Passive = bd.ToolTip == null ? "选择图形" : bd.ToolTip.ToString(),
                FromPos = "ShowModelTextbookToolBar.rb_shape_Click"
            };
            TrackerManager.Tracker.OnEvent(appStatis);
        }

        private void radioExitDraw_Click(object sender, RoutedEventArgs e)
        {
            drawPop.IsOpen = false;
            OnClickExitDraw?.Invoke();
        }

        private void radioClose_Click(object sender, RoutedEventArgs e)
        {
            OnClickExit?.Invoke();
            // After raising exit, this detaches the collection popup's data.
            this.SetCollectionData(true);
        }
        internal override void SetCollectionData(bool isClear = false)
        {
            // The base method always receives false, whatever isClear is. Only this popup's
            // DataContext follows the flag: null when clearing, the shared collection view model
            // otherwise.
            base.SetCollectionData(false);
            if (isClear)
            {
                myCollection.DataContext = null;
            }
            else
            {
                myCollection.DataContext = ToolsViewModel.MyCollectionViewModelInstance;
            }
        }

        private void radioSideBar_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Handling the tunnelling mouse-down for a second or later click stops the side-bar
            // button from acting on double clicks.
            if (e.ClickCount >=2)
            {
                e.Handled = true;
            }
        }

        internal void ShowStoryStart()
        {
            // Built once and replayed. The end width OriWidth is captured when it is built, so a
            // later change to OriWidth does not affect it.
            if (storyboard == null)
            {
                var animation = new DoubleAnimation(0, OriWidth, new Duration(TimeSpan.FromMilliseconds(800)));
                Storyboard.SetTarget(animation, sp_tool);
                Storyboard.SetTargetProperty(animation, new PropertyPath("Width"));
                storyboard = new Storyboard();
                storyboard.Children.Add(animation);
            }
            storyboard.Begin();
        }

        internal void HideStoryStart()
        {
            if (storyboard2 == null)
            {
                // OriWidth is read only when the collapse storyboard is first built. Later width
                // changes to sp_tool are not picked up.
                OriWidth = sp_tool.ActualWidth;
                var animation = new DoubleAnimation(OriWidth, 0, new Duration(TimeSpan.FromMilliseconds(800)));
                Storyboard.SetTarget(animation, sp_tool);
                Storyboard.SetTargetProperty(animation, new PropertyPath("Width"));
                storyboard2 = new Storyboard();
                storyboard2.Children.Add(animation);
            }
            storyboard2.Begin();
        }

        /// <summary>
        /// Unchecks every shape radio button in shapeWrapPanel, then sets the view-model flag for
        /// the given draw type. For DrawPath, the second argument is compared with DrawPath values
        /// to pick the polygon flag. A type or path value with no case leaves every button
        /// unchecked. If GetChildObjects returns null, the clearing step is skipped.
        /// </summary>
        internal void ReSelectShapeButton(UserDrawOpreateType sender, int e)
        {
            VisualHelper.GetChildObjects<SELMELIO.Controls.RadioButtons.IconVerticalTextRadioButton>(this.shapeWrapPanel)?.ForEach((c) =>
            {
                c.IsChecked = false;
            });
            switch (sender)
            {
                case UserDrawOpreateType.DrawArrow:
                    ToolsViewModel.IsArrowChecked = true;
                    break;

                case UserDrawOpreateType.DrawArrowLine:
                    ToolsViewModel.IsLineArrowChecked = true;
                    break;

                case UserDrawOpreateType.DrawDoubleArrowLine:
                    ToolsViewModel.IsDoubleArrowChecked = true;
                    break;

                case UserDrawOpreateType.DrawRect:
                    ToolsViewModel.IsRectChecked = true;
                    break;

                case UserDrawOpreateType.DrawEclips:
                    ToolsViewModel.IsCircularChecked = true;
                    break;

                case UserDrawOpreateType.Straight:
                    ToolsViewModel.IsLineChecked = true;
                    break;

                case UserDrawOpreateType.SpotLine:
                    ToolsViewModel.IsSpotLineChecked = true;
                    break;

                case UserDrawOpreateType.DrawSegment:
                    ToolsViewModel.IsLineSegmentChecked = true;
                    break;

                case UserDrawOpreateType.DrawPath:
                    {
                        switch (e)
                        {
                            case (int)DrawPath.Triangle:
                                ToolsViewModel.IsTriangleChecked = true;
                                break;

                            case (int)DrawPath.Trapezoid:
                                ToolsViewModel.IsTrapezoidChecked = true;
                                break;

                            case (int)DrawPath.Trapezoid2:
                                ToolsViewModel.IsTrapezoid2Checked = true;
                                break;

                            case (int)DrawPath.Diamond:
                                ToolsViewModel.IsDiamondChecked = true;
                                break;

                            case (int)DrawPath.Star:
                                ToolsViewModel.IsStarChecked = true;
                                break;

                            case (int)DrawPath.Arc:
                                ToolsViewModel.IsArcChecked = true;
                                break;

                            case (int)DrawPath.AcuteTriangle:
                                ToolsViewModel.IsAcuteTriangleChecked = true;
                                break;

                            case (int)DrawPath.Quadrilateral:
                                ToolsViewModel.IsQuadrilateralChecked = true;
                                break;

                            case (int)DrawPath.Pentagon:
                                ToolsViewModel.IsPentagonChecked = true;
                                break;

                            case (int)DrawPath.RegularPentagon:
                                ToolsViewModel.IsRegularPentagonChecked = true;
                                break;

                            case (int)DrawPath.RegularHexagon:
                                ToolsViewModel.IsRegularHexagonChecked = true;
                                break;

                            case (int)DrawPath.RegularHeptagon:
                                ToolsViewModel.IsRegularHeptagonChecked = true;
                                break;

                            case (int)DrawPath.RegularOctagon:
                                ToolsViewModel.IsRegularOctagonChecked = true;
                                break;
                        }
                        break;
                    }
            }
        }
        private void collectionList_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The position is kept in scrollHOffset, not read back from the viewer. Scrolling by
            // other means is therefore not reflected here.
            ScrollViewer sp = (ScrollViewer)sender;
            if (sp != null)
            {
                // Wheel up (Delta of 0 or more) moves 175 px left (167 + 8), clamped at 0; wheel
                // down moves 175 px right, clamped at ScrollableWidth. Example: offset 100 with
                // wheel up gives -75, which is clamped to 0.
                if (e.Delta >= 0)
                {
                    scrollHOffset = scrollHOffset - 167 - 8;
                    if (scrollHOffset < 0)
                    {
                        scrollHOffset = 0;
                    }
                }
                else
                {
                    scrollHOffset = scrollHOffset + 175;
                    if (scrollHOffset > sp.ScrollableWidth)
                    {
                        scrollHOffset = sp.ScrollableWidth;
                    }
                }
                // Refreshes layout first so ScrollToHorizontalOffset works with an up-to-date
                // ScrollableWidth.
                UpdateLayout();    //更新界面布局   
                sp.ScrollToHorizontalOffset(scrollHOffset);
            }

        }
        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The collection popup closes before the sender is checked, even when nothing is
            // opened.
            myCollection.IsOpen = false;
            var btn = sender as FrameworkElement;
            if (btn == null || btn.DataContext == null)
            {
                return;
            }
            OpenResource(btn);
        }

        private void exitDraw_Click(object sender, RoutedEventArgs e)
        {
            OnSetMouseClick?.Invoke();
        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A mouse release that ends a drag only clears the flag and opens nothing.
            if (isUserScroll)
            {
                isUserScroll = false;
                return;
            }
            myCollection.IsOpen = false;
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement == null || frameworkElement.DataContext == null)
            {
                return;
            }
            OpenResource(frameworkElement);
        }

        private void OpenResource(FrameworkElement frameworkElement)
        {
            // Only CoursewarePageData items open. Anything else is ignored, and the popup stays
            // closed.
            var page = frameworkElement.DataContext as CoursewarePageData;
            if (page == null)
            {
                return;
            }
            MyCollectionViewModel.Instance.PreviewPageCommand.Execute(page);
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            // Only movement with the left button pressed counts as a drag.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            // Uses the same conversion as Grid_MouseDown, so both points share one coordinate
            // space. Example: down at X=300, then a move to X=312 gives a difference of 12, which
            // is more than 10 and sets isUserScroll.
            Point p = PointToScreen(e.GetPosition(Window.GetWindow(this)));
            if (Math.Abs(p.X - mousePoint.X) > 10)
            {
                isUserScroll = true;
            }
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            mousePoint = PointToScreen(e.GetPosition(Window.GetWindow(this)));
        }

        /// <summary>
        /// 橡皮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioEraser2_Click(object sender, RoutedEventArgs e)
        {
            OnClickErase?.Invoke();
            // Unlike radioEraser_Click, this sets the eraser flag at once and opens no popup.
            ToolsViewModel.IsDrawRubberChecked = true;
        }
        /// <summary>
        /// 清空
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioClear_Click(object sender, RoutedEventArgs e)
        {

            // Raises the clear callback, then marks clear as the checked tool in the view model.
            OnRraserClearClick?.Invoke();
            ToolsViewModel.IsDrawClearChecked = true;
        }
    }
}
