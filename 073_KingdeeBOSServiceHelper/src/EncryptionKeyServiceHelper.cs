/*
 * Thin static wrappers over the encryption key service: each method gets an IEncyptionKeyService
 * for the given context from ServiceFactory, passes its arguments on unchanged and closes the
 * service in a finally block, so the service is released even when the call throws. No state is
 * kept between calls, and the methods can be called in any order; results and exceptions come
 * straight from the service.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 加密字段相关操作类
    /// </summary>
    public class EncryptionKeyServiceHelper
    {
        /// <summary>
        /// 获取密文秘钥
        /// </summary>
        public static string GetSecretKey(Context ctx, string fid)
        {
            // Each call gets its own service instance; this class never keeps one between calls.
            Kingdee.BOS.Contracts.IEncyptionKeyService service = ServiceFactory.GetService<Kingdee.BOS.Contracts.IEncyptionKeyService>(ctx);
            try
            {
                return service.GetSecretKey(ctx, fid);
            }
            finally
            {
                // The return value has already been computed when this runs, so the caller
                // receives it only after the service has been closed.
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取加密字段秘钥，并放入缓存
        /// </summary>
        /// <param name="throwExp">没有秘钥的情况下是否抛异常</param>
        public static string GetEncryptFieldSecretKeyFromCache(Context ctx, bool throwExp = true)
        {
            Kingdee.BOS.Contracts.IEncyptionKeyService service = ServiceFactory.GetService<Kingdee.BOS.Contracts.IEncyptionKeyService>(ctx);
            try
            {
                // throwExp is passed through as is; per its parameter doc, false means no
                // exception when no key exists, and what comes back then is decided by the
                // service.
                return service.GetEncryptFieldSecretKeyFromCache(ctx, throwExp);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// Passes the secret setting to the service and returns its success flag; this helper does
        /// not check secretSetting first.
        /// </summary>
        public static bool CreateSecretSetting(Context ctx, Kingdee.BOS.Core.Objects.Encrypt.SecretSetting secretSetting)
        {
            Kingdee.BOS.Contracts.IEncyptionKeyService service = ServiceFactory.GetService<Kingdee.BOS.Contracts.IEncyptionKeyService>(ctx);
            try
            {
                return service.CreateSecretSetting(ctx, secretSetting);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// Looks up a secret setting by fid; GetSecretSettingEn below is a separate service call
        /// with the same arguments, not a wrapper around this one.
        /// </summary>
        public static Kingdee.BOS.Core.Objects.Encrypt.SecretSetting GetSecretSetting(Context ctx, string fid)
        {
            Kingdee.BOS.Contracts.IEncyptionKeyService service = ServiceFactory.GetService<Kingdee.BOS.Contracts.IEncyptionKeyService>(ctx);
            try
            {
                return service.GetSecretSetting(ctx, fid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static Kingdee.BOS.Core.Objects.Encrypt.SecretSetting GetSecretSettingEn(Context ctx, string fid)
        {
            Kingdee.BOS.Contracts.IEncyptionKeyService service = ServiceFactory.GetService<Kingdee.BOS.Contracts.IEncyptionKeyService>(ctx);
            try
            {
                return service.GetSecretSettingEn(ctx, fid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// Returns the service's answer on whether a field encryption key exists, opening and
        /// closing its own service instance like the other wrappers.
        /// </summary>
        public static bool ExistFieldEncryptKey(Context ctx)
        {
            Kingdee.BOS.Contracts.IEncyptionKeyService service = ServiceFactory.GetService<Kingdee.BOS.Contracts.IEncyptionKeyService>(ctx);
            try
            {
                return service.ExistFieldEncryptKey(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// Asks the service to reset the root secret key and returns its flag; this helper clears
        /// and refreshes nothing afterwards.
        /// </summary>
        public static bool ReSetRootSecretKey(Context ctx)
        {
            Kingdee.BOS.Contracts.IEncyptionKeyService service = ServiceFactory.GetService<Kingdee.BOS.Contracts.IEncyptionKeyService>(ctx);
            try
            {
                return service.ReSetRootSecretKey(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
