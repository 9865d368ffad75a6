/*
 * Plain holder for one business-flow row: an entity key, an entity id and a flow id, all set by
 * the constructor.
 */
namespace Kingdee.BOS.BusinessEntity.BillTrack
{
    public class ViewBusinessFlowRowInfo
    {
        public string EntityKey { get; set; }

        public long EntityId { get; set; }

        public string FlowId { get; set; }

        public ViewBusinessFlowRowInfo(string entityKey, long entityId, string flowId)
        {
            this.EntityKey = entityKey;
            this.EntityId = entityId;
            this.FlowId = flowId;
        }
    }
}
