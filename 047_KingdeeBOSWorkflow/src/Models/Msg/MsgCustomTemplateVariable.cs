using System.ComponentModel;

namespace Kingdee.BOS.Workflow.Models.Msg
{
    /// <summary>
    /// 消息内部自定义格式的变量
    /// </summary>
    /// <remarks>
    ///     为了扩展方便，这此预定义的值保证了Kingdee.BOS.Workflow.Models.Msg.MsgScene定义的值是
    ///     一个合法值子集（因为Kingdee.BOS.Workflow.Models.Msg.MsgScene=Kingdee.BOS.Workflow.Models.Msg.MsgCustomTemplateVariable+Kingdee.BOS.Workflow.Models.Msg.MsgTemplateVariable+fileld(流程表单中的字段)）
    /// </remarks>
    public enum MsgCustomTemplateVariable
    {
        /// <summary>
        /// 原因
        /// </summary>
        [Description("原因")]
        Reason = 1,
        /// <summary>
        /// 意见
        /// </summary>
        [Description("意见")]
        Opinion = 5,
        /// <summary>
        /// 处理人
        /// </summary>
        [Description("处理人")]
        Handler = 10
    }
}
