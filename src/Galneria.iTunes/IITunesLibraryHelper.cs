/*
 * Supplies loaded playlists and tracks, and whether reloading makes merging pending playlists
 * unnecessary.
 */
using System.Collections.Generic;
using Galneria.Core;

namespace Galneria.iTunes
{
	internal interface IITunesLibraryHelper
	{
		IEnumerable<IPlaylist> Playlists { get; }
		IEnumerable<ITrack> Tracks { get; }
		bool SupportsOnTheFlyRefresh { get; }
	}
}
