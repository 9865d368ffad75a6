namespace Kingdee.BOS.Workflow.PlugIns.Worklist
{
    /// <summary>
    /// 工作清单类别
    /// </summary>
    public enum WorklistCategory
    {
        /// <summary>
        /// Values are the tree node ids parsed in TreeNodeClick; 11 and 12 also act as the grouped
        /// to-do and done roots, so changing them breaks saved user choices.
        /// </summary>
        None = 0,

        /// <summary>
        /// 待办事项
        /// </summary>
        Worklist_Todo = 11,
        /// <summary>
        /// 已办事项
        /// </summary>
        Worklist_Finished = 12,
        /// <summary>
        /// 我的转办
        /// </summary>
        Worklist_MyForward = 13,
        /// <summary>
        /// 我的加签
        /// </summary>
        Worklist_MyAddsign = 14,
        /// <summary>
        /// 我的委托
        /// </summary>
        Worklist_MyConsign = 15,

        /// <summary>
        /// 普通消息接收箱
        /// </summary>
        Message_Received_Common = 23,
        /// <summary>
        /// 审批消息通知箱
        /// </summary>
        Message_Received_WF = 24,
        /// <summary>
        /// 普通消息通知箱
        /// </summary>
        Message_Send_Common = 27,

        /// <summary>
        /// 审批消息通知箱
        /// </summary>
        Message_Send_WF = 127,
        /// <summary>
        /// 历史消息
        /// </summary>
        Message_History = 22,

        /// <summary>
        /// 草稿箱
        /// </summary>
        Process_Draft = 31,
        /// <summary>
        /// 常用启动
        /// </summary>
        Process_Favourite = 32,
        /// <summary>
        /// 全部启动
        /// </summary>
        Process_All = 33,
        /// <summary>
        /// 实例查询
        /// </summary>
        Process_InstanceSearch = 34,
        /// <summary>
        /// 我申请的在办事项
        /// </summary>
        Process_Proceeding = 35,

        /// <summary>
        /// 个性设置（暂时只有默认的处理点设置）
        /// </summary>
        Setting_Personal = 41,
        /// <summary>
        /// The values are not all in order (127 and 22), so keep the numbers and do not rely on the
        /// order of members.
        /// </summary>
        ConsignRule=42,

        /// <summary>
        ///  业务流程启动收藏
        /// </summary>
        BusinessFlow_Favourite = 51,
        BusinessFlow_All = 52,

        WarnMessage_ALL = 61,

        Schedule_Msg = 62,

    }
}
