// Stand-in for Vlc.DotNet.Core (the .NET binding of libvlc, not served by any registry here): a
// plain stand-in with no decoder. The player keeps its state, time and volume and raises Playing
// and TimeChanged as it is driven; the media's length stays 0 (unknown) and time does not advance
// by itself.
using System;
using System.IO;
using Vlc.DotNet.Core.Interops.Signatures;

namespace Vlc.DotNet.Core.Interops.Signatures
{
    public enum MediaStates
    {
        NothingSpecial,
        Opening,
        Buffering,
        Playing,
        Paused,
        Stopped,
        Ended,
        Error,
    }
}

namespace Vlc.DotNet.Core
{
    public class VlcMediaPlayerPlayingEventArgs : EventArgs { }

    public class VlcMediaPlayerStoppedEventArgs : EventArgs { }

    public class VlcMediaPlayerEndReachedEventArgs : EventArgs { }

    public class VlcMediaPlayerEncounteredErrorEventArgs : EventArgs { }

    public class VlcMediaPlayerTimeChangedEventArgs : EventArgs
    {
        public VlcMediaPlayerTimeChangedEventArgs(long newTime)
        {
            NewTime = newTime;
        }

        public long NewTime { get; }
    }

    public class VlcMediaPlayerLogEventArgs : EventArgs
    {
        public VlcMediaPlayerLogEventArgs(string level, string message, string module)
        {
            Level = level;
            Message = message;
            Module = module;
        }

        public string Level { get; }
        public string Message { get; }
        public string Module { get; }
    }

    public sealed class AudioManagement
    {
        public int Volume { get; set; } = 100;
    }

    public sealed class VlcMediaPlayer : IDisposable
    {
        private long mTime;

        public VlcMediaPlayer(DirectoryInfo vlcLibDirectory)
        {
            Audio = new AudioManagement();
        }

        public event EventHandler<VlcMediaPlayerPlayingEventArgs> Playing;
        public event EventHandler<VlcMediaPlayerEndReachedEventArgs> EndReached;
        public event EventHandler<VlcMediaPlayerEncounteredErrorEventArgs> EncounteredError;
        public event EventHandler<VlcMediaPlayerTimeChangedEventArgs> TimeChanged;
        public event EventHandler<VlcMediaPlayerLogEventArgs> Log;

        public AudioManagement Audio { get; }
        public Uri Media { get; private set; }
        public MediaStates State { get; private set; } = MediaStates.NothingSpecial;
        public long Length { get; private set; }

        /// <summary>The position in milliseconds; setting it seeks.</summary>
        public long Time
        {
            get { return mTime; }
            set
            {
                mTime = value;
                TimeChanged?.Invoke(this, new VlcMediaPlayerTimeChangedEventArgs(value));
            }
        }

        public bool IsPlaying()
        {
            return State == MediaStates.Playing;
        }

        public void Play(Uri media)
        {
            Media = media;
            mTime = 0;
            Log?.Invoke(this, new VlcMediaPlayerLogEventArgs("Info", "open " + media, "stand-in"));
            Play();
        }

        public void Play()
        {
            if (Media == null)
            {
                return;
            }
            State = MediaStates.Playing;
            Playing?.Invoke(this, new VlcMediaPlayerPlayingEventArgs());
        }

        public void Pause()
        {
            if (State == MediaStates.Playing)
            {
                State = MediaStates.Paused;
            }
        }

        public void Stop()
        {
            State = MediaStates.Stopped;
            mTime = 0;
        }

        public void Dispose()
        {
            State = MediaStates.NothingSpecial;
            Media = null;
        }
    }
}
