using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Messages;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Schedules;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// paas schedule service, not support distribution
    /// </summary>
	public class PaaSScheduleServiceHelper
	{
        /// <summary>
        /// get all schedule information list
        /// </summary>
        /// <returns></returns>
		public static IList<Schedule> GetAllScheduleList(Context ctx, List<string> lstProvider)
		{
			// The provider list limits which schedules are listed and is passed through unchanged.
			IPaaSScheduleService serv = ServiceFactory.GetService<IPaaSScheduleService>(ctx);
			try
			{
				return serv.GetAllScheduleList(ctx, lstProvider);
			}
			finally
			{
				ServiceFactory.CloseService(serv);
			}
		}

        /// <summary>
        /// Run a schedule item
        /// </summary>
        /// <param name="schedule"></param>
		public static void RunSchedule(Context ctx, Schedule schedule)
		{
			IPaaSScheduleService serv = ServiceFactory.GetService<IPaaSScheduleService>(ctx);
			try
			{
				// The schedule runs inside the service call, so this method returns only after the
				// service returns.
				serv.RunSchedule(ctx, schedule);
			}
			finally
			{
				ServiceFactory.CloseService(serv);
			}
		}

        /// <summary>
        /// Execute message
        /// </summary>
        /// <param name="msg"></param>
        public static bool ExcuteMessageService(Context ctx, AsyncMessage msg)
        {
            // Message execution uses the MQ message service, not the PaaS schedule service used by
            // the other methods here.
            IMQMessageService service = ServiceFactory.GetService<IMQMessageService>(ctx);
            try
            {
                return service.ExcuteMessageService(ctx, msg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Restore and execute message
        /// </summary>
        /// <param name="ctx">the context object</param>
        /// <param name="msg">message</param>
        public static bool RestoreExcuteMessageService(Context ctx, AsyncMessage msg)
        {
            IMQMessageService service = ServiceFactory.GetService<IMQMessageService>(ctx);
            try
            {
               // Restoring and then executing is one request; the boolean reports the service's
               // result as is.
               return service.RestoreExcuteMessageService(ctx, msg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// init schedule resource
        /// </summary>
        /// <param name="serviceClasses">schedule service names list</param>
		public static void InitSchedule(Context ctx, List<string> serviceClasses)
		{
			IPaaSScheduleService serv = ServiceFactory.GetService<IPaaSScheduleService>(ctx);
			try
			{
				// The listed service class names are handed to the service for initialisation in a
				// single call.
				serv.InitSchedule(ctx, serviceClasses);
			}
			finally
			{
				ServiceFactory.CloseService(serv);
			}
		}
		
		/// <summary>
		/// Update auto-recover schedules
		/// </summary>
		/// <param name="ctx"></param>
		public static void UpdateAutoRecoverSchedules(Context ctx)
		{
			IPaaSScheduleService serv = ServiceFactory.GetService<IPaaSScheduleService>(ctx);
			try
			{
				serv.UpdateAutoRecoverSchedules(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(serv);
			}
		}
	}
}
