/*
 * Fetches a DynamicObjectCollection from the IAcronygaldeRo service for the given context,
 * rethrowing any failure and closing the service in a finally block after the call.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using System;
namespace Kingdee.BOS.ServiceHelper
{
	public class AcronygaldeRoHelper
	{
		public static DynamicObjectCollection GetUncommonCharacter(Context ctx)
		{
			IAcronygaldeRo service = ServiceFactory.GetService<IAcronygaldeRo>(ctx);
			DynamicObjectCollection uncommonCharacter;
			try
			{
				uncommonCharacter = service.GetUncommonCharacter(ctx);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
			return uncommonCharacter;
		}
	}
}
