using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>云之家接入平台接口标准服务定义</summary>
    public interface IVelvaLiaAccessService
    {
        #region 公共

        #region --获取人员

        /// <summary>
        /// 获取人员
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        /// <remarks>
        /// 1、上下文中的数据中心Id，须为登录数据中心，须为XXX产品实例Id
        /// 2、仅支持登录人获取，调用接口需通过上下文传递登录人Id，目前采用BasePara中传输
        /// </remarks>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        [Obsolete("replace with Kingdee.BOS.Contracts.IVelvaLiaAccessService.IDBServerService.GetPerson(Context,List<long>)")]
        ResultInfo<List<Kingdee.BOS.BusinessEntity.VelvaLia.XTPersonInfo>> GetPerson(
            Context ctx, List<int> userIds);

        /// <summary>
        /// 获取人员
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        /// <remarks>
        /// 1、上下文中的数据中心Id，须为登录数据中心，须为XXX产品实例Id
        /// 2、仅支持登录人获取，调用接口需通过上下文传递登录人Id，目前采用BasePara中传输
        /// </remarks>
        ResultInfo<List<Kingdee.BOS.BusinessEntity.VelvaLia.XTPersonInfo>> GetPerson(
            Context ctx, List<long> userIds);

        #endregion

        #region --Token管理

        /// <summary>
        /// 获取访问Token
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="appId"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        /// <remarks>
        /// 上下文中的数据中心Id，须为登录数据中心
        /// 提供两种授权模式
        ///  1、scope=write，在用户H5访问API时，需要其中的用户授权
        ///  模式1：在微应用被创建后，通过该接口获取具有写权限的Token
        ///  模式2：在微应用被创建后，通过该接口获取具有写权限的Token，然后用户在H5访问微应用时，
        ///  获取用户授权码
        /// 用户Token有效信息：
        /// 1、为用户授权有效期 access_token as
        /// 2、应用访问授权码有效期 authCode as userAccredit
        /// </remarks>
        ReportResult<Kingdee.BOS.BusinessEntity.VelvaLia.Token> GetAccessToken(
            Context ctx, string appId, Kingdee.BOS.BusinessEntity.VelvaLia.ScopeType scope);

        /// <summary>
        /// Group-level counterpart of GetAccessToken: the token is obtained by secret type rather
        /// than by app id and scope. Its refresh path is GetGroupRefreshToken.
        /// </summary>
        ReportResult<Kingdee.BOS.BusinessEntity.VelvaLia.Token> GetGroupAccessToken(Context ctx, Kingdee.BOS.BusinessEntity.VelvaLia.SecretType sectype);

        /// <summary>
        /// 获取刷新Token
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="appId"></param>
        /// <param name="refreshToken"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        /// <remarks>
        ///  1、scope=write，在用户H5访问API时，需要其中的用户授权
        ///  模式1：在微应用被创建后，通过该接口获取具有写权限的Token
        ///  模式2：在微应用被创建后，通过该接口获取具有写权限的Token，然后用户在H5访问微应用时，
        ///  获取用户授权码
        ///  
        /// 用户Token有效信息：
        /// 1、为用户授权有效期 access_token as
        /// 2、应用访问授权码有效期 authCode as userAccredit
        /// </remarks>
        ReportResult<Kingdee.BOS.BusinessEntity.VelvaLia.Token> GetRefreshToken(
            Context ctx, string appId, string refreshToken,
            Kingdee.BOS.BusinessEntity.VelvaLia.ScopeType scope);

        /// <summary>
        /// 根据key/secret获取Token
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="refreshToken"></param>
        /// <returns></returns>
        ReportResult<Kingdee.BOS.BusinessEntity.VelvaLia.Token> GetGroupRefreshToken(
            Context ctx, string refreshToken);
        #endregion

        #region --获取Key

        /// <summary>
        /// 获取Key
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        /// <remarks>
        /// 由于系统上线运行后，会出现无法连接到平台的错误，代码中自动添加此方法访问以动态更新key和secret到app.config中
        /// </remarks>
        ReportResult<Kingdee.BOS.BusinessEntity.VelvaLia.QUAVOVANKeyInfo> GetNewKey(Context ctx, string userName, string password, string eid = "");

        /// <summary>
        /// 获取Key
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        /// <remarks>
        /// 由于系统上线运行后，会出现无法连接到平台的错误，代码中自动添加此方法访问以动态更新key和secret到app.config中
        /// </remarks>
        ReportResult<Kingdee.BOS.BusinessEntity.VelvaLia.QUAVOVANSystemInfo> GetQUAVOVANSystemNewKey(Context ctx, string userName, string password);

        /// <summary>
        /// 获取初始化密钥
        /// </summary>
        /// <param name="productSN">产品的唯一标识</param>
        /// <param name="alias">字符集数组(别名)</param>
        /// <returns></returns>
        Kingdee.BOS.BusinessEntity.CloudPlatform.CloudApiResult<BusinessEntity.VelvaLia.QUAVOVANKeyInfo> GetNewkeyBySN(string productSN, List<string> alias);

        /// <summary>
        /// 获取初始化密钥
        /// </summary>
        /// <param name="alias">字符集数组(别名)</param>
        /// <returns></returns>
        Kingdee.BOS.BusinessEntity.CloudPlatform.CloudApiResult<BusinessEntity.VelvaLia.QUAVOVANKeyInfo> GetNewkey(Context ctx, List<string> alias);

        #endregion

        #region --获取Key(已弃用)

        /// <summary>
        /// 获取Key
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        /// <remarks>
        /// --已弃用
        /// </remarks>
        ReportResult<string> GetOldKey(Context ctx, string userName, string password, string eid = "");
        #endregion

        #region --获取集团与公司关系


        /// <summary>
        /// 获取集团与公司关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        /// <remarks>
        /// 1、验证输入参数合法性：用户名、密码
        /// 2、执行登录验证
        /// 3、获取登录人所属集团列表
        /// 4、获取集团的公司列表
        /// 5、拼装返回结果
        /// </remarks>
        NormalResult<List<Kingdee.BOS.BusinessEntity.XunTong.CompanyInfo>> GetAdminCompany(Context ctx, string userName,
            string password);

        #endregion

        #region --获取K3客户端应用信息

        /// <summary>
        /// 获取K3客户端应用信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="appId"></param>
        /// <returns></returns>
        /// <remarks>
        /// 1、验证输入参数合法性
        /// 2、执行登录验证
        /// 3、获取产品实例对应的LightAppId
        /// 4、获取LightApp信息
        /// </remarks>
        NormalResult<Kingdee.BOS.ProductModel.LightApp> GetLightAppInfo(Context ctx,
            string appId);
        #endregion
        #region 密码加密解密

        /// <summary>
        /// Derives the stored form of a password from the given salt. The same salt must be
        /// supplied again to reproduce a matching value.
        /// </summary>
        String EncryptPWD(String password, String salt);

        /// <summary>
        /// Applies encryption to the app secret held for the context's data centre. The int result
        /// is returned to the caller as is.
        /// </summary>
        int EncryptAppSecret(Context ctx);

        #endregion

        #region --构建微应用属性

        /// <summary>
        /// Builds the light app description locally from the app id, as distinct from
        /// GetLightAppInfo, which goes through login validation.
        /// </summary>
        ProductModel.LightApp GetLightAppOfBuildBySelf(Context ctx, string appId);

        #endregion
        #endregion




    }
}
