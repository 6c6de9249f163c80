// Stand-in for iTunes' COM automation library (iTunesLib): iTunes is a Windows program these machines lack.
// Only the members Galneria calls. Each iTunesAppClass starts with an empty library, held in memory for its life.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace iTunesLib
{
    public enum ITPlaylistKind
    {
        ITPlaylistKindUnknown,
        ITPlaylistKindLibrary,
        ITPlaylistKindUser,
    }

    public interface IITTrack
    {
    }

    public interface IITFileOrCDTrack : IITTrack
    {
        string Name { get; }
        string Artist { get; }
        string Album { get; }
        int TrackNumber { get; }
        string Location { get; }
        bool Enabled { get; set; }
    }

    public interface IITTrackCollection : IEnumerable
    {
        int Count { get; }
        IITTrack this[int index] { get; }
    }

    public interface IITPlaylist
    {
        string Name { get; }
        ITPlaylistKind Kind { get; }
        IITTrackCollection Tracks { get; }
    }

    public interface IITLibraryPlaylist : IITPlaylist
    {
        void AddFile(string path);
    }

    public interface IITUserPlaylist : IITPlaylist
    {
        bool Smart { get; }
        void AddFile(string path);
    }

    public interface IITPlaylistCollection : IEnumerable
    {
    }

    public interface IITSource
    {
        IITPlaylistCollection Playlists { get; }
    }

    public interface IITSourceCollection : IEnumerable
    {
    }

    public interface iTunesApp
    {
        IITSourceCollection Sources { get; }
        IITSource LibrarySource { get; }
        IITLibraryPlaylist LibraryPlaylist { get; }
        string LibraryXMLPath { get; }
        IITPlaylist CreatePlaylist(string name);
        void Quit();
    }

    public class iTunesAppClass : iTunesApp
    {
        private readonly Source source = new Source();
        private bool quit;

        public IITSourceCollection Sources { get { return new SourceCollection { Running }; } }
        public IITSource LibrarySource { get { return Running; } }
        public IITLibraryPlaylist LibraryPlaylist { get { return Running.LibraryPlaylist; } }

        /// <summary>
        /// This stub lets the ITUNES_LIBRARY_XML environment variable override the path and
        /// otherwise builds one under My Music; iTunes reports where its own library file is.
        /// </summary>
        public string LibraryXMLPath
        {
            get
            {
                return System.Environment.GetEnvironmentVariable("ITUNES_LIBRARY_XML") ?? Path.Combine(
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyMusic), "iTunes", "iTunes Music Library.xml");
            }
        }

        public IITPlaylist CreatePlaylist(string name)
        {
            return Running.CreatePlaylist(name);
        }

        /// <summary>
        /// Quitting only sets a flag in this stub, after which every member that goes through
        /// Running throws a COMException; iTunes closes the application itself.
        /// </summary>
        public void Quit()
        {
            quit = true;
        }

        private Source Running
        {
            get
            {
                if (quit)
                {
                    throw new COMException("iTunes has quit.");
                }
                return source;
            }
        }
    }

    internal class SourceCollection : List<IITSource>, IITSourceCollection
    {
    }

    internal class PlaylistCollection : List<IITPlaylist>, IITPlaylistCollection
    {
    }

    internal class Source : IITSource
    {
        public readonly LibraryPlaylist LibraryPlaylist = new LibraryPlaylist();
        private readonly PlaylistCollection playlists = new PlaylistCollection();

        public Source()
        {
            playlists.Add(LibraryPlaylist);
        }

        public IITPlaylistCollection Playlists { get { return playlists; } }

        public IITPlaylist CreatePlaylist(string name)
        {
            UserPlaylist playlist = new UserPlaylist(name, LibraryPlaylist);
            playlists.Add(playlist);
            return playlist;
        }
    }

    internal class TrackCollection : List<IITTrack>, IITTrackCollection
    {
        // iTunes counts from 1
        public new IITTrack this[int index] { get { return base[index - 1]; } }
    }

    internal class Playlist : IITPlaylist
    {
        protected readonly TrackCollection tracks = new TrackCollection();

        public Playlist(string name, ITPlaylistKind kind)
        {
            Name = name;
            Kind = kind;
        }

        public string Name { get; private set; }
        public ITPlaylistKind Kind { get; private set; }
        public IITTrackCollection Tracks { get { return tracks; } }
    }

    internal class LibraryPlaylist : Playlist, IITLibraryPlaylist
    {
        public LibraryPlaylist() : base("Library", ITPlaylistKind.ITPlaylistKindLibrary)
        {
        }

        public void AddFile(string path)
        {
            Import(path);
        }

        public IITTrack Import(string path)
        {
            string location = Path.GetFullPath(path);
            IITTrack track = tracks.Find(t => ((IITFileOrCDTrack)t).Location == location);

            if (track == null)
            {
                track = new FileTrack(new MediaTags(location));
                tracks.Add(track);
            }
            return track;
        }
    }

    internal class UserPlaylist : Playlist, IITUserPlaylist
    {
        private readonly LibraryPlaylist library;

        public UserPlaylist(string name, LibraryPlaylist library) : base(name, ITPlaylistKind.ITPlaylistKindUser)
        {
            this.library = library;
        }

        /// <summary>
        /// Always false in this stub, which has no smart playlists; iTunes gives true for a smart
        /// playlist.
        /// </summary>
        public bool Smart { get { return false; } }

        public void AddFile(string path)
        {
            tracks.Add(library.Import(path));
        }
    }

    internal class FileTrack : IITFileOrCDTrack
    {
        private readonly MediaTags tags;

        public FileTrack(MediaTags tags)
        {
            this.tags = tags;
            Enabled = true;
        }

        public string Name { get { return tags.Title; } }
        public string Artist { get { return tags.Artist; } }
        public string Album { get { return tags.Album; } }
        public int TrackNumber { get { return tags.TrackNumber; } }
        public string Location { get { return tags.Path; } }
        public bool Enabled { get; set; }
    }
}
