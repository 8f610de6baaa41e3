/*
 * Backs a paged recycle-bin view. UpdateSource logs in, fetches one page of binned coursewares
 * from BrivenexService using the filter, sort rule, page size and current page, and replaces
 * DisplayCourseware with it. Restore, batch restore, delete and clear-all each ask for
 * confirmation, send a tracker event, call the service and then reload. Opening a courseware shows
 * it in the shared CefWindow instead. Changing SortRule or calling RefreshAll reloads from page 1,
 * and setting CurrentPage loads that page. Every successful reload empties SelectedCourseware, so
 * a batch selection lasts only until the next load.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Windows;
using lantevan.Brivenex.Commands;
using lantevan.sdk.utility;

namespace lantevan.Brivenex.ViewModels
{
    public class RecycleBinViewModel : NotificationObject
    {
        /// <summary>
        /// Prefix for the FromPos of every tracker event sent here. The sending method's name is
        /// appended to it.
        /// </summary>
        private static readonly string mClassPath = TrackerUtils.GetClassOrMethodFullPath("lantevan", "Brivenex", "ViewModels", "RecycleBinViewModel");
        private bool _isSeaching;
        private bool _selectedMode;
        private int _totalCoursewares;
        /// <summary>
        /// 当前打开的已选课件
        /// </summary>
        private List<PhysicsCoursewareResponse> _selectedCourseware = new List<PhysicsCoursewareResponse>();
        private CoursewareSort _sortRule = CoursewareSort.LastUpdateTime;
        private int _currentPage = 1;
        private int _pageCount = 1;
        /// <summary>
        /// Fixed page size of 20, passed on every fetch.
        /// </summary>
        private readonly int _pageSize = 20;
        /// <summary>
        /// Starts true before any load has run. UpdateSource then sets it from whether the fetched
        /// page had items.
        /// </summary>
        private bool _hasSearchedResult = true;
        /// <summary>
        /// Passed unchanged to every fetch. Nothing in this class alters it.
        /// </summary>
        private readonly CourseWareFilterModel _courseWareFilter = new CourseWareFilterModel();
        public ObservableCollection<PhysicsCoursewareResponse> DisplayCourseware { get; set; } =
            new ObservableCollection<PhysicsCoursewareResponse>();

        /// <summary>
        /// None of the commands has a can-execute check, so each handler guards against null, empty
        /// or unwanted input itself.
        /// </summary>
        public RecycleBinViewModel()
        {
            RefreshAllCommand = new DelegateCommand(RefreshAll);
            DeleteCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoDeleted);
            RestoreCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoRestored);
            ClearAllCommand = new DelegateCommand(DoClearedAll);
            BatchRestoreCommand = new DelegateCommand(DoBatchRestored);
            OpenCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoOpened);
        }

        /// <summary>
        /// 预览课件
        /// </summary>
        /// <param name="course"></param>
        private void DoOpened(PhysicsCoursewareResponse course)
        {
            //选择模式下点击不弹出编辑窗口
            if (_selectedMode)
            {
                return;
            }
            if (course == null)
            {
                return;
            }
            if (course.IsFolder)
            {
                return;
            }
            // The item's popup is closed before the preview window is shown.
            course.IsShowPopup = false;
            //点击课件
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx400020",
                FromPos = mClassPath + ".DoOpened",
                Params = "课件Id:" + course.Id
            });

            // The player URL for this id is built with false as its second argument and shown in
            // the shared CefWindow.
            ShowCefWindow(BrivenexService.PlayerUrl(course.Id,false), course.CoursesInfo, Visibility.Visible);
        }
        /// <summary>
        /// 批量还原课件
        /// </summary>
        private void DoBatchRestored()
        {
            // Null and empty selections both return before the confirmation dialog appears.
            if (_selectedCourseware == null)
            {
                return;
            }
            if (!_selectedCourseware.Any())
            {
                return;
            }
            if (!CustomMessageBox.Question("确定要还原选择的课件吗?", "还原"))
            {
                return;
            }
            //课件已还原
            string ids = string.Join(",", _selectedCourseware.ConvertAll(item => item.Id));
            // Params carries every selected id joined by commas, so ids A and B give "课件Id:A,B".
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx400019",
                FromPos = mClassPath + ".DoBatchRestored",
                Params = "课件Id:" + ids
            });
            //批量还原
            _selectedCourseware.ForEach(p =>
            {
                // Items are restored one at a time, and each item's Resume state is recorded. The
                // reload afterwards also empties the selection.
                BrivenexService.LogicCourses(p.Id, p.Title, false);
                StatisticsCourseWareCommand.StatisticsState(p.Id, StatisticsCourseWareState.Resume);
            });
            //更新
            UpdateSource();
        }

        /// <summary>
        /// 还原
        /// </summary>
        /// <param name="course"></param>
        private void DoRestored(PhysicsCoursewareResponse course)
        {
            if (course == null)
            {
                return;
            }
            // The popup closes even when the user then cancels the dialog.
            course.IsShowPopup = false;
            if (!CustomMessageBox.Question("确定还原此课件吗?", "还原"))
            {
                return;
            }
            //课件已还原
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx400018",
                FromPos = mClassPath + ".DoRestored",
                Params = "课件Id:" + course.Id
            });
            StatisticsCourseWareCommand.StatisticsState(course.Id, StatisticsCourseWareState.Resume);
            BrivenexService.LogicCourses(course.Id, course.Title, false);
            //更新
            UpdateSource();
        }

        /// <summary>
        /// Awaiting DeleteAll keeps the UI thread free while the whole bin is cleared.
        /// </summary>
        private async void DoClearedAll()
        {
            if (DisplayCourseware == null)
            {
                return;
            }
            if (!DisplayCourseware.Any())
            {
                return;
            }
            if (!CustomMessageBox.Question("确定清空回收站吗?", "清空"))
            {
                return;
            }
            //课件已删除
            string ids = string.Join(",", DisplayCourseware.Select(item => item.Id));
            // Only the ids on the page currently displayed are logged, while DeleteAll itself
            // takes no ids.
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx400022",
                FromPos = mClassPath + ".DoClearedAll",
                Params = "课件Id:" + ids
            });
            // The list reloads from page 1 only when DeleteAll reports success. On false, the view
            // is left as it was.
            if (await BrivenexService.DeleteAll())
            {
                RefreshAll();
            }
        }

        private void DoDeleted(PhysicsCoursewareResponse course)
        {
            if (course == null)
            {
                return;
            }
            // As in DoRestored, the popup closes even if the deletion is then cancelled.
            course.IsShowPopup = false;
            if (!CustomMessageBox.Question("确定删除此文件吗?", "删除"))
            {
                return;
            }
            //课件已删除
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx400021",
                FromPos = mClassPath + ".DoDeleted",
                Params = "课件Id:" + course.Id
            });
            // A false result skips the reload and leaves the item on screen.
            if (!BrivenexService.DeleteFolderOrCoursewares(course.Id))
            {
                return;
            }

            UpdateSource();
        }

        public void RefreshAll()
        {
            // Writes the field rather than CurrentPage, so the setter does not start a second
            // load.
            _currentPage = 1;
            UpdateSource();
        }

        /// <summary>
        /// 更新
        /// </summary>
        public async void UpdateSource()
        {
            // Because the method is async void, callers continue before the page arrives. Any
            // exception is caught here instead of reaching them.
            try
            {
                IsSearching = true;
                BrivenexService.Login();
                var ps = await BrivenexService.PhysicsBinCoursewaresAsync(_courseWareFilter, _sortRule, _pageSize, _currentPage);
                // Handles a requested page that no longer exists. For example, after restoring the
                // only item on page 3 of 3, the reply reports page 3 of 2, so page 2 is fetched
                // again. A PageCount of 0 sets the page to 0.
                if (ps.CurrentPage > ps.PageCount)
                {
                    // The field is written directly so the CurrentPage setter does not start a
                    // nested load.
                    _currentPage = ps.PageCount;
                    ps = await BrivenexService.PhysicsBinCoursewaresAsync(_courseWareFilter, _sortRule, _pageSize, _currentPage);
                }
                PageCount = ps.PageCount;
                TotalCoursewares = ps.Total;
                DisplayCourseware.ReAddRange(ps.Coursewares);
                // HasSearchedResult becomes false when the fetched page is empty.
                HasSearchedResult = DisplayCourseware.Any();
                // Resetting the selection after each load keeps it from referring to items that
                // are no longer shown.
                SelectedCourseware = new List<PhysicsCoursewareResponse>();
                // CurrentPage is announced here because _currentPage may have been clamped above
                // without going through its setter.
                RaisePropertyChanged(() => CurrentPage);

            }
            catch (Exception)
            {
                // A failed login or query leaves the current list as it was.
            }
            finally
            {
                // IsSearching is cleared on both success and failure.
                IsSearching = false;
            }
        }
        private void ShowCefWindow(string url, CalbeVanwareInfoResponse courseInfo, Visibility showClose = Visibility.Collapsed)
        {
            // The single shared CefWindow is owned by the main window and switched with
            // SetMode(false) before navigating.
            CefWindow.Instance.Owner = Application.Current.MainWindow;
            CefWindow.Instance.SetMode(false);
            CefWindow.Instance.NavigateTo(url, courseInfo);
        } 
        private void ShowCefEditeWindow(string url, CalbeVanwareInfoResponse editSessionData)
        {
            // Unlike the preview, each call creates a new CefEditeWindow.
            var edite = new CefEditeWindow();
            edite.NavigateTo(url, editSessionData);
        }

        #region ICommand

        /// <summary>
        /// 还原
        /// </summary>
        public ICommand RestoreCommand { get; set; }
        /// <summary>
        /// 批量还原
        /// </summary>
        public ICommand BatchRestoreCommand { get; set; }
        /// <summary>
        /// 刷新
        /// </summary>
        public ICommand RefreshAllCommand { get; set; }
        /// <summary>
        /// 删除
        /// </summary>
        public ICommand DeleteCommand { get; set; }

        /// <summary>
        /// 清空
        /// </summary>
        public ICommand ClearAllCommand { get; set; }

        /// <summary>
        /// 预览
        /// </summary>
        public ICommand OpenCommand { get; set; }

        #endregion

        #region 属性

        /// <summary>
        /// 批量选择模式(不能预览)
        /// </summary>
        public bool SelectedMode
        {
            get { return _selectedMode; }
            set
            {
                // Assigning the same value does nothing. A real change also discards the current
                // selection.
                if (value == _selectedMode)
                {
                    return;
                }
                _selectedMode = value;
                RaisePropertyChanged(() => SelectedMode);
                SelectedCourseware = new List<PhysicsCoursewareResponse>();
            }
        }

        /// <summary>
        /// 批量选择已选课件列表
        /// </summary>
        public List<PhysicsCoursewareResponse> SelectedCourseware
        {
            get { return _selectedCourseware; }
            set
            {
                // There is no equality check, so every assignment raises a notification, including
                // the reset after each load.
                _selectedCourseware = value;
                RaisePropertyChanged(() => SelectedCourseware);
            }
        }

        /// <summary>
        /// 排序
        /// </summary>
        public CoursewareSort SortRule
        {
            get { return _sortRule; }
            set
            {
                if (value == _sortRule)
                {
                    return;
                }
                // A new sort order restarts at page 1 with a reload. SortRule itself raises no
                // change notification.
                _sortRule = value;
                RefreshAll();
            }
        }

        /// <summary>
        /// 分页
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                // Set from each fetch result and notified every time.
                _pageCount = value;
                RaisePropertyChanged(() => PageCount);
            }
        }
        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                // Only a new page number triggers a load. Assigning the same number again is
                // ignored.
                if (value == _currentPage)
                {
                    return;
                }
                _currentPage = value;
                RaisePropertyChanged(() => CurrentPage);
                UpdateSource();
            }
        }

        /// <summary>
        /// 是否搜索过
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
        /// 课件总数
        /// </summary>
        public int TotalCoursewares
        {
            get { return _totalCoursewares; }
            set
            {
                // The total from each fetch is announced only when it differs from the previous
                // one.
                if (_totalCoursewares == value)
                {
                    return;
                }
                _totalCoursewares = value;
                RaisePropertyChanged(() => TotalCoursewares);
            }
        }
        public bool IsSearching
        {
            get { return _isSeaching; }
            set
            {
                // Raised on every set, including repeated values, so bindings see each start and
                // end of a load.
                _isSeaching = value;
                RaisePropertyChanged(() => IsSearching);
            }
        }
        #endregion

    }
}
