/*
 * Fills and sizes the payment-plan rows (entity FENTITYPLAN) of a payable or receivable bill from
 * its detail entries and payment conditions. GetAllAmountFor picks the amount a plan row is based
 * on: the passed-in total, a per-order or per-material figure, or a sum of detail entries matched
 * by cost item, preset fields and sometimes cost department. GetPayRate totals the rate already
 * used by sibling plan rows. AddNewPlanRow inserts a row, lets CalculatePayRateForHead fill it,
 * and drops it again when no positive rate is left. CalByMarOrOrder first calls SetFieldBySForm,
 * which rewrites the shared field-key members for receivable forms; every later lookup through
 * those members then uses the receivable keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.SCM;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.Business.PlugIn
{
    public partial class ArAPableBillEdit : AbstractBillPlugIn
    {
        /// <summary>
        ///     获取当前所有行
        /// </summary>
        /// <param name="allAmountFor"></param>
        /// <param name="index">当前计划行</param>
        /// <returns></returns>
        private decimal GetAllAmountFor(decimal allAmountFor, int index)
        {
            //成本分组情况
            bool isPayByGroup = this.View.Model.GetValue("FISGENERATEPLANBYCOSTITEM") != null && System.Convert.ToBoolean(this.View.Model.GetValue("FISGENERATEPLANBYCOSTITEM"));

            // When the bill is not flagged to build its plan by cost item, the amount depends only
            // on the payment method read from the bill.
            if (!isPayByGroup)
            {
                //如果不是按照分组
                string paymentMethod = GetPaymentMethod();

                // Method "1" and an empty method both return the caller's total unchanged, so no
                // plan or detail data is read.
                if (string.IsNullOrEmpty(paymentMethod) || paymentMethod == "1")
                {
                    //按单一支付或者为空
                    return allAmountFor;
                }
                // The plan rows and the AP_PAYABLEENTRY detail rows are loaded only here, because
                // only methods "2" and "3" need them.
                Entity fPlanEntity = this.View.BusinessInfo.GetEntity(FENTITYPLAN);
                DynamicObjectCollection entityPlanDos = this.View.Model.GetEntityDataObject(fPlanEntity);
                DynamicObjectCollection entityDos = this.View.Model.DataObject["AP_PAYABLEENTRY"] as DynamicObjectCollection;

                // A method other than "1", "2" or "3" falls through both branches and returns the
                // caller's total unchanged.
                if (paymentMethod == "2")
                {
                    //按销售
                    allAmountFor = GetAllAmountForByOrder(entityDos, entityPlanDos, index);
                }
                else if (paymentMethod == "3")
                {
                    //按物料
                    allAmountFor = GetAllAmountForByMar(entityDos, entityPlanDos, index);
                }
                // The figure returned here is the per-order or per-material amount from the helper
                // for the plan row at index.
                return allAmountFor;
            }
            #region 计划行按成本项目生成的情况，取计划行成本部门为空的数据源

            // Cost-item path: the amount is the sum of detail entries that belong to the plan row
            // at index.
            DynamicObjectCollection entitys = this.View.Model.DataObject["AP_PAYABLEENTRY"] as DynamicObjectCollection;
            Entity planEntity = this.View.BusinessInfo.GetEntity(FENTITYPLAN);
            DynamicObjectCollection headPlanColl = this.View.Model.GetEntityDataObject(planEntity);

            // These count the plan rows and the detail rows that carry a cost department, which
            // decides whether the department takes part in matching.
            int sHCostPlanCostDeptId = 0;
            int sHCostEntryCostDeptId = 0;

            foreach (DynamicObject item in headPlanColl)
            {
                // The Contains check skips rows without the property; a null or zero department id
                // is not counted.
                if (item.Contains("FCOSTDEPARTMENTID_P_Id") && item["FCOSTDEPARTMENTID_P_Id"] != null && System.Convert.ToInt64(item["FCOSTDEPARTMENTID_P_Id"]) != 0)
                {
                    sHCostPlanCostDeptId++;
                }
            }

            foreach (DynamicObject item in entitys)
            {
                if (item.Contains("FCOSTDEPARTMENTID_Id") && item["FCOSTDEPARTMENTID_Id"] != null && System.Convert.ToInt64(item["FCOSTDEPARTMENTID_Id"]) != 0)
                {
                    sHCostEntryCostDeptId++;
                }
            }

            // When no plan row has a department but some detail rows do, the department is left
            // out of the match. Example: plan row cost item A; detail rows A/dept1 100 and A/dept2
            // 50 give 150. If the plan rows carried dept1, the else branch would give 100.
            if (sHCostPlanCostDeptId == 0 && sHCostEntryCostDeptId != 0)
            {
                DynamicObjectCollection dc = entitys;
                // Matching compares trimmed strings without regard to case, so ids match on their
                // text form. headPlanColl[index] must exist, or the lambda throws when the query
                // runs.
                IEnumerable<DynamicObject> payEntrys = dc.Where(w => System.Convert.ToString(w["FCOSTID_Id"]).Trim().EqualsIgnoreCase(System.Convert.ToString(headPlanColl[index]["FCOSTID_P_Id"]).Trim())
                                                                  && System.Convert.ToString(w["FPRESETENTRYTEXT1"]).Trim().EqualsIgnoreCase(System.Convert.ToString(headPlanColl[index]["FPRESETENTRYTEXT_P1"]).Trim())
                                                                  && System.Convert.ToString(w["FPRESETENTRYBASE1_Id"]).Trim().EqualsIgnoreCase(System.Convert.ToString(headPlanColl[index]["FPRESETENTRYBASE_P1_Id"]).Trim()));
                // Count enumerates the deferred query once and Sum enumerates it again. No match
                // gives an amount of 0.
                if (payEntrys != null && payEntrys.Count() > 0)
                {
                    // The basis is the sum of FALLAMOUNTFOR_D over the matched detail rows.
                    allAmountFor = payEntrys.Sum(s => System.Convert.ToDecimal(s[FALLAMOUNTFOR_D]));
                }
                else
                {
                    // A plan row with no matching detail row has no amount to split.
                    allAmountFor = 0;
                }
            }
            else
            {
                // In every other case, including when the plan rows carry departments, the cost
                // department must match as well.
                DynamicObjectCollection dr = entitys;
                IEnumerable<DynamicObject> payEntrys = dr.Where(w => System.Convert.ToString(w["FCOSTID_Id"]).Trim().EqualsIgnoreCase(System.Convert.ToString(headPlanColl[index]["FCOSTID_P_Id"]).Trim())
                                                                  && System.Convert.ToString(w["FPRESETENTRYTEXT1"]).Trim().EqualsIgnoreCase(System.Convert.ToString(headPlanColl[index]["FPRESETENTRYTEXT_P1"]).Trim())
                                                                  && System.Convert.ToString(w["FPRESETENTRYBASE1_Id"]).Trim().EqualsIgnoreCase(System.Convert.ToString(headPlanColl[index]["FPRESETENTRYBASE_P1_Id"]).Trim())
                                                                  && System.Convert.ToString(w["FCOSTDEPARTMENTID_Id"]).Trim().EqualsIgnoreCase(System.Convert.ToString(headPlanColl[index]["FCOSTDEPARTMENTID_P_Id"]).Trim()));
                if (payEntrys != null && payEntrys.Count() > 0)
                {
                    allAmountFor = payEntrys.Sum(s => System.Convert.ToDecimal(s[FALLAMOUNTFOR_D]));
                }
                else
                {
                    // No matching detail row again gives 0.
                    allAmountFor = 0;
                }
            }

            #endregion
            return allAmountFor;
        }

        /// <summary>
        ///     获取当前分录行 支付单据当前行的支付比例
        /// </summary>
        /// <param name="paymentMethod"></param>
        /// <param name="curRow">当前行</param>
        private decimal GetPayRate(string paymentMethod, int curRow)
        {
            // Sums FPAYRATE over the other plan rows of the same order, which gives the rate
            // already allocated. Example: sibling rates 30 and 20 return 50. curRow must be a
            // valid plan row index.
            Entity fPlanEntity = this.View.BusinessInfo.GetEntity(FENTITYPLAN);
            DynamicObjectCollection entityPlanDos = this.View.Model.GetEntityDataObject(fPlanEntity);
            DynamicObject curObj = entityPlanDos[curRow];
            // Method "3" also requires the same order entry and material. Any other method, not
            // only "2", matches on the order alone.
            IEnumerable<DynamicObject> allPayPlans = null;
            if (paymentMethod == "3")
            {
                //按物料
                allPayPlans = entityPlanDos.Where(w =>
                    System.Convert.ToString(w[ORDERIDNAME_P]).Trim().EqualsIgnoreCase(System.Convert.ToString(curObj[ORDERIDNAME_P]).Trim())
                    && System.Convert.ToInt64(w[FORDERENTRYID_P]) == System.Convert.ToInt64(curObj[FORDERENTRYID_P])
                    && System.Convert.ToInt64(w[FMATERIALID_P + "_Id"]) == System.Convert.ToInt64(curObj[FMATERIALID_P + "_Id"])
                    && !(System.Convert.ToInt32(w[SEQ]) == System.Convert.ToInt32(curObj[SEQ])));
            }
            else
            {
                //按销售
                allPayPlans = entityPlanDos.Where(w =>
                    System.Convert.ToString(w[ORDERIDNAME_P]).Trim().EqualsIgnoreCase(System.Convert.ToString(curObj[ORDERIDNAME_P]).Trim())
                   && !(System.Convert.ToInt32(w[SEQ]) == System.Convert.ToInt32(curObj[SEQ])));
            }

            // The current row is left out by its SEQ, so its own rate never counts. With no
            // sibling the result is 0.
            if (allPayPlans != null && allPayPlans.Count() > 0)
            {
                return allPayPlans.Sum(s => System.Convert.ToDecimal(s[FPAYRATE]));
            }
            return 0;
        }

        /// <summary>
        ///     添加分录行，初始化相关值
        /// </summary>
        /// <param name="index"></param>
        private void AddNewPlanRow(int index)
        {
            // Row insertion and the value setting below are wrapped in a BeginIniti/EndIniti pair
            // on the model.
            this.Model.BeginIniti();

            // 插入行
            this.View.Model.InsertEntryRow(FENTITYPLAN, index);

            // This count is overwritten by the next line. The new row is addressed by the
            // insertion index.
            var newRowIndex = this.View.Model.GetEntryRowCount(FENTITYPLAN) - 1;//获取当前所有行数，减1

            newRowIndex = index;

            // A negative index returns at this point, so nothing below runs.
            if (newRowIndex < 0)
            {
                return;
            }

            // CalculatePayRateForHead gives the new row its rate, and the due date defaults to one
            // day past the current date.
            this.CalculatePayRateForHead(newRowIndex, true);
            SetEndDateDefaultValueWhenAddNewRow(newRowIndex, 1);//到期日为当前日期+1
            // A missing rate reads as 0. A rate of zero or less means nothing is left to allocate,
            // so the inserted row is removed again.
            decimal addAmount = IxbeNo.FIN.Core.BillExtension.GetValue<decimal>(this.View.Model, FPAYRATE, newRowIndex, 0);
            if (addAmount <= 0)
            {
                View.Model.DeleteEntryRow(FENTITYPLAN, newRowIndex);
            }

            this.Model.EndIniti();
            // The plan grid is refreshed once, after initialisation ends.
            this.View.UpdateView(FENTITYPLAN);
        }

        /// <summary>
        ///     销售业务-1分录货物明细行增加时，自动拆分对应的预收计划行时，源单类型为销售订单时，
        ///     上游单据的预收计划行信息带入到下游单据里
        /// </summary>
        /// <param name="paymentMethod">条件类型</param>
        /// <param name="curRow">当前行</param>
        private void CalByMarOrOrder(string paymentMethod, int curRow)
        {
            // A payable bill reads payment conditions and any other form reads receipt conditions.
            // This id also picks the field keys and the order-number key used below.
            string sFormID = this.View.BusinessInfo.GetForm().Id == "AP_Payable" ? "BD_PaymentCondition" : "BD_RecCondition";
            // This must run before any field-key member is read, because for receivable forms it
            // replaces the keys used in every lookup below.
            SetFieldBySForm(sFormID);
            // Each dictionary is one detail entry with its order, material, preset fields, price,
            // quantity and FALLAMOUNTFOR_D amount.
            List<Dictionary<string, object>> oper = GetEntryDetailByLCon(paymentMethod);
            if (oper != null && oper.Count > 0)
            {
                //获取头部计划行数据包
                Entity fPlanEntity = this.View.BusinessInfo.GetEntity(FENTITYPLAN);
                DynamicObjectCollection entityPlanDos = this.View.Model.GetEntityDataObject(fPlanEntity); ;
                // At most one entry ends up written into curRow. Every path breaks except the one
                // where existing plan rows already cover the entry, which moves on to the next
                // entry.
                foreach (var tempEntry in oper)
                {
                    // The entry's full amount, compared below with what its plan rows already
                    // schedule.
                    decimal amountForCur = System.Convert.ToDecimal(tempEntry[FALLAMOUNTFOR_D]);
                    IEnumerable<DynamicObject> curOrderPlans = null;
                    // Method "3" ties a plan row to the entry by order number, order entry,
                    // material and the first preset base and text. Method "2" drops the order
                    // entry and material.
                    if (paymentMethod == "3")
                    {
                        //按物料
                        curOrderPlans = entityPlanDos.Where(w =>
                            System.Convert.ToString(w[ORDERIDNAME_P]).Trim().EqualsIgnoreCase(System.Convert.ToString(tempEntry[FORDERNUMBER]).Trim())
                            && System.Convert.ToInt64(tempEntry[FORDERENTRYID]) == System.Convert.ToInt64(w[FORDERENTRYID_P])
                            && System.Convert.ToInt64(w[FMATERIALID_P + "_Id"]) == System.Convert.ToInt64(tempEntry["MATERIALID_Id"])
                            && System.Convert.ToInt64(w["FPRESETENTRYBASE_P1_Id"]) == System.Convert.ToInt64(tempEntry["FPRESETENTRYBASE1_Id"])
                            && System.Convert.ToString(w["FPRESETENTRYTEXT_P1"]).Trim() == System.Convert.ToString(tempEntry["FPRESETENTRYTEXT1"]).Trim());
                    }
                    else if (paymentMethod == "2")
                    {
                        //按销售
                        curOrderPlans = entityPlanDos.Where(w =>
                            System.Convert.ToString(w[ORDERIDNAME_P]).Trim().EqualsIgnoreCase(System.Convert.ToString(tempEntry[FORDERNUMBER]))
                            && System.Convert.ToInt64(w["FPRESETENTRYBASE_P1_Id"]) == System.Convert.ToInt64(tempEntry["FPRESETENTRYBASE1_Id"])
                            && System.Convert.ToString(w["FPRESETENTRYTEXT_P1"]).Trim() == System.Convert.ToString(tempEntry["FPRESETENTRYTEXT1"]).Trim());
                    }
                    // Matching plan rows exist, so the new row, if written, takes only the
                    // uncovered remainder.
                    if (curOrderPlans != null && curOrderPlans.Count() > 0)
                    {
                        decimal recAmountFor = curOrderPlans.Sum(s => System.Convert.ToDecimal(s["PAYAMOUNTFOR"]));
                        // Absolute values let negative amounts follow the same rule. An entry
                        // fully covered by its plans falls to continue.
                        if (Math.Abs(amountForCur) > Math.Abs(recAmountFor))
                        {
                            decimal rate = curOrderPlans.Sum(s => System.Convert.ToDecimal(s[FPAYRATE]));
                            // The row gets the rest of 100 percent, capped at 100. Example:
                            // matched rates 30 and 40 give 30; a sum of 120 gives 100.
                            rate = rate > 100 ? 100 : (100 - rate);
                            // Example: entry 1000 with planned 700 leaves 300 for curRow.
                            decimal remainAmountFor = amountForCur - recAmountFor;
                            // Order, material, preset and price data are copied from the first
                            // matched plan row.
                            DynamicObject orderPlan = curOrderPlans.FirstOrDefault();
                            if (ObjectUtils.IsNullOrEmpty(orderPlan))
                            {
                                break;
                            }
                            this.View.Model.BeginIniti();
                            this.Model.SetValue(FPAYAMOUNTFOR, remainAmountFor, curRow);
                            this.Model.SetValue(FPAYRATE, rate, curRow);
                            if (sFormID == "BD_RecCondition")
                            {
                                // The receivable form stores the order number under the key with
                                // "F" in front; the payable form uses the key as is.
                                this.Model.SetValue("F" + ORDERIDNAME_P, orderPlan[ORDERIDNAME_P], curRow);
                            }
                            else
                            {
                                this.Model.SetValue(ORDERIDNAME_P, orderPlan[ORDERIDNAME_P], curRow);
                            }
                            this.Model.SetValue(FMATERIALID_P, orderPlan[FMATERIALID_P], curRow);
                            this.Model.SetValue(FMATERIALID_P + "_Id", orderPlan[FMATERIALID_P + "_Id"], curRow);
                            this.Model.SetValue(FORDERSEQ, orderPlan[FORDERSEQ], curRow);
                            this.Model.SetValue(FORDERENTRYID_P, orderPlan[FORDERENTRYID_P], curRow);
                            this.Model.SetValue("FPRESETENTRYBASE_P1", orderPlan["FPRESETENTRYBASE_P1"], curRow);
                            this.Model.SetValue("FPRESETENTRYBASE_P2", orderPlan["FPRESETENTRYBASE_P2"], curRow);
                            this.Model.SetValue("FPRESETENTRYBASE_P1_Id", orderPlan["FPRESETENTRYBASE_P1_Id"], curRow);
                            this.Model.SetValue("FPRESETENTRYBASE_P2_Id", orderPlan["FPRESETENTRYBASE_P2_Id"], curRow);
                            this.Model.SetValue("FPRESETENTRYTEXT_P1", orderPlan["FPRESETENTRYTEXT_P1"], curRow);
                            this.Model.SetValue("FPRESETENTRYTEXT_P2", orderPlan["FPRESETENTRYTEXT_P2"], curRow);
                            this.Model.SetValue(FPRICE_P, orderPlan[PRICE_P], curRow);
                            // The quantity is derived by GetQty from the remaining amount and the
                            // source plan's price and quantity.
                            this.Model.SetValue(FQTY_P, GetQty(remainAmountFor, orderPlan[PRICE_P], orderPlan[QTY_P]), curRow);
                            // The price unit is set only when the source carries a positive unit
                            // id.
                            if (Convert.ToInt64(orderPlan[PRICEUNITID_P]) > 0)
                            {
                                this.Model.SetItemValueByID(FPRICEUNITID_P, orderPlan[PRICEUNITID_P], curRow);
                            }
                            // The due date is one day after the latest due date among the matched
                            // plans. Example: latest the 10th gives the 11th.
                            var row1 = curOrderPlans.Select(s => System.Convert.ToDateTime(s["ENDDATE"])).Max();
                            var maxDate = row1.AddDays(1);
                            this.Model.SetValue(FENDDATE, maxDate, curRow);
                            // The head plan fields are updated with the remainder as the row
                            // amount before initialisation ends.
                            this.UpdateFieldValueForHeadPlan(curRow, remainAmountFor, true);

                            this.Model.EndIniti();
                            break;
                        }
                        // This entry is already fully planned, so the next entry is tried.
                        continue;
                    }

                    // No plan row matches this entry, so the bill's payment condition supplies the
                    // date, rate and amount.
                    long fPayConditon = this.Model.GetBaseDataID(FPayConditon, 0);
                    DateTime FACCNTTIMEJUDGETIME = Convert.ToDateTime(this.Model.GetValue("FACCNTTIMEJUDGETIME"));
                    // Date map from the condition, based on the account-time judge date.
                    // GetEndDate uses it below.
                    Dictionary<long, string> dic = PaySetConditionServiceHelper.GetODDate(base.Context, fPayConditon, sFormID, FACCNTTIMEJUDGETIME);
                    DynamicObjectCollection conditionInfo = this.GetConditionInfo(fPayConditon, sFormID, "FRate");
                    // The condition lines are adjusted against the entry amount before the first
                    // is taken. Its FAmount gives the row amount and quantity below.
                    ReSetConditionInfo(conditionInfo, amountForCur);
                    // Only the first condition line is used. Without any line the loop stops and
                    // nothing is written.
                    DynamicObject payRate = conditionInfo.FirstOrDefault();
                    if (ObjectUtils.IsNullOrEmpty(payRate))
                    {
                        break;
                    }

                    this.View.Model.BeginIniti();
                    this.Model.SetValue(FENDDATE, this.GetEndDate(dic, payRate), curRow);
                    this.Model.SetValue(FPAYRATE, payRate["FRate"], curRow);
                    if (sFormID == "BD_RecCondition")
                    {
                        // The same "F"-prefixed key rule as above; here the order number comes
                        // from the detail entry.
                        this.Model.SetValue("F" + ORDERIDNAME_P, tempEntry[FORDERNUMBER], curRow);
                    }
                    else
                    {
                        this.Model.SetValue(ORDERIDNAME_P, tempEntry[FORDERNUMBER], curRow);
                    }
                    this.Model.SetValue(FMATERIALID_P, tempEntry["MATERIALID"], curRow);
                    this.Model.SetValue(FMATERIALID_P + "_Id", tempEntry["MATERIALID_Id"], curRow);
                    this.Model.SetValue(FORDERSEQ, tempEntry[FORDERSEQ], curRow);
                    this.Model.SetValue(FORDERENTRYID_P, tempEntry[FORDERENTRYID], curRow);
                    this.Model.SetValue("FPRESETENTRYBASE_P1", tempEntry["FPRESETENTRYBASE1"], curRow);
                    this.Model.SetValue("FPRESETENTRYBASE_P2", tempEntry["FPRESETENTRYBASE2"], curRow);
                    this.Model.SetValue("FPRESETENTRYBASE_P1_Id", tempEntry["FPRESETENTRYBASE1_Id"], curRow);
                    this.Model.SetValue("FPRESETENTRYBASE_P2_Id", tempEntry["FPRESETENTRYBASE2_Id"], curRow);
                    this.Model.SetValue("FPRESETENTRYTEXT_P1", tempEntry["FPRESETENTRYTEXT1"], curRow);
                    this.Model.SetValue("FPRESETENTRYTEXT_P2", tempEntry["FPRESETENTRYTEXT2"], curRow);
                    this.Model.SetValue(FPRICE_P, tempEntry[PRICE_P], curRow);
                    // The quantity here comes from the condition amount instead of a remainder.
                    this.Model.SetValue(FQTY_P, GetQty(payRate["FAmount"], tempEntry[PRICE_P], tempEntry[QTY_P]), curRow);
                    if (Convert.ToInt64(tempEntry[PRICEUNITID_P]) > 0)
                    {
                        this.Model.SetItemValueByID(FPRICEUNITID_P, tempEntry[PRICEUNITID_P], curRow);
                    }
                    this.Model.SetValue(FPAYAMOUNTFOR, payRate["FAmount"], curRow);
                    this.UpdateFieldValueForHeadPlan(curRow, Convert.ToDecimal(payRate["FAmount"]), true);
                    this.Model.EndIniti();
                    // Only the first entry without matching plans fills the row.
                    break;
                }
            }
        }

        /// <summary>
        /// Switches the shared field-key members to the receivable form's keys.
        /// </summary>
        private void SetFieldBySForm(string sFormID)
        {
            //应收&预收差异字段
            if (sFormID == "BD_RecCondition")
            {
                // There is no branch for the payment form, so keys set here stay for later calls
                // on this plug-in. A payable call keeps whatever the members hold.
                ORDERIDNAME_P = "ORDERBILLNO";
                FMATERIALID_P = "FMATERIALID_S";
                FORDERENTRYID_P = "FRECEIVABLEENTRYID";
                FORDERENTRYID = "ORDERENTRYID";
                //应收取源单销售订单
                SRCFORMID = "SAL_SaleOrder";
                SRCENTRYKEY = "FSaleOrderEntry";
            }
        }
    }
}
