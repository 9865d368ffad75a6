/*
 * Wraps IImprotantNoticeService for important notices. It lists current notices as a DataTable,
 * sets a publish status, and reads new-function items plus announcement summaries and details for
 * a main console type. Each method gets a service from ServiceFactory with the context, forwards
 * to the same-named service method, and closes the service in finally before returning. There is
 * no catch block, so any exception from the service propagates as thrown after the service is
 * closed.
 */
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Cloud;

namespace Kingdee.BOS.ServiceHelper
{
	/// <summary>
	/// Declared static, so its methods are called on the type and it holds no instance state.
	/// </summary>
	public static class ImportantNoticeServiceHelper
	{
		public static DataTable GetCurrentImportantNoticeList(Context ctx)
		{
			IImprotantNoticeService improtantNoticeService = ServiceFactory.GetService<IImprotantNoticeService>(ctx);
			DataTable currentImportantNoticeList;
			try
			{
				currentImportantNoticeList = improtantNoticeService.GetCurrentImportantNoticeList(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(improtantNoticeService);
			}
			return currentImportantNoticeList;
		}

		/// <summary>
		/// value and fid are forwarded as given; the int result comes straight from the service.
		/// </summary>
		public static int SetPublishStatus(Context ctx, int value, string fid)
		{
			IImprotantNoticeService improtantNoticeService = ServiceFactory.GetService<IImprotantNoticeService>(ctx);
			int publishStatus;
			try
			{
				publishStatus = improtantNoticeService.SetPublishStatus(ctx, value, fid);
			}
			finally
			{
				ServiceFactory.CloseService(improtantNoticeService);
			}
			return publishStatus;
		}

		public static List<NewFunItem> GetNewFunData(Context ctx, string MainConsoleType)
		{
			IImprotantNoticeService improtantNoticeService = ServiceFactory.GetService<IImprotantNoticeService>(ctx);
			List<NewFunItem> newFunData;
			try
			{
				newFunData = improtantNoticeService.GetNewFunData(ctx, MainConsoleType);
			}
			finally
			{
				ServiceFactory.CloseService(improtantNoticeService);
			}
			return newFunData;
		}

		public static List<AnnouncementSimpleItem> GetAnnouncementSimpleItems(Context ctx, string MainConsoleType)
		{
			IImprotantNoticeService improtantNoticeService = ServiceFactory.GetService<IImprotantNoticeService>(ctx);
			List<AnnouncementSimpleItem> announcementSimpleItems;
			try
			{
				announcementSimpleItems = improtantNoticeService.GetAnnouncementSimpleItems(ctx, MainConsoleType);
			}
			finally
			{
				ServiceFactory.CloseService(improtantNoticeService);
			}
			return announcementSimpleItems;
		}

		/// <summary>
		/// Fetches one AnnouncementItem by its long id, whereas GetAnnouncementSimpleItems returns
		/// a list of summary items for a console type.
		/// </summary>
		public static AnnouncementItem GetAnnouncementDetail(Context ctx, long AnnouncementId)
		{
			IImprotantNoticeService improtantNoticeService = ServiceFactory.GetService<IImprotantNoticeService>(ctx);
			AnnouncementItem announcementDetail;
			try
			{
				announcementDetail = improtantNoticeService.GetAnnouncementDetail(ctx, AnnouncementId);
			}
			finally
			{
				ServiceFactory.CloseService(improtantNoticeService);
			}
			return announcementDetail;
		}
	}
}
