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
            this.SqlSource = sqlSource;
        }

        protected KDExceptionDatabase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.SqlSource = info.GetString("SqlSource");
        }

        /// <summary>
        /// 出错的SQL
        /// </summary>
        public string SqlSource { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("SqlSource", this.SqlSource);
        }
    }
}
