/*
 * One reserve release caused by an outbound stock row: the link object, the outbound row info, the
 * supply organization and the released quantities, all unset by default.
 */
using System;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PLN.Reserved
{
    [Serializable]
    public class OutStockReleaseRow    
    {
        public DynamicObject ReleaseLink { get; set; }

        public OriBillInfo OutStockRowInfo { get; set; }

        public long SupplyOrgId { get; set; }

        public decimal ReleaseQty { get; set; }

        public decimal SecInvQty { get; set; }
    }
}
