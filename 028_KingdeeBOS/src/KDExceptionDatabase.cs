/*
 * Exception for failed SQL that carries the SQL text, serializes it with the base data, and can
 * pick a user-facing message from the inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS
{
    /// <summary>
    /// 执行SQL出错：内部异常为数据库驱动的异常，SqlSource为出错的SQL
    /// </summary>
    [Serializable]
    public class KDExceptionDatabase : KDException
    {
        public KDExceptionDatabase(string code, string message, string sqlSource, Exception innerException)
            : base(code, message, innerException)
        {
            // Stored as given; it may be null.
            this.SqlSource = sqlSource;
        }

        protected KDExceptionDatabase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads back the value written by GetObjectData under the same key, so both names must
            // stay in step.
            this.SqlSource = info.GetString("SqlSource");
        }

        /// <summary>
        /// 出错的SQL
        /// </summary>
        public string SqlSource { get; private set; }

        /// <summary>
        /// 给用户看的出错内容：数据库驱动报的错误（没有时为本异常的消息）
        /// </summary>
        public string GetErrMsg()
        {
            // The inner message wins only when it is non-empty; otherwise this exception's own
            // message is returned.
            return this.InnerException != null && !string.IsNullOrEmpty(this.InnerException.Message) ? this.InnerException.Message : this.Message;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The base call comes first so the base fields are stored before SqlSource is added.
            info.AddValue("SqlSource", this.SqlSource);
        }
    }
}
