/*
 * Demand data policy for the STK_TRANSFERAPPLY form, with no stock field hook and no extra filter
 * fields. Its select list computes the open quantity in SQL from the base quantity and three
 * adjustment columns. After the query runs, AfterExcute loads each entry's transfer type,
 * organizations and stocks with a second SQL query. It then removes result rows whose outbound and
 * inbound sides do not meet the planning range rules, before the inherited AfterExcute runs on the
 * filtered rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    /// <summary>
    /// 调拨申请 订单策略
    /// </summary>
    public class TRANSFERAPPLYDataPolicy : AbstractDemandDataPolicy
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="context"></param>
        public TRANSFERAPPLYDataPolicy(DataPolicyContext context) : base(context) { }
        /// <summary>
        /// 单据类型字段
        /// </summary>
        protected override Field BillTypeField => TargetFormMetadata.BusinessInfo.GetField("FBillTypeID");

        /// <summary>
        /// 日期字段
        /// </summary>
        protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FDate");

        /// <summary>
        /// 物料字段
        /// </summary>
        protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMATERIALID");

        /// <summary>
        /// 组织字段
        /// </summary>
        protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FStockOrgId");

        /// <summary>
        /// 仓库
        /// </summary>
        protected override Field StockField => null;

        /// <summary>
        /// 需要的单据字段
        /// </summary>
        protected override List<string> NeedSelectFilterFields => null;

        /// <summary>
        /// 单据元数据
        /// </summary>
        protected override string TargetFormId => "STK_TRANSFERAPPLY";

        /// <summary>
        /// 需求单据MRP模型编码
        /// </summary>
        protected override string MrpMdlNumber => "MRP_DP_TFA_D";

        /// <summary>
        /// 动态构造sql得到的列
        /// </summary>
        protected override List<string> SelectedItems
        {
            // Entry columns come from FEntity, so each result row is one application entry line.
            get {
                List<string> selectedItems = base.SelectedItems;
                selectedItems.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));
                selectedItems.Add(string.Format("{0} AS {1}", "FEntity_FSeq", ResultStandar.Seq));
                selectedItems.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));
                selectedItems.Add(string.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));
                selectedItems.Add(string.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));
                selectedItems.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));
                selectedItems.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));
                selectedItems.Add(string.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));
                selectedItems.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                // The quantity is computed by the database. For example, 100 - 30 + 5 + 0 gives
                // 75, and the same expression is used for demand below.
                selectedItems.Add(string.Format("{0} AS {1}", "FBASEQTY-FNOTransOutReBaseQty+FRETransOutBaseQty+FNOTransInLoBaseQty", ResultStandar.BusinessQty));
                // The executed quantity is always 0 for this form.
                selectedItems.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));
                selectedItems.Add(string.Format("{0} AS {1}", "FBASEQTY-FNOTransOutReBaseQty+FRETransOutBaseQty+FNOTransInLoBaseQty", ResultStandar.DemandQty));

                return selectedItems;
            }
        }
        /// <summary>
        /// Filtering is skipped for an empty result and must happen before base.AfterExcute so that
        /// later steps see only the kept rows.
        /// </summary>
        public override void AfterExcute()
        {
            if (!ListUtils.IsEmpty(this.RawResult))
            {
                RepairTransAppDatas();
            }
            base.AfterExcute();
        }

        /// <summary>
        /// 修正调拨申请数据
        /// </summary>
        private void RepairTransAppDatas()
        {
            // Rows without an entry id contribute 0, and duplicate ids are collapsed so each entry
            // is queried once.
            long[] entryIds = this.RawResult.Select(s => s.GetDynamicValue(ResultStandar.EntryId, 0L)).Distinct().ToArray();
            if (ListUtils.IsEmpty(entryIds))
            {
                return;
            }
            // Builds a table source over the @EntryIds parameter with a size hint equal to the id
            // count, so the query can join on it.
            string entryIdsInWhereCondition = StringUtils.GetSqlWithCardinality(entryIds.Distinct().Count(), "@EntryIds", 1, true);
            // Returns one row per application entry, with its header transfer type, outbound and
            // inbound organizations and stocks, and each stock's MRP flag defaulted to '0'.
            string str = $@" 
SELECT T0.FTRANSTYPE, T1.FENTRYID, T1.FSTOCKORGID, T1.FSTOCKID, T1.FSTOCKORGINID, T1.FSTOCKINID, 
ISNULL(TBSO.FALLOWMRPPLAN, '0') AS FALLOWMRPPLANO, ISNULL(TBSI.FALLOWMRPPLAN, '0') AS FALLOWMRPPLANI 
FROM T_STK_STKTRANSFERAPPENTRY T1 
INNER JOIN {entryIdsInWhereCondition} TT ON TT.FID=T1.FENTRYID 
INNER JOIN T_STK_STKTRANSFERAPP T0 ON T0.FID=T1.FID 
LEFT JOIN T_BD_STOCK TBSO ON TBSO.FSTOCKID=T1.FSTOCKID 
LEFT JOIN T_BD_STOCK TBSI ON TBSI.FSTOCKID=T1.FSTOCKINID 
";
            var sqlParams = new List<SqlParam>();
            // The ids are passed as one integer table parameter instead of being written into the
            // SQL text.
            sqlParams.Add(new SqlParam("@EntryIds", KDDbType.udt_inttable, entryIds));
            DynamicObjectCollection dynamicObjects = AppServiceContext.DBService.ExecuteDynamicObject(this.DataPolicyContext.Context, str, null, null, System.Data.CommandType.Text, sqlParams.ToArray());
            if (ListUtils.IsEmpty(dynamicObjects))
            {
                return;
            }

            // The planning stock ids go into a set for fast membership checks inside the loop.
            var stocks = new HashSet<long>(this.DataPolicyContext.QueryParameter.StockId);
            // Keyed by entry id; if an entry returned several rows, only the first one is kept.
            var dic = dynamicObjects.GroupBy(g => g.GetDynamicValue("FEntryId", 0L)).ToDictionary(d => d.Key, v => v.First());
            // Walks backwards so that RemoveAt does not shift rows that have not been visited yet.
            for (int i = this.RawResult.Count - 1; i >= 0; i--)
            {
                var dy = this.RawResult[i];
                var entryId = Convert.ToInt64(dy.GetDynamicValue(ResultStandar.EntryId, 0L));
                // Rows whose entry was not returned by the query are kept unchanged.
                if (dic.TryGetValue(entryId, out DynamicObject dyInfo))
                {
                    var transType = Convert.ToString(dyInfo["FTRANSTYPE"]);
                    // 跨组织调拨，调出组织须在计划范围内且调入组织不在计划范围内；
                    if (StringUtils.EqualsIgnoreCase(transType, "OverOrgTransfer"))
                    {
                        var stockOrgId = dyInfo.GetDynamicValue("FSTOCKORGID", 0L);
                        var stockOrgInId = dyInfo.GetDynamicValue("FSTOCKORGINID", 0L);
                        // For cross-organization transfers, the outbound organization must be in
                        // OrgIds and the inbound one must not be. With OrgIds {1,2}, out 1 and in
                        // 3 is kept, while out 1 and in 2 is removed.
                        var inRange = this.DataPolicyContext.QueryParameter.OrgIds.Where(w => w == stockOrgId).ToList();
                        bool leftInRange = !ListUtils.IsEmpty(inRange) &&
                                this.DataPolicyContext.QueryParameter.OrgIds.All(w => w != stockOrgInId);
                        if (!leftInRange)
                        {
                            this.RawResult.RemoveAt(i);
                            // Skips the stock check, because the row at index i is already gone.
                            continue;
                        }
                    }

                    // 调出仓库须在计划仓库范围内，调入仓库不在计划仓库范围内。
                    var stockId = dyInfo.GetDynamicValue("FSTOCKID", 0L);
                    var stockInId = dyInfo.GetDynamicValue("FSTOCKINID", 0L);
                    // Rows with no stock on either side are kept. Otherwise a given outbound stock
                    // must be a planning stock, and a given inbound stock must not be. With stocks
                    // {10}, out 10 and in 20 is kept, out 10 and in 10 is removed, and out 0 and
                    // in 10 is removed.
                    bool hasPlanStock = stockId == 0 && stockInId == 0 ||
                            stockId == 0 && stockInId > 0 && !stocks.Contains(stockInId) ||
                            stockId > 0 && stockInId == 0 && stocks.Contains(stockId) ||
                            stockId > 0 && stockInId > 0 && stocks.Contains(stockId) && !stocks.Contains(stockInId);
                    if(!hasPlanStock)
                    {
                        this.RawResult.RemoveAt(i);
                    }
                }
            }
        }
    }
}
