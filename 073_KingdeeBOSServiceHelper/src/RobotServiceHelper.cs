using Kingdee.BOS.BusinessEntity.Robot;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.ServiceHelper
{
	/// <summary>
	/// Robot service helper
	/// </summary>
	public class RobotServiceHelper
	{
		/// <summary>
		/// Get the next robot task
		/// </summary>
		/// <returns></returns>
		public static RobotTask GetRobotNextTask(Context ctx)
		{
			// Each call opens its own service instance, and the finally block closes it whether
			// the call returns or throws, so no instance outlives the request.
			IRobotService serv = ServiceFactory.GetService<IRobotService>(ctx);
			try
			{
				// The caller's context is passed through unchanged; this helper adds no filtering
				// or status check of its own.
				return serv.GetRobotNextTask(ctx);
			}
			finally
			{
				// Closing in finally matters most on the failure path: an exception from the
				// service still propagates to the caller after the close.
				ServiceFactory.CloseService(serv);
			}
		}

		/// <summary>
		/// Update the status of a robot task
		/// </summary>
		/// <param name="status">task status</param>
		/// <returns>whether the update succeeded</returns>
		public static bool UptateRobotTaskStatus(Context ctx, long taskId, BOSEnums.Enu_RobotTaskStatus status)
		{
			// A new service instance is taken for every status update, so repeated updates never
			// share an open connection.
			IRobotService serv = ServiceFactory.GetService<IRobotService>(ctx);
			try
			{
				// The boolean result comes straight from the service and is returned as is; a
				// false value is not turned into an exception here.
				return serv.UptateRobotTaskStatus(ctx, taskId, status);
			}
			finally
			{
				ServiceFactory.CloseService(serv);
			}
		}

        /// <summary>
        /// Get the waiting task of the current user
        /// </summary>
		public static RobotTask GetCurrentUserWatingTask(Context ctx)
		{
			// The current user is identified only through the context, so the context passed in
			// decides whose waiting task comes back.
			IRobotService serv = ServiceFactory.GetService<IRobotService>(ctx);
			try
			{
				return serv.GetCurrentUserWatingTask(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(serv);
			}
		}
	}
}
