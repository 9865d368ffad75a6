/*
 * Holds one user's online record for a date: ids, account, name, a single-character forbidden
 * flag, login times and online, offline and continuous durations as doubles. Logout, continued
 * login and logout, and last login times are nullable, so they may be absent.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.UserOnline
{
    public class UserOnlineDetail
    {
        public Int64 FID { get; set; }

        public Int64 FUserId { get; set; }

        public String FUserAccount { get; set; }

        public String FUserName { get; set; }

        public Char FIsForbidden { get; set; }

        public DateTime FDate { get; set; }

        public DateTime FLoginTime { get; set; }

        public DateTime? FLogoutTime { get; set; }

        public DateTime? FConLoginTime { get; set; }

        public DateTime? FConLogoutTime { get; set; }

        public DateTime? FLoginTimeLast { get; set; }

        public Double FOnlineDuration { get; set; }

        public Double FOfflineDuration { get; set; }

        public Double FContinueOnlineDuration { get; set; }

        public String FAppGroups { get; set; }
    }
}
