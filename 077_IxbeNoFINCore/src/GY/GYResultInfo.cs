using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace IxbeNo.FIN.Core.GY
{
    /// <summary>
    /// 管易请求结果
    /// </summary>
    public class GYResultInfo
    {
        /// <summary>
        /// 成功：true，失败：false
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 消息码
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// 子错误码
        /// </summary>
        public string SubErrorCode { get; set; }

        /// <summary>
        /// 消息描述
        /// </summary>
        public string ErrorDesc { get; set; }

        /// <summary>
        /// 子错误描述
        /// </summary>
        public string SubErrorDesc { get; set; }


        /// <summary>
        /// 接口方法
        /// </summary>
        public string RequestMethod { get; set; }
    }
}
