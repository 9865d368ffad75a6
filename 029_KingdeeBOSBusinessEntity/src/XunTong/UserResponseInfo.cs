/*
 * User sync response: success flag, error text and code, with item results held as a
 * ResultItemInfo list.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm;
using Kingdee.BOS;

namespace Kingdee.BOS.BusinessEntity.XunTong
{
    public class UserResponseInfo
    {
        public bool success { get; set; }  //true/false
        public string error { get; set; }
        public int errorCode { get; set; }
        public List<ResultItemInfo> data { get; set; }
    }
}
