/*
 * Request helper that keeps an OAuth token object. Its SyncRequest overload passes that token to
 * the base request call, so callers supply only the URL, HTTP method and parameters.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Weibo
{
    public class KDOAuthBase : KDOAuthBaseRequest
    {
        /// <summary>
        /// token信息
        /// </summary>
        public KDOAuthInfo oauthkey;

        public KDOAuthBase(KDOAuthInfo authkey)
        {
            this.oauthkey = authkey;
        }       
        /// <summary>
        /// 同步请求。
        /// </summary>
        /// <param name="strUrl">请求的地址。</param>
        /// <param name="httpMethod">HTTP请求方式。</param>
        /// <param name="listParam">List类型的参数。</param>
        /// <returns>请求结果。</returns>
        public string SyncRequest(string strUrl, string httpMethod, List<KDWeiboHttpParameter> listParam, string ParamString)
        {
            // This forwards to the base SyncRequest overload that takes the token explicitly,
            // passing oauthkey as it is read at call time.
            return SyncRequest(strUrl, httpMethod, this.oauthkey, listParam, ParamString);
        }

    }
}
