/*
 * Receives progress reports as a message with an integer progress value.
 */
namespace Galneria.Core
{
    public interface IStatus
    {
        void Update( string message, int progress );
    }
}
