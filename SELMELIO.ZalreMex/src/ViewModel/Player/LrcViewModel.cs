/*
 * Keeps the parsed lyrics of one song, the line currently in focus and a poster path, and fades
 * lyric lines by their distance from the focus. LoadLrc resets state, parses the raw lines, stores
 * the poster and, for timed lyrics, focuses the first line. LrcRoll is then called repeatedly with
 * the playback time to move the focus forward or back. Both paths end in Discolour, which rewrites
 * the Opcity of the lines around the focused one, so _foucsLrc must be an entry of
 * LrcSource.Words.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using SELMELIO.ZalreMex.Extensions;
using MusicPlayer.Models;
using Microsoft.Practices.Prism.ViewModel;

namespace SELMELIO.ZalreMex.ViewModel.Player
{
    /// <summary>
    /// 歌词相关的ViewModel
    /// </summary>
    public  class LrcViewModel : NotificationObject
    {
        private LrcWordModel _foucsLrc;
        private LrcMainModel _lrcSource = new LrcMainModel();
        private string _poster=string.Empty;       
        /// <summary>
        /// Lines after the focus fade from _maxOpcity toward _minOpcity over _avg steps; _slerp
        /// holds the per-line step and is set in LoadLrc.
        /// </summary>
        private readonly double _maxOpcity = 1d;
        private readonly double _minOpcity = 0.3d;
        private readonly double _avg = 12d;
        private double _slerp;

        /// <summary>
        /// 歌词主体
        /// </summary>
        public LrcMainModel LrcSource
        {
            get { return _lrcSource; }
            set
            {
                if (Equals(_lrcSource, value))
                {
                    return;
                }
                _lrcSource = value;
                RaisePropertyChanged(() => LrcSource);
            }
        }

        /// <summary>
        /// 聚焦歌词 彩色显示
        /// </summary>
        public LrcWordModel FoucsLrc
        {
            get { return _foucsLrc; }
            set
            {
                if (Equals(_foucsLrc, value))
                {
                    return;
                }
                _foucsLrc = value;
                RaisePropertyChanged(() => FoucsLrc);
            }
        }

        /// <summary>
        /// 海报 没有高潮文件全路径
        /// </summary>
        public string Poster
        {
            get { return _poster; }
            set
            {
                if (string.Equals(_poster, value))
                {
                    return;
                }
                _poster = value;
                RaisePropertyChanged(() => Poster);
                // PosterVisibility is derived from _poster, so it must be re-announced whenever
                // the path changes.
                RaisePropertyChanged(()=>PosterVisibility);
            }
        }

        /// <summary>
        /// 海报显示控制 
        /// </summary>
        public Visibility PosterVisibility
        {
            get
            {
                // The disk is checked on every read, so a missing or empty path collapses the
                // poster.
                return File.Exists(_poster) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 加载歌词
        /// </summary>
        /// <param name="lrcstr">歌词原始文本</param>
        /// <param name="title">标题展示text</param>
        public void LoadLrc(List<string> lrcstr,string posterFullPath,string title = "")
        {
            // Clearing first drops the old focus, so the previous song's focused line cannot
            // survive when the new text has no timed lines.
            Clear();

            LrcSource = LrcHelper.ReadLrcString(lrcstr,title);

            Poster = posterFullPath;

            _slerp = OpcitySlerp(_maxOpcity, _minOpcity, _avg);

            // Untimed text gets no focus and no fading.
            if (!LrcSource.IsLrcForamt)
            {
                return;
            }

            FoucsLrc = LrcSource.Words.FirstOrDefault();

            Discolour();
        }


        /// <summary>
        /// 歌词翻滚
        /// </summary>
        /// <param name="nowtime">时间戳</param>
        public void LrcRoll(double nowtime)
        {
            if (!LrcSource.IsLrcForamt)
            {
                return;
            }

            // Lines with time 0 are never candidates; of the rest, the last one in list order
            // whose time has been reached wins, so seeking backwards also moves the focus back.
            var foucslrc =
                LrcSource.Words.Where(p => p.Time > 0d)
                    .LastOrDefault(m => nowtime >= m.Time);

            // Before the first timed line is reached, the focus stays where it was.
            if (foucslrc == null)
            {
                return;
            }

            // Same line as on the previous call: skip refading every line.
            if (Equals(_foucsLrc, foucslrc))
            {
                return;
            }

            foucslrc.Opcity = 1d;

            FoucsLrc = foucslrc;

            Discolour();
        }


        /// <summary>
        /// 歌词翻滚核心算法 改变颜色处理
        /// </summary>
        private void Discolour()
        {
            // Lines before the focus get full opacity and lines after it fade by _slerp each; the
            // focused line itself is not touched here, which is why LrcRoll sets its Opcity before
            // calling in.
            if (_foucsLrc == null)
            {
                return;
            }

            //上面部分
            LrcSource.Words.TakeWhile(p => p != _foucsLrc)
                .ToList()
                .ForEach(p => p.Opcity = _maxOpcity);

            //下面部分
            var lrcs = LrcSource.Words.SkipWhile(p => p != _foucsLrc).Skip(1).ToList();

            // The focus is the last line, so there is nothing below it to fade.
            if (!lrcs.Any())
            {
                return;
            }

            // With _slerp ≈ 0.0583, i = 0 gives about 0.942 and i = 11 gives 0.3.
            lrcs.Each((p, i) => p.Opcity = 1 - (i + 1) * _slerp);

        }

        /// <summary>
        /// 计算每句透明度阶差
        /// </summary>
        /// <param name="max">透明度最大</param>
        /// <param name="min">透明度最小</param>
        /// <param name="count">总数</param>
        /// <returns></returns>
        private double OpcitySlerp(double max, double min, double count)
        {
            // Evenly spaced step, so count steps down from max land on min: (1 - 0.3) / 12 ≈
            // 0.0583.
            return (max - min) / count;
        }

        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            // LoadLrc relies on this to start each song from an empty model with no focus.
            LrcSource = new LrcMainModel();
            FoucsLrc = null;
        }

    }
}
