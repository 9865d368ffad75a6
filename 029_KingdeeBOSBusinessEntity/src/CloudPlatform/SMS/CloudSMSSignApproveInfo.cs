/*
 * Flat record of one signature approval entry. ctime is a plain int, so converting it to a date is
 * left to the caller, and sid is an int while the request types carry it as a string.
 */
namespace Kingdee.BOS.BusinessEntity.CloudPlatform.SMS
{
    public class CloudSMSSignApproveInfo//审核信息
    {

        public int id { get; set; }
        public int uid { get; set; }
        public int project_id { get; set; }
        public int dev_id { get; set; }
        public int sid { get; set; }
        public string signature { get; set; }
        public int ctime { get; set; }
        public string approve { get; set; }
        public int state { get; set; }
        public string description { get; set; }
    }
}
