/*
 * Lists the signed-in user's coursewares one page at a time from BrivenexService, filtered by
 * CourseWareFilter and ordered by SortRule, and exposes commands to create, import, export, copy,
 * rename, delete, share, open, edit and start a class with them. Every list change goes through
 * UpdateSource, which logs in, queries one page, pulls the page number back when it is past the
 * end, and refills DisplayCourseware. DoSearched and RefreshAll reset the page to 1 before calling
 * UpdateSource, while setting CurrentPage calls it directly. The command handlers check their
 * input, close the item's popup, report an activity through TrackerManager, call the service, and
 * then reload, some of them only when _needRefresh is set. Edit status arrives through MessageBus
 * and from open CefEditeWindow instances, and is written onto the matching displayed items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SELMELIO.Data;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.WinAPI;
using SELMELIO.Windows;
using Microsoft.Practices.Prism.Commands;
using lantevan.Brivenex.Commands;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.RemoteControl.Commands;
using lantevan.Brivenex.Responses;
using lantevan.Brivenex.Windows;
using Application = System.Windows.Application;
using CollectionExtensions = lantevan.Brivenex.Extensions.CollectionExtensions;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace lantevan.Brivenex.ViewModels
{
    /// <summary>
    /// IsSearching, UserReourceCallBack and OnCommandRan are not declared here, so they come from
    /// CourseWaresBaseViewModel, which also declares the UpdateSource that this class overrides.
    /// </summary>
    public class MyCourseWaresViewModel : CourseWaresBaseViewModel
    {
        /// <summary>
        /// When false, several handlers skip their reload after success, and edit windows get no
        /// closing handler that reloads. Only the second constructor changes it.
        /// </summary>
        private bool _needRefresh = true;

        /// <summary>
        /// Chooses between CourseWareFilter.Clear and ClearWithoutChapter in RefreshAll. When
        /// false, UpdateSource also saves the current chapter through SetChapterInfo before each
        /// query.
        /// </summary>
        public bool ClearChapterInfo { get; set; } = true;

        #region 私有字段
        private bool _selectedMode;

        private int _totalCoursewares;
        private int _currentPage = 1;
        private int _pageCount = 1;
        /// <summary>
        /// Sent with every query. The page count and total come back from the service and are not
        /// computed here.
        /// </summary>
        private readonly int _pageSize = 20;
        /// <summary>
        /// Replaced with a new list on each reload and on each selection mode change, rather than
        /// cleared in place, so bindings see a property change.
        /// </summary>
        private List<PhysicsCoursewareResponse> _selectedCourseware = new List<PhysicsCoursewareResponse>();
        /// <summary>
        /// Prefix for the FromPos of every tracker event. Each handler appends "." and its own
        /// method name.
        /// </summary>
        private readonly string mClassPath = TrackerUtils.GetClassOrMethodFullPath(new[] { "lantevan", "Brivenex", "ViewModels", "MyCourseWaresViewModel" });

        /// <summary>
        /// The constructor subscribes to its PropertyChanged, so a change to its Chapter property
        /// starts a search from page 1.
        /// </summary>
        public CourseWareFilterModel CourseWareFilter { get; set; } = new CourseWareFilterModel();

        private CoursewareSort _sortRule = CoursewareSort.LastUpdateTime;
        private bool _hasSearchedResult = true;

        public ObservableCollection<PhysicsCoursewareResponse> DisplayCourseware { get; set; } =
            new ObservableCollection<PhysicsCoursewareResponse>();

        /// <summary>
        /// Also acts as a busy flag for PPT creation. While it is non-null DoCreatedByPpt returns
        /// at once, and it goes back to null only on the dispatcher once the background work ends.
        /// </summary>
        private MessageToolTip _messageToolTip;
        /// <summary>
        /// Owner for the create dialogs. It stays null when the parameterless constructor is used
        /// alone.
        /// </summary>
        private Window _dialogOwner;
        private bool _showKeywordVisibility = true;
        #endregion
        #region 公共属性
        public bool SelectedMode
        {
            get => _selectedMode;
            set
            {
                if (value == _selectedMode) return;
                _selectedMode = value;
                RaisePropertyChanged(() => SelectedMode);
                // Entering or leaving selection mode drops the current selection. While the mode
                // is on, DoOpened and DoStartedClass ignore their input.
                SelectedCourseware = new List<PhysicsCoursewareResponse>();
            }
        }
        #endregion
        #region 命令
        public ICommand SearchCourseWareCommand { get; set; }

        public DelegateCommand<ChaptersInfo> CreateCommand { get; set; }
        public ICommand CreateByPptCommand { get; set; }

        public ICommand ImportCourseWareCommand { get; set; }

        public ICommand ExportCourseWareCommand { get; set; }

        public ICommand ExportSingleourseWareCommand { get; set; }

        public ICommand DeleteCommand { get; set; }

        public ICommand OpenCommand { get; set; }

        public ICommand RefreshAllCommand { get; set; }

        public ICommand CopyCommand { get; set; }

        public ICommand RenameCommand { get; set; }

        public ICommand BatchDeleteCommand { get; set; }

        public ICommand EditCourseCommand { get; set; }

        public ICommand ModifyChapterCommand { get; set; }

        public ICommand StartClassCommand { get; set; }

        public ICommand SharedTeacherCourseCommand { get; set; }

        public ICommand CancelSharedTeacherCourseCommand { get; set; }

        public ICommand SelectedTimeCommand { get; set; }
        public ICommand KeywordResultGoback { get; set; }

        public List<PhysicsCoursewareResponse> SelectedCourseware
        {
            get => _selectedCourseware;
            // No equality check, so assigning even the same list raises the notification.
            set
            {
                _selectedCourseware = value;
                RaisePropertyChanged(() => SelectedCourseware);
            }
        }

        public bool ShowKeywordVisibility
        {
            get => _showKeywordVisibility;
            set
            {
                _showKeywordVisibility = value;
                RaisePropertyChanged(() => ShowKeywordVisibility);
            }
        }
        #region 搜索
        public CoursewareSort SortRule
        {
            get => _sortRule;
            // The setter raises no PropertyChanged of its own. A different value runs DoSearched,
            // which goes back to page 1 and reloads with the new order.
            set
            {
                if (value == _sortRule) return;
                _sortRule = value;
                DoSearched();
            }
        }
        public int PageCount
        {
            get => _pageCount;
            set
            {
                _pageCount = value;
                RaisePropertyChanged(() => PageCount);
            }
        }

        public int CurrentPage
        {
            get => _currentPage;
            // A different value reloads that page at once. Code that must move the page without a
            // reload writes _currentPage and raises CurrentPage by hand, as UpdateSource and
            // ClearData do.
            set
            {
                if (value == _currentPage) return;
                _currentPage = value;
                RaisePropertyChanged(() => CurrentPage);
                UpdateSource();
            }
        }

        public bool HasSearchedResult
        {
            get => _hasSearchedResult;
            set
            {
                _hasSearchedResult = value;
                RaisePropertyChanged(() => HasSearchedResult);
            }
        }

        public int TotalCoursewares
        {
            get => _totalCoursewares;
            set
            {
                if (_totalCoursewares == value) return;
                _totalCoursewares = value;
                RaisePropertyChanged(() => TotalCoursewares);
            }
        }
        #endregion
        /// <summary>
        /// Copied onto the MessageToolTip built in DoCreatedByPpt.
        /// </summary>
        public bool IsModal { get; set; }
        #endregion
        public MyCourseWaresViewModel()
        {
            // SelectedTimeCommand below is bound to the same DoSearched, so both restart from page
            // 1.
            SearchCourseWareCommand = new DelegateCommand(DoSearched);

            RefreshAllCommand = new DelegateCommand(RefreshAll);

            DeleteCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoDeleted);

            OpenCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoOpened);

            CopyCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoCopied);

            RenameCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoRenamed);

            BatchDeleteCommand = new DelegateCommand(DoBatchDeleted);

            CreateCommand = new DelegateCommand<ChaptersInfo>(DoCreated);

            ExportCourseWareCommand = new DelegateCommand(DoExported);

            ExportSingleourseWareCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoExportedSingle);

            ImportCourseWareCommand = new DelegateCommand(DoImported);

            EditCourseCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoEdited);

            ModifyChapterCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoModifiedChapter);

            CreateByPptCommand = new DelegateCommand<ChaptersInfo>(DoCreatedByPpt);

            SharedTeacherCourseCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoShared);

            CancelSharedTeacherCourseCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoCancelShared);

            SelectedTimeCommand = new DelegateCommand(DoSearched);

            // The async lambda becomes a void delegate, so Execute returns at the first await and
            // does not wait for the class to start.
            StartClassCommand = new DelegateCommand<PhysicsCoursewareResponse>(async p => await DoStartedClass(p));

            KeywordResultGoback = new DelegateCommand(GobackKeywordResult);
            CourseWareFilter.PropertyChanged += CourseWareFilter_PropertyChanged;

            // Routes CourseWareEdite messages sent under the "editecoursewaretoken" token to
            // SetCourseWareEditeStatuse for this instance; unregistering first clears any earlier
            // handler for the same token.
            MessageBus.Default.Unregister<CourseWareEdite>(this, "editecoursewaretoken", SetCourseWareEditeStatuse);
            MessageBus.Default.Register<CourseWareEdite>(this, "editecoursewaretoken", SetCourseWareEditeStatuse,
                false);
        }
        /// <summary>
        /// Runs the parameterless constructor first, so commands and subscriptions exist before
        /// these fields are set, then logs into the service straight away.
        /// </summary>
        public MyCourseWaresViewModel(bool needRefresh, Action<UserResourceModel> func = null, Window dialogOwner = null) : this()
        {
            _needRefresh = needRefresh;
            UserReourceCallBack = func;
            _dialogOwner = dialogOwner;
            BrivenexService.Login();
        }

        #region 界面联动
        /// <summary>
        /// Does nothing during a class, in selection mode, or for null or folder items. Otherwise
        /// it puts the shared CefWindow into class mode under the main window and hands the course
        /// to the remote control start.
        /// </summary>
        private async Task DoStartedClass(PhysicsCoursewareResponse course)
        {
            if (CommonParamter.Instance.IsInClass) return;

            if (_selectedMode) return;

            if (course == null) return;

            if (course.IsFolder) return;

            course.IsShowPopup = false;

            CefWindow.Instance.Owner = Application.Current.MainWindow;
            CefWindow.Instance.SetMode(true);

            await ExecuteRemoteCommand.StartRemoteControl(course, RemoteFrom.Brivenex, null);
        }
        #endregion
        #region 关注&取消关注
        /// <summary>
        /// 取消分享课件
        /// </summary>
        private void DoCancelShared(PhysicsCoursewareResponse course)
        {
            // Folders, items with UnPublish status and calls made during a class are ignored
            // before any dialog is shown.
            if (course == null) return;
            if (course.IsFolder) return;
            if (CommonParamter.Instance.IsInClass) return;
            if (course.Status == CoursewareStatus.UnPublish) return;
            course.IsShowPopup = false;
            // 已共享至官方，不可取消共享
            if (course.IsShareToOfficial())
            {
                CustomMessageBox.Info("已上架到名师课件，不能取消共享！");
                return;
            }

            if (!CustomMessageBox.Question("是否取消 " + course.Title + " 课件的分享?", "确认"))
            {
                return;
            }

            var result = BrivenexService.CancelTeacherSharedCourse(course.Id);

            // A failed service call returns without a message, and the list is left as it was.
            if (!result)
            {
                return;
            }
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx400039",
                FromPos = mClassPath + ".DoCancelShared",
                Params = "课件Id:"+course.Id
            });
            // The reload resets nothing and keeps the current page and filter.
            UpdateSource();
            CustomMessageBox.Info(course.Title + " 课件取消分享成功");
        }
        /// <summary>
        /// 分享课件
        /// </summary>
        private void DoShared(PhysicsCoursewareResponse course)
        {
            if (course == null) return;
            if (course.IsFolder) return;
            if (CommonParamter.Instance.IsInClass) return;
            // An item that already has Shared status is ignored. Only unshared, non-folder items
            // reach the dialog.
            if (course.Status == CoursewareStatus.Shared) return;
            course.IsShowPopup = false;
            var sharedObjectWindow = new SharedObjectWindow { Owner = Application.Current.MainWindow };
            // The dialog result is read with .Value, and false returns here. The chosen groups are
            // then turned into filters typed as teacher shares.
            if (!sharedObjectWindow.ShowDialog().Value) return;
            var groupGourpFilters = sharedObjectWindow.SharedObjectViewModel.SharedGroupInfo.ToBrivenexGroupFilter(ShareGourpType.TeacherShared);

            var result = BrivenexService.Update2TeacherSharedCourse(course.Id, groupGourpFilters);

            if (!result)
            {
                return;
            }
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx400013",
                FromPos = mClassPath + ".DoShared",
                Params = "课件Id:"+course.Id
            });
            // Statistics are recorded only after the service reports success, and the reload
            // follows before the success message.
            StatisticsCourseWareCommand.StatisticsState(course.Id, StatisticsCourseWareState.Shared);
            UpdateSource();
            CustomMessageBox.Info(course.Title + " 课件分享成功");
        }
        #endregion
        #region 事件处理
        /// <summary>
        /// 用PPT创建课件
        /// </summary>
        private void DoCreatedByPpt(ChaptersInfo chaoterInfo)
        {
            try
            {
                if (CommonParamter.Instance.IsInClass) return;
                // A non-null tooltip means an earlier PPT creation is still running, so a second
                // one is refused.
                if (_messageToolTip != null) return;

                // 目录选择
                var newCourseDialog = new CreateCourseByPptDialog { Owner = _dialogOwner };
                newCourseDialog.SetChapterInfo(chaoterInfo);
                // Each check below returns quietly: a cancelled dialog, an empty name, an empty
                // chapter choice, or a PPT path that no longer exists on disk.
                if (!newCourseDialog.ShowDialog().GetValueOrDefault(false)) return;
                var couseName = newCourseDialog.CourseName;
                var fullPath = newCourseDialog.PptFullPath;
                if (string.IsNullOrEmpty(couseName)) return;
                var newChapterInfo = newCourseDialog.Answer;
                if (newChapterInfo.IsEmpty) return;
                if (!File.Exists(fullPath)) return;

                var chapterInfo = new CalbeVanwareInfoResponse
                {
                    ChapterName = newChapterInfo.ChapterName,
                    ChapterId = newChapterInfo.ChaptersId.FirstOrDefault(),
                    BookId = newChapterInfo.BookId,
                    BookName = newChapterInfo.BookName
                };

                // One token is shared by the upload, the polling and the error delay, and it is
                // handed to the tooltip, so cancelling there stops the whole chain.
                var taskCancelSource = new CancellationTokenSource();
                _messageToolTip = new MessageToolTip
                {
                        IsModal = IsModal,
                        TaskCancelSource = taskCancelSource,
                        Owner = Application.Current.MainWindow
                };
                TrackerManager.Tracker.OnEvent(new EventActivity()
                {
                    ActionId = "jx400006",
                    FromPos = mClassPath + ".DoCreatedByPpt",
                    Params = "书籍Id:" + chapterInfo.BookId + " 章节Id:" + chapterInfo.ChapterId
                });
                // StartNew with an async lambda returns as soon as the lambda reaches its first
                // await. That lets ShowWin below run while the upload goes on in the background.
                Task.Factory.StartNew(async () =>
                {
                    try
                    {
                        var result = await BrivenexService.CreatePptCourse(couseName, chapterInfo,
                            fullPath,
                            taskCancelSource.Token);

                        // Polling starts only after the upload call returns. Its result decides
                        // between the success and error branches.
                        var pptResponse = await BriveNexPollingCommand.Start(taskCancelSource.Token);

                        if (pptResponse.IsOk)
                        {
                            StatisticsCourseWareCommand.StatisticsCreate(pptResponse.Id, couseName,
                            StatisticsCourseWareCreateType.Import, chapterInfo);
                            // 获取课件Id
                            var course = BrivenexService.UpdateProductId(pptResponse.Id);
                            if (!course.IsEmpty)
                                    OnCommandRan(new NbProgressEventArgs(true, course));
                        }
                        else
                        {
                            // The tooltip belongs to the UI thread, so the error state is set
                            // through the dispatcher. The 3000 ms delay keeps the error visible
                            // before the finally block closes it.
                            Application.Current.Dispatcher?.Invoke(() =>
                                {
                                    _messageToolTip.SetError();
                                });
                            await TaskEx.Delay(3000, taskCancelSource.Token);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                            // Runs after success, failure, cancellation or any swallowed
                            // exception. It closes the tooltip, frees the busy flag and reloads
                            // when _needRefresh is set, all on the UI thread.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                _messageToolTip.CloseWin();
                                _messageToolTip = null;
                                if(_needRefresh)
                                    RefreshAll();
                            });
                    }
                }, taskCancelSource.Token);
                _messageToolTip.ShowWin();
            }
            catch (Exception)
            {
                // Covers exceptions thrown on the UI thread before or during ShowWin. The tooltip
                // may still be null here, hence the null-conditional call.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _messageToolTip?.CloseWin();
                    _messageToolTip = null;
                });
            }
        }

        /// <summary>
        /// 修改目录
        /// </summary>
        private void DoModifiedChapter(PhysicsCoursewareResponse course)
        {
            if (course == null) return;
            if (course.IsFolder) return;
            if (CommonParamter.Instance.IsInClass) return;

            course.IsShowPopup = false;
            // The dialog is seeded with the course's current chapter info, and only the first
            // chosen chapter id is sent.
            var setChapterDialog = new ModifyChapterWindow(course.CoursesInfo.ToolTip);
            if (!setChapterDialog.ShowDialog().GetValueOrDefault(false)) return;
            var chapterInfo = setChapterDialog.Answer;
            if (chapterInfo.IsEmpty) return;

            var chapter = new CalbeVanwareInfoResponse
            {
                ChapterName = chapterInfo.ChapterName,
                ChapterId = chapterInfo.ChaptersId.FirstOrDefault(),
                BookId = chapterInfo.BookId,
                BookName = chapterInfo.BookName
            };
            // The tracker event is sent before the service call, so it is recorded even when the
            // change fails.
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx400010",
                FromPos = mClassPath + ".DoModifiedChapter",
                Params = "课件Id:" + course.Id + " 书籍Id:" + chapter.BookId + " 章节Id:" + chapter.ChapterId
            });
            var result = BrivenexService.ModifyCourseChapter(course.Id, chapter);
            if (!result)
            {
                return;
            }

            if(_needRefresh)
                RefreshAll();
        }

        /// <summary>
        /// 编辑课件
        /// </summary>
        /// <param name="course"></param>
        private void DoEdited(PhysicsCoursewareResponse course)
        {
            if (CommonParamter.Instance.IsInClass) return;
            if (course == null) return;
            if (course.IsFolder) return;
            course.IsShowPopup = false;

            // When this check returns false, the editor window is not opened and nothing is
            // tracked.
            if (!EditeCoursewareShowInfo.GetEditeCefWin()) return;

            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx400008",
                Passive = course.Id,
                FromPos = mClassPath + ".DoEdited",
                Params = "课件Id:" + course.Id
            });
            // refreshAll is false, so closing the editor reloads the current page with the current
            // filter rather than clearing the filter.
            ShowCefEditeWindow(BrivenexService.EditorUrl(course.Id), course.CoursesInfo, false);
        }

        /// <summary>
        /// 导入课件
        /// </summary>
        private void DoImported()
        {
            var openFileDialog = new OpenFileDialog { Title = "上传课件", Filter = "课件文件|*.pepcx" };
            // A throwaway top-most WinForms Form is used as the dialog owner. Only Cancel returns,
            // and any other result goes on with the import.
            var owner = new System.Windows.Forms.Form {TopMost = true, TopLevel = true};
            if (openFileDialog.ShowDialog(owner) == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            if (!EditeCoursewareShowInfo.GetEditeCefWin()) return;
            // The chosen file is sent with an empty second argument. An empty response shows the
            // failure message and stops.
            var response = BrivenexService.ImportCourses(openFileDialog.FileName, string.Empty);
            if (response.IsEmpty)
            {
                CustomMessageBox.Info("上传课件失败!");
                return;
            }
            StatisticsCourseWareCommand.StatisticsCreate(response.Courseware.Id, response.Courseware.Title, StatisticsCourseWareCreateType.Import,
                response.Courseware.CoursesInfo);
            // The reload, the notification and the editor opening run in this order. The editor
            // opens with refreshAll left true, so closing it also clears the filter.
            if(_needRefresh)
                RefreshAll();
            OnCommandRan(new NbProgressEventArgs(true, response.Courseware));
            ShowCefEditeWindow(BrivenexService.EditorUrl(response.Courseware.Id), response.Courseware.CoursesInfo);
        }
        /// <summary>
        /// 导出课件
        /// </summary>
        private void DoExportedSingle(PhysicsCoursewareResponse course)
        {
            if (course == null) return;
            var exportName = course.Title;
            // The suggested file name is the title with the .pepcx extension, and the filter
            // allows only that extension.
            var fileExt = ".pepcx";
            var saveFileDialog = new SaveFileDialog
            {
                FileName = exportName + fileExt,
                Title = "另存为",
                Filter = "文件|*" + fileExt
            };
            var owner = new System.Windows.Forms.Form {TopMost = true, TopLevel = true};
            if (saveFileDialog.ShowDialog(owner) == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            var exportSelectCourses = new List<string> {course.Id};
            // A list with just this one id is sent, so the same service call serves both single
            // and batch export.
            var result = BrivenexService.ExportCourses(exportSelectCourses, saveFileDialog.FileName);
            var mesage = result ? "导出课件完成!" : "导出课件失败!";
            CustomMessageBox.Info(mesage);
        }
        /// <summary>
        /// 导出课件
        /// </summary>
        private void DoExported()
        {
            if (_selectedCourseware == null) return;
            if (!_selectedCourseware.Any()) return;
            // Folders are dropped from the selection. If nothing but folders were selected, no
            // dialog appears.
            var exportSelectCourses = _selectedCourseware.Where(p => !p.IsFolder).ToList();
            if (!exportSelectCourses.Any()) return;
            // More than one courseware gives a .zip with a fixed base name, and a single one gives
            // its title with .pepcx. For example, three selected items including one folder leave
            // two, so the file is a .zip.
            var fileExt = exportSelectCourses.Count > 1 ? ".zip" : ".pepcx";
            var exportName = exportSelectCourses.Count > 1 ? "课程数据包" : exportSelectCourses.First().Title;
            var saveFileDialog = new SaveFileDialog
            {
                FileName = exportName + fileExt,
                Title = "另存为",
                Filter = "文件|*" + fileExt
            };
            var owner = new System.Windows.Forms.Form {TopMost = true, TopLevel = true};
            if (saveFileDialog.ShowDialog(owner) == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            var result = BrivenexService.ExportCourses(exportSelectCourses.Select(p => p.Id),
                saveFileDialog.FileName);
            var mesage = result ? "导出课件完成!" : "导出课件失败!";
            CustomMessageBox.Info(mesage);
        }


        /// <summary>
        /// 创建课件
        /// </summary>
        private void DoCreated(ChaptersInfo chaoterInfo)
        {
            if (CommonParamter.Instance.IsInClass) return;

            // This check runs before the dialog, so the user is not asked for details when the
            // editor cannot be opened.
            if (!EditeCoursewareShowInfo.GetEditeCefWin()) return;

            var newCourseDialog = new NewCourseDialog { Owner = _dialogOwner };
            // 目录选择

            newCourseDialog.SetChapterInfo(chaoterInfo);
            if (!newCourseDialog.ShowDialog().GetValueOrDefault(false)) return;
            if (string.IsNullOrEmpty(newCourseDialog.CourseName)) return;

            var newChapterInfo = newCourseDialog.Answer;
            if (newChapterInfo.IsEmpty) return;

            var chapterInfo = new CalbeVanwareInfoResponse
            {
                ChapterName = newChapterInfo.ChapterName,
                ChapterId = newChapterInfo.ChaptersId.FirstOrDefault(),
                BookId = newChapterInfo.BookId,
                BookName = newChapterInfo.BookName
            };

            // The name from the dialog and the first chosen chapter go to the service. An empty
            // result returns without tracking or statistics.
            var coursewareInfo =
                BrivenexService.CreateFolderOrCourse(
                    newCourseDialog.CourseName,
                    chapterInfo);
            if (coursewareInfo.IsEmpty) return;

            OnCommandRan(new NbProgressEventArgs(true, coursewareInfo.Courseware));
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx400004",
                FromPos = mClassPath + ".DoCreated",
                Params = "课件Id:" + coursewareInfo.Courseware.Id + " 教材Id:" + chapterInfo.BookId + " 章节Id:" + chapterInfo.ChapterId
            });

            StatisticsCourseWareCommand.StatisticsCreate(coursewareInfo.Courseware.Id, coursewareInfo.Courseware.Title, StatisticsCourseWareCreateType.New, chapterInfo);

            // The editor opens with the chapter info built above and refreshAll left true, so
            // closing it resets the filter and reloads.
            ShowCefEditeWindow(BrivenexService.EditorUrl(coursewareInfo.Courseware.Id), chapterInfo);
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        private void DoBatchDeleted()
        {
            if (_selectedCourseware == null) return;
            if (!_selectedCourseware.Any()) return;
            // The confirmation comes first. The official-share check below then covers every
            // selected item, folders included, and blocks the whole batch if any one matches.
            if (!CustomMessageBox.Question("确定删除选择的所有课件吗?", "删除", "取消"))
            {
                return;
            }

            // 判断资源是否已共享至官方
            if (_selectedCourseware.Any(p => p.IsShareToOfficial()))
            {
                CustomMessageBox.Info("选择的课件包含已上架到名师课件，不能删除！");
                return;
            }

            // Each item is deleted and its state recorded in turn. A single reload afterwards
            // shows the outcome.
            _selectedCourseware.ForEach(p =>
            {
                BrivenexService.LogicCourses(p.Id, p.Title, true);
                StatisticsCourseWareCommand.StatisticsState(p.Id, StatisticsCourseWareState.Deleted);
            });
            UpdateSource();
        }

        /// <summary>
        /// 重命名
        /// </summary>
        private void DoRenamed(PhysicsCoursewareResponse course)
        {
            if (course == null) return;
            course.IsShowPopup = false;
            var inputDialog = new InputDialog("重命名", course.Title);
            if (!inputDialog.ShowDialog().GetValueOrDefault(false)) return;
            // An empty answer or an unchanged title returns before any tracking or service call.
            if (string.IsNullOrEmpty(inputDialog.Answer))
            {
                return;
            }
            if (inputDialog.Answer == course.Title) return;

            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx400011",
                FromPos = mClassPath + ".DoRenamed",
                Params = "课件Id:" + course.Id+ " 新名称:" + inputDialog.Answer 
            });
            var result = BrivenexService.RenameFolderOrCourse(course.Id, inputDialog.Answer);
            // An empty result means the rename did not take effect, so nothing reloads.
            if (result.IsEmpty)
            {
              return;
            }

            // Renaming reloads the current page only. The page and filter are kept.
            if(_needRefresh)
                UpdateSource();
            
        }

        /// <summary>
        /// 复制
        /// </summary>
        private void DoCopied(PhysicsCoursewareResponse course)
        {
            if (course == null) return;

            course.IsShowPopup = false;

            if (!CustomMessageBox.Question("确定复制此课件吗?", "复制", "取消"))
            {
                return;
            }

            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx400009",
                FromPos = mClassPath + ".DoCopied",
                Params = "课件Id:" + course.Id
            });

            // The copy is made from the id and the title. The new item is passed to OnCommandRan
            // before any reload.
            var courseward = BrivenexService.CopyFolderOrCoursewares(course.Id, course.Title);
            if (courseward.IsEmpty)
            {
                return;
            }
            OnCommandRan(new NbProgressEventArgs(true, courseward));
            
            if(_needRefresh)
                UpdateSource();
        }

        /// <summary>
        /// 单个删除
        /// </summary>
        private void DoDeleted(PhysicsCoursewareResponse course)
        {
            if (course == null) return;
            course.IsShowPopup = false;
            // 已共享至官方，不可删除
            if (course.IsShareToOfficial())
            {
                CustomMessageBox.Info("已上架到名师课件，不能删除！");
                return;
            }

            if (!CustomMessageBox.Question("确定删除此课件吗?", "删除", "取消"))
            {
                return;
            }

            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx400003",
                FromPos = mClassPath + ".DoDeleted",
                Params = "课件Id:" + course.Id
            });

            // Statistics are recorded before the delete call, so they are written whatever the
            // call returns. Only a successful delete reloads the list.
            StatisticsCourseWareCommand.StatisticsState(course.Id, StatisticsCourseWareState.Deleted);
            var result = BrivenexService.LogicCourses(course.Id, course.Title, true);
            if (!result) return;

            UpdateSource();
        }
        /// <summary>
        /// 搜索
        /// </summary>
        private void DoSearched()
        {
            // The field is written instead of CurrentPage. Setting the property to a different
            // value would start its own reload, and UpdateSource below would then run a second
            // one.
            _currentPage = 1;
            UpdateSource();
        }
        
        private void DoOpened(PhysicsCoursewareResponse course)
        {
            // Checks in order: during a class, in selection mode, null input, folder. Any one of
            // them ends the call.
            if (CommonParamter.Instance.IsInClass) return;
            if (_selectedMode) return;
            if (course == null) return;
            if (course.IsFolder) return;
            course.IsShowPopup = false;

            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx400007",
                FromPos = mClassPath + ".DoOpened",
                Params = "课件Id:" + course.Id
            });
            
            // The player URL is built with the fixed arguments false, 0 and 0. ShowCefWindow is
            // called with isEditor false, so its closing handler never reloads.
            ShowCefWindow(BrivenexService.PlayerUrl(course.Id, false, 0, 0), course.CoursesInfo);
        }
        #endregion
        public void RefreshAll()
        {
            // ClearChapterInfo decides whether the chapter filter survives a full refresh. The
            // page then goes back to 1 through the field, as in DoSearched.
            if (ClearChapterInfo)
            {
                CourseWareFilter.Clear();
            }
            else
            {
                CourseWareFilter.ClearWithoutChapter();
            }

            _currentPage = 1;
            UpdateSource();
        }

        private void CourseWareFilter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Chapter changes search at once. Changes to other filter properties, such as
            // Keyword, wait for an explicit search command.
            if (e.PropertyName != "Chapter")
                return;

            DoSearched();
        }

        /// <summary>
        /// 更新资源
        /// </summary>
        public override async void UpdateSource()
        {
            try
            {
                IsSearching = true;
                // Login runs before every query, not just once per instance.
                BrivenexService.Login();
                if (!ClearChapterInfo)
                {
                    SetChapterInfo();
                }
                var searchedResult = await BrivenexService.PhysicsCoursewaresAsync(CourseWareFilter, _sortRule, _pageSize,
                    _currentPage);
                // Pulls the page back to the last page when the request went past the end. For
                // example, page 3 requested when the service now reports 2 pages sets _currentPage
                // to 2 and runs the query again.
                if (searchedResult.CurrentPage > searchedResult.PageCount)
                {
                    _currentPage = searchedResult.PageCount;
                    searchedResult = await BrivenexService.PhysicsCoursewaresAsync(CourseWareFilter, _sortRule, _pageSize,
                        _currentPage);
                }
                PageCount = searchedResult.PageCount;
                TotalCoursewares = searchedResult.Total;
                // The collection's contents are replaced, and every new item object starts without
                // the edit state set before.
                DisplayCourseware.ReAddRange(searchedResult.Coursewares);
                HasSearchedResult = DisplayCourseware.Any();
                SelectedCourseware = new List<PhysicsCoursewareResponse>();
                // Raised by hand because _currentPage may have been changed through the field
                // above or by DoSearched and RefreshAll.
                RaisePropertyChanged(() => CurrentPage);
                // The keyword area is visible only while the filter keyword is null or empty.
                if (string.IsNullOrEmpty(CourseWareFilter.Keyword))
                    ShowKeywordVisibility = true;
                else
                    ShowKeywordVisibility = false;

                // Marks the items that have an open edit window again, since the refilled items do
                // not carry IsEditing over.
                this.UpdateCourseWareEditeStatuse();

            }
            catch (Exception)
            {
                // A failed login or request leaves the current list as it is.
            }
            finally
            {
                IsSearching = false;
            }
        }

        private UserChapterInfoDataAccess mUserChapterInfoDA = new UserChapterInfoDataAccess();
        private void SetChapterInfo()
        {
            // A filter with no BookId deletes the saved chapter for this user and the BrivenexHome
            // key, and saves nothing.
            if (string.IsNullOrEmpty(CourseWareFilter.Chapter.BookId))
            {
                mUserChapterInfoDA.DelUserChapterInfo(CommonParamter.Instance.LoginUserId, ((int)ChapterKeyType.BrivenexHome).ToString());
                return;
            }

            // Chapter ids are joined with commas, so ["a","b"] is stored as "a,b". A null or empty
            // list is stored as an empty string.
            var chatperIds = CourseWareFilter.Chapter.ChaptersId?.Count > 0
                ? string.Join(",", CourseWareFilter.Chapter.ChaptersId)
                : string.Empty;
            mUserChapterInfoDA.SaveUserChapterInfo(new UserChapterInfoModel()
            {
                BookId = CourseWareFilter.Chapter.BookId,
                BookName = CourseWareFilter.Chapter.BookName,
                ChapterId = chatperIds,
                ChapterName = CourseWareFilter.Chapter.ChapterName,
                TypeFlg = ((int)ChapterKeyType.BrivenexHome).ToString(),
                UserId = CommonParamter.Instance.LoginUserId
            });
        }

        private void GobackKeywordResult()
        {
            // Clears the keyword, shows the keyword area again and searches from page 1.
            CourseWareFilter.Keyword = string.Empty;
            ShowKeywordVisibility = true;
            DoSearched();
        }
        /// <summary>
        ///  数据清空
        /// </summary>
        public void ClearData()
        {
            // Resets every list-related property without calling the service.
            IsSearching = false;
            PageCount = 1;
            TotalCoursewares = 0;
            DisplayCourseware.Clear();
            HasSearchedResult = DisplayCourseware.Any();
            SelectedCourseware = new List<PhysicsCoursewareResponse>();
            // Only the backing field is written, so no reload starts with the filter that is
            // cleared below.
            _currentPage = 1;
            RaisePropertyChanged(() => CurrentPage);
            ShowKeywordVisibility = true;
            // The filter is cleared last, after the page and lists are already reset.
            CourseWareFilter.Clear();
        }

        /// <summary>
        ///     打开课件编辑窗口
        /// </summary>
        /// <param name="url"></param>
        /// <param name="editSessionData"></param>
        /// <param name="refreshAll"></param>
        private void ShowCefEditeWindow(string url, CalbeVanwareInfoResponse editSessionData, bool refreshAll = true)
        {
            // Each call opens a new edit window. No closing handler is attached when _needRefresh
            // is false, so closing it then reloads nothing.
            var editeWin = new CefEditeWindow();
            System.ComponentModel.CancelEventHandler closingHandler = null;
            if (_needRefresh)
            {
                closingHandler = (s, e) =>
                {
                    // The handler detaches itself on the first Closing, so the reload runs once
                    // even if closing is cancelled and tried again.
                    editeWin.Closing -= closingHandler;

                    // true clears the filter through RefreshAll, and false reloads the current
                    // page with the filter kept.
                    if (refreshAll)
                    {
                        RefreshAll();
                    }
                    else
                    {
                        UpdateSource();
                    }
                };
                editeWin.Closing += closingHandler;
            }
            editeWin.NavigateTo(url, editSessionData);
        }
        private void ShowCefWindow(string url, CalbeVanwareInfoResponse editSessionData,
            bool isEditor = false, bool refreshAll = true)
        {
            // CefWindow is a shared single instance. It has the main window as its owner for
            // playback and no owner as an editor, and SetMode(false) sets it out of class mode.
            CefWindow.Instance.Owner = isEditor ? null : Application.Current.MainWindow;
            CefWindow.Instance.SetMode(false);
            System.ComponentModel.CancelEventHandler closingHandler = null;
            closingHandler = (s, e) =>
            {
                // The handler removes itself because the shared window outlives this call. Without
                // that, each open would leave one more handler that runs on every later close.
                CefWindow.Instance.Closing -= closingHandler;
                // Nothing reloads when the window closes in class mode or when it was opened for
                // playback.
                if (CefWindow.Instance.IsOnClassMode) return;
                if (!isEditor) return;
                if (refreshAll)
                {
                    RefreshAll();
                }
                else
                {
                    UpdateSource();
                }
            };
            CefWindow.Instance.Closing += closingHandler;
            CefWindow.Instance.NavigateTo(url, editSessionData, isEditor);
        }
        private void SetCourseWareEditeStatuse(CourseWareEdite coursewareEdite)
        {
            if (coursewareEdite == null) return;
            // Only the first displayed item with the message's id changes. Ids not on the current
            // page are ignored.
            var course = DisplayCourseware.Where(a => a.Id == coursewareEdite.CourseWareId).FirstOrDefault();
            if (course != null)
                course.IsEditing = coursewareEdite.IsEdite;
        }

        private void UpdateCourseWareEditeStatuse()
        {
            // Each open edit window marks its course as editing. Nothing is set back to false
            // here.
            foreach (var win in Application.Current.Windows.OfType<CefEditeWindow>())
            {
                this.SetCourseWareEditeStatuse(new CourseWareEdite()
                {
                    CourseWareId = win.CourseId,
                    IsEdite = true
                });
            }
        }
    }
}
