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
    public class ITunesTests : LibraryTests
    {
        private readonly ITunesProvider provider = new ITunesProvider();

        public ITunesTests() : base("iTunes", LibraryType.iTunes)
        {
        }

        protected override ILibrary Open()
        {
            return new ITunesLibrary(provider);
        }

        private ITunesLibrary ITunes { get { return (ITunesLibrary)library; } }

        [Fact]
        public void AllTracksListsEveryTrackOfLibrary()
        {
            library.AddPlaylist(Mix("Mix", one, two));

            // Adding a playlist is expected to put its tracks into the library as well.
            Assert.Equal(Describe(one, two), Describe(library.AllTracks));
        }

        [Fact]
        public void MarkOnlyPlaylistTracksDisablesTracksInNoPlaylistAndReportsProgress()
        {
            Track alone = Tagged("alone.wav", "Solo", "Alone", "Single", 1);
            library.AddPlaylist(Mix("Mix", one, two));
            library.AddTrack(alone);
            library.Reset();
            List<string> updates = new List<string>();

            ITunes.MarkOnlyPlaylistTracks(new Status(updates));

            IEnumerable<string> enabled = provider.LibraryPlaylist.Tracks.Cast<IITFileOrCDTrack>().Select(t => t.Name + "=" + t.Enabled);
            Assert.Equal(new[] { "One=True", "Two=True", "Alone=False" }, enabled);
            // With three tracks the steps come out 33, 66 and 99, so only the closing Finished
            // update reaches 100. Each message names the track by title and artist.
            Assert.Equal(new[] { "Analyzing track One (Artist)...:33", "Analyzing track Two (Other)...:66", "Analyzing track Alone (Solo)...:99", "Finished...:100" }, updates);
        }

        [Fact]
        public void QuitApplicationClosesITunes()
        {
            ITunes.QuitApplication();

            // Once iTunes is closed, reading tracks lets the COM error through, while AddPlaylist
            // catches it and reports a single Error result.
            Assert.Throws<COMException>(() => library.AllTracks);
            IOperationResult error = Assert.Single(library.AddPlaylist(Mix("Mix", one)));
            Assert.Equal(OperationResultType.Error, error.ResultType);
        }

        [Fact]
        public void XmlLibraryHelperReadsTracksAndPlainPlaylistsOfLibraryXml()
        {
            // Of the four playlists in the file only Mix is expected back: Library and Music are
            // left out, and so is Recent, the one carrying Smart Info.
            string xmlPath = Path.Combine(folder, "iTunes Music Library.xml");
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

                // Locations are file URLs turned into plain paths with escapes undone, with or
                // without localhost. A track without artist, album or number gives empty strings
                // and 0.
                string[] first = { "Artist|First Song|Album|1|/music/My Songs/First Song.mp3" };
                string[] second = { "|Second||0|/music/Second.mp3" };
                Assert.Equal(first.Concat(second), Describe(helper.Tracks));
                IPlaylist mix = Assert.Single(helper.Playlists);
                Assert.Equal("Mix", mix.Name);
                // Mix keeps the order of its Playlist Items, so Second comes before First Song.
                Assert.Equal(second.Concat(first), Describe(mix.Tracks));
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
