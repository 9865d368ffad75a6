/*
 * Serializable holder for an OAuth2 token response: access token, lifetime, refresh token.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.OAuth2
{
    [Serializable()]
    public class OAuthApiInfo
    {
        public String access_token { get; set; }

        public double expires_in { get; set; }

        public string refresh_token { get; set; }

    }
}
