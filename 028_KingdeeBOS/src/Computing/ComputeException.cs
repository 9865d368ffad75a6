/*
 * Exception type for compute failures, with the usual message, inner-exception and serialization
 * constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Computing
{
    /// <summary>
    /// 计算异常
    /// </summary>
    [Serializable]
    public class ComputeException : Exception
    {
        public ComputeException()
        {
        }

        public ComputeException(string message) : base(message)
        {
        }

        public ComputeException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data so it can cross serialization boundaries.
        /// </summary>
        protected ComputeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }
    }
}
