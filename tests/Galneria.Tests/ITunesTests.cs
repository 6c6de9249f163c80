using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Galneria.Core;
using Galneria.iTunes;
using iTunesLib;
using Xunit;

namespace Galneria.Tests
{
    public class ITunesTests : IDisposable
    {
        private readonly MediaFolder media = new MediaFolder();
        private readonly ITunesProvider provider = new ITunesProvider();
        private readonly ITunesLibrary library;
        private readonly Track one;
        private readonly Track two;

        public ITunesTests()
        {
            library = new ITunesLibrary(provider);
            one = media.Tagged("one.wav", "Artist", "One", "Album", 1);
            two = media.Tagged("two.wav", "Other", "Two", "Record", 2);
        }

        public void Dispose()
        {
            media.Dispose();
        }

        private static Playlist Mix(string name, params ITrack[] tracks)
        {
            return new Playlist(name, new List<ITrack>(tracks));
        }

        [Fact]
        public void LibraryListsUserPlaylistsWithTheirTracks()
        {
            library.AddPlaylist(Mix("Mix", one, two));
            library.Reset();

            IPlaylist playlist = library.GetPlaylist("MIX");
            Assert.Equal(new[] { playlist }, library.Playlists);
            Assert.Equal(MediaFolder.Describe(new[] { one, two }), MediaFolder.Describe(playlist.Tracks));
            Assert.Equal(MediaFolder.Describe(new[] { one, two }), MediaFolder.Describe(library.Tracks));
            Assert.Equal(MediaFolder.Describe(new[] { one, two }), MediaFolder.Describe(new ITunesLibrary(provider).GetPlaylist("mix").Tracks));
            Assert.Equal("iTunes", library.Name);
            Assert.Equal(LibraryType.iTunes, library.LibraryType);
        }

        [Fact]
        public void AllTracksListsEveryTrackOfLibrary()
        {
            library.AddPlaylist(Mix("Mix", one, two));

            Assert.Equal(MediaFolder.Describe(new[] { one, two }), MediaFolder.Describe(library.AllTracks));
        }

        [Fact]
        public void AddPlaylistRaisesChangedAndWarnsOfTrackThatCannotBeAdded()
        {
            int changed = 0;
            library.Changed += delegate { changed++; };
            Track missing = new Track("Nobody", "Missing", "None", 3, Path.Combine(media.Folder, "missing.wav"));

            Assert.Empty(library.AddPlaylist(Mix("Good", one)));
            IOperationResult warning = Assert.Single(library.AddPlaylist(Mix("Mix", one, missing, two)));

            Assert.Equal(OperationResultType.Warning, warning.ResultType);
            Assert.Contains("Missing (Nobody)", warning.Message);
            Assert.Contains(missing.Path, File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Galneria.log")));
            Assert.Equal(2, changed);
            library.Reset();
            Assert.Equal(MediaFolder.Describe(new[] { one, two }), MediaFolder.Describe(library.GetPlaylist("Mix").Tracks));
        }

        [Fact]
        public void AddTrackPutsFileIntoLibrary()
        {
            library.AddTrack(one);

            Assert.Equal(MediaFolder.Describe(new[] { one }), MediaFolder.Describe(library.AllTracks));
        }

        [Fact]
        public void MarkOnlyPlaylistTracksDisablesTracksInNoPlaylistAndReportsProgress()
        {
            Track alone = media.Tagged("alone.wav", "Solo", "Alone", "Single", 1);
            library.AddPlaylist(Mix("Mix", one, two));
            library.AddTrack(alone);
            library.Reset();
            List<string> updates = new List<string>();

            library.MarkOnlyPlaylistTracks(new Status(updates));

            IEnumerable<string> enabled = provider.LibraryPlaylist.Tracks.Cast<IITFileOrCDTrack>().Select(t => t.Name + "=" + t.Enabled);
            Assert.Equal(new[] { "One=True", "Two=True", "Alone=False" }, enabled);
            Assert.Equal(new[] { "Analyzing track One (Artist)...:33", "Analyzing track Two (Other)...:66", "Analyzing track Alone (Solo)...:99", "Finished...:100" }, updates);
        }

        [Fact]
        public void QuitApplicationClosesITunes()
        {
            library.QuitApplication();

            Assert.Throws<COMException>(() => library.AllTracks);
            IOperationResult error = Assert.Single(library.AddPlaylist(Mix("Mix", one)));
            Assert.Equal(OperationResultType.Error, error.ResultType);
        }

        [Fact]
        public void XmlLibraryHelperReadsTracksAndPlainPlaylistsOfLibraryXml()
        {
            string xmlPath = Path.Combine(media.Folder, "iTunes Music Library.xml");
            File.WriteAllText(xmlPath, @"<?xml version=""1.0"" encoding=""UTF-8""?>
<!DOCTYPE plist PUBLIC ""-//Apple Computer//DTD PLIST 1.0//EN"" ""http://www.apple.com/DTDs/PropertyList-1.0.dtd"">
<plist version=""1.0"">
<dict>
	<key>Major Version</key><integer>1</integer>
	<key>Tracks</key>
	<dict>
		<key>100</key>
		<dict>
			<key>Track ID</key><integer>100</integer>
			<key>Name</key><string>First Song</string>
			<key>Artist</key><string>Artist</string>
			<key>Album</key><string>Album</string>
			<key>Track Number</key><integer>1</integer>
			<key>Location</key><string>file://localhost/music/My%20Songs/First%20Song.mp3</string>
		</dict>
		<key>200</key>
		<dict>
			<key>Track ID</key><integer>200</integer>
			<key>Name</key><string>Second</string>
			<key>Location</key><string>file:///music/Second.mp3</string>
		</dict>
	</dict>
	<key>Playlists</key>
	<array>
		<dict><key>Name</key><string>Library</string><key>Playlist Items</key><array><dict><key>Track ID</key><integer>100</integer></dict></array></dict>
		<dict><key>Name</key><string>Music</string><key>Playlist Items</key><array><dict><key>Track ID</key><integer>100</integer></dict></array></dict>
		<dict><key>Name</key><string>Recent</string><key>Smart Info</key><data>AQEA</data><key>Playlist Items</key><array><dict><key>Track ID</key><integer>200</integer></dict></array></dict>
		<dict><key>Name</key><string>Mix</string><key>Playlist Items</key><array><dict><key>Track ID</key><integer>200</integer></dict><dict><key>Track ID</key><integer>100</integer></dict></array></dict>
	</array>
</dict>
</plist>");
            Environment.SetEnvironmentVariable("ITUNES_LIBRARY_XML", xmlPath);
            try
            {
                XmlLibraryHelper helper = new XmlLibraryHelper(provider);

                string[] first = { "Artist|First Song|Album|1|/music/My Songs/First Song.mp3" };
                string[] second = { "|Second||0|/music/Second.mp3" };
                Assert.Equal(first.Concat(second), MediaFolder.Describe(helper.Tracks));
                IPlaylist mix = Assert.Single(helper.Playlists);
                Assert.Equal("Mix", mix.Name);
                Assert.Equal(second.Concat(first), MediaFolder.Describe(mix.Tracks));
            }
            finally
            {
                Environment.SetEnvironmentVariable("ITUNES_LIBRARY_XML", null);
            }
        }

        private class Status : IStatus
        {
            private readonly List<string> updates;

            public Status(List<string> updates)
            {
                this.updates = updates;
            }

            public void Update(string message, int progress)
            {
                updates.Add(message + ":" + progress);
            }
        }
    }
}
