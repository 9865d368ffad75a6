/*
 * Works out which inventory quantity can still be issued once the quantities already entered on
 * issue material rows are taken away. Issue rows are grouped by a composite key of material, BOM,
 * aux property, MTO number, lot, stock, location, owner, keeper, organization, stock status and
 * dates. Each inventory row builds the same key from its own fields and looks up its group. The
 * surviving rows are passed with the issue, production material and unit-rate data to
 * SurPlusBatchAllocate. The FIssueMtlEntity view is then refreshed and the list is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Validation;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.ServiceHelper;
using System.ComponentModel;


namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产发料插件
    /// </summary>
    public partial class IssuePickQuery : AbstractDynamicFormPlugIn
    {
        #region 获取过滤了发料超领部分的明细后的即时库存列表
        /// <summary>
        /// 获取过滤了发料超领部分的明细后的即时库存列表
        /// </summary>
        /// <param name="inveryEntryDatas">库存明细数据包</param>
        /// <param name="issueMtrlEntryDatas">指定领料单界面发料明细数据包</param>
        /// <param name="ppbomEntryDatas">生产用料界面物料明文数据包</param>
        /// <param name="dicUnitConvertRate">物料的换算率字典</param>
        /// <returns></returns>
        private List<DynamicObject> GetOverInvDatas(List<DynamicObject> inveryEntryDatas, DynamicObjectCollection issueMtrlEntryDatas, List<DynamicObject> ppbomEntryDatas, Dictionary<long, UnitConvert> dicUnitConvertRate)
        {
            // Holds unconsumed inventory rows and reduced copies; inventory rows whose quantity is
            // fully taken by issue rows are left out.
            List<DynamicObject> retListInvs = new List<DynamicObject>();

            var issueMtrlGroups = issueMtrlEntryDatas.GroupBy(g =>
                                                                g.GetDynamicValue<long>("IssueMaterialId_Id",0) + "&"
                                                                + g.GetDynamicValue<long>("IssueBomId_Id", 0) + "&"
                                                                + g.GetDynamicValue<long>("IssueAuxPropId_ID", 0) + "&"
                                                                + (g.GetDynamicValue<string>("IssueMtono", null) ?? string.Empty).Trim() + "&"
                                                                + g.GetDynamicValue<long>("IssueLot_Id", 0) + "&"
                                                                + g.GetDynamicValue<long>("IssueStockId_Id", 0) + "&"
                                                                + g.GetDynamicValue<long>("IssueStockLocId_ID", 0) + "&"
                                                                + g.GetDynamicValue<long>("IssueOwnerId_Id", 0) + "&"
                                                                + g.GetDynamicValue<string>("IssueOwnerTypeId", null) + "&"
                                                                + g.GetDynamicValue<long>("IssueKeeperId_Id", 0) + "&"
                                                                + g.GetDynamicValue<string>("IssueKeeperTypeId", null) + "&"
                                                                + g.GetDynamicValue<long>("SupplyOrgId_Id", 0) + "&"
                                                                + g.GetDynamicValue<long>("IssueStockStatusId_Id", 0) + "&"
                                                                + g.GetDynamicValue<DateTime>("IssueProduceDate", default(DateTime)) + "&"
                                                                + g.GetDynamicValue<DateTime>("IssueExpiryDate", default(DateTime))
                ).ToDictionary(d => d.Key);

            // Each inventory row yields at most one row in the result.
            foreach (var inv in inveryEntryDatas)
            {
                long materialId = inv.GetDynamicValue<long>("MaterialID_Id",0);
                long bomId = inv.GetDynamicValue<long>("BOMID_Id", 0);  
                long auxpropId = inv.GetDynamicValue<long>("AUXPROPID_ID", 0);
                // The MTO number is trimmed here as on the issue side, so values that differ only
                // in surrounding spaces still match.
                string mtoNo = (inv.GetDynamicValue<string>("MtoNo", null) ?? string.Empty).Trim();
                long lotId = inv.GetDynamicValue<long>("Lot_Id", 0);
                long stockId = inv.GetDynamicValue<long>("InvStockId_Id", 0);
                long stockLocId = inv.GetDynamicValue<long>("StockLocId_ID", 0);
                long ownerId = inv.GetDynamicValue<long>("OwnerId_Id", 0);
                string ownerTypeId = inv.GetDynamicValue<string>("OwnerTypeId", null);
                long keeperId = inv.GetDynamicValue<long>("KeeperId_Id", 0);
                string keeperTypeId = inv.GetDynamicValue<string>("KeeperTypeId", null);
                long stockOrgId = inv.GetDynamicValue<long>("StockOrgId_Id", 0);
                long stockStatusId = inv.GetDynamicValue<long>("StockStatusId_Id", 0);
                DateTime produceDate = inv.GetDynamicValue<DateTime>("ProduceDate", default(DateTime));
                DateTime expiryDate = inv.GetDynamicValue<DateTime>("ExpiryDate", default(DateTime));

                // Rebuilds the issue-row key, field by field in the same order. The inventory
                // StockOrgId is compared with the issue-row SupplyOrgId.
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}&{1}&{2}&", materialId, bomId, auxpropId);
                // After trimming, a blank MTO number adds nothing, which matches the empty string
                // used in the issue key.
                if (!string.IsNullOrWhiteSpace(mtoNo))
                {
                    sb.AppendFormat("{0}", mtoNo);
                }
                sb.Append("&");
                // The dates are formatted the same way as the string concatenation in the issue
                // key, so equal dates give equal text.
                sb.AppendFormat("{0}&{1}&{2}&{3}&{4}&{5}&{6}&{7}&{8}&{9}&{10}", lotId, stockId, stockLocId, ownerId, ownerTypeId, keeperId, keeperTypeId, stockOrgId, stockStatusId, produceDate, expiryDate);
                //待发料数量
                decimal issueQty = inv.GetDynamicValue<decimal>("BaseIssueQty", 0);
                //已发料数量
                decimal actualQty = 0;
                // 取到相同的领料数据
                IGrouping<string, DynamicObject> value;
                // An inventory row with no matching issue rows has nothing deducted from it.
                if (issueMtrlGroups.TryGetValue(sb.ToString(), out value))
                {
                    // Sums BaseActualQty over every issue row in the group. For example, rows of 3
                    // and 1 give 4.
                    actualQty = value.Sum(s => s.GetDynamicValue<decimal>("BaseActualQty", 0));
                    
                    //库存可领数大于已领数，处理库存
                    if (issueQty > actualQty)
                    {
                        // With an issue quantity of 10 and an actual quantity of 4, a copy
                        // carrying 6 is added. With 10 against 10 or 12, the row is dropped. The
                        // reduced quantity is set on the copy, not on inv.
                        DynamicObject clonedInv = OrmUtils.Clone(inv, false, true) as DynamicObject;
                        clonedInv.SetDynamicObjectItemValue("BaseIssueQty", issueQty - actualQty);
                        retListInvs.Add(clonedInv);
                    }
                }
                else
                {
                    // The original object is added as it is, not a copy.
                    retListInvs.Add(inv);
                }
            }
            // Receives the filtered list together with the full issue rows, production material
            // rows and conversion rates.
            this.SurPlusBatchAllocate(issueMtrlEntryDatas, retListInvs, ppbomEntryDatas, dicUnitConvertRate);

            // Refreshes the issue material grid after the allocation call.
            View.UpdateView("FIssueMtlEntity");
            return retListInvs;
        }
        #endregion
    }
}
