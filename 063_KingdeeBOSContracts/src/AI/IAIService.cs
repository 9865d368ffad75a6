using Kingdee.BOS.AI;
using Kingdee.BOS.Msg;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts.AI
{
    /// <summary>
    /// Entry points for AI agents and language-model calls. The agent is chosen by its AI code
    /// ("number"), and the model call is chosen by the numeric AI configuration id.
    /// </summary>
    public interface IAIService
    {
        /// <summary>
        /// ope任务调度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="number">AI编码</param>
        /// <param name="input">输入</param>
        /// <returns></returns>
        string ExecuteAIAgent(Context ctx, string number, string input);

        /// <summary>
        /// 插件任务调度
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="number">AI编码</param>
        /// <param name="input">输入</param>
        /// <returns></returns>
        string ExecuteAIAgentPlugin(Context ctx, string number, string input);

        /// <summary>
        /// openApi调用大模型以同步方式返回结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="configId">Ai配置ID</param>
        /// <param name="messages">提示词list集合</param>
        /// <returns></returns>
        LLMResult Chat(Context ctx, long configId, List<LLMMessage> messages);

        /// <summary>
        /// 统一数据分析接口
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="data">请求数据</param>
        /// <returns></returns>
        AIResponseData AIDataAnalysis(Context ctx, AIRequestData data);

        /// <summary>
        /// 是否试用期
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        bool IsTrialPeriod(Context ctx);

        /// <summary>
        /// 根据指定插件编码批量设置插件的智能过程
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="aiConfigId">智能过程目录id</param>
        /// <param name="pluginIds">插件Id列表</param>
        /// <returns></returns>
        bool UpdatePluginAIConfigId(Context ctx, long aiConfigId, long[] pluginIds);
    }
}
