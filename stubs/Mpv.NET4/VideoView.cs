// Stand-in for Mpv.NET's WPF video element (assembly Mpv.NET4, not served by any registry here): a
// plain stand-in that keeps one MpvPlayer stand-in and shows nothing.
using System;
using System.Windows.Controls;
using Mpv.NET.API;
using Mpv.NET.Player;

namespace Mpv.NET.Wpf
{
    /// <summary>What the view knows of its media: the keep-open mode and the length in milliseconds.</summary>
    public sealed class MediaSourceInfo
    {
        private readonly MpvPlayer mPlayer;

        internal MediaSourceInfo(MpvPlayer player)
        {
            mPlayer = player;
        }

        public KeepOpen ProcessKeepOpen
        {
            get { return mPlayer.KeepOpen; }
        }

        public double? Duration
        {
            get { return mPlayer.IsMediaLoaded ? mPlayer.Duration.TotalMilliseconds : (double?)null; }
        }
    }

    /// <summary>The view's player in seconds: position and length are null without media.</summary>
    public sealed class VideoViewPlayer : IDisposable
    {
        private readonly MpvPlayer mPlayer;

        internal VideoViewPlayer(MpvPlayer player)
        {
            mPlayer = player;
        }

        public event EventHandler MediaLoaded { add { mPlayer.MediaLoaded += value; } remove { mPlayer.MediaLoaded -= value; } }
        public event EventHandler MediaFinished { add { mPlayer.MediaFinished += value; } remove { mPlayer.MediaFinished -= value; } }
        public event EventHandler MediaError { add { mPlayer.MediaError += value; } remove { mPlayer.MediaError -= value; } }
        public event EventHandler MediaStartedBuffering { add { mPlayer.MediaStartedBuffering += value; } remove { mPlayer.MediaStartedBuffering -= value; } }
        public event EventHandler MediaEndedBuffering { add { mPlayer.MediaEndedBuffering += value; } remove { mPlayer.MediaEndedBuffering -= value; } }
        public event EventHandler<MpvLogMessageEventArgs> LogMessage { add { mPlayer.LogMessage += value; } remove { mPlayer.LogMessage -= value; } }
        public event EventHandler<MpvPlayerPositionChangedEventArgs> PositionChanged { add { mPlayer.PositionChanged += value; } remove { mPlayer.PositionChanged -= value; } }

        public Mpv.NET.API.Mpv API { get { return mPlayer.API; } }
        public KeepOpen KeepOpen { get { return mPlayer.KeepOpen; } set { mPlayer.KeepOpen = value; } }
        public bool Mute { get { return mPlayer.Mute; } set { mPlayer.Mute = value; } }
        public int Volume { get { return mPlayer.Volume; } set { mPlayer.Volume = value; } }
        public bool IsPlaying { get { return mPlayer.IsPlaying; } }
        public TimeSpan Time { get { return mPlayer.Position; } set { mPlayer.Position = value; } }

        public double? Duration
        {
            get { return mPlayer.IsMediaLoaded ? mPlayer.Duration.TotalSeconds : (double?)null; }
        }

        public double? Position
        {
            get { return mPlayer.IsMediaLoaded ? mPlayer.Position.TotalSeconds : (double?)null; }
        }

        public void Open(string path) { mPlayer.Load(path); }
        public void Play() { mPlayer.Resume(); }
        public void Pause() { mPlayer.Pause(); }
        public void Stop() { mPlayer.Stop(); }
        public void Dispose() { mPlayer.Dispose(); }

        public void SetPropertyInt(string name, int value)
        {
            mPlayer.API.SetPropertyString(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void SetPropertyDouble(string name, double value)
        {
            mPlayer.API.SetPropertyString(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public MpvLogLevel LogLevel { get { return mPlayer.LogLevel; } set { mPlayer.LogLevel = value; } }
        public bool IsMediaLoaded { get { return mPlayer.IsMediaLoaded; } }
        public double Speed { get { return mPlayer.Speed; } set { mPlayer.Speed = value; } }
        public void Load(string path, bool force) { mPlayer.Load(path, force); }
        public void Resume() { mPlayer.Resume(); }
    }

    public class VideoView : Border, IDisposable
    {
        private readonly MpvPlayer mPlayer = new MpvPlayer();

        public VideoView()
        {
            Player = new VideoViewPlayer(mPlayer);
            MediaSource = new MediaSourceInfo(mPlayer);
        }

        public event EventHandler MediaLoaded { add { mPlayer.MediaLoaded += value; } remove { mPlayer.MediaLoaded -= value; } }
        public event EventHandler MediaFinished { add { mPlayer.MediaFinished += value; } remove { mPlayer.MediaFinished -= value; } }
        public event EventHandler MediaError { add { mPlayer.MediaError += value; } remove { mPlayer.MediaError -= value; } }
        public event EventHandler MediaStartedBuffering { add { mPlayer.MediaStartedBuffering += value; } remove { mPlayer.MediaStartedBuffering -= value; } }
        public event EventHandler MediaEndedBuffering { add { mPlayer.MediaEndedBuffering += value; } remove { mPlayer.MediaEndedBuffering -= value; } }
        public event EventHandler<MpvLogMessageEventArgs> LogMessage { add { mPlayer.LogMessage += value; } remove { mPlayer.LogMessage -= value; } }
        public event EventHandler<MpvPlayerPositionChangedEventArgs> MediaPositionChanged { add { mPlayer.PositionChanged += value; } remove { mPlayer.PositionChanged -= value; } }

        public VideoViewPlayer Player { get; }
        public MediaSourceInfo MediaSource { get; }
        public MpvPlayerState MediaState { get { return mPlayer.State; } }
        public bool IsMediaPaused { get { return mPlayer.State == MpvPlayerState.Paused; } }
        public TimeSpan Position { get { return mPlayer.Position; } set { mPlayer.Position = value; } }
        public int Volume { get { return mPlayer.Volume; } set { mPlayer.Volume = value; } }
        public double Speed { get { return mPlayer.Speed; } set { mPlayer.Speed = value; } }

        public void LoadAndPlay(string path)
        {
            mPlayer.Load(path);
            mPlayer.Resume();
        }

        public void Resume() { mPlayer.Resume(); }
        public void Pause() { mPlayer.Pause(); }
        public void Stop() { mPlayer.Stop(); }
        public void Dispose() { mPlayer.Dispose(); }
    }
}
