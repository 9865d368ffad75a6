/*
 * Static facade over IAIService. Each public method asks ServiceFactory for a service instance
 * bound to the given context and passes its arguments unchanged to the method of the same name. It
 * then releases the instance in a finally block before returning whatever the service produced. No
 * state is kept between calls, so the methods can be called in any order, and each call acquires
 * and closes its own instance. Exceptions from the service are not caught here; they reach the
 * caller after the instance has been closed.
 */
using Kingdee.BOS.AI;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.AI;
using Kingdee.BOS.Msg;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// AI服务接口帮助类
    /// </summary>
    public static class AIServiceHelper
    {
        /// <summary>
        /// AI助理
        /// </summary>
        public const string PLICYTYPE = "cq_gpt_service_agreement,cq_gpt_privacy_agreement";

        /// <summary>
        /// Sends input to the agent identified by number and returns the service's string reply as
        /// is, with no parsing or null check here.
        /// </summary>
        public static string ExecuteAIAgent(Context ctx, string number, string input)
        {
            IAIService service = ServiceFactory.GetService<IAIService>(ctx);
            string result;
            try
            {
                result = service.ExecuteAIAgent(ctx, number, input);
            }
            finally
            {
                // Runs whether ExecuteAIAgent returned or threw, so a failed call does not leave
                // the instance open; every method below uses the same finally pattern.
                ServiceFactory.CloseService(service);
            }
            return result;
        }
        /// <summary>
        /// AI智能体工具清单中的插件，直接调用工具（插件）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="number"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string ExecuteAIAgentPlugin(Context ctx, string number, string input)
        {
            IAIService service = ServiceFactory.GetService<IAIService>(ctx);
            string result;
            try
            {
                result = service.ExecuteAIAgentPlugin(ctx, number, input);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 根据AI配置id, LLM类型以及上下文列表做chat对话即可, 多轮对话时候requst消息列表可以将当前轮次的user输入和ai回复放在上下文列表里
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="configId">AI配置</param>
        /// <param name="messages">上下文列表</param>
        /// <returns></returns>
        public static LLMResult Chat(Context ctx, long configId, List<LLMMessage> messages)
        {
            IAIService service = ServiceFactory.GetService<IAIService>(ctx);
            LLMResult result;
            try
            {
                // The list object goes to the service as given; this helper neither copies nor
                // trims it, so any handling of an empty or null list is left to the service.
                result = service.Chat(ctx, configId, messages);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 提交数据给AI进行数据分析 异常Exception
        /// </summary>
        /// <returns></returns>
        public static AIResponseData AIDataAnalysis(Context ctx, AIRequestData data)
        {
            IAIService service = ServiceFactory.GetService<IAIService>(ctx);
            AIResponseData result;
            try
            {
                result = service.AIDataAnalysis(ctx, data);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 是否试用期内
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsTrialPeriod(Context ctx)
        {
            IAIService service = ServiceFactory.GetService<IAIService>(ctx);
            bool result;
            try
            {
                // The trial-period answer is not cached; every call here asks the service again.
                result = service.IsTrialPeriod(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 指定函数中使用此aiconfigId
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="aiConfigId"></param>
        /// <param name="pluginIds"></param>
        public static bool UpdatePluginAIConfigId(Context ctx, long aiConfigId, long[] pluginIds)
        {
            IAIService service = ServiceFactory.GetService<IAIService>(ctx);
            bool result;
            try
            {
                // pluginIds is forwarded untouched, and the bool is whatever the service reports;
                // there is no check here for an empty array.
                result = service.UpdatePluginAIConfigId(ctx, aiConfigId, pluginIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }
    }
}
