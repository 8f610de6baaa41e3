/*
 * Fetches one page at a time of courseware that matches a filter created with IfOfficial set, and
 * exposes that page, the totals and per-item commands for binding. Search, sort, chapter and page
 * changes all lead to UpdateSource. UpdateSource logs in, may save the chapter choice, requests
 * the page and refills DisplayCourseware. Search-style entry points reset the page to 1 through
 * the backing field first, so only one reload runs. Rename, withdraw and edit call BrivenexService
 * and then reload, while open and edit show embedded browser windows whose Closing handlers can
 * start a further reload.
 */
using SELMELIO.Controls;
using Microsoft.Practices.Prism.Commands;
using lantevan.Brivenex.Commands;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.Windows;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SELMELIO.Windows;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Data;
using SELMELIO.Models;

namespace lantevan.Brivenex.ViewModels
{
    /// <summary>
    /// 电子课本课件模块
    /// </summary>
    public class LantevanOfficialCourseWareViewModel : CourseWaresBaseViewModel
    {
        /// <summary>
        /// 总课件数
        /// </summary>
        private int _totalCoursewares;
        
        /// <summary>
        /// 当前页
        /// </summary>
        private int _currentPage = 1;

        /// <summary>
        /// 页数
        /// </summary>
        private int _pageCount = 1;

        /// <summary>
        /// 每页大小
        /// </summary>
        private readonly int _pageSize = 20;

        /// <summary>
        /// 排序规则
        /// </summary>
        private CoursewareSort _sortRule = CoursewareSort.LastUpdateTime;

        /// <summary>
        /// 已搜索到结果
        /// </summary>
        private bool _hasSearchedResult = true;

        /// <summary>
        /// 是否显示关键字的
        /// </summary>
        private bool _showKeywordVisibility = true;

        /// <summary>
        /// 是否清空章节信息
        /// </summary>
        public bool ClearChapterInfo { get; set; } = true;

        /// <summary>
        /// 教材过滤器
        /// </summary>
        public CourseWareFilterModel CourseWareFilter { get; set; } = new CourseWareFilterModel { IfOfficial = true };

        /// <summary>
        /// 显示的课件列表
        /// </summary>
        public ObservableCollection<PhysicsCoursewareResponse> DisplayCourseware { get; set; } = new ObservableCollection<PhysicsCoursewareResponse>();

