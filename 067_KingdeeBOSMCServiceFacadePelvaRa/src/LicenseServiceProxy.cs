/*
 * Forwards license queries and updates to a routed license service by operation name, and returns
 * each answer wrapped in ResultInfo. Most calls are keyed by a tenant id string. GetCYLicense and
 * ClearISVLic also send the caller's Context, ahead of any other argument. License content travels
 * as raw byte arrays through GetCYLicense and UpdateISVLic, and this proxy never looks inside it.
 * ServiceName and OnSetServiceName both read the same static field.
 */
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Lic;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    public class LicenseServiceProxy : RouterServiceProxy
    {
       
        private static string _ServiceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.LicenseService";

        protected override string ServiceName
        {
            get
            {
                return _ServiceName;
            }
        }

        protected override void OnSetServiceName()
        {
            this.serviceName = _ServiceName;
        }

        /// <summary>
        /// 获取授权文件字符串--云之家查询授权调用该方法
        /// </summary>
        public ResultInfo<byte[]> GetCYLicense(Context ctx)
        {
            // The Context is the only argument sent, so no tenant id takes part in selecting the
            // license returned.
            return base.ExecuteService<ResultInfo<byte[]>>("GetCYLicense", new object[] { ctx });
        }

        /// <summary>
        /// 更新ISV的授权文件
        /// </summary>
        public ResultInfo UpdateISVLic(string tenantId, byte[] lic)
        {
            // The byte array is forwarded unchanged together with the tenant id; this side does no
            // validation or copying work of its own.
            return base.ExecuteService<ResultInfo>("UpdateISVLic", new object[] { tenantId, lic });
        }

        /// <summary>
        /// 清空授权文件
        /// </summary>
        public ResultInfo ClearISVLic(Context ctx, string tenantId)
        {
            // Arguments go out as ctx first and tenantId second, matching the object array built
            // here.
            return base.ExecuteService<ResultInfo>("ClearISVLic", new object[] { ctx,tenantId });
        }

        /// <summary>
        /// 获取授权类产品
        /// </summary>
        public ResultInfo<string[]> GetISVLicProduct(string tenantId)
        {
            return base.ExecuteService<ResultInfo<string[]>>("GetISVLicProduct", new object[] { tenantId });
        }

        /// <summary>
        /// 获取当前授权类型
        /// </summary>
        public ResultInfo<LicenseTypeInfo> GetLicenseType(string tenantId)
        {
            return base.ExecuteService<ResultInfo<LicenseTypeInfo>>("GetLicenseType", new object[] { tenantId });
        }

        /// <summary>
        /// 获取移动授权信息
        /// </summary>
        public ResultInfo<JSONObject> GetMobileLicense(string tenantId)
        {
            return base.ExecuteService<ResultInfo<JSONObject>>("GetMobileLicense", new object[] { tenantId });
        }
    }
}
