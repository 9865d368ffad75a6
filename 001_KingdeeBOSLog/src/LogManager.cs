/*
 * Filters plugin, Web API and schedule log objects against LogConfig switches and enqueues the
 * ones kept on one of three static SimpleMq queues; operation logs bypass the queues and go
 * straight to a LogMQSendClient. Each queue is started lazily on first use with a handler built by
 * reflection. The handler loads a named service type, creates one instance and invokes its
 * "Excute" method with the context and log for each message. Error logs skip every switch,
 * schedule progress logs are never queued, and all writers log and swallow failures except
 * WriteOperationLog, which rethrows.
 */
using Kingdee.BOS.CloudQueue.Client;
using Kingdee.BOS.LogPlatform;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mq;
using Kingdee.BOS.Util;
using System;
using System.Linq;
using System.Reflection;

namespace Kingdee.BOS.Log
{
	/// <summary>
	/// 日志管理器
	/// </summary>
	public class LogManager
	{
		/// <summary>
		/// 插件日志服务类型
		/// </summary>
		private const string PLUGINLOGSERVICE = "Kingdee.BOS.App.LogService.LogPlatform.PlugInLogService,Kingdee.BOS.App.LogService";

		/// <summary>
		/// 接口日志服务类型
		/// </summary>
		private const string c_WebApiLogService = "Kingdee.BOS.App.LogService.LogPlatform.WebApiLogService,Kingdee.BOS.App.LogService";

		/// <summary>
		/// 操作日志服务类型
		/// </summary>
		private const string c_OperationLogService = "Kingdee.BOS.App.LogService.Log,Kingdee.BOS.App.LogService";

		/// <summary>
		/// 定时服务程序日志服务类型
		/// </summary>
		private const string c_ScheduleLogService = "Kingdee.BOS.App.LogService.LogPlatform.ScheduleLogService,Kingdee.BOS.App.LogService";

		/// <summary>
		/// Web Api Log消息队列
		/// </summary>
		private static SimpleMq<WebApiLogObject> webApiMQ = new SimpleMq<WebApiLogObject>();

		/// <summary>
		/// Plugin Log消息队列
		/// </summary>
		private static SimpleMq<PlugInLogObject> plugInMQ = new SimpleMq<PlugInLogObject>();

		/// <summary>
		/// 定时服务程序日志消息队列
		/// </summary>
		private static SimpleMq<ScheduleLogObject> scheduleMQ = new SimpleMq<ScheduleLogObject>();

		/// <summary>
		/// 写插件日志
		/// </summary>
		/// <param name="ctx">上下文对象</param>
		/// <param name="log">日志对象</param>
		public static void WritePlugInLog(Context ctx, PlugInLogObject log)
		{
			try
			{
				// CanWriteLog rejects a missing log database context or a management site before
				// any parameter is read.
				if (!CanWriteLog(ctx))
				{
					return;
				}
				// 判断是否记录插件日志
				if (!LogConfig.GetPlugInLogEnabled(ctx))
				{
					return;
				}

				// 若未指定记录人名称，则使用当前登录用户名
				if (string.IsNullOrEmpty(log.CreatorName))
				{
					// Creator and time are filled only when absent, so values the caller set are
					// kept.
					log.CreatorName = ctx.UserName;
				}
				// 若未指定记录时间，则使用当前时间
				if (!log.CreateTime.HasValue)
				{
					log.CreateTime = DateTime.Now;
				}
				// 加入记录队列
				GetPlugInMQ().Enqueue(ctx, log);
			}
			catch (Exception ex)
			{
				// Only the inner exception is logged; for exceptions raised through a reflected
				// Invoke that is the underlying cause, while for other exceptions it may be null.
				Logger.Error("LogManager", "执行日志写入方法失败:LogManager.WritePlugInLog", ex.InnerException);
			}
		}

