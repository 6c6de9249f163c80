using Galneria.Core;
using Galneria.WindowsMedia;
using Xunit;

namespace Galneria.Tests
{
    public class WindowsMediaTests : LibraryTests
    {
        private readonly WindowsMediaProvider provider = new WindowsMediaProvider();

        public WindowsMediaTests() : base("Windows Media", LibraryType.WindowsMedia)
        {
        }

        protected override ILibrary Open()
        {
            return new WindowsMediaLibrary(provider);
        }

        [Fact]
        public void AllTracksListsTaggedMusicOnly()
        {
            library.AddTrack(one);
            // A null artist makes Tagged skip tagging, so this file is added but is not expected
            // in AllTracks.
            library.AddTrack(Tagged("untagged.wav", null, null, null, 0));
            library.AddTrack(two);

            Assert.Equal(Describe(one, two), Describe(library.AllTracks));
        }
    }
}
