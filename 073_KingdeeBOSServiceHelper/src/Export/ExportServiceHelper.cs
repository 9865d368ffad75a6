/*
 * Export helpers that split their work between two routes. ExecuteExport, DeleteExportFile and the
 * two queue-number queries go through an ExportServiceProxy, and only when
 * KDConfiguration.Current.BPSiteUrl has a non-blank value. Otherwise they throw a
 * KDBusinessException with code E2. The remaining methods use an IExportService from
 * ServiceFactory and close it in finally. Together the methods cover starting an export, linking a
 * record id to a scheme, reporting and restoring progress, and recording or deleting the produced
 * file.
 */
using System;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Export;
using Kingdee.BOS.ServiceFacade.PelvaRa.Export;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceHelper.Export
{
	public static class ExportServiceHelper
	{
		public static bool ExecuteExport(Context ctx, string formId, string schemeId, string permissionItemId, int exportPageSize)
		{
			// A null, empty or whitespace-only BPSiteUrl skips the proxy and falls through to the
			// throw. No local fallback is attempted.
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(KDConfiguration.Current.BPSiteUrl))
			{
				// The proxy is created anew for each call and is not closed through
				// ServiceFactory, unlike the IExportService instances used below.
				ExportServiceProxy proxy = new ExportServiceProxy();
				return proxy.ExecuteExport(ctx, formId, schemeId, permissionItemId, exportPageSize);
			}
			throw new KDBusinessException("E2", "CommonConfig : Search BPSiteUrl Setting Fail!");
		}

		public static void RelateRecordId(Context ctx, string schemeId, long recordId)
		{
			IExportService service = ServiceFactory.GetExportService(ctx);
			try
			{
				service.RelateRecordId(ctx, schemeId, recordId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// progress and exportedCount are forwarded as given, with no range check in this helper.
		/// </summary>
		public static void SetProgressRateValue(Context ctx, string schemeId, int progress, int exportedCount)
		{
			IExportService service = ServiceFactory.GetExportService(ctx);
			try
			{
				service.SetProgressRateValue(ctx, schemeId, progress, exportedCount);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 恢复进度条信息
		/// </summary>
		public static Tuple<long, string, int, int, string> GetExportCenterStatus(Context ctx, string schemeId)
		{
			// The five tuple items are returned exactly as the service builds them. This helper
			// does not read or reorder them.
			IExportService service = ServiceFactory.GetExportService(ctx);
			try
			{
				return service.GetExportCenterStatus(ctx, schemeId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static void DeleteExportFile(Context ctx, string fileId)
		{
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(KDConfiguration.Current.BPSiteUrl))
			{
				ExportServiceProxy proxy = new ExportServiceProxy();
				proxy.DeleteExportFile(ctx, fileId);
				// This return ends the void method after a successful proxy call, so the throw
				// below is reached only when the setting is blank.
				return;
			}
			throw new KDBusinessException("E2", "CommonConfig : Search BPSiteUrl Setting Fail!");
		}

		/// <summary>文件生成已经完成，更新文件信息到元数据</summary>
		public static void AddExportFile(Context ctx, string schemeId, string fileName)
		{
			IExportService service = ServiceFactory.GetExportService(ctx);
			try
			{
				service.AddExportFile(ctx, schemeId, fileName);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static int GetAllExportQueueNumber(Context ctx)
		{
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(KDConfiguration.Current.BPSiteUrl))
			{
				ExportServiceProxy proxy = new ExportServiceProxy();
				return proxy.GetAllExportQueueNumber(ctx);
			}
			throw new KDBusinessException("E2", "CommonConfig : Search BPSiteUrl Setting Fail!");
		}

		public static int GetExportQueueNumber(Context ctx, long recId)
		{
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(KDConfiguration.Current.BPSiteUrl))
			{
				ExportServiceProxy proxy = new ExportServiceProxy();
				return proxy.GetExportQueueNumber(ctx, recId);
			}
			throw new KDBusinessException("E2", "CommonConfig : Search BPSiteUrl Setting Fail!");
		}
	}
}
