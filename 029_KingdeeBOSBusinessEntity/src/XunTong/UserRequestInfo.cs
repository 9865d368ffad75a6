/*
 * Batch request carrying UserInfo persons for one eid and data center.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.XunTong
{
    public class UserRequestInfo
    {
        public string eid { get; set; }
        public string dataCenterId { get; set; }
        public List<UserInfo> persons { get; set; }
    }
}
