/*
 * Defines a named track list with adding, removing, lookup by path, and comparison against another
 * playlist.
 */
using System.Collections.Generic;

namespace Galneria.Core
{
    public interface IPlaylist
    {
        string Name { get;}
        IEnumerable<ITrack> Tracks { get; }

        void AddTrack(ITrack track);        
        ITrack GetTrack(string path);
        void RemoveTrack(ITrack track);
        IPlaylistComparisonResult Compare( IPlaylist compared );
    }
}
