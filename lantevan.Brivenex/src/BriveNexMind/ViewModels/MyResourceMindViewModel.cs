/*
 * Backs a resource picker window. It queries the current user's resources for one book chapter,
 * one page at a time, and keeps the result in MyResource for binding. It can also hand a chosen
 * item to the owner's embedded browser. Every fetch goes through UpdateSource, which reads the
 * filter's chapter, the keyword, the type list and the current page, then replaces MyResource and
 * PageCount. Searching, changing the page or assigning a new Chapter to the filter each lead to a
 * fetch; typing a keyword alone does not. The window builds this view model on load and passes
 * itself in, so that inserting an item can close it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SELMELIO.Enums;
using SELMELIO.LantevanUtility;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.BriveNexMind.Views;
using lantevan.Brivenex.Windows;

namespace lantevan.Brivenex.BriveNexMind.ViewModels
{
    public class MyResourceMindViewModel : NotificationObject
    {
        /// <summary>
        /// Page numbers are 1-based; UpdateSource sends this value as PageNo.
        /// </summary>
        private int _currentPage = 1;

        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                if (value == _currentPage)
                {
                    return;
                }

                _currentPage = value;
                RaisePropertyChanged(() => CurrentPage);
                // Changing the page fetches again at once. Setting the same page returns early, so
                // a binding that writes back the same value causes no extra request.
                UpdateSource();
            }
        }

        private int _pageCount = 1;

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
        /// Fixed at 20 items per request and sent as a string.
        /// </summary>
        private readonly int _pageSize = 20;

        /// <summary>
        /// UpdateSource reads this as Title. The setter only notifies, so a new keyword takes
        /// effect on the next search or page change.
        /// </summary>
        private string _keyword = string.Empty;

        public string Keyword
        {
            get { return _keyword; }
            set
            {
                _keyword = value;
                RaisePropertyChanged(() => Keyword);
            }
        }

        private PlayerResourceModel _myResource = new PlayerResourceModel();

        public PlayerResourceModel MyResource
        {
            get { return _myResource; }
            set
            {
                _myResource = value; 
                RaisePropertyChanged(() => MyResource);
            }
        }

        /// <summary>
        /// Its PropertyChanged is watched from the constructor, and only a newly assigned Chapter
        /// starts a search.
        /// </summary>
        public CourseWareFilterModel CourseWareFilter { get; set; } = new CourseWareFilterModel();

        public ICommand SearchCommand { get; set; }
        public ICommand InsertSelectedCommand { get; set; }
        
        private MyResourceMindWindow _view;
        /// <summary>
        /// Comma-separated type list sent as Dzwjlx. It matches the window's default, and the
        /// three-argument constructor overwrites it.
        /// </summary>
        private string _resType = "02,05";
        public MyResourceMindViewModel()
        {
            SearchCommand = new DelegateCommand(DoSearched);
            // The bound parameter must be an OnlineResource; DoInserted ignores a null parameter.
            InsertSelectedCommand = new DelegateCommand<OnlineResource>(DoInserted);
            CourseWareFilter.PropertyChanged += CourseWareFilter_PropertyChanged;
        }

        public MyResourceMindViewModel(CalbeVanwareInfoResponse courseInfo, string resType, MyResourceMindWindow view):this()
        {
            // Assigning a new Chapter raises its change while _resType still holds the default.
            // The handler therefore fetches once before this constructor's own UpdateSource
            // repeats the fetch with the given type list. Only the single chapter id from
            // courseInfo is kept.
            CourseWareFilter.Chapter = new ChaptersInfo
            {
                BookId = courseInfo.BookId,
                BookName = courseInfo.BookName,
                ChapterName = courseInfo.ChapterName,
                ChaptersId = new List<string>
                {
                    courseInfo.ChapterId,
                }
            };
            _resType = resType;
            _view = view;
            UpdateSource();
        }

        private void CourseWareFilter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a replaced Chapter object counts; editing fields inside the existing chapter
            // raises nothing on the filter.
            if(e.PropertyName != "Chapter")
            {
                return;
            }
            DoSearched();
        }

        private void DoSearched()
        {
            // Writes the field instead of CurrentPage, so the setter does not fetch a second time;
            // UpdateSource then reports the reset page to the view.
            _currentPage = 1;
            UpdateSource();
        }

        private void DoInserted(OnlineResource selectedItem)
        {
            if (selectedItem == null)
            {
                return;
            }

            // Backslashes are doubled and single quotes escaped so the JSON survives inside the
            // single-quoted JavaScript string literal below. For example, a quote in a title
            // becomes \' and the script reads it back as a plain quote.
            var json = JsonConvert.SerializeObject(selectedItem).Replace("\\", "\\\\").Replace("'", "\\'");
            // The owner's type decides which browser receives the call: a CefWindow goes through
            // its shared Instance, a CefEditeWindow through the window's mOwner field.
            if (_view?.Owner is CefWindow)
            {
                CefWindow.Instance.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(string.Format("get_rj_resource('{0}')", json), null, 0);
            }
            else if (_view?.Owner is CefEditeWindow)
            {
                (_view?.mOwner as CefEditeWindow).cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(string.Format("get_rj_resource('{0}')", json), null, 0);
            }
            // The window closes after any branch, including when the owner is neither type.
            _view?.Close();
        }

        private void UpdateSource()
        {
            // Requires CourseWareFilter.Chapter to be set; with no chapter ids, OriTreeCode is
            // null.
            var param = new ShareResParam
            {
                UserId = BrivenexService.Login().Uid,
                PageSize = _pageSize.ToString(),
                PageNo = _currentPage.ToString(),
                TbId = CourseWareFilter.Chapter.BookId,
                OriTreeCode = CourseWareFilter.Chapter.ChaptersId.FirstOrDefault(),
                Dzwjlx = _resType,
                Title = _keyword,
            };

            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.WeiJia)
            {
                // On this branch the type list is mapped through WeiJiaConstValue before it is
                // sent.
                param.Dzwjlx = WeiJiaConstValue.GetWeiJiaDzwjlx(param.Dzwjlx);
            }

            string json = LantevanService.MyResourcesService(param);
            var res = JsonConvert.DeserializeObject<PlayerResourceModel>(json);
            // Each item's play URL is processed with that item's own book id and source type, plus
            // the response-wide UPath, before binding.
            res.ResList.ForEach(p => p.UnEncryptPlayUrl(p.Tbid, p.ResSourceType, res.UPath));
            MyResource = res;
            // A result reporting 0 pages still shows page 1 of 1.
            PageCount = res.Totalpage == 0 ? 1 : res.Totalpage;
            // Raised because DoSearched bypasses the setter, so a page reset to 1 still reaches
            // the view.
            RaisePropertyChanged(() => CurrentPage);
        }
    }
}
