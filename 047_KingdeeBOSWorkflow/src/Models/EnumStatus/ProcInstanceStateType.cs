namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
    /// <summary>
    /// Requested state change for a process instance; zero means resume, so an unset value asks for
    /// resume.
    /// </summary>
    public enum ProcInstanceStateType
    {
        /// <summary>
        /// 继续/激活
        /// </summary>
        Resume = 0,
        /// <summary>
        /// 挂起
        /// </summary>
        Pause = 1,
        /// <summary>
        /// 终止
        /// </summary>
        Abort = 2
    }
}
