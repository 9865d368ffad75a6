using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.CloudPlat
{
    /// <summary>
    /// Binds tenant users to cloud accounts. Most calls return raw JSONObject payloads, so callers
    /// must read any success or failure from the JSON content itself. An identity string links
    /// UnBind, GetAuthCodeByIdentity and RefreshIdentity, and GetUserIdentity looks it up by user
    /// id.
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface ICloudAccountService
    {
        /// <summary>
        /// 创建asapp
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        ResultInfo<JSONObject> CreateAccountServiceApp(Context ctx);
        /// <summary>
        /// 拉取人云账号应用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="productIdJsobj"></param> 
        /// <returns></returns>
        ResultInfo<JSONObject> GetAccountServiceApp(Context ctx, JSONObject productIdJsobj);
        /// <summary>
        /// 发送手机验证码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="phoneNum"></param>
        /// <returns></returns>
        JSONObject SendVCode(Context ctx,string phoneNum);
        /// <summary>
        /// 绑定租户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="phoneNum"></param>
        /// <param name="vcode"></param>
        /// <returns></returns>
        JSONObject BindCloudAccount(Context ctx, string phoneNum, string vcode);

        /// <summary>
        /// 解绑租户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="erpId"></param>
        /// <param name="identity"></param>
        /// <returns></returns>
        JSONObject UnBindCloudAccount(Context ctx, long erpId, string identity);

        /// <summary>
        /// 验证身份
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        JSONObject VerifyIdentity(Context ctx, JSONObject body);

        /// <summary>
        /// 根据身份信息获取授权码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="identity"></param>
        /// <returns></returns>
        string GetAuthCodeByIdentity(Context ctx, string identity);
        /// <summary>
        /// 刷新身份令牌
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="identity"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        JSONObject RefreshIdentity(Context ctx, string identity, long userId);
        /// <summary>
        /// 获取SsoUrl
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="redirecturl">跳转url</param>
        /// <returns></returns>
        string GetSsoUrl(Context ctx,long userId, string redirecturl);
        /// <summary>
        /// 拉取人云账号应用
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        ResultInfo<JSONObject> GetDbAccountServiceApp(Context ctx);
        /// <summary>
        /// 批量解绑租户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="erpIdList"></param>
         void BatchUnBindCloudAccount(Context ctx, List<long> erpIdList);
        /// <summary>
        /// 获取业务账户库身份标识
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        string GetUserIdentity(Context ctx, long userId);
    }
}
