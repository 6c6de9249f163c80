/*
 * Identifies which kind of library an ILibrary reports through LibraryType.
 */
namespace Galneria.Core
{
    public enum LibraryType
    {
        WindowsMedia,
        iTunes,
        Unknown,
    }
}
