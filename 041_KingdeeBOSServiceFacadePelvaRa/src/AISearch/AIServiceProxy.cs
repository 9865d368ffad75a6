/*
 * Client proxy that relays AI requests to the remote service named by ServiceName. Each public
 * method passes a fixed operation name and its own arguments to the inherited ExecuteService and
 * returns the typed result unchanged. The constructor switches Format to Xml, so calls from an
 * instance use that format unless Format is changed later. The methods keep no state of their own
 * and need no call order.
 */
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Msg;
using Kingdee.BOS.ServiceFacade;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.AISearch
{
    /// <summary>
    /// AI服务-大模型客户端
    /// </summary>
    public class AIServiceProxy : BaseServiceProxy
    {
        /// <summary>
        /// Format is set here, before any of the operations below can run on the instance.
        /// </summary>
        public AIServiceProxy()
        {
            //非复杂类型处理
            Format = MessageFormats.Xml;
        }
        /// <summary>
        /// 获取服务名称
        /// </summary>
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.AI.AIService";
            }
        }
        /// <summary>
        /// AI推理
        /// </summary>
        /// <param name="configId"></param>
        /// <param name="messages"></param>
        /// <returns></returns>
        public LLMResult Chat(long configId,List<LLMMessage> messages)
        {
            // configId and messages go out in that order, and the reply is returned as an
            // LLMResult with no checks in this proxy.
            var result = ExecuteService<LLMResult>("Chat", configId, messages);
            return result;
        }
        /// <summary>
        /// 执行AI应用
        /// </summary>
        /// <param name="number"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        public string ExecuteAIAgent(string number,string input)
        {
            // number and input go out in that order, and the string result is passed back
            // untouched.
            var result = ExecuteService<string>("ExecuteAIAgent", number, input);
            return result;
        }
        /// <summary>
        /// 获取隐私方针确认状态
        /// </summary>
        /// <returns></returns>
        public int GetUserPrivacyPolicyStatus(long userId)
        {
            return ExecuteService<int>("GetUserPrivacyPolicyStatus", userId); 
        }
        /// <summary>
        /// 保存隐私方针确认状态
        /// </summary>
        /// <returns></returns>
        public bool SavePrivacyPolicyList(long userId)
        {
            return ExecuteService<bool>("SavePrivacyPolicyList", userId);
        }

        /// <summary>
        /// 是否在免费体验期
        /// </summary>
        /// <returns></returns>
        public bool IsTrialPeriod()
        {
            return ExecuteService<bool>("IsTrialPeriod");
        }
    }
}
