/*
 * States of a process instance, numbered implicitly from Ready = 0; several names are aliases that
 * share one value.
 */
namespace Kingdee.BOS.Workflow.Engine
{
    public enum ProcessStateType
    {
        Ready,
        Completed,
        /// <summary>
        /// Idled is 2, and Running and InProcess alias it, so the three compare equal and
        /// Enum.ToString on value 2 may return any of the three names.
        /// </summary>
        Idled,
        Failed,
        Terminate,
        /// <summary>
        /// Suspend is 5, so Exception = 6 continues the sequence without a gap.
        /// </summary>
        Suspend,
        /// <summary>
        /// 运行中：等待处理的实例（同Idled，T_WF_PROCINST.FSTATUS = 2）
        /// </summary>
        Running = Idled,
        /// <summary>处理中（同Running）</summary>
        InProcess = Running,
        /// <summary>
        /// 异常
        /// </summary>
        Exception = 6,
        /// <summary>
        /// 暂停
        /// </summary>
        Paused = 7,
        /// <summary>
        /// 发起中
        /// </summary>
        Starting = 8,
        /// <summary>
        /// 终止中
        /// </summary>
        Aborting = 9,
        // Named by 005's callers (compared by name with status strings); the next free numbers, chosen without evidence.
        /// <summary>草稿</summary>
        Draft = 10,
        /// <summary>排队中</summary>
        Queuing = 11,
        /// <summary>废弃</summary>
        ABOLISH = 12,
        /// <summary>撤回</summary>
        RECALL = 13
    }
}
