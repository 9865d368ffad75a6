// Own type of Kingdee.BOS.ServiceHelper, written from its callers (VisualIdentityServiceHelper,
// 077 IntelligenceDataLicense): the light-analysis helper over ILightAnalysisService.
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 轻分析服务帮助类
    /// </summary>
    public static class LightAnalysisServiceHelper
    {
        /// <summary>
        /// 根据企业中心信息生成用户TOKEN
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>用户TOKEN</returns>
        public static string GetUserToken(Context ctx)
        {
            ILightAnalysisService service = ServiceFactory.GetService<ILightAnalysisService>(ctx);
            try
            {
                return service.GetUserTokenMap(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
