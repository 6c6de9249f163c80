// Stand-in for Windows Media Player's COM automation library (WMPLib): Windows Media Player is a Windows program
// these machines lack. Only the members Galneria calls. Each WindowsMediaPlayerClass starts with an empty library,
// held in memory for its life.
using System.Collections.Generic;
using System.IO;

namespace WMPLib
{
    public interface IWMPMedia
    {
        string sourceURL { get; }
        string getItemInfo(string attribute);
    }

    public interface IWMPPlaylist
    {
        string name { get; }
        int count { get; }
        IWMPMedia this[int index] { get; }
        string getItemInfo(string attribute);
        void appendItem(IWMPMedia item);
    }

    public interface IWMPPlaylistArray
    {
        int count { get; }
        IWMPPlaylist Item(int index);
    }

    public interface IWMPMediaCollection
    {
        IWMPMedia add(string url);
        IWMPPlaylist getAll();
    }

    public interface IWMPPlaylistCollection
    {
        IWMPPlaylist newPlaylist(string name);
        IWMPPlaylistArray getAll();
    }

    public interface WindowsMediaPlayer
    {
        IWMPMediaCollection mediaCollection { get; }
        IWMPPlaylistCollection playlistCollection { get; }
    }

    public class WindowsMediaPlayerClass : WindowsMediaPlayer
    {
        private readonly MediaCollection media = new MediaCollection();
        private readonly PlaylistCollection playlists = new PlaylistCollection();

        public IWMPMediaCollection mediaCollection { get { return media; } }
        public IWMPPlaylistCollection playlistCollection { get { return playlists; } }
    }

    internal class Media : IWMPMedia
    {
        private readonly Dictionary<string, string> info = new Dictionary<string, string>();

        public Media(MediaTags tags)
        {
            sourceURL = tags.Path;
            info["Title"] = tags.Title;
            info["Artist"] = tags.Artist;
            info["Album"] = tags.Album;
            info["WM/TrackNumber"] = tags.TrackNumber == 0 ? string.Empty : tags.TrackNumber.ToString();
        }

        public string sourceURL { get; private set; }

        /// <summary>
        /// Only Title, Artist, Album and WM/TrackNumber are held in this stub, and any other
        /// attribute gives an empty string; Windows Media Player reports many more, such as
        /// WM/Genre.
        /// </summary>
        public string getItemInfo(string attribute)
        {
            string value;
            return info.TryGetValue(attribute, out value) ? value : string.Empty;
        }
    }

    internal class Playlist : List<IWMPMedia>, IWMPPlaylist
    {
        private readonly string playlistType;

        public Playlist(string name, string playlistType)
        {
            this.name = name;
            this.playlistType = playlistType;
        }

        public string name { get; private set; }
        public int count { get { return Count; } }

        public string getItemInfo(string attribute)
        {
            return attribute == "PlaylistType" ? playlistType : string.Empty;
        }

        public void appendItem(IWMPMedia item)
        {
            Add(item);
        }
    }

    internal class MediaCollection : IWMPMediaCollection
    {
        private readonly Playlist all = new Playlist(string.Empty, string.Empty);

        public IWMPMedia add(string url)
        {
            string path = Path.GetFullPath(url);
            IWMPMedia media = all.Find(m => m.sourceURL == path);

            if (media == null)
            {
                media = new Media(new MediaTags(path));
                all.Add(media);
            }
            return media;
        }

        public IWMPPlaylist getAll()
        {
            return all;
        }
    }

    internal class PlaylistCollection : List<IWMPPlaylist>, IWMPPlaylistArray, IWMPPlaylistCollection
    {
        public int count { get { return Count; } }

        public IWMPPlaylist Item(int index)
        {
            return this[index];
        }

        public IWMPPlaylist newPlaylist(string name)
        {
            Playlist playlist = new Playlist(name, "wpl");
            Add(playlist);
            return playlist;
        }

        public IWMPPlaylistArray getAll()
        {
            return this;
        }
    }
}
