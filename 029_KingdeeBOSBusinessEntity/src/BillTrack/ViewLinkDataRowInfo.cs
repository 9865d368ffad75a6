/*
 * Plain holder for one linked row: entity key, bill id and entity id, all set by the constructor.
 */
namespace Kingdee.BOS.BusinessEntity.BillTrack
{
    public class ViewLinkDataRowInfo
    {
        public string EntityKey { get; set; }

        public long BillId { get; set; }

        public long EntityId { get; set; }

        public ViewLinkDataRowInfo(string entityKey, long billId, long entityId)
        {
            this.EntityKey = entityKey;
            this.BillId = billId;
            this.EntityId = entityId;
        }
    }
}
