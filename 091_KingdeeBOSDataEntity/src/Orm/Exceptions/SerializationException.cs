using System;

namespace Kingdee.BOS.Orm.Exceptions.SerializationException
{
    /// <summary>Details of a fault met while reading or writing a data entity.</summary>
    [Serializable]
    public class SerializationExceptionData
    {
        /// <summary>The reader may skip the faulty part and go on.</summary>
        public bool CanIgnore { get; set; }

        /// <summary>Raised while reading (else while writing).</summary>
        public bool OnReading { get; set; }

        /// <summary>Line and position in the text (when known).</summary>
        public int LineNumber { get; set; }

        public int LinePosition { get; set; }
    }

    /// <summary>A fault met while reading or writing a data entity (code, message and details).</summary>
    [Serializable]
    public class SerializationException : KDException
    {
        public SerializationException(string code, string message, SerializationExceptionData data, Exception innerException = null)
            : base(code, message, innerException)
        {
            this.ExceptionData = data ?? new SerializationExceptionData();
        }

        public SerializationExceptionData ExceptionData { get; private set; }
    }
}
