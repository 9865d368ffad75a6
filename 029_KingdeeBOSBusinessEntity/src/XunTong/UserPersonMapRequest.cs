/*
 * Batch request that sends a list of user-to-person mappings for one eid and data center.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm;
using Kingdee.BOS;
namespace Kingdee.BOS.BusinessEntity.XunTong
{
    public class UserPersonMapRequest
    {
        public string eid { get; set; }
        public string dataCenterId { get; set; }
        public List<UserPersonMapInfo> mapping { get; set; }
    }
}
