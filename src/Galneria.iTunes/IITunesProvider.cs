/*
 * Exposes the iTunes COM objects the library code uses: sources, library playlist, playlist
 * creation, quitting.
 */
using iTunesLib;

namespace Galneria.iTunes
{
	public interface IITunesProvider
	{
		IITPlaylist CreatePlaylist(string name);
		IITSourceCollection Sources { get; }
		string LibraryXMLPath { get; }
		IITSource LibrarySource { get; }
		IITLibraryPlaylist LibraryPlaylist { get; }
		void Quit();
	}
}
