/*
 * Serves the "hot" listing: a fixed set of four series, of which the one marked Selected picks
 * which hot resources are fetched. The view pages through them 12 at a time and can see at most 3
 * pages. The constructor loads nothing. Resources are fetched by calling InitResData, or by
 * changing CurrentPage, whose setter calls it. Playing a resource requires login and adds it to
 * the shared play history.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.ViewModel;
using SELMELIO.ZalreMex.ViewModel.BRecite;
using SELMELIO.ZalreMex.Model.BRecite;
using SELMELIO.ZalreMex.Commands;
using SELMELIO.ZalreMex.ViewModel.Series;
using SELMELIO.ZalreMex.Paramter;
using System.Windows;
using SELMELIO.Models;
using SELMELIO.ZalreMex.ViewModel.Player;
using SELMELIO.ZalreMex.Extensions;
using MusicPlayer.Models;

namespace SELMELIO.ZalreMex.ViewModel.BeautifulReciteItems
{
    /// <summary>
    /// 最热
    /// </summary>
    public class HotItemViewModel : NotificationObject
    {
        /// <summary>
        /// 播放命令
        /// </summary>
        public DelegateCommand<BResViewModel> PlayCommand { get; set; }

        /// <summary>
        /// The setter raises no change notification, so a whole replacement list is not seen by
        /// bindings. Changes inside the collection still are.
        /// </summary>
        private ObservableCollection<HotSeriesViewModel> mHotSeriesList;

        /// <summary>
        /// Hot序列
        /// </summary>
        public ObservableCollection<HotSeriesViewModel> HotSeriesList
        {
            get { return mHotSeriesList; }
            set { mHotSeriesList = value; }
        }

        private int _currentPage;

        /// <summary>
        /// 获取或设置 页数
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                // An unchanged value is ignored, so no notification is raised.
                if (_pageCount == value)
                {
                    return;
                }

                _pageCount = value;
                RaisePropertyChanged(() => PageCount);
            }
        }

        /// <summary>
        /// 获取或设置 当前页
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                // Setting the page that is already current does nothing. Any other value triggers
                // a fetch.
                if (value == _currentPage)
                {
                    return;
                }

                _currentPage = value;
                RaisePropertyChanged(() => CurrentPage);

                InitResData();//初始化数据
            }
        }

        private int _pageCount;

        private ObservableCollection<BResViewModel> mHotResList;

        /// <summary>
        /// 最热资源列表
        /// </summary>
        public ObservableCollection<BResViewModel> HotResList
        {
            get { return mHotResList; }
            set { mHotResList = value; }
        }

        /// <summary>
        /// 默认左栏菜单选项为最热
        /// </summary>
        public HotItemViewModel()
        {
            // The first series starts as Selected, so the first InitResData fetches TypeId "1"
            // unless another series is selected.
            mHotSeriesList = new ObservableCollection<HotSeriesViewModel> 
            {
                new HotSeriesViewModel{ TypeId = "1", Title = "英语热歌榜", Selected = true},
                new HotSeriesViewModel{ TypeId = "2", Title = "小学五年级上"},
                new HotSeriesViewModel{ TypeId = "4714", Title = "人教版新课程-三年级上"},
                new HotSeriesViewModel{ TypeId = "59662", Title = "人教版PEP"},
            };
            _currentPage = 1;
            _pageCount = 1;
            mHotResList = new ObservableCollection<BResViewModel>();
        }

        /// <summary>
        /// 初始化资源
        /// </summary>
        public void InitResData()
        {
            // PlayCommand is assigned only here, so it stays null until InitResData first runs.
            // Each later call replaces it with a new command instance.
            PlayCommand = new DelegateCommand<BResViewModel>(DoPlay);
            HotResList.Clear();

            //计算Id
            string id = HotSeriesList.FirstOrDefault(t => t.Selected).TypeId;

            //获取请求的资源
            BResResultModel result = BeautifulReciteCommand.HotResource(id, CurrentPage, 12);
            // The id comes from the first series whose Selected is true. The request is for page
            // CurrentPage with 12 items, and the results replace the old list.
            HotResList.AddRange(result.ResList);

            //设置页码信息
            if (result.PageCount >= 3)
            {
                // The page count shown is capped at 3. For example, a result of 7 pages gives 3,
                // while 2 gives 2.
                PageCount = 3;
            }
            else
            {
                // A result of 0 pages is stored as 0 here.
                PageCount = result.PageCount;
            }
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

            // A user who is not logged in only gets the login prompt, and the resource is not
            // played.
            if (!CommonParamter.Instance.IsLogin)
            {
                LoginCommand.UserLogin();
                return;
            }

            // Converts the resource into a play-list entry and appends it to the shared play
            // history.
            PlayListModel item = selectedModel.ToPlayList();
            PlayHistoryViewModel.Instance.AddSong(item);
        }
    }
}
