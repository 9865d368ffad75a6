/*
 * Holds the result of a query for synced users: an error code, a description and a list of
 * per-user detail records.
 */
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.UserManager
{
    //查询已同步用户 返回
    public class SyncRegUserResult
    {
        public int errcode { get; set; }

        public string description { get; set; }

        public List<SyncRegUseDetail> data { get; set; }
    }

    /// <summary>
    /// Same fields as RegMemberInfo minus is_remove_network, plus position and reason; its strings
    /// are auto-properties, so unset ones read null.
    /// </summary>
    public class SyncRegUseDetail
    {
        public string birthday { get; set; }

        public string department { get; set; }

        public string email { get; set; }

        public string erp_account { get; set; }

        public int gender { get; set; }

        public string idno { get; set; }

        public int is_delete { get; set; }

        public string mid { get; set; }

        public string name { get; set; }

        public string phone { get; set; }

        public string position { get; set; }

        public string prod_group { get; set; }

        public string reason { get; set; }

        public int status { get; set; }

        public int uid { get; set; }
    }
}
