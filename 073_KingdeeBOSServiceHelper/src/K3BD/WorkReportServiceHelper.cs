/*
 * Static forwarding layer over IWorkReportService. It covers work, form, personal-process,
 * business-process, monthly and yearly reports, a push-list switch and user online durations. Each
 * method gets a fresh proxy for the caller's Context and passes that same Context, plus a month
 * where one is taken, into the matching service method. It then closes the proxy in finally. Most
 * report queries come in pairs: one overload takes a DateTime month and one leaves the period to
 * the service. Each catch block rethrows, so every failure still reaches the caller after the
 * proxy is closed. Nothing is cached or shared between calls.
 */
using Kingdee.BOS.BusinessEntity.K3BD;
using Kingdee.BOS.BusinessEntity.K3BD.Report;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.K3BD;
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.K3BD
{
    /// <summary>
    /// The class is not declared static, but every member is static, so callers never need an
    /// instance.
    /// </summary>
    public class WorkReportServiceHelper
    {
        /// <summary>
        /// 设置报表暂时入自动推送列表,报表入自动推送(执行一次立即入队列运行, 通常用于测试)
        /// </summary>
        /// <param name="ctx"></param>
        public static void SetReportInvisible(Context ctx)
        {
            // The proxy is taken before the try. The finally closes it whether the service call
            // succeeds or throws.
            IWorkReportService service = ServiceFactory.GetService<IWorkReportService>(ctx);
            try
            {
                // There is no return value. The effect happens on the service side, and the caller
                // learns of success only because no exception is thrown.
                service.SetReportInvisible(ctx);
            }
            catch (Exception ex)
            {
                // The exception leaves the method after the finally has closed the proxy. The same
                // catch-and-rethrow appears in each method below.
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }
        }
        /// <summary>
        /// 当前的报表，是否不入自动推送列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsNotPushReport(Context ctx)
        {
            IWorkReportService service = ServiceFactory.GetService<IWorkReportService>(ctx);
            try
            {
                // The Context is the only argument, so the answer depends only on what the service
                // reads from it.
                return service.IsNotPushReport( ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }
        }
        /// <summary>
        /// 查询指定月份的工作报告
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="month">如果为空则为当月</param>
        /// <returns></returns>
        public static WorkReport QueryWorkReport(Context ctx, DateTime month)
        {
            IWorkReportService service = ServiceFactory.GetService<IWorkReportService>(ctx);
            try
            {
                // month is forwarded exactly as received. This helper does not normalise it to a
                // month start or replace it with the current month, so any such handling belongs
                // to the service.
                return service.QueryWorkReport(ctx, month);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }
        }
        /// <summary>
        /// 查询默认工作报告
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static WorkReport QueryWorkReport(Context ctx)
        {
            IWorkReportService service = ServiceFactory.GetService<IWorkReportService>(ctx);
            try
            {
                // The parameterless overload leaves the choice of default period entirely to the
                // service's QueryWorkReport(ctx).
                return service.QueryWorkReport(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }
        }

        /// <summary>
        /// 查询指定月份的表单运行报告
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="month">如果为空则为当月</param>
        /// <returns></returns>
        public static List<FormReportItem> QueryFormReport(Context ctx, DateTime month)
        {
            IWorkReportService service = ServiceFactory.GetService<IWorkReportService>(ctx);
            try
            {
                // The service's list is returned unchanged. An empty list is passed through as is.
                return service.QueryFormReport(ctx, month);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }
        }

        /// <summary>
        /// 查询默认表单运行报告
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<FormReportItem> QueryFormReport(Context ctx)
        {
            IWorkReportService service = ServiceFactory.GetService<IWorkReportService>(ctx);
            try
            {
                // Same as the month overload, except the period is picked by the service.
                return service.QueryFormReport(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }
        }


        /// <summary>
        /// 查询指定月份的个人事务报告
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="month">如果为空则为当月</param>
        /// <returns></returns>
        public static MyProcessReport QueryMyProcessReport(Context ctx, DateTime month)
        {
            IWorkReportService service = ServiceFactory.GetService<IWorkReportService>(ctx);
            try
            {
                // Same shape as QueryWorkReport: the month goes in untouched and the
                // MyProcessReport comes back untouched.
                return service.QueryMyProcessReport(ctx, month);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }
        }
        /// <summary>
        /// 查询默认个人事务报告
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static MyProcessReport QueryMyProcessReport(Context ctx)
        {
            IWorkReportService service = ServiceFactory.GetService<IWorkReportService>(ctx);
            try
            {
                return service.QueryMyProcessReport(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }
        }

        /// <summary>
        /// 查询指定月份的业务流程报告
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="month">如果为空则为当月</param>
        /// <returns></returns>
        public static BusinessProcessReport QueryBusinessProcessReport(Context ctx, DateTime month)
        {
            IWorkReportService service = ServiceFactory.GetService<IWorkReportService>(ctx);
            try
            {
                // The month is forwarded unchanged. The BusinessProcessReport is built entirely by
                // the service.
                return service.QueryBusinessProcessReport(ctx, month);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }
        }
        /// <summary>
        /// 查询默认业务流程报告
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static BusinessProcessReport QueryBusinessProcessReport(Context ctx)
        {
            IWorkReportService service = ServiceFactory.GetService<IWorkReportService>(ctx);
            try
            {
                return service.QueryBusinessProcessReport(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }
        }

        /// <summary>
        /// 查询指定月份的月报
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="month">如果为空则为当月</param>
        /// <returns></returns>
        public static MonthReport QueryMonthReport(Context ctx, DateTime month)
        {
            IWorkReportService service = ServiceFactory.GetService<IWorkReportService>(ctx);
            try
            {
                // The month is forwarded unchanged. The MonthReport is returned as the service
                // built it.
                return service.QueryMonthReport(ctx, month);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }
        }
        /// <summary>
        /// 查询默认业月报
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static MonthReport QueryMonthReport(Context ctx)
        {
            IWorkReportService service = ServiceFactory.GetService<IWorkReportService>(ctx);
            try
            {
                return service.QueryMonthReport(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }
        }


        /// <summary>
        /// 查询默认的年报
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static YearlyReport QueryYearlyReport(Context ctx)
        {
            IWorkReportService service = ServiceFactory.GetService<IWorkReportService>(ctx);
            try
            {
                // The yearly report has no month overload in this class, so the period is always
                // chosen by the service.
                return service.QueryYearlyReport(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }
        }

        /// <summary>
        /// Returns the JSONArray from the service. The helper neither parses nor checks it, so the
        /// element layout is whatever the service's QueryUserOnlineDurations produces.
        /// </summary>
        public static JSONArray QueryUserOnlineDurations(Context ctx)
        {
            IWorkReportService service = ServiceFactory.GetService<IWorkReportService>(ctx);
            try
            {
                return service.QueryUserOnlineDurations(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { ServiceFactory.CloseService(service); }
        }
    }
}
