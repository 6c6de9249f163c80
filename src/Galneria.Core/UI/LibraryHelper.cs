/*
 * Builds display text for a library and for a playlist from fixed format patterns, one line per
 * item.
 */
using System.Text;

namespace Galneria.Core.UI
{
    public static class LibraryHelper
    {
        const string LibraryDataPattern = "Library type: {0}";
        const string PlaylistDataPattern = "Playlist: {0}";
        const string TrackDataPattern = "{0} ({1})";


        public static string GetLibraryData( ILibrary library )
        {
            StringBuilder libraryDataBuilder = new StringBuilder();

            // Only the library type is written; the name, playlists and tracks are left out.
            libraryDataBuilder.AppendLine( string.Format( LibraryDataPattern, library.LibraryType.ToString() ) );

            return libraryDataBuilder.ToString();
        }

        public static string GetPlaylistData( IPlaylist playlist )
        {
            StringBuilder playlistBuilder = new StringBuilder();

            playlistBuilder.AppendLine( string.Format( PlaylistDataPattern, playlist.Name ) );

            foreach ( ITrack track in playlist.Tracks )
            {
                // Each track line puts the title first and the artist in parentheses, so title
                // Song and artist Band give "Song (Band)".
                playlistBuilder.AppendLine( string.Format( TrackDataPattern, track.Title, track.Artist ) );
            }

            return playlistBuilder.ToString();
        }
    }
}
