using System;

namespace Kingdee.BOS.Core.Designer
{
    /// <summary>
    /// 设计器服务调用结果
    /// </summary>
    [Serializable]
    public class IDEOperateResult
    {
        /// <summary>
        /// 调用成功或是失败
        /// </summary>
        public bool IsSuccess
        {
            // A failed call leaves FuncResult unset. The message fields carry the explanation.
            get; set;
        }

        /// <summary>
        /// 调用结果
        /// </summary>
        public object FuncResult
        {
            get; set;
        }

        /// <summary>
        /// 消息标题
        /// </summary>
        public string MessageTitle
        {
            get; set;
        }

        /// <summary>
        /// 消息详情
        /// </summary>
        public string MessageDetail
        {
            get; set;
        }
    }
}
