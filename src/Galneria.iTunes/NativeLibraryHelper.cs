/*
 * Loads the library directly from iTunes through the provider's library source. Only user
 * playlists that are not smart are copied, each into a Playlist of Track objects for its file or
 * CD tracks. LoadLibrary clears both lists first, so ITunesLibrary can call it again on Reset to
 * get a fresh copy.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using iTunesLib;
using Galneria.Core;

namespace Galneria.iTunes
{
    public class NativeLibraryHelper : IITunesLibraryHelper
	{
		private IITunesProvider provider;
		private List<IPlaylist> playlists;
		private List<ITrack> tracks;
		
		public NativeLibraryHelper(IITunesProvider provider)
		{
			this.provider = provider;
			this.playlists = new List<IPlaylist>();
			this.tracks = new List<ITrack>();
			LoadLibrary();
		}
		
		public void LoadLibrary()
		{
			playlists.Clear();
			tracks.Clear();
			
			IITSource source = provider.LibrarySource;
			foreach (IITPlaylist p in source.Playlists)
			{
				if (p.Kind == ITPlaylistKind.ITPlaylistKindUser)
				{
					IITUserPlaylist up = p as IITUserPlaylist;
					
					if (!up.Smart)
					{
						Playlist newPlaylist = new Playlist(p.Name);
						
						// Each occurrence creates its own Track, so a file in two playlists
						// appears twice in tracks.
						foreach (IITTrack t in p.Tracks)
						{
							if (t is IITFileOrCDTrack)
							{
								IITFileOrCDTrack itTrack = t as IITFileOrCDTrack;									
								// Paths are stored after URI conversion so ITunesLibrary can
								// compare them with converted track locations.
								string path = XmlLibraryHelper.GetPathFromUri(itTrack.Location);
								Track track = new Track(itTrack.Artist, itTrack.Name, itTrack.Album, itTrack.TrackNumber, path);
								newPlaylist.AddTrack(track);
								this.tracks.Add(track);
							}
						}
						
						playlists.Add(newPlaylist);
					}
				}
			}
		}
		
		public IEnumerable<IPlaylist> Playlists { get { return playlists; } }
		public IEnumerable<ITrack> Tracks { get { return tracks; } }
		/// <summary>
		/// True, so ITunesLibrary.Reset skips merging its pending new playlists.
		/// </summary>
		public bool SupportsOnTheFlyRefresh { get { return true; } }
	}
}
