// Stand-in for nVLC (the libVLC .NET wrapper, not served by any registry here): the players and
// their factory. Plain: players keep state, volume and position and raise the playing, stopped
// and ended events; there is no picture or sound and time does not advance.
using System;
using Declarations.Events;
using Declarations.Media;
using Declarations.Players;

namespace Declarations.Players
{
    public interface IPlayer : IDisposable
    {
        IMediaPlayerEvents Events { get; }

        float Position { get; set; }

        int Volume { get; set; }

        bool Mute { get; set; }

        bool IsPlaying { get; }

        void Open(IMedia media);

        void Play();

        void Pause();

        void Stop();
    }

    public interface IAudioPlayer : IPlayer
    {
    }

    public interface IVideoPlayer : IPlayer
    {
        IntPtr WindowHandle { get; set; }
    }
}

namespace Declarations
{
    public interface IMediaPlayerFactory : IDisposable
    {
        T CreateMedia<T>(string input) where T : IMedia;

        T CreatePlayer<T>() where T : IPlayer;
    }

    /// <summary>
    /// Makes plain media and players (see the file's top).
    /// </summary>
    public class MediaPlayerFactory : IMediaPlayerFactory
    {
        public T CreateMedia<T>(string input) where T : IMedia
        {
            return (T)(IMedia)new PlainMedia(input);
        }

        public T CreatePlayer<T>() where T : IPlayer
        {
            return (T)(IPlayer)new PlainPlayer();
        }

        public void Dispose()
        {
        }
    }

    internal class PlainPlayer : IVideoPlayer, IAudioPlayer, IMediaPlayerEvents
    {
        private IMedia media;
        private float position;

        public event EventHandler<MediaPlayerPositionChanged> PlayerPositionChanged;
        public event EventHandler<MediaPlayerTimeChanged> TimeChanged;
        public event EventHandler MediaEnded;
        public event EventHandler PlayerStopped;
        public event EventHandler PlayerPlaying;
        public event EventHandler PlayerOpening;
        public event EventHandler<MediaPlayerBuffering> PlayerBuffering;
        public event EventHandler PlayerEncounteredError;

        public IMediaPlayerEvents Events { get { return this; } }

        public IntPtr WindowHandle { get; set; }

        public int Volume { get; set; }

        public bool Mute { get; set; }

        public bool IsPlaying { get; private set; }

        public float Position
        {
            get { return position; }
            set
            {
                position = Math.Max(0, Math.Min(1, value));
                PlayerPositionChanged?.Invoke(this, new MediaPlayerPositionChanged(position));
            }
        }

        public void Open(IMedia media)
        {
            this.media = media;
            position = 0;
            PlayerOpening?.Invoke(this, EventArgs.Empty);
        }

        public void Play()
        {
            if (media == null)
            {
                PlayerEncounteredError?.Invoke(this, EventArgs.Empty);
                return;
            }
            IsPlaying = true;
            (media as PlainMedia)?.SetState(MediaState.Playing);
            PlayerPlaying?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Pause only stops here. libVLC's pause toggles, resuming a paused player.
        /// </summary>
        public void Pause()
        {
            IsPlaying = false;
            (media as PlainMedia)?.SetState(MediaState.Paused);
        }

        public void Stop()
        {
            IsPlaying = false;
            position = 0;
            (media as PlainMedia)?.SetState(MediaState.Stopped);
            PlayerStopped?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            IsPlaying = false;
        }
    }
}