		/// <summary>
		/// 写WebApi日志
		/// </summary>
		/// <param name="ctx">上下文对象</param>
		/// <param name="log">日志对象</param>
		public static void WriteWebApiLog(Context ctx, WebApiLogObject log)
		{
			try
			{
				if (!CanWriteLog(ctx))
				{
					return;
				}
				//错误日志特殊处理
				if (WebApiLogType.Error == log.Type)
				{
					//将日志记录到消息队列
					GetWebApiMQ().Enqueue(ctx, log);
					// Error logs bypass the enabled switches and the trace filter; only
					// CanWriteLog can stop them.
					return;
				}
				// 判断是否记录Web Api日志
				if (!LogConfig.GetWebApiLogEnabled(ctx))
				{
					return;
				}
				// 判断是否记录Web Api信息日志
				if (WebApiLogType.Business == log.Type)
				{
					// Business and debug logs each need their own switch in addition to the
					// general Web API switch.
					if (!LogConfig.GetWebApiBusinessLogEnabled(ctx))
					{
						return;
					}
				}
				// 判断是否记录Web Api调试日志
				if (WebApiLogType.Debug == log.Type)
				{
					if (!LogConfig.GetWebApiDebugLogEnabled(ctx))
					{
						return;
					}
				}
				// 错误日志单独处理
				if (WebApiLogType.Error != log.Type)
				{
					// 判断功能是否追踪所有功能
					if (!log.ObjectTypeId.IsNullOrEmptyOrWhiteSpace() && !LogConfig.GetWebApiLogAllObjectType(ctx))
					{
						// Reached only for a non-blank ObjectTypeId when not all forms are traced;
						// for example, a business log for form A with trace list [B] returns here,
						// while a log with a blank ObjectTypeId skips this filter and is queued.
						var traceObjectTypeIds = LogConfig.GetWebApiLogTraceObjectTypes(ctx);
						// Matching uses exact, case-sensitive string equality.
						if (!traceObjectTypeIds.Any(s => s == log.ObjectTypeId))
						{
							return;
						}
					}
				}
				// 加入Web Api消息队列
				GetWebApiMQ().Enqueue(ctx, log);
			}
			catch (Exception ex)
			{
				Logger.Error("LogManager", "执行日志写入方法失败:LogManager.WriteWebApiLog", ex.InnerException);
			}
		}

		/// <summary>
		/// 写入操作日志
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="log">操作日志数据对象</param>
        public static void WriteOperationLog(Context ctx, object log)
		{
			try
			{
				// 如果是产品管理站点直接返回
				if (KDConfiguration.Current != null && KDConfiguration.Current.IsManagementSite)
				{
					//产品管理站点不写日志直接返回
					return;
				}
				// A fresh client is created for each call and disposed by the using block once the
				// log is sent.
				using (LogMQSendClient logMQClient = GetLogClient())
				{
					logMQClient.WriteOperationLog(ctx, log);
				}
			}
			catch (Exception ex)
			{
				Logger.Error("LogManager", "执行日志写入方法失败:LogManager.WriteOperationLog", ex.InnerException);
				// Unlike the other writers, operation-log failures reach the caller after being
				// logged.
				throw ex;
			}
		}

		/// <summary>
		/// 写定时服务日志
		/// </summary>
		/// <param name="ctx">上下文对象</param>
		/// <param name="log">定时服务日志对象</param>
		public static void WriteScheduleLog(Context ctx, ScheduleLogObject log)
		{
			try
			{
				if (!CanWriteLog(ctx))
				{
					return;
				}
				// 错误日志特殊处理
				if (ScheduleLogType.Error == log.Type)
				{
					// 将日志记录到消息队列
					GetScheduleMQ().Enqueue(ctx, log);
					// Schedule error logs, like Web API ones, are queued before any switch is
					// read.
					return;
				}
				// 判断是否开启日志
				if (!LogConfig.GetScheduleLogEnabled(ctx))
				{
					return;
				}
				// 判断是否开启信息日志
				if (ScheduleLogType.Business == log.Type)
				{
					if (!LogConfig.GetScheduleBusinessLogEnabled(ctx))
					{
						return;
					}
				}
				// 判断是否开启调试日志
				if (ScheduleLogType.Debug == log.Type)
				{
					if (!LogConfig.GetScheduleDebugLogEnabled(ctx))
					{
						return;
					}
				}
				// 进度日志特殊处理
				if (ScheduleLogType.Progress == log.Type)
				{
					// 进度日志不做记录
					return;
				}
				// 错误日志单独处理
				if (ScheduleLogType.Error != log.Type)
				{
					// 判断功能是否追踪所有功能
					if (!LogConfig.GetScheduleLogAllTask(ctx))
					{
						// Progress logs have already returned above. There is no blank-id
						// exemption here: with all-tasks off, a log whose TaskId is empty is kept
						// only if the trace list holds an equal entry.
						var traceObjectTypeIds = LogConfig.GetScheduleLogTraceTasks(ctx);
						if (!traceObjectTypeIds.Any(s => s == log.TaskId))
						{
							return;
						}
					}
				}
				// 加入定时服务消息队列
				GetScheduleMQ().Enqueue(ctx, log);
			}
			catch (Exception ex)
			{
				Logger.Error("LogManager", "执行日志写入方法失败:LogManager.WriteScheduleLog", ex.InnerException);
			}
		}

