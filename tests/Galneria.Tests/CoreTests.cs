/*
 * Unit tests for the core that does not depend on a library: playlist lookup, removal and
 * comparison by path, the text LibraryHelper produces, and the entries GalneriaLog appends. The
 * playlist tests share the two tracks below, which differ only in title, number and path. The log
 * test reads only its own entry, measured against whatever the shared log file already held.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Galneria.Core;
using Galneria.Core.UI;
using Galneria.iTunes;
using Galneria.WindowsMedia;
using Xunit;

// The libraries all write one log file, and a test sets the iTunes stand-in's environment variable.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Galneria.Tests
{
    public class CoreTests
    {
        private readonly Track one = new Track("Artist", "One", "Album", 1, "/music/One.mp3");
        private readonly Track two = new Track("Artist", "Two", "Album", 2, "/music/Two.mp3");

        [Fact]
        public void PlaylistFindsTracksByPathWithoutCaseAndRemovesThem()
        {
            Playlist playlist = new Playlist("Mix");
            playlist.AddTrack(one);
            playlist.AddTrack(two);

            // Lookup ignores case across the whole path, so "/MUSIC/two.MP3" finds the track
            // stored as "/music/Two.mp3", and an unknown path gives null.
            Assert.Same(two, playlist.GetTrack("/MUSIC/two.MP3"));
            Assert.Null(playlist.GetTrack("/music/Three.mp3"));

            playlist.RemoveTrack(one);

            Assert.Equal(new ITrack[] { two }, playlist.Tracks);
            Assert.Null(playlist.GetTrack(one.Path));
        }

        [Fact]
        public void CompareGivesMissingAndAdditionalTracksByPathWithoutCase()
        {
            Track three = new Track("Artist", "Three", "Album", 3, "/music/Three.mp3");
            Playlist playlist = new Playlist("Mix", new List<ITrack> { one, two });
            // The first track here has empty tags but one's path in upper case, so it counts as
            // the same track: matching looks at the path only.
            Playlist compared = new Playlist("Mix", new List<ITrack> { new Track("", "", "", 0, "/MUSIC/ONE.MP3"), three });

            IPlaylistComparisonResult result = playlist.Compare(compared);

            Assert.False(result.Result);
            // MissingTracks are those in the compared playlist that this one lacks (three), and
            // AdditionalTracks are those this one has beyond it (two).
            Assert.Equal(new ITrack[] { three }, result.MissingTracks);
            Assert.Equal(new ITrack[] { two }, result.AdditionalTracks);

            // Neither the playlist name nor track order is compared, so "Other" with two before
            // one still counts as equal.
            IPlaylistComparisonResult equal = playlist.Compare(new Playlist("Other", new List<ITrack> { two, compared.GetTrack(one.Path) }));

            Assert.True(equal.Result);
            Assert.Empty(equal.MissingTracks);
            Assert.Empty(equal.AdditionalTracks);
        }

        [Fact]
        public void LibraryHelperDescribesLibrariesAndPlaylists()
        {
            string nl = Environment.NewLine;

            // The text names the LibraryType, not the library's Name, so Windows Media gives
            // "WindowsMedia".
            Assert.Equal("Library type: iTunes" + nl, LibraryHelper.GetLibraryData(new ITunesLibrary(new ITunesProvider())));
            Assert.Equal("Library type: WindowsMedia" + nl, LibraryHelper.GetLibraryData(new WindowsMediaLibrary(new WindowsMediaProvider())));
            Assert.Equal("Playlist: Mix" + nl + "One (Artist)" + nl + "Two (Artist)" + nl,
                LibraryHelper.GetPlaylistData(new Playlist("Mix", new List<ITrack> { one, two })));
        }

        [Fact]
        public void GalneriaLogAppendsTimeAndMessageToLogInHomeFolder()
        {
            string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Galneria.log");
            long before = File.Exists(logPath) ? new FileInfo(logPath).Length : 0;
            string message = "Galneria test " + Guid.NewGuid();

            GalneriaLog.WriteLine(message);

            byte[] log = File.ReadAllBytes(logPath);
            // Only bytes past the old length are decoded, so earlier entries are skipped. An entry
            // of time, message and a blank line splits into four parts, and the last two are
            // empty.
            string[] added = Encoding.UTF8.GetString(log, (int)before, log.Length - (int)before).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            DateTime time;
            Assert.True(DateTime.TryParse(added[0], out time));
            Assert.Equal(new[] { message, "", "" }, new[] { added[1], added[2], added[3] });
            Assert.Equal(4, added.Length);
        }
    }
}
