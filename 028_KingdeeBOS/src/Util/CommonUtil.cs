using Kingdee.BOS.Configuation.EncryptConfiguration;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 公共工具
    /// </summary>
    public static class CommonUtil
    {
        /// <summary>
        /// 密钥类配置项：先取加密配置，没有时取appSettings；都没有时为空串
        /// </summary>
        public static string GetTypeKeyConfig(string key)
        {
            return EncryptConfigurationUtils.GetValue(key);
        }

        private static string kdServiceSite;

        /// <summary>
        /// 客户端默认访问的服务站点：未设置时取配置项KDServiceSite
        /// </summary>
        public static string KDServiceSite
        {
            get { return kdServiceSite ?? (kdServiceSite = GetTypeKeyConfig("KDServiceSite")); }
            set { kdServiceSite = value; }
        }

        /// <summary>
        /// 应答是否需要解压
        /// </summary>
        public static string ResponseUnzip { get; set; }

        /// <summary>
        /// 服务的租户ID
        /// </summary>
        public static string KDServiceTenanID { get; set; }

        public static void SetServiceSite(string url)
        {
            KDServiceSite = url;
        }

        public static void SetServiceTenanID(string tenanID)
        {
            KDServiceTenanID = tenanID;
        }
    }
}
