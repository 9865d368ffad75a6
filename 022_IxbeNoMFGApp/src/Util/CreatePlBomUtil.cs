/*
 * Fills in and normalises the planned BOM rows (PLBOMENTRY) of a planned order, using the source
 * BOM row, the BOM expansion result, material planning data and database stock defaults. Rows and
 * orders are handled through typed views cast from DynamicObject, so every change lands on the
 * underlying row. SetPlBomDefault calls SetPlBomDefaultCore, which calls SetPlBomDefaultRow, which
 * ends in SetPlBomIssueType; together they set quantities, usage rate, reserve type, MTO number
 * and issue organisation. Methods that read plBomItem.Parent need the row to be attached to a
 * planned order; only SetPlBomIssueType accepts a fallback header.
 */
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using IxbeNo.Core.MFG;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.BomExpand;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Enums;
using IxbeNo.Core.MFG.Utils;
using System.Collections;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Contracts;
using IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand;

namespace IxbeNo.MFG.App.Util
{
    public static class CreatePlBomUtil
    {
        /// <summary>
        /// 同步BOM的字段值到生成的计划Bom中
        /// </summary>
        /// <param name="plBomEntry"></param>
        /// <param name="bomEntry"></param>
        public static void SynaBomEntry(DynamicObject plBomEntry, DynamicObject bomEntry)
        {
            // With no source BOM row the planned row is left unchanged.
            if (bomEntry == null) { return; }
            var plBomEntrys = (PlanOrderBillView.PLBOMENTRY)plBomEntry;
            var bomEntrys = (BomView.TreeEntity)bomEntry;
            plBomEntrys.BKFLTime = bomEntrys.BACKFLUSHTYPE;
            plBomEntrys.OverType = bomEntrys.OverControlMode;
            plBomEntrys.IsKitting = bomEntrys.ISKEYCOMPONENT;
            plBomEntrys.PositionNo = bomEntrys.POSITIONNO;
            plBomEntrys.ReplacePriority = bomEntrys.ReplacePriority;
            plBomEntrys.ReplacePolicy = bomEntrys.ReplacePolicy;
            plBomEntrys.ReplaceType = bomEntrys.ReplaceType;
            plBomEntrys.IsKeyItem = bomEntrys.IskeyItem;
            // MEMO is accepted either as a localized value or as a plain string, which is wrapped
            // into a LocaleValue; for null or any other type Description keeps its current value.
            if (bomEntry["MEMO"] is LocaleValue)
            {
                plBomEntrys.Description = bomEntry["MEMO"] as LocaleValue;
            }
            else if (bomEntry["MEMO"] is string)
            {
                plBomEntrys.Description = new LocaleValue(bomEntry.GetDynamicValue<string>("MEMO", null));
            }          
        }

        /// <summary>
        /// 设置供应组织
        /// </summary>
        /// <param name="plBomEntry"></param>
        /// <param name="expandResult"></param>
        public static void SetChildSupplyOrgId(DynamicObject plBomEntry, DynamicObject expandResult)
        {
            var source = (BomExpandView.BomExpandResult)expandResult;
            var target = (PlanOrderBillView.PLBOMENTRY)plBomEntry;
            // The supply org and BOM reference are cleared to 0 only when the expansion row
            // carries the NoUseSubComponent control attribute; otherwise both stay as they are.
            if (source.HasControlAttribute(Enu_BomExpandRowControl.NoUseSubComponent))
            {
                target.ChildSupplyOrgId_Id = 0;
                target.BOMId_Id = 0;
            }
        }

        public static void SetPlBomDefault(DynamicObject plBomItem, Dictionary<long, DynamicObject> mtrlItems)
        {
            var item = (PlanOrderBillView.PLBOMENTRY)plBomItem;
            // Whether scrap counts toward the must quantity is read from the row itself; call
            // SetPlBomDefaultCore directly to supply a different flag.
            SetPlBomDefaultCore(plBomItem, mtrlItems, item.IsGetScrap);            
        }

