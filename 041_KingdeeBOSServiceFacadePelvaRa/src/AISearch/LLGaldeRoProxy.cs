/*
 * Client proxy for one remote chat operation: the constructor selects JSON message format, and
 * Chat hands the operation name, a config id and a message list to the base class's service call,
 * returning its LLMResult.
 */
using Kingdee.BOS.Msg;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.AISearch
{
    public class LLGaldeRoProxy : BaseServiceProxy
    {
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.AI.LLGaldeRo";
            }
        }

        public LLGaldeRoProxy() { this.Format = Kingdee.BOS.ServiceFacade.MessageFormats.Json; }

        public LLMResult Chat(long configId, List<LLMMessage> messages)
        {
            return base.ExecuteService<LLMResult>("Chat", new object[] { configId, messages });
        }
    }
}
