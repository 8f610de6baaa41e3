/*
 * Imports a courseware package on a BackgroundWorker that starts once the window is loaded, and
 * shows progress while it runs. DoWork imports the package with decompressionAction as its
 * progress callback, then stores the package's book id, chapter id and resources, and looks up the
 * local chapter. RunWorkerCompleted logs any error, reports the result through the static
 * WhenParsingCompletedHandler and closes the window. Progress updates from the worker thread go
 * through Dispatcher.BeginInvoke because only the UI thread may touch progressBar.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Linq;
using SELMELIO.CalveNix;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Windows;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.Lesson.Extensions;
using lantevan.sdk.utility.View;

namespace lantevan.sdk.reader.Lesson.Prepare.Views
{
    /// <summary>
    ///     ParsingPackageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ParsingPackageWindow : SDKBaseWindow
    {
        /// <summary>
        /// These fields are written on the worker thread and read in RunWorkerCompleted, which runs
        /// after DoWork has finished.
        /// </summary>
        private ChaptersModel chaptersModel;
        private string mTextBookId = string.Empty;
        private string mChapterId = string.Empty;

        private BackgroundWorker inportWorker = new BackgroundWorker();
        private string mPackagePath;

        public ParsingPackageWindow()
        {
            InitializeComponent();

            Loaded += ParsingPackageWindow_Loaded;
            inportWorker.DoWork += InportWorker_DoWork;
            inportWorker.RunWorkerCompleted += InportWorker_RunWorkerCompleted;
        }

        /// <summary>Parses the courseware package at packagePath once the window is loaded.</summary>
        public ParsingPackageWindow(string packagePath) : this()
        {
            // The worker reads mPackagePath, so the parameterless constructor leaves it null for
            // the import.
            mPackagePath = packagePath;
        }

        private void ParsingPackageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            inportWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Unpacks the package into the local store and the user's courseware of its chapter, then
        /// finds that chapter among the book's local chapters (null when the book is not here).
        /// </summary>
        private void InportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Three fixed steps surround the decompression progress, which is why Maximum is
            // totalCount*2 + 3.
            ProgressBarValueAdd();
            var data = PackageImportExtensions.Import(mPackagePath, CommonParamter.Instance.LoginUserId, decompressionAction);
            mTextBookId = data.TextbookId;
            mChapterId = data.ChapterId;
            courseWareResources = data.CourseWareResources;
            ProgressBarValueAdd();
            chaptersModel = new ChaptersDataAccess().GetChaptersByTbId(mTextBookId).FirstOrDefault(item => item.ID == mChapterId);
            ProgressBarValueAdd();
        }

        /// <summary>
        /// Tells WhenParsingCompletedHandler the outcome with the package's book and chapter, and
        /// closes the window.
        /// </summary>
        private void InportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                LogHelper.Instance.Error("解析课程包失败！" + e.Error);
            }
            // On failure, the ids set before the error are still passed, and they may be empty.
            // chaptersModel is null when the error came first or the chapter was not found.
            WhenParsingCompletedHandler?.Invoke(e.Error == null, mTextBookId, chaptersModel);
            Close();
        }

        #region 启动解析文件包

        private void ProgressBarValueAdd()
        {
            Dispatcher.BeginInvoke((Action)(() => progressBar.Value = progressBar.Value + 1));
        }

        #endregion

        /// <summary>
        /// The field is static, so one handler serves every instance, and the last assignment
        /// replaces any earlier one.
        /// </summary>
        public static Action<bool, string, ChaptersModel>
            WhenParsingCompletedHandler;

        private ObservableCollection<CoursewarePageGroup> courseWareResources;


        /// <summary>
        /// Sets an absolute progress value rather than adding to it. For example, totalCount 10
        /// gives Maximum 23, and finishCount 7 sets Value to 7. It always returns true to Import.
        /// </summary>
        bool decompressionAction(int finishCount, int totalCount)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Maximum is assigned only when it differs, not on every callback.
                if (progressBar.Maximum != totalCount*2 + 3)
                {
                    progressBar.Maximum = totalCount*2 + 3;
                }
                progressBar.Value = finishCount;
                System.Console.WriteLine($"完成：{finishCount}，共：{totalCount}");
            }));
            return true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            var res = true;
            // Confirmation is asked only while the worker is busy; otherwise the window closes at
            // once.
            if (inportWorker.IsBusy)
                res = CustomMessageBox.Question("正在执行导入操作，退出后操作将中断，是否继续关闭？", "是", "否", this);
            if (res)
                this.Close();
        }
    }
}
