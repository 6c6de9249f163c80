// Part of the host stand-ins (iTunesLib.cs, WMPLib.cs): reads a media file's tags with TagLibSharp,
// as iTunes and Windows Media Player do when a file is imported. A file that can't be read throws.
internal class MediaTags
{
    public readonly string Path;
    public readonly string Title;
    public readonly string Artist;
    public readonly string Album;
    public readonly int TrackNumber;

    public MediaTags(string path)
    {
        Path = System.IO.Path.GetFullPath(path);

        using (TagLib.File file = TagLib.File.Create(Path))
        {
            TagLib.Tag tag = file.Tag;
            Title = string.IsNullOrEmpty(tag.Title) ? System.IO.Path.GetFileNameWithoutExtension(Path) : tag.Title;
            Artist = tag.FirstPerformer ?? string.Empty;
            Album = tag.Album ?? string.Empty;
            TrackNumber = (int)tag.Track;
        }
    }
}
