/*
 * Shared xUnit tests for ILibrary implementations. Each subclass supplies its name, its
 * LibraryType and an Open method, and every inherited test then runs against that library. Each
 * test instance gets a fresh temp folder holding two tagged WAV tracks; these are created after
 * the library is opened and removed again in Dispose. Tagged writes the files and returns matching
 * Track objects, Mix wraps tracks into a Playlist, and Describe turns tracks into strings that can
 * be compared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galneria.Core;
using Xunit;

namespace Galneria.Tests
{
    // What both libraries offer, run on each through its subclass,
    // on small WAV files in a temp folder, tagged with TagLibSharp as a media player reads them.
    public abstract class LibraryTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each test instance keeps tests from sharing files.
        /// </summary>
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "galneria-" + Guid.NewGuid());
        protected readonly ILibrary library;
        protected readonly Track one;
        protected readonly Track two;
        private readonly string name;
        private readonly LibraryType type;

        protected LibraryTests(string name, LibraryType type)
        {
            Directory.CreateDirectory(folder);
            this.name = name;
            this.type = type;
            // Open is virtual and is called from here. This works because C# runs the subclass's
            // field initializers, including its provider, before this base constructor.
            library = Open();
            one = Tagged("one.wav", "Artist", "One", "Album", 1);
            two = Tagged("two.wav", "Other", "Two", "Record", 2);
        }

        // a new library object over the test's provider
        protected abstract ILibrary Open();

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void LibraryListsUserPlaylistsWithTheirTracks()
        {
            library.AddPlaylist(Mix("Mix", one, two));
            library.Reset();

            IPlaylist playlist = library.GetPlaylist("mIX");
            Assert.Equal(new[] { playlist }, library.Playlists);
            Assert.Equal(Describe(one, two), Describe(playlist.Tracks));
            Assert.Equal(Describe(one, two), Describe(library.Tracks));
            // A second library object over the same provider must see the playlist, and the lookup
            // ignores the case of the name.
            Assert.Equal(Describe(one, two), Describe(Open().GetPlaylist("mix").Tracks));
            Assert.Equal(name, library.Name);
            Assert.Equal(type, library.LibraryType);
        }

        [Fact]
        public void AddPlaylistRaisesChangedAndWarnsOfTrackThatCannotBeAdded()
        {
            int changed = 0;
            library.Changed += delegate { changed++; };
            Track missing = new Track("Nobody", "Missing", "None", 3, Path.Combine(folder, "missing.wav"));

            Assert.Empty(library.AddPlaylist(Mix("Good", one)));
            // The missing track is skipped with one Warning that names it by title and artist, and
            // its full path is written to the log.
            IOperationResult warning = Assert.Single(library.AddPlaylist(Mix("Mix", one, missing, two)));

            Assert.Equal(OperationResultType.Warning, warning.ResultType);
            Assert.Contains("Missing (Nobody)", warning.Message);
            Assert.Contains(missing.Path, File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Galneria.log")));
            // Changed fires once for each AddPlaylist call, including the call that returned the
            // warning.
            Assert.Equal(2, changed);
            library.Reset();
            // The playlist keeps the tracks that could be added, in their original order.
            Assert.Equal(Describe(one, two), Describe(library.GetPlaylist("Mix").Tracks));
        }

        [Fact]
        public void AddTrackPutsFileIntoLibrary()
        {
            library.AddTrack(two);

            Assert.Equal(Describe(two), Describe(library.AllTracks));
        }

        protected static Playlist Mix(string name, params ITrack[] tracks)
        {
            return new Playlist(name, new List<ITrack>(tracks));
        }

        // each track's artist, title, album, number and path, in order
        protected static string[] Describe(params ITrack[] tracks)
        {
            return Describe((IEnumerable<ITrack>)tracks);
        }

        protected static string[] Describe(IEnumerable<ITrack> tracks)
        {
            return tracks.Select(t => string.Join("|", t.Artist, t.Title, t.Album, t.Number, t.Path)).ToArray();
        }

        // a track whose WAV file is written and tagged; no artist leaves the file untagged
        protected Track Tagged(string fileName, string artist, string title, string album, int number)
        {
            string path = Path.Combine(folder, fileName);
            byte[] samples = new byte[200];
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write("RIFF".ToCharArray());
                // The RIFF size counts everything after this field: 4 bytes of "WAVE", 8 of fmt
                // header, 16 of format and 8 of data header make 36, and 200 samples bring it to
                // 236.
                writer.Write(36 + samples.Length);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                // The format is PCM with one channel and 8000 samples per second. It uses 8-bit
                // samples, so the byte rate is 8000 and each block is 1 byte, both following from
                // rate, channels and bit depth.
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(8000);
                writer.Write(8000);
                writer.Write((short)1);
                writer.Write((short)8);
                writer.Write("data".ToCharArray());
                writer.Write(samples.Length);
                writer.Write(samples);
            }
            // A null artist writes no tags, so the file keeps only its bare WAV header. The
            // returned Track still carries the nulls.
            if (artist != null)
            {
                using (TagLib.File file = TagLib.File.Create(path))
                {
                    file.Tag.Performers = new[] { artist };
                    file.Tag.Title = title;
                    file.Tag.Album = album;
                    file.Tag.Track = (uint)number;
                    file.Save();
                }
            }
            return new Track(artist, title, album, number, path);
        }
    }
}
