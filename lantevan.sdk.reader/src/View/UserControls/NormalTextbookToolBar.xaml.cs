/*
 * Code-behind for a reader toolbar: it binds its XAML to ToolsViewModel and turns most button
 * clicks into calls on callback delegates such as OnClickExit or OnClickZoomIn, each skipped when
 * nothing is attached. A few clicks are handled here instead, opening popups for more tools, clip
 * durations and resource-switch mode. Callers push display state back in through the override
 * methods, which set icon text, button enablement and ToolsViewModel flags. Clicking the logo
 * toggles a width animation on sp_tool; the collapse path records the width that the expand path
 * later animates back to.
 */
using SELMELIO.Models;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.Paramter;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.reader.Lesson.Prepare.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;


namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// 自然：阅读器工具栏
    /// </summary>
    public partial class NormalTextbookToolBar : TextbookBaseToolBar
    {
        #region 变量初始化

        //工具条是否收缩
        private bool isCollapsed;
        //保存ToolBar伸展时的动画效果
        private Storyboard storyboard;
        //保存ToolBar收缩时的原始宽度
        private double OriWidth;
        //保存ToolBar收缩时的动画效果
        private Storyboard storyboard2;
       

        #endregion

        public NormalTextbookToolBar()
        {
            // Must run first: it creates the named elements such as btn_Minimize that
            // InitControllerState touches, and the bindings that the DataContext below feeds.
            InitializeComponent();
            // Every XAML binding on this control resolves against ToolsViewModel, so flags like
            // ResSwitch and HotZoneSwitch set later update the UI through it.
            this.DataContext = ToolsViewModel;
            InitControllerState();
        }

        #region 页面初始化设置

        /// <summary>
        /// 初始化控件显示状态
        /// </summary>
        private void InitControllerState()
        {

            // Only one of the two buttons is made visible; the other keeps whatever visibility the
            // XAML gives it, and nothing here hides either button again.
            if (CommonParamter.Instance.IsSdk)
            {        
                btn_Minimize.Visibility = Visibility.Visible;
            }  
            else
            {
                btn_download.Visibility = Visibility.Visible;
            }
            
        }
        #endregion

        #region 按钮点击事件
        /// <summary>
        /// 点击退出按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            OnClickExit?.Invoke();
        }

        /// <summary>
        /// 点击放大按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            OnClickZoomIn?.Invoke();
        }

        /// <summary>
        /// 点击缩小按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            // The zoom-out button raises OnClickRestore, not a separate zoom-out callback, so
            // whatever handles restore also handles this button.
            OnClickRestore?.Invoke();
        }

        /// <summary>
        /// 切换页面布局模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgBtnDoublePage_Click(object sender, RoutedEventArgs e)
        {
            OnClickChangePageLayout?.Invoke();
        }

        /// <summary>
        /// 点击笔记列表按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_notelist_Click(object sender, RoutedEventArgs e)
        {
            OnClickNoteList?.Invoke();
        }

        
        /// <summary>
        /// 点击班级课堂
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_show_Click(object sender, RoutedEventArgs e)
        {
            OnClickClass?.Invoke();
        }

        /// <summary>
        /// 切换左侧工具栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_sideMenu_Click(object sender, RoutedEventArgs e)
        {
            // Always passes true, so this button only ever asks the listener to show the side
            // menu, never to hide it.
            OnClickSideMenu?.Invoke(true);
        }

        /// <summary>
        /// 更多工具
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_moreTool_Click(object sender, RoutedEventArgs e)
        {
            // The listener is notified before GetToolsModelData runs and the popup opens.
            OnMoreTools?.Invoke(true);
            GetToolsModelData();
            moreToolsPop.IsOpen = true;
        }

        /// <summary>
        /// 切换热区显示模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHotSwitch_Click(object sender, RoutedEventArgs e)
        {
            OnClickShowOrHideHotZone?.Invoke();
        }

        /// <summary>
        /// 切换资源显示模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnResSwitch_Click(object sender, RoutedEventArgs e)
        {
            OnClickShowOrHideAnnots?.Invoke();
        }

        /// <summary>
        /// 显示章节目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_chapter_Click(object sender, RoutedEventArgs e)
        {
            // Sender and event args are passed through, so the listener sees the chapter button
            // itself as the source.
            OnClickShowChapterList?.Invoke(sender, e);
        }
        private void btn_chapter_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
        }
        #endregion

        #region 设置页面显示状态
        public override void SetPageLayoutBtnText(bool doubleSheet)
        {
            // The caption names the mode the button switches to, not the current one: in
            // double-sheet layout it reads 单页, in single-sheet layout it reads 双页.
            if (doubleSheet)
            {
                txtPageModeIcon.Text = "\ue67c";
                txtPageModeCaption.Text = "单页";
            }
            else
            {
                txtPageModeIcon.Text = "\ue60d";
                txtPageModeCaption.Text = "双页";
            }
        }

        public override void SetResSwitchBtnText(bool resSwitch)
        {
            ToolsViewModel.ResSwitch = resSwitch;
            if (resSwitch)
            {
                // The hot-zone toggle is usable only while resources are shown; hiding resources
                // disables it without changing the stored hot-zone flag.
                btnHotSwitch.IsEnabled = true;
            }
            else
            {
                btnHotSwitch.IsEnabled = false;
            }
            // The hot-zone state is reloaded from the shared CommonParamter setting rather than
            // from resSwitch, so this call never changes whether hot zones are on.
            ToolsViewModel.HotZoneSwitch = CommonParamter.Instance.HotZoneSwitch;
            SetHotZoneBtnColor(ToolsViewModel.HotZoneSwitch);
        }

        public override void SetHotZoneBtnColor(bool hotZoneFlg)
        {
            ToolsViewModel.HotZoneSwitch = hotZoneFlg;
        }
        #endregion
        #region 按钮动画设置
        /// <summary>
        /// 收缩或展开工具条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgLogo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // isCollapsed starts false, so the first click collapses. It is flipped after the
            // animation starts, and each later click alternates between collapsing and expanding.
            if (!isCollapsed)
            {
                
                this.HideStoryStart();
            }
            else
            {
                
                this.ShowStoryStart();
            }
            isCollapsed = !isCollapsed;
        }

        /// <summary>
        /// 展开工具条
        /// </summary>
        internal void ShowStoryStart()
        {
            // Dispatcher.Invoke runs the block synchronously on the UI thread, so this internal
            // method can also be called from other threads.
            this.Dispatcher.Invoke(() =>
            {
                if (storyboard == null)
                {
                    // The storyboard is built once and reused, so the target width is fixed at the
                    // OriWidth value when the storyboard was first built. If this runs before any
                    // collapse, OriWidth is still 0 and the animation goes from 0 to 0.
                    DoubleAnimation animation = new DoubleAnimation(0, OriWidth, new Duration(TimeSpan.FromMilliseconds(800)));
                    Storyboard.SetTarget(animation, sp_tool);
                    Storyboard.SetTargetProperty(animation, new PropertyPath("Width"));
                    storyboard = new Storyboard();
                    storyboard.Children.Add(animation);
                    storyboard.Begin();
                }
                else
                {
                    storyboard.Begin();
                }
            });
        }

        /// <summary>
        /// 收缩工具条
        /// </summary>
        internal void HideStoryStart()
        {
            this.Dispatcher.Invoke(() =>
            {
                if (storyboard2 == null)
                {
                    // ActualWidth is recorded only on the first collapse, because later calls
                    // reuse storyboard2. For example, a 600-pixel toolbar animates 600 to 0 here
                    // and 0 to 600 on expand, even if its content later grows.
                    OriWidth = sp_tool.ActualWidth;
                    // A DoubleAnimation holds its end value by default, so Width stays at 0 after
                    // the 800 ms run until the expand storyboard overrides it.
                    DoubleAnimation animation = new DoubleAnimation(OriWidth, 0, new Duration(TimeSpan.FromMilliseconds(800)));
                    Storyboard.SetTarget(animation, sp_tool);
                    Storyboard.SetTargetProperty(animation, new PropertyPath("Width"));
                    storyboard2 = new Storyboard();
                    storyboard2.Children.Add(animation);
                    storyboard2.Begin();
                }
                else
                {
                    storyboard2.Begin();
                }
            });
        }
        #endregion
        /// <summary>
        /// 拓展工具面板的单选按钮的处理事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var rdo = sender as RadioButton;
            // The click is ignored unless it comes from a RadioButton whose DataContext is a
            // MetaModel, the item type the extended tools list is bound to.
            if (rdo == null || rdo.DataContext == null || !(rdo.DataContext is MetaModel))
            {
                return;
            }
            //关闭其他所有的窗口
            CloseAllTool();
            // Other tools are closed and the popup is shut before the chosen tool opens, so only
            // the selected tool remains open.
            moreToolsPop.IsOpen = false;
            var model = rdo.DataContext as MetaModel;
            OpenTool(model);
        }
        private void btn_download_Click(object sender, RoutedEventArgs e)
        {
            OnClickDownloadZip?.Invoke();
        }
        private void moreToolsPop_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Shifts the popup left by a quarter of the list width. For example, a 400-pixel list
            // gives an offset of -100.
            moreToolsPop.HorizontalOffset = -toolsList.ActualWidth / 4;
        }

        /// <summary>
        /// 点击最小化按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMin_Click(object sender, RoutedEventArgs e)
        { 
            OnClickMin?.Invoke(sender, e);
        }

        private void btn_AuditList_Click(object sender, RoutedEventArgs e)
        {
            OnClickAuditList?.Invoke();
        }

        private void btn_FullScreen_Click(object sender, RoutedEventArgs e)
        {
            OnClickFullScreen?.Invoke();
        }

        /// <summary>
        /// 自定义资源模式切换按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnResHotSwitch_Click(object sender, RoutedEventArgs e)
        {
            resourceSwitchModePop.IsOpen = true;
        }
        private void btn_EmbedRes_Click(object sender, RoutedEventArgs e)
        {
            OnClickEmbedPop?.Invoke();
        }
        internal void ShowEmbedResPop(ChaptersInfo ChapterInfo)
        {
            // The chapter is set before IsShow changes, so the embedded-resource view already has
            // the current chapter when it opens.
            ToolsViewModel.EmbedResMainViewModel.QueryParam.Chapter = ChapterInfo;
            // Each call toggles visibility: a shown panel is hidden, a hidden one is shown.
            if (ToolsViewModel.EmbedResMainViewModel.IsShow)
            {
                ToolsViewModel.EmbedResMainViewModel.IsShow = false;
            }
            else
            {
                ToolsViewModel.EmbedResMainViewModel.IsShow = true;
            }
        }

        /// <summary>
        /// 截屏按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Clips_Click(object sender, RoutedEventArgs e)
        {
            clipsPop.IsOpen = true;
        }

        /// <summary>
        /// 工具栏弹出窗的截屏时间快速选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Clips_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                var button = sender as Button;
                if (button == null || button.Tag == null)
                {
                    return;
                }
                // The button Tag holds the clip duration in milliseconds. For example, Tag "3000"
                // parses to 3000, which is passed to OnClickClips before the popup closes.
                var milisecond = -1;
                // int.TryParse sets milisecond to 0 when the Tag is not an integer, so the -1
                // check below returns early only when the Tag is literally "-1".
                int.TryParse(button.Tag.ToString(), out milisecond);
                if(milisecond == -1)
                {
                    return;
                }
                OnClickClips?.Invoke(milisecond);
                clipsPop.IsOpen = false;
            }
        }

        /// <summary>
        /// 点击添加自定义用户资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_AddUserRes_Click(object sender, RoutedEventArgs e)
        {
            // Sender and event args are forwarded unchanged, so the listener can locate the
            // clicked button.
            OnClickAddUserRes?.Invoke(sender, e);
        }

        private void btn_Minimize_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 点击文本批注按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_comment_Click(object sender, RoutedEventArgs e)
        {
            OnPdfCommentClick?.Invoke();
        }
    }
}
