/*
 * Splits a demand row's base quantity across the parent supply rows it serves, builds parentless
 * reserve links, and gathers candidate reserve records from lookup dictionaries passed in an
 * OperateOption. It also copies demand, parent and organisation data onto a manual reserve link
 * and converts a parent quantity into the child quantity it needs. CalcDemandQtyByParentQty calls
 * GetParentExpandNeedQty once per parent row and uses the result as that row's share. The
 * MrpDemandContext is shared: NoParentDemand appends to its MrpRelationLinkDataList, and
 * CalcDemandQtyByParentQty reads that list's count to decide whether fixed scrap is still owed.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 新预留关系服务
    /// </summary>
    public partial class ReserveLinkService : IReserveLinkService, IReserveServiceInBusinessFlow
    {
        /// <summary>
        /// 计算需求单据对应需求数量分摊至上层需求数量(分摊比)
        /// </summary>
        private Dictionary<SupplyRowInfo, decimal> CalcDemandQtyByParentQty(MrpDemandContext mrpDemandContext, DemandData demandRowView, List<SupplyRowInfo> parentBillReserveInfo, decimal demandQty, IExtendServiceProvider serviceProvider)
        {
            // The result maps each parent row to the part of demandQty it takes; rows left with
            // zero or less are not added, so the map can hold fewer entries than there are
            // parents.
            Dictionary<SupplyRowInfo, decimal> result = new Dictionary<SupplyRowInfo, decimal>();
            if (ListUtils.IsEmpty(parentBillReserveInfo))
            {
                return result;
            }

            // Both services are read from the provider and passed to every GetParentExpandNeedQty
            // call below.
            MrpGlobalDataContext mrpGlobalCogaldeRoData = serviceProvider.GetService<MrpGlobalDataContext>();
            Context ctx = serviceProvider.GetService<Context>();
            bool isAssignQtyHasToParent = false;
            int parentBillCount = parentBillReserveInfo.Count;
            decimal stairParentQty = 0;
            // demandQtyTemp is the demand still unassigned. diffDemandQty is the excess of the
            // parents' expanded need over this demand, to be taken off the first parent shares.
            decimal demandQtyTemp = demandQty;
            decimal diffDemandQty = 0;

            // 采购、委外是面向物料进行计划，需求行没有父项BOM信息，无需检查
            if (demandRowView.RelationFormId_Id == "PRD_PPBOM" ||
               demandRowView.RelationFormId_Id == "SUB_PPBOM")
            {
                // 计算上级总的需求量
                decimal allParentQty = parentBillReserveInfo.Sum(p => p.BaseQty);
                // The first parent row's yield rate stands for all rows in this total calculation.
                decimal yieldRate = parentBillReserveInfo.First().YieldRate;
                decimal parentExpandQty = GetParentExpandNeedQty(ctx, mrpDemandContext, mrpGlobalCogaldeRoData, allParentQty, yieldRate);
                // Example: demandQty 10 and a total parent expansion of 12 give diffDemandQty 2.
                // If the expansion is 10 or less the difference stays 0.
                if (parentExpandQty > demandQtyTemp)
                {
                    diffDemandQty = parentExpandQty - demandQtyTemp;
                }
            }
            // With this attribute and more than one parent, the expanded total is kept so the last
            // parent gets the remainder, and rounding differences end on that row.
            if (MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView, Enums.PLN_MrpModel.Enu_MrpDemandExtendControl.AssignQtyHasToParent)
                && parentBillCount > 1)
            {
                isAssignQtyHasToParent = true;
                decimal allParentQty = parentBillReserveInfo.Sum(p => p.BaseQty);
                decimal yieldRate = parentBillReserveInfo.First().YieldRate;
                // When NotNeedSearchParentNeedQty is set, stairParentQty stays 0 and every per-row
                // share below also stays 0.
                if (!mrpDemandContext.NotNeedSearchParentNeedQty)
                {
                    stairParentQty = GetParentExpandNeedQty(ctx, mrpDemandContext, mrpGlobalCogaldeRoData, allParentQty, yieldRate);
                }
            }

            decimal baseFixScrapQty = demandRowView.BaseFixScrapQty;
            int fromParentSeq = 0;
            decimal expandedParentQty = 0;
            // The link count includes links already in the context and goes up for each share
            // assigned in this loop.
            int linkCount = mrpDemandContext.MrpRelationLinkDataList.Count;

            foreach (SupplyRowInfo parentRow in parentBillReserveInfo)
            {
                // The sequence is raised before the exhaustion check, so it always gives the
                // 1-based position of the current parent row.
                fromParentSeq++;

                if (demandQtyTemp <= 0) break;

                // 固定损耗只计入第一条预留关系
                if (linkCount > 0)
                {
                    // Any existing or already assigned link means fixed scrap was counted, so
                    // later rows expand with zero fixed scrap.
                    baseFixScrapQty = 0;
                }
                else
                {
                    baseFixScrapQty = demandRowView.BaseFixScrapQty;
                }

                decimal fromParentQty = 0;

                if (!mrpDemandContext.NotNeedSearchParentNeedQty)
                {
                    // Each parent row is expanded on its own through BOM ratio, yield, plan factor
                    // and scrap, and the result is that row's raw share.
                    fromParentQty = GetParentExpandNeedQty(ctx, mrpDemandContext, mrpGlobalCogaldeRoData, parentRow, baseFixScrapQty);
                }

                // The excess is taken off the raw shares in order. Example: excess 2 with raw
                // shares 5 and 7 gives 3 and 7, which sum to the demand of 10. A share smaller
                // than the excess goes to 0 and the rest of the excess carries forward.
                if (fromParentQty >= diffDemandQty)
                {
                    fromParentQty = fromParentQty - diffDemandQty;
                    diffDemandQty = 0;
                }
                else
                {
                    diffDemandQty = diffDemandQty - fromParentQty;
                    fromParentQty = 0;
                }

                if (isAssignQtyHasToParent)
                {
                    // On the last parent the share becomes the expanded total minus the shares
                    // before it, which replaces the row's own rounded value.
                    if (fromParentSeq == parentBillCount)
                    {
                        fromParentQty = stairParentQty - expandedParentQty;
                    }
                    else
                    {
                        // The running sum is taken after the excess is removed, so the last-row
                        // remainder uses the reduced shares.
                        expandedParentQty += fromParentQty;
                    }
                }
                

                // A share that equals the remaining demand within the base unit precision snaps to
                // it, so no small residue is left.
                if (MrpMathUtil.IsEqual(fromParentQty, demandQtyTemp, demandRowView.BaseUnitID.Precision))
                {
                    fromParentQty = demandQtyTemp;
                }

                if (fromParentQty > 0)
                {
                    // A share larger than the remaining demand is cut down to it, so the sum of
                    // the values never exceeds demandQty.
                    if (demandQtyTemp < fromParentQty)
                    {
                        fromParentQty = demandQtyTemp;
                    }
                    demandQtyTemp -= fromParentQty;
                    linkCount++;

                    result[parentRow] = fromParentQty;
                }
            }

            return result;
        }

        /// <summary>
        /// 构造需求与虚拟的预留关系
        /// </summary>
        /// <param name="mrpDemandContext"></param>
        /// <param name="demandRowView"></param>
        /// <param name="reserveLinkDataView"></param>
        /// <returns></returns>
        private MrpRelationLinkData NoParentDemand(
            MrpDemandContext mrpDemandContext,
            DemandData demandRowView,
            MrpReserveLinkView reserveLinkDataView)
        {
            // Requirement-order demands take their source bill identity onto the link from the
            // demand row. Other demand types keep whatever source fields the view already holds.
            if (demandRowView.RelationFormId_Id == "PLN_REQUIREMENTORDER")
            {
                reserveLinkDataView.SrcFormID_Id = demandRowView.SrcFormId_Id;
                reserveLinkDataView.SrcBillNo = demandRowView.SrcBillNo;
                reserveLinkDataView.SrcInterID = demandRowView.SrcInterId;
                reserveLinkDataView.SrcEntryID = demandRowView.SrcEntryId;
            }

            // The new link wraps the view's underlying DataEntity rather than the view object.
            var newReserveLinkData = new MrpRelationLinkData
            {
                ReserveLinkDataEntity = reserveLinkDataView.DataEntity
            };
            // Adding to the context list raises MrpRelationLinkDataList.Count, which makes later
            // CalcDemandQtyByParentQty calls on this context skip fixed scrap.
            mrpDemandContext.MrpRelationLinkDataList.Add(newReserveLinkData);
            return newReserveLinkData;
        }


        /// <summary>
        /// 获取要预留的可预留单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="demandRowView"></param>
        /// <param name="parentBillReserveInfo">父项单据的供应数据</param>
        /// <param name="reserveDicOption">这个字段不初始化 强制转换Dictiotnary类型为空会异常</param>
        /// <returns></returns>
        private List<MrpReserveLinkView> GetAccurateReserveData(Context ctx, DemandData demandRowView, List<SupplyRowInfo> parentBillReserveInfo, IExtendServiceProvider serviceProvider, OperateOption reserveDicOption)
        {

            MrpGlobalDataContext mrpGlobalCogaldeRoData = serviceProvider.GetService<MrpGlobalDataContext>();

            var filterReserveData = new List<DynamicObject>();
            var finalReserveData = new List<MrpReserveLinkView>();

            List<string> filterField = new List<string> { "PRD_PPBOM", "SUB_PPBOM" };
            bool isUseAllReserveLink = false;
            // The option must carry isUseAllReserveLink set to true. If it is missing or false the
            // method throws and looks up nothing.
            reserveDicOption.TryGetVariableValue("isUseAllReserveLink", out isUseAllReserveLink);
            if (!isUseAllReserveLink)
            {
                throw new Exception("GetAccurateReserveData's reserveDicOption Dictionary Is Need isUseAllReserveLink param! ");
            }
            Dictionary<string, List<DynamicObject>> dicDemand = new Dictionary<string, List<DynamicObject>>();
            Dictionary<string, List<DynamicObject>> dicSrcBEntryNoDataEntities = new Dictionary<string, List<DynamicObject>>();
            List<DynamicObject> queryedReserveData = new List<DynamicObject>();

            // The demand row's own bill key finds the reserves that belong directly to this demand
            // in the "demand" dictionary.
            string strWmsSrcBillPkEntryNo = MFGFormBusinessUtil.GetBillPkKey(demandRowView.RelationFormId_Id, demandRowView.RelationInterId, demandRowView.RelationEntryId);
            dicDemand = reserveDicOption.GetVariableValue<Dictionary<string, List<DynamicObject>>>("demand");
            dicSrcBEntryNoDataEntities = reserveDicOption.GetVariableValue<Dictionary<string, List<DynamicObject>>>("dicSrcBEntryNoDForm");
            Dictionary<string, List<DynamicObject>> dicSrcMMIdDataEntities = new Dictionary<string, List<DynamicObject>>();
            // The material-keyed dictionary is optional, unlike "demand" and
            // "dicSrcBEntryNoDForm", which are read without a fallback.
            reserveDicOption.TryGetVariableValue("dicSrcMMIdNoDForm", out dicSrcMMIdDataEntities);
            if (dicSrcMMIdDataEntities.IsEmpty())
            {
                dicSrcMMIdDataEntities = new Dictionary<string, List<DynamicObject>>(); //防止之前没传该参数
            }

            List<DynamicObject> tempDemand = new List<DynamicObject>();
            List<DynamicObject> tempSrcBEntryNo = new List<DynamicObject>();
            // 1、获取需求上的预留 需求行按ID查询


            if (dicDemand.TryGetValue(strWmsSrcBillPkEntryNo, out tempDemand))
            {
                queryedReserveData.AddRange(tempDemand);
            }
            tempDemand = new List<DynamicObject>();
            // Production and subcontract pick-list demands use only their own reserves. Every
            // other type also searches reserves held on its source bill.
            if (!filterField.Contains(demandRowView.RelationFormId_Id))
            {
                // 2、获取对应的上游虚拟单据上的预留
                // 预留表应直接从源头查找预留
                string strSrcBillPkKeyBEntryNO = MFGFormBusinessUtil.GetBillPkKey(demandRowView.SrcFormId_Id, demandRowView.SrcInterId, demandRowView.SrcEntryId) + "#" + demandRowView.BomEntryId;
                // Two keys are built from the source bill key: one with the BOM entry id after
                // "#", and one with the material master id, which is empty when the demand has no
                // material.
                string strSrcBillPkKeyMMatId = demandRowView.MaterialId.IsNullOrEmpty() ? string.Empty : MFGFormBusinessUtil.GetBillPkKey(demandRowView.SrcFormId_Id, demandRowView.SrcInterId, demandRowView.SrcEntryId) + "#" + demandRowView.MaterialId.MsterID;
                if (dicSrcBEntryNoDataEntities.TryGetValue(strSrcBillPkKeyBEntryNO, out tempSrcBEntryNo))
                {
                    // A hit on the BOM-entry key wins. Its material-keyed twin is removed as well,
                    // so the same source reserves cannot be added a second time by material.
                    queryedReserveData.AddRange(tempSrcBEntryNo);
                    dicSrcBEntryNoDataEntities.Remove(strSrcBillPkKeyBEntryNO); //只需要一层
                    if (dicSrcMMIdDataEntities.Keys.Contains(strSrcBillPkKeyMMatId))
                    {
                        dicSrcMMIdDataEntities.Remove(strSrcBillPkKeyMMatId);
                    }
                }
                else if (!demandRowView.SrcFormId_Id.IsNullOrEmptyOrWhiteSpace() &&
               !demandRowView.MaterialId.IsNullOrEmpty() &&
                dicSrcMMIdDataEntities.TryGetValue(strSrcBillPkKeyMMatId, out tempSrcBEntryNo))
                {
                    queryedReserveData.AddRange(tempSrcBEntryNo);
                    dicSrcMMIdDataEntities.Remove(strSrcBillPkKeyMMatId);
                }
                // 3、还不为空 继续往上游查询单据ID
                if (!parentBillReserveInfo.IsEmpty() && demandRowView.SrcFormId_Id.IsNullOrEmptyOrWhiteSpace())
                {
                    // Each parent row is cast to DemandRowInfo, so a parent list holding any other
                    // SupplyRowInfo type would throw here.
                    var ids = parentBillReserveInfo.Where(d => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(((DemandRowInfo)d).SrcDemandInfo.FormID) && d.BaseQty > 0).Select(p => ((DemandRowInfo)p).SrcDemandInfo).Distinct(new ReserveOriBillCompare()).ToList();
                    foreach (var item in ids)
                    {
                        strSrcBillPkKeyBEntryNO = string.Empty;
                        strSrcBillPkKeyBEntryNO = MFGFormBusinessUtil.GetBillPkKey(item.FormID, item.InterID, item.EntryID) + "#" + demandRowView.BomEntryId;
                        strSrcBillPkKeyMMatId = demandRowView.MaterialId.IsNullOrEmpty() ? string.Empty : MFGFormBusinessUtil.GetBillPkKey(item.FormID, item.InterID, item.EntryID) + "#" + demandRowView.MaterialId.MsterID;

                        // Each inherited source bill goes through the same BOM-entry-first, then
                        // material lookup and removal as the demand's own source.
                        if (dicSrcBEntryNoDataEntities.TryGetValue(strSrcBillPkKeyBEntryNO, out tempSrcBEntryNo))
                        {
                            queryedReserveData.AddRange(tempSrcBEntryNo);
                            dicSrcBEntryNoDataEntities.Remove(strSrcBillPkKeyBEntryNO); //只需要一层
                            if (dicSrcMMIdDataEntities.Keys.Contains(strSrcBillPkKeyMMatId))
                            {
                                dicSrcMMIdDataEntities.Remove(strSrcBillPkKeyMMatId);
                            }
                        }
                        else if (!item.FormID.IsNullOrEmptyOrWhiteSpace() &&
                      !demandRowView.MaterialId.IsNullOrEmpty() &&
                      dicSrcMMIdDataEntities.TryGetValue(strSrcBillPkKeyMMatId, out tempSrcBEntryNo))
                        {
                            queryedReserveData.AddRange(tempSrcBEntryNo);
                            dicSrcMMIdDataEntities.Remove(strSrcBillPkKeyMMatId);
                        }
                    }
                }
            }

            if (!queryedReserveData.IsEmpty())
            {
                // Distinct drops repeats, such as the same record reached from the demand and from
                // a source bill, using the default equality of DynamicObject.
                filterReserveData = queryedReserveData.Distinct().ToList();
            }

            // 6、整理成计算总装的需求，其对应的可用上层的需求，其预留情况
            foreach (var reserve in filterReserveData)
            {
                var reserveRowView = new MrpReserveLinkView(reserve);
                // A reserve is kept when either side has no material or both share a material
                // master id. A differing material drops the record.
                if (demandRowView.MaterialId.IsNullOrEmpty() || reserveRowView.Material.IsNullOrEmpty() || demandRowView.MaterialId.MsterID == reserveRowView.Material.MsterID)
                {
                    finalReserveData.Add(reserveRowView);
                }
            }
            return finalReserveData;
        }

        /// <summary>
        /// 回写人工预留关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpDemandContext"></param>
        /// <param name="mrpReserveLinkData"></param>
        private void WritebackManualReserveLinkData(Context ctx, MrpDemandContext mrpDemandContext, MrpRelationLinkData mrpReserveLinkData)
        {
            // The demand comes from the context, not a parameter, so it must be the demand that
            // the link belongs to.
            var demandRowView = (DemandData)mrpDemandContext.DemandDataEntity;
            var reserveLinkDataView = (MrpReserveLinkView)mrpReserveLinkData.ReserveLinkDataEntity;

            #region 回写预留关系表需求单据等基础信息

            // The link is stamped with the demand bill's form, header id, entry id and bill
            // number.
            reserveLinkDataView.DemandFormID_Id = demandRowView.RelationFormId_Id;
            reserveLinkDataView.DemandInterID = demandRowView.RelationInterId;
            reserveLinkDataView.DemandEntryID = demandRowView.RelationEntryId;
            reserveLinkDataView.DemandBillNO = demandRowView.RelationBillNo;

            #endregion

            #region 回写上层需求单据标识

            // The parent identity comes from the demand row's parent fields and overwrites any
            // parent already on the link.
            reserveLinkDataView.ParentFormID_Id = demandRowView.ParentFormId_Id;
            reserveLinkDataView.ParentInterID = demandRowView.ParentInterId;
            reserveLinkDataView.ParentEntryID = demandRowView.ParentEntryId;
            reserveLinkDataView.ParentBillNO = demandRowView.ParentBillNo;

            #endregion

            #region 回写预留关系表的通用字段：需求组织、基本换算分子分母、预留类型等关注字段

            reserveLinkDataView.DemandOrgID_Id = demandRowView.DemandOrgId_Id;
            reserveLinkDataView.BaseNumerator = demandRowView.BaseNumerator;
            reserveLinkDataView.BaseDenominator = demandRowView.BaseDenominator;
            reserveLinkDataView.BomEntryId = demandRowView.BomEntryId;
            // Type and priority are set after the common fields, and only when the link has no
            // manual or tracking entries to keep.
            SetReserveTypeAndPriority(reserveLinkDataView, demandRowView);
            #endregion

            #region 预留关系表层级预留入库库量

            // Open stock is the sum of the context's inventory supply rows plus the inventory
            // entries already on this link.
            reserveLinkDataView.BaseOpenStockQty = mrpDemandContext.SupplyDataEntities.Where(o => ((SupplyData)o).RelationFormId_Id == "STK_Inventory").Sum(o => ((SupplyData)o).BaseSupplyQty)
                + reserveLinkDataView.EntityList.Where(o => o.SupplyFormID_Id == "STK_Inventory").Sum(o => o.BaseSupplyQty);

            #endregion
        }

        /// <summary>
        /// 设置预留关系上的预留类型、预留优先级（特殊原因：BOM预留关系和计划跟踪单关系不能直接取需求上的）
        /// </summary>
        /// <param name="reserveLinkView"></param>
        /// <param name="demandRowView"></param>
        private void SetReserveTypeAndPriority(MrpReserveLinkView reserveLinkView, DemandData demandRowView)
        {
            bool isContineBuild = false;

            // A link holding any manual reserve or manual BOM entry keeps its own type and
            // priority.
            if (reserveLinkView.EntityList.Any(o => o.LinkType == ((int)Enums.PLN_ReserveModel.Enu_ReserveBuildType.isManualReserve).ToString("D") || o.LinkType == ((int)Enums.PLN_ReserveModel.Enu_ReserveBuildType.isManualBom).ToString("D")))
            {
                isContineBuild = true;
            }

            // A link of reserve type "3" that holds a tracking-link entry also keeps its own
            // values.
            if ("3".Equals(reserveLinkView.ReserveType) && reserveLinkView.EntityList.Any(o => o.LinkType == ((int)Enums.PLN_ReserveModel.Enu_ReserveBuildType.TrackingLink).ToString("D")))
            {
                isContineBuild = true;
            }

            if (!isContineBuild)
            {
                // Only in the remaining cases are type and priority copied from the demand row.
                reserveLinkView.ReserveType = demandRowView.ReserveType;
                reserveLinkView.Priority = demandRowView.Priority;
            }
        }

        /// <summary>
        /// 获取按父项数量展开的需求数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="demandLinkData">需求预留关系</param>
        /// <param name="dFixScrapQty">固定损耗</param>
        /// <returns></returns>
        private decimal GetParentExpandNeedQty(Context ctx, MrpDemandContext mrpDemandContext, MrpGlobalDataContext mrpGlobalDataContext, SupplyRowInfo demandLinkData, decimal dFixScrapQty)
        {
            // The BOM ratio, scrap and plan-factor data come from the context's demand row, while
            // the quantity and yield come from the given parent row.
            var demandRowView = (DemandData)mrpDemandContext.DemandDataEntity;

            // 展开的需求数量 是当前需求数量根据父项比例还原出来的上级应需数量
            decimal demandExpandQty = demandLinkData.BaseQty;
            // 单耗换算基准
            decimal supplyConversionQty = demandLinkData.YieldRate;
            // A yield rate of 0 is treated as 100, so it never makes the divisor zero.
            supplyConversionQty = supplyConversionQty == 0 ? 100 : supplyConversionQty;
            // && binds tighter than ||, so PLN_REQUIREMENTORDER always gets SupRate 100, while
            // MRP_REQUIREMENTORDER gets it only when its SupRate is 0. The value is written onto
            // the shared demand row.
            if (demandRowView.RelationFormId_Id == "PLN_REQUIREMENTORDER" ||
                demandRowView.RelationFormId_Id == "MRP_REQUIREMENTORDER" && demandRowView.SupRate == 0)
            {
                demandRowView.SupRate = 100;
            }
            // 替代料折算
            if (demandRowView.DosageType == ((int)Enums.Enu_BOMDosageType.SUBSTITUTE).ToString("D"))
            {
                // For substitute dosage the parent quantity is replaced by 1 at a conversion of
                // 100, so the result no longer scales with the parent quantity.
                demandExpandQty = 1;
                supplyConversionQty = 100;
            }
            // 计划因子（供应比取值）
            decimal supplerRate = 100;

            // The denominator is checked before it is used as a divisor, and a zero value raises a
            // business exception that names the bill and row.
            if (demandRowView.BaseDenominator == 0)
            {
                string message = string.Format(ResManager.LoadKDString("标识为{0}的单据【{1}】第{2}行分录基本单位分母为0，请检查！", "0151515153522000029388", SubSystemType.MFG), demandRowView.RelationFormId_Id, demandRowView.RelationBillNo, demandRowView.RelationEntrySeq);
                throw new KDBusinessException("GetParentExpandNeedQty", message);
            }
            //如果需求是计划单，计划因子可以=0，计算需求的时候不应该除以0，而需要按100%来
            if (demandRowView.RelationFormId_Id == "PLN_PLANORDER" ||
                demandRowView.RelationFormId_Id == "MRP_PLANORDER")
            {
                // Plan orders always use a factor of 100 and ignore their SupRate.
                supplerRate = 100;
            }
            else
            {
                //如果需求是要求量，计划因子可以=0，计算需求的时候不应该除以0，而需要按100%来
                if (demandRowView.RelationFormId_Id == "PLN_REQUIREMENTORDER" ||
                    demandRowView.RelationFormId_Id == "MRP_REQUIREMENTORDER" && demandRowView.SupRate == 0)
                    demandRowView.SupRate = 100;
                // Any other demand uses its SupRate, and a SupRate of 0 here makes the expanded
                // quantity zero before fixed scrap.
                supplerRate = demandRowView.SupRate;
            }
            //损耗处理
            if (mrpDemandContext.ScrapRateType == Enums.Enu_ScrapRateType.BothSide)
            {
                // 需求数量/(1-损耗率)+固定损耗
                demandExpandQty = demandExpandQty * demandRowView.BaseNumerator * supplerRate / (demandRowView.BaseDenominator * supplyConversionQty * (1 - demandRowView.ScrapRate / 100)) + dFixScrapQty;
            }
            else
            {
                // 需求数量*(1+损耗率)+固定损耗
                demandExpandQty = demandExpandQty * demandRowView.BaseNumerator * supplerRate / (demandRowView.BaseDenominator * supplyConversionQty) * (1 + demandRowView.ScrapRate / 100) + dFixScrapQty;
            }
            // The base unit is checked only after the formula because only the rounding below
            // needs its precision.
            if (ObjectUtils.IsNullOrEmpty(demandRowView.BaseUnitID))
            {
                string message = string.Format(ResManager.LoadKDString("标识为{0}的单据【{1}】第{2}行分录基本单位为空，请检查！", "0151515153522000029387", SubSystemType.MFG), demandRowView.RelationFormId_Id, demandRowView.RelationBillNo, demandRowView.RelationEntrySeq);
                throw new KDBusinessException("GetParentExpandNeedQty", message);
            }
            // 按基本单位精度舍入
            demandExpandQty = MathUtil.Round(demandExpandQty, (int)demandRowView.BaseUnitID.Precision, RoundMode.AwayFromZero);
            return demandExpandQty;
        }

    }
}
