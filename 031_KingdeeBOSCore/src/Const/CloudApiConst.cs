/*
 * Builds the addresses of cloud web pages as read-only static properties. ReadTips and KingdeeHub
 * join a configured base from KDConfiguration.Current with a fixed path on every read, so a
 * changed setting shows up on the next access. OpenBusinessGuide always returns one fixed address.
 */
using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Core.Const
{
    public static class CloudApiConst
    {
        #region 蜂网首页Url
        /// <summary>
        /// 学院
        /// </summary>
        public static string ReadTips
        {
            get
            {
                // The path is added after a slash, so MCloudDomain is expected to have no trailing
                // slash of its own.
                string str = string.Format("{0}/club/auth/login", KDConfiguration.Current.MCloudDomain);
                return str;
            }
        }
        /// <summary>
        /// 云服务指南
        /// </summary>
        public static string OpenBusinessGuide
        {
            get
            {
                string str = "https://vip.example/school/serviceSupport";
                return str;
            }
        }

        /// <summary>
        /// 通行证登录页面
        /// </summary>
        public static string KingdeeHub
        {
            get
            {
                // This uses the MCloudOpenAPI base, not MCloudDomain, and puts a slash in front of
                // the path.
                string str = string.Format("{0}/auth/user/onelogin", KDConfiguration.Current.MCloudOpenAPI);
                return str;
            }
        }
        #endregion
    }
}
