/*
 * Exposes schedule lookup, insert, update, delete, status and progress operations by forwarding
 * each one to the service from ServiceFactory.GetScheduleBusinessService. Every method gets its
 * own service instance, makes one call with the caller's context and arguments, and closes the
 * instance in finally even when the call throws. The helper keeps no state, so a read followed by
 * an update, such as GetSchedule and then UpdateSchedule, uses two separate service instances, and
 * nothing here ties them together.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// default schedule service, final callable interface
    /// </summary>
	public class ScheduleBusinessServiceHelper
	{
        /// <summary>
        /// Get schedule information by schedule Id
        /// </summary>
        /// <param name="scheduleId"></param>
        /// <returns></returns>
		public static Schedule GetSchedule(Context ctx, string scheduleId)
		{
			// The service is acquired outside the try, so if getting it throws, the finally block
			// is not reached and there is nothing to close.
			IScheduleBusinessService serv = ServiceFactory.GetScheduleBusinessService(ctx);
			try
			{
				// A return inside the try still runs the finally block before control leaves,
				// after the return value has been computed.
				return serv.GetSchedule(ctx, scheduleId);
			}
			finally
			{
				ServiceFactory.CloseService(serv);
			}
		}

        /// <summary>
        /// Get schedule information by schedule type Id
        /// </summary>
        /// <param name="scheduleTypeId"></param>
        /// <returns></returns>
		public static Schedule GetScheduleByTypeId(Context ctx, string scheduleTypeId)
		{
			IScheduleBusinessService serv = ServiceFactory.GetScheduleBusinessService(ctx);
			try
			{
				// This takes the same path as GetSchedule but looks the schedule up by a type id
				// instead of a schedule id.
				return serv.GetScheduleByTypeId(ctx, scheduleTypeId);
			}
			finally
			{
				ServiceFactory.CloseService(serv);
			}
		}

        /// <summary>
        /// Update schedule status
        /// </summary>
        /// <param name="scheduleId">schedule id</param>
        /// <param name="status">status value</param>
		public static void UpdateScheduleStatus(Context ctx, string scheduleId, ScheduleStatus status)
		{
			IScheduleBusinessService serv = ServiceFactory.GetScheduleBusinessService(ctx);
			try
			{
				// The status value is forwarded as given, with no check made here.
				serv.UpdateScheduleStatus(ctx, scheduleId, status);
			}
			finally
			{
				ServiceFactory.CloseService(serv);
			}
		}
        /// <summary>
        /// update schedule
        /// </summary>
        /// <param name="schedule"></param>
        public static void UpdateSchedule(Context ctx, Schedule schedule)
        {
            IScheduleBusinessService serv = ServiceFactory.GetScheduleBusinessService(ctx);
            try
            {
                // The whole Schedule object is passed through without change by this helper.
                serv.UpdateSchedule(ctx, schedule);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }
        
        /// <summary>
        /// Insert schedule
        /// </summary>
        /// <param name="schedule"></param>
        public static void InsertSchedule(Context ctx, Schedule schedule)
        {
            IScheduleBusinessService serv = ServiceFactory.GetScheduleBusinessService(ctx);
            try
            {
                serv.InsertSchedule(ctx, schedule);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }
        
        /// <summary>
        /// Delete schedule
        /// </summary>
        /// <param name="scheduleId"></param>
        public static void DeleteSchedule(Context ctx, string scheduleId)
        {
            IScheduleBusinessService serv = ServiceFactory.GetScheduleBusinessService(ctx);
            try
            {
                serv.DeleteSchedule(ctx, scheduleId);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }
        /// <summary>
        /// Get schedule progress
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="scheduleId"></param>
        /// <returns></returns>
        public static int GetSchedulProgress(Context ctx, string scheduleId)
        {
            IScheduleBusinessService serv = ServiceFactory.GetScheduleBusinessService(ctx);
            try
            {
                // The int progress value comes straight from the service with no conversion.
                return serv.GetSchedulProgress(ctx, scheduleId);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }
        /// <summary>
        /// Update schedule progress
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schedule"></param>
        public static void UpdateProgress(Context ctx, Schedule schedule)
        {
            IScheduleBusinessService serv = ServiceFactory.GetScheduleBusinessService(ctx);
            try
            {
                // This takes the full Schedule rather than an id, unlike GetSchedulProgress.
                serv.UpdateProgress(ctx, schedule);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }
        /// <summary>
        /// Get schedule pre-information
        /// </summary>
        /// <param name="scheduleIds"></param>
        /// <returns></returns>
        public static System.Collections.Generic.Dictionary<string, int> GetSchedulePreInfo(Context ctx, string[] scheduleIds)
        {
            IScheduleBusinessService serv = ServiceFactory.GetScheduleBusinessService(ctx);
            try
            {
                // The whole id array goes to the service in one call, and the string-to-int
                // dictionary it returns is handed back as it is.
                return serv.GetSchedulePreInfo(ctx, scheduleIds);
            }
            finally
            {
                ServiceFactory.CloseService(serv);
            }
        }
    }
}
