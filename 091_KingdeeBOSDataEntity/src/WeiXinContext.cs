/*
 * Plain serializable holder for an account type and the identifiers that accompany a call, with no
 * validation on any property.
 */
namespace Kingdee.BOS
{
    /// <summary>
    /// 微信调用信息
    /// </summary>
    [System.Serializable]
    public class WeiXinContext
    {
        /// <summary>
        /// 公众号类型
        /// </summary>
        public WeiXinAccountType AccType
        {
            get;
            set;
        }

        /// <summary>
        /// 企业微信ID或公众号APPID
        /// </summary>
        public string AppID
        {
            get;
            set;
        }

        /// <summary>
        /// 企业微信UserID
        /// </summary>
        public string UserID
        {
            get;
            set;
        }

        /// <summary>
        /// 公众号OpenID
        /// </summary>
        public string OpenID
        {
            get;
            set;
        }

        public string AgentID
        {
            get;
            set;
        }
    }
}
