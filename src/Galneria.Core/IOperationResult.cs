/*
 * Describes an operation's outcome as a category plus a message.
 */
namespace Galneria.Core
{
    public interface IOperationResult
    {
        OperationResultType ResultType { get;}
        string Message { get;}
    }
}