		/// <summary>
		/// 判断是否能写日志
		/// </summary>
		/// <param name="ctx">上下文对象</param>
		/// <returns>返回是否能写日志</returns>
		private static bool CanWriteLog(Context ctx)
		{
			// 启动初期可能会出现LogDBContext为NULL的情况
			if (ctx.LogDBContext == null)
			{
				// Returning false makes the writers drop the log silently; a null ctx would
				// instead throw at the property access and be caught by the writer.
				return false;
			}

			// 如果是产品管理站点直接返回
			if (KDConfiguration.Current != null && KDConfiguration.Current.IsManagementSite)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 获取操作日志发送客户端
		/// </summary>
		/// <returns>返回操作日志发送客户端</returns>
		private static LogMQSendClient GetLogClient()
		{
			// Each call yields a new client that the caller owns and must dispose.
			var logMQClient = new LogMQSendClient();
			return logMQClient;
		}

		/// <summary>
		/// 获取Web Api日志消息队列
		/// </summary>
		/// <returns>返回Web Api日志消息队列</returns>
		private static SimpleMq<WebApiLogObject> GetWebApiMQ()
		{
			// The first use starts the queue with a handler bound to the Web API log service;
			// later calls reuse the running queue.
			if (!webApiMQ.IsRunning)
			{
				var handler = GetMqMessageHandler<WebApiLogObject>(c_WebApiLogService);
				webApiMQ.Start(handler);
			}
			return webApiMQ;
		}

		/// <summary>
		/// 获取插件日志消息队列
		/// </summary>
		/// <returns>返回插件日志消息队列</returns>
		private static SimpleMq<PlugInLogObject> GetPlugInMQ()
		{
			if (!plugInMQ.IsRunning)
			{
				// Same lazy start as the Web API queue, bound to the plugin log service.
				var handler = GetMqMessageHandler<PlugInLogObject>(PLUGINLOGSERVICE);
				plugInMQ.Start(handler);
			}
			return plugInMQ;
		}

		/// <summary>
		/// 获取定时服务日志消息队列
		/// </summary>
		/// <returns>返回定时服务日志消息队列</returns>
		private static SimpleMq<ScheduleLogObject> GetScheduleMQ()
		{
			if (!scheduleMQ.IsRunning)
			{
				// Same lazy start, bound to the schedule log service.
				var handler = GetMqMessageHandler<ScheduleLogObject>(c_ScheduleLogService);
				scheduleMQ.Start(handler);
			}
			return scheduleMQ;
		}

		/// <summary>
		/// 消息队列的消息处理
		/// </summary>
		/// <typeparam name="TData">消息数据类型</typeparam>
		/// <param name="serviceType">消息处理类型</param>
		/// <returns>返回消息队列的处理方法</returns>
		private static Action<Context, TData> GetMqMessageHandler<TData>(string serviceType)
		{
			// 日志服务类型
			var svrType = Type.GetType(serviceType);
			// An unknown name becomes an ArgumentException; it is thrown before Enqueue, so the
			// writer's catch logs it and the message is not queued.
			if (svrType == null)
			{
				throw new ArgumentException(string.Format("Cannot get the type \"{0}\"", serviceType));
			}
			// 日志服务类型实例
			var srv = Activator.CreateInstance(svrType);
			if (srv == null)
			{
				throw new ArgumentException(string.Format("Cannot create instance of type \"{0}\"", svrType.Name));
			}
			// 反射调用日志服务类型的执行方法
			MethodInfo execMethed = svrType.GetMethod("Excute");
			// The lookup name must be spelled exactly "Excute"; any public method with that name
			// is taken.
			if (execMethed == null)
			{
				throw new ArgumentException(string.Format("Cannot get the method \"Excute\" of type \"{0}\"", svrType.Name));
			}
			// The delegate closes over the single service instance, so every message on a queue is
			// handled by the same object.
			return delegate (Context ctx, TData data)
			{
				execMethed.Invoke(srv, new object[] { ctx, data });
			};
		}
	}
}
