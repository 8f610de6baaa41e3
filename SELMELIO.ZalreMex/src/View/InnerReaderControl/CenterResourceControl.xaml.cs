/*
 * Lists central and shared teaching resources inside a WPF user control whose DataContext is a
 * SharedResourceViewModel that does the querying and holds filter, sort and paging state. On
 * Loaded it wires the pager and search box, builds two rows of filter radio buttons bound to
 * ZyTypeModel items stored in the view model's lists, and runs a first search. Filter, sort,
 * textbook and back actions go through SearchData, which resets paging before querying; the view
 * model reports page counts back through SetPageCnt. Page changes query without that reset. Row
 * buttons open report, scoring and preview, or start a background download with a fly-in
 * animation.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Web;
using SELMELIO.Utilities;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.DataAccess;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Logs;
using SELMELIO.Threading;
using SELMELIO.Windows;
using System.Windows.Markup;
using System.Windows.Baml2006;
using SELMELIO.Data;
using SELMELIO.ZaldeNix;
using SELMELIO.Models;
using SELMELIO.ZalreMex.View.UserControls;
using System.IO;
using System.CodeDom;
using System.CodeDom.Compiler;
using SELMELIO.ZalreMex.Enums;


#endregion

namespace SELMELIO.ZalreMex.View.InnerReaderControl
{
    public partial class CenterResourceControl : UserControl
    {
        #region 构造、Loaded、InitData

        /// <summary>
        /// User details for the report form, loaded from mUserID on the first report click and then
        /// kept for later reports.
        /// </summary>
        SELMELIO.Models.UserModel mUserModel = null;
        /// <summary>
        /// Set by InitData and sent as the reporter and scorer id; it stays null until InitData
        /// runs.
        /// </summary>
        string mUserID;

        /// <summary>
        /// Used only inside the download work item to fetch the resource record before downloading.
        /// </summary>
        SELMELIO.ZalreMex.ViewModel.ResDataObjectProvider mDataObjectProvider = new ResDataObjectProvider();
        /// <summary>
        /// The open chapter dialog, or null; mSelectChapterWin_Closed resets it so the next click
        /// opens a fresh dialog.
        /// </summary>
        TextBookSelectChapter mSelectChapterWin = null;
        /// <summary>
        /// Found on Loaded by walking up the visual tree; it is null when the control is not inside
        /// an InnerReaderWindow, and dialogs then fall back to the main window.
        /// </summary>
        InnerReaderWindow ownerWin = null;
        /// <summary>
        /// Target of the download fly-in animation and fallback dialog owner.
        /// </summary>
        MainWindow mMainWindow = null;
        /// <summary>
        /// Created in the constructor and used for every query, filter list and sort flag in this
        /// control.
        /// </summary>
        SharedResourceViewModel mSharedResourceVM = null;
        /// <summary>
        /// 构造函数
        /// </summary>
        public CenterResourceControl()
        {
            // The "as" cast yields null when the application's main window is another type;
            // btnDownload_Click then skips the animation but still downloads.
            mMainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            //初始化界面
            this.InitializeComponent();
            //初始化ViewModel
            mSharedResourceVM = new SharedResourceViewModel();
            // Set after InitializeComponent, so the XAML bindings resolve against this view model
            // once it is assigned.
            this.DataContext = mSharedResourceVM;
        }

        /// <summary>
        /// Loaded事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Failures are logged and swallowed, so a step that throws leaves the later steps,
            // including the first search, undone.
            try
            {
                //设置总页数回调函数
                mSharedResourceVM.SetPageCntCallback = SetPageCnt;
                // The pager calls back on page changes; see PageIndexChanngedCallBack for why that
                // path skips the paging reset.
                pageControl.PageIndexChanngedCallBack = PageIndexChanngedCallBack;

                // Enter in the keyword box and the search button both end in SearchData.
                searchTextBox.txtKeyWord.KeyUp += UIElement_OnKeyUp;
                searchTextBox.btnSearch.Click += BtnSearch_OnClick;

                // The search starts at Parent, not at this control, and the result is cast again
                // with "as", so a missing window gives null rather than an exception.
                ownerWin = VisualHelper.VisualUpwardSearch<InnerReaderWindow>(this.Parent) as InnerReaderWindow;
                #region 加载中央资源筛选条件

                //加载资源形式
                InitZynrlxData();

                //加载资源格式
                InitZygsData();

                #endregion


                #region 选中中央资源
                // Called with a null event argument, which the handler never reads; both filter
                // rows are built first, so the view model's filter lists are filled when this
                // first search runs.
                rdShareRes_Click(this,null);
                #endregion
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("中央资源Loaded异常：" + ex.ToString());
            }
        }

        /// <summary>
        /// 初始化数据（供外部调用）
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="textBookId">教材Id</param>
        /// <param name="lstchapterId">目录Id列表</param>
        public void InitData(string userId, string textBookId, List<string> lstchapterId, string diplayConnntent)
        {
            // Exceptions are logged, so a failed call leaves earlier fields, such as mUserID,
            // already changed.
            try
            {
                mUserID = userId;

                string strChapterId = string.Empty;
                // Only the first chapter id goes into the button Tag, while the full list goes to
                // the view model; for ["c1","c2"] and book "b1" the Tag becomes ("b1","c1").
                if (lstchapterId != null && lstchapterId.Count > 0)
                {
                    strChapterId = lstchapterId[0];
                }
                Tuple<string, string> curSelectBookInfo = Tuple.Create(textBookId, strChapterId);
                // BtnSelectBookChapter_Click reads this tuple to preselect the textbook and
                // chapter in the dialog.
                BtnSelectBookChapter.Tag = curSelectBookInfo;
                // An empty or null display text keeps the button's current caption.
                if (!string.IsNullOrEmpty(diplayConnntent))
                {
                    BtnSelectBookChapter.Content = diplayConnntent;
                }
                mSharedResourceVM.TextBookId = textBookId;
                mSharedResourceVM.UserId = userId;
                mSharedResourceVM.LstChapterId = lstchapterId;
                // The view model is reinitialised after its textbook, user and chapter list are
                // set, and SearchData then queries from the first page.
                mSharedResourceVM.InitData();

                SearchData();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("中央资源InitData异常：" + ex.ToString());
            }
        }
        #endregion
        /// <summary>
        /// 搜索按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_OnClick(object sender, RoutedEventArgs e)
        {
            SearchData();
        }

        /// <summary>
        /// 回车借事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnKeyUp(object sender, KeyEventArgs e)
        {
            // Acts only on Enter; the check runs on key release.
            if (e.Key != Key.Enter)
                return;
            // Passes null sender and args, which BtnSearch_OnClick does not read.
            BtnSearch_OnClick(null, null);
        }

        /// <summary>
        /// 返回全部资源列表

        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Resets the view model's state through InitData before searching again, unlike
            // SelectChapterInfo, which only swaps the textbook and chapters.
            mSharedResourceVM.InitData();
            SearchData();
        }

        /// <summary>
        /// 页码选择变化时的回调函数
        /// </summary>
        /// <param name="pageNum"></param>
        private void PageIndexChanngedCallBack(int pageNum)
        {
            // Queries the chosen page directly instead of calling SearchData, whose reset of
            // TotalPages and CurrentPage to 0 would undo the page change.
            mSharedResourceVM.CurrentPage = pageNum;
            mSharedResourceVM.SearchResListData();
        }

        /// <summary>
        /// 点击中央资源单选按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdCloudRes_Click(object sender, RoutedEventArgs e)
        {
            // This handler and rdShareRes_Click run the same two calls; which resource type
            // results is decided inside SetResTypeState from the view model's own state.
            mSharedResourceVM.SetResTypeState();
            SearchData();
        }

        /// <summary>
        /// 点击共享资源单选按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdShareRes_Click(object sender, RoutedEventArgs e)
        {
            // Also run on Loaded with a null event argument to make the first search.
            mSharedResourceVM.SetResTypeState();
            SearchData();
        }


        /// <summary>
        /// 点击学校资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioBtnSchool_Click(object sender, RoutedEventArgs e)
        {
            // Both scope radio buttons only rerun the search; the chosen scope is read by the view
            // model.
            SearchData();
        }

        /// <summary>
        /// 点击用户资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioBtnUser_Click(object sender, RoutedEventArgs e)
        {
            SearchData();
        }

        /// <summary>
        /// 点击资源类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbtnType_Click(object sender, RoutedEventArgs e)
        {
            // Attached to every filter radio button built in InitZynrlxData and InitZygsData.
            SearchData();
        }
        #region 排序相关
        /// <summary>
        /// 点击标题列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridSortTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // Cycles the title sort: with ascending on, it turns descending on; otherwise it turns
            // ascending on. This handler never clears the other flag of the same column, so which
            // one wins when both are true is left to the view model.
            if (mSharedResourceVM.TitleSortAsc == true)
            {
                mSharedResourceVM.TitleSortDesc = true;
            }
            else if (mSharedResourceVM.TitleSortDesc == true)
            {
                mSharedResourceVM.TitleSortAsc = true;
            }
            else
            {
                mSharedResourceVM.TitleSortAsc = true;
            }
            // Clears every other column's flags, so only the title decides the order; SearchData
            // then restarts at the first page.
            mSharedResourceVM.ApplicationTypeSortAsc = false;
            mSharedResourceVM.ApplicationTypeSortDesc = false;
            mSharedResourceVM.FormatSortAsc = false;
            mSharedResourceVM.FormatSortDesc = false;
            mSharedResourceVM.ResSizeSortAsc = false;
            mSharedResourceVM.ResSizeSortDesc = false;
            mSharedResourceVM.TimeSortAsc = false;
            mSharedResourceVM.TimeSortDesc = false;
            mSharedResourceVM.ScoreSortAsc = false;
            mSharedResourceVM.ScoreSortDesc = false;
            SearchData();
            // Marks the click handled so it does not bubble on to the parent elements.
            e.Handled = true;
        }

        /// <summary>
        /// 点击类型列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridSortApplicationType_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same cycle as the title column, applied to the application type flags.
            if (mSharedResourceVM.ApplicationTypeSortAsc == true)
            {
                mSharedResourceVM.ApplicationTypeSortDesc = true;
            }
            else if (mSharedResourceVM.ApplicationTypeSortDesc == true)
            {
                mSharedResourceVM.ApplicationTypeSortAsc = true;
            }
            else
            {
                mSharedResourceVM.ApplicationTypeSortAsc = true;
            }
            // Leaves only the application type column active before the search.
            mSharedResourceVM.TitleSortAsc = false;
            mSharedResourceVM.TitleSortDesc = false;
            mSharedResourceVM.ResSizeSortAsc = false;
            mSharedResourceVM.ResSizeSortDesc = false;
            mSharedResourceVM.FormatSortAsc = false;
            mSharedResourceVM.FormatSortDesc = false;
            mSharedResourceVM.TimeSortAsc = false;
            mSharedResourceVM.TimeSortDesc = false;
            mSharedResourceVM.ScoreSortAsc = false;
            mSharedResourceVM.ScoreSortDesc = false;
            SearchData();
            e.Handled = true;
        }

        /// <summary>
        /// 点击格式列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridSortFormat_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same cycle for the format flags.
            if (mSharedResourceVM.FormatSortAsc == true)
            {
                mSharedResourceVM.FormatSortDesc = true;
            }
            else if (mSharedResourceVM.FormatSortDesc == true)
            {
                mSharedResourceVM.FormatSortAsc = true;
            }
            else
            {
                mSharedResourceVM.FormatSortAsc = true;
            }
            // Leaves only the format column active before the search.
            mSharedResourceVM.TitleSortAsc = false;
            mSharedResourceVM.TitleSortDesc = false;
            mSharedResourceVM.ApplicationTypeSortAsc = false;
            mSharedResourceVM.ApplicationTypeSortDesc = false;
            mSharedResourceVM.ResSizeSortAsc = false;
            mSharedResourceVM.ResSizeSortDesc = false;
            mSharedResourceVM.TimeSortAsc = false;
            mSharedResourceVM.TimeSortDesc = false;
            mSharedResourceVM.ScoreSortAsc = false;
            mSharedResourceVM.ScoreSortDesc = false;
            SearchData();
            e.Handled = true;
        }

        /// <summary>
        /// 点击资源大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridSortResSize_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same cycle for the resource size flags.
            if (mSharedResourceVM.ResSizeSortAsc == true)
            {
                mSharedResourceVM.ResSizeSortDesc = true;
            }
            else if (mSharedResourceVM.ResSizeSortDesc == true)
            {
                mSharedResourceVM.ResSizeSortAsc = true;
            }
            else
            {
                mSharedResourceVM.ResSizeSortAsc = true;
            }
            // Leaves only the size column active before the search.
            mSharedResourceVM.TitleSortAsc = false;
            mSharedResourceVM.TitleSortDesc = false;
            mSharedResourceVM.ApplicationTypeSortAsc = false;
            mSharedResourceVM.ApplicationTypeSortDesc = false;
            mSharedResourceVM.FormatSortAsc = false;
            mSharedResourceVM.FormatSortDesc = false;
            mSharedResourceVM.TimeSortAsc = false;
            mSharedResourceVM.TimeSortDesc = false;
            mSharedResourceVM.ScoreSortAsc = false;
            mSharedResourceVM.ScoreSortDesc = false;
            SearchData();
            e.Handled = true;
        }

        /// <summary>
        /// 点击创建时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridSortTime_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same cycle for the creation time flags.
            if (mSharedResourceVM.TimeSortAsc == true)
            {
                mSharedResourceVM.TimeSortDesc = true;
            }
            else if (mSharedResourceVM.TimeSortDesc == true)
            {
                mSharedResourceVM.TimeSortAsc = true;
            }
            else
            {
                mSharedResourceVM.TimeSortAsc = true;
            }
            // Leaves only the time column active before the search.
            mSharedResourceVM.TitleSortAsc = false;
            mSharedResourceVM.TitleSortDesc = false;
            mSharedResourceVM.ApplicationTypeSortAsc = false;
            mSharedResourceVM.ApplicationTypeSortDesc = false;
            mSharedResourceVM.FormatSortAsc = false;
            mSharedResourceVM.FormatSortDesc = false;
            mSharedResourceVM.ResSizeSortAsc = false;
            mSharedResourceVM.ResSizeSortDesc = false;
            mSharedResourceVM.ScoreSortAsc = false;
            mSharedResourceVM.ScoreSortDesc = false;
            SearchData();
            e.Handled = true;
        }


        /// <summary>
        /// 点击评分
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridSortScore_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            VisualHelper.VisualUpwardSearch<UserControl>(this.Parent);
            // Same cycle for the score flags.
            if (mSharedResourceVM.ScoreSortAsc == true)
            {
                mSharedResourceVM.ScoreSortDesc = true;
            }
            else if (mSharedResourceVM.ScoreSortDesc == true)
            {
                mSharedResourceVM.ScoreSortAsc = true;
            }
            else
            {
                mSharedResourceVM.ScoreSortAsc = true;
            }
            // Leaves only the score column active before the search.
            mSharedResourceVM.TitleSortAsc = false;
            mSharedResourceVM.TitleSortDesc = false;
            mSharedResourceVM.ApplicationTypeSortAsc = false;
            mSharedResourceVM.ApplicationTypeSortDesc = false;
            mSharedResourceVM.FormatSortAsc = false;
            mSharedResourceVM.FormatSortDesc = false;
            mSharedResourceVM.ResSizeSortAsc = false;
            mSharedResourceVM.ResSizeSortDesc = false;
            mSharedResourceVM.TimeSortAsc = false;
            mSharedResourceVM.TimeSortDesc = false;
            SearchData();
            e.Handled = true;
        }
        #endregion


        /// <summary>
        /// 我要举报按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The row's DataContext is its SharedResDataModel; a sender that is not a Button
                // throws here, and the catch below logs it.
                SharedResDataModel model = ((Button)sender).DataContext as SharedResDataModel;
                if (model == null)
                    return;

                // Loaded once per control; a null result leaves the name and phone entries below
                // as null.
                if (mUserModel == null)
                {
                    mUserModel = new SELMELIO.Data.UserDataAccess().GetUserInfoByUserId(mUserID);
                }
                // The report panel is made visible before it is filled, so an exception in the
                // steps below leaves it visible.
                reportControl.Visibility = Visibility.Visible;
                IDictionary<string, string> dcTemp = new Dictionary<string, string>();

                // The dictionary carries the reporter id, class-resource marker, resource id,
                // resource type, reporter name and phone to reportControl.InitData.
                dcTemp["jbr_id"] = mUserID;

                dcTemp[ApplicationConsts.CLASS_RES_TYPE_COLUMN] = ApplicationConsts.CLASS_RES_TYPE;
                dcTemp[Constant.RJResourceResId] = model.ResId;
                string strRestype = ApplicationConsts.SHARED_RES_TYPE;

                // A ResFlg equal to the cloud resource flag reports the resource as a cloud
                // resource; any other value reports it as shared.
                if (model.ResFlg == SELMELIO.ZaldeNix.ApplicationConsts.RJ_CLOUD_RES_TYPE)
                {
                    strRestype = ApplicationConsts.CLOUD_RES_TYPE;
                }
                dcTemp["resource_type"] = strRestype;

                dcTemp["jbr_username"] = mUserModel?.Name;
                dcTemp["jbr_phone"] = mUserModel?.Phone;

                // The caption is the report prompt followed by the resource title.
                reportControl.InitData(dcTemp, string.Format(string.Format("我要举报:{0} ", model.ResTitle)));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("我要举报发生异常：" + ex.ToString());
            }
        }


        /// <summary>
        /// 下载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {         
            SELMELIO.ZalreMex.Model.SharedResDataModel model = ((Button)sender).DataContext as SharedResDataModel;
            // A row without ResImage neither animates nor downloads.
            if (model.ResImage == null)
                return;

            Button btn = sender as Button;
            // The animation needs the main window as its target, but the download below runs even
            // when this block is skipped.
            if (btn != null && mMainWindow != null)
            {
                //获取下载按钮的坐标
                Point fromPoint = btn.TranslatePoint(new Point(), this);
                // Both points are translated into this control's coordinates, so the path runs
                // from the clicked button to the main window's btnMyCentral button in one
                // coordinate space.
                Point toPoint = mMainWindow.ucTeacherTitle.btnMyCentral.TranslatePoint(new Point(), this);

                //开始飞入动画
                mSharedResourceVM.FlashResImage = model.ResImage;
                StartDownloadFlsh(fromPoint, toPoint);
            }

            //线程下载资源

            ThreadEx.Run(() =>
            {
                // Runs inside the work item given to ThreadEx.Run; it fetches the resource record
                // by id and flag and gives up quietly on a null result or null list.
                UserResourceJsonModel resourceJson = mDataObjectProvider.GetCenterResData(model.ResId, model.ResFlg, true);
                if (resourceJson == null || resourceJson.UserResourcesList == null)
                    return;

                // Downloads only when the record holds exactly one resource; zero or several
                // entries download nothing.
                if (resourceJson.UserResourcesList.Count == 1)
                {
                    UserResourcesManager.Instance.DownloadUserResFromResCenter(resourceJson.UserResourcesList[0], null);
                }
            });

        }//btndownload click

        #region 下载图片飞入动画

        /// <summary>
        /// 开始飞入动画
        /// </summary>
        /// <param name="fromPoint"></param>
        /// <param name="toPoint"></param>
        private void StartDownloadFlsh(Point fromPoint, Point toPoint)
        {
            try
            {
                // Shows the animation canvas, which Story_Completed collapses again, as does the
                // catch below when setup fails.
                canvasflsh.Visibility = Visibility.Visible;
                // A straight line from start to end is stored in path.Data and then flattened to
                // the PathGeometry the matrix animation follows.
                LineGeometry ln = new LineGeometry(fromPoint, toPoint);

                path.Data = ln;

                // A fresh MatrixTransform per click is what the storyboard animates to move
                // imageIco along the path.
                MatrixTransform mtx = new MatrixTransform();
                this.imageIco.RenderTransform = mtx;

                // Each call sets a new name scope, so registering the same "moveIcoStoryBoard"
                // name again does not fail with a duplicate name.
                NameScope.SetNameScope(this, new NameScope());
                this.RegisterName("moveIcoStoryBoard", mtx);

                MatrixAnimationUsingPath matrixAnimation = new MatrixAnimationUsingPath();
                matrixAnimation.PathGeometry = path.Data.GetFlattenedPathGeometry();
                // The icon crosses the whole path in 0.8 seconds.
                matrixAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.8));

                Storyboard storyboard = new Storyboard();
                storyboard.Children.Add(matrixAnimation);
                Storyboard.SetTargetName(matrixAnimation, "moveIcoStoryBoard");
                Storyboard.SetTargetProperty(matrixAnimation, new PropertyPath(MatrixTransform.MatrixProperty));
                storyboard.Completed += Story_Completed;
                // Begin(this) resolves the target name in the name scope set on this control just
                // above.
                storyboard.Begin(this);

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("启动下载飞入动画失败。" + ex.ToString());
                canvasflsh.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Hides the animation canvas once the storyboard ends.
        /// </summary>
        void Story_Completed(object sender, EventArgs e)
        {
            canvasflsh.Visibility = Visibility.Collapsed;
        }
        #endregion


        #region 评分按钮事件
        /// <summary>
        /// 评分按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGrade_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reads the row's resource from the clicked button; a null model ends the handler.
                SharedResDataModel model = ((Button)sender).DataContext as SharedResDataModel;
                if (model == null)
                    return;

                // The same rule as the report: the cloud flag selects the cloud type, anything
                // else the shared type.
                string strRestype = ApplicationConsts.SHARED_RES_TYPE;
                if (model.ResFlg == SELMELIO.ZaldeNix.ApplicationConsts.RJ_CLOUD_RES_TYPE)
                {
                    strRestype = ApplicationConsts.CLOUD_RES_TYPE;
                }

                scoreControl.Visibility = Visibility.Visible;
                // The score panel gets the user, class-resource marker, resource id, type, title
                // and an icon picked from the resource's extension.
                scoreControl.InitScore(mUserID, ApplicationConsts.CLASS_RES_TYPE, model.ResId, strRestype, model.ResTitle, ResourcesHelper.GetResIconByExtension(model.ResType));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("打开评分窗口发生异常：" + ex.ToString());
            }
        }
        #endregion

        #region 选择教材
        /// <summary>
        /// 选择教材按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSelectBookChapter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If a dialog is still referenced, the click closes it and returns without opening
                // a new one.
                if (mSelectChapterWin != null)
                {
                    mSelectChapterWin.Close();
                    mSelectChapterWin = null;
                    return;
                }
                string strTextBookId = string.Empty;
                string strChapterId = string.Empty;
                // The Tag is set by InitData or SelectChapterInfo; if neither has run, empty ids
                // are passed to the dialog.
                Tuple<string, string> curSelectBookInfo = BtnSelectBookChapter.Tag as Tuple<string, string>;
                if (curSelectBookInfo != null)
                {
                    strTextBookId = curSelectBookInfo.Item1;
                    strChapterId = curSelectBookInfo.Item2;
                }


                mSelectChapterWin = new TextBookSelectChapter(strTextBookId, strChapterId, false, false);
                // The Closed handler clears mSelectChapterWin, so the next click opens a new
                // dialog.
                mSelectChapterWin.Closed += mSelectChapterWin_Closed;
                // The dialog reports its selection through SelectChapterInfo.
                mSelectChapterWin.SetBookChapterInfoCallBack = SelectChapterInfo;
                // The reader window owns the dialog when one was found on Loaded; otherwise the
                // main window, which may be null, owns it.
                if (ownerWin != null)
                {
                    mSelectChapterWin.Owner = ownerWin;
                }
                else
                {
                    mSelectChapterWin.Owner = mMainWindow;
                }
                mSelectChapterWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // ShowDialog blocks until the dialog closes; the selection callback runs through
                // SetBookChapterInfoCallBack.
                mSelectChapterWin.ShowDialog();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                // Any failure opening the dialog is logged and the user is asked to retry.
                CustomMessageBox.Info("操作错误，请重试。", "提示", "", ownerWin);
            }
        }

        void mSelectChapterWin_Closed(object sender, EventArgs e)
        {
            mSelectChapterWin = null;
        }

        /// <summary>
        /// 选择教材回调
        /// </summary>
        /// <param name="tupleInfo">教材Id、教材名称、目录Id、目录名称</param>
        private void SelectChapterInfo(Tuple<string, string, string, string, string> tupleInfo)
        {
            try
            {
                // Items 1 to 4 are the textbook id, textbook name, chapter id and chapter name.
                string textbookId = tupleInfo.Item1;
                string textbookName = tupleInfo.Item2;
                string strChapterId = tupleInfo.Item3;
                string strChapterName = tupleInfo.Item4;

                // A selection without a textbook id and name is refused with a prompt, and the
                // previous selection and results are kept.
                if (string.IsNullOrEmpty(textbookId) || string.IsNullOrEmpty(textbookName))
                {
                    CustomMessageBox.Info("请选择教材。", "提示", "", ownerWin);
                    return;
                }

                List<string> lstSchedulId = new List<string>();
                // An empty chapter id gives the view model an empty chapter list rather than a
                // list holding an empty string.
                if (!string.IsNullOrEmpty(strChapterId))
                {
                    lstSchedulId.Add(strChapterId);
                }

                // Stored back into the Tag so the next dialog opens on this selection.
                Tuple<string, string> curSelectBookInfo = Tuple.Create(textbookId, strChapterId);
                BtnSelectBookChapter.Tag = curSelectBookInfo;

                //设置教材选择框内容
                string strTxt = string.Empty;
                // For textbook "Math" without a chapter the caption is "当前：Math"; with chapter
                // "Unit 1" it is "当前：Math，目录：Unit 1".
                if (string.IsNullOrEmpty(strChapterName))
                {
                    strTxt = string.Format("当前：{0}", textbookName);
                }
                else
                {
                    strTxt = string.Format("当前：{0}，目录：{1}", textbookName, strChapterName);
                }
                BtnSelectBookChapter.Content = strTxt;

                // Only the textbook and chapters change; unlike InitData and btnBack_Click, the
                // view model is not reinitialised, so other filters and sorting stay.
                mSharedResourceVM.LstChapterId = lstSchedulId;
                mSharedResourceVM.TextBookId = textbookId;

                SearchData();

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }
        #endregion

        #region 点击名称

        /// <summary>
        /// Clicking a resource name opens a preview when the main window supports the resource's
        /// format.
        /// </summary>
        private void TextBlock_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SELMELIO.ZalreMex.Model.SharedResDataModel model = ((TextBlock)sender).DataContext as SharedResDataModel;
                if (model == null)
                {
                    LogHelper.Instance.Error("TextBlock_PreviewMouseLeftButtonUp参数错误。");
                    return;
                }

                MainWindow mainWin = System.Windows.Application.Current.MainWindow as MainWindow;
                if (mainWin == null)
                {
                    LogHelper.Instance.Error("TextBlock_PreviewMouseLeftButtonUp无法找到MainWindow。");
                    return;
                }

                // Unsupported formats get a message instead of a preview.
                if (!mainWin.IsSupportFormat(model.ResType))
                {
                    CustomMessageBox.Info("暂不支持预览此资源。", "提示", "", ownerWin);
                    return;
                }

                // Shared resources use the shared type; cloud resources use the cloud flag joined
                // with CLOUD_RES. The preview flag is the same in both cases.
                string strResType = ApplicationConsts.SHARED_RES_TYPE;
                string strResFlg = ApplicationConsts.CLASSRES_TO_PREVIEW;

                if (model.ResFlg == SELMELIO.ZaldeNix.ApplicationConsts.RJ_CLOUD_RES_TYPE)
                {
                    strResType = string.Format("{0}{1}", SELMELIO.ZaldeNix.ApplicationConsts.RJ_CLOUD_RES_TYPE, ApplicationConsts.CLOUD_RES);
                    strResFlg = ApplicationConsts.CLASSRES_TO_PREVIEW;
                }

                // The preview is queued on the dispatcher, so it opens after the current mouse
                // event has finished.
                Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The argument is "id;flag;type", for example resource "r1" gives "r1;"
                        // followed by the preview flag, ";" and the type chosen above.
                        mainWin.ResPreview(ExplorerHelper.ResPreviewPath, string.Format("{0};{1};{2}", model.ResId, strResFlg, strResType));
                    }));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("预览资源发生异常：{0}", ex));
            }
        }
        #endregion

        #region GetPageCount
        /// <summary>
        /// 设置总页数回调函数
        /// </summary>
        /// <param name="totalPages"></param>
        /// <returns></returns>
        private bool SetPageCnt(int totalPages, int currentPage)
        {
            // Zero or negative page counts collapse the pager; otherwise it shows the given total
            // and current page. The method returns true in both cases.
            if (totalPages <= 0)//如果总页数小于1，隐藏翻页控件
            {
                this.pageControl.Visibility = Visibility.Collapsed;
            }
            else
            {
                pageControl.TotalPages = totalPages;
                pageControl.CurrentPage = currentPage;
                this.pageControl.Visibility = Visibility.Visible;
            }
            return true;
        }
        #endregion

        #region SearchData
        /// <summary>
        /// Every new filter, sort, textbook or keyword goes through here, so results restart at
        /// page 0 instead of keeping the page shown before.
        /// </summary>
        private void SearchData()
        {
            mSharedResourceVM.TotalPages = 0;
            mSharedResourceVM.CurrentPage = 0;
           
            // The view model runs the query and reports the page count back through SetPageCnt.
            mSharedResourceVM.SearchResListData();
        }
        #endregion

        #region 初始化中央资源资源形式

        /// <summary>
        /// 初始化中央资源资源形式
        /// </summary>
        private void InitZynrlxData()
        {
            // The panel and the view model list are both cleared, so calling this again does not
            // leave duplicate buttons or entries.
            zynrlxPanel.Children.Clear();
            mSharedResourceVM.LstZynrlx.Clear();

            // Resource forms come from the metadata service under the cache flag "ZynrlxCacheFlg";
            // a null or empty result falls back to the seven built-in forms.
            MetaList resourceType = CommonHandle.GetConstDataReal((int)MetaData.BCZYLX, "ZynrlxCacheFlg");
            if (resourceType == null || resourceType.Count == 0)
            {
                resourceType = new MetaList();
                resourceType.Add(new MetaModel { Id = ApplicationConsts.VIDEO_RESOURCE_TYPE_ID, Value = "视频" });
                resourceType.Add(new MetaModel { Id = ApplicationConsts.AUDIO_RESOURCE_TYPE_ID, Value = "音频" });
                resourceType.Add(new MetaModel { Id = ApplicationConsts.ANIMATION_RESOURCE_TYPE_ID, Value = "动画" });
                resourceType.Add(new MetaModel { Id = ApplicationConsts.IMAGE_RESOURCE_TYPE_ID, Value = "图片" });
                resourceType.Add(new MetaModel { Id = ApplicationConsts.DOCUMENT_RESOURCE_TYPE_ID, Value = "文档" });
                resourceType.Add(new MetaModel { Id = ApplicationConsts.WEBPAGE_RESOURCE_TYPE_ID, Value = "网页" });
                resourceType.Add(new MetaModel { Id = ApplicationConsts.OFF_WEB_RESOURCE_TYPE_ID, Value = "离线网页" });
              
            }
            // The "全部" entry is put first; its empty Id is what makes it start checked in the loop
            // below.
            resourceType.Insert(0, new MetaModel { Id = "", Value = "全部" });

            foreach (var model in resourceType)
            {
                // Each button is bound to its own ZyTypeModel, and IsChecked is two-way, so the
                // view model sees the selection through LstZynrlx.
                ZyTypeModel tempModel = new ZyTypeModel { Id = model.Id, ShowText = model.Value, IsChecked = string.IsNullOrEmpty(model.Id) };
                RadioButton rdb = new RadioButton();
                // FindResource throws if the style cannot be found, and Loaded's catch then stops
                // the rest of the setup.
                rdb.Style = FindResource("ClassYellowBtnStyle") as Style;
                // Radio buttons without a GroupName are grouped by their parent panel, so only one
                // form can be checked in this row, and each click reruns the search.
                rdb.Click += new RoutedEventHandler(rbtnType_Click);
                rdb.SetBinding(RadioButton.ContentProperty, new Binding("ShowText") { Source = tempModel });
                rdb.SetBinding(RadioButton.IsCheckedProperty, new Binding("IsChecked") { Source = tempModel, Mode = BindingMode.TwoWay });

                zynrlxPanel.Children.Add(rdb);

                mSharedResourceVM.LstZynrlx.Add(tempModel);
            }
        }
        #endregion

        #region 初始化中央资源资源格式

        /// <summary>
        /// 初始化中央资源资源格式
        /// </summary>
        private void InitZygsData()
        {
            // Works like InitZynrlxData for resource formats, but uses the "ZygsCacheFlg" cache, a
            // six-entry fallback without animation, and LstZygs.
            zygsPanel.Children.Clear();
            mSharedResourceVM.LstZygs.Clear();

            MetaList resourceType = CommonHandle.GetConstDataReal((int)MetaData.BCZYGS, "ZygsCacheFlg");
            if (resourceType == null || resourceType.Count == 0)
            {
                resourceType = new MetaList();
                resourceType.Add(new MetaModel { Id = ApplicationConsts.VIDEO_RESOURCE_TYPE_ID, Value = "视频" });
                resourceType.Add(new MetaModel { Id = ApplicationConsts.AUDIO_RESOURCE_TYPE_ID, Value = "音频" });
                resourceType.Add(new MetaModel { Id = ApplicationConsts.IMAGE_RESOURCE_TYPE_ID, Value = "图片" });
                resourceType.Add(new MetaModel { Id = ApplicationConsts.DOCUMENT_RESOURCE_TYPE_ID, Value = "文档" });
                resourceType.Add(new MetaModel { Id = ApplicationConsts.WEBPAGE_RESOURCE_TYPE_ID, Value = "网页" });
                resourceType.Add(new MetaModel { Id = ApplicationConsts.OFF_WEB_RESOURCE_TYPE_ID, Value = "离线网页" });
            }
            // As above, the leading "全部" entry with its empty Id starts checked.
            resourceType.Insert(0, new MetaModel { Id = "", Value = "全部" });

            foreach (var model in resourceType)
            {
                ZyTypeModel tempModel = new ZyTypeModel { Id = model.Id, ShowText = model.Value, IsChecked = string.IsNullOrEmpty(model.Id) };
                RadioButton rdb = new RadioButton();
                // Format buttons get a fixed width of 60; the form buttons keep the style's width.
                rdb.Width = 60;
                rdb.Style = FindResource("ClassYellowBtnStyle") as Style;
                rdb.Click += new RoutedEventHandler(rbtnType_Click);
                rdb.SetBinding(RadioButton.ContentProperty, new Binding("ShowText") { Source = tempModel });
                rdb.SetBinding(RadioButton.IsCheckedProperty, new Binding("IsChecked") { Source = tempModel, Mode = BindingMode.TwoWay });

                zygsPanel.Children.Add(rdb);

                // LstZygs holds the models in button order, with "全部" first.
                mSharedResourceVM.LstZygs.Add(tempModel);
            }
        }
        #endregion

    }
}
