/*
 * Works like the official-courseware view, but with MyCourseWaresViewModel and the saved chapter
 * record under "1004". On first load it binds IsEnabled to KillMe and, on the RJGSWW branch, hides
 * the import button. Each time the control becomes visible it seeds the chapter filter from the
 * saved record, or calls UpdateSource when there is none. While the view model is in selection
 * mode, the list's selected items are copied into SelectedCourseware.
 */
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Networks;
using SELMELIO.SelvaRa.Paramter;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SELMELIO.LantevanUtility;
using SELMELIO.Enums;

namespace lantevan.Brivenex.Views.Standard
{
    /// <summary>
    /// 课件 - 我的课程视图
    /// </summary>
    public partial class MyCourseWaresView : UserControl
    {
        //章节信息
        private UserChapterInfoDataAccess mUserChapterInfoDA = new UserChapterInfoDataAccess();

        public MyCourseWaresView()
        {
            this.InitializeComponent();
            this.IsVisibleChanged += MyCourseWaresView_IsVisibleChanged;
            this.Loaded += this.MyCourseWaresView_Loaded;
        }

        /// <summary>
        /// 用户控制已加载完成
        /// </summary>
        private void MyCourseWaresView_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribed so a second Loaded, after the control re-enters the tree, doesn't bind
            // again or repeat the branch check.
            this.Loaded -= this.MyCourseWaresView_Loaded;
            Binding bind = new Binding { Path = new PropertyPath(nameof(NbParameters.Instance.KillMe)), Source = NbParameters.Instance, Mode = BindingMode.OneWay };
            this.SetBinding(MyCourseWaresView.IsEnabledProperty, bind);

            //是古诗文网分支，隐藏我的课件中的导入课件功能
            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.RJGSWW)
            {
                // Collapsed rather than Hidden, so the button also gives up its layout space.
                this.btnImpotKj.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 批量操作: the list's selection is the view model's selected coursewares.
        /// </summary>
        private void CourseLb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Outside selection mode, list selection changes don't reach the view model at all.
            if (DataContext is MyCourseWaresViewModel model && model.SelectedMode)
            {
                // Each change replaces the whole list with a snapshot of every selected item, not
                // just the items added or removed. Any item that isn't a PhysicsCoursewareResponse
                // makes Cast throw.
                model.SelectedCourseware = CourseLb.SelectedItems.Cast<PhysicsCoursewareResponse>().ToList();
            }
        }

        /// <summary>
        /// 用户控件可见性改变
        /// </summary>
        private void MyCourseWaresView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue) return;
            this.SetContext();
        }

        /// <summary>
        /// 设置上下文
        /// </summary>
        private void SetContext()
        {
            // Created on first show only; later shows keep the same instance and its filter.
            if (this.DataContext == null) this.DataContext = new MyCourseWaresViewModel() { ClearChapterInfo = false };
            MyCourseWaresViewModel model = this.DataContext as MyCourseWaresViewModel;
            bool isUp = true;
            //根据数据库赋上第一次打开时的默认值
            if (null != model)
            {
                // Looked up per logged-in user under "1004", so this view keeps its chapter choice
                // apart from the official-courseware view.
                var defaultCh = mUserChapterInfoDA.GetUserChapterInfo(CommonParamter.Instance.LoginUserId, "1004");
                if (defaultCh != null)
                {
                    List<string> chapterIdList = new List<string>();
                    if (!string.IsNullOrEmpty(defaultCh.ChapterId))
                    {
                        // Separators with nothing between them are dropped: "3,,7" gives
                        // ["3","7"].
                        string[] chapterArray = defaultCh.ChapterId.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        chapterIdList.AddRange(chapterArray);
                    }
                    ChaptersInfo chapters = new ChaptersInfo { BookId = defaultCh.BookId, BookName = defaultCh.BookName, ChaptersId = chapterIdList, ChapterName = defaultCh.ChapterName };
                    model.CourseWareFilter.Chapter = chapters;
                    // A saved record stands in for the server default, so UpdateSource is not
                    // called.
                    isUp = false;
                }
            }
            //如果没有拿到默认章节取服务器默认章节\默认章节基础数据
            if (isUp && null != model) model.UpdateSource();
        }
    }
}
