/*
 * Forwards cache-related messages to an ICachedDistributedMessageService. Neither method uses a
 * context to find the service: it is requested with string.Empty, and each instance is closed in
 * finally once the call returns or throws.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.DistributedMessage;

namespace Kingdee.BOS.ServiceHelper.DistributedMessage
{
	public class CachedDistributedMessageServiceHelper
	{
		public static void PublishHandleMessage(Kingdee.BOS.Context ctx, string name, string strParas)
		{
			ICachedDistributedMessageService service = ServiceFactory.GetCachedDistributedMessageService(string.Empty);
			try
			{
				// ctx is passed to the publish call itself even though it plays no part in
				// locating the service.
				service.PublishHandleMessage(ctx, name, strParas);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		public static void UpdateCacheObject(Kingdee.BOS.Cache.UpdateCacheObject cacheItem)
		{
			ICachedDistributedMessageService service = ServiceFactory.GetCachedDistributedMessageService(string.Empty);
			try
			{
				service.UpdateCacheObject(cacheItem);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
	}
}
