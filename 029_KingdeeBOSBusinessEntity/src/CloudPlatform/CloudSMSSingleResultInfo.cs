/*
 * Its description_cn hides the inherited one, so code that reads through a CloudApiInfo reference
 * sees the base value instead.
 */
namespace Kingdee.BOS.BusinessEntity.CloudPlatform
{
    public class CloudSMSSingleResultInfo : CloudApiInfo
    {
        public string description_cn { get; set; }

        public int fee { get; set; }

        public string smsid { get; set; }
    }
}
