using System.ComponentModel;

namespace Kingdee.BOS.Workflow.Models.Msg
{
    /// <summary>
    /// 消息模板变量
    /// </summary>
    /// <remarks>
    ///     为了扩展方便，这此预定义的值保证了Kingdee.BOS.Workflow.Models.Msg.MsgScene定义的值是
    ///     一个合法值子集（因为Kingdee.BOS.Workflow.Models.Msg.MsgScene=Kingdee.BOS.Workflow.Models.Msg.MsgCustomTemplateVariable+Kingdee.BOS.Workflow.Models.Msg.MsgTemplateVariable+fileld(流程表单中的字段)）
    /// </remarks>
    public enum MsgTemplateVariable
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        [Description("单据编号")]
        BillNo = 1,
        /// <summary>
        /// 单据名称
        /// </summary>
        [Description("单据名称")]
        BillName = 5,
        /// <summary>
        /// 单据对象Id
        /// </summary>
        [Description("单据对象ID")]
        ObjectTypeId = 10,
        /// <summary>
        /// 流程实例编号
        /// </summary>
        [Description("流程实例编码")]
        InstNumber = 15,
        /// <summary>
        /// 流程名称
        /// </summary>
        [Description("流程名称")]
        InstName = 20,
        /// <summary>
        /// 流程发起人
        /// </summary>
        [Description("流程发起人")]
        Originator = 25,
        EXPIRETIME = 26,
        CREATETIME = 27,
        CURTASK = 28,
    }
}
