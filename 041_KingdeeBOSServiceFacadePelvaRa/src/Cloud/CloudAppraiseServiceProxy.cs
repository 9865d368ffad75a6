/*
 * Asks the cloud appraise service for an evaluation address through two ExecuteService calls, one
 * with no arguments and one passing a version string. Each returns the server's three-part tuple
 * as is.
 */
using System;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Cloud
{
    /// <summary>
    /// 直接对接登云服务端获取调研信息
    /// </summary>
    /// <exclude />
    public class CloudAppraiseServiceProxy : BaseServiceProxy
    {
        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.Cloud.CloudAppraiseService"; }
        }

        /// <summary>
        /// 从当前中心获取产品画像专用评估地址
        /// </summary>
        /// <returns></returns>
        public Tuple<bool, string, string> TryGetCloudAppriseUrl()
        {
            return ExecuteService<Tuple<bool, string, string>>("TryGetCloudAppriseUrl");
        }

        /// <summary>
        /// 从当前中心获取bos卫士专用评估地址
        /// </summary>
        /// <returns></returns>
        public Tuple<bool, string, string> TryGetGuardCloudAppriseUrl(string version)
        {
            // version is sent unchanged, and the returned tuple is not inspected here.
            return ExecuteService<Tuple<bool, string, string>>("TryGetGuardCloudAppriseUrl", version);
        }
    }
}
