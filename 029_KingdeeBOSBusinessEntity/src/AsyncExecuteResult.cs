using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.BusinessEntity
{
    /// <summary>
    /// 异步执行结果
    /// </summary>
    [Serializable]
	public class AsyncExecuteResult
    {
        /// <summary>
        /// Exception
        /// </summary>
        [JsonProperty]
        public Exception Exception { get; internal set; }

        /// <summary>
        /// 消息信息
        /// </summary>
        [JsonProperty]
        public string Message { get; internal set; }

        /// <summary>
        /// 是否执行完成
        /// </summary>
        [JsonProperty]
        public bool IsCompelete { get; internal set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccessed { get; set; }

        /// <summary>
        /// 是否失败
        /// </summary>
        public bool IsLosed { get; set; }
    }
}
