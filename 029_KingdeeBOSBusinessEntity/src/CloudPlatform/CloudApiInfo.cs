/*
 * Common result envelope of an integer error code and two description strings, inherited by the
 * cloud result types.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.CloudPlatform
{
    [Serializable]
    public class CloudApiInfo
    {
        public int errcode { get; set; }
        public string description { get; set; }

        public string description_cn { get; set; }
    }
}
