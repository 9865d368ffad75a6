namespace Kingdee.BOS.Core.Robot
{
    using Kingdee.BOS.BusinessEntity.Robot;

    /// <summary>
    /// Reached when a command comes from the AI; the command string and the current robot task are
    /// passed through, and the result goes back as a reply message.
    /// </summary>
    public interface IAITaskWorker
    {
        /// <summary>
        /// 执行来自AI的命令,收到AI的命令后，会转交本接口执行
        /// </summary>
        /// <param name="ctx">系统上下文</param>
        /// <param name="command">命令</param>
        /// <param name="taskObj">当前任务对象</param>
        /// <returns>执行结果</returns>
        AIReplyMessage ExecuteFromAI(Context ctx, string command, RobotTask taskObj);
    }
}
