/*
 * Forwards report data requests to report services. Each local method gets a service bound to the
 * query database context of the caller's Context, makes one call on it, and closes the service in
 * a finally block. Each Ext method checks the configuration on every call. If UseComputeSiteUrl is
 * on, it sends the same request through a SysReportServiceProxy aimed at ComputeSiteUrl. If it is
 * off, it calls its local counterpart. The class keeps no state, so every call opens and closes
 * its own service.
 */
using System.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.ServiceFacade.PelvaRa.Report;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceHelper
{
	/// <summary>
	/// Each Ext method takes the same parameter type as its local counterpart, so it can pass its
	/// argument on unchanged in the local branch.
	/// </summary>
	public static class SysReportServiceHelper
	{
		/// <summary>
		/// 自由报表专用
		/// </summary>
		public static DataTable GetData(Context ctx, string tableName, int startRow, int endRow, string orderInfo = null)
		{
            // The query database context is derived again at the call below, so the service and
            // the request each get their own derived context.
            ISQLReportService sqlReportService = ServiceFactory.GetSQLReportService(ctx.GetQueryDBContext());
            try
            {
                // startRow, endRow and orderInfo are forwarded as given. A null orderInfo stays
                // null, so any default ordering is left to the service.
                return sqlReportService.GetData(ctx.GetQueryDBContext(), tableName, startRow, endRow, orderInfo);
            }
            finally
            {
                // Runs whether GetData returns or throws. On success the return value is already
                // computed before the service is closed.
                ServiceFactory.CloseService(sqlReportService);
            }
		}

		/// <summary>
		/// 借助SQL生成临时表
		/// </summary>
		public static SqlReportQueryResult CreateDirectSqlData(Context ctx, SQLFilterParameter filter, SQLDataSource sqlDataSource)
		{
            // The service is bound to the query database context, but the call below passes the
            // original ctx, not the derived one.
            ISQLReportService sqlReportService = ServiceFactory.GetSQLReportService(ctx.GetQueryDBContext());
            try
            {
                // Returns the service's SqlReportQueryResult untouched; this helper does not
                // inspect or wrap it.
                return sqlReportService.CreateDirectSqlData(ctx, filter, sqlDataSource);
            }
            finally
            {
                ServiceFactory.CloseService(sqlReportService);
            }
		}

		/// <summary>
		/// 远程计算场景使用
		/// </summary>
		public static DataTable GetDataExt(Context ctx, string tableName, int startRow, int endRow, string orderInfo = null)
		{
            SysReportServiceProxy proxy = new SysReportServiceProxy();
            // The flag is read on each call, so this class caches nothing about which path to
            // take.
            if (KDConfiguration.Current.UseComputeSiteUrl)
            {
                // Example: if UseComputeSiteUrl is true and ComputeSiteUrl is empty, this check
                // fails and the throw below runs, so there is no fallback to the local GetData.
                if (!StringUtils.IsEmpty(KDConfiguration.Current.ComputeSiteUrl))
                {
                    // HostURL is set on a proxy created in this call, so concurrent calls do not
                    // share a target.
                    proxy.HostURL = KDConfiguration.Current.ComputeSiteUrl;
                    // Unlike the local path, the proxy call takes no Context; only the table name,
                    // row range and order text are sent.
                    return proxy.GetData(tableName, startRow, endRow, orderInfo);
                }

                // Only reached when remote computing is on but has no URL; the "E2" code and
                // message carry the reason to the caller.
                throw new KDBusinessException("E2", "CommonConfig : Search ComputeSiteUrl Setting Fail!");
            }
            else
            {
                // Local branch: same arguments, handled by GetData through a query-context
                // service.
                return GetData(ctx, tableName, startRow, endRow, orderInfo);
            }
		}

		/// <summary>
		/// 获取报表数据
		/// 普通报表生成数据查询临时表专用
		/// </summary>
		public static IReportData GetReportData(ReportServiceParameter parameter)
		{
            // Context comes from the parameter object, so the caller must fill parameter.Context
            // before calling.
            ISysReportService sysReportService = ServiceFactory.GetSysReportService(parameter.Context.GetQueryDBContext());
            try
            {
                // The whole parameter object goes to the service; the helper reads nothing else
                // from it.
                return sysReportService.GetReportData(parameter);
            }
            finally
            {
                // Closing in finally also covers a failing GetReportData call.
                ServiceFactory.CloseService(sysReportService);
            }
		}

		/// <summary>
		/// 远程计算场景使用
		/// </summary>
		public static IReportData GetReportDataExt(ReportServiceParameter parameter)
		{
            SysReportServiceProxy proxy = new SysReportServiceProxy();
            // Same remote-or-local choice as GetDataExt, here for ordinary report data.
            if (KDConfiguration.Current.UseComputeSiteUrl)
            {
                if (!StringUtils.IsEmpty(KDConfiguration.Current.ComputeSiteUrl))
                {
                    proxy.HostURL = KDConfiguration.Current.ComputeSiteUrl;
                    // The remote result is returned as is, typed as IReportData.
                    return proxy.GetReportData(parameter);
                }

                throw new KDBusinessException("E2", "CommonConfig : Search ComputeSiteUrl Setting Fail!");
            }
            else
            {
                // Falls back to GetReportData only when remote computing is off, never when the
                // URL is missing.
                return GetReportData(parameter);
            }
		}
		
		/// <summary>
		/// 获取移动报表数据
		/// </summary>
		public static IMoveReport GetListAndReportData(MoveReportServiceParameter parameter)
		{
            // Takes a MoveReportServiceParameter; its Context selects the query database.
            ISysReportService sysReportService = ServiceFactory.GetSysReportService(parameter.Context.GetQueryDBContext());
            try
            {
                // Returns an IMoveReport built by the service from the same parameter.
                return sysReportService.GetListAndReportData(parameter);
            }
            finally
            {
                ServiceFactory.CloseService(sysReportService);
            }
		}

		/// <summary>
		/// 远程计算场景使用
		/// </summary>
		public static IMoveReport GetListAndReportDataExt(MoveReportServiceParameter parameter)
		{
            SysReportServiceProxy proxy = new SysReportServiceProxy();
            // Same remote-or-local choice, for the move report call.
            if (KDConfiguration.Current.UseComputeSiteUrl)
            {
                if (!StringUtils.IsEmpty(KDConfiguration.Current.ComputeSiteUrl))
                {
                    proxy.HostURL = KDConfiguration.Current.ComputeSiteUrl;
                    return proxy.GetListAndReportData(parameter);
                }

                throw new KDBusinessException("E2", "CommonConfig : Search ComputeSiteUrl Setting Fail!");
            }
            else
            {
                // Local branch delegates to GetListAndReportData with the same parameter.
                return GetListAndReportData(parameter);
            }
		}
		

		/// <summary>
		/// 获取树状报表数据
		/// </summary>
		public static ITreeReport GetTreeReportData(ReportServiceParameter parameter)
		{
            // Tree reports use the same ReportServiceParameter as ordinary reports; only the
            // service method differs.
            ISysReportService sysReportService = ServiceFactory.GetSysReportService(parameter.Context.GetQueryDBContext());
            try
            {
                // The service returns an ITreeReport, not IReportData.
                return sysReportService.GetTreeReportData(parameter);
            }
            finally
            {
                ServiceFactory.CloseService(sysReportService);
            }
		}

		/// <summary>
		/// 远程计算场景使用
		/// </summary>
		public static ITreeReport GetTreeReportDataExt(ReportServiceParameter parameter)
		{
            SysReportServiceProxy proxy = new SysReportServiceProxy();
            // Same remote-or-local choice, for tree report data.
            if (KDConfiguration.Current.UseComputeSiteUrl)
            {
                if (!StringUtils.IsEmpty(KDConfiguration.Current.ComputeSiteUrl))
                {
                    proxy.HostURL = KDConfiguration.Current.ComputeSiteUrl;
                    return proxy.GetTreeReportData(parameter);
                }

                throw new KDBusinessException("E2", "CommonConfig : Search ComputeSiteUrl Setting Fail!");
            }
            else
            {
                // Local branch delegates to GetTreeReportData.
                return GetTreeReportData(parameter);
            }
		}
        /// <summary>
		/// 获取报表数据
		/// </summary>
		public static IReportData GetExportData(ReportServiceParameter parameter)
		{
            // Same open, call and close pattern, calling the export method of the service.
            ISysReportService sysReportService = ServiceFactory.GetSysReportService(parameter.Context.GetQueryDBContext());
            try
            {
                // Export data uses the IReportData type, as GetReportData does.
                return sysReportService.GetExportData(parameter);
            }
            finally
            {
                ServiceFactory.CloseService(sysReportService);
            }
		}
		
		/// <summary>
		/// 远程计算场景使用
		/// </summary>
		public static IReportData GetExportDataExt(ReportServiceParameter parameter)
		{
            SysReportServiceProxy proxy = new SysReportServiceProxy();
            // Same remote-or-local choice, for export data.
            if (KDConfiguration.Current.UseComputeSiteUrl)
            {
                if (!StringUtils.IsEmpty(KDConfiguration.Current.ComputeSiteUrl))
                {
                    proxy.HostURL = KDConfiguration.Current.ComputeSiteUrl;
                    return proxy.GetExportData(parameter);
                }

                throw new KDBusinessException("E2", "CommonConfig : Search ComputeSiteUrl Setting Fail!");
            }
            else
            {
                // Local branch delegates to GetExportData.
                return GetExportData(parameter);
            }
		}
		
		/// <summary>
		/// 滚动导出分页数据：d:表头，显示内容，合计项，sub：报表项；tb：多级表头报表项
		/// </summary>
		public static MoveRptAllPage ExportMoveRptAllPage(MoveReportServiceParameter parameter)
		{
            // Uses the move report parameter type, as GetListAndReportData does.
            ISysReportService sysReportService = ServiceFactory.GetSysReportService(parameter.Context.GetQueryDBContext());
            try
            {
                // The service builds the whole MoveRptAllPage result; this helper adds nothing.
                return sysReportService.ExportMoveRptAllPage(parameter);
            }
            finally
            {
                ServiceFactory.CloseService(sysReportService);
            }
		}
		
		/// <summary>
		/// 远程计算场景使用
		/// </summary>
		public static MoveRptAllPage ExportMoveRptAllPageExt(MoveReportServiceParameter parameter)
		{
            SysReportServiceProxy proxy = new SysReportServiceProxy();
            // Same remote-or-local choice, for the all-page export.
            if (KDConfiguration.Current.UseComputeSiteUrl)
            {
                if (!StringUtils.IsEmpty(KDConfiguration.Current.ComputeSiteUrl))
                {
                    proxy.HostURL = KDConfiguration.Current.ComputeSiteUrl;
                    return proxy.ExportMoveRptAllPage(parameter);
                }

                throw new KDBusinessException("E2", "CommonConfig : Search ComputeSiteUrl Setting Fail!");
            }
            else
            {
                // Local branch delegates to ExportMoveRptAllPage.
                return ExportMoveRptAllPage(parameter);
            }
		}
		
		
		/// <summary>
		/// 删除DataExchange表里的临时表
		/// </summary>
		/// <param name="parameter">参数对像</param>
		public static void DropTempTable(ReportServiceParameter parameter)
		{
            // A void call, but the service is still closed in finally if the drop throws.
            ISysReportService sysReportService = ServiceFactory.GetSysReportService(parameter.Context.GetQueryDBContext());
            try
            {
                // Which tables are dropped is decided by the service from the parameter.
                sysReportService.DropTempTable(parameter);
            }
            finally
            {
                ServiceFactory.CloseService(sysReportService);
            }
		}
		
		/// <summary>
		/// 远程计算场景使用
		/// </summary>
		/// <param name="parameter">参数对像</param>
		public static void DropTempTableExt(ReportServiceParameter parameter)
		{
            SysReportServiceProxy proxy = new SysReportServiceProxy();
            // Written with an else block because nothing is returned; the outcome is the same as
            // the return form used above.
            if (KDConfiguration.Current.UseComputeSiteUrl)
            {
                if (!StringUtils.IsEmpty(KDConfiguration.Current.ComputeSiteUrl))
                {
                    proxy.HostURL = KDConfiguration.Current.ComputeSiteUrl;
                    proxy.DropTempTable(parameter);
                }
                else
                {
                    // An empty URL with remote computing on throws, so no table is dropped locally
                    // either.
                    throw new KDBusinessException("E2", "CommonConfig : Search ComputeSiteUrl Setting Fail!");
                }
            }
            else
            {
                // Local branch delegates to DropTempTable.
                DropTempTable(parameter);
            }
		}
		/// <summary>
		/// 清理插件
		/// </summary>
		public static void CloseReportInstance(ReportServiceParameter parameter)
		{
            // Same open, call and close pattern, here for closing a report instance.
            ISysReportService sysReportService = ServiceFactory.GetSysReportService(parameter.Context.GetQueryDBContext());
            try
            {
                // Hands the parameter to the service, which does the actual cleanup.
                sysReportService.CloseReportInstance(parameter);
            }
            finally
            {
                ServiceFactory.CloseService(sysReportService);
            }
		}
		/// <summary>
		/// 远程计算场景使用
		/// 清理插件
		/// </summary>
		public static void CloseReportInstanceExt(ReportServiceParameter parameter)
		{
            SysReportServiceProxy proxy = new SysReportServiceProxy();
            // Same remote-or-local choice. A missing URL throws before any cleanup is attempted.
            if (KDConfiguration.Current.UseComputeSiteUrl)
            {
                if (!StringUtils.IsEmpty(KDConfiguration.Current.ComputeSiteUrl))
                {
                    proxy.HostURL = KDConfiguration.Current.ComputeSiteUrl;
                    proxy.CloseReportInstance(parameter);
                }
                else
                {
                    throw new KDBusinessException("E2", "CommonConfig : Search ComputeSiteUrl Setting Fail!");
                }
            }
            else
            {
                // Local branch delegates to CloseReportInstance.
                CloseReportInstance(parameter);
            }
		}
		/// <summary>
		/// 获取交叉透视表报表数据
		/// </summary>
		public static IPivotGridReport GetCrossReportData(ReportServiceParameter parameter)
		{
            // Cross reports take a ReportServiceParameter and return an IPivotGridReport.
            ISysReportService sysReportService = ServiceFactory.GetSysReportService(parameter.Context.GetQueryDBContext());
            try
            {
                // The service result is returned without any change.
                return sysReportService.GetCrossReportData(parameter);
            }
            finally
            {
                ServiceFactory.CloseService(sysReportService);
            }
		}
		
		/// <summary>
		/// 远程计算场景使用
		/// </summary>
		public static IPivotGridReport GetCrossReportDataExt(ReportServiceParameter parameter)
		{
            SysReportServiceProxy proxy = new SysReportServiceProxy();
            // Same remote-or-local choice, for cross report data.
            if (KDConfiguration.Current.UseComputeSiteUrl)
            {
                if (!StringUtils.IsEmpty(KDConfiguration.Current.ComputeSiteUrl))
                {
                    proxy.HostURL = KDConfiguration.Current.ComputeSiteUrl;
                    return proxy.GetCrossReportData(parameter);
                }

                throw new KDBusinessException("E2", "CommonConfig : Search ComputeSiteUrl Setting Fail!");
            }
            else
            {
                // Local branch delegates to GetCrossReportData.
                return GetCrossReportData(parameter);
            }
		}

		/// <summary>
		/// 取得该报表InitDataEvent事件中产生的查询临时表名
		/// </summary>
		public static string GetDataTableName(ReportServiceParameter parameter)
		{
            // There is no Ext version of this method, so it always runs against the local
            // query-context service.
            ISysReportService sysReportService = ServiceFactory.GetSysReportService(parameter.Context.GetQueryDBContext());
            try
            {
                // Only Context, BusinessInfo and RptFilterParams are passed on, so other fields of
                // the parameter have no effect here.
                return sysReportService.GetDataTableName(parameter.Context, parameter.BusinessInfo, parameter.RptFilterParams);
            }
            finally
            {
                ServiceFactory.CloseService(sysReportService);
            }
		}
		
		/// <summary>
		/// 取得该报表InitDataEvent事件中产生的查询临时表名
		/// </summary>
		public static string GetDataTableNameByParameter(ReportServiceParameter parameter)
		{
            // Local only, like GetDataTableName.
            ISysReportService sysReportService = ServiceFactory.GetSysReportService(parameter.Context.GetQueryDBContext());
            try
            {
                // Unlike GetDataTableName, this passes the whole parameter, so the service can use
                // any of its fields.
                return sysReportService.GetDataTableNameByParameter(parameter);
            }
            finally
            {
                ServiceFactory.CloseService(sysReportService);
            }
		}
        /// <summary>
        /// 清除当前用户的所有临时表
        /// </summary>
        public static void ClearAllTempTable(ReportServiceParameter parameter)
        {
            // Local only. The service is bound to the query database of parameter.Context.
            ISysReportService sysReportService = ServiceFactory.GetSysReportService(parameter.Context.GetQueryDBContext());
            try
            {
                // The scope of the clearing is decided by the service from the parameter; this
                // helper only forwards the call.
                sysReportService.ClearAllTempTable(parameter);
            }
            finally
            {
                ServiceFactory.CloseService(sysReportService);
            }
        }
	}
}
