using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Orm.Exceptions
{
    /// <summary>An argument given to the data-entity model (a type, property or attribute) is not valid.</summary>
    [Serializable]
    public class ORMArgInvalidException : KDException
    {
        public ORMArgInvalidException(string code, string message, Exception innerException = null)
            : base(code, message, innerException)
        {
        }

        protected ORMArgInvalidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
