/*
 * Wraps server-side platform contracts behind static helper methods, with one helper class per
 * area: cloud accounts, WebAPI black-list configuration, deposit records, IscHub events and logs,
 * log board statistics, broadcast messages, console menus, user themes, and related-query schemes
 * and parameters. Each method resolves a service instance from ServiceFactory using the caller's
 * Context and makes one forwarding call with the same arguments. Except for GetVisibleSchemeList,
 * which filters the scheme list it gets back, each method passes that call's result back
 * unchanged. The instance is handed back through ServiceFactory.CloseService in a finally block,
 * so it is released whether the call returns or throws, and no exception is caught anywhere. The
 * helpers keep no state between calls, so their methods can be called in any order.
 */
namespace Kingdee.BOS.ServiceHelper.CloudPlat
{
	using System.Collections.Generic;
	using Kingdee.BOS.Contracts;

	/// <summary>
	/// 云账号服务Helper类
	/// </summary>
	public class CloudAccountServiceHelper
	{
		/// <summary>
		/// 创建默认的云账号服务应用
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns>ResultObj的result返回JSON格式数据{AppId:应用Id,AppSecret:应用密钥}。</returns>
		public static Kingdee.BOS.BusinessEntity.ResultInfo<Kingdee.BOS.JSON.JSONObject> CreateAccountServiceApp(Context ctx)
		{
			// The service is obtained before the try block, so if GetService itself throws there
			// is no instance to close and CloseService is not reached; every helper below repeats
			// this layout.
			var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.CloudPlat.ICloudAccountService>(ctx);
			try
			{
				// The ResultInfo is returned as the service built it; this helper neither reads
				// nor validates it, so checking whether it succeeded is left to the caller.
				return service.CreateAccountServiceApp(ctx);
			}
			finally
			{
				// Runs after a normal return as well as after an exception, so the instance is
				// released once per call; a value already computed for the return statement is
				// still delivered after this block finishes.
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 获取当前产品已经安装的账户服务的应用Id与SecretKey
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="productIdJsobj">产品密钥json串</param>
		/// <returns>status:3,比如已经绑定过，不需要走店商平台sdk</returns>
		public static Kingdee.BOS.BusinessEntity.ResultInfo<Kingdee.BOS.JSON.JSONObject> GetAccountServiceApp(Context ctx, Kingdee.BOS.JSON.JSONObject productIdJsobj)
		{
			var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.CloudPlat.ICloudAccountService>(ctx);
			try
			{
				// productIdJsobj is forwarded without inspection, so a null or empty JSON object
				// reaches the service exactly as given.
				return service.GetAccountServiceApp(ctx, productIdJsobj);
			}
			finally
			{
				// Closing here rather than after the return statement means the instance is
				// released even when the service throws.
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 发送验证码
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="phoneNum">手机号</param>
		/// <returns></returns>
		public static Kingdee.BOS.JSON.JSONObject SendVCode(Context ctx, string phoneNum)
		{
			var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.CloudPlat.ICloudAccountService>(ctx);
			try
			{
                // phoneNum is passed through unvalidated, including null or empty values; the only
                // result is the JSON reply produced by the service.
                return service.SendVCode(ctx, phoneNum);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

        /// <summary>
        /// 账号绑定
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="phoneNum">手机号</param>
        /// <param name="vcode">验证码</param>
        /// <returns></returns>
        public static Kingdee.BOS.JSON.JSONObject BindCloudAccount(Context ctx, string phoneNum, string vcode)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.CloudPlat.ICloudAccountService>(ctx);
            try
            {
                // phoneNum and vcode travel together in one call; this helper keeps no record of
                // earlier SendVCode calls, so any pairing between the two is checked only by the
                // service.
                return service.BindCloudAccount(ctx, phoneNum, vcode);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
		/// 账号解绑
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="erpId">Erp Id</param>
		/// <param name="identity">identity of user</param>
		/// <returns></returns>
		public static Kingdee.BOS.JSON.JSONObject UnBindCloudAccount(Context ctx, long erpId, string identity)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.CloudPlat.ICloudAccountService>(ctx);
            try
            {
                // erpId and identity are forwarded unchanged, and the service's JSON reply is the
                // only report of the outcome.
                return service.UnBindCloudAccount(ctx, erpId, identity);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

		/// <summary>
		/// 批量账号解绑
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="erpIdList">Erp ID列表</param>
		public static void BatchUnBindCloudAccount(Context ctx, List<long> erpIdList)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.CloudPlat.ICloudAccountService>(ctx);
            try
            {
                // The method returns nothing, so the only failure signal is an exception thrown by
                // the service; the list, whether empty or null, is passed exactly as given.
                service.BatchUnBindCloudAccount(ctx, erpIdList);
            }
            finally
            {
                // Also runs when the batch call throws, so the exception reaches the caller only
                // after the instance is closed.
                ServiceFactory.CloseService(service);
            }
        }

		/// <summary>
		/// 验证用户账户Identity的合法性
		/// </summary>
		/// <param name="body">验证数据包</param>
		/// <returns></returns>
		public static Kingdee.BOS.JSON.JSONObject VerifyIdentity(Context ctx, Kingdee.BOS.JSON.JSONObject body)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.CloudPlat.ICloudAccountService>(ctx);
            try
            {
                // The body JSON is handed on unchanged and the service's JSON verdict is returned;
                // the helper uses ctx only to resolve the service and to pass it along.
                return service.VerifyIdentity(ctx, body);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

		/// <summary>
		/// 通过Identity获取当前登录用户AuthCode
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="identity">identity</param>
		/// <returns></returns>
		public static string GetAuthCodeByIdentity(Context ctx, string identity)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.CloudPlat.ICloudAccountService>(ctx);
            try
            {
                // The string comes back exactly as the service produced it; no caching or
                // conversion happens here.
                return service.GetAuthCodeByIdentity(ctx, identity);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

		/// <summary>
		/// 更新用户账户Identity
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="identity">用户identity</param>
		/// <param name="userId">用户Id</param>
		/// <returns></returns>
		public static Kingdee.BOS.JSON.JSONObject RefreshIdentity(Context ctx, string identity, long userId)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.CloudPlat.ICloudAccountService>(ctx);
            try
            {
                // identity and userId are forwarded in the same order the service method declares
                // them, and its JSON reply is returned untouched.
                return service.RefreshIdentity(ctx, identity, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

		/// <summary>
		/// 获取账户系统单点登录的登录界面Url
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="userId"></param>
		/// <param name="redirecturl"></param>
		/// <returns></returns>
		public static string GetSsoUrl(Context ctx, long userId, string redirecturl)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.CloudPlat.ICloudAccountService>(ctx);
            try
            {
                // redirecturl is passed without encoding or validation, and the returned string
                // comes from the service unchanged.
                return service.GetSsoUrl(ctx, userId, redirecturl);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

		/// <summary>
		/// 获取本账套当前安装的账户服务的应用Id与SecretKey
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		public static Kingdee.BOS.BusinessEntity.ResultInfo<Kingdee.BOS.JSON.JSONObject> GetDbAccountServiceApp(Context ctx)
		{
			var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.CloudPlat.ICloudAccountService>(ctx);
			try
			{
				// Unlike GetAccountServiceApp, this call takes no product JSON, only the Context,
				// so what is looked up depends on ctx alone.
				return service.GetDbAccountServiceApp(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 获取用户映射的Identity
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="userId"></param>
		/// <returns></returns>
		public static string GetUserIdentity(Context ctx, long userId)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.CloudPlat.ICloudAccountService>(ctx);
            try
            {
                // userId is the only key sent; the returned string is whatever the service reports
                // for it.
                return service.GetUserIdentity(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
	}
}


namespace Kingdee.BOS.ServiceHelper.Configuration
{
	using System;
	using System.Collections.Generic;
	using Kingdee.BOS.Contracts;

	/// <summary>
	/// WebAPI配置修改正式切换到新服务helper类
	/// </summary>
	public class WebAPIConfigurationServiceHelper
    {
		/// <summary>
		/// 获取具有搜索、查看、执行权限的表单对象
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns></returns>
		[Obsolete("此方法废弃，改用GetCustomBlackLimit")]
        public static List<string> GetIsEnableWebAPIByAdmin(Context ctx)
        {
			// This helper class obtains its instance through the dedicated factory method
			// GetAWebAPIConfigurationService instead of the generic GetService, but closes it the
			// same way.
			var service = ServiceFactory.GetAWebAPIConfigurationService(ctx);
			try
			{
				// Although it carries its own name, this obsolete method calls GetCustomBlackLimit
				// on the service, so it returns exactly what the GetCustomBlackLimit helper below
				// returns; callers can switch to that method without any change in result.
				return service.GetCustomBlackLimit(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}

		/// <summary>
		/// 获取自定义黑名单列表
		/// </summary>
		/// <param name="ctx">上下文</param>
		public static List<string> GetCustomBlackLimit(Context ctx)
        {
			var service = ServiceFactory.GetAWebAPIConfigurationService(ctx);
			try
			{
				// Same sequence as the obsolete method above; the list from the service is
				// returned without copying or filtering.
				return service.GetCustomBlackLimit(ctx);
			}
			finally
			{
				ServiceFactory.CloseService(service);
			}
		}
    }
}

namespace Kingdee.BOS.ServiceHelper.CvpManage
{
    using Kingdee.BOS.Contracts;
    using Kingdee.BOS.Core.Cvp;

    /// <summary>
    /// Cvp埋点
    /// </summary>
    public class CvpDepositServiceHelper
    {
        /// <summary>
        /// 通用上送埋点数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static CvpSaveDepositResult CreateDepositInfo(Context ctx, CvpDepositArgs arg)
        {
            // The CvpDepositArgs object goes to the service as is, and the CvpSaveDepositResult
            // comes back unchanged.
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.Cvp.ICvpDepositService>(ctx);
            try
            {
                return service.CreateDepositInfo(ctx, arg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 拿私有云指标结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="depositId"></param>
        /// <returns></returns>
        public static string GetDepositValue(Context ctx, string depositId)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.Cvp.ICvpDepositService>(ctx);
            try
            {
                // depositId is a string key forwarded unchanged; the returned string is whatever
                // the service reports for that key.
                return service.GetDepositValue(ctx, depositId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}

namespace Kingdee.BOS.ServiceHelper
{
    using System.Collections.Generic;
    using Kingdee.BOS.Contracts;
    using Kingdee.BOS.Core.Objects;
    using Kingdee.BOS.Core.Objects.IscHub;

    /// <summary>
    /// Every method in this class resolves its instance through ServiceFactory.GetIscHubService
    /// rather than the generic GetService, then releases it with the same CloseService call used
    /// elsewhere.
    /// </summary>
    public class IscHubServiceHelper
    {
        /// <summary>
        /// 获取事件绑定
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="operationKey"></param>
        /// <returns></returns>
        public static List<EventBindingModel> GetEventBinding(Context ctx, string formId, string operationKey)
        {
            var service = ServiceFactory.GetIscHubService(ctx);
            try
            {
                // formId and operationKey together narrow the request, whereas GetEventBindings
                // below takes no filter and asks for the full set.
                return service.GetEventBinding(ctx, formId, operationKey);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取事件绑定
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<EventBindingModel> GetEventBindings(Context ctx)
        {
            var service = ServiceFactory.GetIscHubService(ctx);
            try
            {
                // Needs only the Context; the list is returned as the service built it.
                return service.GetEventBindings(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
		/// 更新结果
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dataId"></param>
		/// <param name="resultData"></param>
		/// <param name="status"></param>
		/// <returns></returns>
        public static bool UpdateLogDataStatus(Context ctx, string dataId,string resultData,string status)
        {
            var service = ServiceFactory.GetIscHubService(ctx);
            try
            {
                // The bool from the service is the only sign of success; dataId, resultData and
                // status are plain strings passed through without parsing.
                return service.UpdateLogDataStatus(ctx, dataId, resultData, status);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
		/// 获取事件服务
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="serverId"></param>
		/// <returns></returns>
		public static IscCQServer GetServerByServerId(Context ctx, string serverId)
        {
            var service = ServiceFactory.GetIscHubService(ctx);
            try
            {
                // serverId is forwarded as given, and the IscCQServer reply is returned without a
                // null check.
                return service.GetServerByServerId(ctx, serverId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
		/// 获取访问密钥
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="appId"></param>
		/// <returns></returns>
		public static string GetAccessKeyData(Context ctx, string appId,string cipherText)
        {
            var service = ServiceFactory.GetIscHubService(ctx);
            try
            {
                // appId and cipherText are passed to the service as given; this helper does no
                // decoding and returns the service's string unchanged.
                return service.GetAccessKeyData(ctx, appId, cipherText);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Forwards an event request parameter object to the service and returns its
        /// HttpEventHandleResult, holding the service only for the length of this one call.
        /// </summary>
        public static HttpEventHandleResult SendLogData(Context ctx, EventHandleReqParam reqPram)
        {
            var service = ServiceFactory.GetIscHubService(ctx);
            try
            {
                return service.SendLogData(ctx, reqPram);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 连接测试
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseUrl"></param>
        /// <param name="reqData"></param>
        /// <returns></returns>
        public static HttpOperationResult DoConnTest(Context ctx, string baseUrl,string reqData)
        {
            var service = ServiceFactory.GetIscHubService(ctx);
            try
            {
                // baseUrl and reqData go to the service untouched; the HttpOperationResult it
                // returns is the only report of how the test went.
                return service.DoConnTest(ctx, baseUrl, reqData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
		/// clear iscHub cache
		/// </summary>
		/// <param name="ctx"></param>
		public static void ClearIscHubCache(Context ctx)
        {
            var service = ServiceFactory.GetIscHubService(ctx);
            try
            {
                // A void call, so the only failure signal is an exception, which propagates after
                // the finally block has closed the service.
                service.ClearIscHubCache(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}

namespace Kingdee.BOS.ServiceHelper
{
    using System.Collections.Generic;
    using Kingdee.BOS.BusinessEntity.OperateLogBoard;
    using Kingdee.BOS.Contracts;

    /// <summary>
    /// 日志看板服务Helper
    /// </summary>
    public static class LogBoardServiceHelper
    {
        /// <summary>
        /// 按对象+操作对比平均操作耗时
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objOpCompPara"></param>
        /// <returns></returns>
        public static ObjOperatesCompAvgTime GetObjOpTimeComp(Context ctx, ObjOperatesCompPara objOpCompPara)
        {
            // Unlike the other helper classes here, this class is declared static, so it cannot be
            // instantiated; each method still resolves ILogBoardService once per call.
            var service = ServiceFactory.GetService<ILogBoardService>(ctx);
            try
            {
                // The comparison parameters are forwarded unchanged, and the result object is
                // returned as the service built it.
                return service.GetObjOpTimeComp(ctx, objOpCompPara);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取单个对象、操作一段时间平均耗时趋势
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objOpAvgTimePara"></param>
        /// <returns></returns>
        public static ObjOperatesAvgTime GetObjOpTimeTrend(Context ctx, ObjOperatesAvgTimePara objOpAvgTimePara)
        {
            var service = ServiceFactory.GetService<ILogBoardService>(ctx);
            try
            {
                // Same per-call pattern; the trend object comes straight from the service.
                return service.GetObjOpTimeTrend(ctx, objOpAvgTimePara);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 返回对象平均耗时top
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objOpTimeTopPara"></param>
        /// <returns></returns>
        public static List<ObjOperateNumAndTime> GetObjOpTimeTop(Context ctx, ObjOperatesAvgTimeTopPara objOpTimeTopPara)
        {
            var service = ServiceFactory.GetService<ILogBoardService>(ctx);
            try
            {
                // The list from the service is returned as is, and no further sorting or trimming
                // is done here.
                return service.GetObjOpTimeTop(ctx, objOpTimeTopPara);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取操作类型列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<string> GetOperationList(Context ctx)
        {
            var service = ServiceFactory.GetService<ILogBoardService>(ctx);
            try
            {
                // Takes only the Context and returns the service's list of operation types
                // unchanged.
                return service.GetOperationList(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}

namespace Kingdee.BOS.ServiceHelper.MainConsole
{
    using System;
    using System.Collections.Generic;
    using Kingdee.BOS.Contracts;
    using Kingdee.BOS.Core.MainConsole;
    using Kingdee.BOS.DataEntity;
    using Kingdee.BOS.DataEntity.KDTheme;

    /// <summary>
    /// 系统消息展示
    /// </summary>
    public class BroadcastMsgServiceHelper
    {
        /// <summary>
        /// Forwards all eight arguments positionally to the service's BroadCastInsert; failureTime
        /// and the recipient id list are passed as given, and the returned string is the service's
        /// answer.
        /// </summary>
        public static string BroadCastInsert(Context ctx, string title, string content, string sendtype, DateTime failureTime, List<int> recuserids, string markid, bool isrecsend)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.MainConsole.IBroadcastMsgService>(ctx);
            try
            {
                return service.BroadCastInsert(ctx, title, content, sendtype, failureTime, recuserids, markid, isrecsend);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Has the same parameter list and forwarding as BroadCastInsert but calls the service's
        /// ThirdBroadCastInsert, so the two helpers differ only in which service method receives
        /// the message.
        /// </summary>
        public static string ThirdBroadCastInsert(Context ctx, string title, string content, string sendtype, DateTime failureTime, List<int> recuserids, string markid, bool isrecsend)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.MainConsole.IBroadcastMsgService>(ctx);
            try
            {
                return service.ThirdBroadCastInsert(ctx, title, content, sendtype, failureTime, recuserids, markid, isrecsend);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 批量删除消息公告
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="broadIds"></param>
        public static void DeleteBroadCastMsg(Context ctx, List<object> broadIds)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.MainConsole.IBroadcastMsgService>(ctx);
            try
            {
                // broadIds is a List<object>, so ids of any type reach the service; this helper
                // does not check their type or count.
                service.DeleteBroadCastMsg(ctx, broadIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>
    /// 消息中心获取动态菜单服务
    /// </summary>
    public class ConsoleMeunServiceHelper
    {
        /// <summary>
        /// 通过菜单id获取打开的表单的信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="funcDetailId"></param>
        /// <returns></returns>
        public static ConsoleDetailMenuItem GetConsoleDetailMenuItem(Context ctx, string funcDetailId)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.MainConsole.IConsoleMeunService>(ctx);
            try
            {
                // funcDetailId is forwarded unchanged, and the ConsoleDetailMenuItem is returned
                // without a null check.
                return service.GetConsoleDetailMenuItem(ctx, funcDetailId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the service's KDDictionaryIgnoreCase of MenuPuginInfo unchanged; only the
        /// Context is needed to look it up.
        /// </summary>
        public static KDDictionaryIgnoreCase<MenuPuginInfo> GetMenuPuginInfos(Context ctx)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.MainConsole.IConsoleMeunService>(ctx);
            try
            {
                return service.GetMenuPuginInfos(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the service's KDHashSetIgnoreCase as is; the helper adds no entries and removes
        /// none.
        /// </summary>
        public static KDHashSetIgnoreCase GetAdminSubSystemIds(Context ctx)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.MainConsole.IConsoleMeunService>(ctx);
            try
            {
                return service.GetAdminSubSystemIds(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>
    /// All six methods of this class resolve IMainThemeSolutionService per call and close it in
    /// finally, so no theme service instance outlives a call.
    /// </summary>
    public class MainThemeSolutionServiceHelper
    {
        /// <summary>
        /// 创建系统过渡样式
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <returns></returns>
        public static KDUserTheme CreateSysDefaultTheme(Context ctx)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.MainConsole.IMainThemeSolutionService>(ctx);
            try
            {
                // The KDUserTheme built by the service is returned unchanged.
                return service.CreateSysDefaultTheme(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The out parameter defaluttheme is assigned by the service call inside the try, so by the
        /// language rules it is set whenever this method returns normally; if the service throws,
        /// the caller receives the exception instead.
        /// </summary>
        public static List<KDUserTheme> GetCurrentUserThemeList(Context ctx, out KDUserTheme defaluttheme)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.MainConsole.IMainThemeSolutionService>(ctx);
            try
            {
                return service.GetCurrentUserThemeList(ctx, out defaluttheme);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the long that the service reports for userid; ctx is passed alongside so that
        /// the service receives both.
        /// </summary>
        public static long GetUserCurrentLoginTheme(Context ctx, long userid)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.MainConsole.IMainThemeSolutionService>(ctx);
            try
            {
                return service.GetUserCurrentLoginTheme(ctx, userid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// A void setter: userid and usertheme are forwarded, and an exception from the service is
        /// the only failure signal.
        /// </summary>
        public static void SetUserCurrentLoginTheme(Context ctx, long userid, KDUserTheme usertheme)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.MainConsole.IMainThemeSolutionService>(ctx);
            try
            {
                service.SetUserCurrentLoginTheme(ctx, userid, usertheme);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// solutionId is the only selector sent; the list of categories is returned as the service
        /// built it.
        /// </summary>
        public static List<KDThemeCategroy> CreateKDThemeCategroys(Context ctx, long solutionId)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.MainConsole.IMainThemeSolutionService>(ctx);
            try
            {
                return service.CreateKDThemeCategroys(ctx, solutionId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static List<KDThemeCategroy> GetCurrentUserKDTheme(Context ctx)
        {
            var service = ServiceFactory.GetService<Kingdee.BOS.Contracts.MainConsole.IMainThemeSolutionService>(ctx);
            try
            {
                // Needs only the Context, so which user's themes are returned depends on ctx.
                return service.GetCurrentUserKDTheme(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}

namespace Kingdee.BOS.ServiceHelper.RelatedQuery
{
    using System.Collections.Generic;
    using Kingdee.BOS.BusinessEntity;
    using Kingdee.BOS.Contracts;
    using Kingdee.BOS.Contracts.RelatedQuery;
    using Kingdee.BOS.Core.Objects.RelatedQuery;
    using Kingdee.BOS.Orm.DataEntity;

    /// <summary>
    /// Groups related-query helpers over four contracts: ISchemeService for scheme lists, default
    /// schemes and saving, ISchemeDetailService for runtime definitions, ISchemeRuntimeService for
    /// query results, and IConfigService for counts and user parameters. Each method opens only the
    /// one contract it needs.
    /// </summary>
    public class RelatedQueryServiceHelper
    {
        /// <summary>
        /// 获取构架清单
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ResultInfo<List<RqScheme>> GetSchemeList(Context ctx, long userId, string formId)
        {
            var service = ServiceFactory.GetService<ISchemeService>(ctx);
            try
            {
                // Returns the full list, including entries whose InVisible flag is set;
                // GetVisibleSchemeList below makes the same service call and then filters it.
                return service.GetSchemeList(ctx, userId, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取构架清单
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ResultInfo<List<RqScheme>> GetVisibleSchemeList(Context ctx, long userId, string formId)
        {
            var service = ServiceFactory.GetService<ISchemeService>(ctx);
            try
            {
                ResultInfo<List<RqScheme>> schemeList = service.GetSchemeList(ctx, userId, formId);
                // A null reply, an unsuccessful one, or one without a Result list is returned
                // untouched, so the filter below runs only on a usable list and never dereferences
                // a missing Result.
                if (schemeList == null || !schemeList.Successful || schemeList.Result == null)
                {
                    return schemeList;
                }
                // Walks from the last index down so that RemoveAt shifts only items already
                // visited; for example, with [A, B(InVisible), C(InVisible)] it starts at index 2
                // and removes C, then at index 1 removes B, then keeps A at index 0, leaving [A].
                // A forward walk would skip the item that slides into a removed slot.
                for (int index = schemeList.Result.Count - 1; index >= 0; index--)
                {
                    if (schemeList.Result[index].InVisible)
                    {
                        // Removal happens on the Result list of the returned ResultInfo itself,
                        // not on a new list, and the Successful flag is left as it was.
                        schemeList.Result.RemoveAt(index);
                    }
                }
                return schemeList;
            }
            finally
            {
                // The service is closed only after filtering finishes, because the loop above runs
                // inside the try block.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取默认构架
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ResultInfo<DynamicObject> GetDefaultSchemeObjFromCache(Context ctx, long userId, string formId)
        {
            var service = ServiceFactory.GetService<ISchemeService>(ctx);
            try
            {
                // userId and formId select the default scheme; the ResultInfo<DynamicObject> is
                // returned without checking Successful.
                return service.GetDefaultSchemeObjFromCache(ctx, userId, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存构架
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rqUpdateInfo"></param>
        public static ResultInfo SaveSchemeInfo(Context ctx, RqUpdateInfo rqUpdateInfo)
        {
            var service = ServiceFactory.GetService<ISchemeService>(ctx);
            try
            {
                // The save outcome comes back as a plain ResultInfo, which this helper does not
                // inspect.
                return service.SaveSchemeInfo(ctx, rqUpdateInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 获取运行时定义对象（构架+用户参数）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schemeDataObj"></param>
        /// <param name="entityId"></param>
        /// <returns></returns>
        public static ResultInfo<RelatedQueryDetail> GetRelatedQueryDetailFromCache(Context ctx, DynamicObject schemeDataObj, string entityId)
        {
            var service = ServiceFactory.GetService<ISchemeDetailService>(ctx);
            try
            {
                // Uses ISchemeDetailService, a different contract from the scheme methods above,
                // so a separate instance is opened; schemeDataObj and entityId are forwarded
                // together.
                return service.GetRelatedQueryDetailFromCache(ctx, schemeDataObj, entityId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        ///  获取查询结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="queryDetail"></param>
        /// <returns></returns>
        public static ResultInfo<QueryResult> GetQueryResult(Context ctx, RelatedQueryDetail queryDetail, QueryArg queryArg)
        {
            var service = ServiceFactory.GetService<ISchemeRuntimeService>(ctx);
            try
            {
                // Uses ISchemeRuntimeService; queryDetail and queryArg are passed to it unchanged.
                return service.GetQueryResult(ctx, queryDetail, queryArg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取列表上下文界面单详情中头区域单行显示的字段数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static int GetListFirstInRowCount(Context ctx)
        {
            var service = ServiceFactory.GetService<IConfigService>(ctx);
            try
            {
                // The int from IConfigService is returned as is, and the helper imposes no range
                // on it.
                return service.GetListFirstInRowCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取构架分录最大行数(包含单据头）
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static int GetSchemeEntityCount(Context ctx)
        {
            var service = ServiceFactory.GetService<IConfigService>(ctx);
            try
            {
                // Same pattern as GetListFirstInRowCount, using the same contract but a different
                // setting.
                return service.GetSchemeEntityCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static RqUserParameter LoadUserParam(Context ctx, long userId)
        {
            var service = ServiceFactory.GetService<IConfigService>(ctx);
            try
            {
                // Loads the stored RqUserParameter for userId through IConfigService and returns
                // it unchanged.
                return service.LoadUserParam(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static ResultInfo SaveUserParam(Context ctx, long userId, RqUserParameter userParam)
        {
            var service = ServiceFactory.GetService<IConfigService>(ctx);
            try
            {
                // Saves userParam for userId; the returned ResultInfo is the service's report of
                // the outcome.
                return service.SaveUserParam(ctx, userId, userParam);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 恢复服务端用户参数的默认值
        /// </summary>
        /// <param name="ctx"></param>
        public static ResultInfo ResetUserParam(Context ctx)
        {
            var service = ServiceFactory.GetService<IConfigService>(ctx);
            try
            {
                // Takes only the Context, so which user's parameters are reset is determined by
                // ctx and the service.
                return service.ResetUserParam(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
