// Own type of Kingdee.BOS.ServiceHelper, written from its callers (VisualIdentityServiceHelper,
// 077 IntelligenceDataLicense): the light-analysis helper over ILightAnalysisService.
// GetQingFormShowParameter (062's LightAnalysis operation) is a plain refusal: the outside light-analysis
// form it opens is not had here.
using System;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;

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

        /// <summary>
        /// 打开轻分析表单的参数：轻分析表单在外部，此处没有
        /// </summary>
        /// <param name="view">发起轻分析的视图</param>
        public static DynamicFormShowParameter GetQingFormShowParameter(IDynamicFormView view)
        {
            throw new NotSupportedException("LightAnalysisServiceHelper.GetQingFormShowParameter: the light-analysis form is not had in this build.");
        }
    }
}
