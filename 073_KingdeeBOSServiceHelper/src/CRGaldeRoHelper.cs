/*
 * Wraps the ICRGaldeRo service for reading and saving the CRGaldeRoCustInfo of a product. Each
 * call gets a proxy from ServiceFactory.GetCRGaldeRo with the caller's Context, forwards
 * productCode or custInfo, and closes the proxy in a finally block.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
namespace Kingdee.BOS.ServiceHelper
{
    public class CRGaldeRoHelper
    {
        /// <summary>
        /// 获取产品对应的CRM关联客户
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="productCode">产品编码</param>
        /// <returns>产品对应的CRM关联客户</returns>
        public static CRGaldeRoCustInfo GetCRGaldeRoCust(Context ctx, string productCode)
        {
            // The result is held in a local before returning, so the value outlives the proxy.
            ICRGaldeRo crgaldeRo = ServiceFactory.GetCRGaldeRo(ctx);
            try {
                CRGaldeRoCustInfo result = crgaldeRo.GetCRGaldeRoCust(ctx, productCode);
                ServiceFactory.CloseService(crgaldeRo);
                return result;
            } finally {
                ServiceFactory.CloseService(crgaldeRo);
            }
        }

        /// <summary>
        /// 保存产品对应的CRM关联客户
        /// </summary>
        /// <param name="ctx">上下文</param>
        public static void SaveCRGaldeRoCust(Context ctx, CRGaldeRoCustInfo custInfo)
        {
            // custInfo is passed through unchanged and nothing is returned, so any failure reaches
            // the caller only as an exception from the service.
            ICRGaldeRo crgaldeRo = ServiceFactory.GetCRGaldeRo(ctx);
            try {
                crgaldeRo.SaveCRGaldeRoCust(ctx, custInfo);
                ServiceFactory.CloseService(crgaldeRo);
            } finally {
                ServiceFactory.CloseService(crgaldeRo);
            }
        }
    }
}
