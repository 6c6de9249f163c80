/*
 * Lists the categories an operation result can carry, covering item kinds and severities.
 */
namespace Galneria.Core
{
    public enum OperationResultType
    {
        Track,
        Playlist,
        Library,
        Error,
        Warning,
        Fatal,
    }
}
