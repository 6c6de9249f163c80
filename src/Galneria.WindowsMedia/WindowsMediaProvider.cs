/*
 * Creates one Windows Media Player COM instance when constructed and exposes its media and
 * playlist collections, which WindowsMediaLibrary uses for all library access.
 */
namespace Galneria.WindowsMedia
{
    using WMPLib;

    public class WindowsMediaProvider : IWindowsMediaProvider
    {
        private WindowsMediaPlayer theApp;

        public WindowsMediaProvider()
        {
            this.theApp = new WindowsMediaPlayerClass();
        }

        public IWMPMediaCollection MediaCollection
        {
            get { return theApp.mediaCollection; }
        }

        public IWMPPlaylistCollection PlaylistCollection
        {
            get { return theApp.playlistCollection; }
        }
    }
}
