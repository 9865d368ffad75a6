/*
 * Static pass-through layer over the report services. Every method gets either IDevReportService
 * or IDevReportRuntimeService from ServiceFactory using the query-database context derived from
 * the caller's context. It forwards its arguments and returns the service's result unchanged. The
 * service is closed in a finally block, so it is released whether the call returns or throws. No
 * method adds validation, caching or conversion of its own, so null or empty arguments reach the
 * service as given and any service exception reaches the caller.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.WNReport;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.Data;
using System;

namespace Kingdee.BOS.ServiceHelper.Report
{
    /// <summary>
    /// 模板服务辅助类
    /// </summary>
    public class DevReportServiceHelper
    {

        /// <summary>
        /// 获取报表实例关联的报表数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="reportID">报表模板Id</param>
        /// <returns>
        /// 返回数据集。
        /// 数据内容：租户Id、元数据Id等
        /// </returns>
        public static DataSet GetReportDetail(Context ctx, string reportID)
        {
            // The service is created against the query-database context, and the same context is
            // passed again to the call itself.
            IDevReportService service = ServiceFactory.GetDevReportService(ctx.GetQueryDBContext());
            try
            {
                return service.GetReportDetail(ctx.GetQueryDBContext(), reportID);
            }
            finally
            {
                // CloseService runs even when the call throws, so a failed request does not leave
                // the service open.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Lists report templates filtered by subsystem ids and report type; both are forwarded
        /// unchanged to the service.
        /// </summary>
        public static DataSet GetReports(Context ctx, string[] SubSystemIDs, Kingdee.BOS.Core.Enums.BOSEnums.Enu_DevReportType ReporType)
        {
            IDevReportService service = ServiceFactory.GetDevReportService(ctx.GetQueryDBContext());
            try
            {
                return service.GetReports(ctx.GetQueryDBContext(), SubSystemIDs, ReporType);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Passes the whole DataSet to the service and returns its success flag as is.
        /// </summary>
        public static bool SaveReport(Context ctx, DataSet ds)
        {
            IDevReportService service = ServiceFactory.GetDevReportService(ctx.GetQueryDBContext());
            try
            {
                return service.SaveReport(ctx.GetQueryDBContext(), ds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Deletes one report by id; the boolean result comes straight from the service.
        /// </summary>
        public static bool DeleteReport(Context ctx, string reportId)
        {
            IDevReportService service = ServiceFactory.GetDevReportService(ctx.GetQueryDBContext());
            try
            {
                return service.DeleteReport(ctx.GetQueryDBContext(), reportId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    
        /// <summary>
        /// 获取单据报表模板集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bilFormId"></param>
        /// <returns></returns>
        public static DynamicObjectCollection GetBillReportTemplate(Context ctx, string bilFormId)
        {
            // Uses the runtime service, obtained through the generic GetService call rather than
            // GetDevReportService.
            IDevReportRuntimeService service = ServiceFactory.GetService<IDevReportRuntimeService>(ctx.GetQueryDBContext());
            try
            {
                return service.GetBillReportTemplate(ctx.GetQueryDBContext(), bilFormId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取业务对象的数据包
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info">业务对象元数据BusinessInfo对象。</param>
        /// <param name="billId">单据内码</param>
        /// <returns></returns>
        public static DataSet GetBusinessObjectData(Context ctx, BusinessInfo info, Object billId)
        {
            // billId is typed as object, so a primary key of any type is forwarded without
            // conversion.
            IDevReportService service = ServiceFactory.GetDevReportService(ctx.GetQueryDBContext());
            try
            {
                return service.GetBusinessObjectData(ctx.GetQueryDBContext(), info, billId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }


        /// <summary>
        /// 获得报表基础数据包
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据标识</param>
        /// <returns>返回值中，Item1为包含\"FormColumns\"及\"RefFormColumns\"的DataSet，Item2为数值集字段与数值集Key的映射关系</returns>
        public static Tuple<DataSet, Dictionary<string, string>> GetSchemaData(Context ctx, string formId)
        {
            // The tuple is returned exactly as the service builds it; this helper does not inspect
            // the DataSet or the mapping.
            IDevReportService service = ServiceFactory.GetDevReportService(ctx.GetQueryDBContext());
            try
            {
                return service.GetSchemaData(ctx.GetQueryDBContext(), formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }


        /// <summary>
        /// 获取报表实例的动态数据包 
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据标识</param>
        /// <param name="reportId">模板ID</param>
        /// <param name="pkArray">主键数组</param>
        /// <returns></returns>
        public static DataSet GetBillData(Context ctx, string formId, string reportId, object[] pkArray)
        {
            // pkArray holds the primary keys of the bills to fill the template with, and it goes
            // to the runtime service as given.
            IDevReportRuntimeService service = ServiceFactory.GetService<IDevReportRuntimeService>(ctx.GetQueryDBContext());
            try
            {
                return service.GetBillData(ctx.GetQueryDBContext(), formId, reportId, pkArray);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据单据Id获取报表模板Id
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="BillFormId">单据标识</param>
        /// <returns></returns>
        public static string GetReportIdByBillFormId(Context ctx, string BillFormId)
        {
            // Looks up the template bound to a bill form; any empty or missing result comes from
            // the service, not from this helper.
            IDevReportService service = ServiceFactory.GetDevReportService(ctx.GetQueryDBContext());
            try
            {
                return service.GetReportIdByBillFormId(ctx.GetQueryDBContext(), BillFormId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 数据库语句转换
        /// 这个接口可以用发将BoS字符串函数和兼容函数转换为指定数据库支持的函数语句
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="kSQL">需要转换的语句</param>
        /// <param name="targetDbTypes">目标数据库类型，如果不设置，则转换为当前数据库支持的语句</param>
        /// <returns>返回转换后的数据库语句</returns>
        public static string TranslateKSQL(Context ctx, string kSQL, int[] targetDbTypes)
        {
            // targetDbTypes is forwarded as is; per the parameter note, leaving it unset targets
            // the current database.
            IDevReportService service = ServiceFactory.GetDevReportService(ctx.GetQueryDBContext());
            try
            {
                return service.TranslateKSQL(ctx.GetQueryDBContext(), kSQL, targetDbTypes);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取带有引用显示字段的字段集：字段在前，引用显示字段在后
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static Dictionary<string, List<SelectField>> GetSelectRefFieldsMap(Context ctx, string formId)
        {
            // The map of fields and their reference display fields is built entirely by the
            // service.
            IDevReportService service = ServiceFactory.GetDevReportService(ctx.GetQueryDBContext());
            try
            {
                return service.GetSelectRefFieldsMap(ctx.GetQueryDBContext(), formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 获取报表的数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="FormId">单据标识</param>
        /// <param name="ColumnInfo">字段信息</param>
        /// <param name="strOrderByClauseWihtKey">排序字符串</param>
        /// <param name="strFilterClauseWihtKey">过滤条件字符串</param>
        /// <returns></returns>
        public static DataSet GetListReportData(Context ctx, string FormId, List<ColumnField> ColumnInfo, string strOrderByClauseWihtKey, string strFilterClauseWihtKey)
        {
            IDevReportService service = ServiceFactory.GetDevReportService(ctx.GetQueryDBContext());
            try
            {
                // Unlike the other methods, the service call here receives the caller's ctx itself
                // rather than ctx.GetQueryDBContext(), although the service is still created with
                // the query-database context.
                return service.GetListReportData(ctx, FormId, ColumnInfo, strOrderByClauseWihtKey, strFilterClauseWihtKey);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取报表实例的动态数据包 
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据标识</param>
        /// <param name="reportId">模板ID</param>
        /// <param name="pkArray">主键数组</param>
        /// <param name="entryEntityKey">分录标识</param>
        /// <param name="SelectedEtyIds">选中的分录ID</param>
        /// <returns>返回动态数据包</returns>
        public static DataSet GetBillDataBySelectedEtys(Context ctx, string formId, string reportId, object[] pkArray, string entryEntityKey, List<string> SelectedEtyIds)
        {
            // Narrows the bill data to the chosen rows of the entry entityKey; the id list is
            // passed unchanged.
            IDevReportService service = ServiceFactory.GetDevReportService(ctx.GetQueryDBContext());
            try
            {
                return service.GetBillDataBySelectedEtys(ctx.GetQueryDBContext(), formId, reportId, pkArray, entryEntityKey, SelectedEtyIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 获取报表实例
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据标识</param>
        /// <param name="reportId">模板ID</param>
        /// <param name="pkArray">主键数组</param>
        /// <returns>返回报表实例</returns>
        public static DevReportResult GetBillReportResult(Context ctx, string formId, string reportId, object[] pkArray)
        {
            // Returns a DevReportResult from the runtime service rather than a DataSet.
            IDevReportRuntimeService service = ServiceFactory.GetService<IDevReportRuntimeService>(ctx.GetQueryDBContext());
            try
            {
                return service.GetBillReportResult(ctx.GetQueryDBContext(), formId, reportId, pkArray);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取报表列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="SubSystemIDs">子系统ID列表</param>
        /// <param name="ReporType">报表类型</param>
        /// <returns>返回数据集。
        /// 数据内容：
        /// 报表名称
        /// 报表类型
        /// 关联的业务表单标识
        /// 租户Id
        /// 元数据Id
        /// </returns>
        public static DataSet GetReportsWithDataRule(Context ctx, string[] SubSystemIDs, Kingdee.BOS.Core.Enums.BOSEnums.Enu_DevReportType ReporType)
        {
            // Takes the same arguments as GetReports but is served by the service's
            // GetReportsWithDataRule.
            IDevReportService service = ServiceFactory.GetDevReportService(ctx.GetQueryDBContext());
            try
            {
                return service.GetReportsWithDataRule(ctx.GetQueryDBContext(), SubSystemIDs, ReporType);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }

}
