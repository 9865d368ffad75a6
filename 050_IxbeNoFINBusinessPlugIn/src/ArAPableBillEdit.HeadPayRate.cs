/*
 * Fills in or recalculates the payment rate (a percentage) and payment amount of one payment-plan
 * row against the bill's tax-inclusive total. On a toolbar click, the current row gets whatever is
 * still unallocated. It is matched against source-entry groups when plan generation by cost item
 * is switched on, and otherwise against the overall remainder. On an ordinary edit, the rate comes
 * from the row's own amount, or, for a last row whose amounts already cover the total, from 100
 * minus the other rows' rates. The shared flag ischangedbyratechange is consumed on entry, and
 * doNotCalculateAmount is raised before a changed rate is written back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 应付单-编辑插件
    /// </summary>
    public partial class ArAPableBillEdit : AbstractBillPlugIn
    {
        #region 根据税率套打计算
        /// <summary>
        /// 根据税率套打计算
        /// </summary>
        /// <param name="curRow"></param>
        /// <param name="isBarItemClick"></param>
        protected void CalculatePayRateForHead(int curRow, bool isBarItemClick = false)
        {
            // A negative row index means there is no current plan row to work on, so nothing is
            // computed.
            if (curRow < 0) { return; }
            // One-shot skip: when the flag is set, this call does nothing except clear it, so the
            // next call runs normally.
            if (this.ischangedbyratechange) { this.ischangedbyratechange = false; return; }
            var isSum = false;//总行计算标志
            decimal taxAmountFor = Convert.ToDecimal(this.View.Model.GetValue(FALLAMOUNTFOR));//税价合计
            // With a zero total there is nothing to split into rates or amounts, so every path
            // stops here.
            if (taxAmountFor == decimal.Zero) return;
            // The row count is used later to tell whether curRow is the last plan row and to sum
            // rates across rows.
            int rowCount = Model.GetEntryRowCount(FENTITYPLAN);//明细的行数,下面的循环是要看是录入到了第几行
            decimal payRate = 0m;//比例
            decimal planRateTotal = 0m;//xxx已录入的金额合计
            decimal payAmount = 0m;//xxx比例金额
            if (isBarItemClick)
            {
                #region 这里是加载录入
                //计算方案是按金额的,但工具条计算时计算方案是按比例，需要按比例处理
                string payMethod = GetPaymentMethod();
                if (payMethod == "2" || payMethod == "3")//按物料和按单据体金额
                {
                    // These payment methods are fully handled by CalByMarOrOrder, and the
                    // remainder logic below is skipped.
                    CalByMarOrOrder(payMethod, curRow);
                    return;
                }
                // Remainder = total minus the amounts already in the plan; e.g. total 1000 with
                // plan amounts 300 and 200 gives payAmount 500.
                planRateTotal = SumPayAmountForPlan(FENTITYPLAN, FPAYAMOUNTFOR, true);
                payAmount = taxAmountFor - planRateTotal;//根据本次已录入的金额和总的相减=剩余要录入的金额
                
                
                //从源单获取明细数据，读取源单未录入的成本项目,对应的比例金额塞入明细分录
                bool isGenPlanByCost = this.View.Model.GetValue("FISGENERATEPLANBYCOSTITEM") != null &&
                                       Convert.ToBoolean(this.View.Model.GetValue("FISGENERATEPLANBYCOSTITEM"));//是否按成本项目生成付款计划
                // The flag is read null-safely, so a missing value counts as false.
                if (isGenPlanByCost)
                {
                    //获取源单应付单分录数据
                    DynamicObjectCollection payabEntryData =
                        this.Model.DataObject["AP_PAYABLEENTRY"] as DynamicObjectCollection;
                    //T型账户分录
                    Entity tMAccountEntryElement = this.View.BusinessInfo.GetEntity(FENTITYPLAN);
                    //T型账户分录
                    DynamicObjectCollection tMAccountEntryData =
                        this.Model.GetEntityDataObject(tMAccountEntryElement);

                    //从源单查应付单分录按照(成本项目,分摊类型,成本文本,部门)，汇总，其中成本项目是否为空，分摊类型总比例是否为0
                    var sourcePayBillGroupByCost = payabEntryData
                        .GroupBy(e => string.Format("{0}&{1}&{2}&{3}",
                                                    Convert.ToString(e["FCOSTID_Id"]),
                                                    Convert.ToString(e["FPRESETENTRYBASE1_Id"]),
                                                    Convert.ToString(e["FPRESETENTRYTEXT1"]).Trim(), Convert.ToString(e["FCOSTDEPARTMENTID_Id"])))
                        .ToDictionary(e => e.Key,
                                      e => e.Select(r => r).ToList());
                    // Both sides are grouped on the same four-part key, joined with "&": cost item
                    // id, base 1 id, trimmed text 1 and cost department id. Source rows use their
                    // own fields and plan rows the _P fields, so a source group and a plan group
                    // share a key only when all four values are equal.
                    var targetTMAccountGroupByCost = tMAccountEntryData
                      .GroupBy(e => string.Format("{0}&{1}&{2}&{3}", Convert.ToString(e["FCOSTID_P_Id"]), Convert.ToString(e["FPRESETENTRYBASE_P1_Id"]), Convert.ToString(e["FPRESETENTRYTEXT_P1"]).Trim(), Convert.ToString(e["FCOSTDEPARTMENTID_P_Id"])))
                      .ToDictionary(e => e.Key, e => e.Select(r => r).ToList());

                    //看成本项目是否为全空
                    int existCostItemCnt = 0;
                    // At most 1 after the loop, because the scan breaks on the first plan row with
                    // a non-zero cost department.
                    int existCostDeptCnt = 0;
                    foreach (DynamicObject everyPayPlan in tMAccountEntryData)
                    {
                        // Contains guards rows whose data object has no cost-department property,
                        // and the null test guards an empty value, before converting to a number.
                        if (everyPayPlan.Contains("FCOSTDEPARTMENTID_P_Id")
                           && everyPayPlan["FCOSTDEPARTMENTID_P_Id"] != null
                           && Convert.ToInt64(everyPayPlan["FCOSTDEPARTMENTID_P_Id"]) != 0)
                        {
                            existCostDeptCnt += 1;
                            break;
                        }
                    }

                    // Counts the source groups that already have a plan group with the same
                    // four-part key.
                    foreach (var everyPlanGroupByCost in sourcePayBillGroupByCost)
                    {
                        //如果源单成本项目在已知的付款计划里
                        if (targetTMAccountGroupByCost.ContainsKey(everyPlanGroupByCost.Key))
                        {
                            // This count and existCostDeptCnt decide the branch below: the
                            // key-matched branch runs only when both are non-zero, otherwise the
                            // cost-item-only grouping further down is used.
                            existCostItemCnt += 1;
                        }
                    }

                    //在源单里，比照成本项目，付款计划里没有的，生成新的付款计划行       
                    if (existCostItemCnt != 0 && existCostDeptCnt != 0)
                    {
                        // These hold the values written to the current row. If no plan group
                        // qualifies below, payAmount keeps the overall remainder computed earlier,
                        // payRate stays 0 and the dimension fields are written as 0 or empty.
                        decimal remainRate = 0;
                        long costitem_id = 0, baserow1_id = 0, baserow2_id = 0, costitemdept_id = 0;
                        string presettext1 = "", presettext2 = "";
                        DynamicObject everyPlan = null;
                        foreach (var various in targetTMAccountGroupByCost)
                        {
                            // Sum of the rates already planned for this key; 100 means the group
                            // is fully covered and 0 means nothing is planned yet.
                            remainRate = various.Value.Sum(p => Convert.ToDecimal(p[FPAYRATE]));//合计列表公式的比例，n/a
                            everyPlan = various.Value.FirstOrDefault();
                            // A partly covered group receives the missing share. For example,
                            // rates 30 and 20 give payRate 50; source amounts of 1000 minus
                            // planned amounts of 500 give payAmount 500. The dimension values are
                            // copied from the group's first plan row, and the first such group in
                            // dictionary order wins.
                            if (remainRate != 100m && remainRate != 0)
                            {
                                //要定位到分录那一行,目标表里没有，而源单中有的那一行
                                payRate = 100m - remainRate;
                                if (!sourcePayBillGroupByCost.ContainsKey(various.Key))
                                {
                                    // A plan group with no matching source group has no source
                                    // amount to measure against, so it is passed over.
                                    continue;
                                }
                                //不计成本项目的金额和
                                taxAmountFor = sourcePayBillGroupByCost[various.Key].Sum(s => Convert.ToDecimal(s[FALLAMOUNTFOR_D]));
                                //成本项目金额和
                                planRateTotal = various.Value.Sum(p => Convert.ToDecimal(p["PAYAMOUNTFOR"]));
                                payAmount = taxAmountFor - planRateTotal;
                                costitem_id = everyPlan["FCOSTID_P_Id"] == null ? 0 : Convert.ToInt64(everyPlan["FCOSTID_P_Id"]);
                                baserow1_id = everyPlan["FPRESETENTRYBASE_P1_Id"] == null ? 0 : Convert.ToInt64(everyPlan["FPRESETENTRYBASE_P1_Id"]);
                                baserow2_id = everyPlan["FPRESETENTRYBASE_P2_Id"] == null ? 0 : Convert.ToInt64(everyPlan["FPRESETENTRYBASE_P2_Id"]);
                                costitemdept_id = everyPlan["FCOSTDEPARTMENTID_P_Id"] == null ? 0 : Convert.ToInt64(everyPlan["FCOSTDEPARTMENTID_P_Id"]);
                                presettext1 = everyPlan["FPRESETENTRYTEXT_P1"] == null ? "" : Convert.ToString(everyPlan["FPRESETENTRYTEXT_P1"]);
                                presettext2 = everyPlan["FPRESETENTRYTEXT_P2"] == null ? "" : Convert.ToString(everyPlan["FPRESETENTRYTEXT_P2"]);
                                break;
                            }
                            else if (Convert.ToInt64(everyPlan["FCOSTID_P_Id"]) == 0 && remainRate == 0)//预留行,应该找下个
                            {
                                //遍历源单所有成本项目，目标付款计划中没有的
                                foreach (var eachSourcePayBillGroupByCost in sourcePayBillGroupByCost)
                                {
                                    if (!targetTMAccountGroupByCost.ContainsKey(eachSourcePayBillGroupByCost.Key))
                                    {
                                        // A reserved plan row, with no cost item and a zero rate,
                                        // takes the first source group that has no plan group yet,
                                        // at the full 100 percent and that group's whole amount.
                                        DynamicObject firstSourceRow = eachSourcePayBillGroupByCost.Value[0];
                                        costitem_id = firstSourceRow["FCOSTID_Id"] == null ? 0 : Convert.ToInt64(firstSourceRow["FCOSTID_Id"]);
                                        baserow1_id = firstSourceRow["FPRESETENTRYBASE1_Id"] == null ? 0 : Convert.ToInt64(firstSourceRow["FPRESETENTRYBASE1_Id"]);
                                        // Base 2 and text 2 are not part of the grouping key, so
                                        // they come from the reserved plan row rather than the
                                        // source row.
                                        baserow2_id = everyPlan["FPRESETENTRYBASE_P2_Id"] == null ? 0 : Convert.ToInt64(everyPlan["FPRESETENTRYBASE_P2_Id"]);
                                        costitemdept_id = firstSourceRow["FCOSTDEPARTMENTID_Id"] == null ? 0 : Convert.ToInt64(firstSourceRow["FCOSTDEPARTMENTID_Id"]);
                                        presettext1 = firstSourceRow["FPRESETENTRYTEXT1"] == null ? "" : Convert.ToString(firstSourceRow["FPRESETENTRYTEXT1"]);
                                        presettext2 = everyPlan["FPRESETENTRYTEXT_P2"] == null ? "" : Convert.ToString(everyPlan["FPRESETENTRYTEXT_P2"]);
                                        payRate = 100m;
                                        taxAmountFor = eachSourcePayBillGroupByCost.Value.Sum(s => Convert.ToDecimal(s[FALLAMOUNTFOR_D]));//不计成本项目的金额和
                                        payAmount = taxAmountFor;
                                        break;
                                    }
                                }
                                // The outer scan stops only once a non-zero cost item was found;
                                // otherwise the remaining plan groups are still examined.
                                if (costitem_id != 0 && payRate != 0)
                                {
                                    break;
                                }
                            }
                        }
                        // FCOSTID_P is given the FCOSTID value of the first source row with the
                        // chosen cost item id, not the id itself; the result is null when no
                        // source row has that id.
                        object CostItem = payabEntryData.FirstOrDefault(p => (p["FCOSTID_Id"] == null ? 0 : Convert.ToInt64(p["FCOSTID_Id"])) == costitem_id) == null ? null : payabEntryData.FirstOrDefault(p => (p["FCOSTID_Id"] == null ? 0 : Convert.ToInt64(p["FCOSTID_Id"])) == costitem_id)["FCOSTID"];

                        // The field writes sit between BeginIniti and EndIniti, with UpdateView
                        // refreshing the rate cell and UpdateFieldValueForHeadPlan called with the
                        // new amount and true.
                        this.View.Model.BeginIniti();
                        this.View.Model.SetValue(FPAYAMOUNTFOR, payAmount, curRow);
                        this.View.Model.SetValue("FCOSTID_P", CostItem, curRow);
                        this.View.Model.SetValue(FPAYRATE, payRate, curRow);
                        this.View.Model.SetValue("FPRESETENTRYBASE_P1", baserow1_id, curRow);       //基准额1
                        this.View.Model.SetValue("FPRESETENTRYBASE_P2", baserow2_id, curRow);       //基准额2
                        this.View.Model.SetValue("FCOSTDEPARTMENTID_P", costitemdept_id, curRow);   //成本部门
                        this.View.Model.SetValue("FPRESETENTRYTEXT_P1", presettext1, curRow);       //预设文本1
                        this.View.Model.SetValue("FPRESETENTRYTEXT_P2", presettext2, curRow);       //预设文本2
                        this.View.UpdateView(FPAYRATE, curRow);
                        UpdateFieldValueForHeadPlan(curRow, payAmount, true);
                        this.View.Model.EndIniti();
                        return;
                    }

                    //按成本项目汇总付款计划
                    Dictionary<long, List<DynamicObject>> planGroupByCostId = tMAccountEntryData
                        .GroupBy(x => Convert.ToInt64(x["FCOSTID_P_Id"]))
                        .ToDictionary(x => x.Key, y => y.ToList());
                    // Fallback grouping by cost item id alone; Convert.ToInt64 turns a null id
                    // into 0, so rows without a cost item share key 0.
                    decimal costRate = 0m;
                    long costId = 0;
                    foreach (var item in planGroupByCostId)
                    {
                        // The same partial-coverage test as above, but per cost item. For example,
                        // rates 70 give payRate 30, and a source total of 2000 minus a planned
                        // 1400 gives payAmount 600.
                        costRate = item.Value.Sum(p => Convert.ToDecimal(p[FPAYRATE]));
                        if (costRate != 100m && costRate != 0)
                        {
                            payRate = 100m - costRate;
                            //源单中同一成本项目的分录
                            var sourceRows = payabEntryData.Where(w => Convert.ToInt64(w["FCOSTID_Id"]) == item.Key);
                            if (sourceRows != null && sourceRows.Count() > 0)
                            {
                                // Only source rows with the same cost item id count toward this
                                // item's total; with none, the total is taken as 0.
                                taxAmountFor = sourceRows.Sum(s => Convert.ToDecimal(s[FALLAMOUNTFOR_D]));
                            }
                            else
                            {
                                taxAmountFor = 0m;
                            }
                            planRateTotal = item.Value.Sum(p => Convert.ToDecimal(p["PAYAMOUNTFOR"]));
                            payAmount = taxAmountFor - planRateTotal;
                            costId = item.Key;
                            break;
                        }
                        // Tested after the partial-coverage check, so a key-0 group only counts as
                        // a reserved row when its rates add up to exactly 0.
                        if (item.Key == 0 && costRate == 0)//预留行,取付款计划中没有的成本项目
                        {
                            List<long> planCostIds = planGroupByCostId.Keys.ToList();
                            foreach (DynamicObject sourceRow in payabEntryData)
                            {
                                // Takes the first source row, in entry order, whose cost item is
                                // not yet a key of the plan grouping.
                                if (!planCostIds.Contains(Convert.ToInt64(sourceRow["FCOSTID_Id"])))
                                {
                                    costId = Convert.ToInt64(sourceRow["FCOSTID_Id"]);
                                    payRate = 100m;
                                    var costRows = payabEntryData.Where(w => Convert.ToInt64(w["FCOSTID_Id"]) == costId);
                                    if (costRows != null && costRows.Count() > 0)
                                    {
                                        taxAmountFor = costRows.Sum(s => Convert.ToDecimal(s[FALLAMOUNTFOR_D]));
                                    }
                                    else
                                    {
                                        taxAmountFor = 0m;
                                    }
                                    payAmount = taxAmountFor;
                                    break;
                                }
                            }
                            // The outer loop ends only when a non-zero cost item was found for the
                            // reserved row.
                            if (costId != 0 && payRate != 0)
                            {
                                break;
                            }
                        }
                    }
                    // Same lookup as in the key-matched branch: the first source row's FCOSTID
                    // object for costId, or null.
                    object costItemValue = payabEntryData.FirstOrDefault(p => (p["FCOSTID_Id"] == null ? 0 : Convert.ToInt64(p["FCOSTID_Id"])) == costId) == null ? null : payabEntryData.FirstOrDefault(p => (p["FCOSTID_Id"] == null ? 0 : Convert.ToInt64(p["FCOSTID_Id"])) == costId)["FCOSTID"];

                    this.View.Model.BeginIniti();
                    this.View.Model.SetValue(FPAYAMOUNTFOR, payAmount, curRow);
                    this.View.Model.SetValue("FCOSTID_P", costItemValue, curRow);
                    this.View.Model.SetValue(FPAYRATE, payRate, curRow);
                    this.View.UpdateView(FPAYRATE, curRow);
                    UpdateFieldValueForHeadPlan(curRow, payAmount, true);
                    this.View.Model.EndIniti();
                    return;
                }

                //------目标为空的
                for (int cur = 0; cur <= rowCount - 1; cur++)
                {
                    // This sum includes the current row's existing rate. For example, rates 40 and
                    // 35 plus a current 0 give 75, so the row gets 25, together with the remaining
                    // amount from above.
                    payRate += Convert.ToDecimal(this.View.Model.GetValue(FPAYRATE, cur));//比例
                }

                payRate = 100m - payRate;

 
                this.View.Model.BeginIniti();
                this.View.Model.SetValue(FPAYAMOUNTFOR, payAmount, curRow);//金额,
                this.View.Model.SetValue(FPAYRATE, payRate, curRow);//比例
                this.View.UpdateView(FPAYRATE, curRow);
                UpdateFieldValueForHeadPlan(curRow, payAmount, true);
                this.View.Model.EndIniti();

                return;

                #endregion
            }
            // The last-row rule applies only to ordinary edits, and only when the plan amounts
            // already add up to exactly the total.
            if (rowCount == curRow + 1)//最后一行
            {
                #region  按比例还是按税价合计计算

                // For example, total 1000 with rows of 600 and 400 matches exactly, so the last
                // rate is not derived from its amount.
                planRateTotal = SumPayAmountForPlan(FENTITYPLAN, FPAYAMOUNTFOR, true);
                //获得本次已录入的金额合计
                if (taxAmountFor == planRateTotal)//最后一行做特殊处理
                {
                    string payMethod1 = GetPaymentMethod();
                    // For these methods, GetPayRate supplies the figure that is subtracted from
                    // 100 below.
                    if (payMethod1 == "2" || payMethod1 == "3")//按物料和按单据体金额
                    {
                        //这里要对计算方式进行判断，数量则按数量金额计算，金额则按照金额金额计算
                        payRate = GetPayRate(payMethod1, curRow);
                    }
                    else
                    {
                        //普通账户计算方式
                        for (int cur = 0; cur < rowCount - 1; cur++)
                        {
                            // Unlike the toolbar path, this loop stops before the last row, so
                            // only the earlier rows' rates are summed; e.g. 60 leaves 40.
                            payRate += Convert.ToDecimal(this.View.Model.GetValue(FPAYRATE, cur));//比例
                        }
                    }

                    // Taking the remainder from 100 makes the rates add up to exactly 100 instead
                    // of collecting rounding leftovers.
                    payRate = 100m - payRate; //最后一行比例直接由总比例减第一行到第N行比例和，获取
                    // Marks the rate as final so the amount-based calculation below is skipped.
                    isSum = true;
                }
                #endregion
            }

            // Reached for every non-last row, and for a last row whose amounts do not yet match
            // the total.
            if (!isSum)//不是最后一行
            {
                #region 按最后一行核算方式取值计算比例
                // The rate is derived from the row's stored amount, and the total is recalculated
                // for this row before dividing.
                payAmount = Convert.ToDecimal(this.View.Model.GetValue(FPAYAMOUNTFOR, curRow));//金额
                //这里采用计算后的税价合计
                taxAmountFor = GetAllAmountFor(taxAmountFor, curRow);//税价合计
                if (taxAmountFor == 0)
                {
                    // A recalculated total of zero would make the division below impossible, so
                    // the row is left as it is.
                    return;
                }
                // For example, amount 250 of a total 1000 gives 250 × 100 / 1000 = 25.
                payRate = payAmount * 100 / taxAmountFor;//比例
                //取最后一行比较付款方式，直接套取最后一行没有太大的作用，应首先判断一下付款方式是否为比例,关联的单据金额到的时候，根据当前的比例结算，但是新增没有比例概念
                BOSEnums.Enu_RoundType roundType = (BOSEnums.Enu_RoundType)Enum.Parse(typeof(BOSEnums.Enu_RoundType), "1", true);
                DynamicObjectCollection roundTypes = CommonServiceHelper.GetCurrencyData(this.Context,
                                                                                         this.View.Model.
                                                                                             GetBaseDataID(
                                                                                                 FCURRENCYID, 0));
                //本币币别
                if (roundTypes != null && roundTypes.Count > 0)
                {
                    // The rounding type comes from the first returned currency row's FROUNDTYPE.
                    roundType = (BOSEnums.Enu_RoundType)Convert.ToInt32(roundTypes[0]["FROUNDTYPE"]);
                }
                // The rate is rounded to 5 decimals, so 1/3 of the total becomes 33.33333.
                payRate = FieldFormatterUtil.MathRound(payRate, roundType, 5);
                #endregion
            }

            // Both edit paths pass the row's currently stored amount with false, unlike the
            // toolbar writes, which pass true.
            UpdateFieldValueForHeadPlan(curRow, Convert.ToDecimal(this.View.Model.GetValue(FPAYAMOUNTFOR, curRow)), false);

            // The rate is written back only when it differs from the stored one.
            decimal curPayRate = Convert.ToDecimal(this.View.Model.GetValue(FPAYRATE, curRow));
            if (payRate != curPayRate)
            {
                // Raised just before SetValue, so the flag is already true while the new rate is
                // being applied.
                doNotCalculateAmount = true;
                this.View.Model.SetValue(FPAYRATE, payRate, curRow);
            }
        } 
        #endregion
    }
}
