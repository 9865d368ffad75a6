/*
 * Plain data record holding fid, linkId, loginCount, permitcount, fentity and a long timestamp.
 * Numbers that are never set stay 0.
 */
namespace Kingdee.BOS.BusinessEntity.ThirdSystem.SimplePassport
{
    public class SimplePassportEntityInfo
    {
        public int fid { get; set; }

        public string linkId { get; set; }

        public int loginCount { get; set; }

        public int permitcount { get; set; }

        public int fentity { get; set; }

        public long timestamp { get; set; }
    }
}
