/*
 * Expands virtual-material demand rows whose parent is a plan order into new child plan-BOM rows
 * and delay demand or supply rows. ProcessVirtualMtrlDelayDemand filters the demand contexts. When
 * net plan orders already cover part of a row, it caches the supply org's loss formula, subtracts
 * the covered quantity and calls CreateMrpDelayDemandData. That method BOM-expands the skipped
 * plan orders, inserts child rows behind the virtual row, and shrinks or removes that row.
 * OnExecuteSubLogicUnit then runs UpdateDelayDSData to point each new demand, supply and reserve
 * link at its plan-BOM row, assigns primary keys and hands the rows to the delay-demand manager.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.BomExpand.PlugIn;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.BomExpand;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using BomExpandResult = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BomExpandResult;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DelayDemandStrategy
{
    /// <summary>
    /// 生成【虚拟件】的延期需求单
    /// </summary>
    public class CreateDelayDemandByVirtualMtrl : AbstractDelayDemandStrategy
    {
        // 过滤字段
        private List<string> materialQueryField = new List<string> { "FMfgPolicyId" };

        // 材料查询业务视图信息
        private BusinessInfo materialQueryBusinessInfo = null;

        // 制造策略表单元数据
        private FormMetadata mfgPolicyForm = null;

        // 缓存维度物料损耗计算字段
        Dictionary<long, Enu_ScrapRateType> DicSysParaLossFormula = new Dictionary<long, Enu_ScrapRateType>();

        /// <summary>
        /// Builds the sub-business-info limited to the fields in materialQueryField on the first
        /// call and returns that same instance on every later call, so changes to the list after
        /// the first call are not picked up.
        /// </summary>
        private BusinessInfo GetMaterialQueryBusinessInfo()
        {
            if (materialQueryBusinessInfo == null)
            {
                materialQueryBusinessInfo = MrpMetadataContext.MaterialMetadata.BusinessInfo.GetSubBusinessInfo(materialQueryField);
            }

            return materialQueryBusinessInfo;
        }

        /// <summary>
        /// Loads the manufacture policy form metadata through the metadata service the first time
        /// it is read and keeps it for the life of this strategy instance.
        /// </summary>
        private FormMetadata GetMfgPolicyForm
        {
            get
            {
                if (mfgPolicyForm == null)
                {
                    mfgPolicyForm = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, "PLN_MANUFACTUREPOLICY", true);
                }

                return mfgPolicyForm;
            }
        }

        /// <summary>
        /// Overload for delay demand and supply contexts: builds the row against the context's plan
        /// order and stores it in PLBomEntryDataEntity, which UpdateDelayDSData later reads to link
        /// the context's demand or supply rows to this row's Id. A second call with the same
        /// context replaces the stored row.
        /// </summary>
        private DynamicObject CreatePLBomEntryRow(MrpDemandContext demandContextRow, BomExpandResult bomExpandRow, AbstractMrpDelayDSContext mrpDSDataContext, PlanOrderBillView.PLBOMENTRY currDemandPLBomEntryView, int iPosOffset = -1)
        {
            PlanOrderBillView planOrderDataView = (PlanOrderBillView)mrpDSDataContext.PlanOrderDataEntity;
            PlanOrderBillView.PLBOMENTRY planBomRowView = (PlanOrderBillView.PLBOMENTRY)CreatePLBomEntryRow(demandContextRow, bomExpandRow, planOrderDataView, currDemandPLBomEntryView, iPosOffset);
            mrpDSDataContext.PLBomEntryDataEntity = planBomRowView;
            return planBomRowView;
        }

        /// <summary>
        /// Builds one plan-BOM row on the parent plan order from a BOM expansion result and places
        /// it relative to the virtual row currDemandPLBomEntryView. It then maps fields, copies
        /// inherited routing data, adjusts quantities and numerator, and settles issue and transfer
        /// orgs. The order of the blocks matters: SetQty4SubPlBomOfVirtual changes quantities
        /// before the numerator is recomputed, and the issue type forced for virtual children
        /// decides how the issue org is filled afterwards.
        /// </summary>
        private DynamicObject CreatePLBomEntryRow(MrpDemandContext demandContextRow, BomExpandResult bomExpandRow, PlanOrderBillView planOrderDataView, PlanOrderBillView.PLBOMENTRY currDemandPLBomEntryView, int iPosOffset = -1)
        {
            MrpCalcBillView.DemandData demandRowView = (MrpCalcBillView.DemandData)demandContextRow.DemandDataEntity;

            // 新行插入到当前需求行之后的偏移位置
            PlanOrderBillView.PLBOMENTRY planBomRowView;
            // Example: virtual row Seq 3 with iPosOffset 0 gives index 3, so with 5 rows the new
            // row is inserted at index 3, and later children (offset 1, 2, …) land after it in
            // order. An index below 0, or at or past Count, falls through to AddNew, which appends
            // at the end.
            int insertPos = currDemandPLBomEntryView.Seq + iPosOffset;
            if (insertPos > -1 && insertPos < (planOrderDataView.PLBOMENTRYList).Count())
            {
                planBomRowView = (PlanOrderBillView.PLBOMENTRY)new DynamicObject(MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetEntity("FEntity").DynamicObjectType);
                (planOrderDataView.PLBOMENTRYList).Insert(insertPos, planBomRowView);
            }
            else
            {
                planBomRowView = planOrderDataView.PLBOMENTRYList.AddNew();
            }

            // Seq becomes the list length after the insert, so an inserted row gets the highest
            // number rather than its index, and the rows already in the list keep their Seq
            // values.
            planBomRowView.Seq = (planOrderDataView.PLBOMENTRYList).Count();

            // Copies fields from the expansion result through the plan-BOM field map; keys that
            // need runtime values are resolved against the originating demand row.
            MrpDataPolicyUtil.DoFieldMapping(BomResult2PLBomFieldMapHandles, planBomRowView.DataEntity, bomExpandRow.DataEntity, key => GetDynamicFieldValue(key, demandRowView));
            PLNEntityUtil.AddPlBomExtendAttribute(planBomRowView, Enu_PlanBomRowExtendControl.AcceptVirtUMtrl);
            planBomRowView.SupplyGroup = bomExpandRow.SupplyGroup;
            // Appends this row's own path to the virtual row's path with a comma: a parent path P
            // and own value Q become "P,Q", so the chain back through the virtual row is kept.
            planBomRowView.PathEntryId = string.Format("{0},{1}", currDemandPLBomEntryView.PathEntryId, planBomRowView.PathEntryId);
            // First() requires the child material to carry at least one planning entry; the
            // reserve type is taken from that first entry only.
            planBomRowView.ReserveType = bomExpandRow.MaterialId.MaterialPlanList.First().ReserveType;

            // 若当前BOM行启用了该计划方案的【需求组织继承到虚拟件】选项后，按以下规则赋值
            if (this.GetOptInheritInVirtu(demandRowView.DemandOrgId_Id))
            {
                // 工序-当期需求单行上的“工序”
                planBomRowView.OperId = currDemandPLBomEntryView.OperId;

                // 工序-当期需求单行上的“工序队列”
                planBomRowView.OptQueue = currDemandPLBomEntryView.OptQueue;

                //生产车间 - 当期需求单行上的生产车间
                planBomRowView.ProcessId_Id = currDemandPLBomEntryView.ProcessId_Id;
            }

            // 重新计算虚拟行优先级
            var priority = demandContextRow.MrpRelationLinkDataList.Select(o => o.ReserveLinkDataEntity).Max(o => ((MrpReserveLinkView)o).Priority);
            // The priority is the highest Priority among the originating demand's reserve links;
            // Max needs at least one relation link, otherwise it throws.
            planBomRowView.Priority = priority;

            // Runs before the numerator recalculation below because it can rewrite ScrapRate,
            // BaseStdQty and STDQty, and that recalculation reads BaseStdQty.
            SetQty4SubPlBomOfVirtual(demandContextRow, bomExpandRow, planOrderDataView, currDemandPLBomEntryView, planBomRowView);

            // 如果当前虚拟行需求量已被计划单填补，且虚拟行的计划单跳过，则不重算计算表达式
            var alreadyCoverBaseSupply = demandContextRow.MrpNetDemandContextList.Sum(o => ((MrpPlanOrderBillView)o.MrpPlanOrder).BaseFirmQty);
            // Example: virtual row BaseNeedQty 100, net plan orders firm 60 + 40 = 100, and the
            // new row has ISSkip set, so it counts as covered and the numerator from field mapping
            // stays; with only 90 firm, or ISSkip false, it is recomputed.
            bool isAlreadyCover = currDemandPLBomEntryView.BaseNeedQty <= alreadyCoverBaseSupply && planBomRowView.ISSkip;
            if (!isAlreadyCover)
            {
                RecalcPLBomEntryNumerator(planBomRowView, planOrderDataView, planBomRowView.BaseStdQty, false);
            }

            if (bomExpandRow.SupplyManagerId != null)
            {
                var supplyManageRowView = bomExpandRow.SupplyManagerId.SUPPLYMANAGEENTRYList.FirstOrDefault(o => o.SupplyOrgId_Id == bomExpandRow.SupplyOrgId_Id);
                if (supplyManageRowView != null)
                {
                    // FSUPRate is scaled by 100 into a percentage, matching
                    // RecalcPLBomEntryNumerator, which divides UseRate by 100. This runs after the
                    // recalculation above, so that recalculation used the UseRate set by field
                    // mapping.
                    planBomRowView.UseRate = supplyManageRowView.FSUPRate * 100m;
                }
            }

            // 如果该BOM行具有控制属性且为物料为”虚拟件“
            if (bomExpandRow.HasControlAttribute(Enu_BomExpandRowControl.AcceptVirtualMtrl))
            {
                // Rows flagged as accepting virtual material keep no child supply org or BOM of
                // their own.
                planBomRowView.ChildSupplyOrgId_Id = 0;
                planBomRowView.BOMId_Id = 0;
            }

            // 根据物料类型判断需求数量是否赋值
            if (bomExpandRow.MaterialType == ((int)Enu_BOMMaterialType.Virtual).ToString("D"))
            {
                // 虚拟件时需求数量为0
                planBomRowView.BaseMustQty = planBomRowView.BaseNeedQty = decimal.Zero;
                // Virtual-type children keep no required quantity of their own: base and unit
                // MustQty and NeedQty become zero, and the issue type is forced to no issue, which
                // the issue-org block below then tests.
                planBomRowView.MustQty = planBomRowView.NeedQty = decimal.Zero;
                // 发料类型：不发料
                planBomRowView.IssueType = ((int)Enu_IssueType.NoIssue).ToString("D");
            }

            // 优先外部发料、优先外部调拨，记录调出组织、仓库、库位
            if (bomExpandRow.ISSUETYPE == ((int)Enu_IssueType.PreferMovement).ToString("D")
              || bomExpandRow.ISSUETYPE == ((int)Enu_IssueType.PreferIssue).ToString("D"))
            {
                // The transfer source org is copied from the issue org as it stands after mapping,
                // before the next block may replace it; the BOM row's stock and location become
                // the transfer source instead of the issue stock.
                planBomRowView.SrcTransOrgId_Id = planBomRowView.IssueOrgId_Id;
                planBomRowView.SrcTransStockId_Id = bomExpandRow.STOCKID_Id;
                planBomRowView.SrcTransLocId_Id = bomExpandRow.STOCKLOCID_Id;

                // 优先外部发料、优先外部调拨场景不需要用到发料仓库、发料库位
                planBomRowView.StockId_Id = 0;
                planBomRowView.StockLocId_Id = 0;
            }

            // 优先外部发料、优先外部调拨场景，发料组织设置为计划单供应组织
            if (planBomRowView.IssueType == ((int)Enu_IssueType.PreferMovement).ToString("D")
              || planBomRowView.IssueType == ((int)Enu_IssueType.PreferIssue).ToString("D"))
            {
                // This tests the row's own IssueType, which can differ from the BOM row's
                // ISSUETYPE after the virtual-type override above.
                planBomRowView.IssueOrgId_Id = planOrderDataView.SupplyOrgId_Id;
            }
            else if (planBomRowView.IssueType == ((int)Enu_IssueType.NoIssue).ToString("D") && planBomRowView.IssueOrgId_Id == 0)
            {
                // A no-issue row that has no issue org takes the plan order's supply org, so such
                // a row still ends up with an issue org.
                planBomRowView.IssueOrgId_Id = planOrderDataView.SupplyOrgId_Id;
            }

            // Covers the case where the issue org was 0 when it was copied above: it may now hold
            // the plan order's supply org, so the transfer source org is filled again from it.
            if (planBomRowView.SrcTransOrgId_Id == 0)
            {
                if (bomExpandRow.ISSUETYPE == ((int)Enu_IssueType.PreferMovement).ToString("D")
                  || bomExpandRow.ISSUETYPE == ((int)Enu_IssueType.PreferIssue).ToString("D"))
                {
                    planBomRowView.SrcTransOrgId_Id = planBomRowView.IssueOrgId_Id;
                }
            }

            MrpDSDataUtil.SetMtoNo(this.MrpGlobalDataContext, planOrderDataView, planBomRowView);

            return planBomRowView;
        }

        /// <summary>
        /// Rewrites the row's base and unit numerator/denominator so that their ratio is child
        /// quantity per unit of the parent plan order's firm quantity. Example: virtualQty 50,
        /// UseRate 100 and parent BaseFirmQty 20 give usedChildQty 50 and a base ratio of 50/20,
        /// that is 2.5 child base units per parent base unit. The unit pair is then derived from it
        /// through the two unit conversions.
        /// </summary>
        protected void RecalcPLBomEntryNumerator(PlanOrderBillView.PLBOMENTRY plBomRowView, PlanOrderBillView planOrderDataView, decimal virtualQty, bool isVirtualRow)
        {
            // 变动系数的数量在MRP计算表达式不需要重算数量
            if (plBomRowView.DosageType.Equals(((int)Enu_BOMDosageType.ChangeRate).ToString()))
            {
                // Change-rate rows keep their existing numerator and denominator untouched.
                return;
            }

            // UseRate is a percentage: 80 counts only 80% of virtualQty toward the child quantity.
            decimal usedChildQty = virtualQty * plBomRowView.UseRate / 100;
            decimal parentFirmQty = planOrderDataView.BaseFirmQty;

            var commonService = AppServiceContext.GetMFGService<ICommonService>();
            decimal pureNum, pureDen;
            // Turns the decimal ratio usedChildQty/parentFirmQty into the pair pureNum/pureDen,
            // which FixNumeratorDenominator then keeps to at most 13 integer digits.
            commonService.GetPureDecimalGcb(usedChildQty, parentFirmQty, out pureNum, out pureDen);

            decimal baseNumerator, baseDenominator;
            FixNumeratorDenominator(pureNum, pureDen, out baseNumerator, out baseDenominator);

            plBomRowView.BaseNumerator = baseNumerator;
            plBomRowView.BASEDENOMINATOR = baseDenominator;

            // Child conversion from its base unit to its BOM unit; the master id is 0 when the
            // material reference is not loaded.
            UnitConvert enterStockInvUnitConvert = AppServiceContext.BDService.GetUnitConvertRate(this.Context, new GetUnitConvertRateArgs()
            {
                SourceUnitId = plBomRowView.BaseUnitId_Id,
                DestUnitId = plBomRowView.UnitIDChild_Id,
                MaterialId = plBomRowView.MaterialIdChild_Id,
                MasterId = plBomRowView.MaterialIdChild == null ? 0 : plBomRowView.MaterialIdChild.MsterID
            });
            // Parent conversion from the plan order's base unit to its order unit; together with
            // the child conversion it lets GetNumeratorDenominator restate the base ratio in child
            // unit per parent unit.
            UnitConvert enterProdInvUnitConvert = AppServiceContext.BDService.GetUnitConvertRate(this.Context, new GetUnitConvertRateArgs()
            {
                SourceUnitId = planOrderDataView.BaseUnitId_Id,
                DestUnitId = planOrderDataView.UnitID_Id,
                MaterialId = planOrderDataView.MaterialId_Id,
                MasterId = planOrderDataView.MaterialId == null ? 0 : planOrderDataView.MaterialId.MsterID
            });
            decimal unitNumerator = 0;
            decimal unitDenominator = 0;
            commonService.GetNumeratorDenominator(plBomRowView.BaseNumerator, plBomRowView.BASEDENOMINATOR, enterStockInvUnitConvert, enterProdInvUnitConvert, out unitNumerator, out unitDenominator);

            // 将 unitNumerator/unitDenominator 转换以 子件单位/父件单位 即做出来的数量
            decimal fixedUnitNumerator, fixedUnitDenominator;
            FixNumeratorDenominator(unitNumerator, unitDenominator, out fixedUnitNumerator, out fixedUnitDenominator);

            plBomRowView.Numerator = fixedUnitNumerator;
            plBomRowView.Denominator = fixedUnitDenominator;
        }

        /// <summary>
        /// 重算分子、分母
        /// </summary>
        /// <param name="rawNumerator">分子</param>
        /// <param name="rawDenominator">分母</param>
        /// <param name="fixedNumerator">重算后分子</param>
        /// <param name="fixedDenominator">重算后分母</param>
        private void FixNumeratorDenominator(decimal rawNumerator, decimal rawDenominator, out decimal fixedNumerator, out decimal fixedDenominator)
        {
            // When the larger value has at most 13 integer digits, the inputs are returned
            // unchanged.
            fixedNumerator = rawNumerator;
            fixedDenominator = rawDenominator;

            // The digit count uses the larger of the two, and both values are divided by the same
            // power of ten, so their ratio is preserved.
            decimal bigValue = rawNumerator >= rawDenominator ? rawNumerator : rawDenominator;
            int iCount = MFGQtyConvertUtil.GetIntCount(bigValue);

            if (iCount <= 13)
            {
                return;
            }

            // Example: numerator 123456789012345 (15 integer digits) and denominator 5 give
            // iDiffCount 2 and divisor 100, so the result is 1234567890123.45 / 0.05, the same
            // ratio.
            int iDiffCount = iCount - 13;
            decimal divisor = Convert.ToDecimal(Math.Pow(10, iDiffCount));
            // 分子和分母同时除以 divisor
            fixedNumerator = rawNumerator / divisor;
            fixedDenominator = rawDenominator / divisor;

            // Only when more than ten digits were shifted are both values truncated to ten decimal
            // places; that truncation can move the ratio slightly.
            if (iDiffCount > 10)
            {
                fixedNumerator = MathUtil.Round(fixedNumerator, 10, RoundMode.Truncate);
                fixedDenominator = MathUtil.Round(fixedDenominator, 10, RoundMode.Truncate);
            }
        }

        /// <summary>
        /// 如果子件由虚拟件下挂生成，其损耗率重算为：（1+虚拟件损耗率）*（1+子件损耗率）-1
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <param name="bomExpandRow"></param>
        /// <param name="topPODataView"></param>
        /// <param name="virtualPLBomEntryView"></param>
        /// <param name="subPlBomRowView"></param>
        private void SetQty4SubPlBomOfVirtual(
            MrpDemandContext demandContextRow,
            BomExpandResult bomExpandRow,
            PlanOrderBillView topPODataView,
            PlanOrderBillView.PLBOMENTRY virtualPLBomEntryView,
            PlanOrderBillView.PLBOMENTRY subPlBomRowView)
        {
            var materialItem = (MrpCalcBillView.MaterialData)this.MrpGlobalDataContext.MaterialDataObject(subPlBomRowView.MaterialIdChild_Id);
            // 在层次计划设置了跳过组织下层需求后，在层次计划中不生成物料数据，此时判断如果物料数据中不存在物料，则从全局数据缓存获取
            if (materialItem == null && MrpGlobalDataContext.SchemaDataView.IsHierPlan 
                && MrpGlobalDataContext.DSMaterialItemsForHierPlan != null 
                && MrpGlobalDataContext.DSMaterialItemsForHierPlan.Keys.Contains(subPlBomRowView.MaterialIdChild_Id))
            {
                materialItem = (MrpCalcBillView.MaterialData)MrpGlobalDataContext.DSMaterialItemsForHierPlan[subPlBomRowView.MaterialIdChild_Id];
            } 

            // 取得子件在虚拟件下挂时对应的损耗率字段取值
            var csdScrap = false;
            // The material's CsdScrap decides whether scrap counts; when no material data was
            // found, the BOM row's FISGETSCRAP flag is used instead.
            if (materialItem != null)
            {
                csdScrap = materialItem.CsdScrap;
            }
            else
            {
                csdScrap = bomExpandRow.FISGETSCRAP;
            }

            // 处理子件跳过的部分
            decimal planedQty = 0m;

            // planedQty totals the firm quantity of net plan orders whose first sub head is marked
            // skip; First() needs at least one sub head per plan order.
            foreach (var demandContext in demandContextRow.MrpNetDemandContextList)
            {
                var planOrderRowView = (MrpPlanOrderBillView)demandContext.MrpPlanOrder;
                if (planOrderRowView.PLSubHeadList.First().IsSkip)
                {
                    planedQty += planOrderRowView.BaseFirmQty;
                }
            }

            // When skipped plan orders cover the virtual row's need (scrap-inclusive BaseNeedQty
            // or BaseStdQty, depending on csdScrap), the child's scrap rate and standard
            // quantities are rebuilt from the virtual row. Example: a need of 100 with 100 skipped
            // firm passes, while 80 firm leaves the mapped values.
            var dec1 = csdScrap ? virtualPLBomEntryView.BaseNeedQty : virtualPLBomEntryView.BaseStdQty;
            if (dec1 <= planedQty)
            {
                if (virtualPLBomEntryView.ISSkip)
                {
                    // 子件是否扣除损耗
                    Enu_ScrapRateType lossFormular = Enu_ScrapRateType.Sum;
                    // The loss formula comes from the per-org cache filled by GetLossFormular;
                    // when the top plan order's supply org has no entry, ScrapRate stays as
                    // mapped.
                    if (DicSysParaLossFormula.TryGetValue(topPODataView.SupplyOrgId_Id, out lossFormular))
                    {
                        if (lossFormular == Enu_ScrapRateType.Sum)
                        {
                            // The Sum formula compounds the increases: virtual 10% and child 5%
                            // give (1.10 × 1.05 − 1) × 100 = 15.5%.
                            subPlBomRowView.ScrapRate =
                                ((1 + virtualPLBomEntryView.ScrapRate / 100) * (1 + subPlBomRowView.ScrapRate / 100) - 1) * 100;
                        }
                        else
                        {
                            // Any other formula compounds the yields: 1 − 0.90 × 0.95 = 0.145, so
                            // 14.5% for the same rates.
                            subPlBomRowView.ScrapRate =
                                (1 - (1 - virtualPLBomEntryView.ScrapRate / 100) * (1 - subPlBomRowView.ScrapRate / 100)) * 100;
                        }
                    }
                }

                var substituteStdQty = virtualPLBomEntryView.BaseStdQty;
                var substituteSTDQty = virtualPLBomEntryView.STDQty;
                // 子件是变动系数时，按单位用量计算子件标准用量
                if (subPlBomRowView.DosageType.Equals(((int)Enu_BOMDosageType.ChangeRate).ToString()))
                {
                    // A change-rate child takes one unit as its base, so its standard quantity
                    // becomes just the accumulated ratio.
                    substituteStdQty = 1;
                    substituteSTDQty = 1;
                }
                // Example: virtual BaseStdQty 10, AccuNumerator 3 and AccuDenominator 2 give 15,
                // rounded to the base unit's precision; STDQty does the same with the bill-unit
                // ratio and the unit's precision.
                subPlBomRowView.BaseStdQty = MFGQtyConvertUtil.QtyRound(substituteStdQty * bomExpandRow.AccuNumerator / bomExpandRow.AccuDenominator, Convert.ToInt32(bomExpandRow.BaseUnitId.Precision), 2);
                subPlBomRowView.STDQty = MFGQtyConvertUtil.QtyRound(substituteSTDQty * bomExpandRow.BillAccuNumerator / bomExpandRow.BillAccuDenominator, Convert.ToInt32(bomExpandRow.UnitId.Precision), 2);
            }

            // 重算基本需求数量及需求数量
            subPlBomRowView.BaseMustQty = subPlBomRowView.IsGetScrap ? subPlBomRowView.BaseNeedQty : subPlBomRowView.BaseStdQty;
            // Runs whether or not the block above ran: MustQty follows NeedQty when the row counts
            // scrap, otherwise it follows the standard quantity.
            subPlBomRowView.MustQty = subPlBomRowView.IsGetScrap ? subPlBomRowView.NeedQty : subPlBomRowView.STDQty;
        }

        /// <summary>
        /// Field maps from BOM expansion results to supply rows, demand rows and plan-BOM rows;
        /// they are assigned in OnInitializeSubLogicUnit and stay null until then.
        /// </summary>
        protected List<FieldMapHandle> BomResult2SupplyFieldMapHandles { get; set; }
        protected List<FieldMapHandle> BomResult2DemandFieldMapHandles { get; set; }
        protected List<FieldMapHandle> BomResult2PLBomFieldMapHandles { get; set; }

        /// <summary>
        /// Must run before OnExecuteSubLogicUnit, because CreatePLBomEntryRow,
        /// CreateRelativeDemandData and CreateRelativeSupplyData read the three maps copied here.
        /// </summary>
        protected override void OnInitializeSubLogicUnit()
        {
            base.OnInitializeSubLogicUnit();

            BomResult2SupplyFieldMapHandles = this.MrpMetadataContext.BomResult2SupplyFieldMapHandles;
            BomResult2DemandFieldMapHandles = this.MrpMetadataContext.BomResult2DemandFieldMapHandles;
            BomResult2PLBomFieldMapHandles = this.MrpMetadataContext.BomResult2PLBomFieldMapHandles;
        }

        // 不能复用基类的ExecuteSubLogicUnit(),基类的方法里面循环去生成逻辑延期需求，这里需要关注的行和ParentPlanOrderItem数据是一一对应的。
        protected override void OnExecuteSubLogicUnit()
        {
            // Fills DelayDemandDataEntities and DelaySupplyDataEntities and adds parent plan
            // orders to ParentPlanOrderItems.
            this.ProcessVirtualMtrlDelayDemand();

            // Nothing more to do when no delay demand or supply was produced; parent plan orders
            // added by the call above stay registered.
            if (this.DelayDemandDataEntities.Count <= 0 && this.DelaySupplyDataEntities.Count <= 0)
            {
                return;
            }

            // Must come before the key assignment below: it writes the plan-BOM row Ids and bill
            // numbers into the demand, supply and reserve link rows.
            this.UpdateDelayDSData();

            // Flattens every context's demand rows and drops duplicates and nulls, so each object
            // is extended, keyed and registered once.
            var delayDemandData = this.DelayDemandDataEntities.SelectMany(o => o.DemandDataEntities).Distinct().Where(o => o != null).ToList();
            if (delayDemandData.Count > 0)
            {
                foreach (var item in delayDemandData)
                {
                    MrpCalcBillView.DemandData demandRowView = (MrpCalcBillView.DemandData)item;

                    // Each demand row passes through the customize-policy service before it
                    // receives its primary key.
                    ExtendServiceProvider.GetService<IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy.IMRPCustomizePolicy>().UpdateDemandInfo(demandRowView, this.ExtendServiceProvider);

                }

                // Keys are assigned in one call that uses the first row's dynamic object type for
                // the whole batch.
                AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, delayDemandData.ToArray(), delayDemandData.First().DynamicObjectType);

                // Only demand rows and reserve links are appended to the delay-demand manager;
                // supply rows below only receive keys.
                this.MrpDemandDimContext.MrpDelayDemandDataManage.LstDelayDemandDynamicObjectData.AddRange(delayDemandData);
            }

            var delaySupplyData = this.DelaySupplyDataEntities.SelectMany(o => o.SupplyDataEntities).Distinct().Where(o => o != null).ToList();
            if (delaySupplyData.Count > 0)
            {
                AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, delaySupplyData.ToArray(), delaySupplyData.First().DynamicObjectType);
            }

            // Only reserve links with a positive BaseDemandQty are collected, deduplicated and
            // keyed.
            var reserveLinkData = this.DelayDemandDataEntities.Where(o => o.ReserveLinkDataEntity != null && ((ReserveLinkView)o.ReserveLinkDataEntity).BaseDemandQty > 0)
                .Select(o => o.ReserveLinkDataEntity).Distinct().ToList();
            if (reserveLinkData.Count > 0)
            {
                AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, reserveLinkData.ToArray(), reserveLinkData.First().DynamicObjectType);

                this.MrpDemandDimContext.MrpDelayDemandDataManage.LstReserveLinkData.AddRange(reserveLinkData);
            }
        }

        /// <summary>
        /// Points each new demand row and reserve link at its plan-BOM row Id and plan order bill
        /// number, and does the same for each new supply row. It runs after
        /// ProcessVirtualMtrlDelayDemand, whose last step is SetPlanOrderPrimaryKey, so the Ids
        /// read here are the ones present after that call.
        /// </summary>
        private void UpdateDelayDSData()
        {
            foreach (var delayDemandContext in this.DelayDemandDataEntities)
            {
                var plBomRowView = (PlanOrderBillView.PLBOMENTRY)delayDemandContext.PLBomEntryDataEntity;
                var planOrderDataView = (PlanOrderBillView)delayDemandContext.PlanOrderDataEntity;
                var reserveLinkView = (ReserveLinkView)delayDemandContext.ReserveLinkDataEntity;

                foreach (DynamicObject demandData in delayDemandContext.DemandDataEntities)
                {
                    MrpCalcBillView.DemandData demandRowView = (MrpCalcBillView.DemandData)demandData;

                    demandRowView.RelationEntryId = plBomRowView.Id.ToString();
                    demandRowView.RelationBillNo = planOrderDataView.BillNo;
                }

                // A context may have no reserve link; when it has one, the link's demand side is
                // redirected to the new row.
                if (reserveLinkView != null)
                {
                    reserveLinkView.DemandEntryID = plBomRowView.Id.ToString();
                    reserveLinkView.DemandBillNO = planOrderDataView.BillNo;
                }
            }

            foreach (var delaySupplyContext in this.DelaySupplyDataEntities)
            {
                var plBomRowView = (MrpPlanOrderBillView.PLBOMENTRY)delaySupplyContext.PLBomEntryDataEntity;
                var planOrderDataView = (MrpPlanOrderBillView)delaySupplyContext.PlanOrderDataEntity;

                foreach (var supplyData in delaySupplyContext.SupplyDataEntities)
                {
                    MrpCalcBillView.SupplyData supplyRowView = (MrpCalcBillView.SupplyData)supplyData;

                    supplyRowView.RelationEntryId = plBomRowView.Id.ToString();
                    supplyRowView.RelationBillNo = planOrderDataView.BillNo;
                }
            }
        }

        /// <summary>
        /// Drives the expansion. For each qualifying demand row, the parent BOM row is either kept
        /// as is, when nothing is covered by main-demand plan orders, or reduced by the covered
        /// quantity and expanded into child rows through CreateMrpDelayDemandData.
        /// </summary>
        private void ProcessVirtualMtrlDelayDemand()
        {
            // 过滤出满足下列条件的需求单行：
            // 1、需求行允许展开虚拟件
            // 2、需求行的上层单据为计划订单

            IEnumerable<MrpDemandContext> filteredDemandContextRows = from o in MrpDemandContextRows
                                                                      where (MrpNetCalcUtil.HasDemandExtendAttribute((MrpCalcBillView.DemandData)o.DemandDataEntity, Enu_MrpDemandExtendControl.AcceptVirtUMtrl) ||
                      MrpNetCalcUtil.HasDemandExtendAttribute((MrpCalcBillView.DemandData)o.DemandDataEntity, Enu_MrpDemandExtendControl.AcceptPlanOrderVirtUMtrl)) &&
                      ((MrpCalcBillView.DemandData)o.DemandDataEntity).ParentFormId_Id.Equals("PLN_PLANORDER")
                                                                      select o;

            if (ListUtils.IsEmpty(filteredDemandContextRows))
            {
                return;
            }

            foreach (var demandContextRow in filteredDemandContextRows)
            {
                MrpCalcBillView.DemandData demandRowView = (MrpCalcBillView.DemandData)demandContextRow.DemandDataEntity;

                // The parent plan order is fetched from the delay-demand manager by the demand's
                // parent inter id; rows whose parent is not found are skipped.
                PlanOrderBillView parentPOData = (PlanOrderBillView)MrpDemandDimContext.MrpDelayDemandDataManage.GetBillData(demandRowView.ParentInterId, "PLN_PLANORDER");
                if (parentPOData != null)
                {
                    var relationNetDemandRows = new List<MrpNetDemandContext>();
                    // Non-main net demand contexts stand for substitute supply; whether any exist
                    // decides how the reserve links are resized and what is removed from the list
                    // at the end.
                    relationNetDemandRows = demandContextRow.MrpNetDemandContextList.Where(p => !p.IsMainDemand).ToList();
                    // The covered quantity is the sum of BaseDemandQty over the plan orders behind
                    // the main demand contexts.
                    decimal alreadyCoverBaseSupply = demandContextRow.MrpNetDemandContextList.Sum(o => o.IsMainDemand ? ((MrpPlanOrderBillView)o.MrpPlanOrder).BaseDemandQty : 0);

                    // Nothing covered: the BOM row is flagged and its numerator refreshed, but no
                    // expansion or delay demand is created.
                    if (alreadyCoverBaseSupply <= 0)
                    {
                        SetPlBomStockRowExtendAttribute(demandContextRow, parentPOData);
                        PlanOrderBillView.PLBOMENTRY plBomRowView = parentPOData.PLBOMENTRYList.FirstOrDefault(o => o.Id.ToString() == demandRowView.RelationEntryId);
                        // FirstOrDefault may give null when no row matches RelationEntryId; such
                        // a demand has no row to recalculate.
                        if (plBomRowView != null && plBomRowView.BaseMustQty > 0)
                        {
                            // Recomputes the numerator from the row's current standard quantity; a
                            // missing row or one with no required quantity is left as it is.
                            RecalcPLBomEntryNumerator(plBomRowView, parentPOData, plBomRowView.BaseStdQty, true);
                        }

                        this.ParentPlanOrderItems.Add(parentPOData);
                    }
                    else
                    {
                        // Caches the loss formula of the parent's supply org;
                        // CreateMrpDelayDemandData reads it in ReCalcStdQty and
                        // SetQty4SubPlBomOfVirtual.
                        GetLossFormular(parentPOData);

                        // 需求行数量扣减已被计划供应覆盖的数量
                        demandRowView.BaseGrossQty = demandRowView.BaseDemandQty -= alreadyCoverBaseSupply;

                        // 在此记录上层计划单需求行，后续如果没有生成下层计划单需求行则需要执行标记延期需求
                        this.MrpGlobalDataContext.ParentDelayDemandRows.Add(demandRowView);
                        // Example: BaseDemandQty 100 with 30 covered leaves both BaseDemandQty and
                        // BaseGrossQty at 70. The net demand list still holds its main contexts at
                        // this point, so CreateMrpDelayDemandData computes the same 30.
                        CreateMrpDelayDemandData(demandContextRow, parentPOData);
                        foreach (var relationLinkRow in demandContextRow.MrpRelationLinkDataList)
                        {
                            var reserveLinkRowView = (MrpReserveLinkView)relationLinkRow.ReserveLinkDataEntity;
                            
                            // 如果不存在替代供应，则关联量取供应量合计，否则取需求行的基本需求量
                            if (ListUtils.IsEmpty(relationNetDemandRows))
                            {
                                // With no substitutes, a link's demand becomes the total supply of
                                // its entries; with substitutes, every link gets the row's reduced
                                // demand quantity.
                                reserveLinkRowView.BaseDemandQty = reserveLinkRowView.EntityList.Sum(o => o.BaseSupplyQty);
                            }
                            else
                            {
                                reserveLinkRowView.BaseDemandQty = demandRowView.BaseDemandQty;
                            }
                        }

                        // Called after the child rows were inserted and the virtual row was
                        // resized or removed.
                        RebuildPLBomEntryInfo(parentPOData);

                        // Stamped after CreateMrpDelayDemandData, so the DataSource choice in
                        // CreateRelativeDemandData compared the ComputeId the plan order had
                        // before this line.
                        parentPOData.ComputeId = this.MrpGlobalDataContext.ComputeId;
                        this.ParentPlanOrderItems.Add(parentPOData);

                        // 如果不存在替代供应关系，则直接清空
                        if (ListUtils.IsEmpty(relationNetDemandRows))
                        {
                            // With no substitutes the whole net demand list is cleared; otherwise
                            // only the main contexts are removed and the substitute ones stay.
                            demandContextRow.MrpNetDemandContextList.Clear();
                        }
                        else
                        {
                            var OldDemandContextRows = demandContextRow.MrpNetDemandContextList.Where(p => p.IsMainDemand).ToList();
                            foreach (var OldDemandContext in OldDemandContextRows)
                            {
                                demandContextRow.MrpNetDemandContextList.Remove(OldDemandContext);
                            }
                        }
                        
                    }
                }
            }

            // Runs once after all rows are processed, before UpdateDelayDSData reads the plan-BOM
            // row Ids.
            this.SetPlanOrderPrimaryKey();
        }

        /// <summary>
        /// 生成延期需求数据
        /// </summary>
        /// <param name="mrpDemandData"> 需求数据 </param>
        /// <param name="planOrderData"> 计划单数据 </param>
        protected override void CreateMrpDelayDemandData(object mrpDemandData, DynamicObject planOrderData)
        {
            // Builds the expansion input from the skipped net plan orders; when there is nothing
            // to expand, the virtual row is left untouched.
            var demandContextRow = mrpDemandData as MrpDemandContext;
            var bomExpandSource = this.BuildBomExpandSource(demandContextRow, planOrderData);
            if (ListUtils.IsEmpty(bomExpandSource))
            {
                return;
            }

            var planOrderDataView = (PlanOrderBillView)planOrderData;
            var demandRowView = (MrpCalcBillView.DemandData)demandContextRow.DemandDataEntity;
            // 找到需求行对应的上层计划单BOM行
            PlanOrderBillView.PLBOMENTRY currDemandPLBomEntryView = planOrderDataView.PLBOMENTRYList.FirstOrDefault(o => o.Id.ToString() == demandRowView.RelationEntryId);

            // Without the virtual row on the parent plan order there is nothing to insert after or
            // to resize.
            if (currDemandPLBomEntryView == null)
            {
                return;
            }

            // Expansion runs without substitution or supply-manager expansion and keeps BOM
            // numerators. When VirtualMtrlNoDemand is set, virtual and skip rows are expanded
            // through and removed from the result, with standard replace groups.
            MemBomExpandOption memBomExpandOption = this.MrpGlobalDataContext.CreateMrpBomExpandOption(this.MrpGlobalDataContext.BomExpandId_TransferNetDemand);
            memBomExpandOption.CsdSubstitution = false;
            memBomExpandOption.IsExpandSupplyManager = false;
            memBomExpandOption.IsKeepNumeratorUnchange = true;
            memBomExpandOption.IssueOrgMtrlWorkShopMaps = this.MrpGlobalDataContext.IssueOrgMtrlWorkShopMaps;
            memBomExpandOption.BomBillDataViewCacheGroups = this.MrpGlobalDataContext.BomBillDataViewCacheGroups;
            if (this.MrpGlobalDataContext.VirtualMtrlNoDemand)
            {
                memBomExpandOption.ExpandVirtualMaterial = true;
                memBomExpandOption.DeleteVirtualMaterial = true;
                memBomExpandOption.ExpandSkipRow = true;
                memBomExpandOption.DeleteSkipRow = true;
                memBomExpandOption.IsStandReplaceGroup = true;
            }
            memBomExpandOption.Mode = Enu_BomExpandMode.Expand;
            memBomExpandOption.SetBomExpandPlugIn(new List<AbstractBomExpandMegaldeRoPlugIn>()
            {
                ExtendServiceProvider.GetService<IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.MrpTransferDSBomExpandServicePlugIn>()
            });

            // Expands every source row forward through the configured plug-in; the result rows get
            // their supply org adjusted before they are turned into plan-BOM, demand and supply
            // rows.
            var bomExpandResult = (BomExpandView)AppServiceContext.GetService<IBomExpandMegaldeRo>().ExpandBomForward(this.Context, bomExpandSource.ToList(), memBomExpandOption);

            MrpDSDataUtil.ModifyBomExpandItemSupplyOrg(this.ExtendServiceProvider, bomExpandResult.BomExpandResultList, memBomExpandOption.IsExpandSupplyManager);

            this.AddExpandResultToDSModel(demandContextRow, bomExpandResult.BomExpandResultList, (PlanOrderBillView)planOrderData);

            // 判断父件是否为含损耗物料，调整虚拟件所在BOM行的数量
            var matData = ((MrpCalcBillView.MaterialData)this.MrpGlobalDataContext.MaterialDataObject(currDemandPLBomEntryView.MaterialIdChild_Id));

            // 调整子件延期需求：子件总需求量-已经被替代的
            // 子件已创建的需求
            decimal alreadyCoverBaseSupply = demandContextRow.MrpNetDemandContextList.Sum(o => o.IsMainDemand ? ((MrpPlanOrderBillView)o.MrpPlanOrder).BaseDemandQty : 0);
            // Assumes the virtual row's child material is in the material cache. Example without
            // scrap: BaseStdQty 100 with 30 covered gives BaseMustQty = BaseNeedQty = 70, and
            // BaseStdQty is then set to 70. With scrap, BaseNeedQty 105 becomes 75, and
            // ReCalcStdQty derives the standard quantity back from it.
            if (matData.CsdScrap)
            {
                currDemandPLBomEntryView.BaseMustQty = currDemandPLBomEntryView.BaseNeedQty = currDemandPLBomEntryView.BaseNeedQty - alreadyCoverBaseSupply;
            }
            else
            {
                currDemandPLBomEntryView.BaseMustQty = currDemandPLBomEntryView.BaseNeedQty = currDemandPLBomEntryView.BaseStdQty - alreadyCoverBaseSupply;
            }

            if (matData.CsdScrap)
            {
                this.ReCalcStdQty(planOrderDataView, currDemandPLBomEntryView);
            }
            else
            {
                currDemandPLBomEntryView.BaseStdQty = currDemandPLBomEntryView.BaseNeedQty;
            }

            // 如果父件计算出来的需求数量(需求数量-供应数量)大于0
            if (currDemandPLBomEntryView.BaseMustQty > 0)
            {
                // 计算了需求量之后, 这时候基本需求量(BaseStdQty)已经为新的需求量(需求量-供应件数量)
                RecalcPLBomEntryNumerator(currDemandPLBomEntryView, planOrderDataView, currDemandPLBomEntryView.BaseStdQty, true);
                // The demand row takes the refreshed base ratio so it matches the shrunken virtual
                // row; FixReserveLinkNumerator then copies it to the matching reserve links.
                demandRowView.BaseDenominator = currDemandPLBomEntryView.BASEDENOMINATOR;
                demandRowView.BaseNumerator = currDemandPLBomEntryView.BaseNumerator;
                PLNEntityUtil.AddPlBomExtendAttribute(currDemandPLBomEntryView, Enu_PlanBomRowExtendControl.GetVirtableUPartMtrl);

                //父件为需求行修改分子、修改分母后，修改对应供需行的关联的BOM的分子、分母
                this.FixReserveLinkNumerator(demandContextRow, demandRowView);
            }
            else
            {
                // Fully covered: the virtual row is removed and every higher replace group shifts
                // down by one to close the gap, so groups 1, 2, 3 with group 2 removed become 1,
                // 2.
                planOrderDataView.PLBOMENTRYList.Remove(currDemandPLBomEntryView);
                planOrderDataView.PLBOMENTRYList.Where(e => e.ReplaceGroup > currDemandPLBomEntryView.ReplaceGroup).ToList()
                    .ForEach(e => e.ReplaceGroup -= 1);
            }
        }

        /// <summary>
        /// Copies the demand row's refreshed base numerator and denominator to every reserve link
        /// whose demand form, inter id and entry id equal the demand row's relation fields.
        /// </summary>
        private void FixReserveLinkNumerator(MrpDemandContext demandContextRow, MrpCalcBillView.DemandData demandRowView)
        {
            var mrpReserveLinkList = demandContextRow.MrpRelationLinkDataList.Select(p => (MrpReserveLinkView)p.ReserveLinkDataEntity).ToList();
            var delayReserveLink = mrpReserveLinkList.Where(p => (p.DemandFormID_Id == demandRowView.RelationFormId_Id)
                                                        && (p.DemandInterID == demandRowView.RelationInterId)
                                                        && (p.DemandEntryID == demandRowView.RelationEntryId)).ToList();
            foreach (var v in delayReserveLink)
            {
                v.BaseNumerator = demandRowView.BaseNumerator;
                v.BaseDenominator = demandRowView.BaseDenominator;
            }
        }

        /// <summary>
        /// Derives the standard quantity back from a scrap-inclusive need after the covered
        /// quantity was taken off. It acts only when GetLossFormular has cached a formula for the
        /// plan order's supply org; otherwise BaseStdQty is left unchanged.
        /// </summary>
        private void ReCalcStdQty(PlanOrderBillView planOrderDataView, PlanOrderBillView.PLBOMENTRY currDemandPLBomEntryView)
        {
            Enu_ScrapRateType lossFormular = Enu_ScrapRateType.Sum;
            if (!DicSysParaLossFormula.TryGetValue(planOrderDataView.SupplyOrgId_Id, out lossFormular))
            {
                return;
            }

            // Example: need 110, fixed scrap 10 and rate 10% give (110 − 10) × 0.9 = 90.
            if (lossFormular == Enu_ScrapRateType.kdByMultiply)
            {
                // 子件是否来于下挂且带损耗：子件标准用量=（父件需求量-父件固定损耗） * （1-损耗率）
                currDemandPLBomEntryView.BaseStdQty = (currDemandPLBomEntryView.BaseNeedQty - currDemandPLBomEntryView.FixScrap) * (1 - currDemandPLBomEntryView.ScrapRate / 100);
            }
            else
            {
                // 子件是否来于下挂且带损耗：子件标准用量=（父件需求量-父件固定损耗）/ （1+损耗率）
                currDemandPLBomEntryView.BaseStdQty = (currDemandPLBomEntryView.BaseNeedQty - currDemandPLBomEntryView.FixScrap) / (1 + (currDemandPLBomEntryView.ScrapRate / 100));
            }

            // Under the Sum formula the same inputs give 100 / 1.1 ≈ 90.909, which this rounding
            // brings to the base unit's precision.
            currDemandPLBomEntryView.BaseStdQty = MFGQtyConvertUtil.QtyRound(currDemandPLBomEntryView.BaseStdQty, Convert.ToInt32(currDemandPLBomEntryView.BaseUnitId.Precision), 2);
        }

        /// <summary>
        /// Reads the loss formula parameter of the plan order's supply org once and caches it per
        /// org, with Sum passed as the default. Nothing is returned; callers read
        /// DicSysParaLossFormula.
        /// </summary>
        private void GetLossFormular(PlanOrderBillView planOrderBillView)
        {
            Enu_ScrapRateType lossFormular = Enu_ScrapRateType.Sum;
            if (!DicSysParaLossFormula.TryGetValue(planOrderBillView.SupplyOrgId_Id, out lossFormular))
            {
                var commonService = AppServiceContext.GetMFGService<ICommonService>();
                var sumFormula = commonService.GetSystemProfile<int>(this.Context, planOrderBillView.SupplyOrgId_Id, "MFG_EngParameter", "LossFormula", (int)Enu_ScrapRateType.Sum);
                lossFormular = (Enu_ScrapRateType)sumFormula;
                DicSysParaLossFormula[planOrderBillView.SupplyOrgId_Id] = lossFormular;
            }
        }

        /// <summary>
        /// 修改父件库存行数据
        /// </summary>
        /// <param name="virtualDemandRow"></param>
        /// <param name="planOrderDataView"></param>
        private void SetPlBomStockRowExtendAttribute(MrpDemandContext virtualDemandRow, PlanOrderBillView planOrderDataView)
        {
            // Flags the parent BOM row tied to the demand as a virtual-part row when it still has
            // a required quantity; a missing row or a zero quantity leaves it unflagged.
            MrpCalcBillView.DemandData demandRowView = (MrpCalcBillView.DemandData)virtualDemandRow.DemandDataEntity;
            var plBomRowView = planOrderDataView.PLBOMENTRYList.FirstOrDefault(o => o.Id.ToString() == demandRowView.RelationEntryId);
            if (plBomRowView == null)
            {
                return;
            }

            if (plBomRowView.BaseMustQty > 0)
            {
                PLNEntityUtil.AddPlBomExtendAttribute(plBomRowView, Enu_PlanBomRowExtendControl.GetVirtableUPartMtrl);
            }
        }

        /// <summary>
        /// 通过需求数据创建DynamicObject[]，这些DynamicObject[]可作为ExpandBom的缺省参数。
        /// </summary>
        /// <param name="demandContextRow">
        /// 需求上下文行
        /// </param>
        /// <param name="parentPlanOrderData">
        /// 上层计划单数据
        /// </param>
        /// <returns>
        /// ExpandBom的缺省参数。
        /// </returns>
        protected virtual IEnumerable<DynamicObject> BuildBomExpandSource(MrpDemandContext demandContextRow, DynamicObject parentPlanOrderData)
        {
            //// 得到延期需求的子件的BOM表达式参数。ExpandBOM函数以BomForwardSourceDynamicRow[]为输入参数，该参数均由源需求单行压入，需要将需求单与BomForwardSourceDynamicRow进行Mapping。
            var bomExpandSource = new List<DynamicObject>();

            // One source row is made per net plan order that is skipped, whose supply material is
            // in the material cache, that has a BOM and that is not released outside; every other
            // plan order is passed over.
            var materialItem = (MrpCalcBillView.MaterialData)demandContextRow.MaterialDataEntity;
            var planOrderDataView = (PlanOrderBillView)parentPlanOrderData;
            foreach (var demandContext in demandContextRow.MrpNetDemandContextList)
            {
                var netPlanOrderDataView = (MrpPlanOrderBillView)demandContext.MrpPlanOrder;
                if (!netPlanOrderDataView.PLSubHeadList.First().IsSkip)
                {
                    continue;
                }

                // 添加判断，满足条件限制，当物料id存在于物料缓存
                if (!this.MrpGlobalDataContext.MaterialDataPkIds.Contains(netPlanOrderDataView.SupplyMaterialId_Id))
                {
                    continue;
                }

                if (netPlanOrderDataView.BomId_Id == 0
                  || netPlanOrderDataView.ReleaseType == ((int)Enu_ReleaseType.Outside).ToString("D"))
                {
                    continue;
                }

                BomForwardSourceDynamicRow converterRow = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
                converterRow.BomId_Id = netPlanOrderDataView.BomId_Id;
                converterRow.AuxPropId = netPlanOrderDataView.AuxPropId_Id;
                converterRow.MaterialId_Id = netPlanOrderDataView.SupplyMaterialId_Id;
                converterRow.NeedDate = netPlanOrderDataView.DemandDate;
                // Each source expands the skipped plan order's firm base quantity, so the child
                // quantities scale with that firm quantity.
                converterRow.NeedQty = netPlanOrderDataView.BaseFirmQty;

                // 记录上层计划单ID
                converterRow.SrcBillNo = planOrderDataView.Id.ToString();

                converterRow.WorkCalId_Id = this.GetWorkCalId(materialItem, netPlanOrderDataView);

                // 当前需求单行的需求库存组织对应子件的需求库存组织
                converterRow.DemandOrgId_Id = netPlanOrderDataView.DemandOrgId_Id;

                converterRow.SupplyOrgId_Id = netPlanOrderDataView.SupplyOrgId_Id;
                converterRow.BaseUnitId_Id = netPlanOrderDataView.BaseUnitId_Id;
                converterRow.UnitId_Id = netPlanOrderDataView.UnitID_Id;
                bomExpandSource.Add(converterRow);
            }

            return bomExpandSource;
        }

        /// <summary>
        /// Prefers the calendar found for the plan order's production department; when there is no
        /// department, or no calendar is found (0), the material's own calendar is used.
        /// </summary>
        private long GetWorkCalId(MrpCalcBillView.MaterialData materialItem, MrpPlanOrderBillView planOrderDataView)
        {
            long workCalId = 0;
            if (planOrderDataView.PrdDeptId_Id > 0)
            {
                workCalId = MrpDSDataUtil.FindWorkCalId(this.MrpGlobalDataContext, planOrderDataView.PrdDeptId_Id, 2);
            }

            if (workCalId == 0)
            {
                workCalId = materialItem.WorkCalId;
            }

            return workCalId;
        }

        //从bom展开的结果集上把需要的信息抓取
        private void AddExpandResultToDSModel(MrpDemandContext demandContextRow, IEnumerable<BomExpandResult> bomExpandResultData, PlanOrderBillView planOrderDataView)
        {
            // Turns expansion results into rows on the parent plan order behind the virtual row.
            // Level-0 rows are the plan orders themselves; each child becomes a supply row
            // (variation-ratio children) or a demand row, each with its own plan-BOM row.
            MrpCalcBillView.DemandData demandRowView = (MrpCalcBillView.DemandData)demandContextRow.DemandDataEntity;

            // 1.2 找到与需求关联的BOM行
            PlanOrderBillView.PLBOMENTRY currDemandPLBomEntryView = planOrderDataView.PLBOMENTRYList.FirstOrDefault(o => o.Id.ToString() == demandRowView.RelationEntryId);
            // Sorting by Seq makes list positions follow Seq, which the insert index in
            // CreatePLBomEntryRow is computed from.
            planOrderDataView.PLBOMENTRYList.Sort(p => p.Seq);
            // Child replace groups are shifted past the highest existing group so they cannot
            // collide: with a highest group of 4, a child's group 1 becomes 5.
            long maxReplaceGroup = planOrderDataView.PLBOMENTRYList.Max(e => e.ReplaceGroup);
            int iPosOffset = 0;
            foreach (BomExpandResult row in bomExpandResultData)
            {

                if (row.BomLevel <= 0)
                {
                    //计划单行本身
                    continue;
                }

                MrpCalcBillView.MaterialData materialItem = null;
                if (this.MrpGlobalDataContext.MaterialDataPkIds.Contains(row.MaterialId_Id))
                {
                    materialItem = (MrpCalcBillView.MaterialData)this.MrpGlobalDataContext.
                                                      MaterialDataObject(row.MaterialId_Id);
                }
                else
                {
                    // 在层次计划设置了跳过组织下层需求后，在层次计划中不生成物料数据，此时判断如果物料数据中不存在物料，则从全局数据缓存获取
                    if (this.MrpGlobalDataContext.DSMaterialItemsForHierPlan.Keys.Contains(row.MaterialId_Id))
                    {
                        materialItem = (MrpCalcBillView.MaterialData)this.MrpGlobalDataContext.DSMaterialItemsForHierPlan[row.MaterialId_Id];
                    }
                    else
                    {
                        //物料不在物料数据内时，只生成计划BOM行
                        this.CreatePLBomEntryRow(demandContextRow, row, planOrderDataView, currDemandPLBomEntryView, iPosOffset);

                        continue;
                    }
                }

                // 各行的替代组在原始的替代组上累加
                row.ReplaceGroup = row.ReplaceGroup + maxReplaceGroup;

                // Scrap-counting materials use the actual, scrap-inclusive quantity and others the
                // plain BOM quantity; variation-ratio children always use BaseQty.
                var tempQty = materialItem.CsdScrap ? row.BaseActualQty : row.BaseQty;
                // 子件为变动系数时生成供应，否则生成需求
                if (row.MaterialType == ((int)Enu_BOMChildType.VariationRatio).ToString("D"))
                {
                    tempQty = row.BaseQty;

                    this.CreateRelativeSupplyData(demandContextRow, row, planOrderDataView, tempQty, currDemandPLBomEntryView, iPosOffset);
                }
                else
                {
                    MrpCalcBillView.DemandData childDemandRow =
                        (MrpCalcBillView.DemandData)this.CreateRelativeDemandData(demandContextRow, row, planOrderDataView, tempQty, null, currDemandPLBomEntryView, iPosOffset);
                    // Source links are added only when a demand row was created;
                    // RebuildChildSrcInfo returns at once on null.
                    this.RebuildChildSrcInfo(childDemandRow, demandContextRow, row);
                }

                // Advanced once for each created supply or demand, so the next child is placed one
                // row further down.
                iPosOffset++;
            }
        }

        /// <summary>
        /// 相应需求单的DemandData
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <param name="bomExpandRow"></param>
        /// <param name="planOrderData"></param>
        /// <param name="dOrderQty">需求数量</param>
        /// <param name="releaseType">发布模式</param>
        /// <param name="currDemandPLBomEntryView"></param>
        /// <param name="iPosOffset"></param>
        /// <returns></returns>
        protected virtual DynamicObject CreateRelativeDemandData(
           MrpDemandContext demandContextRow,
           BomExpandResult bomExpandRow,
           DynamicObject planOrderData,
           decimal dOrderQty,
           Enu_ReleaseType? releaseType,
           PlanOrderBillView.PLBOMENTRY currDemandPLBomEntryView,
           int iPosOffset = 0)
        {
            // Creates one delay demand context per child, holding the parent plan order; the
            // demand row exists only when the child material is in the material cache.
            var delayDemandContext = new MrpDelayDemandContext()
            {
                PlanOrderDataEntity = planOrderData
            };

            MrpCalcBillView.DemandData demandRowView = null;
            if (this.MrpGlobalDataContext.MaterialDataPkIds.Contains(bomExpandRow.MaterialId_Id))
            {
                demandRowView = (MrpCalcBillView.DemandData)
                      MrpNetCalcUtil.CreateDemandDataByBomExpandResult(
                                ExtendServiceProvider,
                                demandContextRow.MrpNetDemandContextList,
                                bomExpandRow,
                                (PlanOrderBillView)planOrderData,
                                this.BomResult2DemandFieldMapHandles,
                                this.MrpMetadataContext.PLBomDemandFieldMapHandles,
                                dOrderQty,
                                releaseType,
                                (key => GetDynamicFieldValue(key, demandContextRow.MaterialDataEntity)));
            }

            if (demandRowView != null)
            {
                PlanOrderBillView planOrderView = (PlanOrderBillView)planOrderData;
                if (planOrderView.ComputeId.Equals(this.MrpGlobalDataContext.ComputeId))
                {
                    // DataSource depends on whether the plan order carries the current run's
                    // ComputeId.
                    demandRowView.DataSource = 'A'.ToString();
                }
                else
                {
                    demandRowView.DataSource = 'B'.ToString();
                }

                if (bomExpandRow.IsMrpRun)
                {
                    // Rows not flagged IsMrpRun still get a plan-BOM row and a registered context,
                    // but their demand row is left out of the context, so UpdateDelayDSData and
                    // the key assignment do not see it.
                    delayDemandContext.DemandDataEntities.Add(demandRowView);
                }

                // The plan-BOM row is built before ModifyDemandRowView so the demand row can copy
                // its recalculated numerator, denominator and use rate.
                var bomPlanBomItem = this.CreatePLBomEntryRow(demandContextRow, bomExpandRow, delayDemandContext, currDemandPLBomEntryView, iPosOffset);
                this.ModifyDemandRowView(bomPlanBomItem, demandRowView, planOrderData);

                this.AddDelayDemandData(delayDemandContext);

                // The VirtualMtrlExpanded flag is added only when the row does not already carry
                // it.
                if (!MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView, Enu_MrpDemandExtendControl.VirtualMtrlExpanded))
                {
                    MrpNetCalcUtil.AddDemandExtendAttribute(demandRowView, Enu_MrpDemandExtendControl.VirtualMtrlExpanded);
                }

                // The parent BOM id comes from the originating demand's BomId_Id, or 0 when it is
                // unset.
                demandRowView.ParentBomId_Id = demandContextRow.DemandDataEntity.GetDynamicValue("BomId_Id", 0L);

                return demandRowView.DataEntity;
            }
            else
            {
                //层次计划的情况下需要转换计划单行位计划BOM行生成虚拟件的数据
                if (this.MrpGlobalDataContext.SchemaDataView.IsHierPlan)
                {
                    // Under hierarchical planning, a child without demand data still gets a
                    // plan-BOM row, with the plan order wrapped in a fresh view for that call;
                    // null is returned either way.
                    var currPlanOrderDataView = new PlanOrderBillView(planOrderData);
                    this.CreatePLBomEntryRow(demandContextRow, bomExpandRow, currPlanOrderDataView, currDemandPLBomEntryView, iPosOffset);
                }
            }
            return null;
        }

        private void ModifyDemandRowView(DynamicObject plBomRowView, MrpCalcBillView.DemandData demandRowView, DynamicObject planOrderItem)
        {
            // The demand row takes the base ratio and the use-rate percentage from its plan-BOM
            // row.
            MrpPlanOrderBillView.PLBOMENTRY bomRowView = (MrpPlanOrderBillView.PLBOMENTRY)plBomRowView;
            demandRowView.BaseNumerator = bomRowView.BaseNumerator;
            demandRowView.BaseDenominator = bomRowView.BASEDENOMINATOR;
            demandRowView.SupRate = bomRowView.UseRate;
        }

        /// <summary>
        /// Counterpart of CreateRelativeDemandData for variation-ratio children: creates a supply
        /// row tagged 'O', builds its plan-BOM row through the context overload and registers the
        /// context. When no supply row is created, nothing is added and null is returned.
        /// </summary>
        protected virtual DynamicObject CreateRelativeSupplyData(MrpDemandContext demandContextRow, BomExpandResult bomExpandRow, DynamicObject planOrderData, decimal dOrderQty, PlanOrderBillView.PLBOMENTRY currDemandPLBomEntryView, int iPosOffset = 0)
        {
            var delaySupplyContext = new MrpDelaySupplyContext()
            {
                PlanOrderDataEntity = planOrderData,
                SupplyDataEntities = new List<DynamicObject>()
            };

            MrpCalcBillView.SupplyData supplyRowView = (MrpCalcBillView.SupplyData)MrpNetCalcUtil.CreateSupplyDataByBomExpandResult(
                                    this.ExtendServiceProvider,
                                    demandContextRow.MrpNetDemandContextList,
                                    bomExpandRow,
                                    (PlanOrderBillView)planOrderData,
                                    this.BomResult2SupplyFieldMapHandles,
                                    dOrderQty,
                                    (key => GetDynamicFieldValue(key, demandContextRow.MaterialDataEntity)));

            if (supplyRowView != null)
            {
                supplyRowView.DataSource = 'O'.ToString();

                delaySupplyContext.SupplyDataEntities.Add(supplyRowView);

                this.CreatePLBomEntryRow(demandContextRow, bomExpandRow, delaySupplyContext, currDemandPLBomEntryView, iPosOffset);

                this.AddDelaySupplyData(delaySupplyContext);

                return supplyRowView.DataEntity;
            }

            return null;
        }

        /// <summary>
        /// 重建下一级(每降一级再次调用此方法)的供需来源(即对应计划单的ID及其单据编号-供来源确认显示)
        /// </summary>
        /// <param name="childDemandRow"> 下一级的需求行 </param>
        /// <param name="virtualDemandRow"> 虚拟件的需求行(用于获取其来源的预计需求缓存行,根据预计需求缓存行获取其来源的预计计划单、供需 </param>
        private void RebuildChildSrcInfo(MrpCalcBillView.DemandData childDemandRow, MrpDemandContext virtualDemandRow, BomExpandResult bomExpandRow)
        {
            // Receives null when CreateRelativeDemandData created no demand row.
            if (childDemandRow == null)
            {
                return;
            }

            bool bHasCalc = false;

            var material = (MrpCalcBillView.MaterialData)this.MrpGlobalDataContext.MaterialDataObject(bomExpandRow.MaterialId_Id);
            var csdScrap = material.CsdScrap;
            // shortQty is the virtual row's total shortage over all reserve links, and each link
            // gets a share of childQty. For scrap-counting materials, childQty excludes the fixed
            // scrap, which is added back per link below.
            var shortQty = virtualDemandRow.MrpRelationLinkDataList.Sum(o => o.BaseShortQty);
            var childQty = material.CsdScrap ? bomExpandRow.BaseActualQty - bomExpandRow.BaseFixScrapQty : bomExpandRow.BaseQty;
            foreach (var reserveLink in virtualDemandRow.MrpRelationLinkDataList)
            {
                var reserveLinkRowView = (MrpReserveLinkView)reserveLink.ReserveLinkDataEntity;
                // 计缺为0跳过
                if (reserveLink.BaseShortQty <= 0)
                {
                    continue;
                }

                decimal childNeedQty = 0;
                var scrapQty = csdScrap ? bomExpandRow.BaseFixScrapQty : 0m;
                // For change-rate children only the first link with a shortage gets childQty plus
                // scrap; for later links childNeedQty stays 0, and the check below skips them.
                if (bomExpandRow.DosageType == ((int)Enu_BOMDosageType.ChangeRate).ToString("D"))
                {
                    if (!bHasCalc)
                    {
                        // 子件用量 + 固定损耗
                        childNeedQty = childQty + scrapQty;
                        bHasCalc = true;
                    }
                }
                else
                {
                    // 重建的子需求量=虚拟需求量*子件用量/虚拟件总缺料量+固定损耗
                    csdScrap = false;
                    // Example: links short 30 and 70 (shortQty 100) and childQty 50 without scrap
                    // give 15 and 35, each rounded up to the base unit's precision. Setting
                    // csdScrap to false means only the first link in this branch adds fixed scrap;
                    // later links use 0.
                    childNeedQty = MathUtil.Round(reserveLink.BaseShortQty * childQty / shortQty + scrapQty, (int)material.BaseUnitID.Precision, RoundMode.Ceiling);
                }

                if (childNeedQty <= 0)
                {
                    continue;
                }

                // Each positive share becomes one source entry with a new SequentialGuid id in N
                // format, carrying the reserve link's source form, inter id, entry id and bill
                // number.
                var demandEntitySrc = childDemandRow.DemandEntity_SrcList.AddNew();
                demandEntitySrc.Id = SequentialGuid.NewGuid().ToString("N");
                demandEntitySrc.DemandSrcFormId = reserveLinkRowView.SrcFormID_Id;
                demandEntitySrc.DemandSrcInterId = reserveLinkRowView.SrcInterID;
                demandEntitySrc.DemandSrcEntryId = reserveLinkRowView.SrcEntryID;
                demandEntitySrc.DEMANDSRCBILLNO = reserveLinkRowView.SrcBillNo;
                demandEntitySrc.LinkQty = childNeedQty;
            }

            // 子件由父虚拟件下挂，标记BOM展开标志
            MrpNetCalcUtil.AddDemandExtendAttribute(childDemandRow, Enu_MrpDemandExtendControl.BOMExpanded);
        }
    }
}
