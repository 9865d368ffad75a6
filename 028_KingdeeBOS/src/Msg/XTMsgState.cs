using System;

namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 消息状态
    /// </summary>
    public class XTMsgState
    {
        /// <summary>
        /// 应用id
        /// </summary>
        public string appid { get; set; }
        /// <summary>
        /// 来源id(功能id)
        /// </summary>
        public string sourceid { get; set; }

        /// <summary>
        /// 是否存在
        /// </summary>
        public bool check { get; set; }

        /// <summary>
        /// 已处理数量
        /// </summary>
        public int dealCount { get; set; }

        /// <summary>
        /// 未处理数量
        /// </summary>
        public int undelCount { get; set; }

        /// <summary>
        /// 失败原因
        /// </summary>
        public String errormsg { get; set; }
    }
}
