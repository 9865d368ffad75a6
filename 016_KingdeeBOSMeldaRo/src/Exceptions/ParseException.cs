using System;

namespace Kingdee.BOS.MeldaRo.Exceptions
{
    /// <summary>
    /// 表达式解析引发的异常
    /// </summary>
    public class ParseException:ApplicationException
    {
        /// <summary>
        /// 引发解析异常
        /// </summary>
        /// <param name="message"></param>
        public ParseException(string message)
            : base(message)
        { }
        /// <summary>
        /// 引发解析异常
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public ParseException(string message, Exception innerException)
            : base(message, innerException)
        { }

    }
}
