/*
 * Keeps one process-wide, per-user play history and drives a shared player view model from it. The
 * list is loaded from and saved to a JSON file named after the logged-in user id; items reach it
 * through AddSong or ReadHistory. Play, pause and remove commands act on list items. Playing an
 * item pauses the previous one, picks its audio and lyric files, hands them to the player and
 * shows the player view. BuildPlayer must run before any command or AddSong, since those call
 * PlayerViewModel members, and it keeps each item's IsPlaying in step with the player.
 */
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.ViewModel.BRecite;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using MusicPlayer.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace SELMELIO.ZalreMex.ViewModel.Player
{
    public class PlayHistoryViewModel : NotificationObject
    {
        /// <summary>
        /// Lazily created by Instance. The first null check lets later reads skip the lock. The
        /// second check, inside the lock, stops two threads that both saw null from each creating
        /// an instance.
        /// </summary>
        private static PlayHistoryViewModel _instance = null;

        private static readonly object _lock = new object();

        public static PlayHistoryViewModel Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_instance != null) return _instance;

                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new PlayHistoryViewModel();
                    }
                }
                return _instance;
            }
        }
        /// <summary>
        /// 播放器的ViewModel
        /// </summary>
        private PlayerMainViewModel _playerViewModel;

        public PlayerMainViewModel PlayerViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _playerViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _playerViewModel = value; }
        }

        /// <summary>
        /// 播放列表的源文列表
        /// </summary>
        private ObservableCollection<PlayListModel> _playListSource = new ObservableCollection<PlayListModel>();

        /// <summary>
        /// The setter replaces the collection without notification, so views bound to the old
        /// collection keep showing it. ReadHistory, AddSong and DoRemoved change the existing
        /// collection in place instead.
        /// </summary>
        public ObservableCollection<PlayListModel> PlayListSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _playListSource; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _playListSource = value; }
        }

        private PlayListModel _currentPlaying;

        /// <summary>
        /// The item now loaded in the player. DoPlay compares against it by reference to decide
        /// between resuming and starting a new file.
        /// </summary>
        public PlayListModel CurrentPlaying
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _currentPlaying; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _currentPlaying = value;
                this.RaisePropertyChanged(() => this.CurrentPlaying);
            }
        }
        /// <summary>
        /// 播放命令
        /// </summary>
        public ICommand PlayCommand { get; set; }
        /// <summary>
        /// 暂停命令
        /// </summary>
        public ICommand PauseCommand { get; set; }
        /// <summary>
        /// 移除命令
        /// </summary>
        public ICommand RemoveCommand { get; set; }


        private bool _isReadType;
        public bool IsReadType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isReadType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Skipping an unchanged value avoids pausing and reloading the current file when
                // the same type is assigned again.
                if (this.IsReadType == value) return;
                _isReadType = value;
                this.RaisePropertyChanged(() => this.IsReadType);
                ChangedPlayType();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private PlayHistoryViewModel()
        {
            // Each command receives the list item as its parameter, and every handler returns at
            // once on null.
            this.PlayCommand = new DelegateCommand<PlayListModel>(this.DoPlay);
            this.PauseCommand = new DelegateCommand<PlayListModel>(this.DoPaused);
            this.RemoveCommand = new DelegateCommand<PlayListModel>(this.DoRemoved);
            // Runs while CurrentPlaying is still null, so the pause step inside ReadHistory
            // returns early. It therefore does not touch the player, which BuildPlayer has not yet
            // created.
            this.ReadHistory();
        }
        /// <summary>
        /// 读取历史记录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadHistory()
        {
            // Pausing first stops whatever was loaded before the list is replaced. Items read from
            // the file are new objects, so the old CurrentPlaying is cleared too.
            DoPaused(_currentPlaying);
            this.PlayListSource.Clear();
            this.CurrentPlaying = null;
            // With no logged-in user, or with no history file yet, the list is left empty.
            if (string.IsNullOrEmpty(CommonParamter.Instance.LoginUserId)) return;
            Directory.CreateDirectory(ConstValue.HISTORY_PLAYER_DIRECTORY);
            var historyFile =
                Path.Combine(ConstValue.HISTORY_PLAYER_DIRECTORY, CommonParamter.Instance.LoginUserId + ".json");
            if (!File.Exists(historyFile)) return;
            // Reads the JSON array written by SaveHistory and appends its items to the cleared
            // list.
            var items = JsonConvert.DeserializeObject<List<PlayListModel>>(File.ReadAllText(historyFile, Encoding.UTF8));
            this.PlayListSource.AddRange(items);
        }
        /// <summary>
        /// 保存播放记录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveHistory()
        {
            if (string.IsNullOrEmpty(CommonParamter.Instance.LoginUserId)) return;
            Directory.CreateDirectory(ConstValue.HISTORY_PLAYER_DIRECTORY);
            // The whole list is rewritten each time, so after each add or remove the file matches
            // PlayListSource.
            var json = JsonConvert.SerializeObject(this.PlayListSource);
            File.WriteAllText(Path.Combine(ConstValue.HISTORY_PLAYER_DIRECTORY, CommonParamter.Instance.LoginUserId + ".json"), json, Encoding.UTF8);
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        /// <param name="selectedItem"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoPaused(PlayListModel selectedItem)
        {
            if (selectedItem == null) return;
            this.PlayerViewModel.PauseCommand.Execute(null);
            selectedItem.IsPlaying = false;
        }
        /// <summary>
        /// 移除播放
        /// </summary>
        /// <param name="selectedItem"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoRemoved(PlayListModel selectedItem)
        {
            if (selectedItem == null) return;
            this.PlayListSource.Remove(selectedItem);
            // The player is paused only if this item was playing. It is reset, and CurrentPlaying
            // cleared, whichever item was removed.
            if (selectedItem.IsPlaying) DoPaused(selectedItem);
            this.PlayerViewModel.Reset();
            this.CurrentPlaying = null;
            this.SaveHistory();
            // Deletes the item's folder and everything in it, after the list has been saved
            // without it.
            if (Directory.Exists(selectedItem.FolderName))
                Directory.Delete(selectedItem.FolderName,true);
        }
        /// <summary>
        /// 开始播放
        /// </summary>
        /// <param name="selectedItem"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoPlay(PlayListModel selectedItem)
        {
            if (selectedItem == null) return;
            // Same reference as the loaded item means the file is already in the player, so it
            // only resumes rather than reloading.
            if (selectedItem == this.CurrentPlaying)
            {
                this.PlayerViewModel.PlayCommand.Execute(null);
                ShowPlayer();
                return;
            }
            if (CurrentPlaying != null) DoPaused(CurrentPlaying);
            this.CurrentPlaying = selectedItem;
            PlaySong();
            ShowPlayer();
            // The record request is sent only when a record URL format is configured. The item's
            // Id and UsrId are its two format arguments.
            if (!string.IsNullOrEmpty(ConstValue.READBOOK_RECORD))
            {
                WebRequestHelper.HttpGetRequest(
                    string.Format(ConstValue.READBOOK_RECORD, this.CurrentPlaying.Id, this.CurrentPlaying.UsrId));
            }
        }

        /// <summary>
        /// 切换播放类型
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChangedPlayType()
        {
            if (CurrentPlaying == null) return;
            this.DoPaused(CurrentPlaying);
            this.PlaySong();
        }
        /// <summary>
        /// 播放歌曲
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool PlaySong()
        {
            // Example: with Flag "2", IsReadType true picks ReadFileName and ReadLrcFileName,
            // while false picks SongFileName and SongLrcFileName. Any other Flag, including null,
            // replaces both with the Single files.
            var mp3FileName = this.IsReadType ? this.CurrentPlaying.ReadFileName : this.CurrentPlaying.SongFileName;
            var lrcFileName = this.IsReadType
                ? this.CurrentPlaying.ReadLrcFileName
                : this.CurrentPlaying.SongLrcFileName;
            if (this.CurrentPlaying.Flag != "2")
            {
                mp3FileName = this.CurrentPlaying.SingleFileName;
                lrcFileName = this.CurrentPlaying.SingleLrcFileName;
            }

            // If the chosen audio file is missing, nothing is loaded and the player keeps its
            // previous state. DoPlay still sets CurrentPlaying and shows the player.
            if (!File.Exists(mp3FileName)) return false;
            this.PlayerViewModel.ReadPlay(mp3FileName, lrcFileName, CurrentPlaying.PosterFileName, CurrentPlaying.Title);
            this.PlayerViewModel.PlayCommand.Execute(null);
            return true;
        }
        /// <summary>
        /// 添加歌曲到历史记录
        /// </summary>
        /// <param name="song"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddSong(PlayListModel song)
        {
            if (song == null) return;
            // Songs without a UsrId are neither stored nor played.
            if (string.IsNullOrEmpty(song.UsrId)) { return; }
            // Duplicates are detected by Id. When one exists, the stored item takes the argument's
            // place, so DoPlay's reference check can match CurrentPlaying and resume instead of
            // reloading.
            if (this.PlayListSource.All(p => p.Id != song.Id))
            {
                this.PlayListSource.Add(song);
            }
            song = this.PlayListSource.First(p => p.Id == song.Id);
            this.SaveHistory();
            this.DoPlay(song);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayHistoryViewModel BuildPlayer()
        {
            // A second call keeps the existing player and its single event handler.
            if (this.PlayerViewModel != null) return this;
            this.PlayerViewModel = new PlayerMainViewModel();
            this.PlayerViewModel.PropertyChanged += (s, e) =>
            {
                // Matches the property by its string name, so renaming the player's IsPlaying
                // breaks this sync. It copies the player's state onto the current list item so the
                // list reflects playback.
                if (this.CurrentPlaying != null && e.PropertyName == "IsPlaying")
                {
                    this.CurrentPlaying.IsPlaying = this.PlayerViewModel.IsPlaying;
                }
            };
            return this;
        }

        /// <summary>
        /// 显示播放器
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowPlayer()
        {
            // The switch command runs only when the player isn't already visible.
            if (BeautifulReciteViewModel.Instance.PlayerVisibility == Visibility.Visible) return;
            BeautifulReciteViewModel.Instance.SwitchViewCommand.Execute(null);
        }
    }
}
