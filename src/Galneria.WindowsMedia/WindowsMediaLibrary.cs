/*
 * Presents the Windows Media Player library as an ILibrary. The constructor and Reset fill the
 * cached playlists and tracks lists from the player's user playlists through LoadLibraryInfo, so
 * Playlists and Tracks show only what was loaded at that time. AllTracks reads the whole media
 * collection again on each call and builds new Track objects. AddPlaylist creates a player
 * playlist, adds each track's file to the media collection and appends it, and gathers per-track
 * warnings instead of stopping. Of the methods shown, only AddPlaylist raises Changed.
 */
namespace Galneria.WindowsMedia
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using WMPLib;
    using Galneria.Core;

    public class WindowsMediaLibrary : ILibrary
    {
        /// <summary>
        /// Names of the built-in playlists that LoadLibraryInfo skips, compared case-insensitively
        /// under the current culture.
        /// </summary>
        private const string MusicPlaylistName = "All Music";
        private const string PicturesPlaylistName = "All Pictures";
        private const string VideosPlaylistName = "All Video";
        private const string ArtistKey = "Artist";
        private const string TitleKey = "Title";
        private const string AlbumKey = "Album";
        /// <summary>
        /// The value under this key is parsed to an int, and the number falls back to 0 when that
        /// fails.
        /// </summary>
        private const string TrackNumberKey = "WM/TrackNumber";
        /// <summary>
        /// Together with UserPlaylistType, this attribute marks a playlist as user-created, so only
        /// those playlists are loaded.
        /// </summary>
        private const string PlaylistTypeAttribute = "PlaylistType";
        private const string UserPlaylistType = "wpl";
        private IWindowsMediaProvider provider;
        private List<IPlaylist> playlists;
        /// <summary>
        /// Holds every track of every loaded playlist, so a track that sits in two playlists
        /// appears here twice.
        /// </summary>
        private List<ITrack> tracks;

        public WindowsMediaLibrary(IWindowsMediaProvider provider)
        {
            this.provider = provider;
            this.playlists = new List<IPlaylist>();
            this.tracks = new List<ITrack>();

            // Loading runs during construction, so any exception from LoadLibraryInfo is logged
            // there and then comes out of the constructor.
            LoadLibraryInfo();
        }

        public LibraryType LibraryType
        {
            get { return LibraryType.WindowsMedia; }
        }

        public string Name
        {
            get { return "Windows Media"; }
        }

        public IEnumerable<IPlaylist> Playlists
        {
            // Returns the live list rather than a copy, so Reset changes what callers already
            // hold.
            get { return playlists; }
        }

        public IEnumerable<ITrack> Tracks
        {
            get { return tracks; }
        }

        /// <summary>
        /// Not cached and not limited to playlists; it enumerates the full media collection each
        /// time it is read.
        /// </summary>
        public IEnumerable<ITrack> AllTracks
        {
            get
            {
                List<ITrack> allTracks = new List<ITrack>();
                IWMPPlaylist allMusic = provider.MediaCollection.getAll();

                for(int index = 0; index < allMusic.count; index++)
                {
                    IWMPMedia track = allMusic[index];
                    string artist = track.getItemInfo(ArtistKey);
                    string title = track.getItemInfo(TitleKey);
                    string album = track.getItemInfo(AlbumKey);
                    string path = track.sourceURL;
                    // Stays 0 when the attribute is missing or not numeric. Convert.ToInt32 of a
                    // null string gives 0, and an unparsable value throws, which is caught here.
                    int number = 0;

                    try
                    {
                        number = Convert.ToInt32(track.getItemInfo(TrackNumberKey));
                    }
                    catch(Exception)
                    {
                        // do nothing
                    }

                    // Media missing any one of artist, title or album is left out of the result.
                    if(artist.CompareTo(string.Empty) != 0 && title.CompareTo(string.Empty) != 0 &&
                       album.CompareTo(string.Empty) != 0)
                    {
                        // Unlike the tracks from LoadLibraryInfo, these carry the source URL as
                        // their path right away.
                        ITrack audioTrack = new Track(artist, title, album, number, path);

                        allTracks.Add(audioTrack);
                    }
                }

                return allTracks;
            }
        }

        public IEnumerable<IOperationResult> AddPlaylist(IPlaylist playlist)
        {
            List<IOperationResult> results = new List<IOperationResult>();
            IWMPPlaylist newPlaylist = null;

            try
            {
                // If creating the playlist fails, the method returns a single Error result and
                // tries none of the tracks.
                newPlaylist = provider.PlaylistCollection.newPlaylist(playlist.Name);
            }
            catch(Exception exc)
            {
                results.Add(new OperationResult(OperationResultType.Error,
                    string.Format("Could not create playlist {0} on {1} library.", playlist.Name, Name)));
                GalneriaLog.WriteLine(string.Format("Exception occurred while creating playlist {0} on {1} library.\nMessage: {2}\nStack trace: {3}",
                    playlist.Name, Name, exc.Message, exc.StackTrace));
                return results;
            }

            foreach(ITrack track in playlist.Tracks)
            {
                try
                {
                    // Registers the file by path in the media collection and gets back its media
                    // item to append. A failure here produces a Warning, and the loop goes on with
                    // the next track.
                    IWMPMedia media = provider.MediaCollection.add(track.Path);
                    newPlaylist.appendItem(media);
                }
                catch(Exception exc)
                {
                    results.Add(new OperationResult(OperationResultType.Warning,
                        string.Format("Could not add track {0} ({1}) to playlist {2}.", track.Title,
                            track.Artist, playlist.Name)));
                    string logMsg = string.Format("An exception occurred while trying to add track {0} ({1}) to playlist {2} in {3} library.\n",
                        track.Title, track.Artist, playlist.Name, Name);
                    logMsg += string.Format("Message: {0}\nStack trace: {1}\n",
                        exc.Message, exc.StackTrace);
                    logMsg += string.Format("Track details:\nTitle={0}\nArtist={1}\nAlbum={2}\nNumber={3}\nPath={4}",
                        track.Title, track.Artist, track.Album, track.Number, track.Path);
                    GalneriaLog.WriteLine(logMsg);
                }
            }

            // Raised even when some tracks failed, with null event args.
            if(Changed != null)
            {
                Changed(this, null);
            }

            return results;
        }

        public void AddTrack(ITrack track)
        {
            // Only adds the file to the player's collection. The cached tracks list stays as it
            // is, and Changed is not raised.
            provider.MediaCollection.add(track.Path);
        }

        public IPlaylist GetPlaylist(string name)
        {
            // Matches names case-insensitively under the current culture. Returns the first match,
            // or null when no playlist matches.
            return playlists.Find(delegate(IPlaylist playlist)
            {
                return (string.Compare(name, playlist.Name, true,
                    System.Globalization.CultureInfo.CurrentCulture) == 0);
            });
        }

        public void Reset()
        {
            // LoadLibraryInfo only appends, so without these clears every reload would duplicate
            // the entries.
            playlists.Clear();
            tracks.Clear();
            LoadLibraryInfo();
        }

		public event EventHandler Changed;

		#region Private Methods

		/// <summary>
		/// Walks every player playlist, keeps the user playlists other than the three built-in
		/// ones, and wraps each of their items as a WindowsMediaTrack tied to its media object.
		/// </summary>
		private void LoadLibraryInfo()
		{
			try
			{
				IWMPPlaylistArray playlistArray = provider.PlaylistCollection.getAll();

				for(int index = 0; index < playlistArray.count; index++)
				{
					IWMPPlaylist p = playlistArray.Item(index);
					string playlistName = p.name;
					string playlistType = p.getItemInfo(PlaylistTypeAttribute);

					// if not user defined playlist, ignore
					if(string.Compare(playlistName, MusicPlaylistName, true,
							System.Globalization.CultureInfo.CurrentCulture) != 0 &&
						string.Compare(playlistName, PicturesPlaylistName, true,
							System.Globalization.CultureInfo.CurrentCulture) != 0 &&
						string.Compare(playlistName, VideosPlaylistName, true,
							System.Globalization.CultureInfo.CurrentCulture) != 0 &&
						string.Compare(playlistType, UserPlaylistType, true,
							System.Globalization.CultureInfo.CurrentCulture) == 0)
					{
						IPlaylist playlist = new Playlist(playlistName);
						playlists.Add(playlist);

						for(int trackIndex = 0; trackIndex < p.count; trackIndex++)
						{
							IWMPMedia track = p[trackIndex];
							string artist = track.getItemInfo(ArtistKey);
							string title = track.getItemInfo(TitleKey);
							string album = track.getItemInfo(AlbumKey);
							string number = track.getItemInfo(TrackNumberKey);
							// The path is left empty here. WindowsMediaTrack.Path fills it from
							// TrackObj's source URL the first time it is read.
							string path = string.Empty;
							int trackNumber = 0;

							try
							{
								// int.Parse throws on null or non-numeric text, so a value such as
								// "3/12" leaves trackNumber at 0.
								trackNumber = int.Parse(number);
							}
							catch(Exception)
							{
								// ignore
							}

							WindowsMediaTrack audioTrack = new WindowsMediaTrack(artist, title, album, trackNumber, path);
							audioTrack.TrackObj = track;
							playlist.AddTrack(audioTrack);
							tracks.Add(audioTrack);
						}
					}
				}
			}
			catch(Exception exc)
			{
				GalneriaLog.WriteLine(string.Format("An exception occurred while loading {0} library.\nMessage: {1}\nStack trace: {2}",
					Name, exc.Message, exc.StackTrace));
				// The exception is rethrown after logging, so the constructor or Reset fails.
				// Lists filled before the failure keep their partial contents.
				throw exc;
			}
		}

		#endregion
    }
}
