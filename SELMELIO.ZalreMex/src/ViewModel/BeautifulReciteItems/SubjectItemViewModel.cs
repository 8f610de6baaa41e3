/*
 * Provides a two-level paged browser over a film list, in 12-item pages: a page of list items and,
 * for the selected item, a page of its resources. Setting CurrentPage reloads the list, while
 * setting SelectedItem or CurrentPage2 reloads the resources. HomePageVisibility switches between
 * the list view and the resource view, and SecondPageVisibility is always its inverse.
 * HeaderCommand returns to the list and clears the selection. PlayCommand adds a resource to the
 * play history, or starts a login first if the user is not logged in.
 */
using System.Collections.Generic;
using System.Linq;
using SELMELIO.ZalreMex.ViewModel.BRecite;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.ViewModel;
using SELMELIO.ZalreMex.Commands;
using SELMELIO.ZalreMex.Extensions;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.ViewModel.Player;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Commands;
using SELMELIO.ZalreMex.ViewModel.BeautifulReciteItems;
using System.Windows;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.ZalreMex.ViewModel.BeautifulReciteItems
{
    public class SubjectItemViewModel : NotificationObject
    {
        /// <summary>
        /// 当前页码
        /// </summary>
        private int _currentPage;
        public DelegateCommand<BResViewModel> PlayCommand { get; set; }

        /// <summary>
        /// The setter raises no change notification, so InitData clears and refills this same
        /// collection in place rather than replacing it.
        /// </summary>
        private ObservableCollection<ActivityViewModel> _subJectList;
        /// <summary>
        /// 专题列表
        /// </summary>
        public ObservableCollection<ActivityViewModel> SubJectList
        {
            get { return _subJectList; }
            set
            {
                _subJectList = value;
            }
        }

        private ObservableCollection<BResViewModel> _subResList;

        public ObservableCollection<BResViewModel> SubResList
        {
            get { return _subResList; }
            set
            {
                _subResList = value; this.RaisePropertyChanged(() => SubResList);
            }
        }

        //总页面数量
        private int _pageCount;
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                _pageCount = value;
                this.RaisePropertyChanged(() => this.PageCount);
            }
        }

        public int CurrentPage
        {
            get
            {
                return this._currentPage;
            }
            set
            {
                // Without this guard, re-assigning the same page would fetch the list again.
                if (value == this._currentPage)
                {
                    return;
                }
                this._currentPage = value;
                this.RaisePropertyChanged(() => this.CurrentPage);
                this.InitData();
            }
        }

        private int mCurrentPage2;
        public int CurrentPage2
        {
            get
            {
                return this.mCurrentPage2;
            }

            set
            {
                if (value == this.mCurrentPage2)
                {
                    return;
                }
                this.mCurrentPage2 = value;
                this.RaisePropertyChanged(() => this.CurrentPage2);
                this.InitResData();
            }
        }

        private int mPageCount2;
        /// <summary>
        /// 总页面数量
        /// </summary>
        public int PageCount2
        {
            get
            {
                return mPageCount2;
            }
            set
            {
                mPageCount2 = value;
                this.RaisePropertyChanged(() => this.PageCount2);
            }
        }
        private ActivityViewModel mSelectedItem;

        public ActivityViewModel SelectedItem
        {
            get
            {
                return mSelectedItem;
            }
            set
            {
                // A new item first loads resources at the current CurrentPage2 and then resets to
                // page 1, which reloads only if the page was not already 1. For example, leaving
                // page 3 of one subject loads page 3 of the new one and then page 1.
                if (mSelectedItem != value)
                {
                    mSelectedItem = value;
                    this.InitResData();
                    this.CurrentPage2 = 1;
                }
                else
                {
                    mSelectedItem = value;
                }
                this.RaisePropertyChanged(() => this.SelectedItem);
            }
        }

        public SubjectItemViewModel()
        {
            // Backing fields are set directly because the setters would trigger loads before the
            // collections exist.
            this._currentPage = 1;
            this._pageCount = 1;
            this.mCurrentPage2 = 1;
            this.mPageCount2 = 1;
            this.SubResList = new ObservableCollection<BResViewModel>();
            // This must exist before InitData runs below, since InitData clears it.
            this._subJectList = new ObservableCollection<ActivityViewModel>();
            // A placeholder selection, so the first real item passed to the setter counts as a
            // change. mHomePageVisibility starts at its default, Visible, so the list view shows
            // first.
            this.mSelectedItem = new ActivityViewModel();
            this.InitData();
            this.PlayCommand = new DelegateCommand<BResViewModel>(DoPlay);
            // This acts only while the resource view is showing. Setting SelectedItem to null
            // makes InitResData return early, so page 2 resets to 1 without fetching anything.
            this.HeaderCommand = new DelegateCommand(() =>
                {
                    if (this.HomePageVisibility != System.Windows.Visibility.Visible)
                    {
                        this.HomePageVisibility = System.Windows.Visibility.Visible;
                        this.SelectedItem = null;
                    }                 
                });
        }

        private void InitData()
        {
            this.SubJectList.Clear();

            // Fetches list page _currentPage with 12 items per page.
            SubJectList.AddRange(SubjectRequestCommand.SubjectOrActivityList(Resource.归一育人_电影列表, _currentPage, 12));

            // The total page count comes from the first returned item, so an empty page leaves
            // PageCount and the visibility unchanged.
            var subject = this.SubJectList.FirstOrDefault();
            if (subject == null)
                return;
            this.PageCount = subject.PageCount;
            this.HomePageVisibility = Visibility.Visible;
        }

        private void InitResData()
        {
            // A null selection, as set by HeaderCommand, loads nothing and keeps the current view.
            if (this.SelectedItem == null)
                return;
            this.SubResList.Clear();
            var resModel = BeautifulReciteCommand.SubjectOrActivityResource(SelectedItem.Id,Resource.归一育人_电影列表, this.CurrentPage2, 12);
            this.SubResList.AddRange(resModel.ResList);
            // A zero or negative count from the service keeps the previous PageCount2.
            if (resModel.PageCount > 0)
            {
                this.PageCount2 = resModel.PageCount;
            }
            // Showing resources hides the list view and, through the setter, reveals the second
            // page.
            this.HomePageVisibility = Visibility.Collapsed;
        }

        //播放
        private void DoPlay(BResViewModel selectedModel)
        {
            if (selectedModel == null)
                return;
            // When the user is not logged in, this only starts the login, so the user must invoke
            // play again afterwards.
            if (!CommonParamter.Instance.IsLogin)
            {
                LoginCommand.UserLogin();
                return;
            }
            var model = selectedModel.ToPlayList();
            PlayHistoryViewModel.Instance.AddSong(model);
        }

        public System.Windows.Input.ICommand HeaderCommand { get; set; }

        private Visibility mHomePageVisibility;

        public Visibility HomePageVisibility
        {
            get { return mHomePageVisibility; }
            set
            {
                if (value == mHomePageVisibility)
                    return;
                mHomePageVisibility = value;
                RaisePropertyChanged(() => HomePageVisibility);
                // SecondPageVisibility is derived from this value and has no setter of its own, so
                // its change is raised here.
                RaisePropertyChanged(() => SecondPageVisibility);
            }
        }

        /// <summary>
        /// Visible maps to Collapsed, and both Collapsed and Hidden map to Visible.
        /// </summary>
        public Visibility SecondPageVisibility
        {
            get
            {
                if (HomePageVisibility == Visibility.Visible)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
    }
}
