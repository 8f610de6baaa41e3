/*
 * Shows a paged list of physics coursewares from one of three sources: official, group-shared or
 * school-shared. The selected source, the sort rule, the page number and CourseWareFilter together
 * drive UpdateSource, which logs in, requests one page of 20 items and refills DisplayCourseware.
 * Changing the source, the sort rule, the chapter or the page starts a reload, and the search
 * commands first return to page 1. Opening a courseware plays it in the shared CefWindow. Editing
 * copies it, records statistics and opens an editor whose closing runs RefreshAll. The shared and
 * school sources filter on groups that only UpdateGroupInfo fills, so it must run before those
 * sources are searched.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SELMELIO.Data;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Enums;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Windows;
using Microsoft.Practices.Prism.Commands;
using lantevan.Brivenex.Commands;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.Windows;

namespace lantevan.Brivenex.ViewModels
{
    public class AllSharedCourseWareViewModel : CourseWaresBaseViewModel
    {
        /// <summary>
        /// Key under which SetChapterInfo saves and deletes this user's chapter selection in the
        /// local chapter store.
        /// </summary>
        private const int ChapterTypeFlag = 1006;
        private int _totalCoursewares;
        /// <summary>
        /// One-based page requested from the service. DoSearched, RefreshAll and ClearData write
        /// this field directly so that the CurrentPage setter, which reloads, does not run.
        /// </summary>
        private int _currentPage = 1;
        private int _pageCount = 1;
        private readonly int _pageSize = 20;
        private CoursewareSort _sortRule = CoursewareSort.LastUpdateTime;
        private bool _hasSearchedResult = true;
        private bool _showKeywordVisibility = true;
        private BrivenexResourceType _fromResourceType = BrivenexResourceType.Lantevan;
        private UserChapterInfoDataAccess mUserChapterInfoDA = new UserChapterInfoDataAccess();
        /// <summary>
        /// When true, RefreshAll clears the chapter as well. When false, the chapter is kept and
        /// UpdateSource saves it through SetChapterInfo before every request.
        /// </summary>
        public bool ClearChapterInfo { get; set; } = true;
        /// <summary>
        /// Starts in the official mode, matching the default _fromResourceType of Lantevan, so the
        /// first search needs no SwitchSearch call.
        /// </summary>
        public CourseWareFilterModel CourseWareFilter { get; set; } = new CourseWareFilterModel{ IfOfficial = true };

        public ObservableCollection<PhysicsCoursewareResponse> DisplayCourseware { get; set; } = new ObservableCollection<PhysicsCoursewareResponse>();
        private readonly string _classPath = TrackerUtils.GetClassOrMethodFullPath("lantevan", "Brivenex", "ViewModels", "TeacherSharedCourseWareViewModel");

        public ICommand SearchCourseWareCommand { get; set; }
        public ICommand OpenCommand { get; set; }
        public ICommand RefreshAllCommand { get; set; }
        public ICommand EditTeacherSharedCourse { get; set; }
        public ICommand SelectedTimeCommand { get; set; }
        public ICommand SelectedSharedObjectCommand { get; set; }
        public ICommand KeywordResultGoback { get; set; }


        /// <summary>
        /// School-wide group filter used by the School source. Until UpdateGroupInfo runs it is a
        /// default model with no group ID set.
        /// </summary>
        private SharedGroupInfoModel _schoolShare = new SharedGroupInfoModel();
        /// <summary>
        /// Groups the user belongs to, loaded by UpdateGroupInfo. SwitchSearch copies this list
        /// rather than assigning it, so adding the placeholder group never changes it.
        /// </summary>
        private List<SharedGroupInfoModel> _groupShare=new List<SharedGroupInfoModel>();
        /// <summary>
        /// Placeholder group sent when the user has no groups, so the Shared filter never carries
        /// an empty group list.
        /// </summary>
        private readonly SharedGroupInfoModel _emptyGroupInfo = new SharedGroupInfoModel { GroupID = "23A6808D3F0B458D9ACFE34B63D71E92", GroupName = "meiyou", IsChecked = true, IsEditAvailable = true, IsEmpty = true };

        public AllSharedCourseWareViewModel()
        {
            SearchCourseWareCommand = new DelegateCommand(DoSearched);
            RefreshAllCommand = new DelegateCommand(RefreshAll);
            OpenCommand = new DelegateCommand<PhysicsCoursewareResponse>(DoOpened);
            EditTeacherSharedCourse = new DelegateCommand<PhysicsCoursewareResponse>(DoEdited);
            // The time and shared-object selections are read from the bound filter, so both
            // commands simply search again from page 1.
            SelectedTimeCommand = new DelegateCommand(DoSearched);
            SelectedSharedObjectCommand = new DelegateCommand(DoSearched);
            KeywordResultGoback = new DelegateCommand(GobackKeywordResult);
            // Only chapter changes reload at once; keyword and other filter fields wait for
            // SearchCourseWareCommand.
            CourseWareFilter.PropertyChanged += CourseWareFilter_PropertyChanged;

            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.YJY_GX_PHYSICS)//目前只有广西物理要有校本资源
            {
                // Goes through the property setter, so SwitchSearch(true) runs and a first search
                // starts during construction.
                FromResourceType = BrivenexResourceType.School;//用于初始化
            }
        }

        /// <summary>
        /// 退回分享
        /// </summary>
        private void DoShareCourseWithdraw(PhysicsCoursewareResponse course)
        {

            if (course == null)
                return;
            if (course.IsFolder)
                return;
            if (CommonParamter.Instance.IsInClass)
                return;

            // Only coursewares already in the Shared status can have their sharing withdrawn; any
            // other status returns before the question is asked.
            if (course.Status != CoursewareStatus.Shared) return;
            var result = CustomMessageBox.Question("是否退回 " + course.Title + " 课件的分享?");
            if (!result) return;
            var isSucess = BrivenexService.CancelTeacherSharedCourse(course.Id);
            if (!isSucess) return;

            UpdateSource();
            CustomMessageBox.Info(course.Title + " 课件退回分享成功");
        }

        private void DoWithdrew(PhysicsCoursewareResponse course)
        {
            if (course == null)
                return;
            if (course.IsFolder)
                return;
            if (CommonParamter.Instance.IsInClass)
                return;
            var result = CustomMessageBox.Question("确定要退回选择的所有课件吗?");
            if (!result) return;

            // Withdraws the courseware from all the groups it is currently shared with, passing
            // the list straight from the item.
            var isSucess = BrivenexService.DoWithdrew(course.Id, course.LantevanSharedGroups);
            if (!isSucess) return;

            UpdateSource();
            CustomMessageBox.Info(course.Title + " 课件退回成功");
        }

        private void DoPublished(PhysicsCoursewareResponse course)
        {
            if (course == null)
                return;
            if (course.IsFolder)
                return;
            if (CommonParamter.Instance.IsInClass)
                return;
            var shareWin = new SharedObjectWindow { Owner = Application.Current.MainWindow };
            if (shareWin.ShowDialog().Value == false) return;

            // Merges the newly picked groups with the existing ones. Picked groups whose GroupID
            // is already shared are dropped, and the existing list is then added. For example,
            // existing [A] and picked [A, B] give [B, A].
            var newGroupIds = shareWin.SharedObjectViewModel.SharedGroupInfo.ToBrivenexGroupFilter(ShareGourpType.PublisherShared)
                .Where(x => course.LantevanSharedGroups.TrueForAll(c => c.GroupID != x.GroupID))
                .Union(course.LantevanSharedGroups).ToList();
            var isOk = BrivenexService.ToPublish(course.Id, newGroupIds);

            if (!isOk) return;

            UpdateSource();
            CustomMessageBox.Info(course.Title + " 课件发布成功");

        }

        private void CourseWareFilter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any other filter property change is ignored here.
            if (e.PropertyName != "Chapter")
                return;
            DoSearched();
        }

        private void DoEdited(PhysicsCoursewareResponse course)
        {
            if (CommonParamter.Instance.IsInClass)
                return;

            // Closes the item's popup before the editor opens.
            course.IsShowPopup = false;

            if (!EditeCoursewareShowInfo.GetEditeCefWin())
                return;

            // Editing always works on a copy. If the copy comes back empty, nothing is tracked and
            // no editor opens.
            var newCourseWare = BrivenexService.CopyFolderOrCoursewares(course.Id,course.Title);
            if (newCourseWare.IsEmpty)
                return;


            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx400008",
                Passive = course.Id,
                FromPos = _classPath + ".DoEdited",
                Params = "课件Id:" + course.Id,
            });
            // Two statistics entries are written: the new copy counts as a Reference, and the
            // source courseware counts as Quoted together with its author.
            StatisticsCourseWareCommand.StatisticsCreate(newCourseWare.Id, newCourseWare.Title, StatisticsCourseWareCreateType.Reference, course.CoursesInfo, "");
            StatisticsCourseWareCommand.StatisticsCreate(course.Id, course.Title, StatisticsCourseWareCreateType.Quoted, course.CoursesInfo, course.Author);
            ShowCefEditeWindow(BrivenexService.EditorUrl(newCourseWare.Id), course.CoursesInfo);
        }

        private void DoSearched()
        {
            // A new query always starts on page 1. The field is set directly, so UpdateSource runs
            // only once.
            _currentPage = 1;
            UpdateSource();
        }

        private void DoOpened(PhysicsCoursewareResponse course)
        {
            if (CommonParamter.Instance.IsInClass)
                return;
            if (course == null)
                return;
            if (course.IsFolder)
                return;
            course.IsShowPopup = false;
            // Opens the player with a close button and isEditor false, so closing the player does
            // not refresh the list.
            ShowCefWindow(BrivenexService.PlayerUrl(course.Id, false), course.CoursesInfo, Visibility.Visible, false);
        }

        private void DoUpdated2CalbeVan(PhysicsCoursewareResponse course)
        {
            if (course == null)
                return;
            if (course.IsFolder)
                return;
            if (CommonParamter.Instance.IsInClass)
                return;

            var result = CustomMessageBox.Question("确定要上架选择的所有课件吗?");
            if (!result) return;
            var isSucess = BrivenexService.ToCalbeVan(course.Id, "名师 " + course.Title);
            if (!isSucess) return;

            UpdateSource();
            CustomMessageBox.Info(course.Title + " 课件上架成功");
        }

        private void DoCanceled2CalbeVan(PhysicsCoursewareResponse course)
        {
            if (course == null)
                return;
            if (course.IsFolder)
                return;
            if (CommonParamter.Instance.IsInClass)
                return;

            var result = CustomMessageBox.Question("确定要下架选择的所有课件吗?");
            if (!result) return;
            // Taking an item off the shelf needs both the official course ID from OfficialInfo and
            // the courseware's own ID.
            var isSucess = BrivenexService.OffCalbeVan(course.OfficialInfo.LantevanOfficalCourseId, course.Id);
            if (!isSucess) return;

            UpdateSource();
            CustomMessageBox.Info(course.Title + " 课件下架成功");
        }

        public void RefreshAll()
        {
            // Clear resets the whole filter, and ClearWithoutChapter keeps the chapter, matching
            // whether the chapter is saved in UpdateSource.
            if (ClearChapterInfo)
            {
                CourseWareFilter.Clear();
            }
            else
            {
                CourseWareFilter.ClearWithoutChapter();
            }
            // Applies the current source's group list and official/shared flags to the filter
            // again without searching, because the reload follows two lines below.
            SwitchSearch(false);
            _currentPage = 1;
            UpdateSource();
        }


        public void UpdateGroupInfo()
        {
            var data = LantevanService.GroupList(CommonParamter.Instance.LoginUserId);
            // The school group uses the organisation ID as its group ID.
            _schoolShare = new SharedGroupInfoModel { GroupID = CommonParamter.Instance.OrgID, GroupName = "校本" };
            _groupShare = data.Select(p => new SharedGroupInfoModel { GroupID = p.GroupID, GroupName = p.GroupName }).ToList();

            // Rebuilds the filter groups for the current source from the new data. It passes
            // false, so the caller decides when to reload.
            SwitchSearch(false);
        }

        /// <summary>
        /// Declared async void, so callers do not wait for it. IsSearching stays true from the
        /// start until the request ends or fails.
        /// </summary>
        public async override void UpdateSource()
        {
            IsSearching = true;
            try
            {
                // Login runs before every page request.
                BrivenexService.Login();
                if (!ClearChapterInfo)
                {
                    SetChapterInfo();
                }

                if (FromResourceType == BrivenexResourceType.Lantevan)
                {
                    // The official and shared branches differ only in which service query they
                    // call.
                    var page = await BrivenexService.LantevanOfficalPhysicsCoursewaresAsync(CourseWareFilter, _sortRule, _pageSize, _currentPage);

                    // 结果要是超出范围，重新查询一下
                    if (page.CurrentPage > page.PageCount)
                    {
                        // Example: on page 5 a narrower filter yields 3 pages. The server reports
                        // CurrentPage 5 > PageCount 3, so page 3 is requested instead.
                        _currentPage = page.PageCount;
                        page = await BrivenexService.LantevanOfficalPhysicsCoursewaresAsync(CourseWareFilter, _sortRule, _pageSize, _currentPage);
                    }

                    // 加载数据
                    PageCount = page.PageCount;
                    TotalCoursewares = page.Total;
                    DisplayCourseware.ReAddRange(page.Coursewares);
                    HasSearchedResult = DisplayCourseware.Any();
                    // Raised by hand because _currentPage may have been clamped above without
                    // passing through the setter.
                    RaisePropertyChanged(() => CurrentPage);
                }
                else
                {
                    // Covers both the Shared and School sources. Which groups are queried depends
                    // on the LantevanSharedGroups that SwitchSearch set.
                    var page = await BrivenexService.LantevanTeacherSharedPhysicsCoursewaresAsync(CourseWareFilter, _sortRule, _pageSize, _currentPage);

                    // 结果要是超出范围，重新查询一下
                    if (page.CurrentPage > page.PageCount)
                    {
                        _currentPage = page.PageCount;
                        page = await BrivenexService.LantevanTeacherSharedPhysicsCoursewaresAsync(CourseWareFilter, _sortRule, _pageSize, _currentPage);
                    }

                    // 加载数据
                    PageCount = page.PageCount;
                    TotalCoursewares = page.Total;
                    DisplayCourseware.ReAddRange(page.Coursewares);
                    HasSearchedResult = DisplayCourseware.Any();
                    RaisePropertyChanged(() => CurrentPage);
                }
                // The keyword-result bar is hidden while a keyword is active. GobackKeywordResult
                // clears the keyword and shows the bar again.
                if (string.IsNullOrEmpty(CourseWareFilter.Keyword))
                    ShowKeywordVisibility = true;
                else
                    ShowKeywordVisibility = false;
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

        public CoursewareSort SortRule
        {
            get
            {
                return _sortRule;
            }
            set
            {
                // Setting the same rule again does nothing. A new rule restarts from page 1 and
                // reloads.
                if (value == _sortRule) return;
                _sortRule = value;
                DoSearched();
            }
        }

        public int PageCount
        {
            get
            {
                return _pageCount;
            }
            set
            {
                _pageCount = value;
                // Raises the change on every assignment, even if the value is the same.
                RaisePropertyChanged(() => PageCount);
            }
        }

        public int CurrentPage
        {
            get
            {
                return _currentPage;
            }
            set
            {
                // Each real page change notifies the view and then reloads that page. Setting the
                // same page again is ignored.
                if (value == _currentPage) return;
                _currentPage = value;
                RaisePropertyChanged(() => CurrentPage);
                UpdateSource();
            }
        }

        public bool HasSearchedResult
        {
            get
            {
                return _hasSearchedResult;
            }
            set
            {
                _hasSearchedResult = value;
                RaisePropertyChanged(() => HasSearchedResult);
            }
        }

        public int TotalCoursewares
        {
            get
            {
                return _totalCoursewares;
            }
            set
            {
                // Only a changed total raises the notification.
                if (_totalCoursewares == value) return;
                _totalCoursewares = value;
                RaisePropertyChanged(() => TotalCoursewares);
            }
        }

        public bool ShowKeywordVisibility
        {
            get
            {
                return _showKeywordVisibility;
            }
            set
            {
                _showKeywordVisibility = value;
                RaisePropertyChanged(() => ShowKeywordVisibility);
            }
        }

        private void SwitchSearch(bool notifyUi)
        {
            // Sets the filter for the chosen source. Lantevan asks for official items with no
            // groups. Shared asks for shared items in the user's groups, or the placeholder if
            // there are none. School asks for shared items in the single school group.
            switch (_fromResourceType)
            {
                case BrivenexResourceType.Lantevan:
                    CourseWareFilter.LantevanSharedGroups.Clear();
                    CourseWareFilter.IfOfficial = true;
                    CourseWareFilter.IsShared = false;
                    break;
                case BrivenexResourceType.Shared:
                    var groups = new List<SharedGroupInfoModel>();
                    groups.AddRange(_groupShare);
                    CourseWareFilter.LantevanSharedGroups = groups;
                    if (!CourseWareFilter.LantevanSharedGroups.Any())
                    {
                        CourseWareFilter.LantevanSharedGroups.Add(_emptyGroupInfo);
                    }
                    CourseWareFilter.IfOfficial = false;
                    CourseWareFilter.IsShared = true;
                    break;
                case BrivenexResourceType.School:
                    CourseWareFilter.LantevanSharedGroups = new List<SharedGroupInfoModel> { _schoolShare };
                    CourseWareFilter.IfOfficial = false;
                    CourseWareFilter.IsShared = true;
                    break;
            }
            // Only source changes pass true, which returns to page 1 and reloads.
            if (notifyUi)
                DoSearched();
        }
        public BrivenexResourceType FromResourceType
        {
            get
            {
                return _fromResourceType;
            }
            set
            {
                // Setting the same source again does nothing. A new source rebuilds the filter and
                // searches again from page 1.
                if (value == _fromResourceType) return;
                _fromResourceType = value;
                RaisePropertyChanged(() => FromResourceType);
                SwitchSearch(true);
            }
        }

        private void SetChapterInfo()
        {
            // With no book selected, the saved chapter record for this user and key is deleted
            // instead of saved.
            if (string.IsNullOrEmpty(CourseWareFilter.Chapter.BookId))
            {
                mUserChapterInfoDA.DelUserChapterInfo(CommonParamter.Instance.LoginUserId, ChapterTypeFlag.ToString());
                return;
            }
            // Chapter IDs are stored as one comma-joined string. For example, ["a","b"] becomes
            // "a,b", and a null or empty list becomes an empty string.
            string chaptersIdsStr = CourseWareFilter.Chapter.ChaptersId?.Count > 0 ? string.Join(",", CourseWareFilter.Chapter.ChaptersId) : string.Empty;
            mUserChapterInfoDA.SaveUserChapterInfo(new UserChapterInfoModel
            {
                BookId = CourseWareFilter.Chapter.BookId,
                BookName = CourseWareFilter.Chapter.BookName,
                ChapterId = chaptersIdsStr,
                ChapterName = CourseWareFilter.Chapter.ChapterName,
                TypeFlg = ChapterTypeFlag.ToString(),
                UserId = CommonParamter.Instance.LoginUserId
            });
        }

        private void GobackKeywordResult()
        {
            // Clears the keyword and reloads page 1, so the full result set is shown again.
            CourseWareFilter.Keyword = string.Empty;
            ShowKeywordVisibility = true;
            DoSearched();
        }

        public void ClearData()
        {
            // Resets every display value to its empty state without sending any request.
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

        private void ShowCefWindow(string url, CalbeVanwareInfoResponse editSessionData, Visibility showClose = Visibility.Collapsed, bool isEditor = false)
        {
            // The editor has no owner window, while the player is owned by the main window.
            // CefWindow is a single shared instance, so both settings are applied on each call.
            CefWindow.Instance.Owner = isEditor ? null : Application.Current.MainWindow;
            CefWindow.Instance.SetMode(false);

            // The handler removes itself on the first Closing, so handlers do not pile up across
            // repeated openings of the same CefWindow.
            CancelEventHandler closingHandler = null;
            closingHandler = (s, e) =>
            {
                CefWindow.Instance.Closing -= closingHandler;

                // Closing while in class mode, or closing a non-editor session, leaves the list as
                // it is. Only a closed editor session triggers RefreshAll.
                if (CefWindow.Instance.IsOnClassMode)
                    return;

                if (!isEditor)
                    return;

                RefreshAll();

            };
            CefWindow.Instance.Closing += closingHandler;
            CefWindow.Instance.NavigateTo(url, editSessionData, isEditor);
        }

        private void ShowCefEditeWindow(string url, CalbeVanwareInfoResponse editSessionData)
        {
            // Each edit gets its own editor window. Its one-time closing handler runs RefreshAll
            // so the newly copied courseware shows in the list.
            var editeWin = new CefEditeWindow();
            CancelEventHandler closingHandler = null;
            closingHandler = (s, e) =>
            {
                editeWin.Closing -= closingHandler;
                RefreshAll();
            };
            editeWin.Closing += closingHandler;
            editeWin.NavigateTo(url, editSessionData);
        }
    }
}
