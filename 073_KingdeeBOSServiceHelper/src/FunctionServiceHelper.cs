/*
 * Gives static access to the function service for reading the function library and for finding
 * which referenced fields an expression may use. Each method gets an IFunctionService through
 * ServiceFactory.GetService, makes one call, and closes the service in a finally block so it is
 * released even when the call throws.
 */
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceHelper
{

    public static class FunctionServiceHelper
    {
        // 获取函数库
        public static FunctionManage GetFunctionLib(Context ctx)
        {
            IFunctionService svc = ServiceFactory.GetService<IFunctionService>(ctx);
            try
            {
                return svc.GetFunctionLib(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取函数中可用的引用字段
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="businessInfo">当前业务对象</param>
        /// <param name="express">使用到的函数表达式</param>
        /// <param name="fieldKeys">可用的引用字段</param>
        public static void GetReferenceFields(Context ctx, BusinessInfo businessInfo, string express, ref List<string> fieldKeys)
        {
            // The generic GetService is used here, unlike the dedicated GetFlexService factory
            // method used by FlexServiceHelper.
            IFunctionService svc = ServiceFactory.GetService<IFunctionService>(ctx);
            try
            {
                // fieldKeys is passed by ref, so the service may fill the caller's list or replace
                // it with a new one, and the caller sees either result after return.
                svc.GetReferenceFields(ctx, businessInfo, express, ref fieldKeys);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }
    }
}
