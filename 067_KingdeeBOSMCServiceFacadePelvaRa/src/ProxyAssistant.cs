/*
 * Remote-call proxy to the data center assistant service with two parameterless queries: whether
 * the current site is the management site, and that site's access URL.
 */
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.ServiceFacade.BrariRia;
namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 
    /// <remarks>
    /// description: 
    /// 1、数据中心助理服务的远程调用代理
    /// </remarks>
    /// </summary>
    class ProxyAssistant : BaseServiceProxy
    {
        /// <summary>
        /// 服务名
        /// </summary>
        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.DataCenterAssistantService"; }
        }

        /// <summary>
        /// 检测站点是否管理中心站点
        /// </summary>
        /// <returns></returns>
        internal bool CheckIsManagementSite()
        {
            // Marked internal, matching the class, so only code in this assembly can call it; no
            // arguments are sent.
            return ExecuteService<bool>("CheckIsManagementSite");
        }

        /// <summary>
        /// 获取管理中心站点访问URL
        /// </summary>
        /// <returns></returns>
        public string GetManagementSiteUrl()
        {
            return ExecuteService<string>("GetManagementSiteUrl");
        }
    }
}
