/*
 * Client proxy for business tips. It reads the tips for a host using a query parameter and saves a
 * list of tips. Each is one remote call whose typed result is returned unchanged.
 */
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 业务提示信息：WebServices版的客户端代理类
    /// </summary>
    public class BizTipsInfosServiceProxy : BaseServiceProxy
    {
        /// <summary>
        /// 获取服务名称
        /// </summary>
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.BizTipsInfosService";
            }
        }

        public IDictionary<string, BizTipsInfo.IBizTipsInfos> GetBizTipsInfos(string bizHost, BizTipsInfo.KDBizTipsQueryParameter param)
        {
            return ExecuteService<IDictionary<string, BizTipsInfo.IBizTipsInfos>>("GetBizTipsInfos", bizHost, param);
        }
        /// <summary>
        /// bizHost is sent before the tip list, and the returned dictionary maps each string key to
        /// a bool.
        /// </summary>
        public Dictionary<string, bool> SaveBizTipsInfos(string bizHost, List<BizTipsInfo.IBizTipsInfos> tips) {
            return ExecuteService<Dictionary<string, bool>>("SaveBizTipsInfos", bizHost, tips);
        }
    }
}
