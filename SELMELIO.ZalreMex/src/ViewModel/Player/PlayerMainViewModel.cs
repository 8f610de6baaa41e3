/*
 * Plays one decrypted MP3 file through NAudio and keeps the lyrics, the slider position and the
 * time labels in step with it. ReadPlay decrypts the song into memory, rebuilds the WaveOut and
 * Mp3FileReader pair and loads the lyrics into LrcMainViewModel. The play and pause commands then
 * start and stop both the output and a half-second DispatcherTimer. Its ticks copy the stream's
 * current time into SliderMilliSeconds and roll the lyrics. Dragging the slider stops the timer so
 * ticks don't overwrite the user's value, and releasing it seeks the stream. Reset tears
 * everything down and runs both before a load and after a failed one.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using NAudio.Wave;
using System.IO;
using System.Linq;
using SELMELIO.ZalreMex.Extensions;
using System.Collections.Generic;
using SELMELIO.Logs;
using SELMELIO.Utilities;
using System.Runtime.CompilerServices;

namespace SELMELIO.ZalreMex.ViewModel.Player
{
    public class PlayerMainViewModel : NotificationObject
    {
        #region 预定义

        /// <summary>
        /// Ticks on the UI dispatcher, so they can raise property changes directly; it is only
        /// started when a stream exists, which lets LrcRoll read _waveStream without a null check.
        /// </summary>
        private readonly DispatcherTimer _playTimer;

        /// <summary>
        /// MP3文件格式处理对象
        /// </summary>
        private Mp3FileReader _waveStream;

        private WaveOut _waveOut;

        /// <summary>
        /// 是否有音频文件
        /// </summary>
        private bool _hasAudio
        {
            get { return _waveStream != null; }
        }

        #endregion

        #region 属性
        private bool _isPlaying;
        /// <summary>
        /// 总长度（毫秒）
        /// </summary>
        private double _totalMilliSeconds;

        public double TotalMilliSeconds
        {
            get { return _totalMilliSeconds; }
            set
            {
                if (_totalMilliSeconds == value)
                {
                    return;
                }

                _totalMilliSeconds = value;
                RaisePropertyChanged(() => TotalMilliSeconds);
                RaisePropertyChanged(() => TotalMilliSecondDisplay);
            }
        }

        /// <summary>
        /// 滚动条所处时间（毫秒）
        /// </summary>
        private double _sliderMilliSeconds;

        public double SliderMilliSeconds
        {
            get { return _sliderMilliSeconds; }
            set
            {
                // Exact double comparison: a tick while paused reads the same CurrentTime and
                // raises nothing.
                if (_sliderMilliSeconds == value)
                {
                    return;
                }

                _sliderMilliSeconds = value;
                RaisePropertyChanged(() => SliderMilliSeconds);
                // The played-time label is built from this field, so it is re-announced here.
                RaisePropertyChanged(() => PlayedMilliSecondDisplay);
            }
        }


        /// <summary>
        /// 当前是否处于播放状态
        /// </summary>
        public bool IsPlaying
        {
            get { return _isPlaying; }
            set
            {
                if (_isPlaying == value)
                {
                    return;
                }

                _isPlaying = value;
                RaisePropertyChanged(() => IsPlaying);
            }
        }
         
        private LrcViewModel _lrcMainViewModel = new LrcViewModel();
        /// <summary>
        /// 歌词相关的ViewModel
        /// </summary>
        public LrcViewModel LrcMainViewModel
        {
            get { return _lrcMainViewModel; }
            set
            {
                // No equality check: assigning raises a change even for the same instance, and
                // later calls use whatever instance is current.
                _lrcMainViewModel = value;
                RaisePropertyChanged(() => LrcMainViewModel);
            }
        }


        #endregion

        #region 命令
        /// <summary>
        /// 播放
        /// </summary>
        public ICommand PlayCommand { get; set; }

        /// <summary>
        /// 暂停
        /// </summary>
        public ICommand PauseCommand { get; set; }

        /// <summary>
        /// 预备操作滚动条 停止修改时间
        /// </summary>
        public ICommand PreviewSliderCommand { get; set; }

        /// <summary>
        /// 修改当前播放位置
        /// </summary>
        public ICommand SetMediaPositionCommand { get; set; }

        #endregion

        #region 展示信息

        /// <summary>
        /// 总长度（展示用）
        /// </summary>
        public string TotalMilliSecondDisplay
        {
            // E.g. 215000 ms becomes a TimeSpan of 3 min 35 s, which ToMinSecond formats.
            get { return TimeSpan.FromMilliseconds(_totalMilliSeconds).ToMinSecond(); }
        }


        /// <summary>
        /// 已播放长度（展示用）
        /// </summary>
        public string PlayedMilliSecondDisplay
        {
            get { return TimeSpan.FromMilliseconds(_sliderMilliSeconds).ToMinSecond(); }
        }

        #endregion


        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerMainViewModel()
        {
            _playTimer = new DispatcherTimer();
            _playTimer.Interval = TimeSpan.FromSeconds(0.5d);
            // Every 0.5 s the position goes to the slider and then to the lyrics, so the lyric
            // focus can lag the audio by up to half a second.
            _playTimer.Tick += (s, e) => { LrcRoll(); };

            PlayCommand = new DelegateCommand(DoPlayed);
            PauseCommand = new DelegateCommand(DoPaused);
            // Stopping ticks while the user drags keeps them from overwriting SliderMilliSeconds
            // with the playing position.
            PreviewSliderCommand = new DelegateCommand(() => _playTimer.Stop());
            SetMediaPositionCommand = new DelegateCommand(() =>
            {
                if (!_hasAudio)
                {
                    return;
                }

                // Seeks to where the slider was released, e.g. 90000 ms becomes CurrentTime 1:30.
                // The timer restarts even when paused, and its ticks then just re-read the
                // unchanged position.
                _waveStream.CurrentTime = TimeSpan.FromMilliseconds(SliderMilliSeconds);
                _playTimer.Start();
            });
        }

        /// <summary>
        /// 歌词滚动
        /// </summary>
        private void LrcRoll()
        {
            // The slider value is updated first, and that same value then drives the lyric focus.
            SliderMilliSeconds = _waveStream.CurrentTime.TotalMilliseconds;
            LrcMainViewModel.LrcRoll(SliderMilliSeconds);
        }


        /// <summary>
        /// 播放完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MediaPlay_MediaEnded(object sender, StoppedEventArgs e)
        {
            // Pausing clears IsPlaying and stops the timer; rewinding to position 0 makes the next
            // Play start the song from the beginning.
            DoPaused();
            _waveOut.Stop();
            _waveStream.Position = 0;
        }


        /// <summary>
        /// 暂停
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoPaused()
        {
            // Without a loaded stream the commands do nothing, so IsPlaying cannot become true
            // with no audio.
            if (!_hasAudio)
            {
                return;
            }

            IsPlaying = false;
            _waveOut.Pause();
            _playTimer.Stop();
        }

        /// <summary>
        /// 播放
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoPlayed()
        {
            if (!_hasAudio)
            {
                return;
            }

            IsPlaying = true;
            _waveOut.Play();
            _playTimer.Start();
        }

        /// <summary>
        /// 阅读歌词并且同时可以播放
        /// </summary>
        /// <param name="songFileName">歌曲地址</param>
        /// <param name="lrcFileName">歌词地址 </param>
        /// <param name="title">标题</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadPlay(string songFileName, string lrcFileName, string posterFileName, string title = "")
        {
            try
            {
                // A missing file returns early and leaves the current song and lyrics untouched.
                if (!File.Exists(songFileName))
                {
                    return;
                }
                // Decryption runs before Reset; if it throws, the catch still resets, so the old
                // song is stopped either way.
                var encryptor = new EncryptorHelper();
                var bTypeStory = encryptor.FileDecrypt(songFileName);
                Reset();
                _waveOut = new WaveOut();
                // Subscribed here and removed in Reset, so each WaveOut carries one handler.
                _waveOut.PlaybackStopped += MediaPlay_MediaEnded;
                // The reader works on the decrypted bytes held in memory.
                _waveStream = new Mp3FileReader(new MemoryStream(bTypeStory));
                _waveOut.Init(_waveStream);
                LrcMainViewModel.LoadLrc(ReadLrcContent(lrcFileName), posterFileName, title);
                // Set last, so the total shows only after the output and the lyrics loaded without
                // error.
                TotalMilliSeconds = _waveStream.TotalTime.TotalMilliseconds;
            }
            catch (Exception exception)
            {
                LogHelper.Instance.Error(exception);
                // A failure after the WaveOut was created still disposes it, so no half-built
                // player is left.
                Reset();
            }
        }

        /// <summary>
        /// 读取歌词内容
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<string> ReadLrcContent(string fileName)
        {
            try
            {
                // The encoding is chosen per file by EncodingTypeHelper; any exception, such as a
                // missing path, yields an empty list, so the song still plays with no lyrics.
                return File.ReadAllLines(fileName, EncodingTypeHelper.GetType(fileName)).ToList();
            }
            catch(Exception)
            {
                return new List<string>();
            }
        }
     
        /// <summary>
        /// 重置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            IsPlaying = false;
            // The timer stops before the stream is nulled, so no tick can read a null _waveStream.
            _playTimer.Stop();

            TotalMilliSeconds = 0d;
            SliderMilliSeconds = 0d;
            LrcMainViewModel.Clear();

            _waveStream?.Dispose();
            _waveStream = null;

            if (_waveOut == null)
            {
                return;
            }

            // Unhooked before Dispose so that a stop raised while disposing cannot reach
            // MediaPlay_MediaEnded, which would touch _waveStream, already null at this point.
            _waveOut.PlaybackStopped -= MediaPlay_MediaEnded;
            _waveOut?.Dispose();
            _waveOut = null;
        }
    }
}
