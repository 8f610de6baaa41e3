// Stand-in for Vlc.DotNet.Wpf (the WPF video element of Vlc.DotNet, not served by any registry
// here): a plain stand-in that holds one VlcMediaPlayer stand-in and shows nothing.
using System;
using System.IO;
using System.Windows.Controls;
using Vlc.DotNet.Core;

namespace Vlc.DotNet.Wpf
{
    public sealed class VlcVideoSourceProvider : IDisposable
    {
        public VlcMediaPlayer MediaPlayer { get; private set; }

        /// <summary>Makes the player over the libvlc found in the folder.</summary>
        public void CreatePlayer(DirectoryInfo vlcLibDirectory)
        {
            MediaPlayer = new VlcMediaPlayer(vlcLibDirectory);
        }

        public void Dispose()
        {
            MediaPlayer?.Dispose();
        }
    }

    public class VlcControl : UserControl, IDisposable
    {
        public VlcControl()
        {
            SourceProvider = new VlcVideoSourceProvider();
        }

        public VlcVideoSourceProvider SourceProvider { get; }

        public void Dispose()
        {
            SourceProvider.Dispose();
        }
    }
}
