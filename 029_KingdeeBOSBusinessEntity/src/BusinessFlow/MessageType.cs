namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 消息型（待办过滤）
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// 工作流：产品业务
        /// </summary>
        WorkflowMessage = 0,

        /// <summary>
        /// 通用消息
        /// </summary>
        CommonMessage = 1,

        /// <summary>
        /// 业务流程：引擎业务
        /// </summary>
        BusinessFlowMessage = 2,

      
        /// <summary>
        /// 业务预警
        /// </summary>
        BusinessAlarmMessage = 3,
    }

    /// <summary>
    /// 消息状态
    /// </summary>
    public enum ReadStatus
    {
        /// <summary>
        /// 未阅读
        /// </summary>
        Unread = 0,

        /// <summary>
        /// 已阅读
        /// </summary>
        Readed = 1,
    }
}
