/*
 * Records one header row: its id, source id and creating organization.
 */
namespace Kingdee.BOS.Core.BaseData
{
    public class AllocatedMainData
    {
        //单据头ID
        public string Id { get; set; }
        //来源ID
        public string SourceId { get; set; }

        //来源组织
        public long CreateOrgId { get; set; }
    }
}
