using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.ServiceHelper
{
	public class ScheduleMsgServiceHelper
	{
		/// <summary>
		/// Get the schedule message configuration of a user
		/// </summary>
		/// <param name="ctx">context</param>
		/// <param name="userId">user ID</param>
		/// <returns></returns>
		public static List<Kingdee.BOS.Core.ScheduleMsgConfig> GetConfigInfoByUserId(Context ctx, long userId = 0)
		{
			// The userId defaults to 0 when omitted, and that value is forwarded to the service
			// like any other.
			IScheduleMsgService serv = ServiceFactory.GetService<IScheduleMsgService>(ctx);
			try
			{
				return serv.GetConfigInfoByUserId(ctx, userId);
			}
			finally
			{
				ServiceFactory.CloseService(serv);
			}
		}
	}
}
