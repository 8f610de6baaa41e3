// Stand-in for nVLC (the .NET binding of libvlc, not served by any registry here): a plain player
// with no decoder. It keeps its state, time, position and volume and raises its events as it is
// driven; a media's length stays -1 (unknown) and time does not advance by itself.
using System;
using Declarations;
using Declarations.Events;

namespace Implementation
{
    public class MediaPlayer : IDisposable
    {
        private long mTime;
        private float mPosition;

        public event EventHandler<MediaPlayerBuffering> PlayerBuffering;
        public event EventHandler PlayerEncounteredError;
        public event EventHandler PlayerOpening;
        public event EventHandler PlayerPlaying;
        public event EventHandler PlayerStopped;
        public event EventHandler MediaEnded;
        public event EventHandler<MediaPlayerTimeChanged> TimeChanged;
        public event EventHandler<MediaPlayerPositionChanged> PositionChanged;
        public event EventHandler<MediaStateChange> StateChanged;
        public event EventHandler<MediaDurationChange> DurationChanged;

        public Uri Source { get; private set; }

        public MediaState State { get; private set; } = MediaState.NothingSpecial;

        public bool IsPlaying => State == MediaState.Playing;

        public long Length => -1;

        public int Volume { get; set; } = 100;

        public bool IsMute { get; set; }

        public long Time
        {
            get { return mTime; }
            set
            {
                mTime = value;
                TimeChanged?.Invoke(this, new MediaPlayerTimeChanged(value));
            }
        }

        public float Position
        {
            get { return mPosition; }
            set
            {
                mPosition = value;
                PositionChanged?.Invoke(this, new MediaPlayerPositionChanged(value));
            }
        }

        public void Play(Uri source)
        {
            Source = source;
            SetState(MediaState.Opening);
            PlayerOpening?.Invoke(this, EventArgs.Empty);
            DurationChanged?.Invoke(this, new MediaDurationChange(Length));
            Play();
        }

        public void Play()
        {
            if (Source == null)
            {
                return;
            }
            SetState(MediaState.Playing);
            PlayerPlaying?.Invoke(this, EventArgs.Empty);
        }

        public void Pause()
        {
            if (State == MediaState.Playing)
            {
                SetState(MediaState.Paused);
            }
            else if (State == MediaState.Paused)
            {
                Play();
            }
        }

        public void Stop()
        {
            if (State == MediaState.Stopped || State == MediaState.NothingSpecial)
            {
                return;
            }
            mTime = 0;
            mPosition = 0;
            SetState(MediaState.Stopped);
            PlayerStopped?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            Stop();
        }

        private void SetState(MediaState state)
        {
            State = state;
            StateChanged?.Invoke(this, new MediaStateChange());
        }
    }
}
