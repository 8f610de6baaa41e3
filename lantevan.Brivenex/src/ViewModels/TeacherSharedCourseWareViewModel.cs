/*
 * View model for a paged list of coursewares shared between teachers, with actions to publish,
 * withdraw, list or unlist each one. Every list reload goes through UpdateSource, which logs in,
 * builds the group filter from _sharedObject, asks the service for the page in _currentPage with
 * the current filter and sort, and then refills DisplayCourseware and the paging properties.
 * Reloads start from the search commands, a Chapter change on CourseWareFilter, SortRule,
 * CurrentPage, RefreshAll, and the closing of the player or editor windows. Each action on an item
 * checks the item and the class state, asks the user to confirm, calls the service, and reloads
 * only if the service reports success.
 */
using Microsoft.Practices.Prism.Commands;
using lantevan.Brivenex.Commands;
using lantevan.Brivenex.Common;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.Windows;
using lantevan.sdk.models;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using SELMELIO.Data;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Windows;

namespace lantevan.Brivenex.ViewModels
{
    public class TeacherSharedCourseWareViewModel : CourseWaresBaseViewModel
    {
        #region private field

        /// <summary>
        /// Total match count from the last response, which can be larger than the 20 items on one
        /// page.
        /// </summary>
        private int _totalCoursewares;

        /// <summary>
        /// One-based page index. DoSearched, RefreshAll and ClearData write this field directly so
        /// that the CurrentPage setter, which starts its own reload, is not triggered.
        /// </summary>
        private int _currentPage = 1;
        private int _pageCount = 1;
        private readonly int _pageSize = 20;

        /// <summary>
        /// Sort used on every request until SortRule changes it, which also restarts at page 1.
        /// </summary>
        private CoursewareSort _sortRule = CoursewareSort.LastUpdateTime;

        /// <summary>
        /// 是否有搜索的结果
        /// </summary>
        private bool _hasSearchedResult = true;

        /// <summary>
        /// False after a reload made with a non-empty keyword; set back to true by
        /// GobackKeywordResult, ClearData and any reload with an empty keyword.
        /// </summary>
        private bool _showKeywordVisibility = true;  
        /// <summary>
        /// Group selection for sharing. UpdateSource reads this field, not the property, to rebuild
        /// CourseWareFilter.LantevanSharedGroups before every request.
        /// </summary>
        private SharedObjectModel _sharedObject = new SharedObjectModel();

        /// <summary>
        /// Prefix for the FromPos value of the tracking event raised in DoEdited.
        /// </summary>
        private readonly string _classPath
            = TrackerUtils.GetClassOrMethodFullPath(nameof(lantevan), nameof(Brivenex), nameof(ViewModels), nameof(TeacherSharedCourseWareViewModel));
        /// <summary>
        /// Stores or deletes the user's chapter choice for this list, used only when
        /// ClearChapterInfo is false.
        /// </summary>
        private UserChapterInfoDataAccess mUserChapterInfoDA = new UserChapterInfoDataAccess();
        #endregion

        #region public property

        /// <summary>
        /// 查询/清除课程编辑操作队列中的xml编辑操作信息
        /// <para>true--搜索/刷新时清除课程编辑操作队列中的xml编辑操作信息</para>
        /// <para>false--搜索/刷新时保留课程编辑操作队列中的xml编辑操作信息</para>
        /// </summary>
        public bool ClearChapterInfo { get; set; } = true;

        /// <summary>
        /// 课程筛选
        /// </summary>
        public CourseWareFilterModel CourseWareFilter { get; set; } = new CourseWareFilterModel()
        {
            IsShared = true,
        };

        /// <summary>
        /// 当前显示课程
        /// </summary>
        public ObservableCollection<PhysicsCoursewareResponse> DisplayCourseware { get; set; } = new ObservableCollection<PhysicsCoursewareResponse>();

        #endregion

        #region Constuction

        public TeacherSharedCourseWareViewModel()
        {
            SearchCourseWareCommand = new DelegateCommand(DoSearched);

            RefreshAllCommand = new DelegateCommand(RefreshAll);

            //打开课件
            OpenCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoOpened);

            //编辑课件
            EditTeacherSharedCourse = new DelegateCommand<PhysicsCoursewareResponse>(DoEdited);

            Up2CalbeVanCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoUpdated2CalbeVan);