        public static void SetPlBomDefaultCore(DynamicObject plBomItem, Dictionary<long, DynamicObject> mtrlItems, bool isGetScrap)
        {
            var item = (PlanOrderBillView.PLBOMENTRY)plBomItem;
            // The dictionary indexer throws if the child material is missing, so callers must
            // preload every child material keyed by its material id.
            var mtrlItem = (MaterialView)mtrlItems[item.MaterialIdChild_Id];
            // Only the first planning record of the material is consulted for both reserve type
            // and policy.
            var mtrReserveType = mtrlItem.MaterialPlanList.FirstOrDefault().ReserveType;
            string mtrPlanMode = string.Empty;
            var policy = mtrlItem.MaterialPlanList.FirstOrDefault().MfgPolicyId;
            // Without a manufacturing policy the plan mode stays empty, so SetPlBomDefaultRow does
            // not copy the MTO number.
            if (policy != null)
            {
                mtrPlanMode = policy.PlanMode;
            }
            SetPlBomDefaultRow(plBomItem, mtrReserveType, mtrPlanMode, isGetScrap);
        }

        public static void SetPlBomDefaultRow(DynamicObject plBomItem, string mtrReserveType, string mtrPlanMode, bool isGetScrap, OperateOption operation = null)
        {
            var item = (PlanOrderBillView.PLBOMENTRY)plBomItem;
            // The row's parent is the planned order header, which is the source of the MTO number
            // used below.
            var poBillView = (PlanOrderBillView)(DynamicObject)plBomItem.Parent;
            // Any dosage type other than "1" is forced to "2".
            if (!item.DosageType.Equals("1"))
            {
                item.DosageType = "2";
            }

            // Must quantities default to the standard quantities; with scrap taken they become the
            // need quantities instead, e.g. standard 10 and need 10.5 give a must quantity of
            // 10.5.
            item.BaseMustQty = item.BaseStdQty;
            item.MustQty = item.STDQty;
            if (isGetScrap)
            {
                item.BaseMustQty = item.BaseNeedQty;
                item.MustQty = item.NeedQty;
            }
            // Material type "2" zeroes all four quantity fields, overriding the values set just
            // above.
            if (item.MaterialType.Equals("2"))
            {
                item.BaseMustQty = 0;
                item.MustQty = 0;
                item.NeedQty = 0;
                item.BaseNeedQty = 0;
            }
            // Rows carrying the Planner extend attribute have their owner cleared.
            if (PLNEntityUtil.HasPlBomExtendAttribute((PlanOrderBillView.PLBOMENTRY)plBomItem, Enu_PlanBomRowExtendControl.Planner))
            {
                item.OwnerId_Id = 0;
            }
            // 设置默认的使用比例
            item.UseRate = item.MaterialType.Equals("3") ? 0 : 100;
            //计划Bom携带物料的预留类型
            item.ReserveType = mtrReserveType;
            // 带出计划生产策略，MTO号默认为计划订单的MTO号
            if (mtrPlanMode.Equals("1") || mtrPlanMode.Equals("2"))
            {
                if (String.IsNullOrWhiteSpace(item.MTONo))
                {
                    item.MTONo = poBillView.MtoNo;
                }
            }
            // Issue type handling runs last so that it sees the final material type.
            SetPlBomIssueType(plBomItem);
        }
        /// <summary>
        /// 设置默认发料类型,并用生产订单默认值替换仓库信息、
        /// 外购、委外不允许替换
        /// </summary>
        /// <param name="plBomItem"></param>
        public static void SetPlBomIssueType(DynamicObject plBomItem, DynamicObject poBillViewParent = null)
        {
            var item = (PlanOrderBillView.PLBOMENTRY)plBomItem;
            //组件类型（MaterialType） 为虚拟件，默认使用发料类型为【无备料】（field：IssueType）， 用于导出导入以及 创建计划订单后直接保存还原发料类型
            if (item.MaterialType == ((Int32)Enu_BOMMaterialType.Virtual).ToString("D"))
            {
                item.IssueType = ((Int32)Enu_IssueType.NoPrepare).ToString("D");
            }

            // External and subcontractor rows keep their current issue org, stock and location in
            // the SrcTrans fields before stock and location are cleared; this has to come before
            // the issue org is overwritten below, or the original org would be lost.
            if (item.IssueType == ((Int32)Enu_IssueType.External).ToString("D")
                || item.IssueType == ((Int32)Enu_IssueType.SubContractor).ToString("D"))
            {
                item.SrcTransOrgId_Id = item.IssueOrgId_Id;
                item.SrcTransStockId_Id = item.StockId_Id;
                item.SrcTransLocId_Id = item.StockLocId_Id;
                //发料仓库、库位字段，清空
                item.StockId_Id = 0;
                item.StockLocId_Id = 0;
            }

            // For external, subcontractor and no-prepare rows the issue org becomes the order's
            // supply org, taken from the row's parent or else from poBillViewParent; with neither,
            // the issue org is left unchanged.
            if (item.IssueType == ((Int32)Enu_IssueType.External).ToString("D") || item.IssueType == ((Int32)Enu_IssueType.SubContractor).ToString("D")
                || item.IssueType == ((Int32)Enu_IssueType.NoPrepare).ToString("D"))
            {
                var poBillView = (PlanOrderBillView)(DynamicObject)plBomItem.Parent;
                if (poBillView == null) 
                {
                    poBillView = (PlanOrderBillView)poBillViewParent;
                    if (poBillView == null)
                        return;
                }

                item.IssueOrgId_Id = poBillView.SupplyOrgId_Id;
            }
        }       

