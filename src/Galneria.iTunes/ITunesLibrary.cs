/*
 * Wraps a running iTunes instance as a Galneria library. At construction it locates the top-level
 * playlist named "Library" through the provider, then copies playlists and tracks loaded by a
 * NativeLibraryHelper into its own lists. Reset repeats that sequence after clearing those lists.
 * New playlists are written straight to iTunes through the provider and remembered in
 * newPlaylists, and MarkOnlyPlaylistTracks walks the main playlist, enabling a track only if some
 * loaded playlist holds its path.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using Galneria.Core;
using iTunesLib;

namespace Galneria.iTunes
{
	public class ITunesLibrary : ILibrary, IITunesLibrary
	{
		public const string MainPlaylistName = "Library";
		public const string AllMusicPlaylistName = "Music";
		private IITunesProvider provider;
		private IITPlaylist mainPlaylist;
		private List<IPlaylist> playlists;
		/// <summary>
		/// Playlists created through AddPlaylist; never cleared, so they survive Reset and can be
		/// merged back in.
		/// </summary>
		private List<IPlaylist> newPlaylists;
		private List<ITrack> tracks;
		private IITunesLibraryHelper libraryHelper;
		
		/// <summary>
		/// The helper must exist before LoadLibraryFromXml runs, since that method copies from it;
		/// its constructor already loads the library once.
		/// </summary>
		public ITunesLibrary(IITunesProvider provider)
		{			
			this.provider = provider;
			this.playlists = new List<IPlaylist>();
			this.newPlaylists = new List<IPlaylist>();
			this.tracks = new List<ITrack>();
			this.libraryHelper = new NativeLibraryHelper(provider);
			
			GetMainPlaylistInfo();
			LoadLibraryFromXml();
		}
		
		public LibraryType LibraryType { get { return Galneria.Core.LibraryType.iTunes; } }
		public string Name { get { return "iTunes"; } }
		
		public IEnumerable<IPlaylist> Playlists { get { return playlists; } }
		
		public IEnumerable<ITrack> Tracks { get { return tracks; } }

		/// <summary>
		/// Rebuilt from COM on every read; COM collections are 1-based, hence the loop from 1 to
		/// Count inclusive. Non-file tracks are skipped, and Location is passed through without the
		/// URI-to-path conversion used elsewhere.
		/// </summary>
		public IEnumerable<ITrack> AllTracks
		{
			get
			{
				List<ITrack> tracks = new List<ITrack>();

				for (int i = 1; i <= provider.LibraryPlaylist.Tracks.Count; ++i)
				{
					IITTrack itTrack = provider.LibraryPlaylist.Tracks[i];
					IITFileOrCDTrack fileOrCDTrack = itTrack as IITFileOrCDTrack;
					
					if (fileOrCDTrack != null)
					{
						ITrack track = new Track(fileOrCDTrack.Artist, fileOrCDTrack.Name, fileOrCDTrack.Album, fileOrCDTrack.TrackNumber, fileOrCDTrack.Location);
						tracks.Add(track);
					}	
				}

				return tracks;
			}
		}

		/// <summary>
		/// Returns Fatal if no library playlist was found. Otherwise it is added to newPlaylists
		/// first and removed again if creation throws, which returns a single Error. Each track
		/// that cannot be added yields one Warning and is logged, but the rest are still tried, so
		/// an empty result means full success.
		/// </summary>
		public IEnumerable<IOperationResult> AddPlaylist(IPlaylist playlist)
		{
			List<IOperationResult> result = new List<IOperationResult>();
			
			if (mainPlaylist is IITLibraryPlaylist)
			{				
				IITUserPlaylist user = null;

				try
				{
					newPlaylists.Add(playlist);
					user = (IITUserPlaylist)provider.CreatePlaylist(playlist.Name);
				}
				catch (Exception e)
				{
					newPlaylists.Remove(playlist);					
					result.Add(new OperationResult(OperationResultType.Error, string.Format("Could not create playlist {0} on {1} library.", playlist.Name, Name)));
					GalneriaLog.WriteLine(string.Format("Exception occurred while creating playlist {0} on {1} library.\nMessage: {2}\nStack trace: {3}", playlist.Name, Name, e.Message, e.StackTrace));
					return result;
				}

				foreach (ITrack track in playlist.Tracks)
				{		
					try
					{					
						user.AddFile(track.Path);					
					}
					catch (Exception ex)
					{
						result.Add(new OperationResult(OperationResultType.Warning, string.Format("Could not add track {0} ({1}) to playlist {2}.", track.Title, track.Artist, playlist.Name)));
						string message = string.Format("An exception occurred while trying to add track {0} ({1}) to playlist {2} in {3} library.\n", track.Title, track.Artist, playlist.Name, Name);
						message += string.Format("Message: {0}\nStack trace: {1}\n", ex.Message, ex.StackTrace);
						message += string.Format("Track details:\nTitle={0}\nArtist={1}\nAlbum={2}\nNumber={3}\nPath={4}", track.Title, track.Artist, track.Album, track.Number, track.Path);
						GalneriaLog.WriteLine(message);
					}
				}

				// Raised with null event args, only after the playlist was created.
				if (Changed != null)
				{
					Changed(this, null);
				}

				return result;
			}

			result.Add(new OperationResult(OperationResultType.Fatal, 
												string.Format("Main {0} playlist could not be loaded.", Name)));
			return result;
		}

		/// <summary>
		/// Case-insensitive match under the current culture; returns the first match, or null when
		/// none matches.
		/// </summary>
		public IPlaylist GetPlaylist(string name)
		{
			return playlists.Find(playlist => {
				return string.Compare(name, playlist.Name, true, CultureInfo.CurrentCulture) == 0;
			});
		}

		/// <summary>
		/// Order matters: the helper must reload before LoadLibraryFromXml copies from it, or stale
		/// playlists would be copied back. With the NativeLibraryHelper from the constructor,
		/// SupportsOnTheFlyRefresh is true, so newPlaylists are not merged in, because the reload
		/// already reads them from iTunes.
		/// </summary>
		public void Reset()
		{
			tracks.Clear();
			playlists.Clear();
			
			GetMainPlaylistInfo();
			
			if (libraryHelper is NativeLibraryHelper)
			{
				NativeLibraryHelper nlh = libraryHelper as NativeLibraryHelper;
				nlh.LoadLibrary();
			}
			
			LoadLibraryFromXml();			
			
			if (!libraryHelper.SupportsOnTheFlyRefresh)
			{
				MergeNewPlaylists();	
			}
		}

		public void AddTrack(ITrack track)
		{
			provider.LibraryPlaylist.AddFile(track.Path);
		}
		
		public event EventHandler Changed;
		
		/// <summary>
		/// Contains uses the playlists' own equality, so an instance already present is not added
		/// twice.
		/// </summary>
		private void MergeNewPlaylists()
		{
			foreach (IPlaylist newPlaylist in newPlaylists)
			{
				if (!playlists.Contains(newPlaylist))
				{
					playlists.Add(newPlaylist);
				}
			}
		}

		/// <summary>
		/// Searches every source's first-level playlists and stops at the first named "Library",
		/// compared case-insensitively. If none matches, mainPlaylist keeps its previous value,
		/// null on first construction, and AddPlaylist then reports Fatal. Exceptions are logged
		/// and rethrown, so a failure here aborts construction or Reset.
		/// </summary>
		private void GetMainPlaylistInfo()
		{
            try
            {
			    IITSourceCollection sources = provider.Sources;
			
			    foreach (IITSource source in sources)
			    {		
				    IITPlaylistCollection firstLevelPlaylists = source.Playlists;
				
				    foreach (IITPlaylist playlist in firstLevelPlaylists)
				    {
					    string name = playlist.Name; 
					
					    if (string.Compare(name, ITunesLibrary.MainPlaylistName, true, CultureInfo.CurrentCulture) == 0)
					    {							
						    mainPlaylist = playlist;
						    return;
					    }
				    }
			    }
            }
            catch (Exception e)
            {
                GalneriaLog.WriteLine(string.Format("An exception occurred while loading {0} main playlist.\nMessage: {1}\nStack trace: {2}", Name, e.Message, e.StackTrace));
                throw e;
            }
		}
		
		/// <summary>
		/// Appends rather than replaces, so callers clear playlists and tracks beforehand to avoid
		/// duplicates.
		/// </summary>
		private void LoadLibraryFromXml()
		{
			playlists.AddRange(libraryHelper.Playlists);			
			tracks.AddRange(libraryHelper.Tracks);
		}
		
		public void QuitApplication()
		{
			provider.Quit();			
		}
		
		/// <summary>
		/// Progress rises by the integer 100 / Count per file track: with 3 tracks it goes 33, 66,
		/// 99, then the final update sets 100. With more than 100 tracks the step is 0 until the
		/// final update.
		/// </summary>
		public void MarkOnlyPlaylistTracks(IStatus status)
		{
			System.Collections.IEnumerator tracks = mainPlaylist.Tracks.GetEnumerator();
			int progress = 0;
			
			while (tracks.MoveNext())			
			{
				IITFileOrCDTrack track = tracks.Current as IITFileOrCDTrack;
				
				if (track != null)
				{
					progress += 100 / mainPlaylist.Tracks.Count;
					status.Update(string.Format("Analyzing track {0} ({1})...", track.Name, track.Artist), progress);
					// Location is converted with the same GetPathFromUri call NativeLibraryHelper
					// uses, so it compares against stored playlist paths in the same form.
					track.Enabled = LibraryContainsPlaylistWithTrack(XmlLibraryHelper.GetPathFromUri(track.Location));
				}
			}
			
			status.Update("Finished...", 100);
		}
		
		/// <summary>
		/// Copies the playlist's tracks into a list to use Find; the path match ignores case under
		/// the current culture.
		/// </summary>
		private bool PlaylistContainsTrack(IPlaylist playlist, string trackPath)
		{
			List<ITrack> tracks = new List<ITrack>(playlist.Tracks);
			ITrack track = tracks.Find(delegate (ITrack t)
               {
                   return string.Compare(t.Path, trackPath, true, CultureInfo.CurrentCulture) == 0;
               });
			
			return track != null;
		}
		
		/// <summary>
		/// True on the first playlist containing the path; every track check scans all playlists,
		/// so cost grows with playlists times tracks.
		/// </summary>
		private bool LibraryContainsPlaylistWithTrack(string trackPath)
		{
			foreach (IPlaylist playlist in playlists)
			{
				if (PlaylistContainsTrack(playlist, trackPath))
				{
					return true;
				}
			}
			
			return false;
		}
	}
}
