/*
 * Forwards one boolean setting to IGuardService and returns the service's result, closing the
 * service in finally.
 */
using System;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper
{
	public class GuardServiceHelper
	{
		/// <summary>设置用户协议隐私政策</summary>
		/// <param name="ctx">上下文</param>
		/// <param name="value">是否显示</param>
		/// <returns></returns>
		public static bool SetGuardUserAgreementAndPrivacyPolicy(Context ctx, bool value)
		{
			IGuardService service = ServiceFactory.GetService<IGuardService>(ctx);
			try
			{
				return service.SetGuardUserAgreementAndPrivacyPolicy(ctx, value);
			}
			catch (Exception e)
			{
				// The caught exception is rethrown, so callers still see the failure and the
				// finally still closes the service first.
				throw e;
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
	}
}
