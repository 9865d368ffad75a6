namespace Kingdee.BOS.Core.Robot.NLP
{
    using Kingdee.BOS.BusinessEntity.Robot;

    /// <summary>
    /// NLP任务协议
    /// </summary>
    public interface INLPTaskWorker
    {
        /// <summary>
        /// 执行来自NLP的命令,收到AI的命令后，会转交本接口执行
        /// </summary>
        /// <param name="ctx">系统上下文</param>
        /// <param name="appId">部署实例ID,取平器在WebConfig.config中的ApplicationID值</param>
        /// <param name="command">命令</param>
        /// <param name="task">当前任务</param>
        /// <param name="entrance">树形 来源</param>
        /// <returns>执行结果</returns>
        NLPReturnData<NLPReplyMessage> ExcuteFromNLP(Context ctx, string appId, string command, RobotTask task, NLPEnums.ChatbotEntrance entrance);
    }
}
