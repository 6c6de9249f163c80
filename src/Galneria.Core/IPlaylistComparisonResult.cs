/*
 * Holds a playlist comparison's outcome: a match flag, plus additional and missing tracks.
 */
using System.Collections.Generic;

namespace Galneria.Core
{
    public interface IPlaylistComparisonResult
    {
        bool Result { get; }
        IEnumerable<ITrack> AdditionalTracks { get; }
        IEnumerable<ITrack> MissingTracks { get; }
    }
}
