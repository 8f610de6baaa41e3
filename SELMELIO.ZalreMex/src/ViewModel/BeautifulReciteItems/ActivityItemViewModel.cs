/*
 * Provides a two-level paged browser: a page of activities for the current subject, then the
 * resources of the activity the user picks, with play and back commands. Activities and resources
 * are fetched 12 at a time. CurrentPage reloads the activity list, and both SelectedItem and
 * CurrentPage2 reload the resource list. Each load also switches HomePageVisibility, so the last
 * load decides whether the activity page or the resource page is shown. HeaderCommand returns to
 * the activity page and clears the selection. PlayCommand adds a resource to the shared play
 * history only when the user is logged in.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.ViewModel;
using SELMELIO.ZalreMex.ViewModel.BRecite;
using System.Windows.Input;
using System.Windows;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.Commands;
using SELMELIO.Models;
using MusicPlayer.Models;
using SELMELIO.ZalreMex.ViewModel.Player;
using SELMELIO.ZalreMex.Extensions;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.ZalreMex.ViewModel.BeautifulReciteItems
{
    /// <summary>
    /// 活动
    /// </summary>
    public class ActivityItemViewModel : BaseModel
    {
        #region propertys

        /// <summary>
        /// Holds the activity whose resources fill AcResList. The constructor starts it as an empty
        /// instance, and DoHeader sets it to null, which InitResData treats as nothing to load.
        /// </summary>
        private ActivityViewModel mSelectedItem;
        /// <summary>
        /// 播放命令
        /// </summary>
        public DelegateCommand<BResViewModel> PlayCommand { get; set; }

        private ObservableCollection<ActivityViewModel> mActivityList;
        /// <summary>
        /// 活动列表
        /// </summary>
        public ObservableCollection<ActivityViewModel> ActivityList
        {
            get { return mActivityList; }
            set
            {
                mActivityList = value;
                OnPropertyChanged(() => ActivityList);
            }
        }

        private ObservableCollection<BResViewModel> mAcResList;
        /// <summary>
        /// 活动资源列表
        /// </summary>
        public ObservableCollection<BResViewModel> AcResList
        {
            get { return mAcResList; }
            set
            {
                mAcResList = value;
                OnPropertyChanged(() => AcResList);
            }
        }

        /// <summary>
        /// 活动
        /// </summary>
        public ActivityViewModel SelectedItem
        {
            get { return mSelectedItem; }
            set
            {
                // A new activity is loaded at the current CurrentPage2, and then the page is reset
                // to 1. If that page was not 1, a second load follows. For example, while on
                // resource page 3 of A, picking B loads page 3 of B and then page 1 of B.
                if(mSelectedItem != value)
                {
                    mSelectedItem = value;

                    InitResData();
                    CurrentPage2 = 1;
                }
                else
                {
                    // Re-selecting the same activity neither reloads nor resets the page, but the
                    // change notification below is still raised.
                    mSelectedItem = value;
                }

                OnPropertyChanged(() => SelectedItem);
            }
        }

        /// <summary>
        /// 标题命令
        /// </summary>
        public ICommand HeaderCommand { get; set; }

        private Visibility mHomePageVisibility;

        /// <summary>
        /// 首页面的可见性
        /// </summary>
        public Visibility HomePageVisibility
        {
            get { return mHomePageVisibility; }
            set
            {
                if (value == mHomePageVisibility)
                {
                    return;
                }

                mHomePageVisibility = value;
                OnPropertyChanged(() => HomePageVisibility);
                // SecondPageVisibility is computed from this property and has no setter, so its
                // notification has to be raised here.
                OnPropertyChanged(() => SecondPageVisibility);
            }
        }

        /// <summary>
        /// 二级的活动资源页面
        /// </summary>
        public Visibility SecondPageVisibility
        {
            get
            {
                // Hidden counts as not visible here, so any value other than Visible shows the
                // resource page.
                if (HomePageVisibility == Visibility.Visible)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        private int mCurrentPage;

        /// <summary>
        /// 当前页码
        /// </summary>
        public int CurrentPage
        {
            get { return mCurrentPage; }
            set
            {
                if (value == mCurrentPage)
                {
                    return;
                }

                mCurrentPage = value;
                OnPropertyChanged(() => CurrentPage);

                // Refetching the activity list also makes the activity page visible again when the
                // fetch returns items.
                InitData();
            }
        }

        private int mCurrentPage2;

        /// <summary>
        /// 另外一个将刷新资源
        /// </summary>
        public int CurrentPage2
        {
            get { return mCurrentPage2; }
            set
            {
                if (value == mCurrentPage2)
                {
                    return;
                }

                mCurrentPage2 = value;
                OnPropertyChanged(() => CurrentPage2);

                // Reloads the current SelectedItem's resources for the new page and shows the
                // resource page.
                InitResData();
            }
        }

        private int mPageCount;

        /// <summary>
        /// 活动页码
        /// </summary>
        public int PageCount
        {
            get { return mPageCount; }
            set
            {
                // Unlike the page setters, this raises a notification on every assignment, even
                // when the value is unchanged.
                mPageCount = value;
                OnPropertyChanged(() => PageCount);
            }
        }

        private int mPageCount2;

        /// <summary>
        /// 资源页码
        /// </summary>
        public int PageCount2
        {
            get { return mPageCount2; }
            set
            {
                mPageCount2 = value;
                OnPropertyChanged(() => PageCount2);
            }
        }

        #endregion

        /// <summary>
        /// 初始化默认数据
        /// </summary>
        public ActivityItemViewModel()
        {
            // The fields are set directly because setting CurrentPage or SelectedItem through
            // their setters would start fetches. The first activity page is then loaded once,
            // explicitly, below.
            mSelectedItem = new ActivityViewModel();
            mActivityList = new ObservableCollection<ActivityViewModel>();
            mAcResList = new ObservableCollection<BResViewModel>();
            mCurrentPage = 1;
            mCurrentPage2 = 1;
            mPageCount = 1;
            mPageCount2 = 1;

            InitData();

            //初始化播放命令
            PlayCommand = new DelegateCommand<BResViewModel>(DoPlay);
            HeaderCommand = new DelegateCommand(DoHeader);
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            ActivityList.Clear();

            // Requests page CurrentPage of the current subject's activities, 12 per page, and
            // appends them after the clear.
            ActivityList.AddRange(SubjectRequestCommand.SubjectOrActivityList(VeryCDAppSetting.Instance.CurrentSubject, CurrentPage, 12));

            ActivityViewModel itemModel = ActivityList.FirstOrDefault();

            // When nothing comes back, the list stays empty, and PageCount and the visibility keep
            // their earlier values.
            if (itemModel == null)
            {
                return;
            }

            // The total page count is read from the first returned item.
            this.PageCount = itemModel.PageCount;
            //首页显示
            this.HomePageVisibility = Visibility.Visible;
        }

        /// <summary>
        /// 初始化资源数据
        /// </summary>
        private void InitResData()
        {
            // Reached with null after DoHeader, so the old resources stay in AcResList while the
            // page is hidden.
            if (SelectedItem == null)
            {
                return;
            }

            AcResList.Clear();

            var list = BeautifulReciteCommand.SubjectOrActivityResource(SelectedItem.Id, VeryCDAppSetting.Instance.CurrentSubject, CurrentPage2, 12);
            AcResList.AddRange(list.ResList);

            // A count of 0 or less leaves PageCount2 unchanged, for example still 1 after
            // construction.
            if (list.PageCount > 0)
            {
                PageCount2 = list.PageCount;
            }

            //二级资源页面
            this.HomePageVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 实现播放命令
        /// </summary>
        private void DoPlay(BResViewModel selectedModel)
        {
            if (selectedModel == null)
            {
                return;
            }

            // A user who is not logged in gets the login prompt instead, and nothing is played.
            // They must trigger play again after logging in.
            if (!CommonParamter.Instance.IsLogin)
            {
                LoginCommand.UserLogin();
                return;
            }

            // Converts the resource into a play-list entry and adds it to the shared play history
            // instance.
            PlayListModel item = selectedModel.ToPlayList();
            PlayHistoryViewModel.Instance.AddSong(item);
        }

        /// <summary>
        /// 处理返回
        /// </summary>
        private void DoHeader()
        {
            // Already on the activity page, so there is nothing to go back from.
            if (HomePageVisibility == Visibility.Visible)
            {
                return;
            }

            // Switching to the activity page comes first. Setting SelectedItem to null then runs
            // its setter: InitResData returns at once, and the reset of CurrentPage2 to 1 also
            // loads nothing.
            this.HomePageVisibility = Visibility.Visible;
            this.SelectedItem = null;
        }
    }
}
