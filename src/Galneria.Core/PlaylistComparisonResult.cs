/*
 * Collects the tracks found on only one side of a playlist comparison. Playlist.Compare fills it
 * through the two Add methods.
 */
using System.Collections.Generic;

namespace Galneria.Core
{
    public class PlaylistComparisonResult : IPlaylistComparisonResult
    {
        private List<ITrack> additional;
        private List<ITrack> missing;
        
        public PlaylistComparisonResult()
        {
            additional = new List<ITrack>();
            missing = new List<ITrack>();
        }
        #region IPlaylistComparisonResult Members

        /// <summary>
        /// True only when both lists are empty, meaning every path on each side appears on the
        /// other. Duplicate counts don't affect the result: A, A against A still matches.
        /// </summary>
        public bool Result
        {
            get { return additional.Count == 0 && missing.Count == 0; }
        }

        public IEnumerable<ITrack> AdditionalTracks
        {
            get { return additional; }
        }

        public IEnumerable<ITrack> MissingTracks
        {
            get { return missing; }
        }


        public void AddMissingTrack(ITrack track)
        {
            missing.Add( track );
        }

        public void AddAdditionalTrack(ITrack track)
        {
            additional.Add( track );
        }
        #endregion
    }
}
