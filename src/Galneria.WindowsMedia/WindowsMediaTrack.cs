/*
 * A Track that keeps the player's media object and fills an empty path from that object's source
 * URL on first read.
 */
namespace Galneria.WindowsMedia
{
    using WMPLib;
    using Galneria.Core;

    public class WindowsMediaTrack : Track
    {
        /// <summary>
        /// Typed as object. Path uses it only when it is an IWMPMedia.
        /// </summary>
        private object trackObj;

        public WindowsMediaTrack(string artist, string title, string album, int number, string path)
            : base(artist, title, album, number, path)
        {
        }

        public override string Path
        {
            get
            {
                // A null path compares less than empty, so it is returned as null without any
                // lookup.
                if (string.Compare(path, string.Empty, true, System.Globalization.CultureInfo.CurrentCulture) == 0)
                {
                    // The URL is stored back into path, so later reads skip the lookup. A null or
                    // non-media TrackObj leaves the path empty.
                    IWMPMedia wmpTrack = trackObj as IWMPMedia;

                    if (wmpTrack != null)
                    {
                        // override to pull path if necessary
                        path = wmpTrack.sourceURL;
                    }
                }

                return path;
            }
            set
            {
                path = value;
            }
        }

        /// <summary>
        /// Set by LoadLibraryInfo after construction. Until it is set, Path cannot fill itself in.
        /// </summary>
        public object TrackObj
        {
            get { return trackObj; }
            set { trackObj = value; }
        }
    }
}
