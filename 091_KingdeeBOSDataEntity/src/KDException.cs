using System;
using System.Runtime.Serialization;
using System.Text;

namespace Kingdee.BOS
{
    /// <summary>
    /// The platform's exception: a code (which subsystem or case raised it) and a message; IsWriteLog
    /// tells whether the handler writes it to the log.
    /// </summary>
    [Serializable]
    public class KDException : Exception
    {
        public KDException()
        {
            this.IsWriteLog = true;
        }

        public KDException(string message)
            : base(message)
        {
            this.IsWriteLog = true;
        }

        public KDException(string message, Exception innerException)
            : base(message, innerException)
        {
            this.IsWriteLog = true;
        }

        public KDException(string code, string message)
            : base(message)
        {
            this.Code = code;
            this.IsWriteLog = true;
        }

        public KDException(string code, string message, Exception innerException)
            : base(message, innerException)
        {
            this.Code = code;
            this.IsWriteLog = true;
        }

        public KDException(string code, string message, Exception innerException, bool isWriteLog)
            : base(message, innerException)
        {
            this.Code = code;
            this.IsWriteLog = isWriteLog;
        }

        protected KDException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.Code = info.GetString("Code");
            this.IsWriteLog = info.GetBoolean("IsWriteLog");
        }

        public string Code { get; set; }

        public bool IsWriteLog { get; set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Code", this.Code);
            info.AddValue("IsWriteLog", this.IsWriteLog);
        }

        /// <summary>The code and message of this exception and of its inner exceptions, one a line.</summary>
        public virtual string GetErrorInfo()
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(this.Code))
            {
                sb.Append(this.Code).Append(": ");
            }
            sb.Append(this.Message);
            for (Exception inner = this.InnerException; inner != null; inner = inner.InnerException)
            {
                if (inner.Message != this.Message)
                {
                    sb.AppendLine().Append(inner.GetType().Name).Append(": ").Append(inner.Message);
                }
            }
            return sb.ToString();
        }

        /// <summary>The exception as a KDException: itself when it is one, else wrapped with code "#######".</summary>
        public static KDException GetException(Exception ex)
        {
            if (ex == null)
            {
                return null;
            }
            KDException kdex = ex as KDException;
            return kdex ?? new KDException("#######", ex.Message, ex);
        }
    }
}
