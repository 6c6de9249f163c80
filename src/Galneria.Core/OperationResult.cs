/*
 * Implements IOperationResult with values that can change: the constructor sets the category and
 * message, and public setters let both be changed later.
 */
namespace Galneria.Core
{
    public class OperationResult : IOperationResult
    {
        private OperationResultType resultType;
        private string message;

        public OperationResult( OperationResultType resultType, string message )
        {
            this.resultType = resultType;
            this.message = message;
        }

        #region IOperationResult Members

        /// <summary>
        /// Callers holding only the interface see a read-only property, because the setter is
        /// reachable only through this concrete type.
        /// </summary>
        public OperationResultType ResultType
        {
            get
            {
                return this.resultType;
            }
            set
            {
                resultType = value;
            }
        }

        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                message = value;
            }
        }
        #endregion               
    }
}
