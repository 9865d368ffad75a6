/*
 * Helpers that hand multi-language translation work to ILangTextTranslateService: saving
 * translated data objects and reading a version string. Both open the service for a Context, call
 * it, and close it in finally.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Language;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.ServiceHelper.Language
{
    /// <summary>
    /// 多语言保存的服务的帮助类
    /// </summary>
    public class LangTextTranslateServiceHelper
    {
        /// <summary>
        /// 保存翻译结果（在多语言管理，转换数据页面）
        /// </summary>
        /// <param name="ctx">业务环境信息</param>
        /// <param name="info"></param>
        /// <param name="dataObject">翻译结果</param>
        /// <param name="option">可选参数</param>
        public static IOperationResult Save(Context ctx, BusinessInfo info, DynamicObject[] dataObject, OperateOption option = null)
        {
            ILangTextTranslateService service = ServiceFactory.GetService<ILangTextTranslateService>(ctx);
            try
            {
                // option defaults to null and is forwarded as is, so the service receives null
                // whenever the caller omits it.
                return service.Save(ctx, info, dataObject ,option);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取多语言版本字符串
        /// </summary>
        /// <param name="dbCtx"></param>
        /// <param name="mcCtx"></param>
        /// <returns></returns>
        public static string GetMulLangVersion(Context dbCtx, Context mcCtx)
        {
            string result = "";
            var service = ServiceFactory.GetService<ILangTextTranslateService>(dbCtx);
            try
            {
                // The started-package list is fetched inside the try. If this lookup fails, the
                // finally still closes the translate service opened just before.
                var installedPackages = DataCenterService.GetAllStartedPackage(dbCtx);

                // Two contexts travel together: dbCtx drives the proxy and the package lookup,
                // while mcCtx is only passed through.
                result = service.GetMulLangVersion(dbCtx, mcCtx, installedPackages);
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            // result starts as an empty string but is returned only after the service call
            // completes, because exceptions are rethrown. It therefore always holds the service's
            // value.
            return result;
        }
    }
}
