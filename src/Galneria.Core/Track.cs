/*
 * Implements ITrack as a plain class whose values can be changed. Its fields are protected and its
 * Path property is virtual, so subclasses can change how the path is stored or read.
 */
namespace Galneria.Core
{
    public class Track : ITrack
    {
        #region Protected Members
        protected string artist;
        protected string title;
        protected string album;
        protected string path;
        protected int number;
        #endregion

        #region ITrack Members

        public string Artist
        {
            get { return artist; }
            set { artist = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Album
        {
            get { return album; }
            set { album = value; }
        }

        /// <summary>
        /// Playlist lookups and comparisons match tracks on this value, so an override changes how
        /// tracks match.
        /// </summary>
        public virtual string Path
        {
            get { return path; }
            set { path = value; }
        }

        public int Number
        {
            get { return number; }
            set { number = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Each shorter constructor chains to the next, filling omitted values with empty strings
        /// and a number of 0, so every call ends in the five-argument constructor. For example, new
        /// Track("X") gives artist X, an empty title, album and path, and number 0.
        /// </summary>
        public Track() : this( string.Empty ){}
        public Track( string artist ) : this( artist, string.Empty ){}
        public Track( string artist, string title ) : this( artist, title, string.Empty ){}
        public Track( string artist, string title, string album ) : this( artist, title, album, 0 ){}
        public Track( string artist, string title, string album, int number ) : this( artist, title, album, number, string.Empty ) { }

        public Track( string artist, string title, string album, int number, string path )
        {
            this.artist = artist;
            this.title = title;
            this.album = album;
            this.number = number;
            this.path = path;
        }
        #endregion
    }
}
