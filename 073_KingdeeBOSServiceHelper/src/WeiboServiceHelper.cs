/*
 * Passes Weibo login and user token lookup to an IWeiboService that ServiceFactory resolves for
 * the given context. Both methods resolve the service on each call and return its result
 * unchanged.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core;
using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 微博接口服务帮助类
    /// </summary>
	public static class WeiboServiceHelper
	{
        /// <summary>
        /// 登录微博
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userName">帐号</param>
        /// <param name="passWord">密码</param>
        /// <returns>授权码</returns>
        public static ResultInfo LoginWeibo(Context ctx, string userName, string passWord)
        {
            IWeiboService service = ServiceFactory.GetService<IWeiboService>(ctx);

            // The user name and password are forwarded as given, and the ResultInfo from the
            // service goes straight back to the caller.
            return service.LoginWeibo(ctx, userName, passWord);
        }

        /// <summary>
        /// 获取用户授权码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userName">帐号</param>
        /// <returns>授权码</returns>
        public static JSONObject GetUserToken(Context ctx, string userName)
        {
            IWeiboService service = ServiceFactory.GetService<IWeiboService>(ctx);

            // The token comes back as the JSONObject built by the service, keyed only by the user
            // name passed in.
            return service.GetUserToken(ctx, userName);
        }
    }
}
