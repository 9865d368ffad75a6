/*
 * Reads and writes management-center system parameters through an IMCSysParameterService proxy
 * obtained with the caller's context. Each call forwards its arguments inside try and closes the
 * proxy in finally.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.ManagementCenter;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.ServiceHelper.ManagementCenter
{
    public class MCSysParameterServiceHelper
    {
        /// <summary>
        /// isRefresh has no default, so calls with only a name, or a name and region, bind to the
        /// three-argument overload further down instead.
        /// </summary>
        public static string GetParamter(Context ctx, string parameterName, bool isRefresh, string parameterRegion)
        {
            // The empty-string start value is always overwritten when the service call completes.
            string parameter = string.Empty;
            IMCSysParameterService sysParagaldeRo = ServiceFactory.GetService<IMCSysParameterService>(ctx);
            try
            {
                parameter = sysParagaldeRo.GetParamter(parameterName, isRefresh, parameterRegion);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(sysParagaldeRo);
            }
            return parameter;
        }

        public static DynamicObject GetSysParamter(Context ctx, long orgId, long acctBookId, string parameterObjId)
        {
            DynamicObject sysParameter = null;
            IMCSysParameterService sysParagaldeRo = ServiceFactory.GetService<IMCSysParameterService>(ctx);
            try
            {
                // orgId and acctBookId are passed as long values together with the parameter
                // object ID, and the DynamicObject comes back unchanged.
                sysParameter = sysParagaldeRo.GetSysParamter(orgId, acctBookId, parameterObjId);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(sysParagaldeRo);
            }
            return sysParameter;
        }

        public static string GetParamter(Context ctx, string parameterName, string parameterRegion = "")
        {
            string parameter = string.Empty;
            IMCSysParameterService sysParagaldeRo = ServiceFactory.GetService<IMCSysParameterService>(ctx);
            try
            {
                parameter = sysParagaldeRo.GetParamter(parameterName, parameterRegion);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(sysParagaldeRo);
            }
            return parameter;
        }

        public static ResultInfo SetParamter(Context ctx, string parameterName, string valueText, string parameterRegion = "")
        {
            // This has no initial value; the compiler accepts it because the return after finally
            // runs only when the try block has assigned it.
            ResultInfo result;
            IMCSysParameterService sysParagaldeRo = ServiceFactory.GetService<IMCSysParameterService>(ctx);
            try
            {
                result = sysParagaldeRo.SetParamter(parameterName, valueText, parameterRegion);
            }
            finally
            {
                // 释放服务代理，避免连接释放到了连接池
                ServiceFactory.CloseService(sysParagaldeRo);
            }
            return result;
        }
    }
}
