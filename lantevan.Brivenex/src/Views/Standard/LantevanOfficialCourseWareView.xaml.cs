/*
 * Binds the control's IsEnabled to KillMe once, on first load. Each time the control becomes
 * visible, it makes sure the DataContext holds a LantevanOfficialCourseWareViewModel and seeds its
 * chapter filter from the user's saved chapter record stored under "1005". When no such record
 * exists, the view model's UpdateSource loads the default chapter instead.
 */
using SELMELIO.Data;
using SELMELIO.Models;
using SELMELIO.Networks;
using SELMELIO.SelvaRa.Paramter;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Shapes;

namespace lantevan.Brivenex.Views.Standard
{
    /// <summary>
    /// 官方课件
    /// </summary>
    public partial class LantevanOfficialCourseWareView : UserControl
    {
        //章节信息
        private UserChapterInfoDataAccess mUserChapterInfoDA = new UserChapterInfoDataAccess();

        public LantevanOfficialCourseWareView()
        {
            this.InitializeComponent();
            this.IsVisibleChanged += this.LantevanOfficialCourseWareView_IsVisibleChanged;
            this.Loaded += this.LantevanOfficialCourseWareView_Loaded;
        }

        /// <summary>
        /// 用户控制已加载完成
        /// </summary>
        private void LantevanOfficialCourseWareView_Loaded(object sender, RoutedEventArgs e)
        {
            // Unhooking first means the binding is set only once, even though WPF raises Loaded
            // again whenever the control re-enters the visual tree.
            this.Loaded -= LantevanOfficialCourseWareView_Loaded;
            Binding bind = new Binding
            {
                Path = new PropertyPath(nameof(NbParameters.Instance.KillMe)),
                Source = NbParameters.Instance,
                Mode = BindingMode.OneWay
            };
            // OneWay: KillMe drives IsEnabled, and the control never writes back to NbParameters.
            this.SetBinding(LantevanOfficialCourseWareView.IsEnabledProperty, bind);
        }

        /// <summary>
        /// 用户控件可见性改变
        /// </summary>
        private void LantevanOfficialCourseWareView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the switch to visible does any work; hiding the control leaves state alone.
            if (!(bool)e.NewValue) return;
            this.SetContext();
        }

        /// <summary>
        /// 设置上下文
        /// </summary>
        private void SetContext()
        {
            // The view model is created lazily on first show and reused afterwards, so filter
            // state survives hide and show. A DataContext of another type makes `model` null, and
            // the rest is skipped.
            if (this.DataContext == null) this.DataContext = new LantevanOfficialCourseWareViewModel() { ClearChapterInfo = false };
            LantevanOfficialCourseWareViewModel model = this.DataContext as LantevanOfficialCourseWareViewModel;
            bool isUp = true;
            //根据数据库赋上第一次打开时的默认值
            if (null != model)
            {
                // The record is looked up per logged-in user under "1005", a separate key from the
                // one MyCourseWaresView uses.
                UserChapterInfoModel defaultCh = mUserChapterInfoDA.GetUserChapterInfo(CommonParamter.Instance.LoginUserId, "1005");
                if (defaultCh != null)
                {
                    List<string> chapterIdList = new List<string>();
                    if (!string.IsNullOrEmpty(defaultCh.ChapterId))
                    {
                        // Empty entries are dropped, e.g. "12,,15," gives ["12","15"]. An empty
                        // ChapterId still yields a filter, with an empty id list.
                        string[] chapterArray = defaultCh.ChapterId.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        chapterIdList.AddRange(chapterArray);
                    }
                    var chapters = new ChaptersInfo { BookId = defaultCh.BookId, BookName = defaultCh.BookName, ChaptersId = chapterIdList, ChapterName = defaultCh.ChapterName };
                    model.CourseWareFilter.Chapter = chapters;
                    // A saved record replaces the server default, so UpdateSource below is
                    // skipped.
                    isUp = false;
                }
            }
            //如果没有拿到默认章节取服务器默认章节\默认章节基础数据
            if (isUp && null != model) model.UpdateSource();
        }
    }
}
