/*
 * Static helpers for the MRP net calculation. Small extensions read identity fields from reserve
 * links, decide whether fixed scrap should be written off, round quantities, and set, clear or
 * test bit flags in the ExtendControl value of material, demand and supply rows. Loader methods
 * gather data for a run: BOM substitution groups, safe-stock reorder rows by plan dimension,
 * subcontract-to-purchase links and parent dates of component rows. The last region builds child
 * supply and demand rows from BOM-expansion results or plan-order component entries. Both demand
 * builders finish in InnerSetDemandSysFieldValue, which stamps the shared fields and then runs the
 * caller's action last. Many helpers pull MrpGlobalDataContext and MrpMetadataContext from the
 * IExtendServiceProvider, so these must be registered before the calls.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using PLBomEntityDF = IxbeNo.MFG.Common.BusinessEntity.PLN.PlanOrderBillView.PLBOMENTRY;
using BomExpandResult = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BomExpandResult;
using MrpMaterialExtendControl = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpMaterialExtendControl;
using MrpDemandExtendControl = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpDemandExtendControl;
using MrpSupplyExtendControl = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpSupplyExtendControl;
using Enu_PlanModel = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_PlanModel;
using Enu_MrpLogClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogClass;
using Enu_MrpLogDetailClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass;
using Enu_BomExpandRowControl = IxbeNo.Core.MFG.EnumConst.Enums.BomExpand.Enu_BomExpandRowControl;
using Enu_MtrlInvpty = IxbeNo.Core.BD.Enums.Enu_MtrlInvpty;
using Enu_MtrlInvptyEnableType = IxbeNo.Core.BD.Enums.Enu_MtrlInvptyEnableType;
using Enu_MaterialType = Kingdee.BOS.Core.Enums.BOSEnums.Enu_MaterialType;

namespace IxbeNo.MFG.PLN.App.MrpModel.Util
{
    /// <summary>
    /// 工具静态类
    /// </summary>
    public static class MrpNetCalcUtil
    {

        /// <summary>
        /// 合并相同的来源单据
        /// </summary>
        /// <param name="mrpRelationLinkData"></param>
        /// <returns></returns>
        public static OriBillInfo ToSrcOriBillInfo(this MrpRelationLinkData mrpRelationLinkData)
        {
            // Reads the link row through the MrpReserveLinkView wrapper and copies its four Src*
            // fields into a new OriBillInfo. Links raised from the same source bill row therefore
            // give objects with identical FormID, InterID, EntryID and BillNo that callers can
            // merge on.
            var reserveLinkDataEntity = (MrpReserveLinkView)mrpRelationLinkData.ReserveLinkDataEntity;
            return new OriBillInfo()
            {
                FormID = reserveLinkDataEntity.SrcFormID_Id,
                InterID = reserveLinkDataEntity.SrcInterID,
                EntryID = reserveLinkDataEntity.SrcEntryID,
                BillNo = reserveLinkDataEntity.SrcBillNo
            };
        }

        /// <summary>
        /// 合并相同的需求单据
        /// </summary>
        /// <param name="mrpRelationLinkData"></param>
        /// <returns></returns>
        public static OriBillInfo ToDemandOriBillInfo(this MrpRelationLinkData mrpRelationLinkData)
        {
            // Same shape as the source variant, but it takes the Demand* fields, so the result
            // names the demand bill row the reserve link serves rather than the bill it came from.
            var reserveLinkDataEntity = (MrpReserveLinkView)mrpRelationLinkData.ReserveLinkDataEntity;
            return new OriBillInfo()
            {
                FormID = reserveLinkDataEntity.DemandFormID_Id,
                InterID = reserveLinkDataEntity.DemandInterID,
                EntryID = reserveLinkDataEntity.DemandEntryID,
                BillNo = reserveLinkDataEntity.DemandBillNO
            };
        }

        /// <summary>
        /// 合并相同的父单据
        /// </summary>
        /// <param name="mrpRelationLinkData"></param>
        /// <returns></returns>
        public static OriBillInfo ToParentOriBillInfo(this MrpRelationLinkData mrpRelationLinkData)
        {
            // Takes the Parent* fields, naming the parent bill row of the link's demand. A fresh
            // object is built on every call; nothing is cached on the link.
            var reserveLinkDataEntity = (MrpReserveLinkView)mrpRelationLinkData.ReserveLinkDataEntity;
            return new OriBillInfo()
            {
                FormID = reserveLinkDataEntity.ParentFormID_Id,
                InterID = reserveLinkDataEntity.ParentInterID,
                EntryID = reserveLinkDataEntity.ParentEntryID,
                BillNo = reserveLinkDataEntity.ParentBillNO
            };
        }

        /// <summary>
        /// 判断是否是要写入的损耗数据，防止重复写入。
        /// </summary>
        /// <param name="mrpRelationLinkData"></param>
        /// <returns></returns>
        public static bool IsWriteOffFixScrapQty(this MrpRelationLinkData mrpRelationLinkData)
        {
            // A null relation link counts as having nothing to write, so callers may pass an
            // unresolved lookup straight in.
            if (mrpRelationLinkData == null)
            {
                return false;
            }
            // True when there is a positive fixed scrap quantity, or when the link's own
            // EntityList plus the EntityLists of all its substitution links hold at least one
            // entry. Example: BaseFixScrapQty 0, own list empty, and two substitutes with 1 and 0
            // entries give 0 + 1 + 0 = 1, so the result is true. With every list empty and scrap 0
            // the result is false.
            var result = mrpRelationLinkData.BaseFixScrapQty > 0 || ((MrpReserveLinkView)mrpRelationLinkData.ReserveLinkDataEntity).EntityList.Count +
                mrpRelationLinkData.MrpSubstitutionDataList.SelectMany(o => ((MrpReserveLinkView)o.ReserveLinkDataEntity).EntityList).Count() > 0;
            return result;
        }

        /// <summary>
        /// 替代物料替代单元包含有损耗，该物料上是否带出损耗
        /// </summary>
        /// <param name="mrpSubstitutionData"></param>
        /// <returns></returns>
        public static bool IsWriteOffFixScrapQty(this MrpSubstitutionData mrpSubstitutionData)
        {
            // A null substitution unit returns false. Otherwise the unit's own link entries are
            // checked first, and the wider scan below runs only when that list is empty.
            bool result = false;
            if (mrpSubstitutionData == null)
            {
                return result;
            }
            // A non-empty EntityList on the unit's own link counts as already written for this
            // substitute material.
            result = ((MrpReserveLinkView)mrpSubstitutionData.ReserveLinkDataEntity).EntityList.Count > 0;
            //如果数量大于零，表示已经写过，则不再带出
            if (!result)
            {
                // Walks every relation link of the grand-owner context (OwnerContext taken twice)
                // and each link's substitution units. It looks for another unit of the same
                // substitute material whose link already holds entries; the first hit breaks out
                // of both loops.
                foreach (var relationData in mrpSubstitutionData.OwnerContext.OwnerContext.MrpRelationLinkDataList)
                {
                    foreach (var subsData in relationData.MrpSubstitutionDataList)
                    {
                        // Equals leaves out the unit itself. Equality of SubsMtrlDataInfo is what
                        // ties two units on different relation links to the same substitute
                        // material.
                        if (!subsData.Equals(mrpSubstitutionData) && subsData.SubsMtrlDataInfo.Equals(mrpSubstitutionData.SubsMtrlDataInfo))
                        {
                            result = ((MrpReserveLinkView)subsData.ReserveLinkDataEntity).EntityList.Count > 0;
                            if (result)
                            {
                                break;
                            }
                        }
                    }
                    if (result)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 替代物料替代单元包含有损耗，该物料上是否带出损耗
        /// </summary>
        /// <param name="mrpSubstitutionData"></param>
        /// <returns></returns>
        public static bool IsWriteOffFixScrapQtyByOtherDemand(this MrpSubstitutionData mrpSubstitutionData)
        {
            // Unlike the overload above, the unit's own EntityList is not consulted. The result is
            // true only if some other unit under the same grand-owner context, for the same
            // substitute material, already has link entries.
            bool result = false;
            if (mrpSubstitutionData == null)
            {
                return result;
            }
            // Same double walk as the overload above: the outer loop covers relation links, the
            // inner loop their substitution units, and both stop on the first match.
            foreach (var relationData in mrpSubstitutionData.OwnerContext.OwnerContext.MrpRelationLinkDataList)
            {
                foreach (var subsData in relationData.MrpSubstitutionDataList)
                {
                    if (!subsData.Equals(mrpSubstitutionData) && subsData.SubsMtrlDataInfo.Equals(mrpSubstitutionData.SubsMtrlDataInfo))
                    {
                        if (((MrpReserveLinkView)subsData.ReserveLinkDataEntity).EntityList.Count > 0)
                        {
                            result = true;
                        }
                        if (result)
                        {
                            break;
                        }
                    }
                }
                if (result)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 在保留的计划范围内，数量中心点舍入
        /// </summary>
        /// <param name="sourceQty"></param>
        /// <param name="precision"></param>
        /// <param name="roundType">传入的为2611接口返回的 RoundType</param>
        /// <returns></returns>
        public static decimal RoundQty(decimal sourceQty, long precision, string roundType = "")
        {
            // Half-up is the fallback for a blank roundType, a string that is not an integer, or
            // any integer other than the two codes matched below. Example with precision 2: 1.2301
            // becomes 1.23 when discarding, 1.24 when rounding up and 1.23 half-up. 1.235 half-up
            // becomes 1.24.
            RoundMode roundMode = RoundMode.PINTAI_HALF_UP;
            if (!string.IsNullOrWhiteSpace(roundType))
            {
                int iType = 0;
                if (int.TryParse(roundType, out iType))
                {
                    switch (iType)
                    {
                        case ((int)Kingdee.BOS.Core.Enums.BOSEnums.Enu_RoundType.Discard): //舍去
                            roundMode = RoundMode.PINTAI_DOWN;
                            break;
                        case ((int)Kingdee.BOS.Core.Enums.BOSEnums.Enu_RoundType.RoundUp): //进入
                            roundMode = RoundMode.PINTAI_UP;
                            break;
                        default://BSRV.ServiceConst.RoundType.CenterPoint   四舍五入
                            roundMode = RoundMode.PINTAI_HALF_UP;
                            break;
                    }
                }
            }
            // Precision is narrowed from long to int, the number of decimal places kept. The
            // chosen mode is passed straight through to MathUtil.Round.
            return MathUtil.Round(sourceQty, (int)precision, roundMode);
        }

        /// <summary>
        /// 确定是否订购批量调整投料单
        /// </summary>
        /// <param name="planSchemeView"></param>
        /// <param name="materialDataRowView"></param>
        /// <returns></returns>
        public static bool IsPOQMeger(PlanSchemaDataView planSchemeView, MrpCalcBillView.MaterialData materialDataRowView)
        {
            var result = false;
            // Only materials whose order policy is POQMerge qualify; the policy is compared as the
            // enum's numeric string. Every other policy returns false without reading the plan
            // scheme.
            if (materialDataRowView.OrderPolicy != Enu_OrderStrategy.POQMerge.ToString("D"))
            {
                return result;
            }
            // First() needs the plan scheme to carry at least one other-option row and one
            // calc-option row. An empty list throws InvalidOperationException here.
            var otherOption = planSchemeView.OtherOptionList.First();
            var calcOption = planSchemeView.CalcOptionList.First();
            // When the scheme forces its settings over the material's, the scheme-level
            // CsdOrderStrategy decides. Otherwise the material's own CsdOrderStrategy flag
            // decides.
            if (otherOption.ForceOverlay)
            {
                result = calcOption.CsdOrderStrategy;
            }
            else
            {
                result = materialDataRowView.CsdOrderStrategy;
            }
            return result;
        }

        /// <summary>
        /// 计算生成投料信息
        /// </summary>
        /// <param name="mrpGlobalDataContext"></param>
        /// <param name="demandRowView"></param>
        /// <returns></returns>
        public static MrpCalcBillView.SUPPLYMANAGEENTRY CreateSupplyManageEntry(MrpGlobalDataContext mrpGlobalDataContext, MrpCalcBillView.DemandData demandRowView)
        {
            // Builds a standalone supply-manager object of the type that the calc bill's
            // FSupplyManagerId field references, then adds one entry to it. Only that entry is
            // returned; the new header object is not attached to the demand or the global context.
            BaseDataField fldSupplyManager = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetField("FSupplyManagerId") as BaseDataField;
            MrpCalcBillView.SUPPLYMANAGE
                    mrpSmDataView = (MrpCalcBillView.SUPPLYMANAGE)new DynamicObject(fldSupplyManager.RefFormDynamicObjectType);
            var supplyManageEntry = mrpSmDataView.SUPPLYMANAGEENTRYList.AddNew();
            // The entry starts with a supply rate of 1, putting the whole quantity on the single
            // supply org chosen next.
            supplyManageEntry.DataEntity.SetDynamicObjectItemValue("FSUPRate", 1.0M);
            // Falls back to the demand org when the supply org is empty or 0. Example: SupplyOrgId
            // 0 and DemandOrgId 100 give 100; SupplyOrgId 200 gives 200.
            long lSupplyOrgId = (demandRowView.SupplyOrgId_Id.IsNullOrEmpty() || demandRowView.SupplyOrgId_Id == 0) ? demandRowView.DemandOrgId_Id : demandRowView.SupplyOrgId_Id;
            supplyManageEntry.DataEntity.SetDynamicObjectItemValue("SupplyOrgId_Id", lSupplyOrgId);
            Enu_ReleaseType relType = Enu_ReleaseType.NotSubOrderPo;
            // ReleaseType is stored on the demand as a string. The parsed value picks which of the
            // PRD, Pur or Sub rates is set to 1.
            Enum.TryParse(demandRowView.ReleaseType, out relType);
            // Release types outside the three cases leave all three rates unset on the entry.
            switch (relType)
            {
                case Enu_ReleaseType.NotSubOrderPo:
                    supplyManageEntry.DataEntity.SetDynamicObjectItemValue("PRDRate", 1.0M);
                    break;
                case Enu_ReleaseType.Purchase:
                    supplyManageEntry.DataEntity.SetDynamicObjectItemValue("PurRate", 1.0M);
                    break;
                case Enu_ReleaseType.SubPurchase:
                    supplyManageEntry.DataEntity.SetDynamicObjectItemValue("SubRate", 1.0M);
                    break;
            }
            return supplyManageEntry;
        }

        /// <summary>
        /// 添加物料的需求主表的扩展属性控制字段
        /// </summary>
        /// <param name="materialRowView"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        public static long AddMtrlExtendAttribute(this MrpCalcBillView.MaterialData materialRowView, MrpMaterialExtendControl attr)
        {
            // ORs the flag in only if its full bit pattern is missing, keeping every other bit.
            // Example: ExtendControl 5 with flag 2 becomes 7; with flag 4 it stays 5.
            if (!materialRowView.HasMtrlExtendAttribute(attr))
            {
                materialRowView.ExtendControl |= (long)attr;
            }
            return materialRowView.ExtendControl;
        }

        /// <summary>
        /// 移除物料的需求主表的扩展属性控制字段
        /// </summary>
        /// <param name="materialRowView"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        public static long RemoveMtrlExtendAttribute(this MrpCalcBillView.MaterialData materialRowView, MrpMaterialExtendControl attr)
        {
            // Removal is skipped unless the whole flag is present. For a multi-bit flag that is
            // only partly set, the partial bits stay.
            if (materialRowView.HasMtrlExtendAttribute(attr))
            {
                // Subtracting the intersection clears exactly the flag bits that are set, the same
                // as ANDing with the complement, so the value cannot go below zero. Example: 7
                // with flag 4 becomes 3.
                materialRowView.ExtendControl -= (materialRowView.ExtendControl & (long)attr);
            }
            return materialRowView.ExtendControl;
        }

        /// <summary>
        /// 判断物料的需求主表是否支持扩展属性
        /// </summary>
        /// <param name="materialRowView"></param>
        /// <returns></returns>
        public static bool HasMtrlExtendAttribute(this MrpCalcBillView.MaterialData materialRowView, MrpMaterialExtendControl attr)
        {
            // Needs every bit of attr to be set. Example: ExtendControl 5 (binary 101) with attr 4
            // gives true. A two-bit attr of 6 gives false because 5 & 6 = 4.
            return (materialRowView.ExtendControl & (long)attr) == (long)attr;
        }

        /// <summary>
        /// 添加行的需求主表的扩展属性控制字段
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        public static long AddDemandExtendAttribute(this MrpCalcBillView.DemandData demandRowView, MrpDemandExtendControl attr)
        {
            // Same bit logic as the material flags, applied to the demand row's ExtendControl. The
            // demand builders below use it to add flags such as HasParentDemand, SupplyOrgIdNotEq
            // and AutoRule48.
            if (!demandRowView.HasDemandExtendAttribute(attr))
            {
                demandRowView.ExtendControl |= (long)attr;
            }
            return demandRowView.ExtendControl;
        }

        /// <summary>
        /// 移除物料的需求主表的扩展属性控制字段
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        public static long RemoveDemandExtendAttribute(this MrpCalcBillView.DemandData demandRowView, MrpDemandExtendControl attr)
        {
            // Skips removal unless all bits of the flag are present, matching the material
            // variant.
            if (demandRowView.HasDemandExtendAttribute(attr))
            {
                // Clears only the set bits of the flag. Example: 6 with flag 2 becomes 4.
                demandRowView.ExtendControl -= (demandRowView.ExtendControl & (long)attr);
            }
            return demandRowView.ExtendControl;
        }

        /// <summary>
        /// 判断物料的需求主表是否支持扩展属性
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <returns></returns>
        public static bool HasDemandExtendAttribute(this MrpCalcBillView.DemandData demandRowView, MrpDemandExtendControl attribute)
        {
            // True only when all bits of the flag are set. GetParentStartDate and
            // CreateDemandDataBySubsPLBomEntry branch on this test.
            return (demandRowView.ExtendControl & (long)attribute) == (long)attribute;
        }

        /// <summary>
        /// 添加生产接收主表的扩展属性控制字段
        /// </summary>
        /// <param name="supplyRowView"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        public static long AddSupplyExtendAttribute(this MrpCalcBillView.SupplyData supplyRowView, MrpSupplyExtendControl attr)
        {
            // Supply rows keep their own ExtendControl. A supply built by
            // CreateSupplyDataByBomExpandResult starts from 0, so its first Add sets only that
            // flag.
            if (!supplyRowView.HasSupplyExtendAttribute(attr))
            {
                supplyRowView.ExtendControl |= (long)attr;
            }
            return supplyRowView.ExtendControl;
        }

        /// <summary>
        /// 移除生产接收的需求主表的扩展属性控制字段
        /// </summary>
        /// <param name="supplyRowView"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        public static long RemoveSupplyExtendAttribute(this MrpCalcBillView.SupplyData supplyRowView, MrpSupplyExtendControl attr)
        {
            if (supplyRowView.HasSupplyExtendAttribute(attr))
            {
                // Same intersection subtraction as the material and demand variants.
                supplyRowView.ExtendControl -= (supplyRowView.ExtendControl & (long)attr);
            }
            return supplyRowView.ExtendControl;
        }

        /// <summary>
        /// 判断物料的需求主表是否支持扩展属性
        /// </summary>
        /// <param name="supplyRowView"></param>
        /// <returns></returns>
        public static bool HasSupplyExtendAttribute(this MrpCalcBillView.SupplyData supplyRowView, MrpSupplyExtendControl attribute)
        {
            // All-bits test, as for material and demand rows.
            return (supplyRowView.ExtendControl & (long)attribute) == (long)attribute;
        }

        /// <summary>
        /// 获取BOM中子件的替代BOM信息：{替代组,{替代关系行内码,{子项行内码，子项行数据}}}
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lBomId"></param>
        /// <param name="lBomEntryId"></param>
        /// <returns></returns>
        public static Dictionary<string/*替代组*/, Dictionary<string/*替代关系行内码*/, DynamicObject>>
            GetBomSubsEntryInfo(Context ctx, long lBomId, long lBomEntryId, IExtendServiceProvider serviceProvider)
        {
            // Loads every substitution group of the BOM, redirecting to another BOM when
            // lBomEntryId is not one of its rows. It then searches all groups for the tree row
            // whose Id equals lBomEntryId.
            Dictionary<long/*替代组中最小的行内码*/, Dictionary<string, Dictionary<string, DynamicObject>>> dicReplacementBomEntry =
                GetBomAllSubsEntryInfo(ctx, lBomId, lBomEntryId, serviceProvider);
            long firstRowInterId = 0;
            BomView.TreeEntity bomEntryRow = (BomView.TreeEntity)dicReplacementBomEntry.SelectMany(o => o.Value.Values)
                .SelectMany(k => k.Values)
                .FirstOrDefault(o => ((BomView.TreeEntity)o).Id == lBomEntryId);
            if (bomEntryRow != null)
            {
                // The row's ReplaceGroup is the outer key of the full map. If the entry belongs to
                // no multi-row group, firstRowInterId stays 0 and key 0 is looked up instead.
                firstRowInterId = bomEntryRow.ReplaceGroup;
            }
            Dictionary<string, Dictionary<string, DynamicObject>> dicrowResult = null;
            dicReplacementBomEntry.TryGetValue(firstRowInterId, out dicrowResult);
            // A missing group gives an empty dictionary, never null, so callers can enumerate the
            // result directly.
            if (dicrowResult == null)
            {
                dicrowResult = new Dictionary<string, Dictionary<string, DynamicObject>>();
            }
            return dicrowResult;
        }

        /// <summary>
        /// 获取BOM中子件的替代BOM信息：
        /// {替代组,{替代关系行内码,{物料内码、物料的替代类型、批号、序列号，子项行内码，子项行数据}}}
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lBomId"></param>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public static Dictionary<long/*替代组中最小的行内码*/, Dictionary<string/*替代关系行内码*/, Dictionary<string/*子项行内码*/, DynamicObject>>>
            GetBomAllSubsEntryInfo(Context ctx, long lBomId, IExtendServiceProvider serviceProvider)
        {
            // Passing 0 as the entry id skips the redirection and returns the groups of the whole
            // BOM.
            return GetBomAllSubsEntryInfo(ctx, lBomId, 0, serviceProvider);
        }

        /// <summary>
        /// 获取BOM中子件的替代BOM信息
        /// {替代组,{替代关系行内码,{物料内码、物料的替代类型、批号、序列号，子项行内码，子项行数据}}}
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lBomId">BOM内码</param>
        /// <param name="bomEntryId">顶层行，如果是全部，则传0，如果为子阶物料，则转换成顶阶</param>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public static Dictionary<long/*替代组中最小的行内码*/, Dictionary<string/*替代关系行内码*/, Dictionary<string/*子项行内码*/, DynamicObject>>>
            GetBomAllSubsEntryInfo(Context ctx, long lBomId, long bomEntryId, IExtendServiceProvider serviceProvider)
        {
            //替代组中最小的行内码，替代关系内码，替代关系行内码，子项行数据
            var mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            // Outer key is the ReplaceGroup value. The middle key is the material key built below.
            // The inner key is the BOM tree row Id as a string, mapped to that row's data object.
            Dictionary<long/*替代组中最小的行内码*/, Dictionary<string/*替代关系行内码*/,
            Dictionary<string/*物料内码、物料的替代类型、批号、序列号*/, DynamicObject/*子项行数据*/>>> dicReplacementBomEntry =
                new Dictionary<long, Dictionary<string, Dictionary<string, DynamicObject>>>();
            // Metadata is loaded up front because both load paths below need the BOM dynamic
            // object type.
            FormMetadata BOMFormMeta = AppServiceContext.MetadataService.Load(ctx, "ENG_BOM", true) as FormMetadata;
            BomView bomEditView = null;
            DynamicObject bomDyObj = null;
            // The run's BOM cache in the global context is tried first. Only on a miss is the BOM
            // loaded through LoadDataWithCache.
            if (mrpGlobalDataContext.BomBillDataViewCacheGroups != null && mrpGlobalDataContext.BomBillDataViewCacheGroups.TryGetValue(lBomId, out bomDyObj))
            {
                bomEditView = (BomView)bomDyObj;
            }
            else
            {
                bomEditView = (BomView)MFGDataManagerUtil.LoadDataWithCache(ctx,
                new object[] { lBomId }, BOMFormMeta.BusinessInfo.GetDynamicObjectType(), true).FirstOrDefault();
            }
            // An unknown BOM id gives an empty map rather than an error.
            if (bomEditView == null)
            {
                return dicReplacementBomEntry;
            }
            if (bomEntryId > 0)
            {
                // When the entry id is not a row of this BOM, the entry is looked up in
                // t_eng_bomchild. Its FID is then used as the BOM id to fetch, from the cache
                // first and the loader second.
                if (!bomEditView.TreeEntityList.Any(p => ((Kingdee.BOS.Core.Util.IdView)p).Id == bomEntryId))
                {
                    //替代物料，并转换成顶层ID
                   string sql = "select FID from t_eng_bomchild where fentryid=@FID";
                    List<SqlParam> paras = new List<SqlParam>();
                    paras.Add(new SqlParam("@FID", KDDbType.Int64, bomEntryId));
                    // ExecuteScalar gets 0 as its default. A missing row leaves topBomEntryId at
                    // 0, and the BOM loaded above is kept.
                    long topBomEntryId = AppServiceContext.DBService.ExecuteScalar<long>(ctx, sql, 0, paras.ToArray());
                    if (topBomEntryId > 0)
                    {
                        if (mrpGlobalDataContext.BomBillDataViewCacheGroups != null && mrpGlobalDataContext.BomBillDataViewCacheGroups.TryGetValue(topBomEntryId, out bomDyObj))
                        {
                            bomEditView = (BomView)bomDyObj;
                        }
                        else
                        {
                            bomEditView = (BomView)MFGDataManagerUtil.LoadDataWithCache(ctx,
                            new object[] { topBomEntryId }, BOMFormMeta.BusinessInfo.GetDynamicObjectType(), true).FirstOrDefault();
                        }
                    }
                }
            }
            if (bomEditView == null)
            {
                return dicReplacementBomEntry;
            }
            //替代组
            var lstGroup = bomEditView.TreeEntityList.GroupBy(o => o.ReplaceGroup, (v => v)).Where(g => g.IsCountGreaterThan(1)).ToList();
            foreach (var v in lstGroup)
            {
                //替代关系内码
                Dictionary<string/* 替代关系行内码 */, Dictionary<string/*物料内码、物料的替代类型、批号、序列号*/, DynamicObject/* 子项行数据 */>> dicTemp =
                    new Dictionary<string, Dictionary<string, DynamicObject>>();
                foreach (var k in v)
                {
                    Dictionary<string, DynamicObject> dicInfo = new Dictionary<string, DynamicObject>();
                    List<string> lstMaterialInfo = new List<string>();
                    List<string> lstLot = new List<string>();
                    String materialKey = String.Empty;
                    // The key starts as the child material's master id, so rows for the same
                    // material in different orgs share a key.
                    var msterID = k.MATERIALIDCHILD.MsterID;
                    materialKey = msterID.ToString();
                    // The row's own BOM master id joins the key only when BOMs affect planning for
                    // the child material. That comes from the run's material row when the material
                    // is in this calculation, otherwise from the material's WIP can-calc stock
                    // property.
                    if (k.BOMID != null)
                    {
                        MrpCalcBillView.MaterialData materialRowView = (MrpCalcBillView.MaterialData)mrpGlobalDataContext.MaterialDataObject(k.MATERIALIDCHILD_Id);
                        bool isContainMtrlInBomCanCalc = false;
                        if (materialRowView != null)
                        {
                            isContainMtrlInBomCanCalc = materialRowView.IsBomAffectPlan;
                        }
                        else
                        {
                            isContainMtrlInBomCanCalc = AppServiceContext.MaterialService.GetMtrlStockInvpty(ctx, k.MATERIALIDCHILD_Id,
                Enu_MtrlInvpty.WIP, Enu_MtrlInvptyEnableType.CanCalc);
                        }
                        if (isContainMtrlInBomCanCalc)
                        {
                            lstMaterialInfo.Add(Convert.ToString(k.BOMID.MsterID));
                        }

                    }
                    // Aux property keys join the key only when the row has an aux property and the
                    // run has cached plan aux items for this master material.
                    // GetAuxKeysByAuxPropId returns the keys for those items.
                    if (k.AuxPropId_Id != 0)
                    {
                        IEnumerable<long> lNumericItemIds = null;
                        if (mrpGlobalDataContext.MaterialPlanAuxIdCache.TryGetValue(k.MATERIALIDCHILD.MsterID, out lNumericItemIds)
                            && !ListUtils.IsEmpty(lNumericItemIds))
                        {
                            lstLot = AppServiceContext.AuxService.GetAuxKeysByAuxPropId(ctx, k.AuxPropId_Id, lNumericItemIds);
                        }
                    }
                    if (!ListUtils.IsEmpty(lstLot))
                    {
                        //批号
                        lstMaterialInfo.AddRange(lstLot);
                    }
                    // Extra parts are joined with "_" and hashed. Example: master id 1001 with BOM
                    // master id 2002 and aux keys A and B gives "1001_" plus the MD5 string of
                    // "2002_A_B". With no extra parts the key is just "1001".
                    if (!ListUtils.IsEmpty(lstMaterialInfo))
                    {
                        materialKey += "_" + string.Join("_", lstMaterialInfo).ToMD5String();
                    }
                    // Rows of one group with the same material key collect into one inner
                    // dictionary keyed by row Id. A repeated Id overwrites the earlier value.
                    if (dicTemp.TryGetValue(materialKey, out dicInfo))
                    {
                        dicInfo[k.Id.ToString()] = k.DataEntity;
                    }
                    else
                    {
                        dicInfo = new Dictionary<string, DynamicObject>();
                        dicInfo[k.Id.ToString()] = k.DataEntity;
                        dicTemp[materialKey] = dicInfo;
                    }
                }
                // Each multi-row group is stored under its ReplaceGroup value.
                dicReplacementBomEntry[v.Key] = dicTemp;
            }
            return dicReplacementBomEntry;
        }

        /// <summary>
        /// 批量获取需求单据-订单-关联的采购订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstDemandBill"></param>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public static Dictionary<long, OriBillInfo> GetSubOrderLinkPo(Context ctx, List<OriBillInfo> lstDemandBill, IExtendServiceProvider serviceProvider)
        {
            Dictionary<long, OriBillInfo> dicSubOrderLinkPo = new Dictionary<long, OriBillInfo>();
            // Only demands from SUB_SUBREQORDER are used, compared case-insensitively. Their
            // EntryID strings are converted to long, so a non-numeric EntryID throws
            // FormatException.
            var lstSubOrderEntryIds = lstDemandBill.Where(p => p.FormID.EqualsIgnoreCase("SUB_SUBREQORDER")).Select(d => Convert.ToInt64(d.EntryID)).ToList();
            // With no such entries the reserve-link service is not called and an empty dictionary
            // is returned.
            if (!ListUtils.IsEmpty(lstSubOrderEntryIds))
            {
                dicSubOrderLinkPo = serviceProvider.GetService<IReserveLinkService>().GetSubOrderAndPoLinkDic(ctx, lstSubOrderEntryIds);
            }
            return dicSubOrderLinkPo;
        }

        /// <summary>
        /// 按计划范围获取物料最小起订量，增加量
        /// </summary>
        /// <param name="materialRowView">物料单据体</param>
        /// <param name="demandContextRow">需求BOM</param>
        /// <param name="serviceProvider">服务上下文</param>
        /// <param name="minPoQty">最小起订量</param>
        /// <param name="increaseQty">增加量</param>
        public static void GetMinPoQtyByPlanDim(MrpCalcBillView.MaterialData materialRowView,
            MrpNetDemandContext demandContextRow,
            MrpDemandDimContext MrpDemandDimContext,
            IExtendServiceProvider serviceProvider, ref decimal minPoQty, ref decimal increaseQty)
        {
            // Resolves the demand row from the net demand's owner context and delegates to the
            // overload below with the same ref outputs.
            MrpCalcBillView.DemandData demandRowView = (MrpCalcBillView.DemandData)demandContextRow.OwnerDemandContext.DemandDataEntity;
            GetMinPoQtyByPlanDim(materialRowView, demandRowView, MrpDemandDimContext, serviceProvider, ref minPoQty, ref increaseQty);
        }

        /// <summary>
        /// 按计划范围获取物料最小起订量，增加量
        /// </summary>
        /// <param name="materialRowView">物料单据体</param>
        /// <param name="demandRowView">需求行</param>
        /// <param name="MrpDemandDimContext">计划范围</param>
        /// <param name="serviceProvider">服务上下文</param>
        /// <param name="minPoQty">最小起订量</param>
        /// <param name="increaseQty">增加量</param>
        public static void GetMinPoQtyByPlanDim(MrpCalcBillView.MaterialData materialRowView,
            MrpCalcBillView.DemandData demandRowView,
            MrpDemandDimContext MrpDemandDimContext,
            IExtendServiceProvider serviceProvider,
            ref decimal minPoQty,
            ref decimal increaseQty)
        {
            // The material's values are the defaults. They are replaced only when plan-dimension
            // minimum quantities are enabled and a reorder row exists for this demand's plan
            // dimension.
            minPoQty = materialRowView.MinPOQty;
            increaseQty = materialRowView.IncreaseQty;
            MrpGlobalDataContext mrpGlobalContext = serviceProvider.GetService<MrpGlobalDataContext>();
            MrpMetadataContext mrpMetaContext = serviceProvider.GetService<MrpMetadataContext>();
            //如果启用计划范围中安全库存单据，则从安全库存单据中获取最小订货量、增加量
            if (mrpMetaContext.IsEnablePlanDimMinPoQty)
            {
                // Key is the demand's plan-dimension key, "_", then the material's use org.
                // Example: DPlanDimKey "K" and UseOrgId 100 give "K_100", which is looked up in
                // DicRopReOrderInfo.
                var planDimKey = demandRowView.DPlanDimKey + "_" + materialRowView.UseOrgId_Id.ToString();
                DynamicObject dyInfo = null;
                if (MrpDemandDimContext.DicRopReOrderInfo.TryGetValue(planDimKey, out dyInfo))
                {
                    // When a row is found, a missing MinPOQty or IncreaseQty field reads as 0, and
                    // that 0 replaces the material value.
                    minPoQty = dyInfo.GetDynamicValue<decimal>("MinPOQty", 0m);
                    increaseQty = dyInfo.GetDynamicValue<decimal>("IncreaseQty", 0m);
                }
            }
        }

        /// <summary>
        /// 获取参与本次计算的所有物料的再订货信息（承包范围）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstDemandRowsByMtrlDim">物料维度的需求集合</param>
        /// <param name="serviceProvider">服务上下文</param>
        /// <returns>参与本次计算物料的安全库存信息集合</returns>
        /// <remarks>
        /// 按承包范围条件只取预订计划，同一物料的预订计划多个计划范围取最后一个物料计划范围符合的记录，
        /// 如果没有物料的预订计划再取私有的预订计划
        /// </remarks>
        public static Dictionary<string, DynamicObject> GetMaterialRopReOrderInfo(Context ctx,
            Queue<List<MrpDemandContext>> lstDemandRowsByMtrlDim,
            IExtendServiceProvider serviceProvider)
        {
            // Builds a map from plan-dimension key to safe stock entry row for the materials in
            // this run. It returns an empty map when no material id is found.
            Dictionary<string, DynamicObject> dicRopReOrder = new Dictionary<string, DynamicObject>();
            List<long> lstMaterialId = new List<long>();
            MrpGlobalDataContext mrpGlobalContext = serviceProvider.GetService<MrpGlobalDataContext>();
            MrpMetadataContext mrpMetaContext = serviceProvider.GetService<MrpMetadataContext>();
            //如果启用计划范围中安全库存单据，则从安全库存单据中获取最小订货量、增加量
            if (mrpMetaContext.IsEnablePlanDimMinPoQty)
            {
                // With plan-dimension quantities enabled, master ids are collected and expanded to
                // every org-specific material id known to the run, so reorder rows of all orgs are
                // loaded. Otherwise each demand's own MaterialId_Id is used.
                List<long> lstMasterId = new List<long>();
                foreach (var lstDemandRow in lstDemandRowsByMtrlDim)
                {
                    foreach (var demandRow in lstDemandRow)
                    {
                        var msterId = Convert.ToInt64(demandRow.MaterialDataEntity["MasterId"]);
                        // The Contains check keeps the master id list distinct, in first-seen
                        // order.
                        if (!lstMasterId.Contains(msterId))
                        {
                            lstMasterId.Add(msterId);
                        }
                    }
                }
                lstMaterialId = GetMaterialIdByMasterId(lstMasterId, mrpGlobalContext);
            }
            else
            {
                lstMaterialId = lstDemandRowsByMtrlDim.SelectMany(
                     lstDemandRow => lstDemandRow,
                     (lstDemandRow, demandRow) => demandRow.DemandDataEntity.GetDynamicValue<long>("MaterialId_Id", 0L))
                     .ToList();
            }
            if (ListUtils.IsEmpty(lstMaterialId))
            {
                return dicRopReOrder;
            }
            // Drops repeats. Example: demands for materials 5, 5 and 7 give [5, 7].
            lstMaterialId = lstMaterialId.Distinct().ToList();
            List<string> lstSelectFields = new List<string>();
            lstSelectFields.Add("FUseOrgId");
            lstSelectFields.Add("FMaterialIdKey");
            lstSelectFields.Add("FPlanMtoNo");
            lstSelectFields.Add("FPlanBomId");
            lstSelectFields.Add("FBaseMaxStock");
            lstSelectFields.Add("FBaseEconReOrderQty");
            lstSelectFields.Add("FBaseReOrderGood");
            lstSelectFields.Add("FPlanAuxPty");
            lstSelectFields.Add("FMinPOQty");
            lstSelectFields.Add("FIncreaseQty");
            FormMetadata safeStockbillMetaData = AppServiceContext.MetadataService.Load(ctx, "BD_SAFESTOCKBILL",
                true) as FormMetadata;
            // The sub business info restricts the loaded object type to the listed fields.
            BusinessInfo safeStockBillBo = safeStockbillMetaData.BusinessInfo.GetSubBusinessInfo(lstSelectFields);
            // The material ids are passed as the primary keys for the safe stock bill load.
            DynamicObject[] dyInfoList = AppServiceContext.ViewService.Load(ctx, lstMaterialId.Select(p => (object)p).ToArray(),
                safeStockBillBo.GetDynamicObjectType());
            foreach (DynamicObject dyInfo in dyInfoList)
            {
                DynamicObjectCollection safeStockEntry = dyInfo["SafeStockEntry"] as DynamicObjectCollection;
                foreach (DynamicObject safeStockBillData in safeStockEntry)
                {
                    // Keys come from MrpDSDataUtil.GetSafeStockRowPlanDim. A later entry with the
                    // same key overwrites an earlier one, so the last matching row wins.
                    var planDimKey = MrpDSDataUtil.GetSafeStockRowPlanDim(dyInfo, safeStockBillData, serviceProvider);
                    dicRopReOrder[planDimKey] = safeStockBillData;
                }
            }
            return dicRopReOrder;
        }

        /// <summary>
        /// 需求合并组如果使用计划日期最晚、最早的策略。
        /// 那么，需求的工作日历，这里按工厂单位进行一次计划日期转换。
        /// 这里的需求，统一为电子料单上的 损耗修正后的 供应组织需求数量
        /// 上级的组件的计划日期计算之后，可能会发生变化，需要重新保存到数据库,修改最新的需求计划日，才可以按最新的计划日进行独立需求循环
        /// 另外创建需求是独立在需求循环后的，在是内存中修改的。
        /// 存在日期逆转 但系统工作日期转换时，合并需求用到，所以调整一下计划订单、生产订单、子生产订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstDemandRowsByMtrlDim"></param>
        /// <param name="serviceProvider"></param>
        public static void SaveDemandDataByDemandDateChange(Context ctx, Queue<List<MrpDemandContext>> lstDemandRowsByMtrlDim,
            IExtendServiceProvider serviceProvider)
        {
            // Nothing is written when the queue is empty or when the run does not simulate
            // adjusted in-dates.
            if (ListUtils.IsEmpty(lstDemandRowsByMtrlDim))
            {
                return;
            }
            var mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            if (!mrpGlobalDataContext.IsSimulateAdjustWillInDate)
            {
                return;
            }
            // Parent key format is "form||inter||entry". A demand matches the exception set only
            // if it builds exactly the key stored in AllMoBillInfoInException;
            // GetPPBomAndParentDateInfo uses the same format.
            var demandRowKeyPare = "{0}||{1}||{2}";
            List<DynamicObject> demandBillRows = new List<DynamicObject>();
            List<string> relationFormList = new List<string>()
            {
                "PRD_PPBOM",
                "SUB_PPBOM",
                "PLN_PLANORDER"
            };
            foreach (var vDemandRowsByMrpDemand in lstDemandRowsByMtrlDim)
            {
                foreach (var demandRow in vDemandRowsByMrpDemand)
                {
                    var demandRelationFormId = demandRow.DemandDataEntity.GetDynamicValue<string>("RelationFormId_Id", null);
                    Func<string> funcParentEntryId = () =>
                   {
                       // A parent entry id of "0" is treated as empty. Example: form "F", inter
                       // "5001" and entry "0" give "F||5001||".
                       var parentEntrypId = demandRow.DemandDataEntity.GetDynamicValue<string>("ParentEntryId", null).StringNullTrim();
                       if (parentEntrypId.Equals("0"))
                       {
                           parentEntrypId = string.Empty;
                       }
                       return parentEntrypId;
                   };
                    var demandParentEntryId = funcParentEntryId();
                    var parentInterId = string.Format(demandRowKeyPare,
                                demandRow.DemandDataEntity.GetDynamicValue<string>("ParentFormId_Id", null),
                                demandRow.DemandDataEntity.GetDynamicValue<string>("ParentInterId", null),
                                demandParentEntryId);
                    // A row qualifies when its relation form is SUB_PPBOM or its parent bill is in
                    // the date-exception set. It is kept only if its relation form is one of the
                    // three listed forms.
                    if (demandRelationFormId.EqualsIgnoreCase("SUB_PPBOM") ||
                        mrpGlobalDataContext.AllMoBillInfoInException.Contains(parentInterId))
                    {
                        if (relationFormList.Contains(demandRelationFormId))
                        {
                            demandBillRows.Add(demandRow.DemandDataEntity);
                        }
                    }
                }
            }
            if (!ListUtils.IsEmpty(demandBillRows))
            {
                // All collected rows are saved in split batches using the first row's dynamic
                // type, so every row must share that type.
                MrpModelUtil.SplitSaveData(ctx, demandBillRows, demandBillRows.First().DynamicObjectType);
            }
        }

        /// <summary>
        /// Finds the component rows of the demands chosen by the same filter as
        /// SaveDemandDataByDemandDateChange. It returns them with their parent order's dates, org,
        /// material and quantity, keyed "form||FID||FENTRYID".
        /// </summary>
        public static Dictionary<string, DynamicObject> GetPPBomAndParentDateInfo(Context ctx,
            IEnumerable<DynamicObject> demandRows,
            IExtendServiceProvider serviceProvider)
        {
            // Same key format as SaveDemandDataByDemandDateChange, so parent keys match
            // AllMoBillInfoInException.
            var demandRowKeyPare = "{0}||{1}||{2}";
            Dictionary<string, DynamicObject> dicResult = new Dictionary<string, DynamicObject>();
            if (ListUtils.IsEmpty(demandRows))
            {
                return dicResult;
            }
            List<long> lstPpbomEntryId = new List<long>();
            List<long> lstSubBomEntryId = new List<long>();
            List<long> lstPlanOrderEntryId = new List<long>();
            var mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            foreach (var demandRow in demandRows)
            {
                // A parent entry id of "0" is treated as empty before the key is formatted, as in
                // SaveDemandDataByDemandDateChange.
                var parentEntrypId = demandRow.GetDynamicValue<string>("ParentEntryId", null).StringNullTrim();
                if (parentEntrypId.Equals("0"))
                {
                    parentEntrypId = string.Empty;
                }
                var parentInterId = string.Format(demandRowKeyPare,
                        demandRow.GetDynamicValue<string>("ParentFormId_Id", null),
                        demandRow.GetDynamicValue<string>("ParentInterId", null),
                        parentEntrypId);
                //去掉委外或存在日期异常
                var relationFormId = demandRow.GetDynamicValue<string>("RelationFormId_Id", null);

                // Each qualifying row's RelationEntryId goes to the list for its relation form,
                // compared case-insensitively. Rows of other forms are dropped.
                if (relationFormId.EqualsIgnoreCase("SUB_PPBOM") ||
                    mrpGlobalDataContext.AllMoBillInfoInException.Contains(parentInterId))
                {
                    //按需求关联单据分组
                    if (relationFormId.EqualsIgnoreCase("PLN_PLANORDER"))
                    {
                        lstPlanOrderEntryId.Add(demandRow.GetDynamicValue<long>("RelationEntryId", 0));
                    }
                    if (relationFormId.EqualsIgnoreCase("PRD_PPBOM"))
                    {
                        lstPpbomEntryId.Add(demandRow.GetDynamicValue<long>("RelationEntryId", 0));
                    }
                    if (relationFormId.EqualsIgnoreCase("SUB_PPBOM"))
                    {
                        lstSubBomEntryId.Add(demandRow.GetDynamicValue<long>("RelationEntryId", 0));
                    }
                }
            }
            // One builder is reused; each region clears it before composing its query.
            StringBuilder strSB = new StringBuilder();
            #region 查询生产订单BOM
            if (!ListUtils.IsEmpty(lstPpbomEntryId))
            {
                strSB.Clear();
                var ppbomEntryId = lstPpbomEntryId.Distinct().ToArray();
                // GetSqlWithCardinality produces a table expression over the @FID array parameter
                // that the query joins to. Any number of entry ids therefore go in one statement.
                var strInsert = StringUtils.GetSqlWithCardinality(ppbomEntryId.Length, "@FID", 1, true);
                // Columns are aliased to one shape shared by all three queries (FMOID, MOENTRYID,
                // FNEEDDATE, FPLANSTARTDATE, FWORKSHOPID, FDEMANDORGID, FMATERIALID,
                // FBASEDEMANDQTY). A consumer can read any row the same way whatever its form.
                strSB.AppendLine(" SELECT A.FID,A.FENTRYID,A.FMOID,A.FMOENTRYID AS MOENTRYID,A.FNEEDDATE,B.FPLANSTARTDATE ,B.FWORKSHOPID,C.FPRDORGID AS FDEMANDORGID,B.FMATERIALID,B.FBASEUNITQTY AS FBASEDEMANDQTY FROM T_PRD_PPBOMENTRY  A ");
                strSB.AppendLine(" INNER JOIN T_PRD_MOENTRY B ON A.FMOENTRYID=B.FENTRYID INNER JOIN T_PRD_MO C ON B.FID=C.FID ");
                strSB.AppendFormat(" INNER JOIN {0} D ON A.FENTRYID=D.FID  ", strInsert);
                List<SqlParam> listSqlParam = new List<SqlParam>()
                {
                    new SqlParam("@FID", KDDbType.Int64Array, ppbomEntryId)
                };
                var dyObservices = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSB.ToString(), listSqlParam.ToArray());
                foreach (var dyInfo in dyObservices)
                {
                    // Example key: FID 3001 and FENTRYID 4001 give "PRD_PPBOM||3001||4001". The
                    // form part is the constant, not read from the row.
                    var demandRowKey =string.Format(demandRowKeyPare,
                        "PRD_PPBOM",
                        dyInfo["FID"].ToString(),
                        dyInfo["FENTRYID"].ToString());
                    dicResult[demandRowKey] = dyInfo;
                }
            }
            #endregion
            #region 查询委外订单Bom
            if (!ListUtils.IsEmpty(lstSubBomEntryId))
            {
                strSB.Clear();
                var subEntryID = lstSubBomEntryId.Distinct().ToArray();
                var strInsert = StringUtils.GetSqlWithCardinality(subEntryID.Length, "@FID", 1, true);
                // For subcontract BOMs the workshop is the constant 0 and the demand org is the
                // subcontract org. The parent quantity comes from the T_SUB_REQORDERENTRY_A table.
                strSB.AppendLine(" SELECT A.FID,A.FENTRYID,A.FSUBREQID AS FMOID,A.FSUBREQENTRYID AS MOENTRYID,A.FNEEDDATE,B.FPLANSTARTDATE ,0 AS FWORKSHOPID,C.FSUBORGID AS FDEMANDORGID,B.FMATERIALID,BA.FBASEUNITQTY AS FBASEDEMANDQTY  FROM T_SUB_PPBOMENTRY  A  ");
                strSB.AppendLine(" INNER JOIN T_SUB_REQORDERENTRY B ON A.FSUBREQENTRYID=B.FENTRYID INNER JOIN T_SUB_REQORDERENTRY_A BA ON B.FENTRYID=BA.FENTRYID  INNER JOIN T_SUB_REQORDER C ON B.FID=C.FID ");
                strSB.AppendFormat(" INNER JOIN {0} D ON A.FENTRYID=D.FID  ", strInsert);
                List<SqlParam> listSqlParam = new List<SqlParam>()
                {
                    new SqlParam("@FID", KDDbType.Int64Array, subEntryID)
                };
                var dyObservices = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSB.ToString(), listSqlParam.ToArray());
                foreach (var dyInfo in dyObservices)
                {
                    var demandRowKey = string.Format(demandRowKeyPare,
                        "SUB_PPBOM",
                        dyInfo["FID"].ToString(),
                        dyInfo["FENTRYID"].ToString());
                    dicResult[demandRowKey] = dyInfo;
                }
            }
            #endregion
            #region 查询计划订单BOM
            if (!ListUtils.IsEmpty(lstPlanOrderEntryId))
            {
                strSB.Clear();
                var planOrderEntryId = lstPlanOrderEntryId.Distinct().ToArray();
                var strInsert = StringUtils.GetSqlWithCardinality(planOrderEntryId.Length, "@FID", 1, true);
                // For plan orders the header itself serves as the parent: FMOID is the plan order
                // FID and MOENTRYID is 0. The need date is the component's FDEMANDDATE and the
                // quantity is the suggested base quantity.
                strSB.AppendLine("  SELECT A.FID,A.FENTRYID,A.FID AS FMOID,0 AS MOENTRYID,A.FDEMANDDATE AS FNEEDDATE,C.FPLANSTARTDATE ,C.FPrdDeptId AS FWORKSHOPID,C.FDEMANDORGID AS FDEMANDORGID,A.FMATERIALID,C.FBASESUGQTY AS FBASEDEMANDQTY FROM T_PLN_PLBOMENTRY  A  ");
                strSB.AppendLine(" INNER JOIN T_PLN_PLANORDER C ON A.FID=C.FID ");
                strSB.AppendFormat(" INNER JOIN {0} D ON   A.FENTRYID=D.FID  ", strInsert);
                List<SqlParam> listSqlParam = new List<SqlParam>()
                {
                    new SqlParam("@FID", KDDbType.Int64Array, planOrderEntryId)
                };
                var dyObservices = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSB.ToString(), listSqlParam.ToArray());
                foreach (var dyInfo in dyObservices)
                {
                    var demandRowKey = string.Format(demandRowKeyPare,
                        "PLN_PLANORDER",
                        dyInfo["FID"].ToString(),
                        dyInfo["FENTRYID"].ToString());
                    dicResult[demandRowKey] = dyInfo;
                }
            }
            #endregion
            return dicResult;
        }

        /// <summary>
        /// Turns master ids into every org-specific material id present in the run.
        /// </summary>
        public static List<long> GetMaterialIdByMasterId(List<long> lstMasterId, MrpGlobalDataContext mrpGlobalContext)
        {
            // An empty or null master list gives an empty list.
            List<long> lstMaterialId = new List<long>();
            if (ListUtils.IsEmpty(lstMasterId))
            {
                return lstMaterialId;
            }
            foreach (var masterId in lstMasterId)
            {
                foreach (var useOrgId in mrpGlobalContext.AllOrgInfo)
                {
                    // Key is "master_org". Example: master 10 with orgs 1 and 2, where only "10_2"
                    // exists, gives one id. Results come grouped by master id in input order.
                    var masterOrgIdKey = string.Format("{0}_{1}", masterId, useOrgId);
                    long materialId = 0;
                    if (mrpGlobalContext.MaterialDataPkIdsEx.TryGetValue(masterOrgIdKey, out materialId))
                    {
                        lstMaterialId.Add(materialId);
                    }
                }
            }
            return lstMaterialId;
        }



        /// <summary>
        /// 精确选单时，取本次计算物料关联的安全库存单需求，加入计算单据
        /// </summary>
        public static void GetGetCalSafeStockByPreciseSelBill(Context ctx,
            MrpGlobalDataContext mrpGlobalDataContext,
            List<ReleaseRowInfo> lstCalBill)
        {
            // Only precise bill selection pulls in safe stock demands; otherwise the list is left
            // unchanged.
            if (!mrpGlobalDataContext.IsPreciseSelBill)
            {
                return;
            }
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine("select FDEMANDINTERID,FDEMANDENTRYID from t_pln_reservelink a  ");
            // The join to the run's temporary material table keeps only links whose material is
            // part of this calculation.
            strSQL.AppendFormat(" inner join {0} t1 on a.fmaterialid=t1.fmaterialid ", mrpGlobalDataContext.T_MRP_MATERIALDATA);
            strSQL.AppendLine("  where a.fdemandformid ='BD_SAFESTOCKBILL' ");
            using (IDataReader readerReseverLink = AppServiceContext.DbUtils.ExecuteReader(ctx, strSQL.ToString()))
            {
                // Each link appends one ReleaseRowInfo with its demand inter and entry ids as
                // strings. Duplicates are not removed, and the reader is disposed by the using
                // block.
                while (readerReseverLink.Read())
                {
                    lstCalBill.Add(new ReleaseRowInfo("BD_SAFESTOCKBILL", readerReseverLink[0].ToString(), readerReseverLink[1].ToString()));
                }
            }
        }

        /// <summary>
        /// True when the scheme names an ATO scheme whose first write-off row enables either
        /// close-calculation option.
        /// </summary>
        public static bool IsAtoSchemeCalcCloseDemnd(MrpGlobalDataContext mrpGlobalDataContext)
        {
            bool haveATO = false;
            // Reads the ATO scheme from the first other-option row. A missing scheme gives false.
            DynamicObject atoScheme = mrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault().DataEntity["ATOSchemeId"] as DynamicObject;
            if (atoScheme != null)
            {
                DynamicObjectCollection writeOffParam = atoScheme["WriteOffParam"] as DynamicObjectCollection;
                // A missing field reads as false through the default.
                var preSolveAvalible = writeOffParam.FirstOrDefault().GetDynamicValue<bool>("IsCloseRoCalc", false);
                var prcloverSolveAvalible = writeOffParam.FirstOrDefault().GetDynamicValue<bool>("FIsCloseCalc", false);
                haveATO = preSolveAvalible || prcloverSolveAvalible;
            }
            return haveATO;
        }

        /// <summary>
        /// Decides whether a supply's MTO number satisfies a demand's MTO number.
        /// </summary>
        public static bool IsMtoMatch(MrpGlobalDataContext mrpGlobalDataContext, string demandFormId,
            string demandMtoNo, string supplyFormId, string supplyMtoNo)
        {
            bool matchResult = true;
            // When the scheme lets an empty inventory MTO match anything, STK_Inventory supply
            // with a blank MTO matches any demand.
            if (mrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault().MTOINVEmptyMapAny
              && supplyFormId.EqualsIgnoreCase("STK_Inventory") && string.IsNullOrWhiteSpace(supplyMtoNo))
            {
                matchResult = true;
            }
            else
            {
                // Otherwise it uses ordinal, case-sensitive equality, and demandMtoNo must not be
                // null. Example: demand "M1" against inventory "" matches only with the option on,
                // and "M1" never matches "m1".
                matchResult = demandMtoNo.Equals(supplyMtoNo);
            }
            return matchResult;
        }

        /// <summary>
        /// 设置独立需求采购列表的参数
        /// </summary>
        /// <param name="dicSubOrderLinkPo"></param>
        /// <param name="option"></param>
        public static void SetSubOrderLinkPoToOption(Dictionary<long, OriBillInfo> dicSubOrderLinkPo, OperateOption option)
        {
            // Null or empty input is replaced with a new dictionary, so readers of
            // "subOrderLinkPo" always get a dictionary.
            if (ListUtils.IsEmpty(dicSubOrderLinkPo)) { dicSubOrderLinkPo = new Dictionary<long, OriBillInfo>(); }
            option.SetVariableValue("subOrderLinkPo", dicSubOrderLinkPo);
        }

        /// <summary>
        /// Stores the date map under "PPBOMAndParentDateInfo", putting an empty dictionary in place
        /// of null or empty input.
        /// </summary>
        public static void SetPPBomDateInfoToOption(Dictionary<string, DynamicObject> dicPPbomDateInfo, OperateOption option)
        {
            if (ListUtils.IsEmpty(dicPPbomDateInfo))
            { dicPPbomDateInfo = new Dictionary<string, DynamicObject>(); }
            option.SetVariableValue("PPBOMAndParentDateInfo", dicPPbomDateInfo);
        }

        /// <summary>
        /// Returns the date offsetTime calendar rows before the demand date. It uses the demand
        /// org's calendar, or the supply org's for a cross-org demand.
        /// </summary>
        public static DateTime? GetParentStartDate(Context ctx, MrpCalcBillView.DemandData demandRowView, long offsetTime,
            IExtendServiceProvider serviceProvider)
        {
            //1、获取组织上配置的工厂日历，计算日期要背向偏置，目前情况下，可直接取demandRowView.DemandDate
            //2、需求组织和供应组织不一致时，计划日为供应组织的工厂日历计划日
            var mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            // Defaults are the demand row's calendar, date and demand org; relationOrgId is used
            // only in the log message.
            var demandWorkCalId = demandRowView.WorkCalId_Id;
            var demandDate = demandRowView.DemandDate;
            var relationOrgId = demandRowView.DemandOrgId_Id;
            // A demand without a calendar gets its org's default calendar written back onto the
            // row, a side effect that outlives this call.
            if (demandWorkCalId <= 0)
            {
                demandWorkCalId = MrpDSDataUtil.FindWorkCalId(mrpGlobalDataContext, demandRowView.DemandOrgId_Id, 1);
                demandRowView.WorkCalId_Id = demandWorkCalId;
            }
            // The supply org's calendar is used only when the SupplyOrgIdNotEq flag is set and the
            // two org ids differ. relationOrgId follows, so the log names the org whose calendar
            // was missing.
            var result = demandRowView.HasDemandExtendAttribute(MrpDemandExtendControl.SupplyOrgIdNotEq);
            if (result && demandRowView.DemandOrgId_Id != demandRowView.SupplyOrgId_Id)
            {
                demandWorkCalId = MrpDSDataUtil.FindWorkCalId(mrpGlobalDataContext, demandRowView.SupplyOrgId_Id, 1);
                relationOrgId = demandRowView.SupplyOrgId_Id;
            }
            MrpCalcBillView.MaterialData materialRowView =
                       (MrpCalcBillView.MaterialData)mrpGlobalDataContext.MaterialDataObject(demandRowView.MaterialId_Id);
            var calCalendarCache = MFGCalendarHelperUtil.LoadCalendarCacheObject(ctx, demandWorkCalId, false);
            // A missing calendar is written to the visible log and then the run is aborted, with
            // the BOM entry id in the message.
            if (calCalendarCache == null)
            {
                serviceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager.LoadKDString("组织未设置工作日历导致日期计算出错，组织内码为：【{0}】!", "015095000019743", SubSystemType.MFG,
                    new object[0]), relationOrgId),
           Enu_MrpLogClass.可见日志,
           Enu_MrpLogDetailClass.物料需求供应运算过程_未知异常, false);
                serviceProvider.ThrowAbortedException(MFGErrorIdConst.PLNErrorId.MrpUnknownError,
                    string.Format(ResManager.LoadKDString("BOM分录内码为:{0}", "015095000019744", SubSystemType.MFG, new object[0]), demandRowView.BomEntryId));
            }
            DynamicObject workDateEntityRow = null;
            calCalendarCache.TryGetWorkDateEntityRow(demandRowView.DemandDate, out workDateEntityRow, true);
            WorkCalCustomBillView.WorkCalData workDateObject = (WorkCalCustomBillView.WorkCalData)workDateEntityRow;
            // Calendar rows are addressed by InterId, so subtracting offsetTime moves to the row
            // that many ids earlier. Example: demand date row InterId 250 and offsetTime 3 give
            // the Day of row 247.
            var parentInterId = workDateObject.InterId - offsetTime;
            DynamicObject offsetWorkDateEntityRow = null;
            calCalendarCache.TryGetDateEntityRowByInterId(parentInterId, out offsetWorkDateEntityRow);
            WorkCalCustomBillView.WorkCalData offsetWorkDateObj = (WorkCalCustomBillView.WorkCalData)offsetWorkDateEntityRow;
            return offsetWorkDateObj.Day;
        }

        /// <summary>
        /// Orders demand contexts by the run's sort properties and returns a new list. Null, empty
        /// and single-element inputs come back as the same instance.
        /// </summary>
        public static List<MrpDemandContext> SortdDemand(MrpGlobalDataContext mrpGlobalDataContext, List<MrpDemandContext> demandContextRows)
        {
            if (ListUtils.IsEmpty(demandContextRows))
            {
                return demandContextRows;
            }
            if (demandContextRows.Count == 1)
            {
                return demandContextRows;
            }
            // Maps each data entity back to its context. ToDictionary throws ArgumentException if
            // two contexts share a DemandDataEntity.
            var demandContextDic = demandContextRows.ToDictionary(o => o.DemandDataEntity);
            var demandDayList = demandContextRows.Select(p => p.DemandDataEntity).ToList();
            var sortedList = demandDayList.OrderBy2(GetDemandSortExpression(mrpGlobalDataContext), null,
                (property, dynamicObject) =>
                {
                    // For the relation form column, the sort value is the form's entry in
                    // FormIdIndex rather than the form id, so bill kinds sort by configured rank.
                    // Other columns sort by their raw value.
                    if (((DynamicMetadata)property).Name.Equals("RelationFormId_Id"))
                    {
                        var value = "01";
                        var formId = ((object)property.GetValue(dynamicObject)).ToString();
                        if (mrpGlobalDataContext.FormIdIndex.TryGetValue(formId, out value))
                        {
                            return value;
                        }
                        return value;
                    }
                    return property.GetValue(dynamicObject);
                }).ToList();
            List<MrpDemandContext> lstResult = new List<MrpDemandContext>();
            foreach (var v in sortedList)
            {
                lstResult.Add(demandContextDic[v]);
            }
            return lstResult;
        }

        /// <summary>
        /// Builds the sort string for OrderBy2 from SortPropertys, in its enumeration order.
        /// </summary>
        public static string GetDemandSortExpression(MrpGlobalDataContext mrpGlobalDataContext)
        {
            StringBuilder strSort = new StringBuilder();
            foreach (var pair in mrpGlobalDataContext.SortPropertys)
            {
                if (strSort.Length > 0)
                {
                    strSort.Append(",");
                }
                // Each pair becomes "key value", with commas between pairs. Example: {DemandDate:
                // ASC, Priority: DESC} gives "DemandDate ASC,Priority DESC"; no properties give an
                // empty string.
                strSort.AppendFormat("{0} {1}", pair.Key, pair.Value);
            }
            return strSort.ToString();
        }

        #region 按BOM展开记录生成供需信息

        /// <summary>
        /// 通过BOM结果表生成供应单元
        /// </summary>
        /// <param name="netDemandRows"></param>
        /// <param name="bomExpandRow"></param>
        /// <param name="planOrderDataView"></param>
        /// <param name="dOrderQty">订单数量,考虑了安全库存、预留的数量</param>
        /// <returns></returns>
        public static DynamicObject CreateSupplyDataByBomExpandResult(this IExtendServiceProvider serviceProvider,
            IEnumerable<MrpNetDemandContext> netDemandRows,
            BomExpandResult bomExpandRow,
            PlanOrderBillView planOrderDataView,
            List<FieldMapHandle> fieldMapHandles,
            decimal dOrderQty,
            Func<String, Object> func)
        {
            var ctx = serviceProvider.GetService<Context>();
            var mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            // The supply row is a blank instance of the calc bill's FSupplyEntity type. It is
            // discarded when either check below returns null.
            var supplyEntityKey = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FSupplyEntity");
            MrpCalcBillView.SupplyData childSupply = (MrpCalcBillView.SupplyData)(supplyEntityKey.DynamicObjectType.CreateInstance() as DynamicObject);
            //非本次需要计算的供应组织的数据，在快照处理后，可能会把组织带为ID为供应组织
            if (!mrpGlobalDataContext.IsSupplyOrg(bomExpandRow.SupplyOrgId_Id))
            {
                return null;
            }
            //如果不需要计算当前物料则不生成数据
            if (!mrpGlobalDataContext.MaterialDataPkIds.Contains(bomExpandRow.MaterialId_Id))
            {
                // Materials outside this run produce no supply, just like supply orgs outside the
                // calculation.
                return null;
            }
            var materialRowView = (MrpCalcBillView.MaterialData)mrpGlobalDataContext.MaterialDataObject(bomExpandRow.MaterialId_Id);
            //按Bom初始化默认值
            if (!ListUtils.IsEmpty(fieldMapHandles))
            {
                // Field mapping runs before the assignments below, so mapped values for those
                // fields are overwritten.
                MrpDataPolicyUtil.DoFieldMapping(fieldMapHandles,
                    childSupply,
                    bomExpandRow, func);
            }
            childSupply.ComputeId = mrpGlobalDataContext.ComputeId;//计算ID 使用当前上下文对象的计算Id
            // All three base quantities equal dOrderQty. Example: dOrderQty 120 sets BaseQty,
            // BaseSupplyQty and BaseTotalQty to 120.
            childSupply.BaseQty = dOrderQty;
            childSupply.BaseSupplyQty = childSupply.BaseTotalQty = dOrderQty;
            // Clearing ExtendControl drops any flags the mapping may have copied in.
            childSupply.ExtendControl = 0;
            // A new sequential GUID in "N" format, 32 hex digits without dashes, identifies the
            // row.
            childSupply.Id = SequentialGuid.NewGuid().ToString("N");
            childSupply.RelationFormId_Id = planOrderDataView.FFormId;
            // The relation points at the plan order header. Its entry id is the BOM expansion row
            // id, and its entity key is FEntity.
            childSupply.RelationEntryId = bomExpandRow.RowId;
            childSupply.RelationBillNo = planOrderDataView.BillNo;
            childSupply.RelationInterId = planOrderDataView.Id.ToString();
            childSupply.RelationBillTypeId = planOrderDataView.FBillTypeID_Id;
            childSupply.RelationEntityKey = "FEntity";
            // Priority is the supply priority configured for plan orders of this bill type.
            childSupply.Priority = mrpGlobalDataContext.GetSupplyPriority("PLN_PLANORDER", childSupply.RelationBillTypeId);
            // Date scope and yield rate are updated from the material row once the relation fields
            // are in place.
            MrpDSDataUtil.UpdateSupplyDateScope(ctx, childSupply.DataEntity, materialRowView.DataEntity, serviceProvider);
            MrpDSDataUtil.UpdateSupplyYieldRate(ctx, childSupply.DataEntity, materialRowView.DataEntity);
            //实际收货组织
            childSupply.InStockOrgId = bomExpandRow.PickOrgId_Id > 0 ? bomExpandRow.PickOrgId_Id : planOrderDataView.SupplyOrgId_Id;
            // The in-stock org set above is the pick org when positive, else the plan order's
            // supply org. Example: PickOrgId 0 and plan order supply org 300 give 300.
            return childSupply.DataEntity;
        }

        /// <summary>
        /// 通过BOM结果表生成需求单元
        /// </summary>
        /// <param name="netDemandRows"></param>
        /// <param name="bomExpandRow"></param>
        /// <param name="planOrderDataView"></param>
        /// <param name="dOrderQty">订单数量,考虑了安全库存、预留的数量</param>
        /// <returns></returns>
        public static DynamicObject CreateDemandDataByBomExpandResult(this IExtendServiceProvider serviceProvider,
            IEnumerable<MrpNetDemandContext> netDemandRows,
            BomExpandResult bomExpandRow,
            PlanOrderBillView planOrderDataView,
            List<FieldMapHandle> fieldMapHandles,
            decimal dOrderQty, Enu_ReleaseType? releaseType = null, Func<String, Object> func = null)
        {
            // Overload without plan-order BOM mappings: it passes null for them, so only the
            // expansion mapping runs.
            return CreateDemandDataByBomExpandResult(serviceProvider, netDemandRows, bomExpandRow, planOrderDataView,
                fieldMapHandles, null, dOrderQty, releaseType, func);
        }

        /// <summary>
        /// 通过BOM结果表生成需求单元
        /// </summary>
        /// <param name="netDemandRows"></param>
        /// <param name="bomExpandRow"></param>
        /// <param name="planOrderDataView"></param>
        /// <returns></returns>
        public static DynamicObject CreateDemandDataByBomExpandResult(this IExtendServiceProvider serviceProvider,
            IEnumerable<MrpNetDemandContext> netDemandRows,
            BomExpandResult bomExpandRow,
            PlanOrderBillView planOrderDataView,
            List<FieldMapHandle> fieldMapHandles,
            List<FieldMapHandle> plBomDemandMapHandles,
            decimal dOrderQty, Enu_ReleaseType? releaseType = null, Func<String, Object> func = null)
        {
            var ctx = serviceProvider.GetService<Context>();
            var mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            // The parent demand comes from the first net demand row's owner. netDemandRows must
            // not be empty, since First() throws.
            var demandRowView = (MrpCalcBillView.DemandData)netDemandRows.First().OwnerDemandContext.DemandDataEntity;
            // The child starts as a blank instance of the parent's dynamic type, not a copy of the
            // parent.
            MrpCalcBillView.DemandData childDemandView = (MrpCalcBillView.DemandData)(demandRowView.DataEntity.DynamicObjectType.CreateInstance() as DynamicObject);
            //生成的数据直接明细表明细带出，主表有变动则复制主表
            MrpCalcBillView.MaterialData materialRowView =
                (MrpCalcBillView.MaterialData)mrpGlobalDataContext.MaterialDataObject(bomExpandRow.MaterialId_Id);

            // Plan-order BOM entries with a positive Id, keyed by Id string. Two entries with the
            // same Id would make ToDictionary throw.
            Dictionary<string, PlanOrderBillView.PLBOMENTRY> dicDemandDemandBomEntry =
                planOrderDataView.PLBOMENTRYList.Where(p => p.Id > 0)
                   .ToDictionary(o => o.Id.ToString());
            PlanOrderBillView.PLBOMENTRY bomEntryRow = null;
            // An entry matching the expansion RowId comes first; otherwise the one matching the
            // parent demand's RelationEntryId is used. With neither, no plan-order BOM mapping
            // happens.
            if (dicDemandDemandBomEntry.Keys.Contains(bomExpandRow.RowId))
            {
                bomEntryRow = dicDemandDemandBomEntry[bomExpandRow.RowId];
            }
            else if (dicDemandDemandBomEntry.Keys.Contains(demandRowView.RelationEntryId))
            {
                bomEntryRow = dicDemandDemandBomEntry[demandRowView.RelationEntryId];
            }
            if (!ListUtils.IsEmpty(plBomDemandMapHandles)
                && bomEntryRow != null && (bomExpandRow.RowId.Equals(bomEntryRow.Id.ToString()) || demandRowView.RelationEntryId.Equals(bomEntryRow.Id.ToString())))
            {
                // Plan-order BOM mapping runs before the expansion mapping, so fields set by both
                // end with the expansion value.
                MrpDataPolicyUtil.DoFieldMapping(plBomDemandMapHandles,
                        childDemandView,
                        bomEntryRow);
            }
            //按Bom初始化默认值
            if (!ListUtils.IsEmpty(fieldMapHandles))
            {
                MrpDataPolicyUtil.DoFieldMapping(fieldMapHandles,
                    childDemandView,
                    bomExpandRow, func);
            }
            childDemandView.ComputeId = mrpGlobalDataContext.ComputeId;//计算ID 使用当前上下文对象的计算Id
            // Gross, order and demand quantities all equal dOrderQty, and DataSource is set to the
            // single character A.
            childDemandView.BaseGrossQty = dOrderQty;
            childDemandView.BaseOrderQty = dOrderQty;
            childDemandView.DataSource = 'A'.ToString();
            childDemandView.BaseDemandQty = dOrderQty;
            // InnerSetDemandSysFieldValue sets the shared parent, relation and source fields and
            // runs this action as its last step. Anything set here therefore overrides those
            // values.
            InnerSetDemandSysFieldValue(netDemandRows.First().OwnerDemandContext, childDemandView,
                materialRowView, planOrderDataView, serviceProvider, releaseType, dv =>
                {
                    // IsSubsKeyItem is added only when the expansion row has a replace policy and
                    // is the key item of its group.
                    if (!string.IsNullOrWhiteSpace(bomExpandRow.ReplacePolicy) && bomExpandRow.IsSubsKeyItem)
                    {
                        dv.AddDemandExtendAttribute(MrpDemandExtendControl.IsSubsKeyItem);
                    }
                    //即使用PCS推送生成供应报警和生成供应PCS，且供应组织(即投料组织)为空时，后续需要在独立需求生成投料信息数据，
                    //检查有无容差，有则按容差带出
                    if (bomExpandRow.SupplyManagerId_Id > 0 && bomExpandRow.SupplyOrgId_Id == 0)
                    {
                        // With this flag a later step can build supply-manager data for the
                        // demand; see CreateSupplyManageEntry.
                        dv.AddDemandExtendAttribute(MrpDemandExtendControl.AutoRule48);
                    }
                    if (bomExpandRow.ISSkip)
                    {
                        dv.AddDemandExtendAttribute(MrpDemandExtendControl.KdISSkip);
                    }
                    //提取选项【虚拟物料不产生独立需求】选中，且顶层物料（行路径中第1层物料）是虚拟物料（选中）
                    if (mrpGlobalDataContext.VirtualMtrlNoDemand && bomExpandRow.PathEntryId.Contains(","))
                    {
                        // A comma in PathEntryId means the row lies below the first level. With
                        // the no-demand option, such rows get BaseOnVirtual.
                        dv.AddDemandExtendAttribute(MrpDemandExtendControl.BaseOnVirtual);
                    }
                    // SupplyOrgIdNotEq marks a row with its own supply org unless it is a no-pick
                    // material. GetParentStartDate reads this flag to switch calendars.
                    if (!bomExpandRow.HasControlAttribute(Enu_BomExpandRowControl.IsNoPickMtrl)
                        && bomExpandRow.SupplyOrgId_Id > 0)
                    {
                        dv.AddDemandExtendAttribute(MrpDemandExtendControl.SupplyOrgIdNotEq);
                    }
                    // Rows flagged as outsourced get owner 0.
                    if (bomExpandRow.HasControlAttribute(Enu_BomExpandRowControl.IsOuted))
                    {
                        dv.OwnerId_Id = 0;
                    }
                    // RowId and RelationEntryId both take the expansion row id, replacing the GUID
                    // RowId set by InnerSetDemandSysFieldValue.
                    dv.BomEntryId = bomExpandRow.BomEntryId;
                    dv.RowId = bomExpandRow.RowId;
                    dv.RelationEntryId = bomExpandRow.RowId;
                    //当获取到的工作日历为零时，将对应需求的组织的（订单确认原则的）
                    //默认工作日历设置到需求中
                    dv.WorkCalId_Id = bomExpandRow.WorkCalId_Id;
                    if (dv.WorkCalId_Id <= 0)
                    {
                        dv.WorkCalId_Id = MrpDSDataUtil.FindWorkCalId(mrpGlobalDataContext, dv.DemandOrgId_Id, 1);
                    }
                    //从需求关联PCS数据中获取优先级，如果变动则更新主表
                    var reserveLinkRowInfos = from netDemandRow in netDemandRows
                                              from reserveLink in netDemandRow.OwnerDemandContext.MrpRelationLinkDataList
                                              select reserveLink;
                    // Links are gathered from the owners of all net demand rows. With none, the
                    // parent priority is kept; otherwise the highest link priority wins. Example:
                    // link priorities 2, 5 and 3 give 5.
                    if (ListUtils.IsEmpty(reserveLinkRowInfos))
                    {
                        dv.Priority = demandRowView.Priority;
                    }
                    else
                    {
                        dv.Priority = reserveLinkRowInfos.Max(o => ((MrpReserveLinkView)o.ReserveLinkDataEntity).Priority);
                    }
                    // When the links come from more than one distinct source bill row, the child
                    // cannot name a single source, so all source fields are blanked. This runs
                    // after the fallback fill in InnerSetDemandSysFieldValue, so the blanks stay.
                    if (reserveLinkRowInfos.GroupBy(o => new
                    {
                        ((MrpReserveLinkView)o.ReserveLinkDataEntity).SrcFormID_Id,
                        ((MrpReserveLinkView)o.ReserveLinkDataEntity).SrcInterID,
                        ((MrpReserveLinkView)o.ReserveLinkDataEntity).SrcEntryID
                    }).IsCountGreaterThan(1))
                    {
                        dv.SrcFormId_Id = "";
                        dv.SrcInterId = "";
                        dv.SrcEntryId = "";
                        dv.SrcBillNo = "";
                        dv.SrcEntrySeq = 0;
                    }
                });
            return childDemandView.DataEntity;
        }

        /// <summary>
        /// 生成计划订单子件的需求数据
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <param name="demandRow">计划订单子件对应的需求行</param>
        /// <param name="plBomEntryRow">计划订单的子件</param>
        /// <param name="planOrderDataView">计划订单</param>
        /// <param name="dOrderQty">子件物料订单的数量</param>
        /// <param name="releaseType"></param>
        /// <param name="func"></param>
        /// <returns></returns>
        public static DynamicObject CreateDemandDataBySubsPLBomEntry(this IExtendServiceProvider serviceProvider,
            MrpDemandContext demandRow,
            PLBomEntityDF plBomEntryRow,
            PlanOrderBillView planOrderDataView,
            decimal dOrderQty,
            Enu_ReleaseType? releaseType = null,
            Func<String, Object> func = null)
        {
            var ctx = serviceProvider.GetService<Context>();
            var mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            var mrpMetaContext = serviceProvider.GetService<MrpMetadataContext>();
            var demandRowView = (MrpCalcBillView.DemandData)demandRow.DemandDataEntity;

            // In plan-by-product mode without material sharing, a component not planned in the
            // plan order's supply org gives null. Example: master id 10 and supply org 300 need
            // key "10_300" in MaterialDataPkIdsEx.
            if (mrpGlobalDataContext.SchemaDataView.PlanModel == Enu_PlanModel.PlanByProduct.ToString("D")
                   && !mrpGlobalDataContext.bMtrlShare && !mrpGlobalDataContext.MaterialDataPkIdsEx.Keys.Contains(string.Format("{0}_{1}", plBomEntryRow.MaterialIdChild.MsterID, planOrderDataView.SupplyOrgId_Id)))
            {
                return null;
            }
            // The child starts as a clone of the parent demand, so every parent field,
            // ExtendControl included, carries over until overwritten below.
            MrpCalcBillView.DemandData childDemandView =
                (MrpCalcBillView.DemandData)(Kingdee.BOS.Orm.OrmUtils.Clone(demandRowView.DataEntity, false, true) as DynamicObject);

            // The plan-order BOM mapping from the metadata context runs before the explicit
            // assignments, which therefore win.
            MrpDataPolicyUtil.DoFieldMapping(mrpMetaContext.PLBomDemandFieldMapHandles,
                childDemandView, plBomEntryRow);
            // BomId is cleared and SpecifiedBom removed so the parent's BOM choice does not pass
            // to the component. UpdateDemandBomId is called later for the component material.
            childDemandView.BomId_Id = 0;
            if (childDemandView.HasDemandExtendAttribute(MrpDemandExtendControl.SpecifiedBom))
            {
                childDemandView.RemoveDemandExtendAttribute(MrpDemandExtendControl.SpecifiedBom);
            }
            // Source entry rows inherited from the parent are dropped.
            childDemandView.DemandEntity_SrcList.Clear();
            var materialRowView = (MrpCalcBillView.MaterialData)mrpGlobalDataContext.MaterialDataObject(plBomEntryRow.MaterialIdChild_Id);
            //其他一些字段取计划订单对应投料的值
            childDemandView.MaterialId_Id = plBomEntryRow.MaterialIdChild_Id;
            // Unit, conversion, scrap, use rate and aux property come from the component entry,
            // replacing the parent material's values.
            childDemandView.BaseUnitID_Id = plBomEntryRow.BaseUnitId_Id;
            childDemandView.UnitId_Id = plBomEntryRow.UnitIDChild_Id;
            childDemandView.BaseNumerator = plBomEntryRow.BaseNumerator;
            childDemandView.BaseDenominator = plBomEntryRow.BASEDENOMINATOR;
            childDemandView.BaseFixScrapQty = plBomEntryRow.BaseFixScrapQTY;
            childDemandView.ScrapRate = plBomEntryRow.ScrapRate;
            childDemandView.SupRate = plBomEntryRow.UseRate;
            childDemandView.AuxPropId_Id = plBomEntryRow.AuxPropIdChild_Id;
            childDemandView.DataSource = 'A'.ToString();

            // Order, gross and demand quantities all equal dOrderQty.
            childDemandView.BaseOrderQty = dOrderQty;
            childDemandView.BaseGrossQty = childDemandView.BaseDemandQty = dOrderQty;

            //设置计划订单投料行的供应组织与出库组织
            //供应组织：如果是跨组织采购、选择制造-委外申请，则有效
            //出库组织：只有跨组织采购且补货方式=调拨时才有效
            if (plBomEntryRow.ChildSupplyOrgId_Id > 0)
            {
                // The component's own supply org is used when positive; otherwise the parent's
                // supply org is kept.
                childDemandView.SupplyOrgId_Id = plBomEntryRow.ChildSupplyOrgId_Id;
            }
            else
            {
                childDemandView.SupplyOrgId_Id = demandRowView.SupplyOrgId_Id;
            }
            // The in-stock org is the transfer source org when positive, else the issue org.
            // Example: SrcTransOrgId 0 and IssueOrgId 400 give 400.
            if (plBomEntryRow.SrcTransOrgId_Id > 0)
            {
                childDemandView.InstockOrgId_Id = plBomEntryRow.SrcTransOrgId_Id;
            }
            else
            {
                childDemandView.InstockOrgId_Id = plBomEntryRow.IssueOrgId_Id;
            }
            //子件需求的补给方式来自于计划订单
            childDemandView.DataEntity["SupplyType"] = plBomEntryRow.DataEntity["SupplyType"];
            // After the id fields change, the referenced objects are loaded again for the child's
            // data entity.
            AppServiceContext.DBService.LoadReferenceObject(ctx, new[] { childDemandView.DataEntity },
                childDemandView.DataEntity.DynamicObjectType, false);
            // BomEntryId, RelationEntryId and calendar are set in the action, which runs last
            // inside InnerSetDemandSysFieldValue.
            InnerSetDemandSysFieldValue(demandRow, childDemandView,
                materialRowView, planOrderDataView, serviceProvider, releaseType, dv =>
                {
                    dv.BomEntryId = plBomEntryRow.BOMEntryID;
                    dv.RelationEntryId = plBomEntryRow.Id.ToString();

                    //当获取到的工作日历为零时，将对应需求的组织的（订单确认原则的）
                    //默认工作日历设置到需求中
                    dv.WorkCalId_Id = plBomEntryRow.WorkCalId_Id;
                    if (dv.WorkCalId_Id <= 0)
                    {
                        dv.WorkCalId_Id = MrpDSDataUtil.FindWorkCalId(mrpGlobalDataContext, dv.DemandOrgId_Id, 1);
                    }
                });
            //设置对应物料的需求标记、需求的业务类型为“需求单位组织间关系组织不同”独立需求
            if (childDemandView.HasDemandExtendAttribute(MrpDemandExtendControl.SupplyOrgIdNotEq))
            {
                // The cloned SupplyOrgIdNotEq is cleared and then set again only when the
                // component has a supply org. The flag therefore reflects the component, not the
                // parent.
                childDemandView.RemoveDemandExtendAttribute(MrpDemandExtendControl.SupplyOrgIdNotEq);
            }
            if (childDemandView.SupplyOrgId_Id > 0)
            {
                childDemandView.AddDemandExtendAttribute(MrpDemandExtendControl.SupplyOrgIdNotEq);
            }
            // AutoRule48 is reset the same way and set only when there is no supply org but a
            // supply manager. SMId was assigned from the component material inside
            // InnerSetDemandSysFieldValue.
            if (childDemandView.HasDemandExtendAttribute(MrpDemandExtendControl.AutoRule48))
            {
                childDemandView.RemoveDemandExtendAttribute(MrpDemandExtendControl.AutoRule48);
            }
            if (childDemandView.SupplyOrgId_Id == 0 && childDemandView.SMId_Id > 0)
            {
                childDemandView.AddDemandExtendAttribute(MrpDemandExtendControl.AutoRule48);
            }
            // Material type comes from the component entry.
            childDemandView.MaterialType = plBomEntryRow.MaterialType;
            return childDemandView.DataEntity;
        }

        /// <summary>
        /// Stamps the fields every generated child demand shares, in a fixed order, then runs the
        /// caller's action last so callers can override any of them.
        /// </summary>
        private static void InnerSetDemandSysFieldValue(MrpDemandContext demandContextRow,
            MrpCalcBillView.DemandData childDemandView,
            MrpCalcBillView.MaterialData materialRowView,
            PlanOrderBillView planOrderDataView,
            IExtendServiceProvider serviceProvider,
            Enu_ReleaseType? releaseType,
            Action<MrpCalcBillView.DemandData> action = null)
        {
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            var parentDemandRow = (MrpCalcBillView.DemandData)demandContextRow.DemandDataEntity;
            // HasParentDemand is always added. VirtualMtrl is added when the material's ErpClsId
            // equals the KdXN type code.
            childDemandView.AddDemandExtendAttribute(MrpDemandExtendControl.HasParentDemand);//展开行，都会有父级需求
            if (materialRowView.ErpClsId == Enu_MaterialType.KdXN.ToString("D"))
            {
                childDemandView.AddDemandExtendAttribute(MrpDemandExtendControl.VirtualMtrl); //虚拟件
            }
            // MergeRowId is cleared so the child is not tied to any merge row.
            childDemandView.MergeRowId = "";
            childDemandView.ParentBillNo = planOrderDataView.BillNo;
            childDemandView.ParentFormId_Id = planOrderDataView.FFormId;
            // The plan order header is both parent and relation, so ParentEntryId stays empty.
            childDemandView.ParentEntryId = String.Empty;
            childDemandView.ParentInterId = planOrderDataView.Id.ToString();
            //上级需求根据采购申请换算后的数量
            childDemandView.BaseParentDemandQty = planOrderDataView.BaseFirmQty; //上级需求实际数量来自于计划订单的确认订单数量

            childDemandView.RelationFormId_Id = planOrderDataView.FFormId;
            childDemandView.RelationBillNo = planOrderDataView.BillNo;
            childDemandView.RelationInterId = planOrderDataView.Id.ToString();

            // New RowId and Id are generated. ParentRowId links to the parent demand's Id, and
            // SrcRowId is inherited from it.
            childDemandView.RowId = SequentialGuid.NewGuid().ToString("N");//保持主表和明细表ID一致
            childDemandView.Id = SequentialGuid.NewGuid().ToString("N");
            childDemandView.ParentRowId = parentDemandRow.Id;
            childDemandView.SrcRowId = parentDemandRow.SrcRowId;
            //相同物料，匹配计划策略，主生产计划组织不为空，则auxpty取主生产计划组织 boid-2045979
            long bomId = 0;

            // With the virtual no-demand option, the BOM that BomEntryIdBomIds maps to the child's
            // BomEntryId becomes the parent BOM; otherwise the plan order's BOM is used.
            // BomEntryId is read as it stands now, before the caller's action assigns it.
            if (mrpGlobalDataContext.VirtualMtrlNoDemand && mrpGlobalDataContext.BomEntryIdBomIds.TryGetValue(childDemandView.BomEntryId, out bomId))
            {
                childDemandView.ParentBomId_Id = bomId;
            }
            else
            {
                childDemandView.ParentBomId_Id = planOrderDataView.BomId_Id;
            }
            childDemandView.DemandType = planOrderDataView.DemandType; //传递需求类型
            //如果来源单据为空，那么用计划订单做为来源单据防止记录单据缺失
            if (String.IsNullOrWhiteSpace(childDemandView.SrcFormId_Id))
            {
                // The source fallback uses the plan order header, so the entry id is blank and the
                // sequence is 0.
                childDemandView.SrcFormId_Id = planOrderDataView.FFormId;
                childDemandView.SrcInterId = planOrderDataView.Id.ToString();
                childDemandView.SrcEntryId = "";
                childDemandView.SrcBillNo = planOrderDataView.BillNo;
                childDemandView.SrcEntrySeq = 0;

            }
            // Sale-order fields are copied first; when DemandType is blank, some of them are
            // overwritten below.
            childDemandView.SaleOrderId = planOrderDataView.SaleOrderId;
            childDemandView.SaleOrderEntryId = planOrderDataView.SaleOrderEntryId;
            childDemandView.SaleOrderNo = planOrderDataView.SaleOrderNo;
            childDemandView.SaleOrderEntrySeq = planOrderDataView.SaleOrderEntrySeq;
            // With a blank demand type, the sale order id and number become the plan order's own
            // and the type becomes "7". The entry id and sequence keep the plan order's values.
            if (String.IsNullOrWhiteSpace(childDemandView.DemandType))
            {
                childDemandView.SaleOrderId = planOrderDataView.Id;
                childDemandView.SaleOrderNo = planOrderDataView.BillNo;
                childDemandView.DemandType = "7";
            }

            // The priority inherited here may be replaced by the BOM-expansion action.
            childDemandView.Priority = parentDemandRow.Priority; //子件的优先级设置为父节点的优先级
            //需求的配额属性应该与子件物料一致
            childDemandView.SMId_Id = materialRowView.SupplyManagerId_Id;
            //需求的预留参数属性应该和子件物料的一致
            childDemandView.ReserveType = materialRowView.ReserveType;
            //生成投料类型
            if (!releaseType.HasValue)
            {
                // Without an explicit release type, ProcessDemandReleaseType derives it from the
                // material. An explicit value is stored as its numeric string, e.g. enum value 2
                // gives "2".
                MrpDSDataUtil.ProcessDemandReleaseType(serviceProvider, childDemandView, materialRowView);
            }
            else
            {
                childDemandView.ReleaseType = ((int)releaseType.Value).ToString("D");
            }
            //不计算物料供应信息的损耗信息
            if (!materialRowView.CsdScrap)
            {
                // A material that ignores scrap gets fixed scrap and scrap rate zeroed, overriding
                // any mapped or cloned values.
                childDemandView.BaseFixScrapQty = 0;
                childDemandView.ScrapRate = 0;
            }
            //需求行的计划跟踪号为空时，按物料计划模式取计划订单的计划跟踪号
            if (childDemandView.MtoNo.IsNullOrEmptyOrWhiteSpace() && !planOrderDataView.MtoNo.IsNullOrEmptyOrWhiteSpace())
            {
                // The MTO number is inherited only when the child's is blank, the plan order's is
                // not, and the material's plan mode is KdMTS or KdMTO.
                if (materialRowView.PlanMode == Enu_PlanMode.KdMTS.ToString("D") ||
                    materialRowView.PlanMode == Enu_PlanMode.KdMTO.ToString("D"))
                {
                    childDemandView.MtoNo = planOrderDataView.MtoNo;
                }
            }
            //子件的需求组织更新      
            if (childDemandView.SupplyOrgId_Id > 0)
            {
                // The in-stock org is updated only for a positive supply org.
                MrpDSDataUtil.UpdateDemandInstockOrgId(serviceProvider, childDemandView);
            }
            // The BOM id is updated for every child, after the fields it may depend on are set.
            MrpDSDataUtil.UpdateDemandBomId(serviceProvider, childDemandView, materialRowView);
            //添加 SortDate字段
            childDemandView.SortDate = childDemandView.DemandDate;
            // The action runs last, so its assignments win over everything above.
            if (action != null)
            {
                action(childDemandView);
            }
        }
        #endregion
    }
}
