using System;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.VelvaLia;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using System.ServiceModel;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.Core.Util;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// Contract for linking the data centre to the mobile collaboration cloud: initialisation,
    /// authentication, user mapping, licence queries and usage reporting.
    /// </summary>
    public interface IVelvaLiaService
    {

        #region 公共

        /// <summary>
        /// Reads the stored configuration for the context's data centre. Initialize and
        /// SaveQUAVOVANConfig are the calls that populate it.
        /// </summary>
        VelvaLiaInfo GetVelvaLiaInfo(Context ctx);

        /// <summary>
        /// 初始化
        /// 1、数据库串建立，绑定微应用
        /// 2、获取UID：key + password
        /// 3、写访问U权限
        /// 4、下载集团信息，建立外部用户信息表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        ResultInfo<VelvaLiaInfo> Initialize(Context ctx);

        /// <summary>
        /// 云之家登陆接口
        /// 1、基础登陆验证
        /// 2、根据UID及AppID获取授权码
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        ResultInfo<VelvaLiaAuthResult> Authentication(Context ctx, string userName, string password);

        /// <summary>
        /// 检查手机号对应的用户是否存在
        /// </summary>
        /// <param name="phone">手机号码</param>
        /// <param name="type">0：判断用户是否存在 1；获取用户信息</param>
        /// <returns></returns>
        ResultInfo<VelvaLiaUserExist> CheckUserExist(Context ctx, string phone, int type);

        /// <summary>
        /// 获取云之家接入相关信息
        /// </summary>
        /// <param name="prod_inst_code">这个参数可以作废</param>
        /// <returns>LocalkeyActiveResult：接口结果</returns>
        ResultInfo<VelvaLiaKeyResult> GetKey(Context ctx, string prod_inst_code);
        
        /// <summary>
        /// 获取产品实例信息
        /// </summary>
        /// <param name="prod_inst_code"></param>
        /// <returns></returns>
        ResultInfo<ProductInstanceInfo> GetProductInstanceInfo(Context ctx,string prod_inst_code);

        /// <summary>
        /// 获取产品实例信息
        /// </summary>
        /// <returns></returns>
        ResultInfo<ProductInstanceInfo> GetProductInstanceInfo(Context ctx);

        /// <summary>
        /// 获取openIds
        /// </summary>
        /// <param name="prod_inst_code"></param>
        /// <param name="uids"></param>
        /// <returns></returns>
        ResultInfo<OpenIdResult> GetOpenIds(Context ctx, string prod_inst_code, string[] uids);

        /// <summary>
        /// 是否开启了一键云之家配置
        /// </summary>
        /// <returns></returns>
        bool IsAutoConfigure(Context ctx);

        /// <summary>
        /// 是否是系统的默认云之家配置
        /// </summary>
        /// <returns></returns>
        bool IsDefaultVelvaLia(Context ctx);



        /// <summary>
        /// 更新用户映射
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        ResultInfo UpdateVelvaLiaUserMap(Context ctx);

        /// <summary>
        /// 更新指定的用户映射
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="persons"></param>
        /// <returns></returns>
        ResultInfo UpdateVelvaLiaUserMap(Context ctx, List<UserMapInfo> persons);

        /// <summary>
        /// 保存云之家配置信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        [Obsolete("SaveConfig is Obsolete,Use SaveQUAVOVANConfig")]
        void SaveConfig(Context ctx, VelvaLiaInfo info);

        /// <summary>
        /// 保存云之家配置信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        ResultInfo SaveQUAVOVANConfig(Context ctx, VelvaLiaInfo info);

        /// <summary>
        /// 保存配置到轻应用管理
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        XTResultData<string> SaveConfigToLightMC(Context ctx, VelvaLiaConfig info);

        /// <summary>
        /// 自动拉出从轻应用中心拉组织，用户写入userinfo表，写入当前实例
        /// </summary>
        /// <param name="ctx">用户信息  </param>
        /// <param name="prod_inst_code">实例编码 </param>
        /// <returns></returns>
        ResultInfo<ShowTeamResult> ShowTeam(Context ctx, string prod_inst_code);

        /// <summary>
        /// K3客户端调用的授权： 获取授权码，调用[Kingdee]或[轻应用管理系统]授权中转服务 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="target_id"></param>
        /// <returns></returns>
        ResultInfo<AuthCodeResult> GetAuthCode(Context ctx,
            string userName, string password, string target_id = "");

        /// <summary>
        /// K3客户端调用的授权： 获取授权码，调用[Kingdee]或[轻应用管理系统]授权中转服务 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="access_token"></param>
        /// <param name="target_id"></param>
        /// <returns></returns>
        [Obsolete("GetAuthCode is Obsolete,Use GetAuthCode(Context ctx, AuthCodeRequest msg)")]
        ResultInfo<AuthCodeResult> GetAuthCode(Context ctx, string access_token,
            string target_id = "");

        /// <summary>
        /// 授权中转服务中心，获取授权码接口
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        ResultInfo<AuthCodeResult> GetAuthCode(Context ctx, AuthCodeRequest msg);

        /// <summary>
        /// B/S接口： 根据openId获取授权码，P2P直连系统
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="prod_inst_code"></param>
        /// <param name="uid"></param>
        /// <param name="target_id"></param>
        /// <returns></returns>
        [Obsolete("GetAuthCodeByUid is Obsolete,Use  GetAuthCodeByUid(Context ctx, AuthCodeMsg msg)")]
        ResultInfo<AuthCodeResult> GetAuthCodeByUid(Context ctx, string prod_inst_code, string uid, string target_id = "");


        /// <summary>
        /// B/S接口： 根据openId获取授权码，P2P直连系统
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        ResultInfo<AuthCodeResult> GetAuthCodeByUid(Context ctx, AuthCodeMsg msg);

        /// <summary>
        /// 授权验证接口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="client_id"></param>
        /// <param name="client_secret"></param>
        /// <param name="auth_code"></param>
        /// <returns></returns>
        ResultInfo<AuthCodeValidationResult> ValidationAuthCode(Context ctx,
            String client_id, String client_secret, String auth_code);

        /// <param name="ctx"></param>
        /// <param name="access_token"></param>
        /// <returns></returns>
        ResultInfo<CloudPassGetOrgsResult> GetKDCloudOrgs(Context ctx, String access_token);

        /// <summary>
        /// 保存映射关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userInfo"></param>
        void SaveUserMap(Context ctx, UserMapInfo userInfo);

        /// <summary>
        /// 获取云之家在轻应用商店内的用户id（userId）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="openId"></param>
        /// <returns></returns>
        int GetAlleTraUser(Context ctx, string openId);

        /// <summary>
        /// 获取云之家在轻应用商店内的openId（openId）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userMapInfo"></param>
        /// <returns></returns>
        List<UserMapInfo> GetAlleTraUserByUserId(Context ctx, UserMapInfo userMapInfo);


        /// <summary>
        /// 回去openId集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userMapInfo"></param>
        /// <returns></returns>
        List<UserMapInfo> GetAlleTraUserByUserIdAndOpenId(Context ctx, UserMapInfo userMapInfo);

        /// <param name="ctx"></param>
        /// <param name="dbid"></param>
        /// <returns></returns>
        bool SetMobileDataCenter(Context ctx, string dbid, string tenantId = "");
        #endregion

        #region 获取与上报数据

        #region --获取token，刷新token
        /// <summary>
        /// 刷新或获取 Token
        ///     1.如果未Token为空就表示第一次获取Token
        ///     2.如果accessToken不为空，就刷新
        /// </summary>
        /// <param name="conninfo"></param>
        /// <returns></returns>
        ReportResult<Token> GetToken(Context ctx, VelvaLiaReportConnInfo conninfo);
        #endregion

        /// <summary>
        /// 上报ERP实例的基本信息
        /// </summary>
        /// <param name="erpinfo"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        ReportResult<string> SaveERPEnvironmentInfo(Context ctx, ERPEnvironmentInfo erpinfo, string token, string key);

        /// <summary>
        /// 上报账套信息(因为账套基本信息WebApi中没有，所以单独抽出)
        /// </summary>
        /// <param name="acctinfo"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        ReportResult<string> SaveAcctInfo(Context ctx, ERPAcctInfoEntity acctinfo, string token, string key);

        /// <summary>
        /// 上报系统业务数据【遍历标识上报的业务表，取其中的创建人，创建时间、审核人、审核时间】
        /// </summary>
        /// <returns></returns>
        ReportResult<string> UpLoadBusinessData(Context ctx);
        #endregion

        /// <summary>
        /// 创建、导出 K/3 集成应用统计报表
        /// </summary>
        /// <param name="appIds">微应用ID集合</param>
        /// <param name="eid"></param>
        /// <returns>授权信息</returns>
        XTResultData<LightAppLicInfo<string>> GetLightAppLicInfo(Context ctx, List<string> appIds, string eid = "", string token = "");

        /// <summary>
        /// 创建、导出 K/3 集成应用统计报表 ,目前这是APPID为4块产品
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="param">占用信息</param>
        /// <returns></returns>
        XTResultData<LightAppLicInfo<string>> GetLightAppLicOccupyInfo(Context ctx, LicOccupyParm param);

        /// <summary>
        /// 获取系统内的云之家用户信息列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        List<UserMapInfo> GetUsers(Context ctx, long[] userIds);

        /// <summary>
        /// Returns a single sign-on token for the current context. Failure comes back inside
        /// NormalResult rather than as a thrown fault.
        /// </summary>
        NormalResult<SSOToken> GetSSOToken(Context ctx);

        /// <summary>
        /// Fetches a code record for the current context, wrapped in NormalResult in the same way
        /// as GetSSOToken.
        /// </summary>
        NormalResult<QUAVOVANCodeInfo> GetACQCode(Context ctx);

        /// <summary>
        /// Reports the version information of the linked platform for this context.
        /// </summary>
        QUAVOVANVersion GetVersion(Context ctx);

        /// <summary>
        /// 付费作业流程审批业务编码下发是否开启
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        bool IsStartUnifiedProcess(Context ctx);

        /// <summary>
        /// Companion switch to IsStartUnifiedProcess. It tells whether unified process messages are
        /// sent through the app.
        /// </summary>
        bool IsStartUPSendMsgByApp(Context ctx);

        /// <summary>
        /// 初始化非标服务消息配置
        /// </summary>
        /// <param name="ctx"></param>
        void InitBillConfigMsgList(Context ctx);

        /// <summary>
        /// Initialises the message configuration for one bill. InitBillConfigMsgList covers the
        /// whole list.
        /// </summary>
        ResultInfo InitBillConfigMsg(Context ctx, VelvaLiaUnitProBillInfo unitProBillInfo);
        /// <summary>
        /// Sets up the collaborative cloud configuration for the context's data centre.
        /// </summary>
        void InitCollaborativeCloudConfig(Context ctx);
    }
}
