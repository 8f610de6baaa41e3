/*
 * Provides the shared command logic for courseware list view models: exporting a courseware item
 * as an offline package, and uploading, deleting, previewing and opening its lesson plan. Each
 * command takes the clicked PhysicsCoursewareResponse and does nothing when it is null, when it is
 * a folder, or while a class is in progress. The export downloads the course data and its
 * resources into a temp folder, then packs that folder into the chosen file. The busy flag
 * IsSearching is set during the export. Deleting or uploading a lesson plan calls the derived
 * class's UpdateSource to refresh the list.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SELMELIO.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Win32;

using lantevan.Brivenex.Helpers;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.Responses;
using lantevan.Brivenex.Services;

using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using lantevan.Brivenex.Commands;
using lantevan.sdk.reader.TextbookUtils;
using SELMELIO.Utilities;
using Newtonsoft.Json;

namespace lantevan.Brivenex.ViewModels
{
    /// <summary>
    /// Derived view models implement UpdateSource. They expose these commands for binding.
    /// </summary>
    public abstract class CourseWaresBaseViewModel : NotificationObject
    {
        /// <summary>
        /// Called after a lesson plan is deleted or uploaded, so the derived class can reload its
        /// course list.
        /// </summary>
        public abstract void UpdateSource();

        /// <summary>
        /// 构造函数
        /// </summary>
        protected CourseWaresBaseViewModel()
        {
            // Every command is typed on PhysicsCoursewareResponse, so the view must pass the
            // course item as the command parameter.
            UpLoadLessonPlan = new DelegateCommand<PhysicsCoursewareResponse>(DoUploadedLessonPlan);
            CancelLessonPlan = new DelegateCommand<PhysicsCoursewareResponse>(DoCancelLessonPlan);
            ReviewLessonPlan = new DelegateCommand<PhysicsCoursewareResponse>(DoReviewedLessonPlan);
            DownloadLessonPlan = new DelegateCommand<PhysicsCoursewareResponse>(DoDownedloadLessonPlan);
            ExportOfflineLessonCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoExportOffline);
        }

        /// <summary>
        /// Runs as async void from the command, so any exception thrown outside the try block is
        /// not caught here.
        /// </summary>
        private async void DoExportOffline(PhysicsCoursewareResponse course)
        {
            if (course == null) return;
            if (course.IsFolder) return;
            if (CommonParamter.Instance.IsInClass) return;

            var dialog = new SaveFileDialog
            {
                Title = "离线课件",
                Filter = "课件包|*.nbx",
                DefaultExt = ".nbx"
            };

            // Cancelling the dialog ends the export without showing any message, because the
            // try/finally block has not started yet.
            if (dialog.ShowDialog() != true) return;
            // An existing target file is deleted before the download starts, so a later failure
            // leaves no file at that path.
            if (File.Exists(dialog.FileName))
            {
                File.Delete(dialog.FileName);
            }

            // Stays false on every early return inside the try block, so the finally block reports
            // failure unless Save completes.
            bool rel = false;
            try
            {
                // Bound UI can show a busy state during the download and packing. The finally
                // block clears it again.
                IsSearching = true;
                var result = await LocalBrivenexService.DownLoad(course.Id);
                // A null download result means the course could not be fetched. The finally block
                // then shows the failure message.
                if (result == null) return;
                var temppath = Path.Combine(Path.GetTempPath(), course.Id);
                temppath.CreateDirectory();
                if (Directory.Exists(temppath))
                {
                    Directory.Delete(temppath, true);
                }
                var roomPath = Path.Combine(temppath, "room").CreateDirectory();
                var tmepPath = Path.Combine(temppath, "template").CreateDirectory();
                var imgPath = Path.Combine(temppath, "image").CreateDirectory();
                var auidioPath = Path.Combine(temppath, "audio").CreateDirectory();
                var videoPath = Path.Combine(temppath, "video").CreateDirectory();
                var playPath = Path.Combine(temppath, "playUrl").CreateDirectory();
                var cardpath = Path.Combine(temppath, "cards").CreateDirectory();
                var infoPath = Path.Combine(temppath, "info").CreateDirectory();
                var issuePath = Path.Combine(temppath, "issue").CreateDirectory();//试题
                var mindPath = Path.Combine(temppath, "xmind").CreateDirectory();//导图
                // Writes UTF-8 without a byte order mark, so the JSON files start directly with
                // their content.
                File.WriteAllText($"{roomPath}/data.json", result.Room.ToString(), new UTF8Encoding(false));
                File.WriteAllText($"{tmepPath}/data.json", result.Template.ToString(), new UTF8Encoding(false));
                File.WriteAllText($"{infoPath}/data.json", JsonConvert.SerializeObject(course), new UTF8Encoding(false));
                // Each resource group downloads into its own subfolder. The first one that returns
                // false stops the export, so no package is written and failure is reported.
                if (!await result.Source.ExamList.DownloadExam(issuePath)) return;
                if (!await result.Source.CardList.DownloadCard(cardpath)) return;
                if (!await result.Source.ImageList.DownLoadImage(imgPath)) return;
                if (!await result.Source.VideoList.DownloadMedia(videoPath)) return;
                if (!await result.Source.AudioList.DownloadMedia(auidioPath)) return;
                if (!await result.Source.H5List.DownloadH5(playPath)) return;
                if (!await result.Source.MindList.DownloadXMind(mindPath)) return;
                // Packs the whole temp tree into the chosen file. The temp folder is removed only
                // after this step.
                rel = await Save(course.Id, temppath, dialog.FileName);
                if (Directory.Exists(temppath))
                {
                    Directory.Delete(temppath, true);
                }
            }
            finally
            {
                // Runs on every path after the try block starts, so the user always sees either
                // the completed or the failed message.
                IsSearching = false;
                CustomMessageBox.Info(rel ? "导出完成" : "下载失败", "确认", "", Application.Current.MainWindow, WindowStartupLocation.CenterScreen);
            }
        }

        /// <summary>
        /// Opens the lesson plan's local file with the shell's default handler for its type.
        /// </summary>
        private void DoDownedloadLessonPlan(PhysicsCoursewareResponse course)
        {
            if (course == null) return;
            if (course.IsFolder) return;
            if (CommonParamter.Instance.IsInClass) return;
            // A course with an empty lesson plan is ignored by the download, preview and delete
            // commands.
            if (course.CourseLessonPlan.IsEmpty) return;
            Process.Start(course.CourseLessonPlan.FileFullPath);
        }

        private void DoReviewedLessonPlan(PhysicsCoursewareResponse course)
        {
            if (course == null) return;
            if (course.IsFolder) return;
            if (CommonParamter.Instance.IsInClass) return;
            if (course.CourseLessonPlan.IsEmpty) return;

            var bookHelper = new BookResHelper(Application.Current.MainWindow);
            // Builds the preview query from the resource id and the file format with its leading
            // dot trimmed. For example, ".docx" becomes format=docx.
            bookHelper.OpenOnlineRes(ExplorerHelper.ResPreviewPath, "id=" + course.CourseLessonPlan.ResId + "&res_type=00&format=" + course.CourseLessonPlan.FileFormat?.TrimStart('.')
                , Application.Current.MainWindow);
        }

        /// <summary>
        /// Asks for confirmation, then deletes the lesson plan on the service side. The list is
        /// refreshed only if the delete returns true.
        /// </summary>
        private void DoCancelLessonPlan(PhysicsCoursewareResponse course)
        {
            if (course == null) return;
            if (course.IsFolder) return;
            if (CommonParamter.Instance.IsInClass) return;
            if (course.CourseLessonPlan.IsEmpty) return;

            if (!CustomMessageBox.Question("您是否要删除课堂配套的教案", "删除", "取消", null, WindowStartupLocation.CenterScreen)) return;
            if (!BrivenexService.DeleteLessonPlan(course.Id)) return;

            UpdateSource();
        }

        private void DoUploadedLessonPlan(PhysicsCoursewareResponse course)
        {
            if (course == null) return;
            if (course.IsFolder) return;
            if (CommonParamter.Instance.IsInClass) return;
            // Hides the item's popup before the upload dialog opens.
            course.IsShowPopup = false;

            var command = new UploadMyResourceCommand() { Onwer = Application.Current.MainWindow };
            // The first argument reports whether the upload succeeded. On failure, nothing is
            // registered and nothing is refreshed.
            command.Uploaded += (s, e) =>
            {
                if (!s) return;

                // Links the uploaded file to the course using its id, format, path and title. If
                // this call returns false, no refresh or message follows.
                if (!BrivenexService.UploadLessonPlan(course.Id, e.ID, e.FileFormat, e.FilePath, e.Title)) return;

                // Queues the list refresh, the success message and the main window reactivation on
                // the application dispatcher, where WPF UI work must run.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpdateSource();
                    CustomMessageBox.Info("教案提交成功", "确认", "", null, WindowStartupLocation.CenterScreen);
                    Application.Current.MainWindow?.Activate();
                }));
            };

            // Starts the upload flow for this course. The handler above must be attached before
            // this call so that it receives the result.
            command.CreateNewLessonPlan(course.CoursesInfo);
        }

        private bool _isSeaching;

        /// <summary>
        /// 上传教案
        /// </summary>
        public ICommand UpLoadLessonPlan { get; set; }

        /// <summary>
        /// 删除教案
        /// </summary>
        public ICommand CancelLessonPlan { get; set; }

        /// <summary>
        /// 查看教案
        /// </summary>
        public ICommand ReviewLessonPlan { get; set; }

        /// <summary>
        /// 下载教案
        /// </summary>
        public ICommand DownloadLessonPlan { get; set; }

        /// <summary>
        /// 课件导出至离线课件
        /// </summary>
        public ICommand ExportOfflineLessonCommand { get; set; }

        #region 辅助方法

        /// <summary>
        /// Busy flag for the offline export. Setting it always raises PropertyChanged, even when
        /// the value has not changed.
        /// </summary>
        public bool IsSearching
        {
            get => _isSeaching;
            set
            {
                _isSeaching = value;
                RaisePropertyChanged(() => IsSearching);
            }
        }

        /// <summary>
        /// Packs the folder on a worker task. The result is true only if every step succeeded,
        /// because any exception turns into false.
        /// </summary>
        static Task<bool> Save(string courseId, string rootFolder,string saveAs)
        {
            return  Task.Factory.StartNew(() =>
            {
                // The zip is built in a temporary file first, then copied after the header. The
                // finally block deletes that temporary file.
                var tempFile = Path.GetTempFileName();
                try
                {
                    // The zip password combines the course id and the logged-in user id with fixed
                    // text, so it differs per course and per user.
                    var password = $"{courseId}$$$$lantevan$$$${CommonParamter.Instance.LoginUserId}--{"PACKAGE_SALT_PART1"}&&{"PACKAGE_SALT_PART2"}";
                    var zipHelper = new ZipHelper();
                    zipHelper.CreateZipFile(rootFolder, tempFile, password, true);
                    const int bytesToRead = 2048;
                    var buffer = new byte[bytesToRead];
                    
                    // Fixed 4096-byte header. The encrypted password's UTF-8 bytes fill the start
                    // and the rest stays zero. An encrypted string longer than 4096 bytes makes
                    // BlockCopy throw, and Save returns false.
                    var info = new byte[4096];
                    var encryptor = new EncryptorHelper();
                    var encrypt = encryptor.StringEncrypt(password);
                    var temp = Encoding.UTF8.GetBytes(encrypt);
                    Buffer.BlockCopy(temp, 0, info, 0, temp.Length);
                    // FileMode.Create truncates any existing file. The output is the 4096-byte
                    // header followed by the unchanged zip bytes.
                    using (var sw = new FileStream(saveAs, FileMode.Create))
                    {
                        sw.Write(info, 0, info.Length);
                        using (Stream source = File.OpenRead(tempFile))
                        {
                            int count;
                            // Copies in chunks of up to 2048 bytes. Only the count actually read
                            // is written, so the last partial chunk adds no padding.
                            while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                sw.Write(buffer, 0, count);
                            }
                        }
                    }
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    if (File.Exists(tempFile))
                    {
                        File.Delete(tempFile);
                    }
                }

            });
        }
        #endregion

        #region 课件操作结束时触发的事件
        /// <summary>
        /// Raised through OnCommandRan when a courseware operation finishes.
        /// </summary>
        public event System.EventHandler<NbProgressEventArgs> Finished;

        /// <summary>
        /// Derived classes call or override this to report completion. With no subscribers it does
        /// nothing.
        /// </summary>
        protected virtual void OnCommandRan(NbProgressEventArgs e)
        {
            Finished?.Invoke(this, e);
        }
        #endregion

        public Action<UserResourceModel> UserReourceCallBack { get; set; }
    }
}
