using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Orm.Exceptions
{
    /// <summary>The data-entity model is used against its design (e.g. a read-only property gives no value, a type has no key).</summary>
    [Serializable]
    public class ORMDesignException : KDException
    {
        public ORMDesignException(string code, string message, Exception innerException = null)
            : base(code, message, innerException)
        {
        }

        protected ORMDesignException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
