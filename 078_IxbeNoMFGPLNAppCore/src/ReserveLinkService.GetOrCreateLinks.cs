/*
 * Builds the supply-demand reservation links for one MRP demand row. GetOrCreateReserveLinkData
 * and GetOrCreateReserveLinkDataBySrc first gather the quantities the demand already owes to
 * upstream supplies. The first looks up prebuilt link records in dictionaries carried by the
 * OperateOption; the second reads the demand's own source list. Both then pass that list, with the
 * remaining order quantity, to GetOrUpdateExistReserveLink and then to
 * ReserveLinkCreateOrDecorate, in that order. The remaining quantity dSurplusQty travels by ref
 * through every step, and each created link subtracts from it, so later steps only place what
 * earlier ones left.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core
{
	/// <summary>
	/// 生成计划订单，更新供需关系数据
	/// </summary>
	public partial class ReserveLinkService : IReserveLinkService, IReserveServiceInBusinessFlow
	{
        /// <summary>
        /// Finds the link records whose supply is this demand's parent bill, or a linked
        /// lower-level purchase order or requirement order, and turns each matching supply entry
        /// into a SupplyRowInfo. Keys come from MFGFormBusinessUtil.GetBillPkKey. When the demand
        /// has a source form, the key is prefixed with the source bill key and "#", and the lookup
        /// goes to the "srcSupply" dictionary instead of "supply". The resulting list is merged per
        /// source demand and then consumed by the existing-link and link-creation steps.
        /// </summary>
        private void GetOrCreateReserveLinkData(Context ctx, MrpDemandContext mrpDemandContext, OperateOption reserveDicOption, IExtendServiceProvider serviceProvider)
        {
            DemandData demandRowView = (DemandData)mrpDemandContext.DemandDataEntity;
            Dictionary<string, List<DynamicObject>> reserveDic = new Dictionary<string, List<DynamicObject>>();
            Dictionary<string, List<DynamicObject>> reserveSrcDic = new Dictionary<string, List<DynamicObject>>();
            reserveDic = reserveDicOption.GetVariableValue<Dictionary<string, List<DynamicObject>>>("supply");
            reserveSrcDic = reserveDicOption.GetVariableValue<Dictionary<string, List<DynamicObject>>>("srcSupply");
            // Set only when supply records were found through the lower-level purchase order
            // mapping; it changes how matching entries below are collected.
            bool isLinkSubOrderCreatePO = false;
            //key=下级采购订单FEntryID
            Dictionary<Int64, OriBillInfo> subOrderLinkPoValues = new Dictionary<long, OriBillInfo>();
            // Optional variable keyed by the lower-level purchase order entry id; an empty result
            // is replaced with an empty dictionary so the checks below can use it.
            reserveDicOption.TryGetVariableValue("subOrderLinkPo", out subOrderLinkPoValues);
            if (ListUtils.IsEmpty(subOrderLinkPoValues))
            {
                subOrderLinkPoValues = new Dictionary<long, OriBillInfo>();
            }

            // This key is reassigned below for the source or requirement-order cases, and its
            // final value is what supply entries are matched against later.
            string pkKey = MFGFormBusinessUtil.GetBillPkKey(demandRowView.ParentFormId_Id, demandRowView.ParentInterId, demandRowView.ParentEntryId);

            //给计划订单关联供需时，覆盖原供需来源的下级备货计划更新逻辑
            string subOrderSupplyPkKey = string.Empty;
            
            List<DynamicObject> supplyRowData = new List<DynamicObject>();

            // Starts as the full base order quantity; each link created further down subtracts
            // from it.
            decimal dSurplusQty = demandRowView.BaseOrderQty;

            if (!string.IsNullOrWhiteSpace(demandRowView.ParentFormId_Id))
            {
                //获取反查单的供需关系的数据
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandRowView.SrcFormId_Id))
                {
                    // Dictionary.TryGetValue sets supplyRowData to null when the key is missing,
                    // replacing the empty list created above.
                    reserveDic.TryGetValue(pkKey, out supplyRowData);
                }
                else
                {
                    // The composite key takes the form "<source bill key>#<parent bill key>", so
                    // the same parent can carry separate link records per source demand.
                    pkKey = MFGFormBusinessUtil.GetBillPkKey(demandRowView.SrcFormId_Id, demandRowView.SrcInterId, demandRowView.SrcEntryId) + "#" + pkKey;
                    reserveSrcDic.TryGetValue(pkKey, out supplyRowData);
                }
                //供应关联下级采购订单
                if ("SUB_SUBREQORDER".Equals(demandRowView.ParentFormId_Id) && !ListUtils.IsEmpty(subOrderLinkPoValues))
                {
                    List<DynamicObject> subOrderSupplyRowData = new List<DynamicObject>();
                    OriBillInfo subOrderLinkPo = new OriBillInfo();
                    // The parent entry id is converted to long because the sub-order mapping is
                    // keyed by entry id.
                    Int64 lastEntryId = Convert.ToInt64(demandRowView.ParentEntryId);
                    if (subOrderLinkPoValues.TryGetValue(lastEntryId, out subOrderLinkPo))
                    {
                        // The mapped purchase order's key is kept in subOrderSupplyPkKey so that
                        // its supply entries also count as matches in the loop below.
                        subOrderSupplyPkKey = MFGFormBusinessUtil.GetBillPkKey(subOrderLinkPo.FormID, subOrderLinkPo.InterID, subOrderLinkPo.EntryID);
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandRowView.SrcFormId_Id))
                        {
                            reserveDic.TryGetValue(subOrderSupplyPkKey, out subOrderSupplyRowData);
                        }
                        else
                        {
                            subOrderSupplyPkKey = MFGFormBusinessUtil.GetBillPkKey(demandRowView.SrcFormId_Id, demandRowView.SrcInterId, demandRowView.SrcEntryId) + "#" + subOrderSupplyPkKey;
                            reserveSrcDic.TryGetValue(subOrderSupplyPkKey, out subOrderSupplyRowData);
                        }
                    }
                    // Runs even when the parent lookup missed, in which case supplyRowData is null
                    // and is replaced by a new list before merging.
                    if (!ListUtils.IsEmpty(subOrderSupplyRowData))
                    {
                        isLinkSubOrderCreatePO = true;
                        if (ListUtils.IsEmpty(supplyRowData))
                        {
                            supplyRowData = new List<DynamicObject>();
                        }
                        foreach (var item in subOrderSupplyRowData)
                        {
                            // Skips records already found through the parent key so that one
                            // record is not processed twice.
                            if (supplyRowData.Contains(item))
                            {
                                continue;
                            }
                            supplyRowData.Add(item);

                        }

                    }
                }
            }

            // Falls back to the related requirement order only when neither the parent nor the
            // sub-order lookup produced records.
            if (ListUtils.IsEmpty(supplyRowData))
            {
                if ("PLN_REQUIREMENTORDER".Equals(demandRowView.RelationFormId_Id))
                {
                    // Overwrites pkKey, so from here on only entries whose supply is the
                    // requirement order are matched.
                    pkKey = MFGFormBusinessUtil.GetBillPkKey(demandRowView.RelationFormId_Id, demandRowView.RelationInterId, demandRowView.RelationEntryId);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandRowView.SrcFormId_Id))
                    {
                        reserveDic.TryGetValue(pkKey, out supplyRowData);
                    }
                    else
                    {
                        pkKey = MFGFormBusinessUtil.GetBillPkKey(demandRowView.SrcFormId_Id, demandRowView.SrcInterId, demandRowView.SrcEntryId) + "#" + pkKey;
                        reserveSrcDic.TryGetValue(pkKey, out supplyRowData);
                    }
                }
            }

            #region  将mrpDemandContext对象中的已经生成的源单为供应的供需关系信息加入到待生成的供需关系集合中

            List<SupplyRowInfo> parentBillReserveInfo = new List<SupplyRowInfo>();
            // The demand date is recalculated before the entries are read. This happens only when
            // link records exist.
            if (!ListUtils.IsEmpty(supplyRowData))
            {
                //下达更新需求单的需求日期，
                UpdateDemandDateByReserveLink(ctx, demandRowView, supplyRowData, reserveDicOption, serviceProvider);
                foreach (var item in supplyRowData)
                {
                    // The record header identifies the source demand; every matching entry in this
                    // record is attributed to it.
                    var srcDemandInfo = new OriBillInfo(item.GetDynamicObjectItemValue<string>("SrcFormID_Id", ""), item.GetDynamicObjectItemValue<string>("SrcInterID", ""), item.GetDynamicObjectItemValue<string>("SrcEntryID", "").StringNullTrim())
                    { BillNo = item.GetDynamicObjectItemValue<string>("SrcBillNo", "") };

                    // Each entry row describes one supply line linked to that source demand.
                    DynamicObjectCollection entityCol = item["Entity"] as DynamicObjectCollection;
                    SupplyRowInfo supplyRowInfo = null;
                    foreach (DynamicObject itemOp in entityCol)
                    {
                        // Built the same way as pkKey, including the source prefix when the demand
                        // has a source form, so that the two strings are directly comparable.
                        string pkKey4Sup = MFGFormBusinessUtil.GetBillPkKey(itemOp.GetDynamicObjectItemValue<string>("SupplyFormID_Id", ""), itemOp.GetDynamicObjectItemValue<string>("SupplyInterID", ""), itemOp.GetDynamicObjectItemValue<string>("SupplyEntryID", ""));
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandRowView.SrcFormId_Id))
                        {
                            pkKey4Sup = srcDemandInfo.GetPkKey() + "#" + pkKey4Sup;
                        }
                        // Entries for other supplies in the same record are ignored.
                        if (pkKey.Equals(pkKey4Sup) || subOrderSupplyPkKey.Equals(pkKey4Sup))
                        {
                            var supplyRowInfoitem = new SupplyRowInfo()
                            {
                                SrcDemandInfo = srcDemandInfo,
                                BaseQty = Convert.ToDecimal(itemOp["BaseSupplyQty"]),
                                YieldRate = Convert.ToDecimal(itemOp["YieldRate"]),
                                LinkType = Convert.ToString(itemOp["LinkType"])
                            };
                            //下级采购订单关联已产生的计划订单
                            if (isLinkSubOrderCreatePO && supplyRowInfo == null)
                            {
                                // In sub-order mode, the first match in a record becomes the
                                // single row for that record. supplyRowInfo is declared per
                                // record, so this resets for each one.
                                supplyRowInfo = supplyRowInfoitem;
                                parentBillReserveInfo.Add(supplyRowInfoitem);
                                continue;
                            }
                            //需求关联相同计划订单
                            else if (supplyRowInfo != null)
                            {
                                // Later matches in the same record only add their quantity. For
                                // example, entries of 30 and 20 give one row with BaseQty 50,
                                // keeping the first entry's yield rate and link type.
                                supplyRowInfo.BaseQty += Convert.ToDecimal(itemOp["BaseSupplyQty"]);
                                continue;
                            }
                            // Without sub-order mode, supplyRowInfo stays null, so every matching
                            // entry becomes its own row.
                            parentBillReserveInfo.Add(supplyRowInfoitem);
                        }

                    }
                }
            }
            // Rows for the same source demand are merged before existing links are checked, so
            // each source demand is handled once.
            parentBillReserveInfo = GroupBySameDemand(parentBillReserveInfo);
            //--完成供需关系的相关数据初始化反写，以下开始创建新的供需关系或调整已有的数据
            GetOrUpdateExistReserveLink(ctx, mrpDemandContext, serviceProvider, reserveDicOption, ref parentBillReserveInfo, ref dSurplusQty);

            //--创建进一步的供需关系
            ReserveLinkCreateOrDecorate(ctx, mrpDemandContext, demandRowView, parentBillReserveInfo, ref dSurplusQty, serviceProvider);
            #endregion
        }

        /// <summary>
        /// 计划订单产生，需求单需求日期倒挤，等于计划订单的倒挤日期
        /// 关键条件，关联与计划订单之间的供需关系数据集合（如果是替代料，多次产生计划订单，那么会有多行数据记录）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="demandRowView"></param>
        /// <param name="parentSupplyLinkData"></param>
        /// <param name="reserveDicOption"></param>
        /// <param name="serviceProvider"></param>
        private void UpdateDemandDateByReserveLink(Context ctx, IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData demandRowView, List<DynamicObject> parentSupplyLinkData, OperateOption reserveDicOption, IExtendServiceProvider serviceProvider)
        {
            // Nothing to derive from when no link records exist.
            if (ListUtils.IsEmpty(parentSupplyLinkData))
            {
                return;
            }
            // The global flag disables date recalculation entirely.
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            //如果为false，则不下达更新需求日期
            if (!mrpGlobalDataContext.IsSimulateAdjustWillInDate)
            {
                return;
            }

            Dictionary<string, DynamicObject> parentPPBomPlanDataDic = new Dictionary<string, DynamicObject>();
            //下级计算需求日期，需要读取上级(计划订单)对应记录的倒排日期
            reserveDicOption.TryGetVariableValue("PPBOMAndParentDateInfo", out parentPPBomPlanDataDic);
            // Without the parent production-BOM date data there is no planned start to compare
            // against, so the method returns at the key check below.
            if (ListUtils.IsEmpty(parentPPBomPlanDataDic))
            {
                parentPPBomPlanDataDic = new Dictionary<string, DynamicObject>();
            }

            //1、找出最远的倒排日期所对应的记录
            var parentBillWillInDate = parentSupplyLinkData.Min(p => p.GetDynamicValue<DateTime>("DemandDate"));
            var supplyItem = parentSupplyLinkData.FirstOrDefault();

            //找出对应生产BOM_存储的父项倒排日期信息
            string pkKeyFormat = "{0}||{1}||{2}";
            // This key joins relation form, id and entry with "||", a different format from
            // GetBillPkKey, and must match how the "PPBOMAndParentDateInfo" dictionary was filled.
            string kayPkStr = string.Format(pkKeyFormat, demandRowView.RelationFormId_Id, demandRowView.RelationInterId, demandRowView.RelationEntryId);
            if (!parentPPBomPlanDataDic.Keys.Contains(kayPkStr))
            {
                return;
            }
            var PPBomItem = parentPPBomPlanDataDic[kayPkStr];
            var demandMaterialId = PPBomItem.GetDynamicValue<long>("FMATERIALID", 0);
            // The material data is used only to stop when the material is unknown to the global
            // context.
            IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData demandMaterialData = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData)(DynamicObject)mrpGlobalDataContext.MaterialDataObject(demandMaterialId);
            if (demandMaterialData == null)
            {
                return;
            }
            //能力需求组织
            var FWorkShopId_Id = PPBomItem.GetDynamicValue<long>("FWORKSHOPID", 0);
            // Recomputes the component's start from the earliest demand date among the link
            // records, using the BOM row's material, demand organization, workshop and base demand
            // quantity.
            var dmdStartDatetime = MrpDynamicPolicyFactory.CalStartDateTime(demandMaterialId, PPBomItem.GetDynamicValue<long>("FDEMANDORGID", 0), FWorkShopId_Id,
                                   PPBomItem.GetDynamicValue<decimal>("FBASEDEMANDQTY", 0), parentBillWillInDate, serviceProvider);
            var calStartDatetime = PPBomItem.GetDynamicValue<DateTime>("FPLANSTARTDATE");
            // When the recomputed start equals the stored planned start, the demand date needs no
            // shift.
            if (dmdStartDatetime == calStartDatetime)
            {
                return;
            }
            //2、根据两个时间之间的间隔时长，反算提前期
            long leadTimeByHoursUIType = 0;
            // A workshop with its own work calendar measures the gap on that calendar; otherwise
            // the gap is measured on the demand organization's calendar.
            if (FWorkShopId_Id > 0)
            {
                var workCalendarId = MFGCalendarHelperUtil.GetWorkCalId(ctx, FWorkShopId_Id, 2);

                //存在生产日历，应该用生产日历来计算（因为需求日期可能会跳过非工位时间）
                if (workCalendarId > 0)
                {
                    leadTimeByHoursUIType = MFGCalendarHelperUtil.GetCalendarDateSpan(ctx, calStartDatetime, dmdStartDatetime, FWorkShopId_Id, 2, true, true);
                }
                else
                {
                    leadTimeByHoursUIType = MFGCalendarHelperUtil.GetCalendarDateSpan(ctx, calStartDatetime, dmdStartDatetime, PPBomItem.GetDynamicValue<long>("FDEMANDORGID", 0), 1, true, true);
                }
            }
            else
            {
                leadTimeByHoursUIType = MFGCalendarHelperUtil.GetCalendarDateSpan(ctx, calStartDatetime, dmdStartDatetime, PPBomItem.GetDynamicValue<long>("FDEMANDORGID", 0), 1, true, true);
            }
            //3、根据需求日期早于计划开始日期的小时数（取整到天），设置新的需求日期
            var needDate = PPBomItem.GetDynamicValue<DateTime>("FNEEDDATE");
            // Shifts the BOM row's need date by the measured gap on the demand organization's
            // calendar, so the demand date moves as far as the start date moved.
            var newDemandDate = MFGCalendarHelperUtil.GetWorkDate(ctx, needDate, leadTimeByHoursUIType, demandRowView.DemandOrgId_Id, 1, true);
            //强制物料起始日期之后
            var demandMaterial = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData)(DynamicObject)mrpGlobalDataContext.MaterialDataObject(demandRowView.MaterialId_Id);
            // Keeps the new date no earlier than the demand material's start date.
            if (newDemandDate < demandMaterial.StartDate.Value)
            {
                newDemandDate = demandMaterial.StartDate.Value;
            }
            demandRowView.DemandDate = newDemandDate;
            // The sort date follows the demand date so that demand ordering uses the adjusted
            // date.
            demandRowView.SortDate = demandRowView.DemandDate;
        }

        /// <summary>
        /// 由需求单触发的供需关系的日期时间关系更新，有关联计划订单时，前端行联动时更新供需关系中的时间
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <param name="LinkData"></param>
        /// <param name="serviceProvider"></param>
        private void UpdateLinkDemandDateByDemandRow(
            IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData demandRowView,
            List<DynamicObject> LinkData,
            IExtendServiceProvider serviceProvider)
        {
            // Copies the demand row's date onto each link record; an empty list or a missing date
            // leaves the records unchanged.
            if (ListUtils.IsEmpty(LinkData))
            {
                return;
            }
            if (demandRowView.DemandDate == null)
            {
                return;
            }
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();

            //如果为false，则不下达更新除计划订单外的订单
            if (!mrpGlobalDataContext.IsSimulateAdjustWillInDate)
            {
                return;
            }
            // Every record receives the same date, overwriting what it held before.
            foreach (var item in LinkData)
            {
                item["DemandDate"] = demandRowView.DemandDate.Value;
            }
        }

        /// <summary>
        /// 对供需集合数据进行分组汇总，当采购订单关联多行需求信息时，只保留一行需求信息，不用拆分供需关系，避免重复
        /// </summary>
        /// <param name="parentBillReserveInfo"></param>
        /// <returns></returns>
        private List<SupplyRowInfo> GroupBySameDemand(List<SupplyRowInfo> parentBillReserveInfo)
        {
            List<SupplyRowInfo> result = new List<SupplyRowInfo>();
            if (ListUtils.IsEmpty(parentBillReserveInfo))
            {
                return result;
            }
            // Groups rows by source demand key. LINQ GroupBy keeps the order in which each key
            // first appears.
            var listTemp = parentBillReserveInfo.GroupBy(p => p.SrcDemandInfo.GetPkKey());
            SupplyRowInfo item;
            foreach (var group in listTemp)
            {
                // The first row of each group is reused and receives the group's total quantity.
                // Input rows are modified in place, and the other rows in the group are dropped
                // along with their yield rate and link type.
                item = group.FirstOrDefault();
                item.BaseQty = group.Sum(p => p.BaseQty);
                result.Add(item);
            }
            return result;
        }

        #region Src信息直接反算供应对于需求量的关系，可提高计算效率，推算当前供应能关联的需求量
        /// <summary>
        /// Builds the parent rows directly from the demand's own source list instead of looking up
        /// link records, then runs the same two steps as GetOrCreateReserveLinkData.
        /// </summary>
        private void GetOrCreateReserveLinkDataBySrc(Context ctx, MrpDemandContext mrpDemandContext, OperateOption reserveDicOption, IExtendServiceProvider serviceProvider)
        {
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            MrpMetadataContext mrpMetadataContext = serviceProvider.GetService<MrpMetadataContext>();
            DemandData demandRowView = (DemandData)mrpDemandContext.DemandDataEntity;
            IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData demandMaterialData = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData)mrpDemandContext.MaterialDataEntity;
            List<SupplyRowInfo> parentBillReserveInfo = new List<SupplyRowInfo>();
            List<SqlParam> listSqlParam = new List<SqlParam>();
            decimal dSurplusQty = demandRowView.BaseOrderQty;
            // With no source list, the parent list stays empty, and every quantity is placed by
            // the no-source steps in ReserveLinkCreateOrDecorate.
            if (!ListUtils.IsEmpty(demandRowView.DemandEntity_SrcList))
            {
                foreach (var item in demandRowView.DemandEntity_SrcList)
                {
                    // Each source entry's link quantity is taken as is, with a yield rate of 100.
                    parentBillReserveInfo.Add(new SupplyRowInfo()
                    {
                        SrcDemandInfo = new OriBillInfo(item.DemandSrcFormId, item.DemandSrcInterId, item.DemandSrcEntryId)
                        { BillNo = item.DEMANDSRCBILLNO },
                        BaseQty = item.LinkQty,
                        YieldRate = 100m
                    });
                }
            }
            //--完成供需关系的相关数据初始化反写，以下开始创建新的供需关系或调整已有的数据
            GetOrUpdateExistReserveLink(ctx, mrpDemandContext, serviceProvider, reserveDicOption, ref parentBillReserveInfo, ref dSurplusQty);

            //--创建进一步的供需关系
            ReserveLinkCreateOrDecorate(ctx, mrpDemandContext, demandRowView, parentBillReserveInfo, ref dSurplusQty, serviceProvider);
        }
        #endregion

        /// <summary>
        /// Splits dSurplusQty into new links in three passes. First, links for the parent rows;
        /// then a no-source link up to the demand's still-unassigned quantity; then one link
        /// without supply info for anything left over.
        /// </summary>
        private void ReserveLinkCreateOrDecorate(Context ctx, MrpDemandContext mrpDemandContext, DemandData demandRowView, List<SupplyRowInfo> parentBillReserveInfo, ref decimal dSurplusQty, IExtendServiceProvider serviceProvider)
        {
            // Read before any link is created; it is written back to the first link at the end.
            decimal dOrgFixScrapQty = demandRowView.BaseFixScrapQty;
            decimal dSortNo = Decimal.Zero;
            //1.1 创建固定报废量对应的供需关系
            //1.2 创建根据父项信息计算出来的供需关系
            if (MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView, IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpDemandExtendControl.IsFixScrapAtPoOrHistory))
            {
                // The demand's extend attribute selects which way the parent-row links are built.
                // Both paths reduce dSurplusQty and return the sort number reused by the later
                // links.
                dSortNo = CreateNewReserveLinkBySrc(ctx, serviceProvider, mrpDemandContext, parentBillReserveInfo, ref dSurplusQty);
            }
            else
            {
                dSortNo = CreateNewReserveLinkByParentInfo(ctx, serviceProvider, mrpDemandContext, parentBillReserveInfo, ref dSurplusQty);
            }

            //2 如果仍然存在剩余供应量，创建没有来源的关系
            decimal AvaliableDemandQty = demandRowView.BaseOrderQty - demandRowView.BaseDemandQty;//需求单上还可分配的需求量
            // The quantity is capped at dSurplusQty. Example: order 100, demand 80, surplus 30
            // gives min(20, 30) = 20 for the no-source link, leaving a surplus of 10.
            AvaliableDemandQty = AvaliableDemandQty > dSurplusQty ? dSurplusQty : AvaliableDemandQty;

            if (AvaliableDemandQty > Decimal.Zero)
            {
                // For a demand related to a requirement order, the link's source fields are then
                // set from the demand's relation bill.
                MrpReserveLinkView mrpReserveLinkView = CreateNewReserveLinkWithNoSource(ctx, mrpDemandContext, serviceProvider, AvaliableDemandQty, dSortNo);
                if (demandRowView.RelationFormId_Id == "PLN_REQUIREMENTORDER")
                {
                    DemandData superiorDemandRowView = (DemandData)mrpDemandContext.DemandDataEntity;
                    mrpReserveLinkView.SrcFormID_Id = superiorDemandRowView.RelationFormId_Id;
                    mrpReserveLinkView.SrcInterID = superiorDemandRowView.RelationInterId;
                    mrpReserveLinkView.SrcBillNo = superiorDemandRowView.RelationBillNo;
                    mrpReserveLinkView.SrcEntryID = superiorDemandRowView.RelationEntryId;
                }
                // Only the quantity actually placed is removed from the surplus, so a zero or
                // negative available quantity leaves the surplus intact.
                dSurplusQty -= AvaliableDemandQty;
            }
            //3、如果最后剩余的供应量小于需求单上的可分配需求量，还有剩余的供应量，那么就是因为剩余供应没有关联的需求来源了，直接建立一条没有来源的供需关系
            if (dSurplusQty > Decimal.Zero)
            {
                // Whatever is left, such as the 10 from the example above, gets a link with no
                // supply row info.
                CreateNewReserveLink(ctx, mrpDemandContext, serviceProvider, dSurplusQty, dSortNo, null);
            }

            // Only the first link carries the fixed scrap quantity, so it is counted once however
            // many links were created.
            if (mrpDemandContext.MrpRelationLinkDataList.Count > 0)
            {
                //参与运算的【固定报废提前期】只让其中一条供需关系记录保存
                mrpDemandContext.MrpRelationLinkDataList[0].BaseFixScrapQty = dOrgFixScrapQty;
            }
        }
        /// <summary>
        /// Places dSurplusQty onto the parent rows, in list order, using the per-row quantities
        /// from CalcDemandQtyByParentQty, and returns the sort number used by the last iteration.
        /// </summary>
        private decimal CreateNewReserveLinkByParentInfo(Context ctx, IExtendServiceProvider serviceProvider, MrpDemandContext mrpDemandContext, List<SupplyRowInfo> parentBillReserveInfo, ref decimal dSurplusQty)
        {
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            DemandData demandRowView = (DemandData)mrpDemandContext.DemandDataEntity;

            var supplyCount = parentBillReserveInfo.Count;

            // 根据父项信息(上级单据)，计算出需求单的需求量
            Dictionary<SupplyRowInfo, Decimal> supplyRowInfoDemandQtyDic = CalcDemandQtyByParentQty(mrpDemandContext, demandRowView, parentBillReserveInfo, dSurplusQty, serviceProvider);
            // With no parent rows, the fixed scrap quantity is returned as the sort number.
            decimal dSortNo = demandRowView.BaseFixScrapQty;
            int sortNo = 0;
            foreach (var supplyRowInfo in parentBillReserveInfo)
            {
                sortNo++;
                // Stops once the surplus is used up; later rows get no link.
                if (dSurplusQty <= Decimal.Zero)
                {
                    break;
                }

                // Once MrpRelationLinkDataList has any entry, later links use sort number 0; only
                // a first link starts after the fixed scrap quantity.
                if (mrpDemandContext.MrpRelationLinkDataList.Count > 0)
                {
                    dSortNo = 0;
                }
                else
                {
                    //供需关系里的序号为需求量排除固定提前期之外的需求量的顺序
                    dSortNo = demandRowView.BaseFixScrapQty;
                }
                decimal demandQty;
                // Rows missing from the calculated dictionary count as zero and create no link.
                if (!supplyRowInfoDemandQtyDic.TryGetValue(supplyRowInfo, out demandQty))
                {
                    demandQty = Decimal.Zero;
                }
                if (demandQty > decimal.Zero)
                {
                    // Each link takes at most the remaining surplus. Example: surplus 50 with row
                    // demands 30 and 40 gives links of 30 and 20, and the surplus ends at 0.
                    if (dSurplusQty < demandQty)
                        demandQty = dSurplusQty;
                    dSurplusQty -= demandQty;

                    CreateNewReserveLink(ctx, mrpDemandContext, serviceProvider, demandQty, dSortNo, supplyRowInfo);
                }
            }
            // ReserveLinkCreateOrDecorate reuses this value for its no-source links.
            return dSortNo;
        }
    }
}
