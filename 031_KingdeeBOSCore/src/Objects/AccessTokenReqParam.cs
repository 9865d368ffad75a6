/*
 * Request and response shapes for getting an access token. The request bundles the user, the app
 * credentials, the tenant and the account. The response returns a status, an error, the token with
 * its lifetime, and extra data.
 */
namespace Kingdee.BOS.Core.Objects
{
    public class AccessTokenReqParam
    {
        /// <summary>
        /// Sets language to zh_CN and usertype to UaerName. Both other constructors chain here, so
        /// these values hold unless a later assignment replaces them.
        /// </summary>
        public AccessTokenReqParam()
        {
            this.language = "zh_CN";
            this.usertype = "UaerName";
        }

        public AccessTokenReqParam(string user, string appId, string appSecuret, string tenantid, string accountId, string accountname)
            : this()
        {
            this.user = user;
            this.appId = appId;
            this.appSecuret = appSecuret;
            this.tenantid = tenantid;
            this.accountId = accountId;
            this.accountName = accountname;
        }

        /// <summary>
        /// Chains through the six-argument constructor, which already leaves usertype as UaerName,
        /// so only the language assignment changes the result and replaces zh_CN.
        /// </summary>
        public AccessTokenReqParam(string user, string appId, string appSecuret, string tenantid, string accountId, string accountname, string language)
            : this(user, appId, appSecuret, tenantid, accountId, accountname)
        {
            this.usertype = "UaerName";
            this.language = language;
        }

        public string user { get; set; }
        public string appId { get; set; }
        public string appSecuret { get; set; }
        public string tenantid { get; set; }
        public string accountId { get; set; }
        public string accountName { get; set; }
        public string usertype { get; set; }
        public string language { get; set; }
    }

    public class AccessTokenRsp
    {
        public bool Status { get; set; }
        public string ErrorCode { get; set; }

        public string Message { get; set; }

        public string Access_Token { get; set; }
        public int Expires_In { get; set; }

        public AccTokenData data { get; set; }
    }
}
