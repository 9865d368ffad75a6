/*
 * Generic response envelope, serialized with success, errorCode, error and data keys. The
 * constructors let callers set only the success flag, or the flag plus an error code, and the
 * second chains to the first.
 */
using Newtonsoft.Json;

namespace Kingdee.BOS.Msg.UnifiedProcessModel
{
    /// <summary>
    /// 标准返回格式
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class UnifiedProcessResult<T>
    {
        public UnifiedProcessResult() { }
        public UnifiedProcessResult(bool isScuccess) => Success = isScuccess;
        /// <summary>
        /// For example, new UnifiedProcessResult&lt;string&gt;(false, 1686) gives Success false and
        /// ErrorCode 1686, with Error and Data left at their defaults.
        /// </summary>
        public UnifiedProcessResult(bool isSuccess, int errorCode)
            : this(isSuccess)
            => ErrorCode = errorCode;
        /// <summary>
        /// 是否成功
        /// </summary>
        [JsonProperty("success")]
        public bool Success { get; set; }
        /// <summary>
        /// 错误类型码
        /// </summary>
        [JsonProperty("errorCode")]
        public int ErrorCode { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        [JsonProperty("error")]
        public string Error { get; set; }
        /// <summary>
        /// 返回数据

        /// </summary>
        [JsonProperty("data")]
        public T Data { get; set; }
    }
}
