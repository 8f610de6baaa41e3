// Stand-in for nVLC (the libVLC .NET wrapper with its WPF control, not served by any registry here;
// one assembly, nVLC.WpfControl, as the XAML names it): the event arguments and event sources of
// media and players, with the members this code base uses.
using System;

namespace Declarations.Events
{
    public class MediaDurationChange : EventArgs
    {
        public MediaDurationChange(long newDuration) { NewDuration = newDuration; }

        /// <summary>Milliseconds.</summary>
        public long NewDuration { get; private set; }
    }

    public class MediaStateChange : EventArgs
    {
    }

    public class MediaPlayerBuffering : EventArgs
    {
        public MediaPlayerBuffering(float newCache) { NewCache = newCache; }

        /// <summary>Percent filled.</summary>
        public float NewCache { get; private set; }

        public float Cache { get { return NewCache; } }
    }

    public class MediaPlayerPositionChanged : EventArgs
    {
        public MediaPlayerPositionChanged(float newPosition) { NewPosition = newPosition; }

        /// <summary>0 to 1.</summary>
        public float NewPosition { get; private set; }
    }

    public class MediaPlayerTimeChanged : EventArgs
    {
        public MediaPlayerTimeChanged(long newTime) { NewTime = newTime; }

        /// <summary>Milliseconds.</summary>
        public long NewTime { get; private set; }

        public long Time { get { return NewTime; } }
    }

    public interface IMediaEvents
    {
        event EventHandler<MediaDurationChange> DurationChanged;
        event EventHandler<MediaStateChange> StateChanged;
    }

    public interface IMediaPlayerEvents
    {
        event EventHandler<MediaPlayerPositionChanged> PlayerPositionChanged;
        event EventHandler<MediaPlayerTimeChanged> TimeChanged;
        event EventHandler MediaEnded;
        event EventHandler PlayerStopped;
        event EventHandler PlayerPlaying;
        event EventHandler PlayerOpening;
        event EventHandler<MediaPlayerBuffering> PlayerBuffering;
        event EventHandler PlayerEncounteredError;
    }
}

namespace Declarations
{
    public enum MediaState
    {
        NothingSpecial,
        Opening,
        Buffering,
        Playing,
        Paused,
        Stopped,
        Ended,
        Error
    }
}
