/*
 * Records a subsystem a user used on a date; FGroupKey is rebuilt on each read as user id,
 * underscore and the date in yyyy-MM-dd.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.UserOnline
{
    public class UserUsedModule
    {
        public Int64 FId { get; set; }

        public Int64 FUserId { get; set; }

        public DateTime FDate { get; set; }

        public String FGroupKey { get { return string.Format("{0}_{1}", FUserId, FDate.ToString("yyyy-MM-dd")); } }

        public string FSubSys { get; set; }
    }
}
