using System;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using Galneria.Core;

namespace Galneria.iTunes
{
	/// <summary>
	/// Reads the iTunes library XML plist once, at construction. SupportsOnTheFlyRefresh is false,
	/// so the data never changes afterwards.
	/// </summary>
	public class XmlLibraryHelper : IITunesLibraryHelper
	{
		private Dictionary<int, ITrack> tracks;
		private List<IPlaylist> playlists;
		
		public XmlLibraryHelper(IITunesProvider provider)
		{				
			tracks = new Dictionary<int, ITrack>();
			playlists = new List<IPlaylist>();
			LoadLibrary(provider);
		}
		
		private void LoadLibrary(IITunesProvider provider)
		{
			string libraryXMLPath = provider.LibraryXMLPath;
			//Clear out the data
			tracks.Clear();
			playlists.Clear();
			
			XmlDocument xmlDoc = new XmlDocument();						
			
			try
			{
				//This allows us to access the XML document containing track information.
				XmlReaderSettings settings = new XmlReaderSettings();										
				// The file carries a DOCTYPE, which would be rejected with ProhibitDtd set. A null
				// resolver keeps the DTD from being fetched.
				settings.ProhibitDtd = false;
				settings.XmlResolver = null;
				XmlReader reader = XmlReader.Create(libraryXMLPath, settings);
					
				//Once the document has been loaded we can try finding the tracks
				xmlDoc.Load(reader);
												
				XmlNode rootNode = xmlDoc.DocumentElement;
				
				//First, if the document isn't an iTunes library document go right away.
				string plistName = rootNode.Name;
				string plistVersion = rootNode.Attributes["version"] == null ? string.Empty : rootNode.Attributes["version"].Value;
				
				// Any other root or version leaves both lists empty without an error.
				if (string.Compare("plist", plistName, true) == 0 && string.Compare("1.0", plistVersion, true, CultureInfo.CurrentCulture) == 0)
				{				
				
				//Start crawling for tracks
				XmlNode tracksDict = rootNode.SelectSingleNode("dict/key[.='Tracks']");
				// In a plist each key's value is its next sibling element. A missing "Tracks" key
				// makes this throw.
				XmlNode tracksList = tracksDict.NextSibling;
				
				XmlNodeList listOfTrackDictionaries = tracksList.SelectNodes("dict");
				
				foreach (XmlNode trackNode in listOfTrackDictionaries)
				{
					// Tracks must be read before playlists, which look tracks up by ID.
					GetTrackInformation(trackNode);					
				}
				
				//Start crawling for playlists
				XmlNode playlistsKey = rootNode.SelectSingleNode("dict/key[.='Playlists']");
				XmlNode playlistsList = playlistsKey.NextSibling;
				XmlNodeList listOfPlaylists = playlistsList.SelectNodes("dict");
				
				foreach (XmlNode playlistNode in listOfPlaylists)
				{
					GetPlaylistInformation(playlistNode);
				}
				
				}
												
				reader.Close();
			}
			catch (XmlException e)
			{
				throw (e);
			}
		}
		
		private void GetTrackInformation(XmlNode trackNode)
		{
			XmlNode nameNode = trackNode.SelectSingleNode("key[.='Name']");
			XmlNode artistNode = trackNode.SelectSingleNode("key[.='Artist']");
			XmlNode trackNumberNode = trackNode.SelectSingleNode("key[.='Track Number']");
			XmlNode albumNode = trackNode.SelectSingleNode("key[.='Album']");
			XmlNode locationNode = trackNode.SelectSingleNode("key[.='Location']");
			
			string artist = artistNode == null ? string.Empty : artistNode.NextSibling.FirstChild.Value;
			string name = nameNode == null ? string.Empty : nameNode.NextSibling.FirstChild.Value;
			string album = albumNode == null ? string.Empty : albumNode.NextSibling.FirstChild.Value;
			// A non-numeric track number throws FormatException and stops the whole load.
			int number = trackNumberNode == null ? 0 : int.Parse(trackNumberNode.NextSibling.FirstChild.Value);
			string location = locationNode == null ? string.Empty : locationNode.NextSibling.FirstChild.Value;
			
			//Location comes out an encoded URI -- we must decode it into local file path
			string plainTextPath = GetPathFromUri(location);
						
			ITrack track = new Track(artist, name, album, number, plainTextPath);
			// The ID is the key element just before the track's dict. For a duplicate ID the first
			// entry is kept.
			int index = int.Parse(trackNode.PreviousSibling.FirstChild.Value);
			
			if (!tracks.ContainsKey(index))
			{			
				tracks.Add(index, track);
			}
		}
		
		private void GetPlaylistInformation(XmlNode playlistNode)
		{
			XmlNode smartInfoNode = playlistNode.SelectSingleNode("key[.='Smart Info']");
			
			//if this if is true, it means we do not have a smart playlist
			if (smartInfoNode == null)
			{
				XmlNode nameNode = playlistNode.SelectSingleNode("key[.='Name']");
				string name = nameNode == null ? string.Empty : nameNode.NextSibling.FirstChild.Value;				
				
				// The whole-library "Library" and "Music" playlists are skipped.
				if (string.Compare(name, ITunesLibrary.MainPlaylistName, true, CultureInfo.CurrentCulture) != 0
					&& string.Compare(name, ITunesLibrary.AllMusicPlaylistName, true, CultureInfo.CurrentCulture) != 0)
				{
					IPlaylist playlist = new Playlist(nameNode.NextSibling.FirstChild.Value);
					
					XmlNode playlistItemsKey = playlistNode.SelectSingleNode("key[.='Playlist Items']");
					
					if (playlistItemsKey != null)
					{
						XmlNode playlistItemsList = playlistItemsKey.NextSibling;
						// Takes every integer inside the item dicts as a track ID.
						XmlNodeList playlistItemsDictionaries = playlistItemsList.SelectNodes("dict/integer");
						
						foreach (XmlNode itemNode in playlistItemsDictionaries)
						{
							int trackID = int.Parse(itemNode.FirstChild.Value);
							// An ID missing from tracks throws KeyNotFoundException.
							ITrack track = tracks[trackID];
							playlist.AddTrack(track);
						}
					}
					playlists.Add(playlist);
				}
			}
		}
		
		public IEnumerable<ITrack> Tracks
		{
			get
			{
				return tracks.Values;
			}
		}
		
		public IEnumerable<IPlaylist> Playlists
		{
			get
			{
				return playlists;
			}
		}
		
		public bool SupportsOnTheFlyRefresh { get { return false; } }
		public static string GetPathFromUri(string uriString)
		{			
			string path = string.Empty;
			Uri uri = null;
			
			try
			{					
				// A string that is not a valid URI comes back unchanged.
				uri = new Uri(uriString);
				path = uri.LocalPath;
				// LocalPath decodes escapes, e.g. "My%20Songs" becomes "My Songs". A leading
				// \\localhost\ from a UNC-style result is stripped.
				path = path.Replace("\\\\localhost\\", string.Empty);
			}
			catch (Exception)
			{
				path = uriString;
			}
			
			return path;
		}
	}
}