        /// <summary>
        /// 没有替代组的就认为每行都需要创建一个替代组
        /// </summary>
        /// <param name="plBomEntrys"></param>
        public static void SetReplaceGroup(IEnumerable<PlanOrderBillView.PLBOMENTRY> plBomEntrys)
        {
            // Each row whose group is empty or zero gets the current maximum plus one, and the
            // maximum is recomputed per row, so groups 1, 0, 0 become 1, 2, 3.
            foreach (var plBomEntry in plBomEntrys)
            {
                if (plBomEntry.ReplaceGroup.IsNullOrEmptyOrWhiteSpace() || plBomEntry.ReplaceGroup == 0)
                {
                    var maxGroup = plBomEntrys.Max(e => e.ReplaceGroup);
                    plBomEntry.ReplaceGroup = maxGroup + 1;
                }
            }
        }

        public static void ResetSeq(DynamicObject planOrderItem)
        {
            var planOrder = (PlanOrderBillView)planOrderItem;
            // Rows are renumbered from 1 in list order, leaving no gaps.
            int seq = 1;
            foreach (var plBomEntry in planOrder.PLBOMENTRYList)
            {
                plBomEntry.Seq = seq++;
            }
        }

        public static void SetDefaultStock(Context ctx, DynamicObject dynamicObject)
        {
            var item = (PlanOrderBillView.PLBOMENTRY)dynamicObject;

            // A default is looked up only for rows that have an issue org but no stock, so an
            // existing stock is never replaced.
            if (item.IssueOrgId_Id != 0 && item.StockId_Id == 0)
            {
                // Finds the material record that belongs to the issue org and shares a master id
                // with the child material, returning its production pick stock and bin and its
                // stock-side stock and place; the inner joins yield no row if either sub-record is
                // missing, and only the first match is used.
                string strSql = $@" 
SELECT TM.FMATERIALID, TM.FMASTERID, TM.FUSEORGID, 
TMP.FPICKSTOCKID AS PRDSTOCKID, TMP.FPICKBINID AS PRDSTOCKPLACEID, TMS.FSTOCKID AS STKSTOCKID, TMS.FSTOCKPLACEID AS STKSTOCKPLACEID 
FROM T_BD_MATERIAL TM 
INNER JOIN T_BD_MATERIALPRODUCE TMP ON TMP.FMATERIALID = TM.FMATERIALID 
INNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID = TM.FMATERIALID 
INNER JOIN T_BD_MATERIAL TMM ON TMM.FMASTERID = TM.FMASTERID 
AND TM.FUSEORGID = @UserOrgId AND TMM.FMATERIALID = @MaterialId ";
                SqlParam[] parameter = new SqlParam[]
                {
                    new SqlParam("@UserOrgId", KDDbType.Int64, item.IssueOrgId_Id),
                    new SqlParam("@MaterialId", KDDbType.Int64, item.MaterialIdChild_Id)
                };
                var dic = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql, parameter).FirstOrDefault();

                // With no matching material record the row keeps an empty stock.
                if (dic.IsNullOrEmpty())
                {
                    return;
                }
                // 生产默认优先
                if (dic!=null && Convert.ToInt64(dic["PRDSTOCKID"]) != 0)
                {
                    item.StockId_Id = dic.GetDynamicObjectItemValue<long>("PRDSTOCKID", 0);
                    item.StockLocId_Id = dic.GetDynamicObjectItemValue<long>("PRDSTOCKPLACEID", 0);
                }
                else if (dic != null && Convert.ToInt64(dic["STKSTOCKID"]) != 0)
                {
                    item.StockId_Id = dic.GetDynamicObjectItemValue<long>("STKSTOCKID", 0);
                    item.StockLocId_Id = dic.GetDynamicObjectItemValue<long>("STKSTOCKPLACEID", 0);
                }
            }
        }
             
