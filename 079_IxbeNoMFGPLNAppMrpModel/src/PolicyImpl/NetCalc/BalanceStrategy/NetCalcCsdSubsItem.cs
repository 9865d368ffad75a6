/*
 * Adds substitute-material handling to the default MRP net calculation: it picks one supply
 * plan-dimension key for a demand, limits and orders supplies by that key, by substitution
 * priority and by lot matching, and moves any remaining shortage onto substitute materials.
 * BeforeDoBalanceLogic stores the key in the demand context's BatchSubsSupplyMaterialPlanKey,
 * either directly, through ModifyNetContextByReplaceSingle or through GetMaxPrioritySupplyInfo.
 * IsSingleOrSingleAndFixedSupply and TransferDemandToSubsMtrl read that key, so it must be set
 * before they run. SortedSupplyData builds a supply queue from OrderBySupplyDatas, whose sort
 * strings put SubsPriority first, and TryGetSubsSupplyGroupInfo consumes such a queue. Both
 * transfer paths lower the link row's shortage and its reserve link's demand, and add the moved
 * amounts to MrpSubstitutionData records obtained with GetOrAdd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using Enu_ConsumeType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_ConsumeType;
using Enu_MrpDemandExtendControl = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpDemandExtendControl;
using Enu_MrpSupplyExtendControl = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpSupplyExtendControl;
using Enu_ReplaceStrategy = IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReplaceStrategy;
using Enu_ReplaceType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReplaceType;
using Enu_ReserveBuildType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveBuildType;
using Enu_RoundType = Kingdee.BOS.Core.Enums.BOSEnums.Enu_RoundType;
using ReserveLinkEntity = IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView.Entity;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.BalanceStrategy
{
    /// <summary>
    /// 标识为“补存”的物料按优先级和需求比例直接转需求
    /// </summary>
    public class NetCalcCsdSubsItem : DefaultNetCalc
    {
        /// <summary>
        /// 【核量措施：把需求转给替代物料】
        /// </summary>
        /// <param name="demandContextRow"></param>
        protected override void AfterDoBalanceLogic(MrpDemandContext demandContextRow)
        {
            // All the work is in TransferDemandToSubsMtrl, which returns without changes when the
            // context has no main-material substitution info or no substitution objects.
            this.TransferDemandToSubsMtrl(demandContextRow);
        }

        /// <summary>
        /// 【核量措施：设置批量替代的供应物料计划维度】
        /// </summary>
        /// <param name="demandContextRow"></param>
        protected override void BeforeDoBalanceLogic(MrpDemandContext demandContextRow)
        {
            #region 【调整需求对象中替代物料选项的扩展属性值，用于计算阶段】

            // Each early return below leaves BatchSubsSupplyMaterialPlanKey as it was. Only the
            // paths that reach an assignment change which supply plan dimension
            // IsSingleOrSingleAndFixedSupply will accept for this demand.
            var demandData = (DemandData)demandContextRow.DemandDataEntity;

            //①首先判断是否存在运算扩展属性
            if (!demandData.HasDemandExtendAttribute(Enu_MrpDemandExtendControl.BOS_Reserved_Bit8))
            {
                // Demands without the Bit8 extend attribute are not handled by this substitution
                // logic, so no key is chosen for them.
                return;
            }

            //②替代扩展属性不能为空
            if (demandContextRow.MainMtrlSubsDataInfo == null)
            {
                // Every later step reads BomEntryRow from MainMtrlSubsDataInfo, so a demand
                // without substitution info has to stop here.
                return;
            }

            var mainItemBomEntryView = (TreeEntity)demandContextRow.MainMtrlSubsDataInfo.BomEntryRow;
            //③替代方式为至少一个和单一替代才需要处理
            if (!this.IsSingleOrSingleAndFixed(mainItemBomEntryView))
            {
                // IsSingleOrSingleAndFixed is true only for the FixedPriority and UnFixed replace
                // policies; under any other policy the supply filter is never restricted by a key.
                return;
            }

            //④根据欠料的物料做替代【即转数情形】
            if (this.ModifyNetContextByReplaceSingle(demandContextRow))
            {
                // A true result means ModifyNetContextByReplaceSingle has already set the key from
                // an existing substitution or reserve-build link and removed the supplies of other
                // plan dimensions, so no priority search is needed.
                return;
            }

            // Stays empty unless one of the branches below assigns it. An empty key later means
            // "no restriction" under UnFixed and "no valid supply" under FixedPriority.
            var batchSubsSupplyMaterialPlanKey = "";
            // A returned Key of 99 is the "nothing found" marker. Any other key holds the plan
            // dimension with the smallest MRPPriority whose total supply, converted to
            // main-material quantity, covers the whole demand quantity.
            this.GetMaxPrioritySupplyInfo(demandContextRow, out WriteableKeyValuePair<long, string> kvpMaxPrioritySupplyInfo);
            if (kvpMaxPrioritySupplyInfo.Key != 99)
            {
                // A plan dimension that can cover the demand alone wins outright, whether it is
                // the main material or a substitute.
                demandContextRow.BatchSubsSupplyMaterialPlanKey = kvpMaxPrioritySupplyInfo.Value;
                return;
            }

            // UnFixed policy with no single dimension covering the demand: the key is cleared, so
            // IsSingleOrSingleAndFixedSupply accepts supplies of every plan dimension.
            if (mainItemBomEntryView.ReplacePolicy.Equals(((int)Enu_ReplaceStrategy.UnFixed).ToString("D")))
            {
                demandContextRow.BatchSubsSupplyMaterialPlanKey = "";
                return;
            }

            //单一替代时：①都量匹配满足时，优先使用主物料 ②都量匹配不满足扩散选择优先级高的替代物
            if (mainItemBomEntryView.ReplaceType == ((int)Enu_ReplaceType.SubSingle).ToString("D"))
            {
                // SubSingle type keeps the demand on the main material's own plan dimension.
                // TransferDemandToSubsMtrl also skips the transfer when the key equals
                // DPlanDimKey.
                batchSubsSupplyMaterialPlanKey = demandData.DPlanDimKey;
            }
            else
            {
                //优先级高的和需求都量能匹配满足的即可替换
                var orderbyKvp =
                    demandContextRow.SubstitutionDataObjects.Where(
                            o =>
                                ((TreeEntity)o.Value.Values.FirstOrDefault()).IskeyItem &&
                                !string.IsNullOrWhiteSpace(((TreeEntity)o.Value.Values.FirstOrDefault()).ParentRowId) && ((TreeEntity)o.Value.Values.FirstOrDefault()).Id != mainItemBomEntryView.Id);
                // -1 marks "no candidate read yet". If there is no candidate, maxPriorityKey stays
                // empty and the stored key becomes empty.
                var maxPriority = -1L;
                var maxPriorityKey = string.Empty;
                foreach (var kvp in orderbyKvp)
                {
                    // MRPPriority is read from the dynamic field and converted to long, so a
                    // smaller number means a higher priority in the comparisons below.
                    var priority = Convert.ToInt64(kvp.Value.Values.FirstOrDefault()["MRPPriority"]);
                    if (maxPriority == -1)
                    {
                        maxPriority = priority;
                        maxPriorityKey = kvp.Key;
                    }
                    else
                    {
                        // Strict comparison: with priorities 3, 1, 2 the key of the entry with 1
                        // wins, and on equal priorities the first one enumerated is kept.
                        if (maxPriority > priority)
                        {
                            maxPriority = priority;
                            maxPriorityKey = kvp.Key;
                        }
                    }
                }

                batchSubsSupplyMaterialPlanKey = maxPriorityKey;
            }

            // Reached only on the FixedPriority path without a covering dimension. Here the key is
            // the main plan dimension (SubSingle) or the best-priority substitute.
            demandContextRow.BatchSubsSupplyMaterialPlanKey = batchSubsSupplyMaterialPlanKey;

            #endregion
        }

        /// <summary>
        ///     【核量措施：标识为“补存”的物料按优先级和需求比例替代，则替换替代物场景】
        /// </summary>
        /// <param name="demandContextRow"></param>
        private bool ModifyNetContextByReplaceSingle(MrpDemandContext demandContextRow)
        {
            // 是否有转数
            var bFlag = false;
            // Holds the supplies that belong to another plan dimension. They are removed after the
            // enumeration so SupplyDataEntities is not changed while it is being iterated.
            var orderbyKvp = new List<DynamicObject>();
            var bomEntryId = 0L;
            // bomEntryId stays 0 and bFlag false when there are no link rows, and the method then
            // changes nothing.
            if (demandContextRow.MrpRelationLinkDataList != null)
            {
                // Substitution records of all link rows are flattened, so a substitution made for
                // any row of this demand decides the BOM entry.
                var mrpSubstitutionDataList = demandContextRow.MrpRelationLinkDataList.SelectMany(o => o.MrpSubstitutionDataList);
                if (!ListUtils.IsEmpty(mrpSubstitutionDataList))
                {
                    // The BOM entry is taken from the first substitution record found across the
                    // link rows; if several exist, the others are ignored.
                    bomEntryId = ((MrpReserveLinkView)mrpSubstitutionDataList.First().ReserveLinkDataEntity).BomEntryId;
                    // An existing substitution record counts as a transfer already made, so the
                    // context is narrowed to that substitute.
                    bFlag = true;
                }
                //如果母件投料的都是同一个子件
                else if (demandContextRow.MrpRelationLinkDataList.Select(o => o.ReserveLinkDataEntity) != null)
                {
                    // Without substitution records, the context is narrowed only when some
                    // reserve-link entry has the ReserveBuild link type. The BOM entry is then
                    // taken from the first link row's reserve link.
                    if (!ListUtils
                        .IsEmpty(demandContextRow.MrpRelationLinkDataList.Select(o => o.ReserveLinkDataEntity)
                            .SelectMany(o => ((MrpReserveLinkView) o).EntityList)
                            .Where(o => o.LinkType == ((int)Enu_ReserveBuildType.ReserveBuild).ToString("D"))))
                    {
                        //预留的单一子件就是主物料子件就替换过来
                        bomEntryId = ((MrpReserveLinkView)demandContextRow
                            .MrpRelationLinkDataList.First()
                            .ReserveLinkDataEntity).BomEntryId;
                        bFlag = true;
                    }
                }
            }

            // The BOM entry id is matched against the "Id" field of each substitution object, and
            // that object's key becomes the plan key that the remaining supplies must carry.
            if (bFlag)
            {
                var kvp =
                    demandContextRow
                        .SubstitutionDataObjects.FirstOrDefault(
                            p => Convert.ToInt64(p.Value["Id"]) == bomEntryId);
                demandContextRow.BatchSubsSupplyMaterialPlanKey = kvp.Key;
                // Each supply whose SPlanDimKey differs from the chosen key is collected for
                // removal.
                foreach (var dynamic in demandContextRow.SupplyDataEntities)
                {
                    var supplyRowView = (SupplyData) dynamic;
                    if (supplyRowView.SPlanDimKey != demandContextRow.BatchSubsSupplyMaterialPlanKey)
                    {
                        orderbyKvp.Add(supplyRowView);
                    }
                }

                // A removed supply is taken out of the main list and out of all four ahead/delay
                // lists. Each Remove result is discarded because a supply need not be in every
                // list.
                foreach (var dynamic in orderbyKvp)
                {
                    _ = demandContextRow.SupplyDataEntities.Remove(dynamic);
                    _ = demandContextRow.SupplyAheadDataEntities.Remove(dynamic);
                    _ = demandContextRow.SupplyDelayDataEntities.Remove(dynamic);
                    _ = demandContextRow.SubsSupplyDelayDataEntities.Remove(dynamic);
                    _ = demandContextRow.SubsSupplyAheadDataEntities.Remove(dynamic);
                }
            }

            // True tells BeforeDoBalanceLogic the key is settled and the priority search must be
            // skipped.
            return bFlag;
        }

        /// <summary>
        /// 重写获取替代供应组数据方法（替代供应）
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <param name="supplyDataEntities"></param>
        /// <param name="dDemandQty"></param>
        /// <param name="dStdQty"></param>
        /// <param name="subsLinkItems"></param>
        /// <param name="mrpSubstitutionData"></param>
        /// <param name="bCsdSubsFixScrapQty"></param>
        /// <param name="isTransQty"></param>
        /// <returns></returns>
        protected override bool TryGetSubsSupplyGroupInfo(
            MrpRelationLinkData demandLinkRow,
            Queue<DynamicObject> supplyDataEntities,
            decimal dDemandQty,
            ref decimal dStdQty,
            out List<MrpReserveLinkInfo> subsLinkItems,
            out MrpSubstitutionData mrpSubstitutionData,
            ref bool bCsdSubsFixScrapQty,
            bool isTransQty = false)
        {
            // Peek requires a non-empty queue and leaves the first supply in place; its plan key
            // and master material define the group gathered below.
            var firstSupplyDataRow = (SupplyData)supplyDataEntities.Peek();

            // 允许超量匹配
            var csdMultiQty = firstSupplyDataRow.HasSupplyExtendAttribute(Enu_MrpSupplyExtendControl.BOS_Reserved_Bit3);
            // Only supplies with the Bit3 extend attribute use this grouping; all others get the
            // base class behaviour unchanged.
            if (!csdMultiQty)
            {
                // 调取基类实现
                return base.TryGetSubsSupplyGroupInfo(demandLinkRow, supplyDataEntities, dDemandQty, ref dStdQty, out subsLinkItems, out mrpSubstitutionData, ref bCsdSubsFixScrapQty, isTransQty);
            }

            // 供应最大数量是需求数量
            var dReserveMaxQty = dDemandQty;
            // Every return path below assigns both out parameters; subsLinkItems is cleared when
            // the group ends at a supply of another material or plan dimension.
            subsLinkItems = new List<MrpReserveLinkInfo>();
            // 当前需求行
            var demandRowView = ((DemandData)demandLinkRow.OwnerContext.DemandDataEntity);
            // 当前物料数据
            var curMaterialData = ((MaterialData)demandLinkRow.OwnerContext.MaterialDataEntity);
            // 当前的替代数据行
            var mainItemBomEntryView = ((TreeEntity)demandLinkRow.OwnerContext.SubstitutionDataObjects[firstSupplyDataRow.SPlanDimKey].Values.FirstOrDefault());
            // 当前母件BOM运算信息
            var bomEntryExtInfo = new MrpBomEntryExtInfo(mainItemBomEntryView, demandRowView.BaseParentDemandQty);
            var bomEntryDetailRowView =
                (BOMCHILDLOTBASEDQTY) bomEntryExtInfo.BomEntryDetailRow;
            var curPartMaterialRowView =
                (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(mainItemBomEntryView.MATERIALIDCHILD_Id);

            //替代的物料损耗
            var dMaxBaseFixScrapQty = bomEntryDetailRowView == null
                ? mainItemBomEntryView.BaseFixscrapQty
                : bomEntryDetailRowView.BASEFIXSCRAPQTYLOT;
            //替代需求
            var linkRowView = demandLinkRow.OwnerContext.MainMtrlSubsDataInfo;
            // 获取或创建替代数据
            mrpSubstitutionData =
                demandLinkRow.MrpSubstitutionDataList.GetOrAdd(
                    demandRowView.DemandOrgId_Id, firstSupplyDataRow.SupplyOrgId_Id, bomEntryExtInfo,
                    this.MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo
                        .GetDynamicObjectType());

            // 替换物料是否是需要扣除损耗
            var blFixScrapQty = false;
            // 需扣损耗而且是固定替代，那么损耗算需求
            bCsdSubsFixScrapQty = !MrpNetCalcUtil.IsWriteOffFixScrapQty(mrpSubstitutionData);
            // When scrap is not part of the demand the threshold becomes 0, and the loop stops
            // after the first supply that raises the running total above zero.
            dMaxBaseFixScrapQty = bCsdSubsFixScrapQty ? dMaxBaseFixScrapQty : 0;

            // A different beSubsMaterialId than this substitute's material forces the demand to be
            // converted into the substitute's quantity below.
            if (this.beSubsMaterialId != 0 && this.beSubsMaterialId != curPartMaterialRowView.MaterialId)
            {
                isTransQty = true;
            }

            // 单一替代数量需要按替代物需求转换数量
            if (isTransQty)
            {
                // The conversion starts from beSubsMrpBomEntryExtInfo when it is set, otherwise
                // from the main material's substitution info. Either way the result is rounded
                // with the Discard type at the substitute's base-unit precision.
                if (this.beSubsMrpBomEntryExtInfo != null)
                {
                    dReserveMaxQty = MrpNetCalcUtil.RoundQty(MrpDSDataUtil.ConvertSubsQty(demandLinkRow, dDemandQty, this.beSubsMrpBomEntryExtInfo, bomEntryExtInfo, blFixScrapQty, bCsdSubsFixScrapQty, this.beSubsMaterialRowView.CsdScrap, curPartMaterialRowView.CsdScrap), curPartMaterialRowView.BaseUnitID.Precision, ((int)Enu_RoundType.Discard).ToString("D"));
                }
                else
                {
                    dReserveMaxQty = MrpNetCalcUtil.RoundQty( MrpDSDataUtil.ConvertSubsQty(demandLinkRow, dDemandQty, linkRowView, bomEntryExtInfo, blFixScrapQty, bCsdSubsFixScrapQty, curMaterialData.CsdScrap, curPartMaterialRowView.CsdScrap), curPartMaterialRowView.BaseUnitID.Precision, ((int)Enu_RoundType.Discard).ToString("D"));
                }
            }

            // Declared outside the loop so each iteration can Peek before deciding to Dequeue.
            SupplyData supplyItemRowView = null;
            // 当前供应基本数量
            var dtmpbaseSupplyQty = firstSupplyDataRow.BaseSupplyQty;
            // The loop ends when the queue is empty, when the group boundary is reached, or when
            // the running total exceeds the scrap threshold.
            while (supplyDataEntities.Count > 0)
            {
                supplyItemRowView = (SupplyData)supplyDataEntities.Peek();
                // The supply of another master material is only peeked, so it stays in the queue
                // for the caller. The items collected so far are cleared and true is returned.
                if (supplyItemRowView.MaterialId.MsterID != firstSupplyDataRow.MaterialId.MsterID)
                {
                    subsLinkItems.Clear();
                    return true;
                }

                // Same boundary rule for a different plan dimension of the same material. The
                // substitution record totals already added in earlier iterations are kept.
                if (supplyItemRowView.SPlanDimKey != firstSupplyDataRow.SPlanDimKey)
                {
                    subsLinkItems.Clear();
                    return true;
                }

                // Dequeued only after the boundary checks; every supply skipped below is therefore
                // consumed from this queue without being linked.
                var supplyRowView =
                    (SupplyData) supplyDataEntities.Dequeue();

                // 数量小于0的供应单据不预留
                if (supplyRowView.BaseSupplyQty <= 0)
                {
                    // Zero or negative supply rows are dropped without a link.
                    continue;
                }

                // 不满足供应条件的供应单据不预留
                if (!this.IsValidSupplyRow(demandLinkRow, supplyRowView))
                {
                    // IsValidSupplyRow applies the scrap threshold and the plan-key filter of
                    // IsSingleOrSingleAndFixedSupply.
                    continue;
                }

                // 部分替代单一供应时，不满足的供应不会进供应组
                if (curPartMaterialRowView.DSMatchByLot && supplyRowView.BaseSupplyQty < dReserveMaxQty)
                {
                    // For lot-matched materials a single supply must cover the whole need. When
                    // the queue comes from SortedSupplyData, lots are ascending by quantity, so
                    // the first accepted lot is the smallest one that is large enough.
                    continue;
                }

                // Each accepted supply becomes one reserve-link item carrying the supply row.
                var dataRow = new MrpReserveLinkInfo
                {
                    SupplyDataEntity = supplyRowView
                };
                // 剩余供应数量对比供应数量最大值
                var writeOffSupplyQty = dReserveMaxQty > supplyRowView.BaseSupplyQty
                    ? supplyRowView.BaseSupplyQty
                    : dReserveMaxQty;
                // 供应可预留的数量
                dataRow.BaseSupplyQty = writeOffSupplyQty;
                // 实际可核销的数量、换算成母件替代物数量
                dataRow.BaseLinkMainQty = MrpDSDataUtil.ConvertSubsQty(demandLinkRow,writeOffSupplyQty,bomEntryExtInfo, linkRowView, bCsdSubsFixScrapQty,blFixScrapQty,curPartMaterialRowView.CsdScrap, curMaterialData.CsdScrap);

                // 非首个供应时累加供应数量
                if (!ReferenceEquals(firstSupplyDataRow.DataEntity, supplyRowView.DataEntity))
                {
                    dtmpbaseSupplyQty += dataRow.BaseSupplyQty;
                }

                // Items that convert to zero main quantity are neither linked nor added to the
                // substitution totals.
                if (dataRow.BaseLinkMainQty > 0)
                {
                    subsLinkItems.Add(dataRow);

                    var linkMainWriteOff = 0M;
                    // Main-material standard quantity is computed with both scrap options off
                    // unless the main material has CsdScrap set, and is then rounded up at the
                    // main material's precision.
                    if (!curMaterialData.CsdScrap)
                    {
                        linkMainWriteOff = MrpDSDataUtil.ConvertToStdQty(demandLinkRow, dataRow.BaseLinkMainQty, linkRowView, false, false);
                    }
                    else
                    {
                        linkMainWriteOff = MrpDSDataUtil.ConvertToStdQty(demandLinkRow, dataRow.BaseLinkMainQty, linkRowView, blFixScrapQty, true);
                    }

                    linkMainWriteOff = MrpNetCalcUtil.RoundQty(linkMainWriteOff, curMaterialData.BaseUnitID.Precision, ((int)Enu_RoundType.RoundUp).ToString("D"));
                 
                    // An alias of the shared substitution record; the updates below go to the same
                    // object the out parameter returns.
                    var mrpSubstutionDetail = mrpSubstitutionData;

                    //该行需求已经累计的核销的主物料数量【转标准主物料数量】
                    mrpSubstutionDetail.BaseWriteOffMainStdQty += linkMainWriteOff;

                    //该行需求已经累计的核销的替代物消耗数量，以供应为准【替代物实物数量】
                    mrpSubstutionDetail.BaseWriteOffBySubActQty += dataRow.BaseSupplyQty;

                    //转成替代物主计量单位数量
                    decimal subWriteOffQty = 0M;
                    // The substitute's standard quantity is recomputed from the cumulative actual
                    // quantity and assigned, not added. The four branches differ only in which
                    // scrap options the conversion receives.
                    if (!curPartMaterialRowView.CsdScrap)
                    {
                        subWriteOffQty = MrpDSDataUtil.ConvertToStdQty(demandLinkRow, mrpSubstutionDetail.BaseWriteOffBySubActQty, bomEntryExtInfo, false, false);
                    }
                    else if (bCsdSubsFixScrapQty)
                    {
                        subWriteOffQty = MrpDSDataUtil.ConvertToStdQty(demandLinkRow, mrpSubstutionDetail.BaseWriteOffBySubActQty, bomEntryExtInfo, bCsdSubsFixScrapQty, true);
                    }
                    else if (bCsdSubsFixScrapQty == false && MrpNetCalcUtil.IsWriteOffFixScrapQtyByOtherDemand(mrpSubstitutionData))
                    {
                        subWriteOffQty = MrpDSDataUtil.ConvertToStdQty(demandLinkRow, mrpSubstutionDetail.BaseWriteOffBySubActQty, bomEntryExtInfo, false, true);
                    }
                    else
                    {
                        subWriteOffQty = MrpDSDataUtil.ConvertToStdQty(demandLinkRow, mrpSubstutionDetail.BaseWriteOffBySubActQty, bomEntryExtInfo, MrpNetCalcUtil.IsWriteOffFixScrapQty(mrpSubstitutionData), true);
                    }

                    // Rounded up at the substitute's base-unit precision, so the stored write-off
                    // never falls below the converted cumulative quantity.
                    subWriteOffQty = MrpNetCalcUtil.RoundQty(subWriteOffQty, curPartMaterialRowView.BaseUnitID.Precision, ((int)Enu_RoundType.RoundUp).ToString("D"));
                    //该行需求已经累计的核销的替代物核销数量
                    mrpSubstutionDetail.BaseWriteOffQty = subWriteOffQty;
                }

                // Example: threshold 5, first supply 3 and second supply 4 give a running total of
                // 3 then 7, so the loop stops after the second supply.
                if (dtmpbaseSupplyQty > dMaxBaseFixScrapQty)
                {
                    break;
                }
            }

            // This path always reports success; the caller tells an empty group by subsLinkItems.
            return true;
        }

        /// <summary>
        /// 重写方法判断供应是否有效
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <param name="supplyRowView"></param>
        /// <returns></returns>
        protected override bool IsValidSupplyRow(MrpRelationLinkData demandLinkRow, SupplyData supplyRowView)
        {
            // 允许超量匹配
            var csdMultiQty = supplyRowView.HasSupplyExtendAttribute(Enu_MrpSupplyExtendControl.BOS_Reserved_Bit3);

            // Supplies of demands without main-material substitution info are always valid.
            if (demandLinkRow.OwnerContext.MainMtrlSubsDataInfo != null)
            {
                var substitutionBaseRowView =
                    ((TreeEntity)demandLinkRow.OwnerContext.MainMtrlSubsDataInfo.BomEntryRow);

                //替代扩展属性::单一替代主物料需需要扣除已经存在的预留行损耗数量
                var substitutionDetailRowView =
                    (BOMCHILDLOTBASEDQTY) demandLinkRow.OwnerContext.MainMtrlSubsDataInfo.BomEntryDetailRow;

                // Lot-based detail rows take precedence over the BOM entry's own fixed scrap
                // quantity.
                var dMaxBaseFixScrapQty = substitutionDetailRowView == null
                    ? substitutionBaseRowView.BaseFixscrapQty
                    : substitutionDetailRowView.BASEFIXSCRAPQTYLOT;

                //仅仅存在处理1次：存在损耗预留的单一子件，已经投入损耗预留后，这个已经有的局部损耗子件作为固定替代物料时需要被剔除掉。
                dMaxBaseFixScrapQty =
                    ((MrpReserveLinkView)demandLinkRow.ReserveLinkDataEntity).EntityList.Count >
                    0
                        ? 0
                        : dMaxBaseFixScrapQty;

                //如果不允许超量供应，或供应的都量小于损耗则过滤；标识为“补存”的物料按优先级和需求比例直接转需求时不过滤
                if (!csdMultiQty && supplyRowView.BaseSupplyQty <= dMaxBaseFixScrapQty)
                {
                    // Example: threshold 5 without Bit3, a supply of 5 is rejected and a supply of
                    // 6 passes on to the plan-key check.
                    return false;
                }

                // 按批号替代的供应直接有效
                var materialRowView = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(supplyRowView.MaterialId_Id);

                // Lot-matched materials skip the plan-key restriction; TryGetSubsSupplyGroupInfo
                // handles them by whole-lot coverage instead.
                if (materialRowView.DSMatchByLot)
                {
                    return true;
                }

                //被替代物料是单一替代或单一固定替代，则匹配对应的替代物料数据
                return this.IsSingleOrSingleAndFixedSupply(demandLinkRow, substitutionBaseRowView, supplyRowView);
            }

            return true;
        }

        /// <summary>
        /// 判断供应是否有效（重写）
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <param name="mainItemBomEntryView"></param>
        /// <param name="supplyRowView"></param>
        /// <returns></returns>
        protected override bool IsSingleOrSingleAndFixedSupply(MrpRelationLinkData demandLinkRow, TreeEntity mainItemBomEntryView, SupplyData supplyRowView)
        {
            // Missing inputs impose no restriction.
            if (demandLinkRow == null || mainItemBomEntryView == null || supplyRowView == null)
            {
                return true;
            }

            // Policies other than FixedPriority and UnFixed never filter by plan key.
            if (this.IsSingleOrSingleAndFixed(mainItemBomEntryView))
            {
                // FixedPriority requires a key: with an empty BatchSubsSupplyMaterialPlanKey no
                // supply is valid, otherwise only supplies of that plan dimension are.
                if (mainItemBomEntryView.ReplacePolicy.Equals(((int)Enu_ReplaceStrategy.FixedPriority).ToString("D")))
                {
                    return !string.IsNullOrWhiteSpace(demandLinkRow.OwnerContext.BatchSubsSupplyMaterialPlanKey) &&
                           demandLinkRow.OwnerContext.BatchSubsSupplyMaterialPlanKey ==
                           supplyRowView.SPlanDimKey;
                }

                // UnFixed treats an empty key as "any plan dimension" and a set key as a strict
                // filter.
                if (!string.IsNullOrWhiteSpace(demandLinkRow.OwnerContext.BatchSubsSupplyMaterialPlanKey))
                {
                    return demandLinkRow.OwnerContext.BatchSubsSupplyMaterialPlanKey ==
                           supplyRowView.SPlanDimKey;
                }
            }

            // Reached also by UnFixed entries whose key is empty.
            return true;
        }

        /// <summary>
        /// 判断供应是否有效根据预留类型（重写）
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <param name="linkRow"></param>
        /// <param name="dicSupply"></param>
        /// <returns></returns>
        protected override bool ReserveIsSingleOrSingleAndFixedSupply(
            MrpRelationLinkData demandLinkRow,
            ReserveLinkEntity linkRow,
            Dictionary<string, IGrouping<string, DynamicObject>> dicSupply)
        {
            // With no link row, substitution info, reserve link row or supply dictionary there is
            // nothing to match, so the reservation is kept.
            if (demandLinkRow == null || demandLinkRow.OwnerContext.MainMtrlSubsDataInfo == null || linkRow == null || ListUtils
                .IsEmpty(dicSupply))
            {
                return true;
            }

            // The lookup key joins form id, inter id and trimmed entry id with '#', for example
            // form F, inter 100 and entry 7 give "F#100#7"; dicSupply must use the same format.
            var strFormat = "{0}#{1}#{2}";
            var strKey =
                string.Format(strFormat, linkRow.SupplyFormID_Id, linkRow.SupplyInterID,
                    linkRow.SupplyEntryID.StringNullTrim());

            IGrouping<string, DynamicObject> groupRows = null;
            // Only the first supply of the matching group is tested, so every supply sharing that
            // key is treated alike.
            if (dicSupply.TryGetValue(strKey, out groupRows))
            {
                var supplyRowView = (SupplyData)groupRows.FirstOrDefault();
                // 如果该物料是单一替代或者单一固定替代，那么他的供应就必须是它的替代物料
                return this.IsSingleOrSingleAndFixedSupply(demandLinkRow, (TreeEntity)demandLinkRow.OwnerContext.MainMtrlSubsDataInfo.BomEntryRow, supplyRowView);
            }

            // A reservation whose supply is not in the dictionary is not rejected.
            return true;
        }

        /// <summary>
        /// 日期顺序排序添加替代优先级（重写）
        /// </summary>
        /// <returns></returns>
        protected override string GetAheadSupplySortString()
        {
            // SubsPriority becomes the leading sort key: if the base returned "A ASC" the result
            // is "SubsPriority ASC,A ASC", and an empty base gives just "SubsPriority ASC".
            var strOrderBy = base.GetAheadSupplySortString();
            // 当存在多个供料时，按计划优先级进行排序
            strOrderBy =
                string.Format("{0} ASC{1}", "SubsPriority", string.IsNullOrWhiteSpace(strOrderBy) ? "" : ",")
                + strOrderBy;

            return strOrderBy;
        }

        /// <summary>
        /// （重写）
        /// </summary>
        /// <returns></returns>
        protected override string GetDelaySupplySortString()
        {
            // Same prefixing as the ahead sort; OrderBySupplyDatas uses this string for the
            // combined supply list.
            var strOrderBy = base.GetDelaySupplySortString();
            // 当存在多个供料时，按计划优先级进行排序
            strOrderBy =
                string.Format("{0} ASC{1}", "SubsPriority", string.IsNullOrWhiteSpace(strOrderBy) ? "" : ",")
                + strOrderBy;

            return strOrderBy;
        }

        /// <summary>
        /// 对供应单据进行排序（重写）【在优先级排序的基础上支持按批号排序，放在base前面排序，供应满足需求一个即可】
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <returns></returns>
        protected override Queue<DynamicObject> SortedSupplyData(MrpRelationLinkData demandLinkRow)
        {
            // The queue is filled once, after every material group has been reordered.
            var queue = new Queue<DynamicObject>();
            var orderSupplyList =
                new List<DynamicObject>();

            // 1、是否按批号替代
            var lstGroupMaterialRowView = this.OrderBySupplyDatas(demandLinkRow).GroupBy(o => ((SupplyData)o).MaterialId.MsterID).ToList();
            // LINQ GroupBy keeps the order in which master materials first appear, so the priority
            // order from OrderBySupplyDatas is kept between groups.
            foreach (var lstMaterialRowView in lstGroupMaterialRowView)
            {
                var dataList = new List<DynamicObject>();
                // 当前物料
                var curMaterialRow =
                    (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(
                        lstMaterialRowView.First().GetDynamicValue<long>("MaterialId_Id", 0));
                // Lot-matched materials are grouped by supply form. Within a form, supplies are
                // sorted ascending by quantity so the smallest sufficient lot is met first.
                if (curMaterialRow.DSMatchByLot)
                {
                    // 感知分单规则的先根据单据类型来分组，再根据计划完成时间来分组（需求）
                    var lstFormGroup = lstMaterialRowView.GroupBy(o => o.GetDynamicValue<string>("RelationFormId_Id"))
                        .ToList();
                    foreach (var formDataList in lstFormGroup)
                    {
                        // A single supply of a form needs no sorting.
                        if (formDataList.Count() == 1)
                        {
                            dataList.Add(formDataList.First());
                        }
                        else
                        {
                            var lstData = new List<DynamicObject>();
                            // For inventory in a KF period, rows are grouped by planned finish
                            // date first. Each date group is sorted by quantity, and the date
                            // groups keep their first-appearance order.
                            if (this.MrpGlobalDataContext.IsKFPeriod &&
                                StringUtils.EqualsIgnoreCase(formDataList.Key, "STK_Inventory"))
                            {
                                var lstListDate = formDataList
                                    .GroupBy(g => g.GetDynamicValue<DateTime>("PlanFinishDate")).ToList();
                                foreach (var listDate in lstListDate)
                                {
                                    lstData.AddRange(listDate.OrderBy2("BaseSupplyQty ASC"));
                                }
                            }
                            else
                            {
                                lstData = formDataList.OrderBy2("BaseSupplyQty ASC").ToList();
                            }

                            foreach (var supplyData in lstData)
                            {
                                dataList.Add(supplyData);
                            }
                        }
                    }
                }
                else
                {
                    // Materials not matched by lot keep the order they came in.
                    foreach (var supplyData in lstMaterialRowView)
                    {
                        dataList.Add(supplyData);
                    }
                }

                // Read here because the MTO reordering below depends on whether the demand carries
                // an MtoNo.
                var demandData = (DemandData)demandLinkRow.OwnerContext.DemandDataEntity;
                //替代分层锁定库存
                if (this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault().MTOINVEmptyMapAny && this.MrpMetadataContext.MTOINVEmptyMapLast &&
                    !ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandData.MtoNo))
                {
                    // For an MTO demand with both MTO options set, non-inventory rows and
                    // inventory rows with an MtoNo keep their relative order. Inventory rows
                    // without an MtoNo move to the end: [Inv(no MTO) a, PO b, Inv(MTO) c] becomes
                    // [b, c, a].
                    var newTmpSupplyDatas = new List<DynamicObject>();
                    //存在分量库存记录，分量记录不调整顺序，其他的库存记录顺后
                    var dyInvlist = new List<DynamicObject>();
                    foreach (var suuplyData in dataList)
                    {
                        var formId = suuplyData.GetDynamicValue<string>("RelationFormId_Id");
                        if (!StringUtils.EqualsIgnoreCase(formId, "STK_Inventory"))
                        {
                            newTmpSupplyDatas.Add(suuplyData);
                            continue;
                        }

                        var mtoNo = suuplyData.GetDynamicValue<string>("MtoNo");
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mtoNo))
                        {
                            newTmpSupplyDatas.Add(suuplyData);
                        }
                        else
                        {
                            dyInvlist.Add(suuplyData);
                        }
                    }

                    // The untracked inventory rows are appended in their original order.
                    dyInvlist.ForEach(item => newTmpSupplyDatas.Add(item));
                    dataList = newTmpSupplyDatas;
                }
                else if (this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault().MTOINVEmptyMapAny )
                {
                    //库存记录中有计划跟踪号的排在前面，库存记录所在的位置不变
                    var newTmpSupplyDatas = new List<DynamicObject>();
                    // With only MTOINVEmptyMapAny set, inventory rows are reordered among the
                    // positions inventory already holds: [Inv(no MTO) a, PO b, Inv(MTO) c] becomes
                    // [c, b, a].
                    var dyInvlist = dataList.Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id"), "STK_Inventory")).ToList();
                    if (!ListUtils.IsEmpty(dyInvlist))
                    {
                        var invNewSupplyDatas = new List<DynamicObject>();
                        var invNewRemoveList = new List<DynamicObject>();
                        foreach (var dy in dyInvlist)
                        {
                            var mtoNo = dy.GetDynamicValue<string>("MtoNo");
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(mtoNo))
                            {
                                invNewRemoveList.Add(dy);
                            }
                            else
                            {
                                invNewSupplyDatas.Add(dy);
                            }
                        }

                        invNewRemoveList.ForEach(item => invNewSupplyDatas.Add(item));
                        // The reordered inventory rows fill the inventory slots one by one; the
                        // index bound keeps every slot within the list's length.
                        var invNewSupplyDatasIndex = 0;
                        foreach (var suuplyData in dataList)
                        {
                            var formId = suuplyData.GetDynamicValue<string>("RelationFormId_Id");
                            if (StringUtils.EqualsIgnoreCase(formId, "STK_Inventory") && invNewSupplyDatas.Count > invNewSupplyDatasIndex)
                            {
                                newTmpSupplyDatas.Add(invNewSupplyDatas[invNewSupplyDatasIndex]);
                                invNewSupplyDatasIndex++;
                            }
                            else
                            {
                                newTmpSupplyDatas.Add(suuplyData);
                            }
                        }

                        dataList = newTmpSupplyDatas;
                    }
                }

                // 将排序结果保存至集合中
                orderSupplyList.AddRange(dataList);
            }

            // Supplies are enqueued group by group, in the order of the lists built above.
            foreach (var supply in orderSupplyList)
            {
                queue.Enqueue(supply);
            }

            return queue;
        }

        /// <summary>
        /// 供应排序（重写）
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <returns></returns>
        protected override List<DynamicObject> OrderBySupplyDatas(MrpRelationLinkData demandLinkRow)
        {
            // The delay sort string, which leads with SubsPriority, orders all four supply lists
            // together. Union drops entries already present, and rows with zero or negative
            // quantity are removed after sorting.
            var strOrderBy = this.GetDelaySupplySortString();
            var sortedSupplyData =
                demandLinkRow.OwnerContext.SupplyAheadDataEntities
                    .Union(demandLinkRow.OwnerContext.SubsSupplyAheadDataEntities)
                    .Union(demandLinkRow.OwnerContext.SubsSupplyDelayDataEntities
                        .Union(demandLinkRow.OwnerContext.SupplyDelayDataEntities))
                    .OrderBy2(strOrderBy)
                    .Where(o => Convert.ToDecimal(o["BaseSupplyQty"]) > 0).ToList();

            // An empty result is returned before the consume option is read.
            if (ListUtils.IsEmpty(sortedSupplyData))
            {
                return sortedSupplyData;
            }

            // The ahead-supply splice below applies only when the schema's first calc option uses
            // the Intelligent consume type.
            var smartConsume = this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().ConsumeType == ((int)Enu_ConsumeType.Intelligent).ToString("D");
            if (smartConsume)
            {
                if (!ListUtils.IsEmpty(demandLinkRow.OwnerContext.SupplyAheadDataEntities) ||
                    !ListUtils.IsEmpty(demandLinkRow.OwnerContext.SubsSupplyAheadDataEntities))
                {
                    // Ahead supplies are re-sorted by the ahead sort string and written back into
                    // the positions ahead supplies held. Combined [A2, D1, A1] with ahead order
                    // [A1, A2] becomes [A1, D1, A2].
                    var order = this.GetAheadSupplySortString();
                    var sortedSupplyEarlyData = demandLinkRow.OwnerContext.SupplyAheadDataEntities
                        .Union(demandLinkRow.OwnerContext.SubsSupplyAheadDataEntities)
                        .OrderBy2(order).Where(o => ((SupplyData)o).BaseSupplyQty > 0).ToList();
                    // The HashSet tells which positions belong to ahead supplies; the index walks
                    // the re-sorted ahead list in step with them.
                    var earlySupply = new HashSet<DynamicObject>(sortedSupplyEarlyData);
                    var supplyOrderBys = new List<DynamicObject>();
                    var idx = 0;
                    foreach (var orderBySupplyData in sortedSupplyData)
                    {
                        if (earlySupply.Contains(orderBySupplyData) && idx < sortedSupplyEarlyData.Count)
                        {
                            supplyOrderBys.Add(sortedSupplyEarlyData[idx]);
                            idx++;
                        }
                        else
                        {
                            supplyOrderBys.Add(orderBySupplyData);
                        }
                    }

                    sortedSupplyData = supplyOrderBys;
                }
            }

            // Without smart consume, or without ahead supplies, the order is the combined
            // delay-sort order.
            return sortedSupplyData;
        }

        /// <summary>
        /// 得到“补存”的物料按优先级和需求比例直接转需求物料时“替代优先级最大”的补存物料（转标准数量、替换优先级最大）
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <param name="kvpMaxPrioritySupplyInfo">替代优先级最大的处理方式批量替代ID，表格的KEY</param>
        private void GetMaxPrioritySupplyInfo(MrpDemandContext demandContextRow, out WriteableKeyValuePair<long, string> kvpMaxPrioritySupplyInfo)
        {
            // Starts at the 99 marker. Because selection needs a priority strictly below the
            // current best, a plan dimension with MRPPriority 99 or more is never chosen.
            kvpMaxPrioritySupplyInfo = new WriteableKeyValuePair<long, string>(99, "");
            var currentDemand = (DemandData)demandContextRow.DemandDataEntity;
            var mainMatPlanDimKey = currentDemand.DPlanDimKey;
            var demandBaseQty = currentDemand.BaseDemandQty;

            // Needs MainMtrlSubsDataInfo and at least one link row; First throws on an empty link
            // list.
            var mainBomEntryView = (TreeEntity)demandContextRow.MainMtrlSubsDataInfo.BomEntryRow;
            var firstMrpRelationLinkData = demandContextRow.MrpRelationLinkDataList.First();
            var mainMaterialView = (MaterialData)demandContextRow.MaterialDataEntity;
            //按供应物料计划维度汇总供应数量
            var listPriority = demandContextRow.SupplyDataEntities.GroupBy(o => o["SPlanDimKey"].ToString()).Select(d => new PriorityKey<string, decimal>(d.Key, d.Sum(item => ((SupplyData)item).BaseSupplyQty))).ToList();
            // Holds the best candidate so far; its initial key 99 is the same marker the caller
            // tests.
            WriteableKeyValuePair<long, string> kvpTemp = new WriteableKeyValuePair<long, string>(99, "");
            long mrpPriority;
            decimal mrpTotalBaseSupplyQty;
            // Each element is one plan dimension with the summed BaseSupplyQty of its supplies.
            foreach (var priorityKey in listPriority)
            {
                mrpPriority = 0;
                mrpTotalBaseSupplyQty = 0;
                // 获取替换物方案信息
                if (priorityKey.MaterialPlanKey == mainMatPlanDimKey)
                {
                    // The main material's supply is already in main quantity, and its priority
                    // comes from the main BOM entry.
                    mrpPriority = mainBomEntryView.MRPPriority;
                    mrpTotalBaseSupplyQty = priorityKey.BaseTotalSupplyQty;
                }
                else
                {
                    // 直接获取优先级和供应数量
                    var orderbyKvp = demandContextRow.SubstitutionDataObjects[priorityKey.MaterialPlanKey].Values.FirstOrDefault();
                    // The substitute's priority and quantity come from its substitution object;
                    // the plan key must exist in SubstitutionDataObjects.
                    var treeEntityView = (TreeEntity)orderbyKvp;

                    var mrpBomEntryExtInfo = new MrpBomEntryExtInfo(treeEntityView, currentDemand.BaseParentDemandQty);
                    mrpPriority = ((TreeEntity)mrpBomEntryExtInfo.BomEntryRow).MRPPriority;
                    var supplyMaterialData = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(treeEntityView.MATERIALIDCHILD_Id);
                    // Substitute supply is converted into main-material quantity with both scrap
                    // options on, so it can be compared with the main demand.
                    mrpTotalBaseSupplyQty = MrpDSDataUtil.ConvertSubsQty(firstMrpRelationLinkData, priorityKey.BaseTotalSupplyQty, mrpBomEntryExtInfo, demandContextRow.MainMtrlSubsDataInfo, true, true, supplyMaterialData.CsdScrap, mainMaterialView.CsdScrap);
                }

                // A dimension that cannot cover the whole demand on its own is never chosen,
                // whatever its priority.
                if (mrpTotalBaseSupplyQty < demandBaseQty)
                {
                    continue;
                }

                // Lowest number wins; on equal priorities the dimension met first is kept.
                if (mrpPriority < kvpTemp.Key)
                {
                    kvpTemp.Key = mrpPriority;
                    kvpTemp.Value = priorityKey.MaterialPlanKey;
                }
            }

            // The out value keeps its initial 99 marker when no dimension qualifies.
            if (kvpTemp.Key != 99)
            {
                kvpMaxPrioritySupplyInfo = kvpTemp;
            }
        }

        /// <summary>
        /// 把需求转到替代物料上
        /// </summary>
        /// <param name="demandContextRow"></param>
        private void TransferDemandToSubsMtrl(MrpDemandContext demandContextRow)
        {
            // Nothing can be transferred without substitution info or substitutes.
            if (demandContextRow.MainMtrlSubsDataInfo == null || ListUtils.IsEmpty(demandContextRow.SubstitutionDataObjects))
            {
                return;
            }

            // Proportion-split entries divide the shortage by rate; every other replace type goes
            // through the single-substitute path below.
            if (this.IsNetDemandSubRateSplit(demandContextRow))
            {
                this.TransferDemandToSubsMtrlBySubRate(demandContextRow);
            }
            else
            {
                var mainItemBomEntryView = (TreeEntity)demandContextRow.MainMtrlSubsDataInfo.BomEntryRow;

                // Only FixedPriority policy or SubFixed type with a positive total shortage
                // continue.
                if (!this.IsGoTransferDemand(demandContextRow))
                {
                    return;
                }

                var currentDemand = (DemandData)demandContextRow.DemandDataEntity;

                TreeEntity subBomEntry = null;

                // SubFixed picks the key item with a parent row that has the lowest MRPPriority
                // across all substitution objects, without regard to the stored key.
                if (mainItemBomEntryView.ReplaceType == ((int)Enu_ReplaceType.SubFixed).ToString("D"))
                {
                    // 获取优先级最大
                    subBomEntry = (TreeEntity)demandContextRow.SubstitutionDataObjects.SelectMany(p => p.Value.Values)
                        .Where(o => ((TreeEntity)o).IskeyItem && !string.IsNullOrWhiteSpace(((TreeEntity)o).ParentRowId))
                        .OrderBy2(string.Format("{0} ASC", "MRPPriority")).FirstOrDefault();
                }
                else if (mainItemBomEntryView.ReplacePolicy == ((int)Enu_ReplaceStrategy.FixedPriority).ToString("D"))
                {
                    // FixedPriority uses the substitute chosen earlier; the stored key must be a
                    // key of SubstitutionDataObjects.
                    subBomEntry = (TreeEntity)demandContextRow.SubstitutionDataObjects[demandContextRow.BatchSubsSupplyMaterialPlanKey].Values.FirstOrDefault();
                }

                // No substitute found, or the chosen key is the main material's own plan
                // dimension: the shortage stays on the main material.
                if (subBomEntry == null || (!string.IsNullOrWhiteSpace(demandContextRow.BatchSubsSupplyMaterialPlanKey) && demandContextRow.BatchSubsSupplyMaterialPlanKey == currentDemand.DPlanDimKey))
                {
                    return;
                }

                var mainMaterialView = (MaterialData)demandContextRow.MaterialDataEntity;

                //当替换优先级都满足时，转需求数据为主物料，否则允许转数
                var curPartMaterialRowView =
                    (MaterialData) this.MrpGlobalDataContext.MaterialDataObject(subBomEntry.MATERIALIDCHILD_Id);

                // Without material data for the substitute no quantity conversion is possible.
                if (curPartMaterialRowView == null)
                {
                    return;
                }

                // Used as the supply org of the substitution record for every link row below.
                var shortQtySupplyOrgId = this.GetShortQtySupplyOrgId(subBomEntry);

                // 被替代物料默认需要扣除损耗（主共用默认是按共用0含损耗的单位用量-部分供应和次数供应扣除损耗）
                var blFixScrapQty = !demandContextRow.MrpRelationLinkDataList.Any(
                    p => p.BaseFixScrapQty > 0 && !ListUtils.IsEmpty((DynamicObjectCollection)p.ReserveLinkDataEntity["Entity"]));

                // 被替代物料随着主物料扣除损耗（替代需求）对于被替代物料而言的进退数一致
                var isWriteOffFixScrapQty = !demandContextRow.MrpRelationLinkDataList.Any(
                    p => p.MrpSubstitutionDataList.Any(d => MrpNetCalcUtil.IsWriteOffFixScrapQty(d)));

                // Each link row with a shortage hands its whole shortage to the substitute. The
                // scrap flags are reset after the first such row so fixed scrap is counted only
                // once.
                foreach (var currentRowView in demandContextRow.MrpRelationLinkDataList)
                {
                    // 需求已满足
                    if (currentRowView.BaseShortQty <= 0)
                    {
                        continue;
                    }

                    // Built from the parent need quantity of the substitution info, the same for
                    // every row.
                    var bomEntryExtInfo = new MrpBomEntryExtInfo(subBomEntry, demandContextRow.MainMtrlSubsDataInfo.BaseParentNeedQty);
                    
                    // GetOrAdd returns the row's existing record for this org pair and entry, so
                    // repeated transfers add to the same totals.
                    var parentReplaceInfo =  currentRowView.MrpSubstitutionDataList.GetOrAdd( currentDemand.DemandOrgId_Id, shortQtySupplyOrgId, bomEntryExtInfo, this.MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo.GetDynamicObjectType());

                    decimal deltaSubShortQty = 0;
                    decimal csdScrap = 0;
                    // Converts the main shortage into substitute quantity, taking each material's
                    // CsdScrap setting into account.
                    deltaSubShortQty = MrpDSDataUtil.ConvertSubsQty(currentRowView, currentRowView.BaseShortQty, demandContextRow.MainMtrlSubsDataInfo,
                        bomEntryExtInfo, blFixScrapQty,
                        isWriteOffFixScrapQty,
                        mainMaterialView.CsdScrap,
                        curPartMaterialRowView.CsdScrap);
                    // The substitute's standard quantity includes scrap only when the substitute
                    // has CsdScrap set, and is rounded up at its precision.
                    if (!curPartMaterialRowView.CsdScrap)
                    {
                        csdScrap = MrpDSDataUtil.ConvertToStdQty(currentRowView, deltaSubShortQty, bomEntryExtInfo, false, false);
                    }
                    else
                    {
                        csdScrap = MrpDSDataUtil.ConvertToStdQty(currentRowView, deltaSubShortQty, bomEntryExtInfo, isWriteOffFixScrapQty, true);
                    }

                    csdScrap = MrpNetCalcUtil.RoundQty(csdScrap, curPartMaterialRowView.BaseUnitID.Precision, ((int)Enu_RoundType.RoundUp).ToString("D"));
                    decimal mainItemBaseDemandQty = 0;
                    if (!mainMaterialView.CsdScrap)
                    {
                        // The main material's standard quantity of the moved shortage follows the
                        // same CsdScrap rule and is rounded up at the main precision.
                        mainItemBaseDemandQty = MrpDSDataUtil.ConvertToStdQty(currentRowView, currentRowView.BaseShortQty,
                            demandContextRow.MainMtrlSubsDataInfo, false, false);
                    }
                    else
                    {
                        mainItemBaseDemandQty = MrpDSDataUtil.ConvertToStdQty(currentRowView, currentRowView.BaseShortQty,
                            demandContextRow.MainMtrlSubsDataInfo, blFixScrapQty, true);
                    }

                    mainItemBaseDemandQty = MrpNetCalcUtil.RoundQty(mainItemBaseDemandQty, mainMaterialView.BaseUnitID.Precision, ((int)Enu_RoundType.RoundUp).ToString("D"));

                    // The converted amount counts both as substitute shortage and as actual
                    // substitute consumption.
                    parentReplaceInfo.BaseShortQty += deltaSubShortQty;
                    //转数，没有核销替代被替代物料
                    parentReplaceInfo.BaseWriteOffBySubActQty += deltaSubShortQty;

                    // 固定替代 部分替代 按批号替代 汇总时才有
                    if (mainItemBomEntryView.ReplaceType == ((int)Enu_ReplaceType.SubFixed).ToString("D"))
                    {
                        // SubFixed adds the substitute's standard quantity.
                        parentReplaceInfo.BaseWriteOffQty += csdScrap;
                    }
                    else
                    {
                        // Other types add a parent-quantity conversion, which receives the current
                        // demand only when it carries the Bit11 extend attribute.
                        parentReplaceInfo.BaseWriteOffQty += currentDemand.HasDemandExtendAttribute(Enu_MrpDemandExtendControl.BOS_Reserved_Bit11)
                            ? MrpDSDataUtil.ConvertParentQty(currentRowView, deltaSubShortQty, bomEntryExtInfo, isWriteOffFixScrapQty,
                                curPartMaterialRowView.CsdScrap, null, currentDemand)
                            : MrpDSDataUtil.ConvertParentQty(currentRowView, deltaSubShortQty, bomEntryExtInfo, isWriteOffFixScrapQty,
                                curPartMaterialRowView.CsdScrap, null, null);
                    }

                    // Records how much main-material demand this substitution replaced.
                    parentReplaceInfo.BaseWriteOffMainStdQty += mainItemBaseDemandQty;
                    var reserveRowView = (MrpReserveLinkView)currentRowView.ReserveLinkDataEntity;

                    // 检查是否清空剩余需求
                    reserveRowView.BaseDemandQty -= currentRowView.BaseShortQty;
                    // The reserve link's demand was lowered by the full shortage above, and
                    // zeroing the row shortage leaves the main material with no remaining need on
                    // this row.
                    currentRowView.BaseShortQty = 0;

                    // Later rows convert without scrap, so fixed scrap goes only to the first row
                    // with a shortage.
                    blFixScrapQty = false;
                    isWriteOffFixScrapQty = false;
                }
            }
        }

        /// <summary>
        /// 按匹配规则把需求转到替代物料上（标识补存的被替代物料转需求的需求按需求比例拆分，还需求）
        /// </summary>
        /// <param name="demandContextRow"></param>
        private void TransferDemandToSubsMtrlBySubRate(MrpDemandContext demandContextRow)
        {
            // 所有需求行的缺料数量
            decimal alSubDemandQty = demandContextRow.MrpRelationLinkDataList.Sum(o => o.BaseShortQty);
            // Total shortage across link rows; nothing is split when it is zero or negative.
            if (alSubDemandQty <= 0)
            {
                return;
            }

            var currentBomEntry = (TreeEntity)demandContextRow.MainMtrlSubsDataInfo.BomEntryRow;
            // 替代比例小于100才继续拆分
            if (currentBomEntry.NETDEMANDRATE >= 100)
            {
                // A main-entry rate of 100 or more keeps the whole shortage on the main material.
                return;
            }

            var currentDemand =
                (DemandData)demandContextRow.DemandDataEntity;
            var mainMaterialView = (MaterialData)demandContextRow.MaterialDataEntity;
            // 拆分比例小于100，则说明存在替代需求需要拆分，判断需求是否满足最小订货量，如果不满足最小订货量，那么就不转替代需求
            if (mainMaterialView.CsdOrderStrategy && alSubDemandQty <= mainMaterialView.MinPOQty)
            {
                // With CsdOrderStrategy, a total shortage not above the minimum order quantity
                // stays on the main material.
                return;
            }

            // The main entry and the key-item substitutes with a parent row share one list. The
            // stable OrderBy on MRPPriority keeps the main entry first on ties.
            var demandBOM = new List<TreeEntity>();
            demandBOM.Add(currentBomEntry);
            // 当存在替代关系时，对需要替代的物料进行排序
            var subtmlBOMs =
                demandContextRow.SubstitutionDataObjects.SelectMany(p => p.Value.Values)
                    .Where(o => ((TreeEntity)o).IskeyItem && !string.IsNullOrWhiteSpace(((TreeEntity)o).ParentRowId))
                    .Select(p => (TreeEntity)p).ToList();
            // 需求为被替代物料的寻找BOM关系
            demandBOM.AddRange(subtmlBOMs);
            // 按优先级排序
            demandBOM = demandBOM.OrderBy(p => p.MRPPriority).ToList();
            // 主物料是否已按拆分比例处理
            bool bFullSubstibution;
            decimal curQty;
            // 是否存在已经捡料的物料
            bool extIsPicked;
            decimal hasPickedQty;
            // Each link row is split on its own, using its own shortage.
            foreach (var relationRow in demandContextRow.MrpRelationLinkDataList)
            {
                if (relationRow.BaseShortQty <= 0)
                {
                    continue;
                }

                // extIsPicked is true when the row has fixed scrap and its reserve link already
                // has entries; the scrap is then left inside the split quantity.
                extIsPicked = false;

                if (relationRow.BaseFixScrapQty > 0 && !ListUtils.IsEmpty((DynamicObjectCollection)relationRow.ReserveLinkDataEntity["Entity"]))
                {
                    extIsPicked = true;
                }

                hasPickedQty = 0;
                if (!extIsPicked)
                {
                    // Otherwise the row's fixed scrap is held back from the split and added back
                    // to the main shortage afterwards.
                    hasPickedQty = relationRow.BaseFixScrapQty;
                }

                bFullSubstibution = false;
                // 方案：把需求行可替换的数量全部替换掉，然后替代的数量按比例切分调整成适当的数量
                var sumShortQty = relationRow.BaseShortQty - hasPickedQty;
                // Running total of the quantities handed out so far in priority order.
                var sumdemandSubRate = 0M;

                // The entry at the last position takes whatever remains instead of its own rate,
                // so the shares always add up to the split quantity.
                var demandLastLoop = demandBOM.Count;
                // 替换的次数
                var iLoop = 1;
                // Example: split quantity 100, main rate 70 first and one substitute last gives
                // main 70 and substitute 100 - 70 = 30. Earlier shares use the Discard round type
                // at the main precision.
                foreach (var bomEntryRow in demandBOM)
                {
                    // 最后一次替换使用减的方式
                    if (iLoop == demandLastLoop)
                    {
                        curQty = sumShortQty - sumdemandSubRate;
                    }
                    else
                    {
                        curQty = MrpNetCalcUtil.RoundQty(sumShortQty * bomEntryRow.NETDEMANDRATE / 100,
                            mainMaterialView.BaseUnitID.Precision, ((int)Enu_RoundType.Discard).ToString("D"));
                    }

                    // 排除掉减完后不足0的需求
                    if (curQty <= 0)
                    {
                        // A negative remainder, possible when earlier rates add up to more than
                        // 100, is clamped to zero.
                        curQty = 0;
                    }

                    sumdemandSubRate += curQty;
                    iLoop++;

                    // Entries with no share are skipped after still advancing the loop counter.
                    if (curQty <= 0)
                    {
                        continue;
                    }

                    // The main entry keeps its share. Example: split 100, share 70, nothing held
                    // back: reserve demand drops by 30 and the row shortage becomes 70.
                    if (bomEntryRow.Equals(currentBomEntry))
                    {
                        // 这儿需要确定替代数量,工艺锁定不影响
                        var reserveRow = (MrpReserveLinkView)relationRow.ReserveLinkDataEntity;
                        reserveRow.BaseDemandQty -= sumShortQty - curQty;
                        relationRow.BaseShortQty = curQty + hasPickedQty;
                        // 当前替代的物料是主料，那么主物料的拆分需求不用替代。
                        bFullSubstibution = true;
                    }
                    else
                    {
                        // 获取被替代的BOM
                        var materialRowView =
                            (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(bomEntryRow.MATERIALIDCHILD_Id);
                        // The supply org and material data are resolved per substitute entry.
                        var supplyOrgIdRow = this.GetShortQtySupplyOrgId(bomEntryRow);
                        if (materialRowView == null)
                        {
                            continue;
                        }

                        // An alias of the same link row; the substitution record lives on it.
                        var tempRelationLinkData = relationRow;

                        // Built from the substitution info's parent need quantity, as in the
                        // single-substitute path.
                        var mrpBomEntryRow = new MrpBomEntryExtInfo(bomEntryRow, demandContextRow.MainMtrlSubsDataInfo.BaseParentNeedQty);
                        var supplyProcessExtInfo = tempRelationLinkData.MrpSubstitutionDataList.GetOrAdd(currentDemand.DemandOrgId_Id, supplyOrgIdRow,
                                mrpBomEntryRow,
                                this.MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP
                                    .BusinessInfo.GetDynamicObjectType());

                        // True when the substitution record does not write off fixed scrap; it
                        // then decides how scrap enters the conversion and the standard quantity.
                        var isWriteOffFixScrapQty = !MrpNetCalcUtil.IsWriteOffFixScrapQty(supplyProcessExtInfo);
                        decimal deltaSubShortQty = 0;
                        // The share is converted from main quantity into this substitute's
                        // quantity; the first scrap option is always off on this path.
                        deltaSubShortQty = MrpDSDataUtil.ConvertSubsQty(relationRow, curQty,
                            demandContextRow.MainMtrlSubsDataInfo, mrpBomEntryRow, false,
                            isWriteOffFixScrapQty, mainMaterialView.CsdScrap,
                            materialRowView.CsdScrap);

                        decimal mainItemBaseDemandQty = 0;
                        // The main-material standard quantity of the share includes scrap only for
                        // CsdScrap materials, and is rounded up at the main precision.
                        if (!mainMaterialView.CsdScrap)
                        {
                            mainItemBaseDemandQty = MrpDSDataUtil.ConvertToStdQty(relationRow, curQty,
                                demandContextRow.MainMtrlSubsDataInfo, false, false);
                        }
                        else
                        {
                            mainItemBaseDemandQty = MrpDSDataUtil.ConvertToStdQty(relationRow, curQty,
                                demandContextRow.MainMtrlSubsDataInfo, false, true);
                        }

                        mainItemBaseDemandQty = MrpNetCalcUtil.RoundQty(mainItemBaseDemandQty, mainMaterialView.BaseUnitID.Precision, ((int)Enu_RoundType.RoundUp).ToString("D"));

                        // The substitute's shortage and actual consumption both grow by the
                        // converted share.
                        supplyProcessExtInfo.BaseShortQty += deltaSubShortQty;
                        //转数，没有核销替代被替代物料
                        supplyProcessExtInfo.BaseWriteOffBySubActQty += deltaSubShortQty;

                        //转成替代物主计量单位数量
                        decimal subWriteOffQty = 0;
                        // The substitute's standard write-off is recomputed from the cumulative
                        // actual quantity and assigned, like in TryGetSubsSupplyGroupInfo.
                        if (!materialRowView.CsdScrap)
                        {
                            subWriteOffQty = MrpDSDataUtil.ConvertToStdQty(relationRow, supplyProcessExtInfo.BaseWriteOffBySubActQty, mrpBomEntryRow, false, false);
                        }
                        else if (isWriteOffFixScrapQty)
                        {
                            subWriteOffQty = MrpDSDataUtil.ConvertToStdQty(relationRow, supplyProcessExtInfo.BaseWriteOffBySubActQty, mrpBomEntryRow, isWriteOffFixScrapQty, true);
                        }
                        else if (MrpNetCalcUtil.IsWriteOffFixScrapQtyByOtherDemand(supplyProcessExtInfo))
                        {
                            subWriteOffQty = MrpDSDataUtil.ConvertToStdQty(relationRow, supplyProcessExtInfo.BaseWriteOffBySubActQty, mrpBomEntryRow, false, true);
                        }
                        else
                        {
                            subWriteOffQty = MrpDSDataUtil.ConvertToStdQty(relationRow, supplyProcessExtInfo.BaseWriteOffBySubActQty, mrpBomEntryRow, MrpNetCalcUtil.IsWriteOffFixScrapQty(supplyProcessExtInfo), true);
                        }

                        subWriteOffQty = MrpNetCalcUtil.RoundQty(subWriteOffQty, materialRowView.BaseUnitID.Precision, ((int)Enu_RoundType.RoundUp).ToString("D"));
                        // Assigned, since it already reflects the whole accumulated amount; the
                        // main standard quantity beneath is added.
                        supplyProcessExtInfo.BaseWriteOffQty = subWriteOffQty;
                        supplyProcessExtInfo.BaseWriteOffMainStdQty += mainItemBaseDemandQty;
                    }
                }

                // 未处理掉的数量需要加回去
                if (!bFullSubstibution)
                {
                    // Reached when the main entry got no share. The whole handed-out amount leaves
                    // the reserve demand, and the row keeps only the remainder plus the held-back
                    // scrap, never below zero.
                    var reserveRow = (MrpReserveLinkView)relationRow.ReserveLinkDataEntity;
                    reserveRow.BaseDemandQty -= sumdemandSubRate;
                    var unchanged = sumShortQty - sumdemandSubRate + hasPickedQty;
                    relationRow.BaseShortQty = unchanged <= 0 ? 0 : unchanged;
                }
            }
        }

        /// <summary>
        /// 获取供应的替代存货组织信息
        /// </summary>
        /// <param name="subBomEntry"></param>
        /// <returns></returns>
        private long GetShortQtySupplyOrgId(TreeEntity subBomEntry)
        {
            // A supply org set on the BOM entry wins.
            if (subBomEntry.ChildSupplyOrgId_Id != 0)
            {
                // 这儿清楚地知道需求的指定了供应组织，那么就取它
                return subBomEntry.ChildSupplyOrgId_Id;
            }

            var childMaterialDataView =
                (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(subBomEntry.MATERIALIDCHILD_Id);

            // When the substitute material has a supply manager the org is reported as 0;
            // otherwise the material's use org from the BOM entry is returned.
            if (childMaterialDataView.SupplyManagerId_Id != 0)
            {
                // 这儿清楚地知道供应组织是集团
                return 0;
            }

            // 需求清楚地知道物料存在使用组织，则用物料使用组织进行匹配
            return subBomEntry.MATERIALIDCHILD.UseOrgId_Id;
        }

        /// <summary>
        /// 判断是否要转数
        /// </summary>
        /// <returns></returns>
        private bool IsGoTransferDemand(MrpDemandContext demandContextRow)
        {
            // 如果设置的是物料一柜子件都缺料时才替换，那么就需要拿取记录集的srcQty来判断
            var mainItemBomEntryView = (TreeEntity)demandContextRow.MainMtrlSubsDataInfo.BomEntryRow;
            // NOTSUBS never transfers demand.
            if (mainItemBomEntryView.ReplacePolicy.Equals(((int)Enu_ReplaceStrategy.NOTSUBS).ToString("D")))
            {
                return false;
            }

            // 获取物料总共的缺料数量
            var dShortQtySum = demandContextRow.MrpRelationLinkDataList.Sum(o => o.BaseShortQty);
            // Without a positive total shortage there is nothing to move.
            if (dShortQtySum <= 0)
            {
                return false;
            }

            // 一柜子件都缺料需要替换
            var bDeal = false;

            // FixedPriority policy allows the transfer.
            if (mainItemBomEntryView.ReplacePolicy.Equals(((int)Enu_ReplaceStrategy.FixedPriority).ToString("D")))
            {
                bDeal = true;
            }

            // 过滤掉固定替代的子件及已经替代过来的数据行
            if (mainItemBomEntryView.ReplaceType.Equals(((int)Enu_ReplaceType.SubFixed).ToString("D")))
            {
                bDeal = true;
            }

            return bDeal;
        }

        /// <summary>
        /// True only for the ProportionSplit replace type. MainMtrlSubsDataInfo must not be null;
        /// TransferDemandToSubsMtrl checks this before calling.
        /// </summary>
        public bool IsNetDemandSubRateSplit(MrpDemandContext demandContextRow)
        {
            var bDeal = false;

            // 如果设置的是物料一柜子件都缺料时才替换，那么就需要拿取记录集的srcQty来判断
            var mainItemBomEntryView = (TreeEntity)demandContextRow.MainMtrlSubsDataInfo.BomEntryRow;

            _ = (DemandData)demandContextRow.DemandDataEntity;
            if (mainItemBomEntryView.ReplaceType.Equals(((int)Enu_ReplaceType.ProportionSplit).ToString("D")))
            {
                bDeal = true;
            }

            return bDeal;
        }

        /// <summary>
        /// 判断是否为固定替换或单一替换
        /// </summary>
        /// <param name="mainItemBomEntryView"></param>
        /// <returns></returns>
        private bool IsSingleOrSingleAndFixed(TreeEntity mainItemBomEntryView)
        {
            var bIsSingleOrSingleAndFixed = false;
            // FixedPriority and UnFixed are the two policies that restrict supplies to one plan
            // dimension.
            if (mainItemBomEntryView.ReplacePolicy.Equals(((int)Enu_ReplaceStrategy.FixedPriority).ToString("D")) ||
                mainItemBomEntryView.ReplacePolicy.Equals(((int)Enu_ReplaceStrategy.UnFixed).ToString("D")))
            {
                bIsSingleOrSingleAndFixed = true;
            }

            return bIsSingleOrSingleAndFixed;
        }
    }
}
