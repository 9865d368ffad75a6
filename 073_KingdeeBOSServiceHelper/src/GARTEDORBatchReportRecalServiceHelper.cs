/*
 * Each public method is a thin client-side wrapper around the batch report recalculation service.
 * It obtains a service instance for the given context from Contracts.ServiceFactory, forwards its
 * arguments unchanged to the service method of the same name, and closes the service in a finally
 * block. Every call opens and closes its own instance, so the wrappers share no state and can be
 * called in any order. Any exception from the service propagates to the caller after the service
 * has been closed.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 批量重算报表
    /// </summary>
    public class GARTEDORBatchReportRecalServiceHelper
    {
        /// <summary>
        /// 创建批量重算报表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="RptIdList"></param>
        public static bool CreateBatchReportRecal(Context ctx, List<string> RptIdList)
        {
            // Starts as true but is replaced by the service's return value; if the call throws,
            // the exception leaves the method after the finally block, so this initial true is
            // never returned for a failed call.
            var result = true;
            // Obtained outside the try, so if the factory itself throws there is no instance to
            // close and the finally block is not entered.
            var service = Contracts.ServiceFactory.GetGARTEDORBatchReportRecalService(ctx);
            try
            {
                result = service.CreateBatchReportRecal(ctx, RptIdList);
            }
            finally
            {
                // Runs on both normal return and exception, so the instance obtained above is
                // released on every path that acquired it.
                Contracts.ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 获取未重算过报表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static DynamicObjectCollection GetNoRecalReport(Context ctx, bool byUser = true)
        {
            // Stays null only if the service call throws, and in that case the exception
            // propagates instead of a null being returned.
            DynamicObjectCollection result = null;
            var service = Contracts.ServiceFactory.GetGARTEDORBatchReportRecalService(ctx);
            try
            {
                // byUser defaults to true in the signature and is passed through unchanged; the
                // wrapper does no filtering of its own.
                result = service.GetNoRecalReport(ctx, byUser);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 重算报表
        /// </summary>
        /// <param name="ctx"></param> 
        /// <param name="rptId"></param>
        public static IOperationResult CalculateReport(Context ctx, Guid rptId, GARTEDOREnums.enuReportType fRptType)
        {
            IOperationResult result = null;
            var service = Contracts.ServiceFactory.GetGARTEDORBatchReportRecalService(ctx);
            try
            {
                // The report id and report type go to the service untouched; the operation result
                // it returns is handed back without inspection.
                result = service.CalculateReport(ctx, rptId, fRptType);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 修改重算状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptId">报表ID</param>
        /// <param name="state">状态 0 成功 1未重算 2失败</param>
        /// <param name="errormessage">错误信息</param>
        public static bool SetCalCulateReportState(Context ctx, string rptId, int state, string errormessage = "")
        {
            // Unlike CreateBatchReportRecal, the default here is false, but the same rule holds:
            // the value returned is always the service's own result.
            bool result = false;
            var service = Contracts.ServiceFactory.GetGARTEDORBatchReportRecalService(ctx);
            try
            {
                // errormessage defaults to an empty string, so callers setting a non-failure state
                // can omit it.
                result = service.SetCalCulateReportState(ctx, rptId, state, errormessage);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 从队列表中删除报表
        /// </summary>
        public static void DeleteQueueReport(Context ctx, List<string> rptIds)
        {
            // Has no result; success is only signalled by the absence of an exception.
            var service = Contracts.ServiceFactory.GetGARTEDORBatchReportRecalService(ctx);
            try
            {
                service.DeleteQueueReport(ctx, rptIds);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取错误信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptIds"></param>
        /// <returns></returns>
        public static string GetErrorMsg(Context ctx, string rptIds)
        {
            var result = string.Empty;
            var service = Contracts.ServiceFactory.GetGARTEDORBatchReportRecalService(ctx);
            try
            {
                // The single string argument is forwarded as-is to the service; any splitting of
                // several ids is left to the service.
                result = service.GetErrorMsg(ctx, rptIds);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 获取报表信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptIds"></param>
        /// <returns></returns>
        public static DynamicObjectCollection GetReportInfo(Context ctx, List<string> rptIds)
        {
            DynamicObjectCollection result = null;
            var service = Contracts.ServiceFactory.GetGARTEDORBatchReportRecalService(ctx);
            try
            {
                // The id list is passed by reference to the service without copying or validation.
                result = service.GetReportInfo(ctx, rptIds);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 检查删除的报表是否在重算队列
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptIds"></param>
        /// <returns></returns>
        public static DynamicObjectCollection CheckDeleteReportsInRecalQueue(Context ctx, List<string> rptIds)
        {
            DynamicObjectCollection result = null;
            var service = Contracts.ServiceFactory.GetGARTEDORBatchReportRecalService(ctx);
            try
            {
                // Whatever rows the service reports are returned directly; the wrapper does not
                // check whether the collection is empty.
                result = service.CheckDeleteReportsInRecalQueue(ctx, rptIds);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 发送回报表服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string SendBackAppService(Context ctx)
        {
            string result = string.Empty;
            var service = Contracts.ServiceFactory.GetGARTEDORBatchReportRecalService(ctx);
            try
            {
                // Only the context is sent; the service decides what to send back and returns a
                // string that the wrapper passes through.
                result = service.SendBackAppService(ctx);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(service);
            }
            return result;
        }
    }
}
