/*
 * Records one allocated row: its entry id, the source id and creating organization, and the
 * downstream id and using organization.
 */
namespace Kingdee.BOS.Core.BaseData
{
    public class AllocatedData
    {
        //单据体ID
        public string EntryId { get; set; }

        //来源ID
        public string SourceId { get; set; }

        //来源组织
        public long CreateOrgId { get; set; }

        //下游单据体ID
        public string DestId { get; set; }

        //下游组织
        public long UseOrgId { get; set; }
    }
}
