/*
 * Stores a named list of tracks and compares it with another playlist by file path. Lookup and
 * comparison match paths case-insensitively under the current culture. Comparison runs one private
 * helper in both directions to fill a PlaylistComparisonResult.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Galneria.Core
{
    public class Playlist : IPlaylist
    {
        private string name;
        /// <summary>
        /// The list is created here so the name-only constructors start empty. The two-argument
        /// constructor replaces it with the caller's list, so later adds and removes change that
        /// same list.
        /// </summary>
        private List<ITrack> tracks = new List<ITrack>();

        #region Constructor
        public Playlist()
        {
            name = string.Empty;
        }

        public Playlist( string name )
        {
            this.name = name;
        }

        public Playlist( string name, List<ITrack> tracks )
        {
            this.name = name;
            this.tracks = tracks;
        }
        #endregion

        #region IPlaylist Members

        public string Name
        {
            get { return name; }
        }

        public IEnumerable<ITrack> Tracks
        {
            get { return tracks; }
        }

        public void AddTrack(ITrack track)
        {
            tracks.Add( track );
        }

        public void RemoveTrack(ITrack track)
        {
            tracks.Remove( track );
        }

        public ITrack GetTrack(string path)
        {
            // Returns the first track whose path matches, or null when none does.
            return tracks.Find( delegate( ITrack track )
            {
                return string.Compare( track.Path, path, true, CultureInfo.CurrentCulture ) == 0;
            } );
        }

        public IPlaylistComparisonResult Compare(IPlaylist compared)
        {
            PlaylistComparisonResult playlistComparisonResult = new PlaylistComparisonResult();
            
            // Tracks that are in compared but not in this playlist are recorded as missing, and
            // the reverse call records as additional the tracks only this playlist has. For
            // example, this holding A and B and compared holding B and C gives C as missing and A
            // as additional.
            foreach ( ITrack track in this.GetMissingTracks( this, compared ) )
            {
                playlistComparisonResult.AddMissingTrack( track );
            }

            foreach ( ITrack track in this.GetMissingTracks( compared, this ) )
            {
                playlistComparisonResult.AddAdditionalTrack( track );
            }


            return playlistComparisonResult;
        }

        private IEnumerable<ITrack> GetMissingTracks( IPlaylist mainPlaylist, IPlaylist comparedPlaylist )
        {
            // The main playlist's tracks are copied into a List so Find can search them. Each
            // track from the compared playlist that has no match is reported, so a duplicate is
            // reported once for every occurrence.
            List<ITrack> mainPlaylistTracksCopy = new List<ITrack>( mainPlaylist.Tracks );
            List<ITrack> missingTracksList = new List<ITrack>();


            foreach ( ITrack track in comparedPlaylist.Tracks )
            {
                ITrack foundTrack = mainPlaylistTracksCopy.Find( delegate( ITrack currentTrack ) 
                    {
                        return string.Compare( currentTrack.Path, track.Path, true, CultureInfo.CurrentCulture ) == 0;
                    }
                );

                if ( foundTrack == null )
                {
                    missingTracksList.Add( track );
                }
            }
            return missingTracksList;
        }
        #endregion
    }
}
