/*
 * Wraps a remote WeiXin service that lists the configured official accounts or fetches one by id,
 * and creates or deletes all menus for an account and agent id. Each method passes its arguments
 * unchanged to ExecuteService under the matching operation name and returns the typed result.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Mobile
{
    public class UserWeiXinServiceProxy : BaseServiceProxy
    {
        protected override String ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.Mobile.UserWeiXinService";
            }
        }

        public System.Collections.Generic.List<Kingdee.BOS.Core.Objects.WeiXin.WeiXinOfficialAccount> GetWXOfficialAccounts()
        {
            return this.ExecuteService<System.Collections.Generic.List<Kingdee.BOS.Core.Objects.WeiXin.WeiXinOfficialAccount>>("GetWXOfficialAccounts", new Object[] { });
        }

        public Kingdee.BOS.Core.Objects.WeiXin.WeiXinOfficialAccount GetWXOfficialAccountSingle(String AcctID)
        {
            return this.ExecuteService<Kingdee.BOS.Core.Objects.WeiXin.WeiXinOfficialAccount>("GetWXOfficialAccountSingle", new Object[] { AcctID });
        }

        /// <summary>
        /// Sends the account object and agent id in that order; DeleteAllMenus takes the same pair,
        /// so an account returned by GetWXOfficialAccountSingle can feed either call.
        /// </summary>
        public Kingdee.BOS.Core.Objects.WeiXin.KDWeiXinResult CreateMenu(Kingdee.BOS.Core.Objects.WeiXin.WeiXinOfficialAccount account, Int32 agentId)
        {
            return this.ExecuteService<Kingdee.BOS.Core.Objects.WeiXin.KDWeiXinResult>("CreateMenu", new Object[] { account, agentId });
        }

        public Kingdee.BOS.Core.Objects.WeiXin.KDWeiXinResult DeleteAllMenus(Kingdee.BOS.Core.Objects.WeiXin.WeiXinOfficialAccount account, Int32 agentId)
        {
            return this.ExecuteService<Kingdee.BOS.Core.Objects.WeiXin.KDWeiXinResult>("DeleteAllMenus", new Object[] { account, agentId });
        }
    }
}
