// Assembly IxbeNo.SCM.Contracts (part 102): the sales service contract as 058 calls it (through
// ServiceFactory.GetSaleService and ServiceHelper.GetService<ISaleService>); members: those 058 calls.
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.Contracts
{
    public interface ISaleService
    {
        /// <summary>The seller of the sales organisation that the user operates as.</summary>
        long GetSellerIdFromUserId(Context ctx, long orgId, long userId);

        /// <summary>The user's sellers in every available sales group of the organisations that use them.</summary>
        List<long> GetSellerIdFromUserIdAll(Context ctx, long orgId, long userId);

        /// <summary>Writes the logistics state of the outbound-stock bills back to them.</summary>
        void WriteBackOutStockLogisticsInfo(Context ctx, object[] outStockIds, bool isAudit);

        void UpdateLockOrManualReserveFlagAndQty(Context ctx, long entryId, decimal lockQty);

        void UpdateLockOrManualReserveFlagAndQtyForMFG(Context ctx, long entryId, long baseUnitId, decimal lockQty);

        /// <summary>Sets the lock state of the sales-order entries from their stock lock links.</summary>
        void BatchUpdateLockQtyAndLockFlag(Context ctx, List<long> entryIds);

        void ClearAllLockInfoToOrder(Context ctx);

        /// <summary>The change rows (FID, FSALORDERID, FCHANGEFLAG) of the documents' upstream sales orders.</summary>
        DynamicObjectCollection GetChangeOrderList(Context ctx, List<long> billIds, string entryTable, string headTable, string formId, string entryEntity);

        /// <summary>The network-control rows (FINTERID, FOPERATIONDESC) held on the sales orders.</summary>
        DynamicObjectCollection GetNetworkCtrlList(Context ctx, List<long> saleOrderIds, bool excludeSelf);
    }
}
