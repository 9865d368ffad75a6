/*
 * Data shapes for the robot's NLP chat exchange, all serializable, with public get/set properties
 * and no logic beyond one constructor. NLPChatResponse carries what the NLP service answers for
 * one utterance: a code, an error text, an NLPMessage with text, a guide-card flag and JSON option
 * objects, and the recognized NLPIntention. ChatResponse is what goes back to the client: an id,
 * intent, title and session id, a display option object and a card typed as IChatCard<object>.
 * ChatListCard is one card shape, whose Data is a sequence of ChatEvent items, each with a name,
 * title, event type and JSON call data.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;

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
        /// <summary>词槽编码</summary>
        public string Number { get; set; }

        public string Value { get; set; }

        public string Desc { get; set; }
    }

    /// <summary>
    /// NLP服务对一句对话的应答
    /// </summary>
    [Serializable]
    public class NLPChatResponse
    {
        public string Code { get; set; }

        public string Err { get; set; }

        public NLPMessage Message { get; set; }

        public NLPIntention KdIntention { get; set; }
    }

    /// <summary>
    /// NLP应答中的消息：文本、是否显示引导卡片、可选项
    /// </summary>
    [Serializable]
    public class NLPMessage
    {
        public string Code { get; set; }

        public string Text { get; set; }

        public bool ShowGuideCard { get; set; }

        public List<JSONObject> Selects { get; set; }
    }

    /// <summary>
    /// NLP识别出的意图
    /// </summary>
    [Serializable]
    public class NLPIntention
    {
        public string Intention { get; set; }

        public string IntentionName { get; set; }
    }

    /// <summary>
    /// 返回给客户端的对话结果
    /// </summary>
    [Serializable]
    public class ChatResponse
    {
        public ChatResponse()
        {
            // Option is created here so callers can set Option.ShowGuide without a null check;
            // assigning null to Option later still leaves it null.
            this.Option = new ChatOption();
        }

        public string Id { get; set; }

        public string Intent { get; set; }

        public string Title { get; set; }

        public string SessionId { get; set; }

        public ChatOption Option { get; set; }

        public IChatCard<object> Card { get; set; }
    }

    /// <summary>
    /// 对话结果的显示选项
    /// </summary>
    [Serializable]
    public class ChatOption
    {
        public bool ShowGuide { get; set; }
    }

    /// <summary>
    /// 对话卡片中的一项可点事件
    /// </summary>
    [Serializable]
    public class ChatEvent
    {
        public string Name { get; set; }

        public string Title { get; set; }

        public string EventType { get; set; }

        public JSONObject CallData { get; set; }
    }

    /// <summary>
    /// 列表卡片：一组可点事件
    /// </summary>
    [Serializable]
    public class ChatListCard : IChatCard<IEnumerable<ChatEvent>>
    {
        public string Type { get; set; }

        public IEnumerable<ChatEvent> Data { get; set; }
    }
}
