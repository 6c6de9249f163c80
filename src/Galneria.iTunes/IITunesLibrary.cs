/*
 * Declares the iTunes-only library operations: enabling only tracks found in playlists, and
 * quitting.
 */
using Galneria.Core;

namespace Galneria.iTunes
{
	public interface IITunesLibrary
	{		
		void MarkOnlyPlaylistTracks(IStatus status);
		void QuitApplication();
	}
}
