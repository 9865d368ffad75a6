/*
 * Batch SMS result: the CloudApiInfo envelope plus a detail list that gives, per phone number, its
 * own error code, description, fee and SMS id.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudPlatform
{
    public class CloudSMSMutliResulteInfo : CloudApiInfo
    {
        public List<Detail> detail { get; set; }
    }

    public class Detail
    {
        public int errcode { get; set; }
        public string desc { get; set; }
        public string phone { get; set; }
        public int fee { get; set; }
        public string smsid { get; set; }
    }

}
