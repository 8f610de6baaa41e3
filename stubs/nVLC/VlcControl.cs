// Stand-in for nVLC's WPF control (not served by any registry here): a plain control that owns a
// player (see Implementation.MediaPlayer) and draws nothing.
using System;
using System.Windows.Controls;

namespace nVLC.WpfControl
{
    public class VlcControl : UserControl, IDisposable
    {
        public VlcControl()
        {
            MediaPlayer = new Implementation.MediaPlayer();
        }

        public Implementation.MediaPlayer MediaPlayer { get; }

        public bool IsPlaying => MediaPlayer.IsPlaying;

        public bool IsPauseable => MediaPlayer.State == Declarations.MediaState.Paused || MediaPlayer.IsPlaying;

        public void Stop()
        {
            MediaPlayer.Stop();
        }

        public void Dispose()
        {
            MediaPlayer.Dispose();
        }
    }
}
