using Kingdee.BOS.Contracts;
using Kingdee.BOS.Msg;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts.AI
{
    /// <summary>
    /// Single-method chat contract. Its Chat signature matches IAIService.Chat, so callers pass the
    /// same configuration id and ordered prompt list to either contract.
    /// </summary>
    public interface ILLGaldeRo
    {
        /// <summary>
        /// 通过ope和插件参数传入大模型，同步返回答复
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="configId">AI配置id</param>
        /// <param name="messages">提示词集合</param>
        /// <returns></returns>
        LLMResult Chat(Context ctx, long configId, List<LLMMessage> messages);
    }
}
