namespace Kingdee.BOS.NotePrinting.Framework.Calculate
{
    /// <summary>
    /// 表达式计算结果类。
    /// </summary>
    /// <typeparam name="T">表达式计算结果</typeparam>
    internal class NCalculateResult<T>
    {
        /// <summary>
        /// 结果代码
        /// </summary>
        public readonly ResultCode ResultCode;
        /// <summary>
        /// 计算结果消息文本“
        /// </summary>
        public readonly string Message;
        /// <summary>
        /// 计算结果对象
        /// </summary>
        public readonly T Result;

        /// <summary>
        /// Instances are created only through the factory methods, so error results always carry
        /// default(T).
        /// </summary>
        private NCalculateResult(ResultCode code, string msg, T result)
        {
            ResultCode = code;
            Message = msg;
            Result = result;
        }

        /// <summary>
        /// 创建正常结果，包含值
        /// </summary>
        /// <param name="result"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static NCalculateResult<T> CreateSuccessResult(T result, string msg = null)
        {
            return new NCalculateResult<T>(ResultCode.Success, msg, result);
        }

        /// <summary>
        /// 创建错误结果，包含值
        /// </summary>
        /// <param name="code"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static NCalculateResult<T> CreateErrorResult(ResultCode code, string errMsg)
        {
            // Result is default(T), so callers must check ResultCode before using the value.
            return new NCalculateResult<T>(code, errMsg, default(T));
        }
    }
}
