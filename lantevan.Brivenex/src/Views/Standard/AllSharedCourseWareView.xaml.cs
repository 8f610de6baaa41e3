/*
 * Code-behind for the all-shared courseware view. On each show it makes sure an
 * AllSharedCourseWareViewModel exists. If the login user has a stored chapter for the courseware
 * product, that chapter goes into the view model's filter. If nothing is stored, it refreshes
 * group info and the source directly. The KillMe binding and the branch-based hiding of rbLantevan
 * are applied once, on first load.
 */
using SELMELIO.Data;
using SELMELIO.Enums;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace lantevan.Brivenex.Views.Standard
{
    /// <summary>
    /// AllSharedCourseWareView.xaml 的交互逻辑
    /// </summary>
    public partial class AllSharedCourseWareView : UserControl
    {
        /// <summary>
        /// Data access that is queried on every show to read the logged-in user's stored chapter
        /// choice.
        /// </summary>
        private UserChapterInfoDataAccess mUserChapterInfoDA = new UserChapterInfoDataAccess();

        public AllSharedCourseWareView()
        {
            this.InitializeComponent();

            this.IsVisibleChanged += TeacherSharedCourseWareView_IsVisibleChanged;
            this.Loaded += AllSharedCourseWareView_Loaded;
        }

        private void AllSharedCourseWareView_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= AllSharedCourseWareView_Loaded;
            //绑定弹窗禁用标识
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
            binding.Path = new PropertyPath("KillMe");
            binding.Source = NbParameters.Instance;
            binding.Mode = System.Windows.Data.BindingMode.TwoWay;
            this.SetBinding(IsEnabledProperty, binding);
            // For the 外研 branch the rbLantevan option is hidden.
            if (SELMELIO.LantevanUtility.SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.外研)
                this.rbLantevan.Visibility = Visibility.Collapsed;
        }

        private void TeacherSharedCourseWareView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool isShow = (bool)e.NewValue;

            //无法显示时不继续执行
            if (isShow == false)
                return;

            SetContext();
        }

        private void SetContext()
        {
            if (this.DataContext == null)
            {
                // ClearChapterInfo is set to false when the view model is created, before any
                // stored chapter is applied, and this instance is reused on later shows.
                this.DataContext = new AllSharedCourseWareViewModel()
                {
                    ClearChapterInfo = false
                };
            }

            AllSharedCourseWareViewModel viewlModel = this.DataContext as AllSharedCourseWareViewModel;

            bool updateSource = true;
            if (viewlModel != null)
            {
                // The lookup is keyed by the login user id and by the numeric value of 教学学习课件 as a
                // string. A null result means nothing is stored, so the fallback further down
                // runs.
                SELMELIO.Models.UserChapterInfoModel chapterInfo = this.mUserChapterInfoDA.GetUserChapterInfo(SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.LoginUserId, ((int)SELMELIO.Enums.DesktopProductIDEnum.教学学习课件).ToString());
                if (chapterInfo != null)
                {
                    List<string> chapterIdList = new List<string>();
                    if (!string.IsNullOrEmpty(chapterInfo.ChapterId))
                    {
                        // Empty parts are dropped, so a stored "12,,34," gives ["12", "34"]. A
                        // null or empty ChapterId leaves the list empty, but a filter chapter is
                        // still built.
                        string[] chapters = chapterInfo.ChapterId.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        chapterIdList.AddRange(chapters);
                    }

                    ChaptersInfo chapterInfo1 = new lantevan.Brivenex.Models.ChaptersInfo()
                    {
                        BookId = chapterInfo.BookId,
                        BookName = chapterInfo.BookName,
                        ChaptersId = chapterIdList,
                        ChapterName = chapterInfo.ChapterName,
                    };
                    viewlModel.UpdateGroupInfo();
                    viewlModel.CourseWareFilter.Chapter = chapterInfo1;
                    // On this path only group info is refreshed and the chapter is assigned after
                    // it. UpdateSource is not called here.
                    updateSource = false;
                }
            }

            if (updateSource)
            {
                viewlModel?.UpdateGroupInfo();
                viewlModel?.UpdateSource();
            }
        }
    }
}
