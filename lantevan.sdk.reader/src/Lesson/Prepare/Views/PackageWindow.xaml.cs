/*
 * Exports courseware data to a path on a background worker and closes the window with the export's
 * boolean outcome. The private constructor wires the worker handlers, and the public one stores
 * the data and target path and starts the export at once. Any exception in the export, or a result
 * that can't be read as bool, ends as false.
 */
using System;
using System.ComponentModel;
using System.Windows;
using SELMELIO.Logs;
using SELMELIO.Windows;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.Lesson.Extensions;
using lantevan.sdk.utility.View;

namespace lantevan.sdk.reader.Lesson.Prepare.Views
{
    public partial class PackageWindow
    {
        private readonly BackgroundWorker _exportWorker = new BackgroundWorker();
        private CoursewareMainData _exportData;
        private string _saveAs;
        private PackageWindow()
        {
            InitializeComponent();
            _exportWorker.DoWork += ExportWorker_DoWork;
            _exportWorker.RunWorkerCompleted += ExportWorker_RunWorkerCompleted;
        }
        public PackageWindow(CoursewareMainData mainData, string saveAs) : this()
        {
            _exportData = mainData;
            _saveAs = saveAs;
            // With null data no work starts, so the window only closes through the close button.
            if (_exportData != null)
            {
                _exportWorker.RunWorkerAsync();
            }
        }

        private void ExportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Unboxing a null or non-bool result throws here and falls into the catch, which
                // gives false.
                var res = (bool)e.Result;
                DialogResult = res;
            }
            catch (Exception)
            {
                DialogResult = false;
            }
        }

        private void ExportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Runs on a worker thread; whatever Export returns is passed to the completion
                // handler as e.Result.
                var res = _exportData.Export(_saveAs);
                e.Result = res;
            }
            catch (Exception)
            {
                e.Result = false;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Always asks first. If the user agrees, the window closes with false, and completion
            // is unhooked so it can't set DialogResult again. The export itself keeps running.
            if (!CustomMessageBox.Question("正在执行导出操作，退出后操作将中断，是否继续关闭？", "是", "否", this, WindowStartupLocation.CenterOwner)) return;

            _exportWorker.RunWorkerCompleted -= ExportWorker_RunWorkerCompleted;
            DialogResult = false;
        }
    }
}
