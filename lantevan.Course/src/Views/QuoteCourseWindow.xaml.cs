/*
 * Lets the user save a course under a chosen textbook and chapter, then hands the saved course on
 * for editing. The constructor wraps the given course in a QuoteCourseViewModel, seeds its chapter
 * id list with the course's own chapter and binds the view model as DataContext. The chapter
 * picker writes back into that same view model through two callbacks. The OK handler reads those
 * fields to validate, save and close, then notifies the caller through GotoEditeCallback and then
 * SaveSuccessCallback. RedoData is a plain holder for a command number, a group and a stroke
 * collection.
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
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Ink;
using lantevan.sdk.reader.View.UserControls;
using SELMELIO.SelvaRa.Paramter;

namespace lantevan.Course.Views
{
    /// <summary>
    /// 重做数据
    /// </summary>
    public class RedoData
    {
        /// <summary>
        /// 种类
        /// </summary>
        public int RedoCommand { set; get; }
        public string Group { get; set; }
        /// <summary>
        /// 笔记。
        /// </summary>
        public StrokeCollection Stroke { set; get; }
    }
    /// <summary>
    /// 引用课程
    /// </summary>
    public partial class QuoteCourseWindow : Window
    {
        /// <summary>
        /// Single view model shared by the bindings and every handler: the picker callbacks change
        /// it and btnOk_Click reads it back.
        /// </summary>
        QuoteCourseViewModel mQuoteCourseVM;

        /// <summary>
        /// Raised after a successful save with the result of Clone() on the saved course plus the
        /// book and chapter selection.
        /// </summary>
        public Action<CourseModel, BookChaptersInfo> GotoEditeCallback { set; get; }
        /// <summary>
        /// Raised after GotoEditeCallback, and only when saving succeeded.
        /// </summary>
        public Action SaveSuccessCallback { set; get; }
        /// <param name="courseData">当前课程</param>
        public QuoteCourseWindow(CourseModel courseData)
        {
            InitializeComponent();

            mQuoteCourseVM = new QuoteCourseViewModel();
            mQuoteCourseVM.CurCourseData = courseData;
            mQuoteCourseVM.CurCourseData.TbName = mQuoteCourseVM.CurCourseData.TbName;

            // Seeds the list with the course's current chapter, so a save without opening the
            // picker still passes a one-entry chapter list in BookChaptersInfo.
            mQuoteCourseVM.LstChapterIds.Add(mQuoteCourseVM.CurCourseData.ChapterId);
            this.DataContext = mQuoteCourseVM;
        }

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
                SELMELIO.Logs.LogHelper.Instance.Error("关闭引用课程画面失败。" + ex);
            }
        }

        private void btnSelectBook_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the chapter picker preselected on the course's current book and chapter.
                TextbookSelectChapter selectChapterWin = new TextbookSelectChapter(mQuoteCourseVM.CurCourseData.Tbid, mQuoteCourseVM.CurCourseData.ChapterId, false, true);

                selectChapterWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                selectChapterWin.Owner = this;
                selectChapterWin.IsShowActivedBooks = true;
                // The picker offers the authorized book ids held in CommonParamter.Instance.
                selectChapterWin.ActivedBooksId = CommonParamter.Instance.lstAuthorizeBookIds;
                selectChapterWin.Topmost = true;
                selectChapterWin.ChaptersSelectedEvent += (strBookId, chapterIDs) =>
                {
                    try
                    {
                        // A null selection becomes an empty list, so later reads of LstChapterIds
                        // never see null; Tbid and ChapterId are left unchanged here.
                        mQuoteCourseVM.LstChapterIds = chapterIDs ?? new List<string>();
                    }
                    catch (Exception ex)
                    {
                        SELMELIO.Logs.LogHelper.Instance.Error("依据章节刷新资源(btnSelectBook_Click)出错：" + ex);
                    }

                    return;
                };
                // Tuple items map as 1 book id, 2 book name, 3 chapter id, 4 chapter name; the
                // chapter list is reset to just that one chapter, so whichever of the two
                // callbacks runs last decides LstChapterIds.
                selectChapterWin.SetBookChapterInfoCallBack = tupleInfo =>
                      {
                          mQuoteCourseVM.CurCourseData.Tbid = tupleInfo.Item1;
                          mQuoteCourseVM.CurCourseData.ChapterId = tupleInfo.Item3;
                          mQuoteCourseVM.LstChapterIds = new List<string>();
                          mQuoteCourseVM.LstChapterIds.Add(tupleInfo.Item3);
                          mQuoteCourseVM.CurCourseData.TbName = tupleInfo.Item2;
                          mQuoteCourseVM.CurCourseData.ChapterName = tupleInfo.Item4;
                      };
                // Blocks until the picker closes.
                selectChapterWin.ShowDialog();
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error($"引用课程选择章节失败:[{ex}]。");
            }
        }

        private async void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Book and chapter must both be set before the title is checked, so an empty book
            // gives "select chapter" even when the title is also empty.
            if (!string.IsNullOrEmpty(mQuoteCourseVM.CurCourseData.Tbid) && !string.IsNullOrEmpty(mQuoteCourseVM.CurCourseData.ChapterId))
            {
                if (string.IsNullOrEmpty(mQuoteCourseVM.CurCourseData.Title))
                {
                    CustomMessageBox.Info("请输入课程名称!", "确定", "", this, WindowStartupLocation.CenterOwner);
                    return;
                }
                //新建课程，另存为课程
                if (await mQuoteCourseVM.SaveCourseData(mQuoteCourseVM.CurCourseData.Id))
                {
                    // Reached only when SaveCourseData, given the course's current Id, reports
                    // success; the window closes first and the callbacks still read from
                    // mQuoteCourseVM afterwards.
                    this.Close();
                    var bookInfo = new BookChaptersInfo
                    {
                        BookId = mQuoteCourseVM.CurCourseData.Tbid,
                        BookName = mQuoteCourseVM.CurCourseData.TbName,
                        LstChapterIds = mQuoteCourseVM.LstChapterIds,
                        ChapterName = mQuoteCourseVM.CurCourseData.ChapterName,
                    };
                    // The course is passed as a clone, while the book info shares the view model's
                    // own LstChapterIds list instance.
                    GotoEditeCallback?.Invoke(mQuoteCourseVM.CurCourseData.Clone(), bookInfo);

                    SaveSuccessCallback?.Invoke();
                }
                else
                {
                    // On failure the window stays open with the entered data so the user can
                    // retry.
                    CustomMessageBox.Info("保存失败!", "确定", "", this, WindowStartupLocation.CenterOwner);
                }
            }
            else
            {
                CustomMessageBox.Info("请先选择章节!", "确定", "", this, WindowStartupLocation.CenterOwner);
            }
        }
    }
}
