/*
 * Serializable holder for a user's third-party passport id, access token, expiry value and
 * modification date, with no logic.
 */
using System;

namespace Kingdee.BOS.BusinessEntity
{
    /// <summary>
    /// 三方通行证的token实体
    /// </summary>
    [Serializable]
    public class UserPassportInfo
    {
        public Int64 UserID { get; set; }

        public string PassportID { get; set; }

        public string AccessToken { get; set; }

        public int ExpireIn { get; set; }

        public DateTime ModifiedDate { get; set; }
    }
}
