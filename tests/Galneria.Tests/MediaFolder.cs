using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galneria.Core;

namespace Galneria.Tests
{
    // A temp folder of small WAV files, tagged with TagLibSharp as a media player would read them.
    internal sealed class MediaFolder : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "galneria-" + Guid.NewGuid());

        public MediaFolder()
        {
            Directory.CreateDirectory(Folder);
        }

        // a track whose file is written and tagged; no artist leaves the file untagged
        public Track Tagged(string fileName, string artist, string title, string album, int number)
        {
            string path = Path.Combine(Folder, fileName);
            byte[] samples = new byte[200];
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write("RIFF".ToCharArray());
                writer.Write(36 + samples.Length);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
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

        // each track's artist, title, album, number and path, in order
        public static string[] Describe(IEnumerable<ITrack> tracks)
        {
            return tracks.Select(t => string.Join("|", t.Artist, t.Title, t.Album, t.Number, t.Path)).ToArray();
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
