/*
 * Adds one given resource to a course that the user picks from their own courses in a chosen
 * textbook chapter, then saves that course. The constructor fills a QuoteResViewModel with the
 * book, the chapter names and, when a chapter id is given, the chapter id list returned by
 * UtilityHelper.GetSubChapterLst. It also keeps the resource in mCurResData. The course list is
 * reloaded through GetCourseData when the window loads and after each chapter selection in the
 * picker. The OK handler appends mCurResData to the selected course's ResLst and saves. It then
 * either raises IsQuoteResSuccessCallback and closes, or removes the resource again.
 */
using SELMELIO.DataAnalytics;
using SELMELIO.Enums;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using Newtonsoft.Json;
using lantevan.Course.Models;
using lantevan.Course.ViewModels;
using lantevan.sdk.reader.View;
using lantevan.sdk.utility;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Ink;
using lantevan.sdk.reader.View.UserControls;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Threading;
using System.Windows.Threading;
using SELMELIO.LantevanUtility;

namespace lantevan.Course.Views
{
    /// <summary>
    /// 引用资源
    /// </summary>
    public partial class QuoteResWindow : Window
    {
        /// <summary>
        /// View model shared by the bindings and all handlers below.
        /// </summary>
        QuoteResViewModel mQuoteResVM;

        public QuoteResWindow(string tbid, string tbName, string chapterId, string chapterName, CourseResModel resData)
        {
            InitializeComponent();

            mQuoteResVM = new QuoteResViewModel();
            mQuoteResVM.Tbid = tbid;

            // Without a chapter id the view model keeps whatever LstChapterIds it starts with;
            // otherwise it takes the list GetSubChapterLst returns for this chapter and book.
            if (!string.IsNullOrEmpty(chapterId))
            {
                mQuoteResVM.LstChapterIds = SELMELIO.LantevanUtility.UtilityHelper.GetSubChapterLst(chapterId, tbid);
            }

            mQuoteResVM.TbName = tbName;
            mQuoteResVM.ChapterName = chapterName;


            this.DataContext = mQuoteResVM;
            mCurResData = resData;

            // The first course fetch happens in Loaded; later fetches come from chapter selections
            // in the picker.
            this.Loaded += QuoteResWindow_Loaded;
        }

        private async void QuoteResWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A false result shows a message, while exceptions are only logged; in both cases
                // the window stays open with whatever course data the view model already holds.
                if (!await mQuoteResVM.GetCourseData())
                {
                    CustomMessageBox.Info("检索我的课程数据失败!", "确定", "", this, WindowStartupLocation.CenterOwner);
                    return;
                }
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error($"引用课程资源初始化失败:[{ex}]。");
            }
        }

        /// <summary>
        /// Invoked only after SaveCourseData succeeds, just before the window closes.
        /// </summary>
        public Action IsQuoteResSuccessCallback { set; get; }

        private void TitleBor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("关闭引用资源画面失败。" + ex);
            }
        }

        private void btnSelectBook_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The picker is preselected with the first chapter id, and a null or empty list
                // passes string.Empty, e.g. ["c1","c2"] gives "c1".
                var chapterId = mQuoteResVM.LstChapterIds?.Count > 0 ? mQuoteResVM.LstChapterIds[0] : string.Empty;
                TextbookSelectChapter selectChapterWin = new TextbookSelectChapter(mQuoteResVM.Tbid, chapterId, false, true);
                selectChapterWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                selectChapterWin.Owner = this;
                selectChapterWin.IsShowActivedBooks = true;
                selectChapterWin.ActivedBooksId = CommonParamter.Instance.lstAuthorizeBookIds;
                selectChapterWin.Topmost = true;
                // Unlike the book callback below, this handler also reloads the course list for
                // the new chapters.
                selectChapterWin.ChaptersSelectedEvent += SelectChapterWin_ChaptersSelectedEvent;
                // A book change resets the list to the single chosen chapter but does not call
                // GetCourseData, so the course list is not reloaded by this callback.
                selectChapterWin.SetBookChapterInfoCallBack = tupleInfo =>
                    {
                        mQuoteResVM.Tbid = tupleInfo.Item1;
                        mQuoteResVM.LstChapterIds = new List<string>();
                        mQuoteResVM.LstChapterIds.Add(tupleInfo.Item3);
                        mQuoteResVM.TbName = tupleInfo.Item2;
                        mQuoteResVM.ChapterName = tupleInfo.Item4;

                    };
                selectChapterWin.ShowDialog();
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error($"引用课程选择章节失败:[{ex}]。");
            }
        }

        private async void SelectChapterWin_ChaptersSelectedEvent(string strBookId, List<string> chapterIDs)
        {
            try
            {
                // Null becomes an empty list before GetCourseData reads it.
                mQuoteResVM.LstChapterIds = chapterIDs ?? new List<string>();

                // Failures are handled inside this async void handler because nothing awaits it.
                if (!await mQuoteResVM.GetCourseData())
                {
                    CustomMessageBox.Info("检索我的课程数据失败!", "确定", "", this, WindowStartupLocation.CenterOwner);
                    return;
                }
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("SelectChapterWin_ChaptersSelectedEvent出错：" + ex);
            }
        }
        //资源数据
        private CourseResModel mCurResData;
        private async void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (mQuoteResVM.SelectedCourseData == null)
            {
                CustomMessageBox.Info("请选择课程!", "确定", "", this, WindowStartupLocation.CenterOwner);
                return;
            }

            // A course with no resource list gets an empty one so that Any and Add below can run.
            if (mQuoteResVM.SelectedCourseData.ResLst == null)
            {
                mQuoteResVM.SelectedCourseData.ResLst = new ObservableCollection<CourseResModel>();
            }

            // Duplicates are found by Id alone: a course already holding a resource with the same
            // Id as mCurResData is rejected even if its other fields differ.
            if (mQuoteResVM.SelectedCourseData.ResLst.Any(a => a.Id == mCurResData?.Id))
            {
                CustomMessageBox.Info("资源在课程内已经存在!", "确定", "", this, WindowStartupLocation.CenterOwner);
                return;
            }
            // Added before the save so the saved course includes it; the failure branch undoes
            // this.
            mQuoteResVM.SelectedCourseData.ResLst.Add(mCurResData);

            if (await mQuoteResVM.SaveCourseData())
            {
                // The callback runs before Close.
                IsQuoteResSuccessCallback?.Invoke();
                this.Close();
            }
            else
            {
                // Removes the resource added above, so the in-memory course matches the last save
                // and a retry does not hit the duplicate check.
                mQuoteResVM.SelectedCourseData.ResLst.Remove(mCurResData);
                CustomMessageBox.Info("保存失败!", "确定", "", this, WindowStartupLocation.CenterOwner);
            }


        }
    }
}
