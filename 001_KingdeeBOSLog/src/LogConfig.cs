/*
 * Reads log-related system parameters by calling, through reflection, same-named public static
 * methods on a helper type that the static constructor resolves once by name. Each getter looks
 * that method up on every call, invokes it with the context (and, for trace fields, a form id) and
 * casts the result. Any failure, such as the type or method not being found, a wrong return type
 * or an exception inside the helper, is caught, logged and answered with a fixed fallback. The
 * fallback is false for most switches, true for the error switches and the two business-log
 * enabled switches, 3 for keep days, and an empty list when a list read throws.
 */
using Kingdee.BOS.Log;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Log
{
	/// <summary>
	/// 获取系统参数里日志配置项
	/// </summary>
	public class LogConfig
	{
		/// <summary>
		/// 接口日志配置服务类型
		/// </summary>
		private static Type serviceHelperType;

		/// <summary>
		/// Resolves the helper type once per AppDomain by its assembly-qualified name; every getter
		/// below depends on the field set here.
		/// </summary>
		static LogConfig()
		{
			try
			{
				// Type.GetType with a plain string returns null rather than throwing when the type
				// or assembly cannot be found, so the field may stay null; each getter then fails
				// at GetMethod, lands in its catch and returns its fallback.
				serviceHelperType = Type.GetType("Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper,Kingdee.BOS.ServiceHelper");
			}
			catch (Exception ex)
			{
				// Catching here stops the type initializer from failing, which would otherwise
				// make every later LogConfig call throw TypeInitializationException.
				Logger.Error("LogConfig", "LogConfig.LogConfig()异常", ex);
			}
		}

		/// <summary>
		/// 是否开启系统里清理插件日志的参数
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>返回是否开启系统里清理插件日志的参数</returns>
		public static bool GetPlugInLogAutoClearEnabled(Context ctx)
		{
			try
			{
				// The lookup matches public methods by name only, and Invoke is given a null
				// target, so the helper method must be static; an overloaded name raises
				// AmbiguousMatchException, which the catch below also handles.
				var method = serviceHelperType.GetMethod("GetPlugInLogAutoClearEnabled");
				// Unboxing needs the helper to return exactly a bool; a null or any other type
				// throws here and the method answers false.
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				// Exceptions thrown inside the helper arrive wrapped in TargetInvocationException,
				// and that wrapper is what gets logged.
				Logger.Error("LogConfig", "LogConfig.GetPlugInLogAutoClearEnabled()异常", ex);
				return false;
			}
		}

		/// <summary>
		/// 获取系统里是否开启了清理定时服务器日志的参数
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>返回系统里是否开启了清理定时服务器日志的参数</returns>
		public static bool GetScheduleLogAutoClearEnabled(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetScheduleLogAutoClearEnabled");
				// Same by-name lookup and unboxing as the plugin auto-clear getter; any failure
				// answers false.
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetScheduleLogAutoClearEnabled()异常", ex);
				return false;
			}
		}

		/// <summary>
		/// 获取系统里是否开启了清理Openapi日志的参数
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>返回系统里是否开启了清理Openapi日志的参数</returns>
		public static bool GetWebApiLogAutoClearEnabled(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetWebApiLogAutoClearEnabled");
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetWebApiLogAutoClearEnabled()异常", ex);
				return false;
			}
		}


		/// <summary>
		/// 获取系统里参数里Web Api服务器日志记录天数
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>返回系统里参数里Web Api服务器日志记录天数</returns>
		public static int GetWebApiLogKeepDays(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetWebApiLogKeepDays");
				// The result must be a boxed int: a helper returning 7 yields 7, while a returned
				// long or null makes the unboxing throw and the method answers 3.
				return (int)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetWebApiLogKeepDays()异常", ex);
				// Three days is the fallback shared by all three keep-days getters.
				return 3;
			}
		}

		/// <summary>
		/// 获取系统里参数里定时服务器日志记录天数
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>返回系统里参数里定时服务器日志记录天数</returns>
		public static int GetScheduleLogKeepDays(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetScheduleLogKeepDays");
				// Falls back to the same 3 days as the Web API keep-days getter.
				return (int)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetScheduleLogKeepDays()异常", ex);
				return 3;
			}
		}

		/// <summary>
		/// 获取系统里参数里插件日志记录天数
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>返回系统里参数里插件日志记录天数</returns>
		public static int GetPlugInLogKeepDays(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetPlugInLogKeepDays");
				return (int)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetPlugInLogKeepDays()异常", ex);
				return 3;
			}
		}

		/// <summary>
		/// 获取记录WebApi服务器错误日志的参数信息
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>返回记录WebApi服务器错误日志的参数信息</returns>
		public static bool GetKeepWebApiErrorLog(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetKeepWebApiErrorLog");
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetKeepWebApiErrorLog()异常", ex);
				// Error logging stays on when the parameter cannot be read, so a failed read does
				// not silence error records; the business and debug counterparts fall back to
				// false.
				return true;
			}
		}

		/// <summary>
		/// 获取记录WebApi服务器信息日志的参数信息
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>返回记录WebApi服务器信息日志的参数信息</returns>
		public static bool GetKeepWebApiBusinessLog(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetKeepWebApiBusinessLog");
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetKeepWebApiBusinessLog()异常", ex);
				return false;
			}
		}

		/// <summary>
		/// 获取记录WebApi服务器调式日志的参数信息
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>返回记录WebApi服务器调式日志的参数信息</returns>
		public static bool GetKeepWebApiDebugLog(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetKeepWebApiDebugLog");
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetKeepWebApiDebugLog()异常", ex);
				return false;
			}
		}

		/// <summary>
		/// 获取定时服务器记录错误日志的参数信息
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>返回定时服务器记录错误日志的参数信息</returns>
		public static bool GetKeepScheduleErrorLog(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetKeepScheduleErrorLog");
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetKeepScheduleErrorLog()异常", ex);
				// Like the Web API error switch, the schedule error switch falls back to true.
				return true;
			}
		}

		/// <summary>
		/// 获取定时服务器记录信息日志的参数信息
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>返回定时服务器记录信息日志的参数信息</returns>
		public static bool GetKeepScheduleBusinessLog(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetKeepScheduleBusinessLog");
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetKeepScheduleBusinessLog()异常", ex);
				return false;
			}
		}

		/// <summary>
		/// 获取定时服务器记录调式日志的参数信息
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>返回定时服务器记录调式日志的参数信息</returns>
		public static bool GetKeepScheduleDebugLog(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetKeepScheduleDebugLog");
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetKeepScheduleDebugLog()异常", ex);
				return false;
			}
		}

		/// <summary>
		/// 获取定时服务器记录监控日志的参数信息
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>返回定时服务器记录监控日志的参数信息</returns>
		public static bool GetKeepScheduleMonitorLog(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetKeepScheduleMonitorLog");
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetKeepScheduleMonitorLog()异常", ex);
				return false;
			}
		}

		/// <summary>
		/// 是否开启插件日志
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>返回是否开启插件日志</returns>
		public static bool GetPlugInLogEnabled(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetPlugInLogEnabled");
				// WritePlugInLog checks this switch; when it reads false, including through the
				// fallback, plugin logs are dropped before queuing.
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetPlugInLogEnabled()异常", ex);
				return false;
			}
		}

		/// <summary>
		/// 是否开启Web Api服务器日志
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>返回是否开启Web Api服务器日志</returns>
		public static bool GetWebApiLogEnabled(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetWebApiLogEnabled");
				// WriteWebApiLog consults this only for non-error logs, since error logs are
				// queued before any switch is read.
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetWebApiLogEnabled()异常", ex);
				return false;
			}
		}

		/// <summary>
		/// 是否开启定时服务器日志
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>返回是否开启定时服务器日志</returns>
		public static bool GetScheduleLogEnabled(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetScheduleLogEnabled");
				// WriteScheduleLog consults this only after error logs have already been queued.
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetScheduleLogEnabled()异常", ex);
				return false;
			}
		}

		/// <summary>
		/// 开启记录Web Api服务器错误日志
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>开启记录Web Api服务器错误日志</returns>
		public static bool GetWebApiErrorLogEnabled(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetWebApiErrorLogEnabled");
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetWebApiErrorLogEnabled()异常", ex);
				return true;
			}
		}

		/// <summary>
		/// 开启记录Web Api服务器信息日志
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>开启记录Web Api服务器信息日志</returns>
		public static bool GetWebApiBusinessLogEnabled(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetWebApiBusinessLogEnabled");
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetWebApiBusinessLogEnabled()异常", ex);
				// Unlike GetKeepWebApiBusinessLog, this business switch falls back to true, so
				// WriteWebApiLog keeps business logs when the parameter cannot be read.
				return true;
			}
		}

		/// <summary>
		/// 开启记录Web Api服务器调试日志
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>开启记录Web Api服务器调试日志</returns>
		public static bool GetWebApiDebugLogEnabled(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetWebApiDebugLogEnabled");
				// Debug logging falls back to false, so WriteWebApiLog drops debug logs on a read
				// failure.
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetWebApiDebugLogEnabled()异常", ex);
				return false;
			}
		}

		/// <summary>
		/// 开启记录定时服务器错误日志
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>开启记录定时服务器错误日志</returns>
		public static bool GetScheduleErrorLogEnabled(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetScheduleErrorLogEnabled");
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetScheduleErrorLogEnabled()异常", ex);
				return true;
			}
		}

		/// <summary>
		/// 开启记录定时服务器信息日志
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>开启记录定时服务器信息日志</returns>
		public static bool GetScheduleBusinessLogEnabled(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetScheduleBusinessLogEnabled");
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetScheduleBusinessLogEnabled()异常", ex);
				// Falls back to true, so schedule business logs are still queued when the
				// parameter cannot be read.
				return true;
			}
		}

		/// <summary>
		/// 开启记录定时服务器调试日志
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>开启记录定时服务器调试日志</returns>
		public static bool GetScheduleDebugLogEnabled(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetScheduleDebugLogEnabled");
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetScheduleDebugLogEnabled()异常", ex);
				// Falls back to false, so WriteScheduleLog drops schedule debug logs on a read
				// failure.
				return false;
			}
		}

		/// <summary>
		/// 开启记录定时服务器监控日志
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>开启记录定时服务器监控日志</returns>
		public static bool GetScheduleMonitorLogEnabled(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetScheduleMonitorLogEnabled");
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetScheduleMonitorLogEnabled()异常", ex);
				return false;
			}
		}

		/// <summary>
		/// 是否追踪所有功能
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>是否追踪所有功能</returns>
		public static bool GetWebApiLogAllObjectType(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetWebApiLogAllObjectType");
				// A true result makes WriteWebApiLog skip the per-form trace list; false,
				// including the fallback, leaves that list to decide.
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetWebApiLogAllObjectType()异常", ex);
				return false;
			}
		}

		/// <summary>
		/// 是否追踪所有定时服务
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>是否追踪所有定时服务</returns>
		public static bool GetScheduleLogAllTask(Context ctx)
		{
			try
			{
				var method = serviceHelperType.GetMethod("GetScheduleLogAllTask");
				// When this reads false, WriteScheduleLog keeps only logs whose TaskId appears in
				// GetScheduleLogTraceTasks.
				return (bool)method.Invoke(null, new object[] { ctx });
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetScheduleLogAllTask()异常", ex);
				return false;
			}
		}

		/// <summary>
		/// 获取追踪的功能表单Id的列表
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>追踪的功能表单Id的列表</returns>
		public static List<string> GetWebApiLogTraceObjectTypes(Context ctx)
		{
			List<string> result = null;
			try
			{
				var method = serviceHelperType.GetMethod("GetWebApiLogTraceObjectTypes");
				// The as cast yields null instead of throwing when the helper returns something
				// other than List<string>, and that null is returned unchanged; the empty list is
				// substituted only when an exception is caught.
				result = method.Invoke(null, new object[] { ctx }) as List<string>;
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetWebApiLogTraceObjectTypes()异常", ex);
				result = new List<string>();
			}
			return result;
		}

		/// <summary>
		/// 获取追踪的服务项Id的列表
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns>追踪的服务项Id的列表</returns>
		public static List<string> GetScheduleLogTraceTasks(Context ctx)
		{
			List<string> result = null;
			try
			{
				var method = serviceHelperType.GetMethod("GetScheduleLogTraceTasks");
				// Same shape as the form-id list: a non-list result returns null, while an
				// exception returns an empty list.
				result = method.Invoke(null, new object[] { ctx }) as List<string>;
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetScheduleLogTraceTasks()异常", ex);
				result = new List<string>();
			}
			return result;
		}

		/// <summary>
		/// 获取系统里跟踪的字段列表
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="objectTypeId">当前操作的功能的的表单Id</param>
		/// <returns>返回系统里跟踪的字段列表</returns>
		public static List<string> GetPlugInLogTraceFields(Context ctx, string objectTypeId)
		{
			List<string> result = null;
			try
			{
				var method = serviceHelperType.GetMethod("GetPlugInLogTraceFields");
				// The form id is passed as a second argument, so the helper method must accept two
				// parameters; a mismatch throws TargetParameterCountException, which is caught.
				result = method.Invoke(null, new object[] { ctx, objectTypeId }) as List<string>;
			}
			catch (Exception ex)
			{
				Logger.Error("LogConfig", "LogConfig.GetPlugInLogTraceFields()异常", ex);
			}
			// The coalesce covers both a caught exception and a non-list result, so this getter
			// returns a non-null list on every path.
			return result ?? (result = new List<string>());
		}
	}
}
