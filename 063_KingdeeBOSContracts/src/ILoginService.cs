using System.ServiceModel;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.UserManager;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Performance.Common;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// Login contract. CheckLoginInfo, GetAdminParaConfig and GetIsLoginAddrChange carry no
    /// OperationContract, so they are not part of the WCF contract. Login, GetSimplePassportInfo
    /// and IsForcedApiGW take a PerformanceContext rather than a Context.
    /// </summary>
    [ServiceContract]
    public interface ILoginService
    {
        /// <summary>
        /// 注销退出
        /// </summary>
        /// <param name="ctx">上下文</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void Logout(Context ctx);

        /// <summary>
        /// 获取认证方式参数会提供设置限制
        /// 参数信息参照实体BOS_LOGINAUTHMETHOD
        /// 返回值dynamicObject中包含创建组织、创建人、认证方式、默认禁用、版本号属性
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>参数配置信息</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetAuthenticationMethods(Context ctx);

        /// <summary>
        /// 用户是否可以修改密码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="acctID">账套ID</param>
        /// <param name="username">用户名</param>
        /// <returns>是否可以修改密码</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool IsModifyPwd(Context ctx, int acctID, string username);

        /// <summary>
        /// 根据用户名判断该用户是否为外部组织的云之家用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="username"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool CheckCPUserExists(Context ctx, string username);

        /// <summary>
        /// 记录用户最后登录时间及成功或失败次数
        /// </summary>
        /// <param name="ctx"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void RecordUserLoginSituation(Context ctx);

        /// <summary>
        /// 登录获取Cookie信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="loginInfo">登录提交信息</param>
        /// <returns>登录结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        LoginResult Login(PerformanceContext ctx, LoginInfo loginInfo);


        /// <summary>
        /// 快递BOS方式验证登录信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="loginInfo">登录提交信息</param>
        /// <returns>登录结果</returns>
        LoginResult CheckLoginInfo(Context ctx, LoginInfo loginInfo);


        /// <summary>
        /// 快递BOS方式验证登录信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="loginInfo">登录提交信息</param>
        /// <returns>登录结果</returns>
        LoginResult CheckLoginInfo(Context ctx, LoginInfo loginInfo, VerifyPasswordInfo verifyPasswordInfo);

        /// <summary>
        /// 设置验证成功后返回的语境的TimeZone
        /// </summary>
        /// <param name="ctxValidate">ctxValidate</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetContextTimeZone(Context ctxValidate);

        /// <summary>
        /// 获取简单通行证
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="acctId">账套标识</param>
        /// <param name="appID">appID</param>
        /// <returns>简单通行证</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        SimplePassport GetSimplePassportInfo(PerformanceContext ctx, string acctId, string appID);

        /// <summary>
        /// 是否为强制某个账套使用shopKey的方式进行外网访问如果内网访问则仍然跳过shopKey登陆，其他方式不受影响。
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="acctId">账套标识</param>
        /// <returns>强制某个账套使用shopKey的方式进行外网访问如果内网访问则仍然跳过shopKey登陆，其他方式不受影响</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsForcedApiGW(PerformanceContext ctx, string acctId);

        /// <summary>
        /// 获取管理参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>管理员配置信息</returns>
        AdminParamConfig GetAdminParaConfig(Context ctx);

        /// <summary>
        /// Returns a string rather than a bool, so callers must compare its text to act on it.
        /// </summary>
        string GetIsLoginAddrChange(Context ctx);

        /// <summary>
        /// 验证token
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="token">安全令牌</param>
        /// <returns>验证结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsValidToken(Context ctx, string token);
    }
}
