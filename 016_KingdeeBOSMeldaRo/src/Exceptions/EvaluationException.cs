using System;

namespace Kingdee.BOS.MeldaRo.Exceptions
{
    /// <summary>
    /// 求值期间的异常
    /// 
    /// </summary>
    public class EvaluationException:ApplicationException
    {
        /// <summary>
        /// 引发求值异常
        /// </summary>
        /// <param name="message"></param>
        public EvaluationException(string message)
            : base(message){}
        /// <summary>
        /// 引发求值异常
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public EvaluationException(string message,Exception innerException)
            :base(message,innerException){}


    }
}
