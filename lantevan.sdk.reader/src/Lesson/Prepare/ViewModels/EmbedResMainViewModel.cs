/*
 * Backs a sliding panel that searches embedded resources page by page and opens a chosen one.
 * Construction loads the format list, picks the first format as the query format, and only then
 * subscribes to QueryParam's PropertyChanged. From then on, a change of chapter or format resets
 * to page 1, and a page change runs the search. DoSearched calls the shared-resources service with
 * the current query and refills EmbedResList and PageCount. DoPreviewed hides the panel and opens
 * the chosen item through the book reader.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using lantevan.sdk.models.LessonData;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.ViewModel;
using lantevan.sdk.reader.Enums;
using lantevan.sdk.reader.Lesson.Commands;
using SELMELIO.Threading;
using lantevan.sdk.reader.Lesson.Extensions;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.reader.Lesson.Services;
using lantevan.sdk.reader.Lesson.Services.Param;
using lantevan.sdk.reader.View.Textbook;

namespace lantevan.sdk.reader.Lesson.Prepare.ViewModels
{
    /// <summary>
    /// 嵌入资源名嵌入滑动窗口Model
    /// </summary>
   public class EmbedResMainViewModel : NotificationObject
    {
        #region API资源测试

        /// <summary>
        /// The first format is assigned before the handler is attached, so building the view model
        /// never triggers a search.
        /// </summary>
        public EmbedResMainViewModel()
        {
            SearchKeywordCommand = new DelegateCommand(DoResetPageSearched);
            PreviewResItemCommand = new DelegateCommand<EmbedResItemModel>(DoPreviewed);
            CloseCommand = new DelegateCommand(() => { IsShow = false; });

            LantevanResourceCommand res = new LantevanResourceCommand();
            EmbedResFormatList = res.GetResFormtType();//获取资源类型

            QueryParam.EmbedResFormat = EmbedResFormatList.FirstOrDefault();
            QueryParam.PropertyChanged += QueryParam_PropertyChanged;
        }

        public EmbedResMainViewModel(List<string> resType) : this()
        {
            // Keeps only formats whose Value is in resType. The default becomes the first format
            // that remains, without starting a search.
            this.EmbedResFormatList = this.EmbedResFormatList.Where(p => resType.Contains(p.Value)).ToList();
            // If no format's Value is in resType, the list is empty and EmbedResFormat becomes
            // null; DoSearched then reloads the full list before it searches.
            QueryParam.PropertyChanged -= QueryParam_PropertyChanged;
            QueryParam.EmbedResFormat = EmbedResFormatList.FirstOrDefault();
            QueryParam.PropertyChanged += QueryParam_PropertyChanged;
        }

        private void DoPreviewed(EmbedResItemModel obj)
        {
            if (obj == null) return;
            IsShow = false;
            // The panel is hidden before the lookup, so it stays hidden even if the lookup or
            // opening fails.
            ResourcesModel res = LantevanService.EmbedResInfo(obj.Id).ResInfo;

            CoursewareAnnotContentModel annot = BaseBookReader.Instance.ConvertResToAnnotModel(res);
            if (annot.ResType == (int)AnnotTypeEnum.Video2)
                annot.ResType = (int)AnnotTypeEnum.Video; // mp4视频按本地视频打开
            BaseBookReader.Instance.OpenNQRes(annot, true);
        }

        private void QueryParam_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Clearing Keyword makes DoSearched take the chapter branch. A "Keyword"
                // notification, if one is raised, has no case here and starts no extra search.
                case "Chapter":
                    QueryParam.Keyword = string.Empty;
                    DoResetPageSearched();
                    break;
                case "EmbedResFormat":
                    DoResetPageSearched();
                    break;
                case "CurrentPage":
                    DoSearched();
                    break;
            }
        }

        /// <summary>
        /// This relies on the CurrentPage setter raising "CurrentPage", which the handler turns
        /// into a search. For example, on page 3 the assignment to 1 triggers one search, while on
        /// page 1 the search is called directly, so each reset fetches once. The tracker point is
        /// recorded for every reset, including chapter and format changes.
        /// </summary>
        void DoResetPageSearched()
        {
            if (QueryParam.CurrentPage != 1)
                QueryParam.CurrentPage = 1;
            else
                DoSearched();
            TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clicksearch);
        }
        #endregion

        private int _pageCount = 1;
        /// <summary>
        ///总页数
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

        private bool _isShow;

        /// <summary>
        /// The setter records a tracker point but raises no change notification.
        /// </summary>
        private EmbedResItemModel _selectedEmbedResItem;
        public EmbedResItemModel SelectedEmbedResItem
        {
            get { return _selectedEmbedResItem; }
            set
            {
                _selectedEmbedResItem = value;
                TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clickresources);
            }
        }

        private bool _isLoading;

        public List<EmbedResFormatModel> EmbedResFormatList { get; set; }= new List<EmbedResFormatModel>();

        public ObservableCollection<EmbedResItemModel> EmbedResList { get; set; } = new ObservableCollection<EmbedResItemModel>();

        public QueryEmbedResParam QueryParam { get; set; } = new QueryEmbedResParam();

        public bool IsShow
        {
            get { return _isShow; }
            set
            {
                // The early return means assigning the same value raises no notification.
                if (value == _isShow) return;

                _isShow = value;
                RaisePropertyChanged(() => IsShow);
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        public ICommand PreviewResItemCommand { get; set; }
        public ICommand SearchKeywordCommand { get; set; }
        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// The token and format checks return before IsLoading is set, so those cases leave the
        /// list and flag untouched. A null format gets one reload of the list; if the list is still
        /// empty, the search is abandoned.
        /// </summary>
        async void DoSearched()
        {
            if (string.IsNullOrEmpty(CommonParamter.Instance.AccToken?.Token)) return;

            if (QueryParam.EmbedResFormat == null)
            {
                EmbedResFormatList = new LantevanResourceCommand().GetResFormtType();
                QueryParam.EmbedResFormat = EmbedResFormatList.FirstOrDefault();
            }
            if (QueryParam.EmbedResFormat == null) return;

            ShareResParam param = new ShareResParam()
            {
                Dzwjlx = QueryParam.EmbedResFormat.Id,
                PageNo = QueryParam.CurrentPage.ToString(),
                PageSize = QueryParam.PageSize
            };

            // A keyword takes precedence over the chapter. With a keyword the tree code is sent
            // empty; without one, the chapter's first id is sent.
            if (string.IsNullOrEmpty(QueryParam.Keyword))
            {
                param.OriTreeCode = QueryParam.Chapter.ChaptersId.FirstOrDefault();
                param.Keywords = string.Empty;
                param.Rkxd = string.Empty; //目前暂时不处理不用处理“学段”
            }
            else
            {
                param.OriTreeCode = string.Empty;
                param.Keywords = QueryParam.Keyword;
                param.Rkxd = string.Empty; //目前暂时不处理不用处理“学段”
            }

            try
            {
                IsLoading = true;
                // The service runs on a background task, and the results are applied after the
                // await.
                var res = await TaskEx.Run(() => LantevanService.SharedResourcesService(param));
                // A total of 0 is shown as one page, so a search with no results reports PageCount
                // 1 rather than 0.
                this.PageCount = (res.TotalPage == 0) ? 1 : res.TotalPage;
                // The existing collection is cleared and refilled rather than replaced, so
                // bindings to this instance keep seeing updates.
                EmbedResList.Clear();
                EmbedResList.AddRange(res.ResList);
            }
            catch (Exception)
            {
                // A failed call leaves the current list as it is.
            }
            finally
            {
                // The finally block clears the loading flag even when the service call throws.
                IsLoading = false;
            }
        }
    }
}
