/*
 * Abstraction over the Windows Media Player media and playlist collections.
 */
namespace Galneria.WindowsMedia
{
    using WMPLib;

    public interface IWindowsMediaProvider
    {
        IWMPMediaCollection MediaCollection { get; }

        IWMPPlaylistCollection PlaylistCollection { get; }
    }
}
