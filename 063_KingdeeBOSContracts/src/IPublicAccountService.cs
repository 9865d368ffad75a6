using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 公共账户的服务接口
    /// </summary>
    public interface IPublicAccountService
    {
        /// <summary>
        /// 根据服务ID获取相关信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id">服务ID</param>
        /// <returns></returns>
        DynamicObject GetPublicAccountByID(Context ctx, long id);
        
        /// <summary>
        /// 根据服务ID获取公共账户的秘钥
        /// </summary>
        string GetAccountKeyByID(Context ctx, string Accountid);

        /// <summary>
        /// 更新公共账户秘钥
        /// </summary>
        void UpdateAccountKey(Context ctx);

        /// <summary>
        /// 从数据库获取当前的业审公共账户信息
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <returns>
        /// Item1：是否可以开启业审，
        /// Item2：获取失败的原因，
        /// Item3：公共账户Id
        /// </returns>
        Tuple<bool, string, string> GetBusinessApprovalPublicAcct(Context ctx);

        /// <summary>
        /// 查询或创建基础的秘钥
        /// </summary>
        /// <param name="ctx"></param>
        bool QueryOrCreateBaseSecretKey(Context ctx);

        /// <summary>
        /// 加密公共账户秘钥
        /// </summary>
        /// <param name="ctx"></param>
        int EncryptAccountKey(Context ctx);

        /// <summary>
        /// 得到明文
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="historyStoragePlaintext"></param>
        /// <param name="ciphertext"></param>
        /// <returns></returns>
        string GetPlaintext(Context ctx, string historyStoragePlaintext, string ciphertext);
    }
}
