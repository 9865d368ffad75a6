/*
 * Lets callers check, in one call, whether a material can use floating unit conversion between a
 * source unit and a target unit, before running a conversion that would raise an error if floating
 * conversion is not supported. It gets an IFloadUnitConvertService under the caller's context,
 * forwards the three IDs, returns the service's answer, and closes the service in a finally block.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 基础资料浮动转换辅助类
    /// 提供：计量单位转换、以及以后其他基础资料支持了浮动转换的应用场景接口
    /// </summary>
    public class IsFloatConvertServiceHelper
    {
        /// <summary>
        /// 单位转换-检查某物料浮动转换是否可用
        /// 满足条件：物料属性【设置了固定系数】，而且转换率维护了全比值（即：分子和分母均不为空）
        /// </summary>
        /// <param name="ctx">用户上下文对象</param>
        /// <param name="materialId">物料的内码</param>
        /// <param name="sourceUnitId">源单位内码</param>
        /// <param name="targetUnitId">目标单位内码</param>
        /// <returns>是否</returns>
        /// <remarks>物料属性【设置了固定系数】，如果没有设置全比值，那么使用浮动系数进行转换；如果不支持浮动转换的话，会引发错误，才需要使用此方法判定。</remarks>
        public static bool IsFloatUnitConvert(Context ctx, long materialId, long sourceUnitId, long targetUnitId)
        {
            // GetService runs before the try, so a failure here propagates without any close call.
            IFloadUnitConvertService service = ServiceFactory.GetService<IFloadUnitConvertService>(ctx);
            try
            {
                // Calls the service's IsFloadUnitConvert with the material ID and the two unit IDs
                // in the same order; the helper does no check on zero or negative IDs.
                return service.IsFloadUnitConvert(ctx, materialId, sourceUnitId, targetUnitId);
            }
            catch (Exception ex)
            {
                // An exception is rethrown rather than turned into false, so a failed check and an
                // unsupported conversion look different to the caller.
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
