/*
 * Reads and maintains public account data and account keys through static methods. Each method
 * resolves an IPublicAccountService from ServiceFactory, forwards the context and any id, and
 * closes the service in finally. Lookups take a numeric id for the account object but a string id
 * for the key. UpdateAccountKey, QueryOrCreateBaseSecretKey and EncryptAccountKey take only the
 * context, so their scope is set by the context alone.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// <para>功能描述: 公共帐套ServiceHelper</para>
    /// </summary>
    public  class PublicAccountServiceHelper
    {
        /// <summary>
        /// 通过帐套ID获取 所属公共帐套DynamicObject
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static DynamicObject GetPublicAccountByID(Context ctx, long id)
        {
            IPublicAccountService service = ServiceFactory.GetService<IPublicAccountService>(ctx);
            try
            {
                // id is a long here, while GetAccountKeyByID below takes the account id as a
                // string.
                return service.GetPublicAccountByID(ctx, id);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 根据帐套ID获取 所属公共帐套的密钥
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetAccountKeyByID(Context ctx, string Accountid)
        {
            IPublicAccountService service = ServiceFactory.GetService<IPublicAccountService>(ctx);
            try
            {
                // The key string is returned to the caller exactly as the service gives it, with
                // no caching in this class.
                return service.GetAccountKeyByID(ctx, Accountid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 更新公共帐套
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static void UpdateAccountKey(Context ctx)
        {
            IPublicAccountService service = ServiceFactory.GetService<IPublicAccountService>(ctx);
            try
            {
                // No result comes back, so a failed update is visible only as an exception after
                // the service has been closed.
                service.UpdateAccountKey(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 查询或更新 公共帐套密钥
        /// </summary>
        /// <param name="ctx"></param>
        public static bool QueryOrCreateBaseSecretKey(Context ctx)
        {
            IPublicAccountService service = ServiceFactory.GetService<IPublicAccountService>(ctx);
            try
            {
                // The bool is the service's own answer and is returned without interpretation.
                return service.QueryOrCreateBaseSecretKey(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 加密所有帐套密钥 主线使用
        /// </summary>
        /// <param name="ctx"></param>
        public static int EncryptAccountKey(Context ctx)
        {
            IPublicAccountService service = ServiceFactory.GetService<IPublicAccountService>(ctx);
            try
            {
                // The int result is returned as the service computes it; no retry or check happens
                // here.
                return service.EncryptAccountKey(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
