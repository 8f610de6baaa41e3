/*
 * Shows a paged list of micro-class resources for the series selected in an owned
 * MicroClassSeriesViewModel and plays an item the user picks. A series selection sets page 1,
 * queries, and then announces the page change. Setting CurrentPage queries the selected series
 * again at the new page. Each query replaces the contents of ReciteResList with up to 12 items and
 * updates PageCount from the result.
 */
using SELMELIO.ZalreMex.Commands;
using SELMELIO.ZalreMex.Extensions;
using SELMELIO.ZalreMex.Model.BRecite;
using SELMELIO.ZalreMex.Model.Series;
using SELMELIO.ZalreMex.ViewModel.BRecite;
using SELMELIO.ZalreMex.ViewModel.Player;
using SELMELIO.ZalreMex.ViewModel.Series;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using MusicPlayer.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// 微课
    /// </summary>
    public class WKCItemViewModel : NotificationObject
    {
        #region 属性/字段

        private ObservableCollection<BResViewModel> _reciteResList = new ObservableCollection<BResViewModel>();
        /// <summary>
        /// 系列专辑集合
        /// </summary>
        public ObservableCollection<BResViewModel> ReciteResList { get { return _reciteResList; } set { _reciteResList = value; } }

        private MicroClassSeriesViewModel _MicroClassSeriesVm;
        public MicroClassSeriesViewModel MicroClassSeriesVm
        {
            get { return _MicroClassSeriesVm; }
            private set { _MicroClassSeriesVm = value; }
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
                // _currentPage is assigned before GetResource because the query reads the field.
                // Setting an unchanged value skips the query.
                if (value != _currentPage)
                {
                    _currentPage = value;
                    RaisePropertyChanged(() => CurrentPage);
                    //查询微课 专辑
                    GetResource(MicroClassSeriesVm.SelectedSeries);
                }
            }
        }

        private ICommand _playCommand;
        public ICommand PlayCommand
        {
            get { return _playCommand; }
            set { _playCommand = value; }
        }

        #endregion 

        #region 构造函数

        /// <summary>
        /// 初始化
        /// </summary>
        public WKCItemViewModel()
        {
            PlayCommand = new DelegateCommand<BResViewModel>(DoPlay); //绑定播放

            // The handler is attached before the view model is exposed, so every series selection
            // reaches SeriesVm_SelectedSeriesChanged.
            var microClassSeriesVm = new MicroClassSeriesViewModel();
            //绑定微课系列选中事件
            microClassSeriesVm.SelectedSeriesChanged += SeriesVm_SelectedSeriesChanged;
            MicroClassSeriesVm = microClassSeriesVm;
        }

        #endregion

        #region 方法

        /// <summary>
        /// 系列选中触发事件
        /// </summary>
        void SeriesVm_SelectedSeriesChanged(object sender, SeriesModel selectedModel)
        {
            // The setter is bypassed to avoid a second query. For example, on page 4 a new series
            // causes one query, for page 1.
            _currentPage = 1;
            //查询微课 专辑
            GetResource(selectedModel);
            // The notification comes after the list has been refilled, so bindings read page 1
            // along with the new items.
            RaisePropertyChanged(() => CurrentPage);
        }

        /// <summary>
        /// 查询
        /// </summary>
        void GetResource(SeriesModel selectedModel)
        {
            ReciteResList.Clear();
            // The call requests page _currentPage of the given series with a page size of 12. The
            // result supplies both the page count and the items.
            var result = BeautifulReciteCommand.ReadingOrWkcResource(selectedModel, _currentPage, 12);
            PageCount = result.PageCount;
            ReciteResList.AddRange(result.ResList);
        }

        /// <summary>
        /// 音频播放
        /// </summary>
        void DoPlay(BResViewModel selectedModel)
        {
            if (selectedModel == null)
                return;

            // Without a login, the login flow is started and playback is skipped. Otherwise the
            // item is converted to a playlist model and added to the shared play history.
            if (!Paramter.CommonParamter.Instance.IsLogin)
            {
                LoginCommand.UserLogin();
                return;
            }

            var playModel = selectedModel.ToPlayList();
            PlayHistoryViewModel.Instance.AddSong(playModel);
        }
        #endregion
    }
}