        /// <summary>
        /// Prefix for the FromPos value of every tracking event raised in this class; the calling
        /// method's name is appended to it.
        /// </summary>
        readonly string mClassPath = TrackerUtils.GetClassOrMethodFullPath("lantevan", "Brivenex", "ViewModels", "LantevanOfficialCourseWareViewModel");
        /// <summary>
        /// Saves or deletes the current user's chapter selection for the textbook-filter type; only
        /// SetChapterInfo uses it.
        /// </summary>
        UserChapterInfoDataAccess mUserChapterInfoDA = new UserChapterInfoDataAccess();
        /// <summary>
        /// 构造
        /// </summary>
        public LantevanOfficialCourseWareViewModel()
        {
            // Search and the upload-time selection share DoSearched, so both restart from page 1.
            SearchCourseWareCommand = new DelegateCommand(DoSearched);
            RefreshAllCommand = new DelegateCommand(RefreshAll);
            OpenCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoOpened);
            EditCalbeVan = new DelegateCommand<PhysicsCoursewareResponse>(DoEdited);
            RenameCalbeVanCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoRename);
            SelectedTimeCommand = new DelegateCommand(DoSearched);
            Cancel2CalbeVanCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoCanceled2CalbeVan);
            KeywordResultGoback = new DelegateCommand(GobackKeywordResult);

            // Only the filter instance created at construction is watched; replacing
            // CourseWareFilter later leaves the new instance unwatched.
            CourseWareFilter.PropertyChanged += CourseWareFilter_PropertyChanged;
        }

        private void CourseWareFilter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other filter changes such as the keyword do not reload by themselves; they take
            // effect on the next explicit search.
            if (e.PropertyName != "Chapter") return;

            DoSearched();
        }

        /// <summary>
        /// 重命名课件
        /// </summary>
        /// <param name="course"></param>
        private void DoRename(PhysicsCoursewareResponse course)
        {
            if (course == null)
                return;

            // Closes the item's popup before the modal dialog opens.
            course.IsShowPopup = false;

            var win = new InputDialog("重命名", course.Title);
            // A cancelled or closed dialog yields false, which ends the rename.
            if (!win.ShowDialog().GetValueOrDefault(false)) return;

            if (string.IsNullOrEmpty(win.Answer)) return;
            // An empty name or an unchanged title skips the service call.
            if (win.Answer == course.Title) return;

            var id = BrivenexService.RenameFolderOrCourse(course.Id, win.Answer);
            // An empty id from the service means the rename did not go through, so the list is not
            // reloaded.
            if (id.IsEmpty) return;

            UpdateSource();
        }

        /// <summary>
        /// 取消发布
        /// </summary>
        /// <param name="course"></param>
        private void DoCanceled2CalbeVan(PhysicsCoursewareResponse course)
        {
            if (course == null) return;

            // Folders cannot be withdrawn, only single courseware items.
            if (course.IsFolder) return;

            // Withdrawing is blocked while a class is in progress, as are opening and editing.
            if (SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsInClass)
                return;

            var ret = CustomMessageBox.Question("确定要下架选择的所有课件吗?", "确认", "取消");
            if (!ret) return;

            // The service needs both the listed item's id and its origin course id; on failure
            // nothing reloads and no success message shows.
            if (!BrivenexService.OffCalbeVan(course.Id, course.OfficialInfo.OriginCourseId)) return;

            // The reload is started, not awaited, before the success message appears.
            UpdateSource();
            CustomMessageBox.Info(course.Title + " 课件下架成功");
        }

        /// <summary>
        /// 编辑已发布课件
        /// </summary>
        /// <param name="course"></param>
        private void DoEdited(PhysicsCoursewareResponse course)
        {
            if (SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsInClass)
                return;

            course.IsShowPopup = false;

            // If the editor window cannot be obtained, nothing is copied.
            if (!EditeCoursewareShowInfo.GetEditeCefWin())
                return;
            //复制课件
            var copyCourse = BrivenexService.CopyFolderOrCoursewares(course.Id, course.Title);
            if (copyCourse.IsEmpty) return;//复制失败

            // The event records the source item as Passive and the new copy's id in Params.
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx400008",
                Passive = course.Id,
                FromPos = mClassPath + ".DoEdited",
                Params = "课件Id:" + copyCourse.Id
            });
            // The copy is recorded as created by reference, carrying the source item's course
            // info.
            StatisticsCourseWareCommand.StatisticsCreate(copyCourse.Id, copyCourse.Title, StatisticsCourseWareCreateType.Reference
                                              , course.CoursesInfo, "");
            // The editor opens on the copy, not on the published item, and the list reloads when
            // that window closes.
            ShowCefEditeWindow(BrivenexService.EditorUrl(copyCourse.Id), course.CoursesInfo);
        }

        /// <summary>
        /// 主动点击搜索时
        /// </summary>
        private void DoSearched()
        {
            // The keyword is read with a null-conditional, so a null filter still produces a log
            // entry with an empty keyword.
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx400005",
                FromPos = mClassPath + ".DoSearched",
                Params = "关键字:" + CourseWareFilter?.Keyword
            });
            // Written to the field rather than CurrentPage so the setter does not start a second
            // reload.
            _currentPage = 1;
            UpdateSource();
        }

        /// <summary>
        /// 打开课件
        /// </summary>
        /// <param name="course"></param>
        private void DoOpened(PhysicsCoursewareResponse course)
        {
            if (SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsInClass)
                return;

            if (course == null) return;
            if (course.IsFolder) return;

            course.IsShowPopup = false;
            // Opens the player in the shared window without editor mode, so closing it does not
            // reload the list.
            ShowCefWindow(BrivenexService.PlayerUrl(course.Id, false, 0, 0), course.CoursesInfo);
        }

        /// <summary>
        /// 刷新全部
        /// </summary>
        public void RefreshAll()
        {
            // With ClearChapterInfo off, the chapter selection survives the refresh, and
            // UpdateSource saves it again.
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

        /// <summary>
        /// 重写获取课件资源
        /// </summary>
        public override async void UpdateSource()
        {
            // Control returns to the caller at the first await; IsSearching stays true until this
            // call finishes.
            IsSearching = true;
            try
            {
                // A login is attempted before every request.
                BrivenexService.Login();
                // The chapter selection is persisted only in the mode that keeps it across
                // refreshes.
                if (!ClearChapterInfo)
                    SetChapterInfo();
                var ret = await BrivenexService.LantevanOfficalPhysicsCoursewaresAsync(CourseWareFilter, _sortRule, _pageSize, _currentPage);
                // If the requested page is past the end, the page is clamped to the last one and
                // fetched again. For example, page 5 is requested after items were removed and
                // only 4 pages remain, so page 4 is fetched.
                if (ret.CurrentPage > ret.PageCount)
                {
                    _currentPage = ret.PageCount;
                    ret = await BrivenexService.LantevanOfficalPhysicsCoursewaresAsync(CourseWareFilter, _sortRule, _pageSize, _currentPage);
                }

                PageCount = ret.PageCount;
                TotalCoursewares = ret.Total;
                DisplayCourseware.ReAddRange(ret.Coursewares);
                // An empty page sets HasSearchedResult to false.
                HasSearchedResult = DisplayCourseware.Any();
                // Raised here because _currentPage may have been changed through the field, which
                // notifies nothing by itself.
                RaisePropertyChanged(() => CurrentPage);
                #region 是否显示关键字
                // The keyword area is shown when no keyword is set and hidden while a keyword
                // search is active.
                if (string.IsNullOrEmpty(CourseWareFilter.Keyword))
                {
                    ShowKeywordVisibility = true;
                }
                else
                {
                    ShowKeywordVisibility = false;
                }
                #endregion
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
        /// 设置章节信息
        /// </summary>
        void SetChapterInfo()
        {
            // Without a book there is nothing to keep, so any stored selection for this user and
            // filter type is removed.
            if (string.IsNullOrEmpty(CourseWareFilter.Chapter.BookId))
            {
                mUserChapterInfoDA.DelUserChapterInfo(SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.LoginUserId, ((int)TypeEnum.TextBookCourseWareFilter).ToString());
                return;
            }

            // Chapter ids are joined with commas, so ids 3 and 7 give "3,7"; a null or empty list
            // gives an empty string.
            var chapterIds = CourseWareFilter.Chapter.ChaptersId?.Count > 0 ? string.Join(",", CourseWareFilter.Chapter.ChaptersId) : string.Empty;

            mUserChapterInfoDA.SaveUserChapterInfo(new UserChapterInfoModel()
            {
                BookId = CourseWareFilter.Chapter.BookId,
                BookName = CourseWareFilter.Chapter.BookName,
                ChapterId = chapterIds,
                ChapterName = CourseWareFilter.Chapter.ChapterName,
                TypeFlg = ((int)TypeEnum.TextBookCourseWareFilter).ToString(),
                UserId = SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.LoginUserId,
            });
        }

        /// <summary>
        /// 返回到搜索关键字之前
        /// </summary>
        private void GobackKeywordResult()
        {
            // Clearing the keyword does not reload by itself because the filter handler ignores
            // it, so DoSearched is called explicitly.
            CourseWareFilter.Keyword = string.Empty;
            ShowKeywordVisibility = true;
            DoSearched();
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        public void ClearData()
        {
            // Resets the view to an empty first page without contacting the service.
            IsSearching = false;
            PageCount = 1;
            TotalCoursewares = 0;
            DisplayCourseware.Clear();
            HasSearchedResult = DisplayCourseware.Any();
            // This is set last, after PageCount is reset. Only the backing field is written, so no
            // reload starts with the filter that is cleared below.
            _currentPage = 1;
            RaisePropertyChanged(() => CurrentPage);

            ShowKeywordVisibility = true;
            CourseWareFilter.Clear();
        }

        /// <summary>
        /// 显示CEF编辑
        /// </summary>
        private void ShowCefEditeWindow(string url, CalbeVanwareInfoResponse editSessionData)
        {
            // A new editor window is created on each call, so each window gets its own handler.
            var editeWin = new CefEditeWindow();
            CancelEventHandler closingHandler = null;
            // The handler detaches itself on the first Closing, so each window triggers at most
            // one reload.
            closingHandler = (s, e) =>
            {
                editeWin.Closing -= closingHandler;

                UpdateSource();
            };
            editeWin.Closing += closingHandler;

            editeWin.NavigateTo(url, editSessionData);
        }

        /// <summary>
        /// 显示CEF窗口
        /// </summary>
        private void ShowCefWindow(string url, CalbeVanwareInfoResponse editSessionData, bool isEditor = false)
        {
            // Player windows are owned by the main window, and editor windows get no owner.
            CefWindow.Instance.Owner = isEditor ? null : Application.Current.MainWindow;
            CefWindow.Instance.SetMode(false);

            // CefWindow.Instance is shared, so the handler removes itself on the first Closing to
            // keep handlers from piling up across opens.
            CancelEventHandler closingHandler = null;
            closingHandler = (s, e) =>
            {
                CefWindow.Instance.Closing -= closingHandler;

                // Closing while in class mode never reloads.
                if (CefWindow.Instance.IsOnClassMode)
                    return;

                //如果当前的窗口状态为非编辑状态,忽略后续的事件
                if (!isEditor)
                    return;

                UpdateSource();
            };
            CefWindow.Instance.Closing += closingHandler;
            CefWindow.Instance.NavigateTo(url, editSessionData, isEditor);
        }

        #region 数据绑定

        /// <summary>
        /// 搜索课件命令
        /// </summary>
        public ICommand SearchCourseWareCommand { get; set; }

        /// <summary>
        /// 打开课件命令
        /// </summary>
        public ICommand OpenCommand { get; set; }

        /// <summary>
        /// 刷新课件命令
        /// </summary>
        public ICommand RefreshAllCommand { get; set; }

        /// <summary>
        /// 编辑课件命令
        /// </summary>
        public ICommand EditCalbeVan { get; set; }

        /// <summary>
        /// 选择上传时间命令
        /// </summary>
        public ICommand SelectedTimeCommand { get; set; }

        /// <summary>
        /// 重命名课件命令
        /// </summary>
        public ICommand RenameCalbeVanCommand { get; set; }

        /// <summary>
        /// 返回搜索关键字之前命令
        /// </summary>
        public ICommand KeywordResultGoback { get; set; }

        /// <summary>
        /// 取消发布时命令
        /// </summary>
        public ICommand Cancel2CalbeVanCommand { get; set; }

        /// <summary>
        /// 排序规则
        /// </summary>
        public CoursewareSort SortRule
        {
            get { return _sortRule; }
            set
            {
                // Only a real change reloads, and it restarts at page 1 through DoSearched.
                if (value == _sortRule) return;
                _sortRule = value;
                DoSearched();
            }
        }

        /// <summary>
        /// 页数
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                // Notifies on every set, even when the value is unchanged.
                _pageCount = value;
                RaisePropertyChanged(() => PageCount);
            }
        }

        /// <summary>
        /// 当前页数
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                // Setting the same page does nothing; otherwise the new page loads, and
                // UpdateSource may clamp it if it is past the end.
                if (value == _currentPage)
                    return;

                _currentPage = value;
                RaisePropertyChanged(() => CurrentPage);
                UpdateSource();
            }
        }

        /// <summary>
        /// 已经搜索到结果
        /// </summary>
        public bool HasSearchedResult
        {
            get { return _hasSearchedResult; }
            set
            {
                // Notifies on every set, including an unchanged value.
                _hasSearchedResult = value;
                RaisePropertyChanged(() => HasSearchedResult);
            }
        }

        /// <summary>
        /// 总课件数
        /// </summary>
        public int TotalCoursewares
        {
            get { return _totalCoursewares; }
            set
            {
                // Unlike PageCount, this notifies only when the value changes.
                if (_totalCoursewares == value) return;
                _totalCoursewares = value;
                RaisePropertyChanged(() => TotalCoursewares);
            }
        }

        /// <summary>
        /// 是否显示关键字
        /// </summary>
        public bool ShowKeywordVisibility
        {
            get { return _showKeywordVisibility; }
            set
            {
                // Notifies on every set; UpdateSource, ClearData and GobackKeywordResult all write
                // it.
                _showKeywordVisibility = value;
                RaisePropertyChanged(() => ShowKeywordVisibility);
            }
        }

        #endregion
    }
}
