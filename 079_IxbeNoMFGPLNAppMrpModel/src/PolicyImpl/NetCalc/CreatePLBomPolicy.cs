/*
 * Builds the child component rows of each planned order's plan BOM during the master production
 * plan net calculation. BeforeExecuteDataPolicy turns each group's planned order into a BOM
 * forward-expansion source row and runs the expansion. It then adds every result row below the top
 * level to the group whose planned order bill number equals the row's source bill number.
 * OnExecuteDataPolicy walks the groups and, for each of those rows, appends a PLBOMENTRY row
 * through CreatePLBomEntryRowEx, then lets SetBomInfo clear some rows' BOM ids. Each group's
 * BomExpandResultList is the state the two phases share, so expansion must run first.
 */
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.ENG.BomExpand.PlugIn;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.BomExpand;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanOrderBillView;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{
    /// <summary>
    /// 主生产计划净需求计算策略
    /// </summary>
    [MrpProgressItem("P0036", "20")]
    public class CreatePLBomPolicy : AbstractNetCalcPolicy
    {
        #region 属性字段
        /// <summary>
        /// Field list for GetMaterialQueryBusinessInfo; it holds only FMfgPolicyId.
        /// </summary>
        private List<string> materialQueryField = new List<string>
        {
            "FMfgPolicyId"
        };
        private BusinessInfo materialQueryBusinessInfo;
        private FormMetadata mfgPolicyForm;
        
        /// <summary>
        /// 损耗公式
        /// </summary>
        private Dictionary<long, Enu_ScrapRateType> DicSysParaLossFormula = new Dictionary<long, Enu_ScrapRateType>();

        /// <summary>
        /// Builds the material sub business info limited to materialQueryField on the first call
        /// and returns the same instance after that.
        /// </summary>
        private BusinessInfo GetMaterialQueryBusinessInfo()
        {
            if (this.materialQueryBusinessInfo == null)
            {
                this.materialQueryBusinessInfo = this.MrpMetadataContext.MaterialMetadata.BusinessInfo.GetSubBusinessInfo(materialQueryField);
            }
            return this.materialQueryBusinessInfo;
        }
        /// <summary>
        /// Loads the manufacture policy form metadata on first access and keeps it in
        /// mfgPolicyForm. If the as-cast yields null, the field stays null and the load is tried
        /// again on the next access.
        /// </summary>
        private FormMetadata GetMfgPolicyForm => 
                this.mfgPolicyForm == null ? (this.mfgPolicyForm = AppServiceContext.MetadataService.Load(base.Context, "PLN_MANUFACTUREPOLICY", true) as FormMetadata) : this.mfgPolicyForm;
        #endregion

        /// <summary>
        /// 设置调用风格
        /// </summary>
        public override AbstractNetCalcPolicy.Enu_NetCalcPolicyCallStyle CallStyle => 
            Enu_NetCalcPolicyCallStyle.KdMiddleBatchExecutionMode;

        /// <summary>
        /// 数据策略执行前动作，可覆盖扩展，返回true时继续执行策略操作，返回false中断策略执行
        /// </summary>
        protected override bool BeforeExecuteDataPolicy()
        {
            // Only groups with a planned order take part. This is a deferred LINQ query, so it is
            // evaluated again when the bill-number map is built below.
            IEnumerable<MrpNetDemandContextGroup> source = from o in this.MrpDemandDimContext.MrpNetDemandContextGroupRows
                                                           where o.PlanOrderItem != null
                                                           select o;
            // Can yield fewer rows than there are groups, because BuildBomExpandSource skips
            // orders without a BOM, with release type WBTZ_81, or whose supply material is not
            // loaded.
            IEnumerable<DynamicObject> sources = this.BuildBomExpandSource(source);
            if (ListUtils.IsEmpty<DynamicObject>(sources))
            {
                return true;
            }
            // The option starts from the global transfer-net-demand expansion id. Substitution and
            // supply-manager expansion are switched off and numerators kept unchanged. It shares
            // the global issue-org workshop maps and BOM view caches, so repeated expansions reuse
            // loaded BOMs.
            MemBomExpandOption fromBomExpand = base.MrpGlobalDataContext.CreateMrpBomExpandOption(base.MrpGlobalDataContext.BomExpandId_TransferNetDemand);
            fromBomExpand.CsdSubstitution = false;
            fromBomExpand.IsExpandSupplyManager = false;
            fromBomExpand.IsKeepNumeratorUnchange = true;
            fromBomExpand.IssueOrgMtrlWorkShopMaps = base.MrpGlobalDataContext.IssueOrgMtrlWorkShopMaps;
            fromBomExpand.BomBillDataViewCacheGroups = base.MrpGlobalDataContext.BomBillDataViewCacheGroups;

            // In the mode where virtual materials carry no demand, the virtual and skip row
            // expand/delete options and the standard replace group option are all turned on.
            // CreatePLBomEntryRowEx and ReCalcScrapRate later treat rows with a multi-segment
            // PathEntryId specially in this same mode.
            if (base.MrpGlobalDataContext.VirtualMtrlNoDemand)
            {
                fromBomExpand.ExpandVirtualMaterial = true;
                fromBomExpand.DeleteVirtualMaterial = true;
                fromBomExpand.ExpandSkipRow = true;
                fromBomExpand.DeleteSkipRow = true;
                fromBomExpand.IsStandReplaceGroup = true;
            }

            // For a simulated MRP run, the expansion variable IsFixDelayDateToSysDate is set to
            // false.
            if (base.MrpGlobalDataContext.IsSimMrp)
            {
                fromBomExpand.Option.SetVariableValue("IsFixDelayDateToSysDate", false);
            }
            // Expands from plan to BOMs with the MRP transfer plug-in attached.
            fromBomExpand.Mode = Enu_BomExpandMode.PlanToBoms;
            fromBomExpand.SetBomExpandPlugIn(new AbstractBomExpandMegaldeRoPlugIn[]
            {
                ExtendServiceProvider.GetService<MrpTransferDSBomExpandServicePlugIn>()
            });
            // Keyed by planned order bill number, which BuildBomExpandSource also writes into
            // SrcBillNo. ToDictionary throws if two groups share a bill number. Groups whose order
            // produced no source row stay in the map and simply receive no results.
            Dictionary<string, MrpNetDemandContextGroup> bomMap = source.ToDictionary((MrpNetDemandContextGroup o) => o.PlanOrderItem["BillNo"].ToString());
            BomExpandView view = (BomExpandView)((IBomExpandMegaldeRo)AppServiceContext.GetService<IBomExpandMegaldeRo>()).ExpandBomForward(base.Context, sources.ToList<DynamicObject>(), fromBomExpand);
            // Adjusts the supply org of the expanded items; false is passed because supply-manager
            // expansion was switched off above.
            MrpDSDataUtil.ModifyBomExpandItemSupplyOrg(base.ExtendServiceProvider, view.BomExpandResultList, fromBomExpand.IsExpandSupplyManager);
            foreach (BomExpandResult bomExpandResult in view.BomExpandResultList)
            {
                // Level-zero rows are not attached; only rows with a level above zero are. A row
                // whose SrcBillNo matches no group is dropped.
                if (bomExpandResult.BomLevel > 0L)
                {
                    MrpNetDemandContextGroup mrpNetDemandContextGroup = null;
                    if (bomMap.TryGetValue(bomExpandResult.SrcBillNo, out mrpNetDemandContextGroup))
                    {
                        mrpNetDemandContextGroup.BomExpandResultList.Add(bomExpandResult);
                    }
                }
            }
            // The expanded rows are only collected into their groups in this step. Returning false
            // lets execution go on so that the child rows are created; with nothing to expand it
            // returns true and the policy is skipped.
            return false;
        }

        /// <summary>
        /// 数据策略执行时动作，这里需要实现净需求计划订单生成下层物料需求订单的逻辑
        /// </summary>
        protected override void OnExecuteDataPolicy()
        {
            // Runs over every group, but only those with a planned order and at least one attached
            // expansion row do any work.
            foreach (MrpNetDemandContextGroup mrpNetDemandContextGroup in this.MrpDemandDimContext.MrpNetDemandContextGroupRows)
            {
                if (mrpNetDemandContextGroup.PlanOrderItem != null && !ListUtils.IsEmpty<DynamicObject>(mrpNetDemandContextGroup.BomExpandResultList))
                {
                    foreach (DynamicObject dynamicObject in mrpNetDemandContextGroup.BomExpandResultList)
                    {
                        BomExpandView.BomExpandResult bomExpandRow = (BomExpandView.BomExpandResult)dynamicObject;
                        // Level-zero rows never produce a plan BOM row, even if one reaches the
                        // list.
                        if (bomExpandRow.BomLevel > 0L)
                        {
                            DynamicObject planOrderItem = mrpNetDemandContextGroup.PlanOrderItem;
                            PlanOrderBillView planOrderDataView = (PlanOrderBillView)planOrderItem;
                            // Orders with release type WBTZ_81 get no new child rows, but
                            // SetBomInfo still runs over their existing plan BOM rows.
                            if (!(planOrderDataView.ReleaseType == Enu_ReleaseType.WBTZ_81.ToString("D")))
                            {
                                this.CreatePLBomEntryRowEx(mrpNetDemandContextGroup, bomExpandRow, planOrderDataView);
                            }
                        }
                    }
                    //子项采供类型 特殊处理
                    this.SetBomInfo(mrpNetDemandContextGroup.BomExpandResultList, mrpNetDemandContextGroup.PlanOrderItem);
                }
            }
        }

        /// <summary>
        /// Loads the FIsAffectPlan data of the expanded materials and the BOM id behind each BOM
        /// entry. It then checks every row in the order's PLBOMENTRYList, not only rows added in
        /// this run. When a row's BOM entry and child material are both found, and the material's
        /// inventory property row with Id 10003 is not marked IsAffectPlan, the row's BOM id is
        /// cleared. This happens only if the BOM entry has no BOM of its own and the row currently
        /// has one.
        /// </summary>
        private void SetBomInfo(List<DynamicObject> bomExpandResultList, DynamicObject planOrderItem)
        {
            PlanOrderBillView pv = (PlanOrderBillView)planOrderItem;
            var dv = pv.PLBOMENTRYList;
            FormMetadata bomForm = AppServiceContext.MetadataService.Load(Context, "ENG_BOM", true) as FormMetadata;
            FormMetadata matForm = AppServiceContext.MetadataService.Load(Context, "BD_MATERIAL", true) as FormMetadata;

            // Distinct material ids, boxed as objects because LoadWithCache takes an object array.
            var materialIds = bomExpandResultList.Select(o => (object)o["MaterialId_Id"]).Distinct().ToArray();
            List<string> field = new List<string>() { "FIsAffectPlan" };

            DynamicObject[] mats = AppServiceContext.ViewService.LoadWithCache(Context, materialIds, matForm.BusinessInfo.GetSubBusinessInfo(field).GetDynamicObjectType(), true) as DynamicObject[];
            Dictionary<long, DynamicObject> dictionary = new Dictionary<long, DynamicObject>();
            if (!mats.IsEmpty())
            {
                // Grouping by Id and keeping the first object stops duplicate ids from making
                // ToDictionary throw.
                dictionary = (from g in mats.GroupBy(g => g.GetDynamicValue("Id", 0L))
                              select new { x = g.Key, y = g.FirstOrDefault() }).ToDictionary(x => x.x, y => y.y);
            }

            Dictionary<long, DynamicObject> bomEntryDic = new Dictionary<long, DynamicObject>();
            // A result row without a BomEntryId contributes 0 to the list of ids.
            var bomEntryIds = bomExpandResultList.Select(s => s.GetDynamicValue("BomEntryId", 0L)).Distinct().ToList();

            DynamicObjectCollection bomEntryRows = LoadBomEntryRowBatch(Context, bomEntryIds);

            if (!bomEntryRows.IsEmpty())
            {
                bomEntryDic = (from g in bomEntryRows.GroupBy(g => g.GetDynamicValue("Id", 0L))
                              select new { x = g.Key, y = g.FirstOrDefault() }).ToDictionary(x => x.x, y => y.y);
            }

            foreach (PlanOrderBillView.PLBOMENTRY item in dv)
            {
                long matId = item.MaterialIdChild_Id;
                DynamicObject mat = null;
                DynamicObject bomEntryRow = null;
                // Both lookups must succeed; otherwise the row is left as it is.
                if (bomEntryDic.TryGetValue(item.BOMEntryID, out bomEntryRow) && dictionary.TryGetValue(matId, out mat))
                {
                    var matInvPties = mat.GetDynamicValue<DynamicObjectCollection>("MaterialInvPty");
                    if (!matInvPties.IsEmpty())
                    {
                        bool isAffectPlan = false;
                        // Reads the flag from the inventory property row with Id 10003 only.
                        var invPtyRow = matInvPties.Where(o => o.GetDynamicValue<long>("Id") == 10003).FirstOrDefault();
                        isAffectPlan = invPtyRow.GetDynamicValue<bool>("IsAffectPlan");
                        //物料是生产制造，但是采供关系是采购，也没有物料清单，且物料清单行没有选择物料
                        if (bomEntryRow.GetDynamicValue<long>("bomId") <= 0 && item.BOMId_Id > 0 && !isAffectPlan)
                            item.BOMId_Id = 0;
                    }
                }
            }
        }

        private DynamicObjectCollection LoadBomEntryRowBatch(Context ctx, List<long> bomEntryIds)
        {
            QueryBuilderParemeter para = new QueryBuilderParemeter();
            para.FormId = "ENG_BOM";
            para.SelectItems.Add(new SelectorItemInfo("FTreeEntity_FEntryId as Id"));
            para.SelectItems.Add(new SelectorItemInfo("FBOMID as bomId"));
            para.ExtJoinTables.Add(new ExtJoinTableDescription
            {
                ScourceKey = "FTreeEntity_FEntryId",
                FieldName = "FId",
                TableName = StringUtils.GetSqlWithCardinality(bomEntryIds.Distinct().Count(), "@EntryId", 1, true),
                TableNameAs = "sp",
            });
            para.SqlParams.Add(new SqlParam("@EntryId", KDDbType.udt_inttable, bomEntryIds.Distinct().ToArray()));

            return AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, para);
        }

        /// <summary>
        /// 生成主生产计划BOM子表单据行
        /// </summary>
        private DynamicObject CreatePLBomEntryRowEx(MrpNetDemandContextGroup demandGroupRow, BomExpandView.BomExpandResult bomExpandRow, PlanOrderBillView planOrderDataView)
        {
            // The head row's demand data resolves field values during mapping and gives the
            // fallback priority.
            DemandData demandRowView = (DemandData)demandGroupRow.HeadRow.OwnerDemandContext.DemandDataEntity;
            // Seq is the list count after the add, so numbering is 1-based: the third row added
            // gets 3.
            PlanOrderBillView.PLBOMENTRY plBomRowView = planOrderDataView.PLBOMENTRYList.AddNew();
            plBomRowView.Seq = planOrderDataView.PLBOMENTRYList.Count;
            // Copies values from the expansion row into the new plan BOM row through the
            // configured field map; keys it cannot fill directly are resolved from the demand
            // data.
            MrpDataPolicyUtil.DoFieldMapping(this.FieldMapHandles, plBomRowView.DataEntity, bomExpandRow.DataEntity, (string key) => this.GetDynamicFieldValue(key, demandRowView));
            //计划清单生单时把父项过滤掉
            if (bomExpandRow.HasControlAttribute(Enu_BomExpandRowControl.FilterParentRow))
            {
                // A row flagged FilterParentRow gets no owner.
                plBomRowView.OwnerId_Id = 0L;
            }
            //补充计划BOM信息
            plBomRowView.BOMEntryID = bomExpandRow.BomEntryId;
            plBomRowView.SupplyGroup = bomExpandRow.SupplyGroup;
            // First throws if the material has no plan data, so every expanded material needs at
            // least one MaterialPlan entry.
            plBomRowView.ReserveType = bomExpandRow.MaterialId.MaterialPlanList.First<BomExpandView.MaterialPlan>().ReserveType;
            // Collects the relation links of every net demand row in the group. With no links, the
            // demand's own priority is used. Otherwise the highest reserve-link priority wins:
            // links with priorities 3 and 7 give 7.
            var linkDataList = demandGroupRow.MrpNetDemandContextRows.SelectMany(o => o.OwnerDemandContext.MrpRelationLinkDataList);
            //如果linkDataList没关联
            if (ListUtils.IsEmpty<MrpRelationLinkData>(linkDataList))
            {
                plBomRowView.Priority = demandRowView.Priority;
            }
            else
            {
                plBomRowView.Priority = linkDataList.Max(o => ((MrpReserveLinkView)o.ReserveLinkDataEntity).Priority);
            }
            MrpDSDataUtil.SetMtoNo(this.MrpGlobalDataContext, planOrderDataView, plBomRowView);
            //设置下层损耗应需
            plBomRowView.BaseMustQty = bomExpandRow.FISGETSCRAP ? plBomRowView.BaseNeedQty : plBomRowView.BaseStdQty;
            //设置下层标需
            plBomRowView.MustQty = bomExpandRow.FISGETSCRAP ? plBomRowView.NeedQty : plBomRowView.STDQty;
            // Just above, FISGETSCRAP decides whether the must quantities take the scrap-inclusive
            // need quantities or the standard ones; the use rate is then fixed at 100 percent.
            plBomRowView.UseRate = 100.0M;
            //计划BOM设置
            if (bomExpandRow.HasControlAttribute(Enu_BomExpandRowControl.UnNeedStatisticsRow))
            {
                // Rows flagged UnNeedStatisticsRow lose both their child supply org and their BOM.
                plBomRowView.ChildSupplyOrgId_Id = 0L;
                plBomRowView.BOMId_Id = 0L;
            }
            //消耗类型为直接消耗，对下层物料不初始化需求数量为0
            if (bomExpandRow.MaterialType == Enu_BOMMaterialType.ZJHC_2.ToString("D"))
            {
                // For material type ZJHC_2, need and must quantities, base and regular, are all
                // set to zero. Further down the same type forces the Batch issue type.
                plBomRowView.BaseMustQty = (plBomRowView.BaseNeedQty = 0M);
                plBomRowView.MustQty = (plBomRowView.NeedQty = 0M);
            }

            //供应状态 是 采购
            if (this.MrpGlobalDataContext.SchemaDataView.IsHierPlan && bomExpandRow.SupplyManagerId != null)
            {
                // Runs only for a hierarchical plan schema when the row has a supply manager. The
                // check passes only for forbid status 'A' with the system date between
                // EffectiveDate and DisableDate, both ends included. The date comes from a
                // short-date string round trip, which drops the time of day and depends on the
                // current culture.
                var smView = AppServiceContext.ViewService.LoadWithCache(Context, new object[] { bomExpandRow.SupplyManagerId_Id },
                    this.MrpMetadataContext.SupplyManageMetadata.BusinessInfo.GetDynamicObjectType(), false);
                SupplyManagerView itemRow = null;
                if (!ListUtils.IsEmpty(smView))
                {
                    itemRow = (SupplyManagerView)smView.First();
                    //只有 启用的并且在 生效时间 和 结束时间 之间的才执行 委托
                    //否则默认采购
                    if (itemRow.ForbidStatus == 'A'.ToString() &&
                        itemRow.EffectiveDate <= Convert.ToDateTime(MrpGlobalDataContext.SysDateTime.ToShortDateString()) &&
                        itemRow.DisableDate >= Convert.ToDateTime(MrpGlobalDataContext.SysDateTime.ToShortDateString()))
                    {
                        // The supply org is cleared on the expansion row, not the plan BOM row,
                        // and this runs after the field mapping above; the plan BOM row gets only
                        // the supply manager id.
                        bomExpandRow.SupplyOrgId_Id = 0L;
                        plBomRowView.SMId_Id = bomExpandRow.SupplyManagerId.Id;
                    }
                }
            }

            if (bomExpandRow.MaterialType == Enu_BOMMaterialType.ZJHC_2.ToString("D"))
            {
                // Set before the issue-org rules below, so those rules see Batch for ZJHC_2 rows.
                plBomRowView.IssueType = Enu_IssueType.Batch.ToString("D");
            }
            
            //采购 时 设置出库类型 为 采购
            if(bomExpandRow.ISSUETYPE == Enu_IssueType.Buy.ToString("D") || bomExpandRow.ISSUETYPE == Enu_IssueType.Inner.ToString("D"))
            {
                // For expansion issue types Buy or Inner, the mapped stock and location become the
                // transfer source and the issue stock is cleared. The transfer org takes the issue
                // org as it stands now, before it is reassigned below.
                plBomRowView.SrcTransOrgId_Id = plBomRowView.IssueOrgId_Id;
                plBomRowView.SrcTransStockId_Id = bomExpandRow.STOCKID_Id;
                plBomRowView.SrcTransLocId_Id = bomExpandRow.STOCKLOCID_Id;
                plBomRowView.StockId_Id = 0;
                plBomRowView.StockLocId_Id = 0;
            }
            //设置出库组织
            if(plBomRowView.IssueType == Enu_IssueType.Buy.ToString("D") || plBomRowView.IssueType == Enu_IssueType.Inner.ToString("D"))
            {
                //设置为父项的供应组织
                plBomRowView.IssueOrgId_Id = planOrderDataView.SupplyOrgId_Id;
            }
            else if(plBomRowView.IssueType == Enu_IssueType.Batch.ToString("D") && plBomRowView.IssueOrgId_Id == 0)
            {
                // A Batch row with no issue org takes the parent order's supply org; other issue
                // types keep the mapped org.
                plBomRowView.IssueOrgId_Id = planOrderDataView.SupplyOrgId_Id;
            }

            // Covers the case where the issue org was 0 when copied above. Example: mapped issue
            // org 0 gives transfer org 0; the Buy branch sets the issue org to the parent's supply
            // org 100; this step then copies 100. That branch tests the row's IssueType, while
            // this one tests the expansion row's ISSUETYPE.
            if(plBomRowView.SrcTransOrgId_Id == 0)
            {
                //设置为父项的供应组织
                if(bomExpandRow.ISSUETYPE == Enu_IssueType.Buy.ToString("D") || bomExpandRow.ISSUETYPE == Enu_IssueType.Inner.ToString("D"))
                {
                    plBomRowView.SrcTransOrgId_Id = plBomRowView.IssueOrgId_Id;
                }
            }
            //获取物料信息
            DynamicObject materialRow = this.MrpGlobalDataContext.MaterialDataObject(plBomRowView.MaterialIdChild_Id);
            // Stock lookups need the material's MasterId, so they are skipped when the material is
            // not in the global data.
            if (!ObjectUtils.IsNullOrEmpty(materialRow))
            {
                //物料id
                long id = materialRow.GetDynamicValue<long>("MasterId");
                //获取发料仓库
                if (plBomRowView.StockId_Id == 0 && plBomRowView.IssueOrgId_Id > 0)
                {
                    // The key is master id and org joined by a bar, for example 5001|100. Item1 is
                    // the stock and Item2 the location, filled only when no stock is set yet and
                    // the issue org is positive.
                    string stlkey = string.Format("{0}|{1}", id, plBomRowView.IssueOrgId_Id);
                    Tuple<long, long> stockInfoRow;
                    if (this.MrpGlobalDataContext.IssueOrgMtrlStkInfoMaps.TryGetValue(stlkey, out stockInfoRow))
                    {
                        plBomRowView.StockId_Id = stockInfoRow.Item1;
                        plBomRowView.StockLocId_Id = stockInfoRow.Item2;
                    }
                }
                //获取调拨仓库
                if (plBomRowView.SrcTransStockId_Id == 0 && plBomRowView.SrcTransOrgId_Id > 0)
                {
                    //采购、委外才有在途单（拆单、生单功能）
                    if (plBomRowView.IssueType == Enu_IssueType.Buy.ToString("D") || plBomRowView.IssueType == Enu_IssueType.Inner.ToString("D"))
                    {
                        // Same lookup keyed by the transfer org; done only for Buy or Inner rows
                        // that have a transfer org but no transfer stock.
                        string stlkey = string.Format("{0}|{1}", id, plBomRowView.SrcTransOrgId_Id);
                        Tuple<long, long> stockInfoRow;
                        if (this.MrpGlobalDataContext.IssueOrgMtrlStkInfoMaps.TryGetValue(stlkey, out stockInfoRow))
                        {
                            plBomRowView.SrcTransStockId_Id = stockInfoRow.Item1;
                            plBomRowView.SrcTransLocId_Id = stockInfoRow.Item2;
                        }
                    }
                }
            }

            //对虚拟件需求不计算的场景进行特殊处理
            if (this.MrpGlobalDataContext.VirtualMtrlNoDemand && bomExpandRow.PathEntryId.Contains(","))
            {
                // A comma in PathEntryId means the path has more than one segment. The
                // SplitedQuery_1 mark set here is read by ReCalcScrapRate, which is why that call
                // comes after.
                PLNEntityUtil.AddPlBomExtendAttribute(plBomRowView, Enu_PlanBomRowExtendControl.SplitedQuery_1);
            }
            // The scrap rate is recalculated last, once the extend attribute and the mapped values
            // are in place.
            ReCalcScrapRate(planOrderDataView, plBomRowView, demandGroupRow, bomExpandRow);
            return plBomRowView.DataEntity;
        }

        /// <summary>
        /// 构建BomExpandSource
        /// </summary>
        protected virtual IEnumerable<DynamicObject> BuildBomExpandSource(IEnumerable<MrpNetDemandContextGroup> demandGroupRows)
        {
            // Builds one source row per group whose supply material is in the loaded material
            // data, whose BOM id is non-zero and whose release type is not WBTZ_81. The method is
            // virtual, so an override can change which orders are expanded.
            var source = new List<DynamicObject>();
            foreach (MrpNetDemandContextGroup demandGroupRow in demandGroupRows)
            {
                MaterialData materialDataView = ((MaterialData)demandGroupRow.HeadRow.OwnerDemandContext.MaterialDataEntity);
                PlanOrderBillView planOrderDataView = (PlanOrderBillView)demandGroupRow.PlanOrderItem;
                DynamicObject matObj = null;
                if (base.MrpGlobalDataContext.MaterialDataPkIds.Contains(planOrderDataView.SupplyMaterialId_Id))
                {
                    matObj = base.MrpGlobalDataContext.MaterialDataObject(planOrderDataView.SupplyMaterialId_Id);
                    MaterialData supplyMatView = (MaterialData)matObj;

                    if (planOrderDataView.BomId_Id != 0 && !planOrderDataView.ReleaseType.Equals(Enu_ReleaseType.WBTZ_81.ToString("D")))
                    {
                        BomForwardSourceDynamicRow sourceRow = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
                        sourceRow.BomId_Id = planOrderDataView.BomId_Id;
                        sourceRow.AuxPropId = planOrderDataView.AuxPropId_Id;
                        sourceRow.MaterialId_Id = planOrderDataView.SupplyMaterialId_Id;
                        sourceRow.NeedDate = planOrderDataView.DemandDate;
                        // Expands the base firm quantity, passing both the order unit and the base
                        // unit.
                        sourceRow.NeedQty = planOrderDataView.BaseFirmQty;
                        // SrcBillNo carries the bill number that BeforeExecuteDataPolicy uses to
                        // route results back to groups.
                        sourceRow.SrcBillNo = planOrderDataView.BillNo;
                        sourceRow.WorkCalId_Id = GetWorkCalId(supplyMatView, planOrderDataView);
                        sourceRow.DemandOrgId_Id = planOrderDataView.DemandOrgId_Id;
                        sourceRow.SupplyOrgId_Id = planOrderDataView.SupplyOrgId_Id;
                        sourceRow.UnitId_Id = planOrderDataView.UnitID_Id;
                        sourceRow.BaseUnitId_Id = planOrderDataView.BaseUnitId_Id;                        
                        source.Add(sourceRow);
                    }
                }
            }
            return source;
        }

        /// <summary>
        /// Looks up the work calendar from the production department (argument 2) first. If the
        /// order has no department, or that lookup returns 0, it falls back to the supply org
        /// (argument 1). It may still return 0.
        /// </summary>
        private long GetWorkCalId(MrpCalcBillView.MaterialData materialData, PlanOrderBillView planOrderDataView)
        {
            long result = 0L;
            if (planOrderDataView.PrdDeptId_Id > 0L)
            {
                result = MrpDSDataUtil.FindWorkCalId(base.MrpGlobalDataContext, planOrderDataView.PrdDeptId_Id, 2);
            }
            if (result == 0L)
            {
                result = MrpDSDataUtil.FindWorkCalId(base.MrpGlobalDataContext, planOrderDataView.SupplyOrgId_Id, 1);
            }
            return result;
        }


        #region 更新子项计划BOM的出库组织
        /// <summary>
        /// Leaves a positive issue org untouched; otherwise sets it to the parent planned order's
        /// supply org.
        /// </summary>
        private void UpdatePlBomIssueOrgId(PlanOrderBillView planOrderDataView, PLBOMENTRY plbomEntryRow)
        {
            //避免翻单重算冲掉客户填写的出库组织
            if (plbomEntryRow.IssueOrgId_Id > 0)
            {
                return;
            }
            //将出库组织设为父项计划订单的供应组织
            plbomEntryRow.IssueOrgId_Id = planOrderDataView.SupplyOrgId_Id;
        }
        #endregion

        #region 计算落在指定仓库上的累计损耗率
        /// <summary>
        /// Finds the parent expansion row by matching its RowId to this row's ParentEntryId. If
        /// there is no parent, or the parent is not a skip row, the mapped scrap rate is kept. The
        /// exception is virtual no-demand mode with SplitedQuery_1, which takes BillAccuScrapRate.
        /// Under a skipped parent, the demand's scrap rate and the row's own are combined by the
        /// supply org's LossFormula parameter.
        /// </summary>
        private void ReCalcScrapRate(PlanOrderBillView planOrderDataView, PLBOMENTRY plBomRowView, MrpNetDemandContextGroup demandGroupRow, BomExpandResult bomExpandRow)
        {
            var bomExpandSourceRow = demandGroupRow.BomExpandResultList.Where(o => o["RowId"].ToString().Equals(bomExpandRow.ParentEntryId.ToString())).FirstOrDefault();

            //正常带入父项损耗
            if (bomExpandSourceRow == null || !Convert.ToBoolean(bomExpandSourceRow["ISSkip"]))
            {
                //虚拟件需求不计算，替换组使用BOM上配置的损耗
                if (base.MrpGlobalDataContext.VirtualMtrlNoDemand && PLNEntityUtil.HasPlBomExtendAttribute(plBomRowView, Enu_PlanBomRowExtendControl.SplitedQuery_1))
                {
                    plBomRowView.ScrapRate = bomExpandRow.GetValue<decimal>("BillAccuScrapRate");
                }
                return;
            }
            // The initial value is overwritten by TryGetValue; on a miss the profile is read with
            // kdByMultiply as its default.
            Enu_ScrapRateType enu_ScrapRateType = Enu_ScrapRateType.kdByMultiply;
            if(!this.DicSysParaLossFormula.TryGetValue((long)planOrderDataView.SupplyOrgId_Id, out enu_ScrapRateType))
            {
                enu_ScrapRateType = (Enu_ScrapRateType)AppServiceContext.GetMFGService<ICommonService>().GetSystemProfile<int>(
                base.Context, planOrderDataView.SupplyOrgId_Id, FormConst.MFG_EngParameter, "LossFormula", (int)Enu_ScrapRateType.kdByMultiply);
                // Cached per supply org, so the parameter is read at most once per org for this
                // policy instance.
                DicSysParaLossFormula[(long)planOrderDataView.SupplyOrgId_Id]  = enu_ScrapRateType;
            }
            
            // With the Add formula, demand 10 and row 20 give (1 - 0.9 × 0.8) × 100 = 28.
            if (enu_ScrapRateType == Enu_ScrapRateType.Add)
            {
                plBomRowView.ScrapRate = (1M - (1M - Convert.ToDecimal(demandGroupRow.HeadRow.OwnerDemandContext.DemandDataEntity["ScrapRate"]) / 100M) * (1M - bomExpandRow.ScrapRate / 100M)) * 100M;
            }
            else
            {
                // Any other formula compounds the rates: demand 10 and row 20 give 1.1 × 1.2 × 100
                // - 100 = 32.
                plBomRowView.ScrapRate = (Convert.ToDecimal(demandGroupRow.HeadRow.OwnerDemandContext.DemandDataEntity["ScrapRate"]) / 100M + 1M) * (bomExpandRow.ScrapRate / 100M + 1M) * 100M - 100M;
            }
        }
        #endregion
    }
}
