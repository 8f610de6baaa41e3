/*
 * Shows a paged list of resources for the series selected in an owned ReadingSeriesViewModel and
 * plays an item the user picks. A series selection resets to page 1 and queries. Setting
 * CurrentPage queries the same series again at the new page. Each query clears ReciteResList and
 * refills it with up to 12 items from BeautifulReciteCommand.ReadingOrWkcResource. PlayCommand
 * passes the picked item to DoPlay.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using SELMELIO.ZalreMex.ViewModel.Series;
using SELMELIO.ZalreMex.ViewModel.BRecite;
using SELMELIO.ZalreMex.Model.BRecite;
using System.Windows.Input;
using SELMELIO.ZalreMex.ViewModel.Player;
using SELMELIO.ZalreMex.Model.Series;
using Microsoft.Practices.Prism;
using MusicPlayer.Models;
using SELMELIO.ZalreMex.Commands;
using SELMELIO.ZalreMex.Extensions;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// 系列ViewModel
    /// </summary>
    public class ReadingItemViewModel : NotificationObject
    {
        #region 属性/字段

        /// <summary>
        /// GetResource clears and refills this same collection instead of replacing it, so bound
        /// views see each page change.
        /// </summary>
        private ObservableCollection<BResViewModel> _reciteResList = new ObservableCollection<BResViewModel>();
        /// <summary>
        /// 系列专辑集合
        /// </summary>
        public ObservableCollection<BResViewModel> ReciteResList { get { return _reciteResList; } set { _reciteResList = value; } }

        private ReadingSeriesViewModel _readingSeriesVm;
        public ReadingSeriesViewModel ReadingSeriesVm
        {
            get { return _readingSeriesVm; }
            private set { _readingSeriesVm = value; }
        }
       
        private ICommand _playCommand;
        public ICommand PlayCommand
        {
            get { return _playCommand; }
            set { _playCommand = value; }
        }

        private int _pageCount = 1;
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                if (_pageCount != value)
                {
                    _pageCount = value;
                    RaisePropertyChanged(() => PageCount);
                }
            }
        }

        private int _currentPage = 1;
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                // The field is stored before GetResource runs because the query reads
                // _currentPage. Assigning the page that is already current runs no query.
                if (value != _currentPage)
                {
                    _currentPage = value;
                    RaisePropertyChanged(() => CurrentPage);
                    //查询课本剧 专辑
                    GetResource(ReadingSeriesVm.SelectedSeries);
                }
            }
        }

        #endregion 

        #region 构造函数

        /// <summary>
        /// 初始化
        /// </summary>
        public ReadingItemViewModel()
        {
            PlayCommand = new DelegateCommand<BResViewModel>(DoPlay); //绑定播放
            // The handler is subscribed before the series view model is exposed, so this instance
            // reacts to every selection that view model raises.
            var readingSeriesVm = new ReadingSeriesViewModel();
            //绑定课本剧系列选中事件
            readingSeriesVm.SelectedSeriesChanged += SeriesVm_SelectedSeriesChanged;
            ReadingSeriesVm = readingSeriesVm;
        }

        #endregion

        #region 方法

        /// <summary>
        /// 音频播放
        /// </summary>
        void DoPlay(BResViewModel selectedModel)
        {
            if (selectedModel == null)
                return;

            // A user who is not logged in is sent to the login flow, and the item is not played.
            if (!Paramter.CommonParamter.Instance.IsLogin)
            {
                LoginCommand.UserLogin();
                return;
            }

            var playModel = selectedModel.ToPlayList();
            PlayHistoryViewModel.Instance.AddSong(playModel);
        }

        /// <summary>
        /// 系列选中触发事件
        /// </summary>
        void SeriesVm_SelectedSeriesChanged(object sender, SeriesModel selectedModel)
        {
            // The field is written directly so that the CurrentPage setter does not run a second
            // query. For example, on page 3 a new selection runs one query, for page 1.
            _currentPage = 1;
            //查询课本剧 专辑
            GetResource(selectedModel);
            RaisePropertyChanged(() => CurrentPage);
        }

        /// <summary>
        /// 查询
        /// </summary>
        void GetResource(SeriesModel selectedModel)
        {
            if (selectedModel == null)
            {
                return;
            }

            ReciteResList.Clear();
            var result = BeautifulReciteCommand.ReadingOrWkcResource(selectedModel, _currentPage, 12);
            // A null or empty result leaves the list cleared and keeps PageCount at its previous
            // value.
            if (result.ResList == null || !result.ResList.Any())
            {
                return;
            }

            PageCount = result.PageCount;
            ReciteResList.AddRange(result.ResList);
        }

        #endregion
    }
}
