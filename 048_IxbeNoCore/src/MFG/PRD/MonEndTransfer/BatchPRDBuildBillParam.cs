/*
 * Holds organization, stock and location ids, out and in dates and an adjust type string, with no
 * logic.
 */
using System;

namespace IxbeNo.Core.MFG.PRD.MonEndTransfer
{
    public class BatchPRDBuildBillParam
    {
        public long prdOrgId { get; set; }

        public long stockId { get; set; }

        public long stockLocId { get; set; }

        public DateTime transOutDate { get; set; }

        public DateTime transInDate { get; set; }

        public string adjustType { get; set; }
    }
}
