/*
 * Drives a ring menu built from Arc shapes. Selecting a main arc by name highlights its fill,
 * shows its options grid and swaps its icon to the highlighted picture, while the previously
 * selected arc is set back. Mouse handlers on arcs, ellipses, borders, images and stack panels
 * read the clicked element's Tag, parse it into a MainMenusTypes value and raise the matching
 * public event, some synchronously and some queued on the Dispatcher. Two fields carry state
 * between calls: the name of the selected main arc, and a snapshot of the pencil and highlight
 * submenu styles taken when an eraser option is chosen. The next pencil or line/curve click
 * restores part of that snapshot and then discards it, so the eraser handler must run first for
 * any restore to happen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Expression.Shapes;
using Xceed.Wpf.Toolkit;
using System.Threading;
using SELMELIO.ZalreMex.View;
using SELMELIO.Utilities;


namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// Interaction logic for TextBookOperator.xaml
    /// </summary>
    public partial class TextBookOperator : System.Windows.Controls.UserControl
    {
        #region member

        //当前选定的主菜单名称
        private string mStrCurArcName;

        //鼠标按下位置信息
        private int mMouseClickCount;

        //铅笔菜单选择信息
        private PencilInfo mPencilInfo;

        #endregion

        #region Constructor

        public TextBookOperator()
        {
            // Starting from an empty name means the first SelectArc call has no previous arc to
            // deselect; SelectArc treats null the same way.
            mStrCurArcName = string.Empty;
            InitializeComponent();

            IsVisibleChanged += new DependencyPropertyChangedEventHandler(TextBookOperator_IsVisibleChanged);
        }

        #endregion

        #region public method

        /// <summary>
        /// 改变当前主菜单的状态
        /// </summary>
        /// <param name="strName"></param>
        public void SelectArc(string strName)
        {
            // A null or empty name is ignored, and re-selecting the current arc returns without
            // redrawing; Arc_MouseDown and Image_MouseDown still go on to raise their event in
            // that case.
            if (string.IsNullOrEmpty(strName) || mStrCurArcName == strName)
            {
                return;
            }
            //设置前一个状态
            if (!string.IsNullOrEmpty(mStrCurArcName))
            {
                // The old arc is undone in the same three steps that apply the new one, so each
                // arc name is expected to resolve to an Arc, an XOpt grid and an XImage image; any
                // piece that FindName cannot find is skipped.
                ShowArcBK(mStrCurArcName, false);//去除背景色
                ShowArcMenu(mStrCurArcName, false);//去除菜单状态
                ShowArcImage(mStrCurArcName, false);
            }
            // The name is stored before the new arc is drawn, so it is kept as the current
            // selection even if a later step throws.
            mStrCurArcName = strName;//赋值
            ShowArcBK(strName, true); //显示背景色
            ShowArcMenu(strName, true);//改变菜单状态
            ShowArcImage(strName, true);//显示图标
        }



        #endregion

        #region private method

        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="strArcName">名称</param>
        /// <param name="isShow">是否显示背景色</param>
        private void ShowArcBK(string strArcName, bool isShow)
        {
            // FindName returns null for an unknown name, which is skipped below; a name that
            // resolves to something other than an Arc makes this cast throw InvalidCastException.
            Arc mArc = (Arc)FindName(strArcName);
            if (mArc != null)
            {
                if (isShow)
                {
                    // Only the arc whose name equals ConfigManager.TB_ARC_PENCI_NAME gets the
                    // pencil gradient; every other selected arc shares ArcNorSelected.
                    // FindResource throws if the key is not found.
                    if (strArcName == ConfigManager.TB_ARC_PENCI_NAME)
                    {
                        mArc.Fill = (LinearGradientBrush)FindResource("ArcPencilSelected");
                    }
                    else
                    {
                        mArc.Fill = (LinearGradientBrush)FindResource("ArcNorSelected");
                    }
                }
                else
                {
                    // Deselection uses a transparent brush rather than null, so the arc draws
                    // nothing but still receives mouse clicks.
                    mArc.Fill = new SolidColorBrush(Colors.Transparent);
                }
            }
        }

        /// <summary>
        /// 显示选项菜单
        /// </summary>
        /// <param name="strArcName"></param>
        /// <param name="isShow"></param>
        private void ShowArcMenu(string strArcName, bool isShow)
        {
            // The submenu grid is found by naming convention: an arc named X owns a grid named
            // XOpt; with no such grid nothing changes.
            string strOpt = string.Format(@"{0}Opt", strArcName);
            Grid grid = (Grid)FindName(strOpt);
            if (grid != null)
            {
                if (isShow)
                {
                    grid.Visibility = Visibility.Visible;
                }
                else
                {
                    //去除字色
                    this.DelSubMenuFillColer(grid);

                    // Collapsed rather than Hidden, so the grid gives up its layout space; its arc
                    // fills were reset just before, so they do not reappear highlighted when it is
                    // shown again.
                    grid.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 去除描边色与隐藏菜单
        /// </summary>
        /// <param name="strArcName"></param>
        private void DelSubMenuFillColer(Grid grid)
        {
            // Null is tolerated, although ShowArcMenu only passes a grid it has found.
            if (grid == null)
            {
                return;
            }

            DependencyObject dpGridCalssRoom = grid as DependencyObject;

            //去除字色
            Arc arc = VisualHelper.FindFirstVisualChild<Arc>(dpGridCalssRoom, "ClassRoomExitMenuArc");

            // Each of the six named child arcs is looked up in the grid's visual tree and reset to
            // the ArcMenuFile gradient; any the grid does not contain is skipped, so the same
            // method works for grids holding only some of them.
            if (arc != null)
            {
                arc.Fill = (LinearGradientBrush)FindResource("ArcMenuFile");
            }

            Arc arcClear = VisualHelper.FindFirstVisualChild<Arc>(dpGridCalssRoom, "ClassroomclearMenuArc");

            if (arcClear != null)
            {
                arcClear.Fill = (LinearGradientBrush)FindResource("ArcMenuFile");

            }

            Arc arcFeedback = VisualHelper.FindFirstVisualChild<Arc>(dpGridCalssRoom, "ClassRoomFeedbackMenuArc");
            if (arcFeedback != null)
            {
                arcFeedback.Fill = (LinearGradientBrush)FindResource("ArcMenuFile");
            }

            Arc arcStuResult = VisualHelper.FindFirstVisualChild<Arc>(dpGridCalssRoom, "ClassRoomStuResultMenuArc");
            if (arcStuResult != null)
            {
                arcStuResult.Fill = (LinearGradientBrush)FindResource("ArcMenuFile");
            }

            Arc arcStatistics = VisualHelper.FindFirstVisualChild<Arc>(dpGridCalssRoom, "ClassRoomStatisticsMenuArc");
            if (arcStatistics != null)
            {
                arcStatistics.Fill = (LinearGradientBrush)FindResource("ArcMenuFile");
            }

            Arc arcbackup = VisualHelper.FindFirstVisualChild<Arc>(dpGridCalssRoom, "ClassRoombackupMenuArc");
            if (arcbackup != null)
            {
                arcbackup.Fill = (LinearGradientBrush)FindResource("ArcMenuFile");
            }
        }

        /// <summary>
        /// 显示主菜单背后的小图像
        /// </summary>
        /// <param name="strArcName"></param>
        /// <param name="isShow"></param>
        private void ShowArcImage(string strArcName, bool isShow)
        {
            // The icon follows the same convention: an arc named X has an image named XImage.
            string strImageName = string.Format(@"{0}Image", strArcName);
            Image image = (Image)FindName(strImageName);
            if (image != null)
            {
                // The current source's URI string is edited, so the image must already have a
                // source, and that URI must be absolute for the rebuilt Uri below.
                string strImageSource = image.Source.ToString();
                if (isShow)
                {
                    // Selecting swaps the _U.png suffix for _H.png, e.g. a source ending in
                    // Icon_U.png becomes Icon_H.png; if the suffix is absent, Replace leaves the
                    // string as it is and the same picture is reloaded.
                    strImageSource = strImageSource.Replace("_U.png", "_H.png");
                    image.Source = new BitmapImage(new Uri(strImageSource, UriKind.Absolute));
                }
                else
                {
                    // Deselecting reverses the swap, so each icon needs both an X_U.png and an
                    // X_H.png file at the same location.
                    strImageSource = strImageSource.Replace("_H.png", "_U.png");
                    image.Source = new BitmapImage(new Uri(strImageSource, UriKind.Absolute));
                }
            }
        }

        #endregion

        #region Private Method

        #region 主菜单事件


        /// <summary>
        /// 主菜单点击标志
        /// </summary>
        public event TextBookSubManusEventHandler EraserMenuClicked;

        /// <summary>
        /// The pencil, highlight, eraser and pushpin events carry the chosen MainMenusTypes value;
        /// the capture, bookmark and spotlight events are invoked with no argument.
        /// </summary>
        public event TextBookSubManusEventHandler PencilMenuClicked;

        public event TextBookSubManusEventHandler HighlightMenuClicked;

        public event TextBookSubManusEventHandler PushpinMenuClicked;

        public event TextBookMainMenusEventHandler CaptureMenuClicked;

        public event TextBookMainMenusEventHandler BookMarkMenuClicked;

        public event TextBookMainMenusEventHandler SpotlightMenuClicked;

        public event LogoEventHandelre LogoClicked;

        private void Arc_MouseDown(object sender, MouseEventArgs e)
        {
            Arc arc = sender as Arc;
            // Only Arc senders are handled; any other sender returns with no effect.
            if (arc == default(Arc))
            {
                return;
            }
            
            // Selection is updated before the Tag is parsed, so an arc with an unparsable Tag is
            // still highlighted before Enum.Parse throws.
            this.SelectArc(arc.Name);
            
            string strType = (string)arc.Tag;
            // Parsing here ignores case, unlike the submenu handlers; a null Tag throws
            // ArgumentNullException, a non-string Tag throws InvalidCastException, and an unknown
            // name throws ArgumentException.
            MainMenusTypes menuType = (MainMenusTypes)Enum.Parse(typeof(MainMenusTypes), strType, true);

            SwitchMainMenusEvents(menuType);

        }

        private void Arc_MouseEnter(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Mode 1 clears the eraser fills, resets the ellipses and restores any saved arc and
        /// line/curve state before the sender is checked, so the reset happens even for a
        /// non-Ellipse sender; the clicked ellipse is marked picked only after that reset.
        /// </summary>
        private void PencilMenuEllipse_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //设置
            SetPencilInfo(1);

            Ellipse el = sender as Ellipse;
            if (el == default(Ellipse))
            {
                return;
            }

            //设置该线条选中状态
            el.Style = (Style)FindResource("PencilEllipsePicked");

            string strType = (string)el.Tag;
            // Parsing is case-sensitive here. The event is raised synchronously, and e.Handled is
            // left false, so the mouse-down keeps routing to ancestor elements.
            MainMenusTypes menuType = (MainMenusTypes)Enum.Parse(typeof(MainMenusTypes), strType);
            if (PencilMenuClicked != null)
            {
                PencilMenuClicked(menuType);
            }
        }

        /// <summary>
        /// Mode 2 resets the four pencil arcs and restores the ellipses and line/curve images from
        /// any snapshot, after which the clicked arc becomes picked.
        /// </summary>
        private void PencilMenuArc_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //设置
            SetPencilInfo(2);
            Arc arc = sender as Arc;
            if (arc == default(Arc))
            {
                return;
            }

            // Marking the event handled keeps the mouse-down from reaching handlers on ancestor
            // elements.
            e.Handled = true;

            //设置该线条选中状态
            arc.Style = (Style)FindResource("PencialArcPicked");

            if (PencilMenuClicked != null)
            {
                string strType = (string)arc.Tag;
                // The Tag is parsed only when a subscriber exists, so with no subscriber a bad Tag
                // goes unnoticed.
                MainMenusTypes menuType = (MainMenusTypes)Enum.Parse(typeof(MainMenusTypes), strType);
                PencilMenuClicked(menuType);
            }
        }

        /// <summary>
        /// Mode 3 sets both line and curve images to their normal pictures and restores ellipse and
        /// arc styles from any snapshot.
        /// </summary>
        private void PencilType_MouseDown(object sender, RoutedEventArgs e)
        {
            //设置
            SetPencilInfo(3);
            Border border = sender as Border;
            if (border == null)
            {
                return;
            }
            e.Handled = true;
            
            //设置该线条选中状态
            if (border.Name == ConfigManager.TB_PENCIL_BUTTON_LINE)
            {
                // A border whose name matches TB_PENCIL_BUTTON_LINE reloads the line image; any
                // other border reloads the curve image.
                imageline.Source = new BitmapImage(new Uri(ConfigManager.ClasroomApplication_LineNormal));
            }
            else
            {
                imageCurve.Source = new BitmapImage(new Uri(ConfigManager.ClasroomApplication_CurveNormal));
            }

            if (PencilMenuClicked != null)
            {
                string strType = (string)border.Tag;
                // As with the pencil arcs, the Tag is parsed only when a subscriber exists.
                MainMenusTypes menuType = (MainMenusTypes)Enum.Parse(typeof(MainMenusTypes), strType);
                PencilMenuClicked(menuType);
            }
        }

        /// <summary>
        /// Mode 4 resets the four highlight arcs and, unlike modes 1 to 3, restores nothing from
        /// the snapshot, yet still discards it in SetPencilInfo's finally block.
        /// </summary>
        private void HighlightMenuArc_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //设置
            SetPencilInfo(4);

            Arc arc = sender as Arc;
            if (arc == default(Arc))
            {
                return;
            }

            //设置该线条选中状态
            arc.Style = (Style)FindResource("PencialArcPicked");

            e.Handled = true;
            if (HighlightMenuClicked != null)
            {
                string strType = (string)arc.Tag;
                MainMenusTypes menuType = (MainMenusTypes)Enum.Parse(typeof(MainMenusTypes), strType);
                HighlightMenuClicked(menuType);
            }
        }


        /// <summary>
        ///设置铅笔圆圈、直线、曲线状态
        /// </summary>
        /// <param name="nCurSelectFlg"></param>
        private void SetPencilInfo(int nCurSelectFlg)
        {
            // Every mode first clears the four eraser arc fills, so no eraser option stays
            // highlighted. The group that was clicked (1 ellipses, 2 pencil arcs, 3 line/curve
            // images, 4 highlight arcs) is then reset to normal, and for modes 1 to 3 the other
            // pencil groups are restored from the snapshot saved by HandleEraserMenuClicked.
            try
            {
                EraserMenuArcClear.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");
                EraserMenuHighligheArcClear.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");
                EraserMenuArcEraser.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");
                EraserMenuHighligheArcEraser.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");

                // Example: with ellipse 6 and arc 3 picked, an eraser click saves them and resets
                // everything; a later click on ellipse 10 runs mode 1, which resets the ellipses
                // and restores arc 3 as picked along with the saved line/curve images, and the
                // caller then marks ellipse 10 picked.
                switch (nCurSelectFlg)
                {
                    case 1:
                        {
                            PencilMenuEllipse3.Style = (Style)FindResource("PencilEllipseNormal");
                            PencilMenuEllipse6.Style = (Style)FindResource("PencilEllipseNormal");
                            PencilMenuEllipse10.Style = (Style)FindResource("PencilEllipseNormal");

                            //恢复上次记录的状态
                            if (mPencilInfo != default(PencilInfo))
                            {
                                // Without a snapshot, meaning no eraser click since the last
                                // pencil or highlight click, the other groups keep their current
                                // styles.
                                PencilMenuArc1.Style = mPencilInfo.PencilMenuArc1Style;
                                PencilMenuArc2.Style = mPencilInfo.PencilMenuArc2Style;
                                PencilMenuArc3.Style = mPencilInfo.PencilMenuArc3Style;
                                PencilMenuArc4.Style = mPencilInfo.PencilMenuArc4Style;

                                //铅笔
                                imageCurve.Source = mPencilInfo.CurveImageSource;
                                imageline.Source = mPencilInfo.LineImageSource;
                            }

                            break;
                        }
                    case 2:
                        {
                            PencilMenuArc1.Style = (Style)FindResource("PencialArcNormal");
                            PencilMenuArc2.Style = (Style)FindResource("PencialArcNormal");
                            PencilMenuArc3.Style = (Style)FindResource("PencialArcNormal");
                            PencilMenuArc4.Style = (Style)FindResource("PencialArcNormal");

                            //恢复上次记录的状态
                            if (mPencilInfo != default(PencilInfo))
                            {
                                PencilMenuEllipse3.Style = mPencilInfo.PencilMenuEllipse3Style;
                                PencilMenuEllipse6.Style = mPencilInfo.PencilMenuEllipse6Style;
                                PencilMenuEllipse10.Style = mPencilInfo.PencilMenuEllipse10Style;

                                //铅笔
                                imageCurve.Source = mPencilInfo.CurveImageSource;
                                imageline.Source = mPencilInfo.LineImageSource;
                            }

                            break;
                        }

                    //重置了铅笔的三个工具按钮的状态
                    case 3:
                        {
                            //铅笔
                            imageCurve.Source = new BitmapImage(new Uri(ConfigManager.ClasroomApplication_CurveNormal));
                            imageline.Source = new BitmapImage(new Uri(ConfigManager.ClasroomApplication_LineNormal));

                            //恢复上次记录的状态
                            if (mPencilInfo != default(PencilInfo))
                            {
                                PencilMenuEllipse3.Style = mPencilInfo.PencilMenuEllipse3Style;
                                PencilMenuEllipse6.Style = mPencilInfo.PencilMenuEllipse6Style;
                                PencilMenuEllipse10.Style = mPencilInfo.PencilMenuEllipse10Style;
                                PencilMenuArc1.Style = mPencilInfo.PencilMenuArc1Style;
                                PencilMenuArc2.Style = mPencilInfo.PencilMenuArc2Style;
                                PencilMenuArc3.Style = mPencilInfo.PencilMenuArc3Style;
                                PencilMenuArc4.Style = mPencilInfo.PencilMenuArc4Style;

                            }

                            break;
                        }

                    case 4:
                        {
                            HighlightMenuArc1.Style = (Style)FindResource("PencialArcNormal");
                            HighlightMenuArc2.Style = (Style)FindResource("PencialArcNormal");
                            HighlightMenuArc3.Style = (Style)FindResource("PencialArcNormal");
                            HighlightMenuArc4.Style = (Style)FindResource("PencialArcNormal");
                        }
                        break;
                    // Any other value only clears the eraser fills and the snapshot.
                    default:
                        break;


                }
            }
            finally
            {
                // The snapshot is dropped even if a FindResource above throws, so it is restored
                // at most once; a second pencil click after one eraser click restores nothing.
                mPencilInfo = null;
            }
        }

        private void EraserMenuArc_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Handled is set so a click on an eraser arc does not also reach ancestor handlers.
            Arc arc = sender as Arc;
            if (arc == default(Arc))
            {
                return;
            }
            e.Handled = true;

            HandleEraserMenuClicked(arc);
        }

        private void EraserImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            // The image's Tag holds the Name of the eraser arc it stands for, so clicking the
            // picture acts like clicking the arc.
            if (img == default(Image) || img.Tag == null)
            {
                return;
            }

            // A Tag that names no element gives null and returns; a Tag naming a non-Arc element
            // throws InvalidCastException.
            Arc arc = (Arc)this.FindName(img.Tag.ToString());
            if (arc == default(Arc))
            {
                return;
            }

            e.Handled = true;

            HandleEraserMenuClicked(arc);
        }

        /// <summary>
        /// Saves the current ellipse, pencil arc, line/curve and highlight state into mPencilInfo,
        /// then resets all of it to normal so the pencil tools look unselected while an eraser
        /// option is active; the next pencil or line/curve click restores part of this snapshot
        /// through SetPencilInfo.
        /// </summary>
        private void HandleEraserMenuClicked(Arc arc)
        {
            //设置样式
            EraserMenuArcClear.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");
            EraserMenuHighligheArcClear.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");
            EraserMenuArcEraser.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");
            EraserMenuHighligheArcEraser.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");
            //记录当前的铅笔按钮状态

            mPencilInfo = new PencilInfo
            {
                PencilMenuEllipse3Style = PencilMenuEllipse3.Style,
                PencilMenuEllipse6Style = PencilMenuEllipse6.Style,
                PencilMenuEllipse10Style = PencilMenuEllipse10.Style,
                PencilMenuArc1Style = PencilMenuArc1.Style,
                PencilMenuArc2Style = PencilMenuArc2.Style,
                PencilMenuArc3Style = PencilMenuArc3.Style,
                PencilMenuArc4Style = PencilMenuArc4.Style,
                CurveImageSource = imageCurve.Source as BitmapImage,
                LineImageSource = imageline.Source as BitmapImage,
                HighlightMenuArc1Style = HighlightMenuArc1.Style,
                HighlightMenuArc2Style = HighlightMenuArc2.Style,
                HighlightMenuArc3Style = HighlightMenuArc3.Style,
                HighlightMenuArc4Style = HighlightMenuArc4.Style,
            };

            // Each eraser click replaces the snapshot, so a second eraser click in a row saves the
            // already-reset normal styles in place of the earlier selection.
            PencilMenuEllipse3.Style = (Style)FindResource("PencilEllipseNormal");
            PencilMenuEllipse6.Style = (Style)FindResource("PencilEllipseNormal");
            PencilMenuEllipse10.Style = (Style)FindResource("PencilEllipseNormal");
            PencilMenuArc1.Style = (Style)FindResource("PencialArcNormal");
            PencilMenuArc2.Style = (Style)FindResource("PencialArcNormal");
            PencilMenuArc3.Style = (Style)FindResource("PencialArcNormal");
            PencilMenuArc4.Style = (Style)FindResource("PencialArcNormal");
            //铅笔
            imageCurve.Source = new BitmapImage(new Uri(ConfigManager.ClasroomApplication_CurveNormal));
            imageline.Source = new BitmapImage(new Uri(ConfigManager.ClasroomApplication_LineNormal));

            HighlightMenuArc1.Style = (Style)FindResource("PencialArcNormal");
            HighlightMenuArc2.Style = (Style)FindResource("PencialArcNormal");
            HighlightMenuArc3.Style = (Style)FindResource("PencialArcNormal");
            HighlightMenuArc4.Style = (Style)FindResource("PencialArcNormal");

            // The null check comes after the resets, so a null arc still has the pencil state
            // saved and cleared.
            if (arc == default(Arc))
            {
                return;
            }

            if (EraserMenuClicked != null)
            {
                string strType = (string)arc.Tag;
                // The Tag is parsed before queueing, so an unparsable Tag throws inside the mouse
                // handler rather than later on the Dispatcher.
                MainMenusTypes eraserType = (MainMenusTypes)Enum.Parse(typeof(MainMenusTypes), strType);

                // BeginInvoke queues the call, so subscribers run after this handler returns, by
                // which time the arc's selected fill below has already been set.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    EraserMenuClicked(eraserType);
                }));

            }

            //设置该线条选中状态
            arc.Fill = (LinearGradientBrush)FindResource("ArcNorSelected");

        }

        private void PushpinMenuArc_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Arc arc = sender as Arc;
            if (arc == default(Arc))
            {
                return;
            }
            // Handled is set so the click does not also reach ancestor handlers.
            e.Handled = true;


            HandelPushpinMenuClicked(arc);

        }

        /// <summary>
        /// Both pushpin fills are cleared before the sender is checked, so a click from a panel
        /// with no usable Tag still leaves neither option highlighted.
        /// </summary>
        private void PushpinMenuStackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {

            //设置样式
            PushpinMenuArcList.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");
            PushpinMenuArcInput.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");

            StackPanel stackPanel = sender as StackPanel;
            if (stackPanel == default(StackPanel) || stackPanel.Tag == null)
            {
                return;
            }

            // The panel's Tag names the pushpin arc it belongs to, as in EraserImage_MouseDown; a
            // non-Arc element there makes the cast throw.
            Arc arc = (Arc)this.FindName(stackPanel.Tag.ToString());
            if (arc == default(Arc))
            {
                return;
            }

            e.Handled = true;

            HandelPushpinMenuClicked(arc);

        }

        /// <summary>
        /// Clears both pushpin options, highlights the given arc and queues PushpinMenuClicked on
        /// the Dispatcher; unlike the eraser path, it takes no snapshot of other tool state.
        /// </summary>
        private void HandelPushpinMenuClicked(Arc arc)
        {
            PushpinMenuArcList.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");
            PushpinMenuArcInput.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");

            // A null arc leaves both options cleared and raises nothing.
            if (arc == default(Arc))
            {
                return;
            }

            //设置该线条选中状态
            arc.Fill = (LinearGradientBrush)FindResource("ArcNorSelected");

            if (PushpinMenuClicked != null)
            {
                string strType = (string)arc.Tag;
                MainMenusTypes pushpinType = (MainMenusTypes)Enum.Parse(typeof(MainMenusTypes), strType);

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    PushpinMenuClicked(pushpinType);
                }));

            }
        }

        #endregion

        #region 主菜单事件

        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {

        }

        private void Image_MouseDown(object sender, MouseEventArgs e)
        {
            Image image = sender as Image;
            // The image's Tag holds a main arc name, so the icon behind an arc acts as that arc.
            if (image == default(Image) || image.Tag == null)
            {
                return;
            }
            
            string strArcName = image.Tag.ToString();
            // The Tag value Operator also shows gridArc before selection goes on with that name
            // like any other.
            if (strArcName == "Operator")
            {
                //展开主菜单
                this.ShowOperator();
            }
            
            this.SelectArc(strArcName);

            // SelectArc has already stored the name even when no Arc has it, so in that case no
            // event is raised and the next selection finds nothing to deselect.
            Arc arc = (Arc)this.FindName(strArcName);
            if (arc == default(Arc))
            {
                return;
            }

            // ToString throws NullReferenceException for a null Tag; parsing ignores case, as in
            // Arc_MouseDown.
            string strType = arc.Tag.ToString();
            MainMenusTypes menuType = (MainMenusTypes)Enum.Parse(typeof(MainMenusTypes), strType, true);

            SwitchMainMenusEvents(menuType);
            
        }

        
        /// <summary>
        /// Maps a main menu type to its event. Capture, Bookmark and Spotlight are queued on the
        /// Dispatcher with no argument, while Pencil, PencilDefault and Pushpin first set a default
        /// submenu selection and then raise their event synchronously. Each case checks for
        /// subscribers first and, with none, changes no visuals; any other type does nothing.
        /// </summary>
        private void SwitchMainMenusEvents(MainMenusTypes menuType)
        {
            switch (menuType)
            {
                //截屏
                case MainMenusTypes.Capture:
                    if (CaptureMenuClicked != null)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            CaptureMenuClicked();
                        }));

                    }
                    break;
                //书签
                case MainMenusTypes.Bookmark:
                    if (BookMarkMenuClicked != null)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            BookMarkMenuClicked();
                        }));

                    }
                    break;

                //铅笔
                case MainMenusTypes.Pencil:
                    if (PencilMenuClicked != null)
                    {
                        //清除二级菜单中其它图标的状态
                        EraserMenuArcClear.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");
                        EraserMenuHighligheArcClear.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");
                        EraserMenuArcEraser.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");
                        EraserMenuHighligheArcEraser.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");

                        //改变铅笔的三个圆圈，直线，曲线的状态

                        PencilMenuEllipse3.Style = (Style)FindResource("PencilEllipseNormal");
                        // The defaults are ellipse 6 and pencil arc 3 picked with normal
                        // line/curve images, and subscribers receive PencilDefault.
                        PencilMenuEllipse6.Style = (Style)FindResource("PencilEllipsePicked");
                        PencilMenuEllipse10.Style = (Style)FindResource("PencilEllipseNormal");
                        PencilMenuArc1.Style = (Style)FindResource("PencialArcNormal");
                        PencilMenuArc2.Style = (Style)FindResource("PencialArcNormal");
                        PencilMenuArc3.Style = (Style)FindResource("PencialArcPicked");
                        PencilMenuArc4.Style = (Style)FindResource("PencialArcNormal");
                        //铅笔
                        imageCurve.Source = new BitmapImage(new Uri(ConfigManager.ClasroomApplication_CurveNormal));
                        imageline.Source = new BitmapImage(new Uri(ConfigManager.ClasroomApplication_LineNormal));


                        PencilMenuClicked(MainMenusTypes.PencilDefault);

                    }

                    break;
                // The PencilDefault case drives the highlight menu: it picks highlight arc 1,
                // clears the eraser fills and reports HighlightYellow to HighlightMenuClicked.
                case MainMenusTypes.PencilDefault:

                    if (HighlightMenuClicked != null)
                    {
                        //重置高亮三个按钮的状态
                        HighlightMenuArc1.Style = (Style)FindResource("PencialArcPicked");
                        HighlightMenuArc2.Style = (Style)FindResource("PencialArcNormal");
                        HighlightMenuArc3.Style = (Style)FindResource("PencialArcNormal");
                        HighlightMenuArc4.Style = (Style)FindResource("PencialArcNormal");
                        //清除二级菜单中其它图标的状态
                        EraserMenuArcClear.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");
                        EraserMenuHighligheArcClear.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");
                        EraserMenuArcEraser.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");
                        EraserMenuHighligheArcEraser.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");

                        HighlightMenuClicked(MainMenusTypes.HighlightYellow);

                    }

                    break;

                //聚光灯
                case MainMenusTypes.Spotlight:
                    if (SpotlightMenuClicked != null)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            SpotlightMenuClicked();

                        }));

                    }
                    break;

                //图钉
                case MainMenusTypes.Pushpin:
                    if (PushpinMenuClicked != null)
                    {

                        //设置样式
                        PushpinMenuArcList.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");
                        PushpinMenuArcInput.Fill = (SolidColorBrush)FindResource("MainMenuNormalBKColor");

                        // The input option is cleared and then highlighted, leaving the list
                        // option normal, and PushpinInput is reported.
                        PushpinMenuArcInput.Fill = (LinearGradientBrush)FindResource("ArcNorSelected");
                        PushpinMenuClicked(MainMenusTypes.PushpinInput);

                    }
                    break;

                default:
                    break;
            }

        }
        #endregion
        #endregion

        #region 显示及操作菜单事件

        /// <summary>
        /// 展开主菜单: shows the ring of main arcs.
        /// </summary>
        public void ShowOperator()
        {
            gridArc.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 显示主菜单的点击鼠标事件
        /// </summary>
        private void ShowOperatorMouseClickAction()
        {
            // Thread.Sleep blocks the calling thread for 500 ms before the click counter is reset
            // to 0; on the UI thread the control does not respond during that time.
            Thread.Sleep(500);

            mMouseClickCount = 0;
        }

        #endregion

        #region 显示隐藏菜单事件

        private void TextBookOperator_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        #endregion

    }


}
