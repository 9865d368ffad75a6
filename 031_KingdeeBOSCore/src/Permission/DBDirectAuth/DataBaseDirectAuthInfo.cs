/*
 * Pairs an object identifier with a list of direct-authorization database records.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission.DBDirectAuth
{
    public class DataBaseDirectAuthInfo
    {
        public string ObjectId { get; set; }

        public List<DirectAuthDBInfo> dbList { get; set; }
    }
}
