/*
 * Forwards online-preview queries to an IOnLineViewService: each method gets the service from
 * ServiceFactory for the given context, makes one call with the caller's arguments, and closes the
 * service in finally before the result or exception leaves.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Objects.OnLineView;

namespace Kingdee.BOS.ServiceHelper
{
	public class OnLineViewServiceHelper
	{
		/// <summary>
		/// 获取转换后的文件路径
		/// </summary>
		/// <param name="ctx">执行上下文</param>
		/// <param name="fileid">文件ID</param>
		/// <returns>转换后的文件路径</returns>
		public static OnLineView GetSwfInfo(Context ctx, string fileid)
		{
			var service = ServiceFactory.GetService<IOnLineViewService>(ctx);
			try
			{
				return service.GetSwfInfo(ctx, fileid);
			}
			finally
			{
				// Runs whether GetSwfInfo returns or throws, so the service is closed on both
				// paths.
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 获取该单据是否可以在线预览
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <returns></returns>
		public static bool FormAllowOnlinePreview(Context ctx, string formId)
		{
			var service = ServiceFactory.GetService<IOnLineViewService>(ctx);
			try
			{
				return service.FormAllowOnlinePreview(ctx, formId);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
	}
}
