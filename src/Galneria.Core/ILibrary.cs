/*
 * Defines a media library with its type and name, its playlists and tracks, ways to add and look
 * up playlists and tracks, a reset, and a change event.
 */
using System.Collections.Generic;

namespace Galneria.Core
{
    public interface ILibrary
    {
        LibraryType LibraryType { get;}
        string Name { get; }
        IEnumerable<IPlaylist> Playlists { get; }
        IEnumerable<ITrack> AllTracks { get; }
        IEnumerable<ITrack> Tracks { get; }
        void AddTrack(ITrack track);
        IEnumerable<IOperationResult> AddPlaylist( IPlaylist playlist );
        IPlaylist GetPlaylist(string name);
        void Reset();
        event System.EventHandler Changed;
    }
}
