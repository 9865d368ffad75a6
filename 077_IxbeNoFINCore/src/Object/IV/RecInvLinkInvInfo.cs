/*
 * Pairs an int record id and an int settlement organisation id with a linked bill's long id,
 * number and form id. The constructor sets all five values, and the public setters allow later
 * changes.
 */
namespace IxbeNo.FIN.Core.Object.IV
{
    public class RecInvLinkInvInfo
    {
        public RecInvLinkInvInfo(int recInvId, int settleOrgId, long billId, string billNo, string formId)
        {
            this.recInvId = recInvId;
            this.settleOrgId = settleOrgId;
            this.billId = billId;
            this.billNo = billNo;
            this.formId = formId;
        }
        
        public int recInvId { get; set; }

        public int settleOrgId { get; set; }
        
        public long billId { get; set; }

        public string billNo { get; set; }
        
        public string formId { get; set; }
    }
}