        /// <summary>
        /// 重新计算计划BOM的需求数量和应领数量
        /// </summary>
        /// <param name="plBomEntryView"></param>
        /// <param name="dBaseStdQty"></param>
        /// <param name="scrapRateType"></param>
        /// <param name="Precision"></param>
        public static void RecalcPLBomEntryNeedAndMustQty(PlanOrderBillView.PLBOMENTRY plBomEntryView, decimal dBaseStdQty, Enu_ScrapRateType scrapRateType, int Precision)
        {
            // A zero standard quantity zeroes need and must quantities without adding the fixed
            // scrap.
            if (dBaseStdQty == 0)
            {
                plBomEntryView.BaseNeedQty = 0;
                plBomEntryView.BaseMustQty = 0;
                return;
            }

            // Forward calculation divides by the yield: standard 100, rate 5 and fixed scrap 2
            // give 100 / 0.95 + 2 = 107.263…, rounded at precision 2 to 107.26, while the other
            // branch gives 100 × 1.05 + 2 = 107.00.
            if (scrapRateType == Enu_ScrapRateType.FowardCalc)
            {
                decimal dRateMolecule = (1 - plBomEntryView.ScrapRate / 100);
                plBomEntryView.BaseNeedQty = MathUtil.Round(dBaseStdQty / dRateMolecule + plBomEntryView.BaseFixScrapQTY, Precision, RoundMode.MidPointAwayFromZero);
            }
            else
            {
                decimal dRateMolecule = (1 + plBomEntryView.ScrapRate / 100);
                plBomEntryView.BaseNeedQty = MathUtil.Round(dBaseStdQty * dRateMolecule + plBomEntryView.BaseFixScrapQTY, Precision, RoundMode.MidPointAwayFromZero);
            }
            // The non-scrap case uses the row's own BaseStdQty field rather than the dBaseStdQty
            // argument, and only base quantities are updated here.
            plBomEntryView.BaseMustQty = plBomEntryView.IsGetScrap ? plBomEntryView.BaseNeedQty : plBomEntryView.BaseStdQty;
        }
    }
}
