/*
 * Gives a read-only view of a track's tags, track number and file path.
 */
namespace Galneria.Core
{
    public interface ITrack
    {
        string Title { get;}
        string Artist { get;}
        string Album { get;}
        int Number { get;}
        string Path { get;}
    }
}
