/*
 * Forwards a chat request to ILLGaldeRo with an AI config id and a message list, opening a service
 * instance for the call and closing it in finally. AIServiceHelper.Chat has the same signature and
 * return type but goes through IAIService.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.AI;
using Kingdee.BOS.Msg;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// LLM
    /// </summary>
    public static class LLGaldeRoHelper
    {
        /// <summary>
        /// 根据AI配置id, LLM类型以及上下文列表做chat对话即可, 多轮对话时候requst消息列表可以将当前轮次的user输入和ai回复放在上下文列表里
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="configId">AI配置</param>
        /// <param name="messages">上下文列表</param>
        /// <returns></returns>
        public static LLMResult Chat(Context ctx, long configId, List<LLMMessage> messages)
        {
            ILLGaldeRo service = ServiceFactory.GetService<ILLGaldeRo>(ctx);
            LLMResult result;
            try
            {
                result = service.Chat(ctx, configId, messages);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }
    }
}
