namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MsgType
    {
        /// <summary>
        /// 工作流消息
        /// </summary>
        WorkflowMessage,

        /// <summary>
        /// 普通消息
        /// </summary>
        CommonMessage,

        /// <summary>
        /// 业务流消息
        /// </summary>
        BusinessFlowMessage,
        Warning = 3,
        /// <summary>工作流消息（同WorkflowMessage）</summary>
        WF = WorkflowMessage,
        /// <summary>普通（同CommonMessage）</summary>
        Normal = CommonMessage,
        /// <summary>普通消息（同CommonMessage）</summary>
        Common = CommonMessage,
        /// <summary>普通消息（同CommonMessage）</summary>
        CommMessage = CommonMessage,
        /// <summary>消息（同CommonMessage）</summary>
        Message = CommonMessage,
        /// <summary>业务提醒. 4 is the next free number, chosen without evidence.</summary>
        Bizreminder = 4,
        /// <summary>邮件任务. 5 is the next free number, chosen without evidence.</summary>
        EmailTask = 5,
        /// <summary>处理中. 6 is the next free number, chosen without evidence.</summary>
        InProcess = 6,
        /// <summary>传阅. 7 is the next free number, chosen without evidence.</summary>
        PassRound = 7,
        /// <summary>报表结果. 8 is the next free number, chosen without evidence.</summary>
        ReportResult = 8,
        /// <summary>移动消息. 9 is the next free number, chosen without evidence.</summary>
        MOBMessage = 9,
        /// <summary>消息中心. 10 is the next free number, chosen without evidence.</summary>
        InfoCenter = 10,
        /// <summary>流程. 11 is the next free number, chosen without evidence.</summary>
        Process = 11,
        /// <summary>BOS消息. 12 is the next free number, chosen without evidence.</summary>
        BOS = 12
    }
}
