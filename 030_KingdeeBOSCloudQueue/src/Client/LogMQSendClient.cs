/*
 * Sends log entries to AlleTra_Log_Recive_App on this machine's server. Each Write method wraps a
 * log object and the caller's context in an AsyncMessage tagged with a service type name.
 * SendMessage then connects and sends it with the ambient transaction suppressed, using the
 * non-persistent transmit rule that CreateMessage sets.
 */
using Kingdee.BOS.Core.Schedules;
using Kingdee.BOS.LogPlatform;
using MDS.Client;
using MDS.Communication.Messages;

namespace Kingdee.BOS.CloudQueue.Client
{
	public class LogMQSendClient : AbstractMessageSendClient<LogMQSendClient>
	{
		/// <summary>
		/// Service type names are kept in assembly-qualified "Type,Assembly" form and travel in
		/// AsyncMessage.ServiceType.
		/// </summary>
		private const string PLUGINLOGSERVICE = "Kingdee.BOS.App.LogService.LogPlatform.PlugInLogService,Kingdee.BOS.App.LogService";

		private const string c_WebApiLogService = "Kingdee.BOS.App.LogService.LogPlatform.WebApiLogService,Kingdee.BOS.App.LogService";

		private const string c_OperationLogService = "Kingdee.BOS.App.LogService.Log,Kingdee.BOS.App.LogService";

		private const string c_ScheduleLogService = "Kingdee.BOS.App.LogService.LogPlatform.ScheduleLogService,Kingdee.BOS.App.LogService";

		public LogMQSendClient() : base("AlleTra_Log_Send_App", "AlleTra_Log_Recive_App")
		{
		}

		public override void SendMessage(AsyncMessage msg)
		{
            // TransactionScopeOption.Suppress runs the send without the caller's ambient
            // transaction; Complete is reached only when the send did not throw.
            using (CommonTransactionScope commonTransactionScope = new CommonTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
			{
				// Connect is called before every send, so callers need not connect first.
				this.Connect();
                base.SendMessage(msg);
				commonTransactionScope.Complete();
			}
		}

		public override IOutgoingMessage CreateMessage()
		{
			IOutgoingMessage outgoingMessage = base.CreateMessage();
			outgoingMessage.TransmitRule = MessageTransmitRules.NonPersistent;
			return outgoingMessage;
		}

		public void WriteWebApiLog(Context ctx, WebApiLogObject log)
		{
			AsyncMessage asyncMessage = new AsyncMessage();
			asyncMessage.Context = ctx;
			asyncMessage.DataInfo = log;
			asyncMessage.ServiceType = c_WebApiLogService;
			this.SendMessage(asyncMessage);
		}

		public void WritePlugInLog(Context ctx, PlugInLogObject log)
		{
			// Plug-in logs are dropped silently when the context has no LogDBContext; the other
			// Write methods send regardless.
			if (ctx.LogDBContext == null)
			{
				return;
			}
			AsyncMessage asyncMessage = new AsyncMessage();
			asyncMessage.Context = ctx;
			asyncMessage.DataInfo = log;
			asyncMessage.ServiceType = PLUGINLOGSERVICE;
			this.SendMessage(asyncMessage);
		}

		public void WriteOperationLog(Context ctx, object log)
		{
			AsyncMessage asyncMessage = new AsyncMessage();
			asyncMessage.Context = ctx;
			asyncMessage.DataInfo = log;
			asyncMessage.ServiceType = c_OperationLogService;
			this.SendMessage(asyncMessage);
		}

		public void WriteScheduleLog(Context ctx, ScheduleLogObject log)
		{
			AsyncMessage asyncMessage = new AsyncMessage();
			asyncMessage.Context = ctx;
			asyncMessage.DataInfo = log;
			asyncMessage.ServiceType = c_ScheduleLogService;
			this.SendMessage(asyncMessage);
		}
	}
}
