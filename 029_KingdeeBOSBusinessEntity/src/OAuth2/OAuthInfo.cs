/*
 * Per-user OAuth record holding the access and refresh tokens with their expiry, last-refresh and
 * creation times.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.OAuth2
{
    public class OAuthInfo
    {

        public long userid { get; set; }

        public string accesstoken { get; set; }

        public DateTime expiresdate { get; set; }

        public string refreshtoken { get; set; }

        public DateTime lastrefreshdate { get; set; }

        public DateTime createdate { get; set; }
    }
}
