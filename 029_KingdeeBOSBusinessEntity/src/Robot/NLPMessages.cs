using System;

namespace Kingdee.BOS.BusinessEntity.Robot
{
    /// <summary>
    /// 任务插件按NLP指令执行后的回复
    /// </summary>
    [Serializable]
    public class NLPReplyMessage
    {
    }

    /// <summary>
    /// 默认值插件为NLP词槽给出的默认值
    /// </summary>
    [Serializable]
    public class NLPDefaultValue
    {
    }

    /// <summary>
    /// NLP服务对一句对话的应答
    /// </summary>
    [Serializable]
    public class NLPChatResponse
    {
    }

    /// <summary>
    /// 返回给客户端的对话结果
    /// </summary>
    [Serializable]
    public class ChatResponse
    {
    }
}
