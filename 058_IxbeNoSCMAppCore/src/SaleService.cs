// Written for this build (058's own class whose file is not in the tree; the callers StockLockService,
// UnLockStockByDateBGService, UpdateSalLogisticsInfo name it in namespace IxbeNo.SCM.App.Core).
// Only the members 058 calls are here. BatchUpdateLockQtyAndLockFlag is written from the lock SQL of
// StockLockService (ClearSeorderReserveFlag), GetSellerIdFromUserId with CommonService's operator lookup;
// the other members need sales-order data that nothing in the tree describes, so they refuse with
// NotSupportedException.
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    public class SaleService : ISaleService
    {
        /// <summary>
        /// 更新销售订单行锁库标志: an entry is locked ('1') while a stock lock link (type 4, STK_Inventory)
        /// stands for it, else '0'. Only the flag is written: the order entry's locked-quantity column is
        /// named nowhere in the tree (StockLockService reads locked quantities from the links themselves).
        /// </summary>
        public void BatchUpdateLockQtyAndLockFlag(Context ctx, List<long> entryIds)
        {
            if (entryIds == null || entryIds.Count < 1)
                return;
            string sql = @"UPDATE T_SAL_ORDERENTRY SET FLOCKFLAG = (CASE WHEN EXISTS (SELECT 1 FROM T_PLN_RESERVELINK T2 INNER JOIN T_PLN_RESERVELINKENTRY T3 ON T2.FID = T3.FID
    WHERE T2.FDEMANDFORMID = 'SAL_SaleOrder' AND LTRIM(RTRIM(CONVERT(VARCHAR(36), T_SAL_ORDERENTRY.FENTRYID))) = T2.FDEMANDENTRYID
    AND T3.FLINKTYPE = '4' AND T3.FSUPPLYFORMID = 'STK_Inventory') THEN '1' ELSE '0' END)
WHERE EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@EntryIds, ',', 1)) TMP WHERE TMP.FID = T_SAL_ORDERENTRY.FENTRYID)";
            DBUtils.Execute(ctx, sql, new List<SqlParam> { new SqlParam("@EntryIds", KDDbType.udt_inttable, entryIds.ToArray()) });
        }

        /// <summary>更新快递信息到物料计划 (the sales side's logistics details): not in the tree.</summary>
        public void UpdateLogisticsDeTails(Context ctx, List<Dictionary<string, string>> logisticsInfos)
        {
            throw NotInTree("UpdateLogisticsDeTails");
        }

        /// <summary>销售操作员转换销售员: the user's seller (operator type XSY) in the organisation, 0 when none.</summary>
        public long GetSellerIdFromUserId(Context ctx, long orgId, long userId)
        {
            return new CommonService().GetUserOperatorId(ctx, userId, orgId, "XSY");
        }

        public List<long> GetSellerIdFromUserIdAll(Context ctx, long orgId, long userId)
        {
            throw NotInTree("GetSellerIdFromUserIdAll");
        }

        public void WriteBackOutStockLogisticsInfo(Context ctx, object[] outStockIds, bool isAudit)
        {
            throw NotInTree("WriteBackOutStockLogisticsInfo");
        }

        public void UpdateLockOrManualReserveFlagAndQty(Context ctx, long entryId, decimal lockQty)
        {
            throw NotInTree("UpdateLockOrManualReserveFlagAndQty");
        }

        public void UpdateLockOrManualReserveFlagAndQtyForMFG(Context ctx, long entryId, long baseUnitId, decimal lockQty)
        {
            throw NotInTree("UpdateLockOrManualReserveFlagAndQtyForMFG");
        }

        public void ClearAllLockInfoToOrder(Context ctx)
        {
            throw NotInTree("ClearAllLockInfoToOrder");
        }

        public DynamicObjectCollection GetChangeOrderList(Context ctx, List<long> billIds, string entryTable, string headTable, string formId, string entryEntity)
        {
            throw NotInTree("GetChangeOrderList");
        }

        public DynamicObjectCollection GetNetworkCtrlList(Context ctx, List<long> saleOrderIds, bool excludeSelf)
        {
            throw NotInTree("GetNetworkCtrlList");
        }

        private static NotSupportedException NotInTree(string member)
        {
            return new NotSupportedException("SaleService." + member + ": the sales-order logic of this member is not in this build.");
        }
    }

    /// <summary>
    /// The sales summary report's data builder (its source is not in the tree; SaleServiceForCommon
    /// calls it beside GetCustArrRateRptDataService): refuses.
    /// </summary>
    public class GetSaleCollectRptDataService
    {
        public string GetSaleCollectRptTableName(Context ctx, IxbeNo.Core.SCM.SAL.CheckSalCollectRptCondition condition)
        {
            throw new NotSupportedException("GetSaleCollectRptDataService: the sales summary report builder is not in this build.");
        }
    }
}
