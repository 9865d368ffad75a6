using Kingdee.BOS;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.AI
{
    /// <summary>
    /// 请求AI返回的响应类
    /// </summary>
    public class AIResponse
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public int ErrorCode
        {
            // ErrorCode is 0 when it has not been set.
            get; set;
        }

        /// <summary>
        /// 信息
        /// </summary>
        public string Message
        {
            get; set;
        }
    }
}
