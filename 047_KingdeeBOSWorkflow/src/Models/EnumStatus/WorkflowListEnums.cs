namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
    /// <summary>
    /// 流程实例状态（共享中心任务列表按 FProcInstStatus 过滤）
    /// </summary>
    public enum ProcInstStatus
    {
        Approving = 0,
        DONE = 1
    }

    /// <summary>
    /// 节点实例状态（FActInstStatus）
    /// </summary>
    public enum ActivityInstanceStatus
    {
        Approving = 0,
        Finished = 1
    }

    /// <summary>
    /// 持久化对象状态
    /// </summary>
    public enum PersistentObjectStatus
    {
        Normal = 0
    }

    /// <summary>
    /// 共享中心任务状态
    /// </summary>
    public enum ASCTaskStatus
    {
        WaitClaim = 0,
        Rejected = 1
    }

    /// <summary>
    /// 流程消息状态（FStatus）
    /// </summary>
    public enum WFMessageStatus
    {
        Unread = 0,
        Read = 1
    }

    /// <summary>
    /// 流程定义启用状态（FEnableStatus）
    /// </summary>
    public enum StatusEnum
    {
        Enable = 1,
        Disable = 2
    }

    /// <summary>
    /// 流程定义设计状态
    /// </summary>
    public enum DesignStatus
    {
        Draft = 0
    }

    /// <summary>
    /// 多个可用流程时的发起策略
    /// </summary>
    public enum LaunchPolicy
    {
        alwayDefaultPrc = 0
    }

    /// <summary>
    /// 节点类型（批量设置里区分审批节点与消息节点）
    /// </summary>
    public enum ActType
    {
        ApproveActType = 0,
        MessageActType = 1
    }

    /// <summary>
    /// 审批项的操作选项（AssignResult.bSave 的取值）
    /// </summary>
    public static class AssignOperationOption
    {
        public const int Approve = 0;
        public const int Save = 1;
    }

    /// <summary>
    /// 流程领域（设计器的 domainid）：与流程类型的取值一致
    /// </summary>
    public enum ProcessDomainType
    {
        WorkFlow = 300,
        ApprovalFlow = 310
    }
}

namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
    /// <summary>
    /// 流程实例状态的显示分类，取值与引擎的流程状态（Kingdee.BOS.Workflow.Engine.ProcessStateType）一致：
    /// 准备 Ready、完成 Completed、运行中 Running(Idled)、挂起 Suspend、终止 Terminate、暂停 Paused
    /// </summary>
    public enum ProcessStatus
    {
        ptInitialize = 0,
        ptFinish = 1,
        ptRunning = 2,
        ptStop = 4,
        ptPanding = 5,
        ptTerminate = 7
    }
}
