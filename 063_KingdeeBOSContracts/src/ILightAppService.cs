using System;
using System.Collections.Generic;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.VelvaLia;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// Light-app sign-in contract. It has no WCF contract attributes, so it is not exposed as a WCF
    /// service. The Obsolete members return bare values; their WithResult counterparts wrap the
    /// same data in a result object, so new callers should use the wrapped forms.
    /// </summary>
    public interface ILightAppService
	{
        /// <summary>
        /// 根据ticket获取当前用户、请使用有返回值的<see cref="GetLightAppWithResult"/>
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ticket"></param>
        /// <param name="appId"></param>
        /// <returns></returns>
        [Obsolete("请使用有返回值的GetLightAppWithResult")]
        LightAppContext GetLightApp(Context ctx, string ticket, string appId);


        /// <summary>
        /// 根据ticket获取当前用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ticket"></param>
        /// <param name="appId"></param>
        /// <returns></returns>
        NormalResult<LightAppContext> GetLightAppWithResult(Context ctx, string ticket, string appId);

        /// <summary>
        /// 使用KSQ登录sdk获取轻应用的数据，目前只支持K3
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ticket">Oath trust的票据</param>
        /// <param name="appId">轻应用唯一标识</param>
        /// <returns></returns>
        NormalResult<LightAppContext> GetLightAppWithResultNew(Context ctx, string ticket, string appId);

        /// <summary>
        /// 获取token、请使用有返回值的<see cref="GetTokenWithResult"/>
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="appId"></param>
        /// <returns></returns>
        [Obsolete("请使用有返回值的GetTokenWithResult")]
        AccessToken GetToken(Context ctx, string appId);

        /// <summary>
        /// Result-wrapped form of the obsolete GetToken, taking the same appId. Callers should read
        /// the token from the returned result rather than expect a bare AccessToken.
        /// </summary>
        NormalResult<AccessToken> GetTokenWithResult(Context ctx, string appId);

        /// <summary>
        /// UserID is a long here but a string in CheckNewSecretKey below. Callers must convert it
        /// when chaining the two calls.
        /// </summary>
        ResultInfo GetDynamicPassword(Context ctx, string openID, long UserID);
        /// <summary>
        /// The outcome comes back twice: the bool reports pass or fail, and message carries the
        /// text through the out parameter. Callers need both, since the bool alone gives no reason.
        /// </summary>
        bool CheckNewSecretKey(Context ctx, string openID, string UserID, string password, out string message);

        /// <summary>
        /// 供轻应用自己检验传过来的secretKey是否通过
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userID">密码对应的userKey</param>
        /// <param name="password">密码</param>
        /// <param name="openIds">返回可以登录的openID</param>
        /// <returns></returns>
        ResultInfo CheckQingAppSecret(Context ctx, string userID, string password, List<string> openIds);

        /// <summary>
        /// 获取迅桐语境
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgInfo"></param>
        /// <returns></returns>
        ResultInfo<Context> GetXunTongContext(Context ctx, TodoMsgInfo msgInfo);

        /// <summary>
        /// 获取简单通行证
        /// 返回result中info返回的是简单通行证
        /// </summary>
        /// <returns></returns>
        ResultInfo<string> GetSimplePassportInfo(Context ctx, string appId);

        /// <summary>
        /// 校验快捷审核的签名
        /// </summary>
        /// <param name="todoInfo"></param>
        /// <returns></returns>
        bool VerifyQuickAuditSign(TodoMsgInfo todoInfo);

        /// <summary>
        /// Decides from the start-app parameters alone whether the user must log in again. It takes
        /// no Context, so it can run before any session exists.
        /// </summary>
        bool IsNeedLoginAgain(StartAppParameterProtocolV2 sapp);
    }
}
