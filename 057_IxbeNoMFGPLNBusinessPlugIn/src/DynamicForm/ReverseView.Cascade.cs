/*
 * Recomputes the base quantities of demand rows in a BOM tree held on the view, and picks and
 * ranks candidate supplies for a demand. Downward, a parent's remaining unmet quantity is expanded
 * into each child row's quantity, then into that child's children, depth first. Upward, a change
 * on a sub-row is pushed to the rows listed in its SubRowId and then expanded down again.
 * GetParentExpandNeedQty applies supply rate, yield, numerator/denominator and scrap, and
 * ConvertParentQty reverses that conversion; both read a per-organization loss formula cached in
 * scrapRateTypeCache. CreateDemandData builds a demand row and fills its DemandPlanKey, which
 * GetMatchSupplyByDemandRow uses to filter WillInBillDataCache. Both cascade methods do nothing
 * when isPPbom is set.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 倒冲预测记录列表
    /// 页面标识：WRRESERVEVIEW
    /// </summary>
    public partial class ReverseView : AbstractMFGDynamicFormPlugIn
    {
        /// <summary>
        /// 递归向下展开更新子物料&子层需量数量
        /// </summary>
        /// <param name="rowId"></param>
        private void CascadeUpdateChildDemandQty(string rowId)
        {
            // An empty id means there is nothing to expand; otherwise recursion ends when a row
            // has no child rows.
            if (string.IsNullOrWhiteSpace(rowId))
            {
                return;
            }
            // 生产上下阶不需要再向下递归展开了
            if (isPPbom)
            {
                return;
            }
            // 更新子物料
            var bomResult = this.View.Model.GetEntityDataObject(GetBomTreeEntity);
            // Demand data is looked up by tree row id; a row without cached demand data is not
            // expanded.
            var rowData = GetViewDataFromDic(rowId);
            if (rowData == null)
            {
                return;
            }
            ReserveViewDataView rowView = new ReserveViewDataView(rowData);
            if (string.IsNullOrEmpty(rowId)) return;
            // 一对一更新所需子物料子层需量
            var demandRow = rowView.TopEntityList.FirstOrDefault();
            // 明确需求剩余需要满足量
            var demandRowQty = GetDemandStillNeedQty(demandRow);
            // BOM良品率
            decimal yieldRate = 100m;
            // Yield defaults to 100, meaning no loss, and is replaced by YIELDRATE of the parent's
            // BOM when it has one; only the non-grouped branches below use it.
            if (demandRow.BomId_Id > 0)
            {
                DynamicObject bomObj = this.GetBomFromCache(demandRow.BomId_Id);
                yieldRate = Convert.ToDecimal(bomObj["YIELDRATE"]);
            }
            // 根据父物料计算/分配每个子物料行的所需数量
            var childRows = bomResult.Where(p => p.GetDynamicObjectItemValue("BParentRowId", "") == rowId).ToList();
            // A row with no children ends this branch of the recursion.
            if (ListUtils.IsEmpty(childRows))
            {
                return;
            }
            // LINQ GroupBy keeps source order inside each group, so after sorting by BSupplyRate
            // ascending the last row of a group has the highest supply rate.
            var groupRows = childRows.OrderBy(p => p.GetDynamicObjectItemValue("BSupplyRate", 0L)).GroupBy(p => new
                {
                    matId = p.GetDynamicObjectItemValue("BMaterialId_Id", ""),
                    smId = p.GetDynamicObjectItemValue("SMId", 0L)
                });
            // 共用件不用汇总 累加
            foreach (var td in groupRows)
            {
                // A shared-part group has more than one row for the same material and SMId, with a
                // positive SMId on its last row. Earlier rows get their rate share, which is
                // summed, and the last row gets the full expansion minus that sum. Example: full
                // expansion 100, first row at rate 30 gives 30; the last row gets 100 - 30 = 70,
                // so the group still totals 100 after rounding.
                var isGroup = false;
                var sum = 0.0M;
                var final = td.LastOrDefault();
                var finalSmId = final.GetDynamicObjectItemValue("SMId", 0L);

                // 共用件条件且是多行只有最后一行才累加
                if (td.Count() > 1 && finalSmId > 0)
                {
                    isGroup = true;
                }
                foreach (var item in td)
                {
                    // Each child row's own cached demand data is loaded, and the first top entity
                    // is the demand row whose BaseQty is overwritten.
                    var bomEntry = new ReserveViewDataView.BomEntity(item);
                    var demandViewData = GetViewDataFromDic(bomEntry.BRowId);
                    var view = new ReserveViewDataView(demandViewData);
                    var childDemandRow = view.TopEntityList.FirstOrDefault();
                    // Identifies the child's source demand document, so that
                    // GetDemandHasReserveQty can subtract what is already reserved against it for
                    // this BOM entry.
                    var connSource = new OriBillInfo(childDemandRow.SrcDemandFormId_Id, childDemandRow.SrcDemandInterId, childDemandRow.SrcDemandEntryId);

                    var lBaseQty = 0.0M;
                    // 子物料
                    if (!bomEntry.BRowId.EqualsIgnoreCase(bomEntry.SubRowId))
                    {
                        // 子物料反算需求不随包材计划的出库的影响而其相为改变,如果有包材计划单的分配 子物料需求反算不会变化
                        // 子物料反算需求，随父件需求变化，且只有上面的分配后子需求量.
                        decimal hasAllocQty = GetDemandAllReserveParentQty(bomEntry, childDemandRow);
                        // For rows whose BRowId differs from SubRowId, the parent quantity already
                        // allocated through this entry is removed before expanding.
                        var finshDemandRowQty = demandRowQty - hasAllocQty;
                        // 如果父行是共用件直接下属取到物料 能重复计算
                        if (isGroup && item.Equals(final))
                        {
                            // 给个默认定为100 用前面累加的数量除100
                            lBaseQty = GetParentExpandNeedQty(finshDemandRowQty, childDemandRow, 100, 100);
                            // The last shared row expands the reduced parent quantity at a 100
                            // rate and 100 yield, then takes away what earlier rows in the group
                            // received.
                            childDemandRow.BaseQty = lBaseQty - sum;
                        }
                        else if (isGroup)
                        {
                            // 累加数量
                            var gateQty = GetParentExpandNeedQty(demandRowQty, childDemandRow, 100, 100);
                            // A supply rate of zero or less counts as 100, and a rate of 1 or less
                            // is read as a fraction. Example: 0.3 becomes 30, while 30 stays 30.
                            var supRate = childDemandRow.SupplyRate <= 0 ? 100 : childDemandRow.SupplyRate;
                            supRate = supRate <= 1 ? supRate * 100 : supRate;
                            // An earlier row's share is the full expansion times its rate percent,
                            // rounded to base unit precision. Example: 200 × 30 / 100 = 60.
                            lBaseQty = (gateQty * supRate / 100).Round(childDemandRow.BaseUnitID.Precision);
                            sum += lBaseQty;
                            childDemandRow.BaseQty = lBaseQty - this.GetDemandHasReserveQty(connSource, childDemandRow.BomEntryId);
                        }
                        else
                        {
                            // Ordinary children use the parent BOM's yield and their own supply
                            // rate through the three-argument overload.
                            lBaseQty = GetParentExpandNeedQty(finshDemandRowQty, childDemandRow, yieldRate);
                            sum += lBaseQty;
                            childDemandRow.BaseQty = lBaseQty;
                        }
                    }
                    // 主需求需求就是子需求
                    else
                    {
                        // 如果父行是共用件直接下属取到物料 能重复计算
                        if (isGroup && item.Equals(final))
                        {
                            // 给个默认定为100 用前面累加的数量除100
                            lBaseQty = GetParentExpandNeedQty(demandRowQty, childDemandRow, 100, 100);
                            // When the row is its own sub-row, the child's reserved quantity is
                            // subtracted on top of the earlier rows' sum.
                            childDemandRow.BaseQty = lBaseQty - sum - this.GetDemandHasReserveQty(connSource, childDemandRow.BomEntryId);
                        }
                        else if (isGroup)
                        {
                            // 累加数量
                            var chlidQty = GetParentExpandNeedQty(demandRowQty, childDemandRow, 100, 100);
                            var supRate = childDemandRow.SupplyRate <= 0 ? 100 : childDemandRow.SupplyRate;
                            supRate = supRate <= 1 ? supRate * 100 : supRate;
                            lBaseQty = (chlidQty * supRate / 100).Round(childDemandRow.BaseUnitID.Precision);
                            sum += lBaseQty;
                            childDemandRow.BaseQty = lBaseQty - this.GetDemandHasReserveQty(connSource, childDemandRow.BomEntryId);
                        }
                        else
                        {
                            lBaseQty = GetParentExpandNeedQty(demandRowQty, childDemandRow, yieldRate);
                            sum += lBaseQty;
                            childDemandRow.BaseQty = lBaseQty - this.GetDemandHasReserveQty(connSource, childDemandRow.BomEntryId);
                        }
                    }
                    // Assembly materials (MaterialType "2") and rows for which IsMulSub is true
                    // are shown with zero quantity, but the recursion still continues below them.
                    var isMulsub = IsMulSub(item);
                    // 组合件不体现
                    if (item.GetDynamicObjectItemValue("MaterialType", "1") == "2" ||    // 组合件
                        isMulsub)   // 全vmi行业并且是共用子项
                    {
                        childDemandRow.BaseQty = 0;
                    }
                    // The displayed quantity is refreshed before descending into this child's own
                    // children.
                    UpdateDemandShowQty(childDemandRow);
                    CascadeUpdateChildDemandQty(bomEntry.BRowId);
                }
            }
        }

        /// <summary>
        /// Starting from one tree row, finds its parent and recomputes every row named in the row's
        /// comma-separated SubRowId from the parent's remaining quantity. Each recomputed row is
        /// then expanded downward.
        /// </summary>
        public void CascadeUpdateSubQty(string rowId)
        {
            // 如果是生产下阶不需要向上递归更新
            if (isPPbom)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(rowId))
            {
                return;
            }
            var bomResult = this.View.Model.GetEntityDataObject(GetBomTreeEntity);
            // The tree row is matched on BRowId; if no row matches, nothing is updated.
            var rowData = bomResult.Where(p => p.GetDynamicObjectItemValue("BRowId", "") == rowId).FirstOrDefault();
            if (rowData == null)
            {
                return;
            }
            var subRowId = rowData.GetDynamicObjectItemValue("SubRowId", "");
            // A row whose SubRowId equals its own id is a top demand with no parent, so there is
            // nothing to push.
            if (rowId.EqualsIgnoreCase(subRowId))
            {
                // 说明是主需求没有上级了
                return;
            }
            var parentId = rowData.GetDynamicObjectItemValue("BParentRowId", "");
            var parentRowData = GetViewDataFromDic(parentId);
            if (parentRowData == null)
            {
                return;
            }
            var treeParentView = new ReserveViewDataView(parentRowData);
            var parentRow = treeParentView.TopEntityList.FirstOrDefault();
            // BOM良品率
            decimal yieldRate = 100m;
            // The yield comes from the parent's BOM, as in the downward expansion.
            if (parentRow.BomId_Id > 0)
            {
                DynamicObject bomObj = this.GetBomFromCache(parentRow.BomId_Id);
                yieldRate = Convert.ToDecimal(bomObj["YIELDRATE"]);
            }
            // 明确需求剩余需要满足量
            var demandRowQty = GetDemandStillNeedQty(parentRow);
            // 如果是子物料则是SubRowId的形式只要更新当前行
            List<string> subRows = subRowId.Split(',').ToList();
            // If a listed id has no tree row or no cached demand data, the method returns and the
            // remaining ids are skipped. A row for which IsMulSub is true breaks the loop, so the
            // ids after it are skipped too.
            foreach (var row in subRows)
            {
                var subToBomEntry = bomResult.Where(p => p.GetDynamicObjectItemValue("BRowId", "") == row).FirstOrDefault();
                if (subToBomEntry == null)
                {
                    return;
                }
                var bIsMulSub = IsMulSub(subToBomEntry);
                // 共用件操作行不用更新
                if (bIsMulSub) { break; }
                var rowDataItem = GetViewDataFromDic(row);
                if (rowDataItem == null)
                {
                    return;
                }
                var treeView = new ReserveViewDataView(rowDataItem);
                // 父子物料单位一定是一致的
                var demandRow = treeView.TopEntityList.FirstOrDefault();
                var view = new ReserveViewDataView.BomEntity(subToBomEntry);
                var hasQty = GetDemandAllReserveParentQty(view, demandRow);
                // As in the downward expansion, the parent's remaining need is reduced by the
                // quantity already allocated to the parent through this entry.
                var finshDemandRowQty = demandRowQty - hasQty;
                var allocForwardBaseQty = GetParentExpandNeedQty(finshDemandRowQty, demandRow, yieldRate);
                demandRow.BaseQty = allocForwardBaseQty;
                UpdateDemandShowQty(demandRow);
                // Each recomputed row is expanded down to its own children.
                CascadeUpdateChildDemandQty(row);
            }
        }

        #region 展开需求计算.
        /// <summary>
        /// 当前物料子项需求量累加上父级量展开
        /// </summary>
        /// <param name="parentQty"></param>
        /// <param name="childRow"></param>
        /// <param name="yieldRate"></param>
        public decimal GetParentExpandNeedQty(decimal parentQty, ReserveViewDataView.TopEntity childRow
            , decimal yieldRate)
        {
            // Normalizes the supply rate. Example: 0 becomes 100, 0.5 becomes 50, and 80 stays 80.
            decimal supplyRate = childRow.SupplyRate <= 0 ? 100 : childRow.SupplyRate;
            supplyRate = supplyRate <= 1 ? supplyRate * 100 : supplyRate;
            return GetParentExpandNeedQty(parentQty, childRow, supplyRate, yieldRate);
        }
        /// <summary>
        /// 当前物料子项需求量累加上父级量展开
        /// 父数量 父环损 父替代 父良品率
        /// </summary>
        /// <param name="parentQty"></param>
        /// <param name="childRow"></param>
        /// <param name="yieldRate"></param>
        public decimal GetParentExpandNeedQty(decimal parentQty, ReserveViewDataView.TopEntity childRow
            , decimal supplyRate, decimal yieldRate)
        {
            // 再用父物料的BaseQty计算变换(仅计算有父项的行次)
            var needQty = parentQty;
            // A fully covered or over-covered parent, with zero or negative remaining quantity,
            // produces no child need.
            if (needQty <= 0)
            {
                return 0;
            }
            // 用量类型  1:固定用量  2:单位用量
            if (childRow.DosageType == Enu_BOMDosageType.Fixed.ToString("D"))
            {
                // 在计算时 固定用量忽略良品率
                needQty = 1;
                // With fixed dosage the base is 1 and yield is ignored, so the child need does not
                // scale with the parent quantity.
                yieldRate = 100;
            }
            // Divides by the yield percent. Example: 100 at yield 80 gives 125.
            needQty = needQty * 100 / yieldRate;
            // 在BOM展开的基础上，当前需求量根据物料需求的损耗率转换为父项需求量
            decimal tmpSupplyRate = supplyRate <= 0 ? 100 : supplyRate;
            // The rate is normalized again, so callers passing the four-argument overload directly
            // may also use fractions.
            tmpSupplyRate = tmpSupplyRate <= 1 ? tmpSupplyRate * 100 : tmpSupplyRate;
            // Example: 125 × (50 / 100) × 2 / 1 = 125.
            needQty = needQty * (tmpSupplyRate / 100) * childRow.BaseNumerator / childRow.BaseDenominator;
            var lossType = this.GetScrapRateType(childRow.DemandOrgID_Id);
            // 倒扣 divides by (1 - scrap%), while any other type multiplies by (1 + scrap%); fixed
            // scrap is added after either. Example: 90 at scrap 10 gives 100 under 倒扣 and 99
            // otherwise.
            if (lossType == Enu_ScrapRateType.倒扣)
            {
                needQty = needQty / (1 - (childRow.ScrapRate / 100)) + childRow.BaseFixScrapQty;
            }
            else
            {
                needQty = needQty * (1 + (childRow.ScrapRate / 100)) + childRow.BaseFixScrapQty;
            }
            // Rounded to the precision of the child's base unit.
            needQty = needQty.Round(childRow.BaseUnitID.Precision);
            return needQty;
        }

        /// <summary>
        /// 取参数"MFG_EngParameter，BOMLoss，工程损耗计算"
        /// </summary>
        /// <param name="orgId">库存组织Id</param>
        /// <returns></returns>
        public Enu_ScrapRateType GetScrapRateType(long orgId)
        {
            // Defaults to 正扣. The setting is cached per organization, so the system profile is
            // read once per organization for the life of scrapRateTypeCache.
            var lossType = Enu_ScrapRateType.正扣;
            if (scrapRateTypeCache.Keys.Contains(orgId))
            {
                lossType = scrapRateTypeCache[orgId];
            }
            else
            {
                // Reads LossFormula from the MFG_EngParameter profile of the organization, with 正扣
                // as the default.
                lossType = (Enu_ScrapRateType)MFGServiceHelper.GetSystemProfile<int>(this.Context,
                    orgId, "MFG_EngParameter", "LossFormula", (int)Enu_ScrapRateType.正扣);
                scrapRateTypeCache[orgId] = lossType;
            }
            return lossType;
        }
        #endregion

        /// <summary>
        /// 从子物料转换到父物料(倒推)
        /// </summary>
        /// <param name="demandRow">受影响的需求</param>
        /// <param name="lBaseQty">需求量</param>
        /// <param name="bCsdFixScrapQty">需求审核时的固定用量</param>
        /// <param name="bCsdScrap">是否考虑损耗</param>
        /// <returns></returns>
        public decimal ConvertParentQty(ReserveViewDataView.TopEntity demandRow,
            decimal lBaseQty, bool bCsdFixScrapQty, bool bCsdScrap = false)
        {
            // A null demand returns the quantity unchanged, and a non-positive quantity returns 0.
            if (demandRow == null)
            {
                return lBaseQty;
            }
            if (lBaseQty <= 0)
            {
                return 0;
            }
            // 计算后的主需求量
            decimal mainDemandQty = 0;
            // 包材计划的辅单位用量非最小计量单位用量
            var numerator = demandRow.BaseNumerator <= 0 ? 1 : demandRow.BaseNumerator;
            // A numerator or denominator of zero or less is treated as 1, so the ratio below never
            // divides by zero.
            var denominator = demandRow.BaseDenominator <= 0 ? 1 : demandRow.BaseDenominator;
            // 是否需要考虑固定损耗量，分配前是要考虑的
            var fixScrapQty = demandRow.BaseFixScrapQty;
            // Fixed scrap is only removed when bCsdFixScrapQty is set.
            fixScrapQty = bCsdFixScrapQty ? fixScrapQty : 0;
            // 分配忽略损耗量, 直接根据分子分母反算
            if (!bCsdScrap)
            {
                // Without scrap, only the ratio is inverted. Example: a child quantity of 10 with
                // numerator 2 and denominator 1 gives 5.
                return lBaseQty * denominator / numerator;
            }
            // 分配时考虑损耗量
            //主需求量=(子需求量 - 固定损耗量) * (1-损耗率),ScrapRate在其他业务单用的百分比，表里实际是比例，所以要乘以100

            var lossType = this.GetScrapRateType(demandRow.DemandOrgID_Id);
            // Each branch inverts the matching forward formula in GetParentExpandNeedQty. Example:
            // 正扣 with scrap 10, no fixed scrap, ratio 1/1 and child 110 gives 100; 倒扣 with scrap
            // 10 and child 100 gives 90.
            if (lossType == Enu_ScrapRateType.倒扣)
            {
                var lossRateTemp = (1 - demandRow.ScrapRate / 100);
                mainDemandQty = (lBaseQty - fixScrapQty) * lossRateTemp * denominator / numerator;
            }
            else
            {
                var lossRateTemp = 1 + (demandRow.ScrapRate / 100);
                mainDemandQty = (lBaseQty - fixScrapQty) * denominator / (lossRateTemp * numerator);
            }
            // A negative result, which occurs when fixed scrap exceeds the quantity, is clamped to
            // 0.
            mainDemandQty = mainDemandQty < 0 ? 0 : mainDemandQty;
            return mainDemandQty;
        }

        /// <summary>
        /// 获取明确需求剩余需要满足量
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <returns></returns>
        private decimal GetDemandStillNeedQty(ReserveViewDataView.TopEntity demandRowView)
        {
            decimal needQty = 0;
            // Remaining need is BaseQty minus the actual supply of the chosen supply rows below
            // it. It can be negative, and GetParentExpandNeedQty turns that into 0.
            needQty = demandRowView.BaseQty - demandRowView.BottomSubEntityList.Where(p => p.choose).Sum(c => c.BaseActSupplyQty);
            return needQty;
        }

        /// <summary>
        /// 获取展开行快照数据
        /// </summary>
        /// <param name="treeRowData">树形展开行</param>
        /// <returns></returns>
        private DynamicObject CreateDemandData(DynamicObject treeRowData)
        {
            ReserveViewDataView.TopEntity demandRow = null;
            var bomEntryView = new ReserveViewDataView.BomEntity(treeRowData);
            var connSource = new OriBillInfo(bomEntryView.SrcFormId_Id, bomEntryView.SrcInterId, bomEntryView.SrcEntryId);
            // 生产上下阶有传值来时一定是倒冲的 根据PPBomEntry模板创建
            if (isPPbom)
            {
                // In production mode a top-level row (BBomLevel 0) gets no demand row and returns
                // null; lower levels are built from the cached source document.
                if (bomEntryView.BBomLevel != 0)
                {
                    var billData = this.GetBillDataFromCache(connSource);
                    demandRow = GetDemandTemplateData(billData, bomEntryView, true);
                }
                else
                {
                    return null;
                }
            }
            // 标准情况
            else
            {
                // In standard mode the matching BOM expansion row is found by RowId; lower levels
                // are built from it, and the top level from the source document.
                var treeResult = this.BomExpandResult;
                var expandData = treeResult.Where(p => p.GetDynamicObjectItemValue("RowId", "") == bomEntryView.BRowId).FirstOrDefault();
                if (bomEntryView.BBomLevel != 0)
                {
                    // 子层的单据用BOMEntry模板,主要直接取子物料和取BOM
                    demandRow = GetDemandTemplateData(expandData, bomEntryView, false);
                }
                else
                {
                    // 主要求的单据用原来的模板GetDemandTemplateData,BOMEntry有部分信息反而少了,需求里面的物料才是用于和库存组织对比的
                    var billData = this.GetBillDataFromCache(connSource);
                    demandRow = GetDemandTemplateData(billData, bomEntryView, true);

                    // 如果需求没有取到BOM，则用子层的BOM
                    if (demandRow.BomId_Id == 0)
                    {
                        // When the source document has no BOM, the one from the expansion row is
                        // used instead.
                        demandRow.BomId_Id = expandData.GetDynamicObjectItemValue("BomId_Id", 0L);
                    }
                }
            }
            // Assembly materials and rows for which IsMulSub is true are built with zero quantity,
            // as in the downward expansion.
            var bIsMulSub = IsMulSub(bomEntryView.DataEntity);
            // 组合件不体现
            if (bomEntryView.MaterialType == "2" ||    // 组合件
                bIsMulSub) // 全VMI行业且共用子项
            {
                demandRow.BaseQty = 0;
            }
            // 补齐求需求数据行的PlanKey
            var dicPlanKeys = MFGServiceHelper.GetPlanDimensionString(this.View.Context,
                "MaterialID", "AuxPropID", "BomId", "MtoNO",
                new List<DynamicObject>() { demandRow.DataEntity });
            // DemandPlanKey is built from material, auxiliary property, BOM and MTO number, and is
            // what GetMatchSupplyByDemandRow matches supplies on.
            foreach (var item in dicPlanKeys)
            {
                item.Key["DemandPlanKey"] = item.Value;
            }
            return demandRow.DataEntity;
        }

        /// <summary>
        /// Selects supplies from WillInBillDataCache whose plan key equals the demand's, limited by
        /// organization where one is known, and returns them in priority order.
        /// </summary>
        private List<ReserveViewDataView.BottomSubEntity> GetMatchSupplyByDemandRow(ReserveViewDataView.TopEntity demandRowView)
        {
            // 以PlanKey 确定单一需求用这个PlanKey去匹配供应的数据
            // 当前PlanKey结果集只查一次：放到插件全局对象池里，下次单据的供需匹配参数还是当前的，可以重用匹配结果集
            List<ReserveViewDataView.BottomSubEntity> results = new List<ReserveViewDataView.BottomSubEntity>();
            //虚拟组织
            var supplyOrgId = demandRowView.DSupplyOrgId;
            long inStockOrgId = 0;
            // The in-stock organization comes from the demand's source document when that document
            // is known.
            if (!string.IsNullOrWhiteSpace(demandRowView.DemandFormID_Id))
            {
                OriBillInfo sourceBill = new OriBillInfo(demandRowView.DemandFormID_Id, demandRowView.DemandInterID, demandRowView.DemandEntryID);
                var connSourceData = this.GetBillDataFromCache(sourceBill);
                inStockOrgId = connSourceData.GetDynamicValue("InstockOrgId_Id", 0L);
            }

            // If either organization is known, a supply must match one of the two ids. When one of
            // them is zero, supplies with a zero organization also pass.
            if (supplyOrgId > 0 || inStockOrgId > 0)
            {
                results = WillInBillDataCache
                     .Where(p => p.SupplyPlanKey == demandRowView.DemandPlanKey && (p.SupplyOrgID_Id == supplyOrgId || p.SupplyOrgID_Id == inStockOrgId)).ToList();
            }
            else
            {
                results = WillInBillDataCache
                     .Where(p => p.SupplyPlanKey == demandRowView.DemandPlanKey).ToList();
            }
            SortMatchSupply(results);
            return results;
        }

        /// <summary>
        /// Replaces each listed form id with a rank, in place, then sorts by it. Values that are
        /// already ranks match no case and stay as they are.
        /// </summary>
        private void SortMatchSupply(List<ReserveViewDataView.BottomSubEntity> matchSupply)
        {
            foreach (var item in matchSupply)
            {
                switch (item.SortSupplyFormId)
                {
                    case "STK_Inventory":
                        item.SortSupplyFormId = Convert.ToString(99);
                        continue;
                    case "PRD_MO":
                    case "PRD_PPBOM":
                        item.SortSupplyFormId = Convert.ToString(90);
                        continue;
                    case "SUB_SUBREQORDER":
                    case "SUB_PPBOM":
                        item.SortSupplyFormId = Convert.ToString(80);
                        continue;
                    case "PUR_PurchaseOrder":
                        item.SortSupplyFormId = Convert.ToString(60);
                        continue;
                    case "PUR_Requisition":
                        item.SortSupplyFormId = Convert.ToString(50);
                        continue;
                    case "PLN_PLANORDER":
                        item.SortSupplyFormId = Convert.ToString(30);
                        continue;
                    case "PLN_REQUIREMENTORDER":
                        item.SortSupplyFormId = Convert.ToString(25);
                        continue;
                    case "STK_MISCELLANEOUS":
                        item.SortSupplyFormId = Convert.ToString(20);
                        continue;
                    case "STK_TRANSFERIN":
                        item.SortSupplyFormId = Convert.ToString(10);
                        continue;
                }
            }
            // Sorts by rank descending: inventory first, then production, subcontracting, purchase
            // orders, requisitions, planned orders, requirement orders, miscellaneous and
            // transfer-in. Ties go to the earlier supply date, then the lower lot number.
            matchSupply.Sort<ReserveViewDataView.BottomSubEntity>("SortSupplyFormId DESC,SupplyDate ASC, SupplyLot.Number ASC");
        }
    }
}
