/*
 * Static pass-through methods that hand each call, with its context and arguments unchanged, to an
 * ICvpService obtained from ServiceFactory for the given context. Every method follows one
 * pattern: get a service instance, return whatever the service returns, and close the instance in
 * a finally block so it is released even when the call throws. The helper keeps no state of its
 * own, so calls can be made in any order. Any required sequence among settings, activation, tasks
 * and whitelist operations is enforced by the service, not here. Exceptions from the service reach
 * the caller unchanged.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Cvp;

namespace Kingdee.BOS.ServiceHelper.CvpManage
{
	public class CvpServiceHelper
	{
		public static Kingdee.BOS.Core.Cvp.CvpActivateView GetCvpActivateView(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Cvp.CvpActivateViewPara para)
		{
			// The service is resolved inside each method and never stored in a field, so every
			// call pays for one GetService and one CloseService.
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.GetCvpActivateView(ctx, para);
			}
			finally
			{
				// The finally runs after the return value has been computed, so the result still
				// reaches the caller and the instance is released on both the normal and the
				// exception path.
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// SaveCvpInfo and CreateCvpSetting both take a CvpCreateSetting and return a bool. Any
		/// difference between saving and creating is decided by the service.
		/// </summary>
		public static bool SaveCvpInfo(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Cvp.CvpCreateSetting para)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.SaveCvpInfo(ctx, para);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// The fid string is forwarded as given, with no null or blank check here. The same is true
		/// for IsCvpSettingExists, EnCvp and DeCvp.
		/// </summary>
		public static bool RefreshRoot(Kingdee.BOS.Context ctx, string fid)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.RefreshRoot(ctx, fid);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// ProcessCvpActivate and UpgradeCvpActivate share the same parameter and result types.
		/// GetProcessDataCountByForms also takes that CvpActivateProcessPara, so one parameter
		/// object can feed all three calls.
		/// </summary>
		public static Kingdee.BOS.Core.Cvp.CvpActivateResult ProcessCvpActivate(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Cvp.CvpActivateProcessPara para)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.ProcessCvpActivate(ctx, para);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static Kingdee.BOS.Core.Cvp.CvpActivateResult UpgradeCvpActivate(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Cvp.CvpActivateProcessPara para)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.UpgradeCvpActivate(ctx, para);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static Kingdee.BOS.Core.Cvp.CvpCreateTaskResult CreateCvpTasks(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Cvp.CvpCreateTaskPara para)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.CreateCvpTasks(ctx, para);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// The whole list of task ids is sent in one call and a single int comes back. How a null
		/// or empty list is treated is up to the service.
		/// </summary>
		public static int GetCvpsProgress(Kingdee.BOS.Context ctx, System.Collections.Generic.List<int> taskIds)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.GetCvpsProgress(ctx, taskIds);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// CancelCvpTask and ReStartCvpTask each act on one task id and return the service's int
		/// without interpreting it.
		/// </summary>
		public static int CancelCvpTask(Kingdee.BOS.Context ctx, int taskId)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.CancelCvpTask(ctx, taskId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static int ReStartCvpTask(Kingdee.BOS.Context ctx, int taskId)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.ReStartCvpTask(ctx, taskId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// The three whitelist writers, Save, Create and Delete, take the same CvpWhiteListView
		/// type that GetCvpWhiteListView returns. A view read from the service can therefore be
		/// edited and passed back.
		/// </summary>
		public static bool SaveCvpWhiteListView(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Cvp.CvpWhiteListView para)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.SaveCvpWhiteListView(ctx, para);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static Kingdee.BOS.Core.Cvp.CvpActivateResult CreateCvpWhiteList(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Cvp.CvpWhiteListView para)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.CreateCvpWhiteList(ctx, para);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static Kingdee.BOS.Core.Cvp.CvpActivateResult DeleteCvpWhiteList(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Cvp.CvpWhiteListView para)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.DeleteCvpWhiteList(ctx, para);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static Kingdee.BOS.Core.Cvp.CvpWhiteListView GetCvpWhiteListView(Kingdee.BOS.Context ctx)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.GetCvpWhiteListView(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static System.Collections.Generic.List<Kingdee.BOS.Core.Cvp.CvpProcessDataStatics> GetProcessDataCountByForms(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Cvp.CvpActivateProcessPara para)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.GetProcessDataCountByForms(ctx, para);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static bool CreateCvpSetting(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Cvp.CvpCreateSetting para)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.CreateCvpSetting(ctx, para);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static bool IsCvpSettingExists(Kingdee.BOS.Context ctx, string fid)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.IsCvpSettingExists(ctx, fid);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// EnCvp and DeCvp both take a fid plus one string and return a string. What ties the two
		/// together is handled entirely by the service.
		/// </summary>
		public static string EnCvp(Kingdee.BOS.Context ctx, string fid, string data)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.EnCvp(ctx, fid, data);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static string DeCvp(Kingdee.BOS.Context ctx, string fid, string cvpText)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.DeCvp(ctx, fid, cvpText);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// InitCvpInfoAndHisDatas uses its own CvpInitPara and CvpInitResult types rather than the
		/// activation types used above.
		/// </summary>
		public static Kingdee.BOS.Core.Cvp.CvpInitResult InitCvpInfoAndHisDatas(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Cvp.CvpInitPara initPara)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.InitCvpInfoAndHisDatas(ctx, initPara);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>批量异地档案初始化时，用于关系表查询的创建参数</summary>
		/// <param name="tableName">关系表表名</param>
		/// <param name="fieldName">关系表字段</param>
		/// <param name="paraName">参数名称</param>
		/// <param name="dbType">数据类型</param>
		/// <param name="value">参数值</param>
		/// <returns>SqlParam</returns>
		public static Kingdee.BOS.SqlParam CreateCvpSqlParam(Kingdee.BOS.Context ctx, string tableName, string fieldName, string paraName, Kingdee.BOS.KDDbType dbType, string value)
		{
			// The table name, field name, parameter name, dbType and value all go to the service
			// unchanged. The SqlParam is built there, not in this helper.
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.CreateCvpSqlParam(ctx, tableName, fieldName, paraName, dbType, value);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// The field names go over as one list, and the service returns a single CvpTableRelation
		/// for the named table.
		/// </summary>
		public static Kingdee.BOS.Core.Cvp.CvpTableRelation GetCvpRelationFieldsTable(Kingdee.BOS.Context ctx, string tableName, System.Collections.Generic.List<string> fieldNames)
		{
			ICvpService service = ServiceFactory.GetService<ICvpService>(ctx);
			try
			{
				return service.GetCvpRelationFieldsTable(ctx, tableName, fieldNames);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
	}
}
