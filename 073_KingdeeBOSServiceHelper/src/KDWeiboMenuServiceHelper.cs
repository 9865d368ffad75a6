/*
 * Static helpers around IKDWeiboMenuService for creating menus and for querying and setting up
 * public accounts. Each method opens its own proxy for the Context, forwards its arguments to the
 * matching service method, returns the KDWeiXinResult, and closes the proxy in finally.
 * CreateMenuWithServerUrl is the only method that prepares data first. It wraps a server address
 * into the variables dictionary taken by the three-argument CreateMenu.
 */
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.KDWeibo;
using Kingdee.BOS.Core.Objects.WeiXin;

namespace Kingdee.BOS.ServiceHelper
{
	/// <summary>
	/// 微博菜单服务帮助类
	/// </summary>
	public static class KDWeiboMenuServiceHelper
	{
		/// <summary>
		/// 创建菜单
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="acctId"></param>
		/// <returns></returns>
		public static KDWeiXinResult CreateMenu(Context ctx, object acctId)
		{
			IKDWeiboMenuService menuService = ServiceFactory.GetService<IKDWeiboMenuService>(ctx);
			try
			{
				return menuService.CreateMenu(ctx, acctId);
			}
			finally
			{
				ServiceFactory.CloseService(menuService);
			}
		}

		/// <summary>
		/// This overload also hands a string-to-string dictionary to the service. The two-argument
		/// CreateMenu passes no dictionary at all.
		/// </summary>
		public static KDWeiXinResult CreateMenu(Context ctx, object acctId, Dictionary<string, string> variables)
		{
			IKDWeiboMenuService menuService = ServiceFactory.GetService<IKDWeiboMenuService>(ctx);
			try
			{
				return menuService.CreateMenu(ctx, acctId, variables);
			}
			finally
			{
				ServiceFactory.CloseService(menuService);
			}
		}

        public static KDWeiXinResult CreateMenuWithServerUrl(Context ctx, string acctId, string serviceSite)
        {
            // The dictionary has a single entry, keyed by the literal "%SERVERURL%" with
            // serviceSite as its value. It is built before the proxy is obtained, so building it
            // can never leave a proxy open.
            Dictionary<string, string> variables = new Dictionary<string, string>() { { "%SERVERURL%", serviceSite } };
            IKDWeiboMenuService menuService = ServiceFactory.GetService<IKDWeiboMenuService>(ctx);
            try
            {
                // acctId is declared as string here but cast to object, matching the object-typed
                // account id the other CreateMenu helpers pass to the service.
                return menuService.CreateMenu(ctx, (object)acctId, variables);
            }
            finally
            {
                ServiceFactory.CloseService(menuService);
            }
        }

		public static KDWeiXinResult GetXTpubs(Context ctx, object mid)
		{
			IKDWeiboMenuService menuService = ServiceFactory.GetService<IKDWeiboMenuService>(ctx);
			try
			{
				return menuService.GetXTpubs(ctx, mid);
			}
			finally
			{
				ServiceFactory.CloseService(menuService);
			}
		}

		public static KDWeiXinResult CreatePub(Context ctx, object pname, object pkey, object photoname, object photobase64)
		{
			IKDWeiboMenuService menuService = ServiceFactory.GetService<IKDWeiboMenuService>(ctx);
			try
			{
				return menuService.CreatePub(ctx, pname, pkey, photoname, photobase64);
			}
			finally
			{
				ServiceFactory.CloseService(menuService);
			}
		}

		/// <summary>
		/// Unlike the object-typed helpers, SetPubAdmin takes string ids and a List&lt;string&gt;
		/// sayid. All of them are forwarded exactly as given.
		/// </summary>
		public static KDWeiXinResult SetPubAdmin(Context ctx, string mid, string pubid, string pkey, List<string> sayid, string ssb)
		{
			IKDWeiboMenuService menuService = ServiceFactory.GetService<IKDWeiboMenuService>(ctx);
			try
			{
				return menuService.SetPubAdmin(ctx, mid, pubid, pkey, sayid, ssb);
			}
			finally
			{
				ServiceFactory.CloseService(menuService);
			}
		}

		public static KDWeiXinResult IsExistPubacc(Context ctx, object mid, object pubName)
		{
			IKDWeiboMenuService menuService = ServiceFactory.GetService<IKDWeiboMenuService>(ctx);
			try
			{
				// The result of the existence check arrives inside the KDWeiXinResult. The helper
				// does not interpret it.
				return menuService.IsExistPubacc(ctx, mid, pubName);
			}
			finally
			{
				ServiceFactory.CloseService(menuService);
			}
		}
	}
}
