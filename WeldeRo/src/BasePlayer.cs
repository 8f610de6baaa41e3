#define DEBUG
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using NLog;
using Vlc.DotNet.Core;


namespace WeldeRo
{
    /// <summary>
    /// 播放窗口基类
    /// </summary>
    public abstract class BasePlayer : Window
    {
        /// <summary>
        /// 播放触发
        /// </summary>
        public abstract void PlayingTriger();

        /// <summary>
        /// 播放错误触发
        /// </summary>
        public abstract void PlayErrTriger(string errMsg);

        /// <summary>
        /// 释放
        /// </summary>
        public abstract void Release();
    }
}
