// Stand-in for Mpv.NET (the .NET binding of the mpv media player, assembly Mpv.NET4, not served by
// any registry here): a plain stand-in with no decoder. A player keeps its state, position, volume
// and properties; loading media raises MediaLoaded, Play/Pause/Stop change the state and raise
// the matching events. No picture or sound is produced and time does not advance by itself.
using System;
using System.Collections.Generic;

namespace Mpv.NET.API
{
    public enum MpvLogLevel
    {
        None,
        Fatal,
        Error,
        Warn,
        Info,
        V,
        Debug,
        Trace,
    }

    public sealed class MpvLogMessage
    {
        public MpvLogMessage(MpvLogLevel level, string prefix, string text)
        {
            Level = level;
            Prefix = prefix;
            Text = text;
        }

        public MpvLogLevel Level { get; }
        public string Prefix { get; }
        public string Text { get; }

        public override string ToString()
        {
            return "[" + Prefix + "] " + Text;
        }
    }

    public class MpvLogMessageEventArgs : EventArgs
    {
        public MpvLogMessageEventArgs(MpvLogMessage message)
        {
            LogMessage = message;
        }

        public MpvLogMessage LogMessage { get; }

        public string Text
        {
            get { return LogMessage.Text; }
        }

        /// <summary>The message, under the name the reader's audio player reads.</summary>
        public MpvLogMessage Message
        {
            get { return LogMessage; }
        }
    }

    /// <summary>The property interface of a player: values kept by name.</summary>
    public sealed class Mpv
    {
        private readonly Dictionary<string, string> mProperties = new Dictionary<string, string>();

        public void SetPropertyString(string name, string value)
        {
            mProperties[name] = value;
        }

        public void SetStrProperty(string name, string value)
        {
            SetPropertyString(name, value);
        }

        /// <summary>Log messages of the player at or above its LogLevel.</summary>
        public event EventHandler<MpvLogMessageEventArgs> LogMessage;

        internal void RaiseLogMessage(MpvLogMessage message)
        {
            LogMessage?.Invoke(this, new MpvLogMessageEventArgs(message));
        }
    }
}

namespace Mpv.NET.Player
{
    using Mpv.NET.API;

    public enum MpvPlayerState
    {
        Idle,
        Ready,
        Playing,
        Paused,
        Stopped,
    }

    public enum KeepOpen
    {
        No,
        Yes,
        Always,
    }

    public class MpvPlayerPositionChangedEventArgs : EventArgs
    {
        public MpvPlayerPositionChangedEventArgs(TimeSpan newPosition)
        {
            NewPosition = newPosition;
        }

        public TimeSpan NewPosition { get; }
    }

    /// <summary>A player drawing into a native window (here: keeping its state only).</summary>
    public class MpvPlayer : IDisposable
    {
        private TimeSpan mPosition;

        public MpvPlayer()
        {
            API = new Mpv();
            Volume = 100;
            VolumeMax = 100;
        }

        public MpvPlayer(IntPtr hwnd) : this()
        {
            Handle = hwnd;
        }

        public event EventHandler MediaLoaded;
        public event EventHandler MediaFinished;
        public event EventHandler MediaError;
        public event EventHandler MediaStartedBuffering;
        public event EventHandler MediaEndedBuffering;
        public event EventHandler<MpvLogMessageEventArgs> LogMessage;
        public event EventHandler<MpvPlayerPositionChangedEventArgs> PositionChanged;

        public IntPtr Handle { get; }
        public Mpv API { get; }
        public string Source { get; private set; }
        public MpvPlayerState State { get; private set; }
        public KeepOpen KeepOpen { get; set; }
        public int Volume { get; set; }
        public int VolumeMax { get; set; }
        public bool Mute { get; set; }
        public double Speed { get; set; } = 1;
        public TimeSpan Duration { get; private set; }

        public bool IsPlaying
        {
            get { return State == MpvPlayerState.Playing; }
        }

        public bool IsMediaLoaded
        {
            get { return Source != null; }
        }

        public TimeSpan Position
        {
            get { return mPosition; }
            set
            {
                mPosition = value;
                PositionChanged?.Invoke(this, new MpvPlayerPositionChangedEventArgs(value));
            }
        }

        public void Load(string path)
        {
            Source = path;
            mPosition = TimeSpan.Zero;
            State = MpvPlayerState.Ready;
            LogMessage?.Invoke(this, new MpvLogMessageEventArgs(new MpvLogMessage(MpvLogLevel.Info, "stand-in", "loaded " + path)));
            MediaLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Resume()
        {
            if (Source == null) return;
            State = MpvPlayerState.Playing;
        }

        public void Pause()
        {
            if (State != MpvPlayerState.Playing) return;
            State = MpvPlayerState.Paused;
        }

        public void Stop()
        {
            State = MpvPlayerState.Stopped;
            mPosition = TimeSpan.Zero;
        }

        public void Dispose()
        {
            State = MpvPlayerState.Idle;
            Source = null;
        }

        /// <summary>Lowest level of the messages API.LogMessage reports; None reports none.</summary>
        public MpvLogLevel LogLevel { get; set; } = MpvLogLevel.None;

        /// <summary>Loads the media; force reloads a source already loaded.</summary>
        public void Load(string path, bool force)
        {
            if (!force && IsMediaLoaded && Source == path)
            {
                return;
            }
            Load(path);
            if (LogLevel != MpvLogLevel.None && LogLevel >= MpvLogLevel.Info)
            {
                API.RaiseLogMessage(new MpvLogMessage(MpvLogLevel.Info, "stand-in", "loaded " + path));
            }
        }
    }
}
