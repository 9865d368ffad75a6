namespace Kingdee.BOS.Workflow.Engine
{
    public enum ProcessStateType
    {
        Ready,
        Completed,
        Idled,
        Failed,
        Terminate,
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
        Aborting = 9
    }
}
