using Kingdee.BOS.Core.Objects.Encrypt;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 根密钥服务类
    /// </summary>
    public interface IEncyptionKeyService
    {
         /// <summary>
        /// 获取特定受控对象的根密钥
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="fid">受控对象标识</param>
        /// <returns></returns>
        string GetSecretKey(Context ctx, string fid);

        /// <summary>
        /// 作用域为全局，从缓存中取出加密字段的根密钥
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="throwExp"></param>
        /// <returns></returns>
        string GetEncryptFieldSecretKeyFromCache(Context ctx, bool throwExp = true);
        /// <summary>
        /// 创建根密钥
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="secretSetting">安全设置对象</param>
        /// <returns></returns>
        bool CreateSecretSetting(Context ctx, SecretSetting secretSetting);  

       /// <summary>
        /// 获取安全设置对象
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="fid">受控对象标识</param>
        /// <returns></returns>
        SecretSetting GetSecretSetting(Context ctx, string fid);

        /// <summary>
        /// 获取特定受控对象根密钥格式化结果
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="fid">受控对象标识</param>
        /// <returns></returns>
        SecretSetting GetSecretSettingEn(Context ctx, string fid);

         /// <summary>
        /// 判断是否已经创建根密钥
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <returns></returns>
        bool ExistFieldEncryptKey(Context ctx);

        /// <summary>
        /// 重新执行获取根密钥逻辑
        /// </summary>
        bool ReSetRootSecretKey(Context ctx);
    }
}
