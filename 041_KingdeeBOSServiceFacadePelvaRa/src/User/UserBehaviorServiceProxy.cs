/*
 * Client proxy that sends a batch of user behavior records, with their measures, to the server's
 * user behavior service, using the JSON message format set in the constructor.
 */
using Kingdee.BOS.ServiceFacade;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using System.Collections.Generic;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.User
{
    public class UserBehaviorServiceProxy : BaseServiceProxy
    {
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.User.UserBehaviorService";
            }
        }

        public UserBehaviorServiceProxy()
        {
            Format = MessageFormats.Json;
        }

        /// <summary>
        /// 保存用户行为项与度量项
        /// </summary>
        /// <param name="behaviors">用户行为项集合</param>
        public void SaveUserBehaviors(List<UserBehavior> behaviors)
        {
            // The list goes as the single argument, and the reply is typed as object and
            // discarded.
            this.ExecuteService<object>("SaveUserBehaviors", new object[] { behaviors });
        }
    }
}
