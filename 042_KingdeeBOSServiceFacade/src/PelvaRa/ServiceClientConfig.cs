/*
 * Exposes the client's global service settings (service site, response unzip value and tenant id)
 * as static members that read and write through CommonUtil, so every caller shares one value.
 * BaseServiceProxy.HostURL falls back to KDServiceSite when no host is set.
 */
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 服务客户端配置
    /// </summary>
    public class ServiceClientConfig
    {

        private static string hostURL = "";


        public static string KDServiceSite
        {
            get
            {
               return  CommonUtil.KDServiceSite;
            }

            set
            {
                CommonUtil.KDServiceSite = value;
            }
        }
        public static string ResponseUnzip
        {
            get
            {
               return CommonUtil.ResponseUnzip;
            }

            set
            {
               CommonUtil.ResponseUnzip = value;
            }
        }

        public static string TenanID
        {
            get
            {
                return CommonUtil.KDServiceTenanID;
            }
            set
            {
                CommonUtil.KDServiceTenanID = value;
            }
        }

        /// <summary>
        /// Goes through CommonUtil.SetServiceSite, not the KDServiceSite property setter above.
        /// </summary>
        public static void SetServiceSite(string url)
        {
            CommonUtil.SetServiceSite(url);
        }
        public static void SetResponseUnzip(string respUnzip)
        {
            ResponseUnzip = respUnzip;
        }
        public static void SetServiceTenanID(string tenanid)
        {
            CommonUtil.SetServiceTenanID(tenanid);
        }



    }
}
