/*
 * Proxy for the data-center manager service: one call resolves a data-center Context from its
 * number, the other lists business data centers, and both forward to base.ExecuteService under the
 * name held in _ServiceName.
 */
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System.Collections.Generic;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 数据中心管理服务
    /// </summary>
    public class DataCenterManagerServiceProxy : RouterServiceProxy
    {
        private static string _ServiceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.DataCenterManagerService";
        protected override string ServiceName
        {
            get { return _ServiceName; }
        }
        protected override void OnSetServiceName()
        {
            this.serviceName = _ServiceName;
        }

        /// <summary>
        /// 根据number值获得相应的数据中心的Context
        /// </summary>
        public Context GetDataCenterContextByNum(string number)
        {
            return base.ExecuteService<Context>("GetDataCenterContextByNum", number);
        }
        /// <summary>
        /// param defaults to null and is passed through unchanged, so the remote side decides what
        /// a missing filter lists.
        /// </summary>
        public List<AbstarctDataCenterInfo> GetBusinessDataCenterInfoList(DCListParam param=null)
        {
            return base.ExecuteService<List<AbstarctDataCenterInfo>>("GetBusinessDataCenterInfoList", param);
        }
    }
}