            Cancel2CalbeVanCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoCanceled2CalbeVan);

            // Time and shared-object selections do not load directly; they restart the search at
            // page 1 with whatever the filter holds at that moment.
            SelectedTimeCommand = new DelegateCommand(DoSearched);
            SelectedSharedObjectCommand = new DelegateCommand(DoSearched);

            PublishCourseCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoPublished);
            WithdrawCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoWithdrew);
            ShareCourseWithdrawCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoShareCourseWithdraw);
            
            KeywordResultGoback = new DelegateCommand(GobackKeywordResult);

            // Loads the user's groups and seeds the filter's group list before the first search.
            UpdateGroupInfo();
            // The subscription comes after UpdateGroupInfo, so setting LantevanSharedGroups during
            // construction raises no search.
            CourseWareFilter.PropertyChanged += CourseWareFilter_PropertyChanged;
        }

        /// <summary>
        /// Returns the sharing of one courseware. Folders, items not in Shared status, and calls
        /// made during class are ignored without any message. If the service call fails, nothing is
        /// reloaded and no message is shown.
        /// </summary>
        private void DoShareCourseWithdraw(PhysicsCoursewareResponse course)
        {
            if (course == null)
            {
                return;
            }

            if (course.IsFolder)//文件夹
            {
                return;
            }

            if (CommonParamter.Instance.IsInClass) return;

            if(course.Status!= CoursewareStatus.Shared)
            {
                return;
            }

            var dr = CustomMessageBox.Question($"是否退回 {course.Title} 课件的分享?");
            if (!dr) return;

            if (!BrivenexService.CancelTeacherSharedCourse(course.Id))
                return;

            UpdateSource();

            CustomMessageBox.Info($"{course.Title} 课件退回分享成功");
        }

        /// <summary>
        /// Unlike DoShareCourseWithdraw, this makes no status check and passes the course's current
        /// shared groups to the service along with its id.
        /// </summary>
        private void DoWithdrew(PhysicsCoursewareResponse course)
        {
            if (course == null) return;
            if (course.IsFolder) return;  // 文件夹不能操作退回操作
            if (CommonParamter.Instance.IsInClass) return;

            var dr = CustomMessageBox.Question("确定要退回选择的所有课件吗?");
            if (!dr) return;

            if (!BrivenexService.DoWithdrew(course.Id, course.LantevanSharedGroups))
                return;

            UpdateSource();

            CustomMessageBox.Info($"{course.Title} 课件退回成功");
        }

        /// <summary>
        /// The groups chosen in the dialog are merged with the groups the course already has, then
        /// sent for publishing. Cancelling the modal dialog makes ShowDialog return false, which
        /// ends the method.
        /// </summary>
        private void DoPublished(PhysicsCoursewareResponse course)
        {
            if (course == null) return;
            if (course.IsFolder) return;  // 文件夹不能操作上架操作
            if (CommonParamter.Instance.IsInClass) return;

            var win = new SharedObjectWindow
            {
                Owner = Application.Current.MainWindow
            };

            if (!win.ShowDialog().Value) return;

            var publishSharedGroups = win.SharedObjectViewModel.SharedGroupInfo.ToBrivenexGroupFilter(ShareGourpType.PublisherShared);
            // Dialog groups whose GroupID the course already has are dropped, and then the
            // course's own entries are added. Example: dialog {A,B} and course {B,C} give {A}
            // after the filter and {A,B,C} after the Union, so B keeps the course's entry.
            publishSharedGroups = publishSharedGroups.Where(x => course.LantevanSharedGroups.TrueForAll(c => c.GroupID != x.GroupID)).Union(course.LantevanSharedGroups).ToList();

            if (!BrivenexService.ToPublish(course.Id, publishSharedGroups))
                return;

            UpdateSource();

            CustomMessageBox.Info($"{course.Title} 课件发布成功");
        }

        /// <summary>
        /// Only a Chapter change restarts the search. Other filter properties, such as Keyword,
        /// take effect on the next reload.
        /// </summary>
        private void CourseWareFilter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(CourseWareFilter.Chapter)) return;

            DoSearched();
        }

        /// <summary>
        /// 对于课件编辑时候的数据保存在云端
        /// </summary>
        /// <param name="course"></param>
        private void DoEdited(PhysicsCoursewareResponse course)
        {
            // Editing never touches the shared original. The service first copies it, and the
            // editor opens on the copy's id. An empty copy result stops the method before any
            // tracking or statistics are recorded.
            if (CommonParamter.Instance.IsInClass) return;

            course.IsShowPopup = false;
            if (!EditeCoursewareShowInfo.GetEditeCefWin())
                return;

            var nbCourse = BrivenexService.CopyFolderOrCoursewares(course.Id, course.Title);
            if (nbCourse.IsEmpty) return;
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx400008",
                Passive = course.Id,
                FromPos = _classPath + ".DoEdited",
                Params = "课件Id:" + course.Id
            });
          
            // The copy is recorded as a Reference with an empty author, and the source as Quoted
            // with the source's author.
            Commands.StatisticsCourseWareCommand.StatisticsCreate(nbCourse.Id, nbCourse.Title, StatisticsCourseWareCreateType.Reference, course.CoursesInfo, "");
            Commands.StatisticsCourseWareCommand.StatisticsCreate(course.Id, course.Title, StatisticsCourseWareCreateType.Quoted, course.CoursesInfo, course.Author);

            // Closing the edit window calls RefreshAll, so the list shows the new copy afterwards.
            ShowCefEditeWindow(BrivenexService.EditorUrl(nbCourse.Id), course.CoursesInfo);
        }

        /// <summary>
        /// Resets to page 1 through the field, so exactly one reload runs.
        /// </summary>
        private void DoSearched()
        {
            _currentPage = 1;
            UpdateSource();
        }

        private void DoOpened(PhysicsCoursewareResponse course)
        {
            if (CommonParamter.Instance.IsInClass) return;

            if (course == null) return;

            if (course.IsFolder) return;  // 文件夹禁止打开

            course.IsShowPopup = false;
            // Player mode: the window is owned by the main window, its close button is visible,
            // and closing it does not refresh the list.
            ShowCefWindow(BrivenexService.PlayerUrl(course.Id), course.CoursesInfo, Visibility.Visible, false);

        }

        /// <summary>
        /// 上架
        /// </summary>
        private void DoUpdated2CalbeVan(PhysicsCoursewareResponse course)
        {
            if (course == null) return;
            if (course.IsFolder) return;  // 文件夹不能操作点击上架操作
            if (CommonParamter.Instance.IsInClass) return;

            var dr = CustomMessageBox.Question("确定要上架选择的所有课件吗?");
            if (!dr) return;

            // The title is sent with a fixed label and a space in front of it.
            if (!BrivenexService.ToCalbeVan(course.Id, "名师 " + course.Title))
                return;

            UpdateSource();

            CustomMessageBox.Info($"{course.Title} 课件上架成功");
        }

        /// <summary>
        /// 下架
        /// </summary>
        private void DoCanceled2CalbeVan(PhysicsCoursewareResponse course)
        {
            if (course == null) return;
            if (course.IsFolder) return;  // 文件夹不能操作下架操作
            if (CommonParamter.Instance.IsInClass) return;

            var dr = CustomMessageBox.Question("确定要下架选择的所有课件吗?");
            if (!dr) return;

            // Unlisting needs both the official course id from OfficialInfo and the shared
            // course's own id.
            if (!BrivenexService.OffCalbeVan(course.OfficialInfo.LantevanOfficalCourseId,course.Id))
                return;

            UpdateSource();

            CustomMessageBox.Info($"{course.Title} 课件下架成功");
        }

        /// <summary>
        /// ClearChapterInfo decides whether the chapter selection survives the reset. The
        /// shared-object selection is restored, and the list reloads from page 1.
        /// </summary>
        public void RefreshAll()
        {
            if (ClearChapterInfo)
            {
                CourseWareFilter.Clear();
            }
            else
            {
                CourseWareFilter.ClearWithoutChapter();
            }
       
            _currentPage = 1;

            SharedObject.Restore();

            UpdateSource();
        }

        /// <summary>
        /// Replaces the group list only when the service returns an id that is not already present.
        /// Example: with current {1,2,3}, a result of {1,2} changes nothing, while {1,4} replaces
        /// the list and resets the filter's groups.
        /// </summary>
        public void UpdateGroupInfo()
        {
            var apiInfo = LantevanService.GroupList(CommonParamter.Instance.LoginUserId);
            var apiInfoId = apiInfo.Select(p => p.GroupID);
            var viewModelInfoId = SharedObject.GroupsInfoModel.Select(p => p.GroupID);
            if (!apiInfoId.Except(viewModelInfoId).Any()) return;

            SharedObject.GroupsInfoModel = apiInfo;
            SharedObject.Restore();

            CourseWareFilter.LantevanSharedGroups = SharedObject.ToBrivenexGroupFilter(ShareGourpType.TeacherShared);
        }

        /// <summary>
        /// The method is async void, so callers do not wait for it. IsSearching is true only while
        /// the requests run and is cleared on both success and failure.
        /// </summary>
        public override async void UpdateSource()
        {
            try
            {
                IsSearching = true;

                // debug:2022-01-12 点击老师共享时自动登录 修复能列出课件后无法 删除课件，暂时修改为每次点击老师共享触发登录
                BrivenexService.Login();

                // debug: 修正页码大于总页数时的问题 <begin>
                if (!ClearChapterInfo)
                {
                    SetChapterInfo(); // 记录章节选择
                }

                CourseWareFilter.LantevanSharedGroups = _sharedObject.ToBrivenexGroupFilter(ShareGourpType.TeacherShared);
                // The groups are rebuilt from _sharedObject on every call, so selection changes
                // apply even when no group command ran.
                var response = await BrivenexService.LantevanTeacherSharedPhysicsCoursewaresAsync(CourseWareFilter, _sortRule, _pageSize, _currentPage);

                // A page that no longer exists is clamped to the last page and requested again.
                // Example: viewing page 5 when only 4 pages remain gives CurrentPage 5 > PageCount
                // 4, so page 4 is fetched and shown.
                if (response.CurrentPage > response.PageCount)
                {
                    _currentPage = response.PageCount;
                    response = await BrivenexService.LantevanTeacherSharedPhysicsCoursewaresAsync(CourseWareFilter, _sortRule, _pageSize, _currentPage);
                }
                // debug: 修正页码大于总页数时的问题 <end>

                PageCount = response.PageCount;
                TotalCoursewares = response.Total;
                // Replaces the whole collection with this page's items instead of appending.
                DisplayCourseware.ReAddRange(response.Coursewares);

                HasSearchedResult = DisplayCourseware.Any();
                // Raised by hand because _currentPage may have been clamped without going through
                // the setter.
                RaisePropertyChanged(() => CurrentPage);

                if (string.IsNullOrEmpty(CourseWareFilter.Keyword))
                {
                    ShowKeywordVisibility = true;
                }
                else
                {
                    ShowKeywordVisibility = false;
                }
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

        /// <summary>
        /// With a book selected, the chapter ids are joined with commas (["c1","c2"] becomes
        /// "c1,c2"; a null or empty list becomes an empty string) and saved for this user and list
        /// type. Without a book, the saved record for this user and list type is deleted.
        /// </summary>
        private void SetChapterInfo()
        {
            if (!string.IsNullOrEmpty(CourseWareFilter.Chapter.BookId))
            {
                var chapterString = CourseWareFilter.Chapter.ChaptersId?.Count > 0 ? string.Join(",", CourseWareFilter.Chapter.ChaptersId) : string.Empty;
                mUserChapterInfoDA.SaveUserChapterInfo(new UserChapterInfoModel()
                {
                    BookId = CourseWareFilter.Chapter.BookId,
                    BookName = CourseWareFilter.Chapter.BookName,
                    ChapterId = chapterString,
                    ChapterName = CourseWareFilter.Chapter.ChapterName,
                    TypeFlg = ((int)lantevan.Brivenex.Common.AppType.Type.teacher_shared_course_ware_list).ToString(),
                    UserId = CommonParamter.Instance.LoginUserId
                });
            }
            else
            {
                mUserChapterInfoDA.DelUserChapterInfo(CommonParamter.Instance.LoginUserId, ((int)AppType.Type.teacher_shared_course_ware_list).ToString());
            }
        }

        /// <summary>
        /// Clears the keyword and reloads from page 1, which shows the unfiltered list again.
        /// </summary>
        private void GobackKeywordResult()
        {
            CourseWareFilter.Keyword = string.Empty;
            ShowKeywordVisibility = true;
            DoSearched();
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public void ClearData()
        {
            // Resets the view state locally, with no service call.
            IsSearching = false;
            PageCount = 1;
            TotalCoursewares = 0;
            DisplayCourseware.Clear();

            HasSearchedResult = DisplayCourseware.Any();
            // Only the backing field is written, so no reload starts with the filter that is
            // cleared below.
            _currentPage = 1;
            RaisePropertyChanged(() => CurrentPage);

            ShowKeywordVisibility = true;

            CourseWareFilter.Clear();
        }

        /// <summary>
        /// 在cef窗口打开url
        /// </summary>
        /// <param name="url">要打开的url</param>
        /// <param name="showClose">是否显示播放器的关闭按钮</param>
        /// <param name="isEditor"></param>
        /// <param name="editSessionData">编辑器的session数据</param>
        private void ShowCefWindow(string url, CalbeVanwareInfoResponse editSessionData, Visibility showClose = Visibility.Collapsed, bool isEditor = false)
        {
            // The window is a shared instance, so each call attaches a new Closing handler that
            // removes itself on first use; handlers therefore do not pile up across opens. Editor
            // mode leaves the window without an owner.
            CefWindow.Instance.Owner = isEditor ? null : Application.Current.MainWindow;
            CefWindow.Instance.SetMode(false);

            // 1. 保证在关闭 CefWindow 时 不退出程序
            // 2. 如果是在编辑状态，则刷新界面
            CancelEventHandler closingHandler = null;
            closingHandler = (s, e) =>
            {
                CefWindow.Instance.Closing -= closingHandler;
                // In class mode no refresh runs, even for an editor.
                if (CefWindow.Instance.IsOnClassMode)
                {
                    // 上课模式强制在编辑器中打开，否则会触发刷新导致提前退出课堂
                    return;
                }

                if (!isEditor) return;

                // 刷新界面
                RefreshAll();
            };
            CefWindow.Instance.Closing += closingHandler;
            CefWindow.Instance.NavigateTo(url, editSessionData, isEditor);
        }

        private void ShowCefEditeWindow(string url, CalbeVanwareInfoResponse editSessionData)
        {
            // A new edit window is made on each call, and its closing always reloads the list
            // through RefreshAll.
            var editeWin = new CefEditeWindow();
            CancelEventHandler closingHandler = null;
            closingHandler = (s, e) =>
            {
                editeWin.Closing -= closingHandler;
                // 刷新界面
                RefreshAll();
            };
            editeWin.Closing += closingHandler;
            editeWin.NavigateTo(url, editSessionData);
        }
        #endregion

        #region 暴露的command属性

        public ICommand SearchCourseWareCommand { get; set; }

        public ICommand OpenCommand { get; set; }

        public ICommand RefreshAllCommand { get; set; }

        public ICommand EditTeacherSharedCourse { get; set; }

        public ICommand PublishCourseCommand { get; set; }

        public ICommand WithdrawCommand { get; set; }

        public ICommand ShareCourseWithdrawCommand { get; set; }

        public ICommand Up2CalbeVanCommand { get; set; }
        public ICommand Cancel2CalbeVanCommand { get; set; }

        public ICommand SelectedTimeCommand { get; set; }

        public ICommand SelectedSharedObjectCommand { get; set; }

        /// <summary>
        /// 搜索失败后返回开始页面
        /// </summary>
        public ICommand KeywordResultGoback { get; set; }

        #endregion

        #region pulic property

        /// <summary>
        /// Setting the same value does nothing. A new value reloads from page 1.
        /// </summary>
        public CoursewareSort SortRule
        {
            get { return _sortRule; }
            set
            {
                if (value == _sortRule) return;
                _sortRule = value;
                DoSearched();
            }
        }

        /// <summary>
        /// Raises a change on every set, even when the value is the same.
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                _pageCount = value;
                RaisePropertyChanged(() => PageCount);
            }
        }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                if (value == _currentPage) return;

                _currentPage = value;
                RaisePropertyChanged(() => CurrentPage);

                UpdateSource();
            }
        }

        /// <summary>
        /// 是否有搜索的结果
        /// </summary>
        public bool HasSearchedResult
        {
            get { return _hasSearchedResult; }
            set
            {
                _hasSearchedResult = value;
                RaisePropertyChanged(() => HasSearchedResult);
            }
        }

        /// <summary>
        /// 搜索的总结果数
        /// </summary>
        public int TotalCoursewares
        {
            get { return _totalCoursewares; }
            // Notifies only when the count actually changes.
            set
            {
                if (_totalCoursewares == value) return;
                _totalCoursewares = value;
                RaisePropertyChanged(() => TotalCoursewares);
            }
        }

        /// <summary>
        /// Assigning a new instance affects the next reload, because UpdateSource reads the backing
        /// field.
        /// </summary>
        public SharedObjectModel SharedObject
        {
            get { return _sharedObject; }
            set
            {
                _sharedObject = value;
                RaisePropertyChanged(() => SharedObject);
            }
        }


        /// <summary>
        /// 关键字查询的时候要显示的结果
        /// </summary>
        public bool ShowKeywordVisibility
        {
            get { return _showKeywordVisibility; }
            set
            {
                _showKeywordVisibility = value;
                RaisePropertyChanged(() => ShowKeywordVisibility);
            }
        }



        #endregion


    }
}
