/*
 * Code-behind for the teacher-shared courseware view, following the same flow as the all-shared
 * view. Each show ensures a TeacherSharedCourseWareViewModel exists and reads the logged-in user's
 * stored chapter for the courseware product. If a record is found, it becomes the filter's chapter
 * after a group-info refresh. If there is no record, group info and the source are refreshed
 * directly. The KillMe binding is attached once, on first load.
 */
using SELMELIO.Data;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace lantevan.Brivenex.Views.Standard
{
    /// <summary>
    /// TeacherSharedCourseWareView.xaml 的交互逻辑
    /// </summary>
    public partial class TeacherSharedCourseWareView : UserControl
    {
        /// <summary>
        /// The stored chapter is read again on every show, so a chapter stored between shows is
        /// picked up the next time the view appears.
        /// </summary>
        private UserChapterInfoDataAccess mUserChapterInfoDA = new UserChapterInfoDataAccess();

        public TeacherSharedCourseWareView()
        {
            this.InitializeComponent();

            this.IsVisibleChanged += TeacherSharedCourseWareView_IsVisibleChanged;
            this.Loaded += TeacherSharedCourseWareView_Loaded;
        }

        private void TeacherSharedCourseWareView_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= TeacherSharedCourseWareView_Loaded;
            //绑定弹窗禁用标识
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
            binding.Path = new PropertyPath("KillMe");
            binding.Source = NbParameters.Instance;
            binding.Mode = System.Windows.Data.BindingMode.TwoWay;
            this.SetBinding(IsEnabledProperty, binding);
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
                // ClearChapterInfo is set to false only when the view model is first created;
                // later shows reuse this instance.
                this.DataContext = new TeacherSharedCourseWareViewModel()
                {
                    ClearChapterInfo = false
                };
            }

            TeacherSharedCourseWareViewModel viewlModel = this.DataContext as TeacherSharedCourseWareViewModel;

            bool updateSource = true;
            if (viewlModel != null)
            {
                SELMELIO.Models.UserChapterInfoModel chapterInfo = this.mUserChapterInfoDA.GetUserChapterInfo(SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.LoginUserId, ((int)SELMELIO.Enums.DesktopProductIDEnum.教学学习课件).ToString());
                // Null means there is no stored chapter for this user and product, so updateSource
                // stays true.
                if (chapterInfo != null)
                {
                    List<string> chapterIdList = new List<string>();
                    if (!string.IsNullOrEmpty(chapterInfo.ChapterId))
                    {
                        // For example, "5,7" gives ["5", "7"], and empty entries from doubled or
                        // trailing commas are skipped.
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
                    updateSource = false;
                }
            }

            // This branch is also reached when DataContext holds another type; the
            // null-conditional calls then do nothing.
            if (updateSource)
            {
                viewlModel?.UpdateGroupInfo();
                viewlModel?.UpdateSource();
            }
        }
    }
}
