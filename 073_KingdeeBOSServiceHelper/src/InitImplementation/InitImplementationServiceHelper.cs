/*
 * Wraps IInitGuideService for initialisation guides. It lists guides, reads and sets guide and
 * step statuses, refreshes and checks basic-data status, looks up a permission item id, records
 * big-data collection entries, and gets a guide id. Each method gets a service from ServiceFactory
 * with the context, forwards its arguments to the service method of the same name, and closes the
 * service in finally before returning or letting an exception pass. Most guide methods take
 * guideFormId and an orgID that defaults to 1, so callers that omit the organisation pass 1.
 */
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.InitImplementation;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.InitImplementation;

namespace Kingdee.BOS.ServiceHelper.InitImplementation
{
	public class InitImplementationServiceHelper
	{
		/// <summary>
		/// Only ctx is forwarded, so no guide or organisation filter is applied here; the list
		/// contents come entirely from the service.
		/// </summary>
		public static List<InitGuideStatus> GetGuides(Context ctx)
		{
			IInitGuideService initGuideService = ServiceFactory.GetService<IInitGuideService>(ctx);
			List<InitGuideStatus> guides;
			try
			{
				guides = initGuideService.GetGuides(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(initGuideService);
			}
			return guides;
		}

		public static string GetGuideStatus(Context ctx, string guideFormId, int orgID = 1)
		{
			IInitGuideService initGuideService = ServiceFactory.GetService<IInitGuideService>(ctx);
			string guideStatus;
			try
			{
				guideStatus = initGuideService.GetGuideStatus(ctx, guideFormId, orgID);
			}
			finally
			{
				ServiceFactory.CloseService(initGuideService);
			}
			return guideStatus;
		}

		/// <summary>
		/// Forwards a stepId and status for one step of a guide, while SetGuideStatus below takes
		/// no stepId and sets the status for the guide itself.
		/// </summary>
		public static void SetGuideStepStatus(Context ctx, string guideFormId, string stepId, string status, int orgID = 1)
		{
			IInitGuideService initGuideService = ServiceFactory.GetService<IInitGuideService>(ctx);
			try
			{
				initGuideService.SetGuideStepStatus(ctx, guideFormId, stepId, status, orgID);
			}
			finally
			{
				ServiceFactory.CloseService(initGuideService);
			}
		}

		public static List<InitGuideStepStatus> GetGuideSteps(Context ctx, string guideFormId, int orgID = 1)
		{
			IInitGuideService initGuideService = ServiceFactory.GetService<IInitGuideService>(ctx);
			List<InitGuideStepStatus> result;
			try
			{
				result = initGuideService.GetGuideSteps(ctx, guideFormId, orgID);
			}
			finally
			{
				ServiceFactory.CloseService(initGuideService);
			}
			return result;
		}

		public static void SetGuideStatus(Context ctx, string guideFormId, string status, int orgID = 1)
		{
			IInitGuideService initGuideService = ServiceFactory.GetService<IInitGuideService>(ctx);
			try
			{
				initGuideService.SetGuideStatus(ctx, guideFormId, status, orgID);
			}
			finally
			{
				ServiceFactory.CloseService(initGuideService);
			}
		}

		public static void UpdateBasicDataDataSituation(Context ctx, string guideFormId, int orgID = 1)
		{
			IInitGuideService initGuideService = ServiceFactory.GetService<IInitGuideService>(ctx);
			try
			{
				initGuideService.UpdateBasicDataDataSituation(ctx, guideFormId, orgID);
			}
			finally
			{
				ServiceFactory.CloseService(initGuideService);
			}
		}

		/// <summary>
		/// Takes an int pkId instead of guideFormId and orgID, so no organisation default applies
		/// to this call.
		/// </summary>
		public static void UpdateBasicDataStatus(Context ctx, int pkId, string status)
		{
			IInitGuideService initGuideService = ServiceFactory.GetService<IInitGuideService>(ctx);
			try
			{
				initGuideService.UpdateBasicDataStatus(ctx, pkId, status);
			}
			finally
			{
				ServiceFactory.CloseService(initGuideService);
			}
		}

		public static bool IsFinishBasicDataStatus(Context ctx, string guideFormId, int orgID = 1)
		{
			IInitGuideService initGuideService = ServiceFactory.GetService<IInitGuideService>(ctx);
			bool result;
			try
			{
				result = initGuideService.IsFinishBasicDataStatus(ctx, guideFormId, orgID);
			}
			finally
			{
				ServiceFactory.CloseService(initGuideService);
			}
			return result;
		}

		/// <summary>
		/// Looks up by basicDataFormid alone; no orgID is passed to the service.
		/// </summary>
		public static string GetPermissionItemId(Context ctx, string basicDataFormid)
		{
			IInitGuideService initGuideService = ServiceFactory.GetService<IInitGuideService>(ctx);
			string permissionItemId;
			try
			{
				permissionItemId = initGuideService.GetPermissionItemId(ctx, basicDataFormid);
			}
			finally
			{
				ServiceFactory.CloseService(initGuideService);
			}
			return permissionItemId;
		}

		/// <summary>
		/// Both orgID and orgName are optional; omitting orgID passes 1 to the service.
		/// </summary>
		public static void InsertBigDataCollection(Context ctx, string initName, int orgID = 1, string orgName = "")
		{
			IInitGuideService initGuideService = ServiceFactory.GetService<IInitGuideService>(ctx);
			try
			{
				initGuideService.InsertBigDataCollection(ctx, initName, orgID, orgName);
			}
			finally
			{
				ServiceFactory.CloseService(initGuideService);
			}
		}

		/// <summary>
		/// The int is returned exactly as the service gives it; this helper does not check it.
		/// </summary>
		public static int GetGuideId(Context ctx, string guideFormId, int orgID = 1)
		{
			IInitGuideService initGuideService = ServiceFactory.GetService<IInitGuideService>(ctx);
			int guideId;
			try
			{
				guideId = initGuideService.GetGuideId(ctx, guideFormId, orgID);
			}
			finally
			{
				ServiceFactory.CloseService(initGuideService);
			}
			return guideId;
		}
	}
}
