/*
 * Records the status string of one guide form within one organization.
 */
namespace Kingdee.BOS.BusinessEntity.InitImplementation
{
    public class InitGuideStatus
    {
        public string GuideFormId { get; set; }
        public string Status { get; set; }
        public int OrgID { get; set; }
    }
}
