/*
 * Token is typed object, so any token form fits. expireIn, StartTime and EndTime are separate
 * values, and nothing here keeps them consistent.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.ForgetPassword
{
    public class TokenInfo
    {
        public object Token { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public int expireIn { get; set; }

        public string phoneNumber { get; set; }

        public string mailAddress { get; set; }
    }
}
