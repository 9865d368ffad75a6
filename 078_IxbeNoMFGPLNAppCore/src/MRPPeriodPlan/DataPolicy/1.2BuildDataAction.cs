/*
 * Builds the rows of the MRP period plan grid from reserve-link records. The records are grouped
 * by master id, BOM, auxiliary property and MTO number, and each group becomes one summary row
 * followed by one detail row per planning time zone. Demand and supply records found through the
 * lookup maps on BuildDataOption are added into category fields. They go on the summary row and on
 * the detail row whose date range holds the record's date. Hash sets on the same option object
 * keep demands and supplies from being added twice, even across groups. Opening and ending
 * quantities are then rolled forward row by row, and the rows are appended to ResultDatas.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FormElement;
using System.Data;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.PLN.App.Core.MRPPeriodPlan.DataPolicy
{
    /// <summary>
    /// 构造动态对象集合
    /// </summary>
    public class BuildDataAction : AstractGetDataAction
    {
        /// <summary>
        /// 构造动态对象集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mppOption"></param>
        /// <param name="bdOption"></param>
        public virtual void BuildMaterialEntrys(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
        {
            // 1. 构建物料数据的结果集
            if (ListUtils.IsEmpty(bdOption.ReservelinkDatas))
            {
                // When there are no reserve-link rows, nothing is added to ResultDatas.
                return;
            }

            // A key looks like "1001|2002|Red|MTO01". It is split back on '|' below and also used
            // to look up SupplyPlnKeyDataMap, so its format must match the keys of that map.
            // GroupBy keeps groups in the order their first element appears, so sorting first
            // forms the groups in material-number order.
            Dictionary<string, List<DynamicObject>> dicRlDatas = bdOption.ReservelinkDatas.OrderBy(o => o.GetDynamicValue<string>("FMATERIALNUMBER")).GroupBy(g => $"{g.GetDynamicValue<long>("FMASTERID")}|{g.GetDynamicValue<long>("FMBOMID")}|{g.GetDynamicValue<string>("FAUXPROPNAME").StringNullTrim()}|{g.GetDynamicValue<string>("FMTONO").StringNullTrim()}").ToDictionary(d => d.Key, v => v.ToList());

            // 2. 动态显示，单据体
            FormMetadata fmData = AppServiceContext.MetadataService.Load(ctx, "PLN_MRPPeriodPlan", true) as FormMetadata;
            // Summary and detail rows are both built from this entity's dynamic object type, so
            // every field name set below must exist on FEntity of the PLN_MRPPeriodPlan form.
            Entity multiEntry = fmData.BusinessInfo.GetEntity("FEntity");

            // 3. 遍历每组物料需求数据
            foreach(var rlDataGroup in dicRlDatas)
            {
                // arrKeys[0] to arrKeys[3] are master id, BOM id, auxiliary property name and MTO
                // number, in the order the grouping key was built.
                string[] arrKeys = rlDataGroup.Key.Split('|');
                // The base unit is read from the group's first row only; the other rows' units are
                // not read.
                long lUnitId = rlDataGroup.Value.First().GetDynamicValue<long>("FBASEUNITID");
                // Every row of the group gets this MD5 of the key as GroupId, which is what links
                // detail rows to their summary row.
                string sGourpId = rlDataGroup.Key.ToMD5String();

                // 3.1 构造需要显示的物料概要信息
                var summaryEntry = new DynamicObject(multiEntry.DynamicObjectType);
                summaryEntry.SetDynamicObjectItemValue("MaterialId_Id", arrKeys[0]);
                summaryEntry.SetDynamicObjectItemValue("BomId_Id", arrKeys[1]);
                summaryEntry.SetDynamicObjectItemValue("AuxPropName", arrKeys[2]);
                summaryEntry.SetDynamicObjectItemValue("MTONO", arrKeys[3]);
                summaryEntry.SetDynamicObjectItemValue("BaseUnitID_Id", lUnitId);
                // The summary row gets no BeginDate or EndDate, and the period lookups below
                // search only detailEntrys, so it never matches a date.
                summaryEntry.SetDynamicObjectItemValue("PeriodScope", ResManager.LoadKDString("全部", "015096000002988", SubSystemType.MFG));
                // HasExpMsg starts at "0" and is only ever raised to "1" by SetEntrySupplyExp.
                summaryEntry.SetDynamicObjectItemValue("HasExpMsg", "0");
                summaryEntry.SetDynamicObjectItemValue("GroupId", sGourpId);

                // 3.2 构造需要显示的物料明细信息
                List<DynamicObject> detailEntrys = new List<DynamicObject>();
                // With OnlyDisSumRow set, detailEntrys stays empty, every period lookup below
                // finds nothing, and only the summary row is filled and output.
                if (!mppOption.OnlyDisSumRow)
                {
                    foreach (PLNTimeZoneField tzRow in bdOption.TimeZoneRows)
                    {
                        var detailEntry = new DynamicObject(multiEntry.DynamicObjectType);
                        // Without AllRowDisMtrlInfo, detail rows carry only unit, period and
                        // dates, and are tied to their summary through GroupId.
                        if (mppOption.AllRowDisMtrlInfo)
                        {
                            detailEntry.SetDynamicObjectItemValue("MaterialId_Id", arrKeys[0]);
                            detailEntry.SetDynamicObjectItemValue("BomId_Id", arrKeys[1]);
                            detailEntry.SetDynamicObjectItemValue("AuxPropName", arrKeys[2]);
                            detailEntry.SetDynamicObjectItemValue("MTONO", arrKeys[3]);
                        }
                        detailEntry.SetDynamicObjectItemValue("BaseUnitID_Id", lUnitId);
                        // BeginDate and EndDate form the half-open range [BeginDate, EndDate) that
                        // every date lookup in this class matches against.
                        detailEntry.SetDynamicObjectItemValue("PeriodScope", tzRow.Title);
                        detailEntry.SetDynamicObjectItemValue("BeginDate", tzRow.BeginDate);
                        detailEntry.SetDynamicObjectItemValue("EndDate", tzRow.EndDate);
                        detailEntry.SetDynamicObjectItemValue("HasExpMsg", "0");
                        detailEntry.SetDynamicObjectItemValue("GroupId", sGourpId);

                        // Detail rows keep the order of TimeZoneRows, and SetEntryCalQty relies on
                        // it to carry each period's ending quantity into the next period's
                        // opening.
                        detailEntrys.Add(detailEntry);
                    }
                }

                // 3.3 构建并设置仓库现有量和可用量
                SetEntrysInvCanQty(bdOption, rlDataGroup, summaryEntry, detailEntrys);

                // 3.4 遍历每一条需求数据
                foreach (var rlData in rlDataGroup.Value)
                {
                    // 3.4.1 获取需求信息
                    string sDemandKey = $"{rlData.GetDynamicValue<string>("FDEMANDFORMID")}|{rlData.GetDynamicValue<string>("FDEMANDINTERID")}|{rlData.GetDynamicValue<string>("FDEMANDENTRYID").StringNullTrim()}";
                    // A key is added to the shared HsDemandKeys only when DemandKeyDataMap holds
                    // it. A demand referenced by several reserve-link rows, in this group or a
                    // later one, is therefore added only once, at the first row that meets it.
                    if (!bdOption.HsDemandKeys.Contains(sDemandKey) && bdOption.DemandKeyDataMap.TryGetValue(sDemandKey, out DynamicObject demandData))
                    {
                        // 需求信息没有设置过
                        bdOption.HsDemandKeys.Add(sDemandKey);

                        // Demand always reaches the summary row, even when its date falls in no
                        // period.
                        SetEntryDemandQty(bdOption, summaryEntry, demandData);

                        DateTime dtDemandDate = demandData.GetDynamicValue<DateTime>("FDEMANDDATE");
                        DateTime rowDay = dtDemandDate.Date;
                        // Example: with periods from day 1 to day 8 and from day 8 to day 15, a
                        // demand at day 8 14:00 is cut to day 8 and lands in the second row,
                        // because BeginDate is inclusive and EndDate exclusive.
                        var data = detailEntrys.FirstOrDefault(w => DateTime.Compare(rowDay, w.GetDynamicValue<DateTime>("EndDate")) < 0 && (DateTime.Compare(rowDay, w.GetDynamicValue<DateTime>("BeginDate")) >= 0));
                        // A demand dated before the first period or on or after the last EndDate
                        // is counted on the summary only.
                        if (!data.IsNullOrEmpty())
                        {
                            SetEntryDemandQty(bdOption, data, demandData);
                        }
                    }

                    // 3.4.2 获取供应信息
                    string sSupplyInternalId = rlData.GetDynamicValue<string>("FSUPPLYFORMID");
                    string sSupplyInterId = rlData.GetDynamicValue<string>("FSUPPLYINTERID");
                    string sSupplyEntryId = rlData.GetDynamicValue<string>("FSUPPLYENTRYID").StringNullTrim();
                    string sSupplyKey = $"{sSupplyInternalId}|{sSupplyInterId}|{sSupplyEntryId}";
                    // SupplyKeyDataMap and HsSupplyKeys use this longer key, with FSUPPLYENTITYKEY
                    // added. HsExpMsgKeys is checked with the shorter sSupplyKey.
                    string sSupplyLeftKey = $"{sSupplyKey}|{rlData.GetDynamicValue<string>("FSUPPLYENTITYKEY").StringNullTrim()}";
                    if (bdOption.SupplyKeyDataMap.TryGetValue(sSupplyLeftKey, out List<DynamicObject> supplyDatas))
                    {
                        // The summary's opening or available quantity takes one addition per
                        // reserve-link row, made through the first merged record. The amount added
                        // is the row's FBASEQTY, not a supply quantity.
                        var supplyData = supplyDatas.First();

                        // 填写可供量，合并时无法获知供应是否符合计划时段，只能在此尝试填写
                        SetEntryInvCanQty(bdOption, summaryEntry, supplyData, rlData);
                        SetEntrySupplyExp(bdOption, summaryEntry, sSupplyKey);

                        // The one addition to a detail row goes to the first merged supply whose
                        // date falls inside a period.
                        bool hasSetCanQty = false; // 可用量只对明细行保留一次
                        // 3.4.3 相同供需匹配，合并时会包含多条供应，需要遍历每一条
                        foreach (var sData in supplyDatas)
                        {
                            // 设置供应值，无需判断时段，因为合并后将遍历所有时段单元格
                            // 但要防止多个需求相同的引用同一条供应的情况，此时就会出现供应重复设置问题，因此需要按供需关系去重
                            if (!bdOption.HsSupplyKeys.Contains(sSupplyLeftKey))
                            {
                                // All merged records are added to the summary on the first
                                // reserve-link row that reaches this left key.
                                SetEntrySupplyQty(bdOption, summaryEntry, sData);
                            }

                            DateTime dtSuplDate = sData.GetDynamicValue<DateTime>("FSUPPLYDATE");
                            DateTime rowDay= dtSuplDate.Date;
                            // This uses the same half-open lookup as demands, here by supply date.
                            var data = detailEntrys.FirstOrDefault(w => DateTime.Compare(rowDay, w.GetDynamicValue<DateTime>("EndDate")) < 0 && (DateTime.Compare(rowDay, w.GetDynamicValue<DateTime>("BeginDate")) >= 0));

                            // 可用量也只对明细行设置，计算可用量时间段逻辑复杂，需要判断上一期的可用量是否小于0，因此不能按供应时间设置可用量
                            if (!data.IsNullOrEmpty())
                            {
                                if (!hasSetCanQty)
                                {
                                    // The reserve-link FBASEQTY goes to the period of the first
                                    // matching supply only; later supplies of the list that fall
                                    // in other periods get no share of it.
                                    SetEntryInvCanQty(bdOption, data, sData, rlData);
                                    hasSetCanQty = true;
                                }

                                // 设置完可用量再设置供应是为了匹配计划时段，说明供应满足某一个明细行
                                if (!bdOption.HsSupplyKeys.Contains(sSupplyLeftKey))
                                {
                                    // Each merged supply goes to the period holding its own date,
                                    // so one left key can spread quantities over several detail
                                    // rows.
                                    SetEntrySupplyQty(bdOption, data, sData);

                                    SetEntrySupplyExp(bdOption, data, sSupplyKey);
                                }
                            }
                        }
                        // The key is recorded only after the whole list is processed, so each
                        // merged record is counted once on this pass. Later rows with this left
                        // key, in any group, skip the supply quantities but still run the
                        // available-quantity steps.
                        bdOption.HsSupplyKeys.Add(sSupplyLeftKey);
                    }       
                }

                // 3.5 计算期初库存供应量与期末库存供应量
                SetEntryCalQty(summaryEntry, detailEntrys);

                // 3.6 保存结果集
                bdOption.ResultDatas.Add(summaryEntry);
                // Per group, the output is the summary row followed by its detail rows in period
                // order.
                bdOption.ResultDatas.AddRange(detailEntrys);
            }
        }

        /// <summary>
        /// 构建并设置仓库现有量和可用量
        /// </summary>
        /// <param name="bdOption"></param>
        /// <param name="rlDataGroup"></param>
        /// <param name="summaryEntry"></param>
        /// <param name="detailEntrys"></param>
        private void SetEntrysInvCanQty(BuildDataOption bdOption, KeyValuePair<string, List<DynamicObject>> rlDataGroup, DynamicObject summaryEntry, List<DynamicObject> detailEntrys)
        {
            // The three totals overwrite the summary's fields at the end rather than adding to
            // them. This method must therefore run before the loop that adds reserve-link
            // quantities to the summary.
            decimal invQty = new decimal(0);
            decimal opStockQty = new decimal(0);
            decimal canSplQty = new decimal(0);

            // 可计算供应量的供应合并到按时段后，而在合并时略过了引用 期初库存 的数据，所以在此处理
            if (bdOption.SupplyPlnKeyDataMap.TryGetValue(rlDataGroup.Key, out List<DynamicObject> supplyDatas))
            {
                // SupplyPlnKeyDataMap uses the same material|BOM|aux|MTO key as the grouping.
                // Records that match neither branch below are ignored.
                foreach (var sData in supplyDatas)
                {
                    string sInternalId = sData.GetDynamicValue<string>("FSUPPLYFORMID");
                    string sEntityKey = sData.GetDynamicValue<string>("FDATASOURCE");
                    decimal lBaseTotalQty = sData.GetDynamicValue<decimal>("FBASETOTALQTY");
                    decimal lBaseSupplyQty = sData.GetDynamicValue<decimal>("FBASESUPPLYQTY");

                    // Example: inventory records with totals 50 and 30 and supply quantities 40
                    // and 20 give InvQty 80 and OpenStockQty 60.
                    if (sInternalId.EqualsIgnoreCase("STK_Inventory") && sEntityKey.Equals("R"))
                    {
                        invQty += lBaseTotalQty;
                        opStockQty += lBaseSupplyQty;
                    }
                    else if (!sInternalId.EqualsIgnoreCase("STK_Inventory") && sEntityKey.Equals("O"))
                    {
                        // The summary's available total is only written once the loop ends, while
                        // the matching detail row is updated in place here.
                        canSplQty += lBaseSupplyQty;

                        // 补充已经构造的时间段
                        DateTime supplyDate = sData.GetDynamicValue<DateTime>("FSUPPLYDATE");
                        DateTime supplyDay = supplyDate.Date;
                        var data = detailEntrys.FirstOrDefault(w => DateTime.Compare(supplyDay, w.GetDynamicValue<DateTime>("EndDate")) < 0 && (DateTime.Compare(supplyDay, w.GetDynamicValue<DateTime>("BeginDate")) >= 0));
                        if (!data.IsNullOrEmpty())
                        {
                            // Example: a detail row already holding CanSupplyQty 5 plus a supply
                            // of 12 is set to 17.
                            lBaseSupplyQty = lBaseSupplyQty + data.GetDynamicValue<decimal>("CanSupplyQty");
                            data.SetDynamicObjectItemValue("CanSupplyQty", lBaseSupplyQty);
                        }
                    }
                }
            }

            summaryEntry.SetDynamicObjectItemValue("InvQty", invQty);
            summaryEntry.SetDynamicObjectItemValue("OpenStockQty", opStockQty);
            summaryEntry.SetDynamicObjectItemValue("CanSupplyQty", canSplQty);
        }

        /// <summary>
        /// 设置需求影响值
        /// </summary>
        /// <param name="bdOption"></param>
        /// <param name="entry"></param>
        /// <param name="demandData"></param>
        private void SetEntryDemandQty(BuildDataOption bdOption, DynamicObject entry, DynamicObject demandData)
        {
            // 需求统计值
            decimal lba = new decimal(0);  // 基本安全库存量
            decimal lSumDemand = new decimal(0);  // 需求总量
            decimal lbs = new decimal(0);  // 销售预测量
            decimal lsa = new decimal(0);  // 销售订单量
            decimal lmo = new decimal(0);  // 生产任务量
            decimal lsb = new decimal(0);  // 委外用料清单量
            decimal lrp = new decimal(0);  // 替代物料量
            decimal lot = new decimal(0);  // 其他量

            // Each demand record adds its FBASEDEMANDQTY to exactly one category, chosen by the
            // first test below that matches.
            string sDmndId = demandData.GetDynamicValue<string>("FDEMANDFORMID");
            decimal lmdQty = demandData.GetDynamicValue<decimal>("FBASEDEMANDQTY");
            string sMrlTpe = demandData.GetDynamicValue<string>("FMATERIALTYPE");
            long extCtrl = demandData.GetDynamicValue <long>("FEXTENDCONTROL");
            string sParId = demandData.GetDynamicValue<string>("FPARENTFORMID");

            // 当物料类型为辅助或者包含子项参与标记时，为替代物料量
            if (sMrlTpe.Equals("3") && !sParId.IsNullOrEmptyOrWhiteSpace() || extCtrl == 0x00004000)
            {
                // Because && binds tighter than ||, the test reads as (type "3" with a non-blank
                // parent form id) or FEXTENDCONTROL exactly equal to 0x00004000. Such demand
                // counts as replacement even when its form is one of the forms listed below.
                lrp += lmdQty;
            }
            // 当需求单据是安全库存时，为 基本安全库存量
            else if (sDmndId.EqualsIgnoreCase("BD_SAFESTOCKBILL"))
            {
                // Safety-stock demand goes only to SSQty and is kept out of SumDemandQty.
                lba += lmdQty;
            }
            // 当需求单据是销售预测时，为 销售预测量
            else if (sDmndId.EqualsIgnoreCase("PLN_FORECAST"))
            {
                lbs += lmdQty;
            }
            // 当需求单据是销售订单时，为 销售订单量
            else if (sDmndId.EqualsIgnoreCase("SAL_SaleOrder"))
            {
                lsa += lmdQty;
            }
            // 当需求单据是生产清单时，为 生产任务量
            else if (sDmndId.EqualsIgnoreCase("PRD_PPBOM"))
            {
                lmo += lmdQty;
            }
            // 当需求单据是委外用料清单时，为 委外用料清单量
            else if (sDmndId.EqualsIgnoreCase("SUB_PPBOM"))
            {
                lsb += lmdQty;
            }
            // 其他量
            else
            {
                lot += lmdQty;
            }

            // 先计算当前值
            lSumDemand = lbs + lsa + lmo + lsb + lrp + lot;

            // 重新获取数据，原保存值
            lba += entry.GetDynamicValue<decimal>("SSQty");
            // Example: a sales order of 10 on a row holding D_SAL_SaleOrder_Qty 5 and SumDemandQty
            // 5 yields 15 and 15. A safety-stock demand of 8 would instead raise SSQty by 8 and
            // leave SumDemandQty at 5.
            lSumDemand += entry.GetDynamicValue<decimal>("SumDemandQty");
            lbs += entry.GetDynamicValue<decimal>("D_PLN_FORECAST_Qty");
            lsa += entry.GetDynamicValue<decimal>("D_SAL_SaleOrder_Qty");
            lmo += entry.GetDynamicValue<decimal>("D_PRD_PPBOM_Qty");
            lsb += entry.GetDynamicValue<decimal>("D_SUB_PPBOM_Qty");
            lrp += entry.GetDynamicValue<decimal>("D_Replace_Qty");
            lot += entry.GetDynamicValue<decimal>("D_Other_Qty");


            // All eight fields are written back, zero increments included, so repeated calls on
            // one row keep summing.
            entry.SetDynamicObjectItemValue("SSQty", lba);
            entry.SetDynamicObjectItemValue("SumDemandQty", lSumDemand);
            entry.SetDynamicObjectItemValue("D_PLN_FORECAST_Qty", lbs);
            entry.SetDynamicObjectItemValue("D_SAL_SaleOrder_Qty", lsa);
            entry.SetDynamicObjectItemValue("D_PRD_PPBOM_Qty", lmo);
            entry.SetDynamicObjectItemValue("D_SUB_PPBOM_Qty", lsb);
            entry.SetDynamicObjectItemValue("D_Replace_Qty", lrp);
            entry.SetDynamicObjectItemValue("D_Other_Qty", lot);
        }

        /// <summary>
        /// 设置供应影响值
        /// </summary>
        /// <param name="bdOption"></param>
        /// <param name="entry"></param>
        /// <param name="supplyData"></param>
        private void SetEntrySupplyQty(BuildDataOption bdOption, DynamicObject entry, DynamicObject supplyData)
        {
            // 供应统计值
            decimal lSumSupply = new decimal(0);  // 供应总量
            decimal lmo = new decimal(0);  // 生产任务量
            decimal lsub = new decimal(0);  // 委外订单量
            decimal lreq = new decimal(0);  // 采购申请量
            decimal lpo = new decimal(0);  // 采购订单量
            decimal lot = new decimal(0);  // 其他量
            decimal lplan = new decimal(0);  // 计划订单
            decimal lrqOrder = new decimal(0);  // 需求订单

            string sSplId = supplyData.GetDynamicValue<string>("FSUPPLYFORMID");
            decimal lTotalQty = supplyData.GetDynamicValue<decimal>("FBASETOTALQTY");
            string sDataSource = supplyData.GetDynamicValue<string>("FDATASOURCE");

            // Only data source "O" records from non-inventory forms reach the five order
            // categories. Inventory enters the grid through OpenStockQty instead, and other source
            // and form combinations add nothing.
            if (sDataSource.Equals("O"))
            {
                // 如果是库存数据跳过不统计数量
                if (!sSplId.EqualsIgnoreCase("STK_Inventory"))
                {
                    if (sSplId.EqualsIgnoreCase("PRD_MO"))
                    {
                        // 生产任务、日程计划单据
                        lmo += lTotalQty;
                    }
                    else if (sSplId.EqualsIgnoreCase("SUB_SUBREQORDER"))
                    {
                        // 委外用料清单、委外订单
                        lsub += lTotalQty;
                    }
                    else if (sSplId.EqualsIgnoreCase("PUR_Requisition"))
                    {
                        // 采购申请单
                        lreq += lTotalQty;
                    }
                    else if (sSplId.EqualsIgnoreCase("PUR_PurchaseOrder"))
                    {
                        // 采购订单、收料通知单
                        lpo += lTotalQty;
                    }
                    else
                    {
                        lot += lTotalQty;
                    }
                }
            }
            else if (sDataSource.Equals("P") && sSplId.EqualsIgnoreCase("PLN_PLANORDER"))
            {
                // 计划订单
                lplan += lTotalQty;
            }
            else if (sDataSource.Equals("Q") && sSplId.EqualsIgnoreCase("PLN_REQUIREMENTORDER"))
            {
                // 需求计划订单
                lrqOrder += lTotalQty;
            }

            // 先计算当前值
            lSumSupply = lmo + lsub + lreq + lpo + lot;

            // 重新获取数据，原保存值
            lSumSupply += entry.GetDynamicValue<decimal>("SumSupplyQty");
            // SumSupplyQty covers only production, outsourcing, requisition, purchase and other
            // supply. Planned orders and requirement orders stay in their own fields, which
            // SetEntryCalQty adds to the ending quantity.
            lmo += entry.GetDynamicValue<decimal>("S_PRD_MO_Qty");
            lsub += entry.GetDynamicValue<decimal>("S_SUB_SUBREQORDER_Qty");
            lreq += entry.GetDynamicValue<decimal>("S_PUR_Requisition_Qty");
            lpo += entry.GetDynamicValue<decimal>("S_PUR_PurchaseOrder_Qty");
            lot += entry.GetDynamicValue<decimal>("S_Other_Qty");
            lplan += entry.GetDynamicValue<decimal>("S_PLN_PLANORDER_Qty");
            lrqOrder += entry.GetDynamicValue<decimal>("S_PLN_REQUIREMENTORDER_Qty");

            // Example: a PRD_MO record of 40 on a row with SumSupplyQty 10 gives S_PRD_MO_Qty +40
            // and a total of 50. A PLN_PLANORDER record of 25 raises only S_PLN_PLANORDER_Qty.
            entry.SetDynamicObjectItemValue("SumSupplyQty", lSumSupply);
            entry.SetDynamicObjectItemValue("S_PRD_MO_Qty", lmo);
            entry.SetDynamicObjectItemValue("S_SUB_SUBREQORDER_Qty", lsub);
            entry.SetDynamicObjectItemValue("S_PUR_Requisition_Qty", lreq);
            entry.SetDynamicObjectItemValue("S_PUR_PurchaseOrder_Qty", lpo);
            entry.SetDynamicObjectItemValue("S_Other_Qty", lot);
            entry.SetDynamicObjectItemValue("S_PLN_PLANORDER_Qty", lplan);
            entry.SetDynamicObjectItemValue("S_PLN_REQUIREMENTORDER_Qty", lrqOrder);
        }

        /// <summary>
        /// 设置可用量
        /// </summary>
        /// <param name="bdOption"></param>
        /// <param name="entry"></param>
        /// <param name="supplyData"></param>
        private void SetEntryInvCanQty(BuildDataOption bdOption, DynamicObject entry, DynamicObject supplyData, DynamicObject rlData)
        {
            string sDmndId = rlData.GetDynamicValue<string>("FDEMANDFORMID");   // 需求单据标示
            if (sDmndId.IsNullOrEmptyOrWhiteSpace())
            {
                // A reserve-link row with a blank demand form adds nothing to opening or available
                // quantity.
                return;
            }

            string sMrlTpe = supplyData.GetDynamicValue<string>("FDATASOURCE");
            string sSpl = supplyData.GetDynamicValue<string>("FSUPPLYFORMID");   // 供应单据标示
            // The amount added is what this reserve-link row reserves, not the supply record's own
            // total.
            decimal llsomda = rlData.GetDynamicValue<decimal>("FBASEQTY");   // 基本单位需求数据

            // 库存及物料可供量
            if (sSpl.EqualsIgnoreCase("STK_Inventory"))
            {
                // 当供需关系 引用了 当前库存时
                decimal llkc = llsomda + entry.GetDynamicValue<decimal>("OpenStockQty");
                // Inventory is recognised by form id alone, before the data source is checked, so
                // any FDATASOURCE value goes to OpenStockQty.
                entry.SetDynamicObjectItemValue("OpenStockQty", llkc);
            }
            // 当库存数据是 可用量 时
            else if (sMrlTpe.Equals("O"))
            {
                // 物料可供
                decimal llwlksc = llsomda + entry.GetDynamicValue<decimal>("CanSupplyQty");
                // Supplies that are neither inventory nor source "O" leave the entry unchanged.
                entry.SetDynamicObjectItemValue("CanSupplyQty", llwlksc);
            }
        }

        /// <summary>
        /// 计算期初库存供应量与期末库存供应量
        /// </summary>
        /// <param name="summaryEntry"></param>
        /// <param name="detailEntrys"></param>
        private void SetEntryCalQty(DynamicObject summaryEntry, List<DynamicObject> detailEntrys)
        {
            // The summary row comes first and the detail rows follow in period order; iNo tracks
            // the position, starting at 1 for the summary.
            List<DynamicObject> allDatas = new List<DynamicObject>() { summaryEntry };
            allDatas.AddRange(detailEntrys);

            int iNo = 1;
            decimal llastkc = new decimal(0);
            decimal llksc = new decimal(0);
            foreach (var entry in allDatas)
            {
                decimal llqmkc = new decimal(0);
                decimal llkky = entry.GetDynamicValue<decimal>("CanSupplyQty");
                decimal llxqs = entry.GetDynamicValue<decimal>("SSQty");
                decimal llxqzs = entry.GetDynamicValue<decimal>("SumDemandQty");
                decimal llgynp = entry.GetDynamicValue<decimal>("S_PLN_PLANORDER_Qty");
                decimal lloio = entry.GetDynamicValue<decimal>("S_PLN_REQUIREMENTORDER_Qty");

                if (iNo == 1)
                {
                    // The summary keeps the OpenStockQty built up by SetEntrysInvCanQty and
                    // SetEntryInvCanQty.
                    llqmkc = entry.GetDynamicValue<decimal>("OpenStockQty");
                }
                else
                {
                    if (iNo == 2)
                    {
                        // The summary spans every period, so the first detail row opens with the
                        // summary's opening stock, not the summary's ending quantity.
                        llqmkc = llastkc;
                    }
                    else
                    {
                        // From the second detail row on, each row opens with the previous row's
                        // ending quantity.
                        llqmkc = llksc;
                    }

                    // llxqs was read before this reset, so this row's ending quantity still
                    // subtracts whatever SSQty the row held.
                    entry.SetDynamicObjectItemValue("SSQty", 0);    // 明细行不显示在制库存量
                    entry.SetDynamicObjectItemValue("OpenStockQty", llqmkc);  // 期初为上一个区间的期末值
                }

                // 计算期末库存供应量
                decimal llqmkc2 = llqmkc + llkky - llxqs - llxqzs + llgynp + lloio;
                // Example: summary opening 100, CanSupplyQty 20, SSQty 10, SumDemandQty 50,
                // planned orders 30 gives an ending of 90. A first detail row with CanSupplyQty 5
                // and SumDemandQty 20 opens at 100 and ends at 85, and the next row opens at 85.
                // SumSupplyQty is not part of the formula.
                entry.SetDynamicObjectItemValue("EndSupplyQty", llqmkc2);  // 期末

                // llastkc is read only when the first detail row is reached.
                llastkc = llqmkc;
                llksc = llqmkc2;

                iNo++;
            }
        }

        /// <summary>
        /// 设置供应说明
        /// </summary>
        /// <param name="bdOption"></param>
        /// <param name="entry"></param>
        /// <param name="sKey"></param>
        private void SetEntrySupplyExp(BuildDataOption bdOption, DynamicObject entry, string sKey)
        {
            // 是否含有需求日期早于计划时段的情况
            if (bdOption.HsExpMsgKeys.Contains(sKey))
            {
                // The flag is only raised, never cleared, so one flagged supply marks the row for
                // good.
                entry.SetDynamicObjectItemValue("HasExpMsg", "1");
            }
        }
    }
}
