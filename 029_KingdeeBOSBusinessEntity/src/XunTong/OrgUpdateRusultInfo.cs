/*
 * Org update response whose data is a flat ResultItemInfo list rather than a wrapper object.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.XunTong
{
    public class OrgUpdateRusultInfo
    {
        public List<ResultItemInfo> data { get; set; }
        public string error { get; set; }
        public int errorCode { get; set; }
        public bool success { get; set; }
    }
}
