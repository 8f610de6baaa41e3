// Stand-in for nVLC (the libVLC .NET wrapper, not served by any registry here): media and their
// tracks. Plain: nothing is decoded, so a parsed media has no duration and no tracks.
using System;
using System.Collections.Generic;
using Declarations.Events;

namespace Declarations
{
    public enum TrackType
    {
        Unknown,
        Audio,
        Video,
        Text
    }

    public enum MetaDataType
    {
        Title,
        Artist,
        Genre,
        Copyright,
        Album,
        TrackNumber,
        Description,
        Rating,
        Date,
        Setting,
        URL,
        Language,
        NowPlaying,
        Publisher,
        EncodedBy,
        ArtworkURL,
        TrackID
    }

    public class MediaTrackInfo
    {
        public TrackType TrackType { get; set; }
    }

    public class VideoTrack : MediaTrackInfo
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }
}

namespace Declarations.Media
{
    public interface IMedia : IDisposable
    {
        string Input { get; }

        /// <summary>Milliseconds; -1 while unknown.</summary>
        long Duration { get; }

        IMediaEvents Events { get; }

        IEnumerable<MediaTrackInfo> TracksInfoEx { get; }

        void Parse(bool synchronous);

        string Meta(MetaDataType type);

        void Stop();
    }

    public interface IMediaFromFile : IMedia
    {
    }

    internal class PlainMedia : IMediaFromFile, IMediaEvents
    {
        public PlainMedia(string input) { Input = input; }

        public event EventHandler<MediaDurationChange> DurationChanged;
        public event EventHandler<MediaStateChange> StateChanged;

        public string Input { get; private set; }

        public long Duration { get; private set; } = -1;

        public IMediaEvents Events { get { return this; } }

        public IEnumerable<MediaTrackInfo> TracksInfoEx { get { return new MediaTrackInfo[0]; } }

        /// <summary>
        /// synchronous is ignored here: DurationChanged is raised before Parse returns. libVLC's
        /// asynchronous parse reports later.
        /// </summary>
        public void Parse(bool synchronous)
        {
            Duration = 0;
            DurationChanged?.Invoke(this, new MediaDurationChange(0));
        }

        /// <summary>Nothing is decoded, so a media has no metadata.</summary>
        public string Meta(MetaDataType type)
        {
            return null;
        }

        public void Stop()
        {
            SetState(MediaState.Stopped);
        }

        internal void SetState(MediaState state)
        {
            StateChanged?.Invoke(this, new MediaStateChange());
        }

        public void Dispose()
        {
        }
    }
}
