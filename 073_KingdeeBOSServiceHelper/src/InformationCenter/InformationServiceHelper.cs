/*
 * Wraps IInformationService for the information center. It loads the push platform, synchronises
 * information, queries message-window and card information (optionally narrowed by category or
 * selected path), and closes an advertisement with shield settings. Each method gets a service
 * from ServiceFactory with the context, forwards its arguments to the service method of the same
 * name, and closes the service in finally whether the call returns or throws. No catch is used, so
 * exceptions reach the caller as thrown.
 */
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.InformationCenter;
using Kingdee.BOS.BusinessEntity.InformationCenter.PushPlatform.Dto;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper.InformationCenter
{
	public class InformationServiceHelper
	{
		public static Platform LoadPlatform(Context ctx)
		{
			IInformationService informationService = ServiceFactory.GetService<IInformationService>(ctx);
			Platform result;
			try
			{
				result = informationService.LoadPlatform(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(informationService);
			}
			return result;
		}

		/// <summary>
		/// Returns nothing; the only visible effect here is the service call, and any failure
		/// surfaces as an exception.
		/// </summary>
		public static void SynchroInfomations(Context ctx)
		{
			IInformationService informationService = ServiceFactory.GetService<IInformationService>(ctx);
			try
			{
				informationService.SynchroInfomations(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(informationService);
			}
		}

		/// <summary>
		/// The parameterless overload forwards only ctx; the overload below also passes an
		/// InformationCategory.
		/// </summary>
		public static MessageWindowInformation QueryMessageWindowInformation(Context ctx)
		{
			IInformationService informationService = ServiceFactory.GetService<IInformationService>(ctx);
			MessageWindowInformation result;
			try
			{
				result = informationService.QueryMessageWindowInformation(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(informationService);
			}
			return result;
		}

		public static MessageWindowInformation QueryMessageWindowInformation(Context ctx, InformationCategory category)
		{
			IInformationService informationService = ServiceFactory.GetService<IInformationService>(ctx);
			MessageWindowInformation result;
			try
			{
				result = informationService.QueryMessageWindowInformation(ctx, category);
			}
			finally
			{
				ServiceFactory.CloseService(informationService);
			}
			return result;
		}

		public static List<CardInformation> QueryCardInformations(Context ctx, InformationCategory category, int number, bool onlyOnce = false)
		{
			IInformationService informationService = ServiceFactory.GetService<IInformationService>(ctx);
			List<CardInformation> result;
			try
			{
				result = informationService.QueryCardInformations(ctx, category, number, onlyOnce);
			}
			finally
			{
				ServiceFactory.CloseService(informationService);
			}
			return result;
		}

		/// <summary>
		/// Same as the overload above with a SelectedPath added; number and onlyOnce are forwarded
		/// unchanged, and onlyOnce defaults to false in both.
		/// </summary>
		public static List<CardInformation> QueryCardInformations(Context ctx, InformationCategory category, SelectedPath selectedPath, int number, bool onlyOnce = false)
		{
			IInformationService informationService = ServiceFactory.GetService<IInformationService>(ctx);
			List<CardInformation> result;
			try
			{
				result = informationService.QueryCardInformations(ctx, category, selectedPath, number, onlyOnce);
			}
			finally
			{
				ServiceFactory.CloseService(informationService);
			}
			return result;
		}

		/// <summary>
		/// All shield settings go to the service as given; the bool result is whatever the service
		/// reports.
		/// </summary>
		public static bool CloseAD(Context ctx, string info_id, ShieldType shield_type, int shield_duration, ShieldUnit unit, string shield_reason)
		{
			IInformationService informationService = ServiceFactory.GetService<IInformationService>(ctx);
			bool result;
			try
			{
				result = informationService.CloseAD(ctx, info_id, shield_type, shield_duration, unit, shield_reason);
			}
			finally
			{
				ServiceFactory.CloseService(informationService);
			}
			return result;
		}
	}
}
