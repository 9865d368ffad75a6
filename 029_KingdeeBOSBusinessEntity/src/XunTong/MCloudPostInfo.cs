/*
 * Posted message envelope: an action name, timestamp, nonce and signature that accompany a data
 * string.
 */
namespace Kingdee.BOS.BusinessEntity.XunTong
{
    public class MCloudPostInfo
    {
        public string action { get; set; }
        public long timestamp { get; set; }
        public string nonce { get; set; }
        public string signature { get; set; }
        public string data { get; set; }
    }
}
