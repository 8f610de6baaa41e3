/*
 * Shows a one-time tip popup the first time this view becomes visible for a user with no pop
 * record under "1004". Showing the tip installs a global mouse hook, opens the popup and stores
 * the record, so later checks find it. A mouse press anywhere, or a left click on the popup,
 * closes the tip, drops the visibility handler and disposes the hook. ClearData, used on account
 * switch, queues a reset of the two child courseware views onto the UI thread.
 */
using SELMELIO.Controls;
using SELMELIO.Cef.Utils;
using SELMELIO.Reader;
using lantevan.Brivenex.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SELMELIO.Logs;

namespace lantevan.Brivenex.Views.Standard
{
    using Xilium.CefGlue;
    using SELMELIO.Enums;
    using System.ComponentModel.Composition;
    using SELMELIO.Controls.UserControls;
    using SELMELIO.Utilities;
    using SELMELIO.SelvaRa.Paramter;
    using SELMELIO.Cef;
    using SELMELIO.Data;
    using Gma.System.MouseKeyHook;

    /// <summary>
    /// 备课视图
    /// </summary>
    public partial class PrepareLessonsView : UserControl
    {
        #region 字段/属性

        /// <summary>
        /// Stores, per user, which tips have already been shown.
        /// </summary>
        PopInfoDataAccess mPopInfoDA = new PopInfoDataAccess();

        /// <summary>
        /// Assigned only when the tip is shown; it stays null when the record already exists.
        /// </summary>
        private IKeyboardMouseEvents _globeHook;

        #endregion

        #region 方法

        #region 构造方法

        /// <summary>
        /// 初始化一个<see cref="PrepareLessonsView"/>类型的新实例
        /// </summary>
        public PrepareLessonsView()
        {
            this.InitializeComponent();
            this.IsVisibleChanged += this.PrepareLessonsView_IsVisibleChanged;
        }

        #endregion

        #region 非公共 - 方法

        /// <summary>
        /// 隐藏提示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrepareLessonsView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The global hook reports presses anywhere in the system, so a click outside the
            // application window also closes the tip.
            this.CloseToolTip();
        }

        private void ToolTipPopup_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.CloseToolTip();
        }

        /// <summary>
        /// 关闭提示
        /// </summary>
        private void CloseToolTip()
        {
            try
            {
                // Returns early if the popup is already closed, so the teardown runs at most once
                // per opening even when both handlers fire.
                if (!this.ToolTipPopup.IsOpen) return;
                this.ToolTipPopup.IsOpen = false;
                //释放资源
                this.IsVisibleChanged -= this.PrepareLessonsView_IsVisibleChanged;
                if (_globeHook == null) return;
                _globeHook.MouseDown -= PrepareLessonsView_MouseDown;
                _globeHook.Dispose();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 可见改变
        /// </summary>
        private void PrepareLessonsView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Becoming hidden does nothing; the check runs only when the view turns visible.
                if (!(bool)e.NewValue) return;
                // An existing record means the tip was shown before. The handler then unsubscribes
                // itself, so later showings skip this database lookup.
                var info = mPopInfoDA.GetPopInfo("1004", CommonParamter.Instance.LoginUserId);
                if (info != null)
                {
                    //释放资源
                    this.IsVisibleChanged -= this.PrepareLessonsView_IsVisibleChanged;
                    if (_globeHook == null) return;
                    _globeHook.MouseDown -= PrepareLessonsView_MouseDown;
                    _globeHook.Dispose();
                    return;
                }
                // The hook is wired before the popup opens, so the first press after it appears
                // can close it.
                _globeHook = Hook.GlobalEvents();
                _globeHook.MouseDown += PrepareLessonsView_MouseDown;
                this.ToolTipPopup.IsOpen = true;
                // Saving the record right away, before any close, makes the check above find it on
                // the next visibility change or in a later session.
                mPopInfoDA.InsertPopInfo(new SELMELIO.Models.PopInfoModel()
                {
                    TypeFlg = "1004",
                    UserId = CommonParamter.Instance.LoginUserId,
                    Comment = "课件名师课件提示"
                });
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// 切换账号清空数据
        /// </summary>
        public void ClearData()
        {
            // BeginInvoke only queues the work on the UI thread, so ClearData returns before
            // anything is cleared and can be called from any thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // `?.` skips a child view that has no view model yet, but that child's chapter
                    // control is still cleared.
                    var viewModel = myCourseWares.DataContext as MyCourseWaresViewModel;
                    viewModel?.ClearData();
                    myCourseWares.ucChapter.ClearChapter();

                    var viewModel1 = teacherSharedCourseWare.DataContext as AllSharedCourseWareViewModel;
                    viewModel1?.ClearData();
                    teacherSharedCourseWare.ucChapter.ClearChapter();
                }
                catch (Exception e)
                {
                    // A failure is logged and swallowed, so the account switch carries on.
                    LogHelper.Instance.Error($"退出登录时清空课件相关数据失败：[{e}]。");
                }
            }));
        }
        #endregion

        #endregion

    }
}
