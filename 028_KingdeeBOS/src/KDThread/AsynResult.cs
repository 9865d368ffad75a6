using System;

namespace Kingdee.BOS.KDThread
{
    /// <summary>
    /// 异步执行的结果
    /// </summary>
    public class AsynResult
    {
        /// <summary>
        /// 执行结果是否成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 异步执行的结果描述
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 错误异常
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// 执行失败的结果状态 
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static AsynResult CreateUnsuccess(Exception ex)
        {
            // ex must not be null, because its Message is read here. The exception object is kept
            // as well as its message text.
            return new AsynResult()
            {
                Exception=ex,
                Message = ex.Message,
                Success = false
            };
        }

        /// <summary>
        /// 执行成功的结果状态 
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static AsynResult CreateSuccess(string msg = "")
        {
            // Exception stays null on success. Message is an empty string when no text is passed.
            return new AsynResult()
            {
                Message = msg,
                Success = true,       
            };
        }
    }
}
