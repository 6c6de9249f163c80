/*
 * Drives two music libraries from the command line. Files after the separator are added to both
 * Windows Media and iTunes. The files before it form a new playlist that goes into Windows Media,
 * and every Windows Media playlist whose name iTunes lacks is then copied across. Each Windows
 * Media playlist is then compared with the iTunes playlist of the same name. After that the
 * program prints both libraries, the iTunes library XML when that file exists, and the enabled
 * state of each iTunes library track. Reset is called on each library after its round of additions
 * and before it is read again, and QuitApplication comes last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galneria.Core;
using Galneria.Core.UI;
using Galneria.iTunes;
using Galneria.WindowsMedia;
using iTunesLib;

namespace Galneria.Example
{
    // Makes a playlist in Windows Media, copies it to iTunes and prints what both libraries hold.
    // The files before a second -- make the playlist; the files after it go into the libraries only.
    public class Program
    {
        public static void Main(string[] args)
        {
            // A name with no files is accepted and makes an empty playlist; only a missing name
            // stops here.
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: Galneria.Example \"<playlist name>\" <file>... [-- <file>...]");
                return;
            }

            int split = Array.IndexOf(args, "--");
            // Array.IndexOf finds the first --, so any later -- counts as a library file. For Mix
            // a.mp3 b.mp3 -- c.mp3, split is 3, so Skip(1).Take(2) gives a.mp3 and b.mp3 and
            // Skip(4) gives c.mp3. With no --, split is -1 and every argument after the name goes
            // into the playlist.
            IEnumerable<string> playlistFiles = args.Skip(1).Take((split < 0 ? args.Length : split) - 1);
            IEnumerable<string> libraryFiles = split < 0 ? new string[0] : args.Skip(split + 1);

            WindowsMediaLibrary windowsMedia = new WindowsMediaLibrary(new WindowsMediaProvider());
            ITunesProvider provider = new ITunesProvider();
            ITunesLibrary iTunes = new ITunesLibrary(provider);
            Console.WriteLine("Opened {0} and {1}", windowsMedia.Name, iTunes.Name);

            foreach (string file in libraryFiles)
            {
                // Each library gets its own Track built from the same file rather than one shared
                // instance.
                windowsMedia.AddTrack(FileTrack(file));
                iTunes.AddTrack(FileTrack(file));
                Console.WriteLine("Added {0} to both libraries", file);
            }

            Playlist playlist = new Playlist(args[0]);
            foreach (string file in playlistFiles)
            {
                playlist.AddTrack(FileTrack(file));
            }
            Console.WriteLine("Adding playlist {0} to {1}", playlist.Name, windowsMedia.Name);
            PrintResults(windowsMedia.AddPlaylist(playlist));
            windowsMedia.Reset();

            // A playlist whose name iTunes already holds is left alone rather than copied again;
            // this relies on GetPlaylist giving null for a name it lacks.
            foreach (IPlaylist windowsMediaPlaylist in windowsMedia.Playlists.Where(p => iTunes.GetPlaylist(p.Name) == null))
            {
                Console.WriteLine("Copying playlist {0} to {1}", windowsMediaPlaylist.Name, iTunes.Name);
                PrintResults(iTunes.AddPlaylist(windowsMediaPlaylist));
            }
            iTunes.Reset();

            foreach (IPlaylist windowsMediaPlaylist in windowsMedia.Playlists)
            {
                IPlaylistComparisonResult comparison = windowsMediaPlaylist.Compare(iTunes.GetPlaylist(windowsMediaPlaylist.Name));
                Console.WriteLine("Playlist {0}: {1}", windowsMediaPlaylist.Name, comparison.Result ? "in sync" : "not in sync");
                PrintTracks("missing", comparison.MissingTracks);
                PrintTracks("additional", comparison.AdditionalTracks);
            }

            foreach (ILibrary library in new ILibrary[] { windowsMedia, iTunes })
            {
                Console.Write(LibraryHelper.GetLibraryData(library));
                foreach (IPlaylist libraryPlaylist in library.Playlists)
                {
                    Console.Write(LibraryHelper.GetPlaylistData(libraryPlaylist));
                }
                PrintTracks("in the library", library.AllTracks);
            }

            if (File.Exists(provider.LibraryXMLPath))
            {
                Console.WriteLine("iTunes library XML {0}:", provider.LibraryXMLPath);
                foreach (IPlaylist xmlPlaylist in new XmlLibraryHelper(provider).Playlists)
                {
                    Console.Write(LibraryHelper.GetPlaylistData(xmlPlaylist));
                }
            }

            iTunes.MarkOnlyPlaylistTracks(new ConsoleStatus());
            // foreach casts each track to IITFileOrCDTrack, so a track of another kind would throw
            // InvalidCastException here.
            foreach (IITFileOrCDTrack track in provider.LibraryPlaylist.Tracks)
            {
                Console.WriteLine("{0}: {1}", track.Location, track.Enabled ? "enabled" : "disabled");
            }

            iTunes.QuitApplication();
            Console.WriteLine("Asked {0} to quit", iTunes.Name);
        }

        // a track of the file's full path, named after the file, for the libraries to read its tags
        private static Track FileTrack(string file)
        {
            // GetFullPath resolves a relative argument against the current directory, so a.mp3 and
            // ./a.mp3 give the same path.
            return new Track(string.Empty, Path.GetFileName(file), string.Empty, 0, Path.GetFullPath(file));
        }

        private static void PrintResults(IEnumerable<IOperationResult> results)
        {
            foreach (IOperationResult result in results)
            {
                Console.WriteLine("{0}: {1}", result.ResultType, result.Message);
            }
        }

        private static void PrintTracks(string heading, IEnumerable<ITrack> tracks)
        {
            foreach (ITrack track in tracks)
            {
                Console.WriteLine("  {0}: {1}, {2}, {3}, {4}, {5}", heading, track.Title, track.Artist, track.Album, track.Number, track.Path);
            }
        }

        private class ConsoleStatus : IStatus
        {
            public void Update(string message, int progress)
            {
                // {0,3} pads the percentage to three characters, so 5 prints as "  5%" and 100 as
                // "100%".
                Console.WriteLine("{0,3}% {1}", progress, message);
            }
        }
    }
}
