/*
 * Request and response shapes for getting an app token. The request carries the app ID and secret,
 * and the response wraps the token data with a state string.
 */
namespace Kingdee.BOS.Core.Objects
{
    public class AppTokenReqParam
    {
        public AppTokenReqParam(string appId, string appSecuret)
        {
            this.appId = appId;
            this.appSecuret = appSecuret;
        }
        public string appId { get; set; }
        public string appSecuret { get; set; }
    }

    public class AppTokenRsp
    {
        public AppTokenData data { get; set; }

        public string state { get; set; }
    }

    public class AppTokenData
    {
        public string app_token { get; set; }
        /// <summary>
        /// success is a string rather than a bool, so callers must compare its text.
        /// </summary>
        public string success { get; set; }
        public string error_code { get; set; }
        public string error_desc { get; set; }
        public long expire_time { get; set; }
    }
}
