/*
 * Maintains the payment-plan entry rows of a bill edit form from amounts that come grouped by cost
 * item, preset base 1, preset text 1 and cost department, and adds a lookup filter to the supplier
 * and customer fields. SetPlanWhenUnchangedPayRate has two paths. When plans are generated by cost
 * item, it either reconciles existing rows against the groups (update, add, delete, renumber) or,
 * on first generation, clones the current rows once per group. Otherwise it hands off to
 * SetPlanConditionDefault, unless the rates total exactly 100, in which case it recomputes every
 * row from the bill total. AppendForF7 and AppendForSetByNumber share the cached IsInitBill flag
 * and AppendInnerFilter.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn
{
    public partial class ArAPableBillEdit : AbstractBillPlugIn
    {
        #region Protected Fields

        /// <summary>
        /// Changes planCollection in place and also adds rows through View.Model. A plan row
        /// belongs to a group when four keys match: cost item id, preset base 1 id, trimmed preset
        /// text 1 and cost department id. Entry rows are compared on the same four keys, with a
        /// null entry value read as 0 or an empty string.
        /// </summary>
        private void SetPlanWhenUnchangedPayRate(Dictionary<string, groupPlanInfo> itemAmount, bool isgeneratebycostitem, DynamicObjectCollection planCollection, DynamicObjectCollection entrys)
        {
            if (isgeneratebycostitem)
            {
                List<groupPlanInfo> removegroup_list = null;
                // 处理计划明细与生效分录的多对多分摊映射关系变更导致的款项分摊计划异常问题
                if (planCollection.Any(p => Convert.ToInt64(p["FCOSTID_P_Id"]) != 0))
                {
                    // Collects the keys of plan rows that no entry row matches. It is filled only
                    // after the add loop and is used by the backward removal pass below.
                    removegroup_list = new List<groupPlanInfo>();
                    // 添加缺失的计划明细
                    foreach (KeyValuePair<string, groupPlanInfo> item in itemAmount)
                    {
                        long costitem_id = item.Value.costItemId;
                        // The exchange rate is read again for each group, but every group gets the
                        // same form value.
                        decimal exchangeRate = Convert.ToDecimal(this.View.Model.GetValue("FExchangeRate"));
                        decimal all_amount = item.Value.amount;
                        // 如果计划明细存在，则修改金额
                        if (planCollection.Any(p => Convert.ToInt64(p["FCOSTID_P_Id"]) == costitem_id && Convert.ToInt64(p["FPRESETENTRYBASE_P1_Id"]) == item.Value.presetBase1Id && Convert.ToString(p["FPRESETENTRYTEXT_P1"]).Trim() == item.Value.presetText1 && Convert.ToInt64(p["FCOSTDEPARTMENTID_P_Id"]) == item.Value.costDepartmentId))
                        {
                            // Every matching row keeps its own rate and gets new amounts. For
                            // example, a group amount of 1000, a rate of 30 and an exchange rate
                            // of 7 give PAYAMOUNTFOR 300 and PAYAMOUNT 2100.
                            IEnumerable<DynamicObject> planentry_list = planCollection.Where(p => Convert.ToInt64(p["FCOSTID_P_Id"]) == costitem_id 
                            && Convert.ToInt64(p["FPRESETENTRYBASE_P1_Id"]) == item.Value.presetBase1Id
                            && Convert.ToString(p["FPRESETENTRYTEXT_P1"]).Trim() == item.Value.presetText1
                            && Convert.ToInt64(p["FCOSTDEPARTMENTID_P_Id"]) == item.Value.costDepartmentId);

                            foreach (var planitem in planentry_list)
                            {
                                decimal planamountfor = all_amount * Convert.ToDecimal(planitem[FPAYRATE]) / 100;
                                decimal planamount = all_amount * Convert.ToDecimal(planitem[FPAYRATE]) / 100 * exchangeRate;
                                planitem["PAYAMOUNTFOR"] = planamountfor;
                                planitem["PAYAMOUNT"] = planamount;
                            }
                            // The continue skips the add step, so a matched group never gets a
                            // duplicate row.
                            continue;
                        }

                        // 如果计划明细不存在，则添加计划明细
                        this.View.Model.BeginIniti();
                        // The new row is appended last, so rowCount - 1 is its index for every
                        // SetValue below.
                        this.View.Model.CreateNewEntryRow("FEntityPlan");
                        int rowCount = View.Model.GetEntryRowCount(FENTITYPLAN);
                        // Takes the cost item object from the first entry with this cost item id.
                        // It is null when no entry has that id.
                        object costid = entrys.FirstOrDefault(p => (p["FCOSTID_Id"] == null ? 0L : Convert.ToInt64(p["FCOSTID_Id"])) == costitem_id) != null ? entrys.FirstOrDefault(p => (p["FCOSTID_Id"] == null ? 0L : Convert.ToInt64(p["FCOSTID_Id"])) == costitem_id)["FCOSTID"] : null;

                        // The end date comes from the first plan row. That row must exist, because
                        // this branch runs only when some row has a nonzero cost item.
                        View.Model.SetValue(FENDDATE, planCollection.FirstOrDefault()["ENDDATE"], rowCount - 1);
                        // A newly added group gets one row at rate 100 that carries its whole
                        // amount in both currencies.
                        View.Model.SetValue(FPAYRATE, 100, rowCount - 1);
                        View.Model.SetValue(FPAYAMOUNTFOR, all_amount, rowCount - 1);
                        View.Model.SetValue("FCOSTID_P", costid, rowCount - 1);
                        View.Model.SetValue("FPRESETENTRYBASE_P1", item.Value.presetBase1, rowCount - 1);
                        View.Model.SetValue("FPRESETENTRYBASE_P2", item.Value.presetBase2, rowCount - 1);
                        View.Model.SetValue("FPRESETENTRYTEXT_P1", item.Value.presetText1, rowCount - 1);
                        View.Model.SetValue("FPRESETENTRYTEXT_P2", item.Value.presetText2, rowCount - 1);
                        View.Model.SetValue("FCOSTDEPARTMENTID_P", item.Value.costDepartment, rowCount - 1);
                        View.Model.SetValue("FREMARK", item.Value.remark, rowCount - 1);
                        decimal payAmount = all_amount * exchangeRate;
                        View.Model.SetValue(FPAYAMOUNT, payAmount, rowCount - 1);
                        this.View.Model.EndIniti();
                    }

                    // 查找没有在生效分录映射到的款项计划并删除
                    foreach (DynamicObject planitem in planCollection)
                    {
                        // True means no entry row matches this plan row. Any entry that matches
                        // all four keys clears it.
                        bool all_mapping_find = true;
                        foreach (DynamicObject entryitem in entrys)
                        {
                            if ((entryitem["FCOSTID_Id"] == null ? 0L : Convert.ToInt64(entryitem["FCOSTID_Id"])) == Convert.ToInt64(planitem["FCOSTID_P_Id"])
                            && (entryitem["FPRESETENTRYBASE1_Id"] == null ? 0L : Convert.ToInt64(entryitem["FPRESETENTRYBASE1_Id"])) == Convert.ToInt64(planitem["FPRESETENTRYBASE_P1_Id"])
                            && (entryitem["FPRESETENTRYTEXT1"] == null ? "" : Convert.ToString(entryitem["FPRESETENTRYTEXT1"]).Trim()) == Convert.ToString(planitem["FPRESETENTRYTEXT_P1"]).Trim()
                            && (entryitem["FCOSTDEPARTMENTID_Id"] == null ? 0L : Convert.ToInt64(entryitem["FCOSTDEPARTMENTID_Id"])) == Convert.ToInt64(planitem["FCOSTDEPARTMENTID_P_Id"]))
                            {
                                all_mapping_find = false;
                            }
                        }
                        if (all_mapping_find)
                        {
                            // Rows with a zero cost item id are never queued, so they survive the
                            // removal pass.
                            if (planitem["FCOSTID_P_Id"] != null && Convert.ToInt64(planitem["FCOSTID_P_Id"]) != 0)
                            {
                                var tempgroupitem = new groupPlanInfo();
                                tempgroupitem.costDepartmentId = Convert.ToInt64(planitem["FCOSTDEPARTMENTID_P_Id"]);
                                tempgroupitem.presetBase1Id = Convert.ToInt64(planitem["FPRESETENTRYBASE_P1_Id"]);
                                tempgroupitem.presetText1 = Convert.ToString(planitem["FPRESETENTRYTEXT_P1"]).Trim();
                                tempgroupitem.costItemId = Convert.ToInt64(planitem["FCOSTID_P_Id"]);
                                removegroup_list.Add(tempgroupitem);
                            }
                        }
                    }
                    if (planCollection != null && planCollection.Count >= 1)
                    {
                        // Walks backwards so that RemoveAt never shifts the indices still to be
                        // visited. The break stops the check of further groups once a row has been
                        // removed.
                        for (int k = planCollection.Count - 1; k >= 0; k--)
                        {
                            foreach (var removegroupitem in removegroup_list)
                            {
                                if (Convert.ToInt64(planCollection[k]["FPRESETENTRYBASE_P1_Id"]) == removegroupitem.presetBase1Id
                                    && Convert.ToInt64(planCollection[k]["FCOSTDEPARTMENTID_P_Id"]) == removegroupitem.costDepartmentId
                                    && Convert.ToString(planCollection[k]["FPRESETENTRYTEXT_P1"]).Trim() == removegroupitem.presetText1
                                    && Convert.ToInt64(planCollection[k]["FCOSTID_P_Id"]) == removegroupitem.costItemId)
                                {
                                    planCollection.RemoveAt(k);
                                    break;
                                }
                            }
                        }
                    }
                    // 更新排序顺序
                    for (int k = 0; k < planCollection.Count; k++)
                    {
                        // Renumbers Seq to 1..n, closing the gaps that the removals leave.
                        planCollection[k]["Seq"] = k + 1;
                    }
                    return;
                }
                // 初始生成计划情形
                else
                {
                    // 生成N个计划明细，关键是寻找映射关系
                    // 以第一个核算项目进行对象拷贝，当然需要判断看看是否为计划明细模板
                    int i = 0;
                    // 计划明细模板生成
                    DynamicObjectCollection planCollectionTemplate = ObjectUtils.CreateCopy(planCollection) as DynamicObjectCollection;
                    // The first group takes over the existing rows. Each later group gets a fresh
                    // copy of planCollectionTemplate, which was copied before any change, so every
                    // group starts from the original rates and dates. Example: 2 template rows and
                    // 3 groups give 6 rows.
                    foreach (KeyValuePair<string, groupPlanInfo> item in itemAmount)
                    {
                        long costitem_id = item.Value.costItemId;
                        object costid = entrys.FirstOrDefault(p => (p["FCOSTID_Id"] == null ? 0L : Convert.ToInt64(p["FCOSTID_Id"])) == costitem_id) != null ? entrys.FirstOrDefault(p => (p["FCOSTID_Id"] == null ? 0L : Convert.ToInt64(p["FCOSTID_Id"])) == costitem_id)["FCOSTID"] : null;
                        decimal exchangeRate = Convert.ToDecimal(this.View.Model.GetValue("FExchangeRate"));
                        decimal all_amount = item.Value.amount;
                        // 将原来的计划中的基本信息记录下来
                        if (i == 0)
                        {
                            // Overwrites amounts and all group keys on the existing rows, leaving
                            // their rate, date and Id unchanged.
                            foreach (var planitem in planCollection)
                            {
                                decimal planamountfor = all_amount * Convert.ToDecimal(planitem[FPAYRATE]) / 100;
                                decimal planamount = all_amount * Convert.ToDecimal(planitem[FPAYRATE]) / 100 * exchangeRate;
                                planitem["PAYAMOUNTFOR"] = planamountfor;
                                planitem["PAYAMOUNT"] = planamount;
                                planitem["FCOSTID_P_Id"] = costitem_id;
                                planitem["FCOSTID_P"] = costid;
                                planitem["FPRESETENTRYBASE_P1_Id"] = item.Value.presetBase1Id;
                                planitem["FPRESETENTRYBASE_P1"] = item.Value.presetBase1;
                                planitem["FPRESETENTRYBASE_P2_Id"] = item.Value.presetBase2Id;
                                planitem["FPRESETENTRYBASE_P2"] = item.Value.presetBase2;
                                planitem["FCOSTDEPARTMENTID_P_Id"] = item.Value.costDepartmentId;
                                planitem["FCOSTDEPARTMENTID_P"] = item.Value.costDepartment;
                                planitem["FPRESETENTRYTEXT_P1"] = item.Value.presetText1;
                                planitem["FPRESETENTRYTEXT_P2"] = item.Value.presetText2;
                                planitem["FREMARK"] = item.Value.remark;
                            }
                            // The counter advances here too, so the second group gets i == 1 and
                            // the copy path.
                            i++;
                            continue;
                        }

                        // A separate deep copy per group keeps the added rows from sharing objects
                        // with each other or with the template.
                        DynamicObjectCollection newPlanCollection = ObjectUtils.CreateCopy(planCollectionTemplate) as DynamicObjectCollection;
                        foreach (var planitem in newPlanCollection)
                        {
                            decimal planamountfor = all_amount * Convert.ToDecimal(planitem[FPAYRATE]) / 100;
                            decimal planamount = all_amount * Convert.ToDecimal(planitem[FPAYRATE]) / 100 * exchangeRate;
                            planitem["PAYAMOUNTFOR"] = planamountfor;
                            planitem["PAYAMOUNT"] = planamount;
                            planitem["FCOSTID_P_Id"] = costitem_id;
                            planitem["FCOSTID_P"] = costid;
                            // All rows from one copy receive the same Seq value, i + 1.
                            planitem["Seq"] = i + 1;
                            // Id is reset to 0, so a copied row does not carry the Id of the
                            // template row it came from.
                            planitem["Id"] = 0;
                            planitem["FPRESETENTRYBASE_P1_Id"] = item.Value.presetBase1Id;
                            planitem["FPRESETENTRYBASE_P1"] = item.Value.presetBase1;
                            planitem["FPRESETENTRYBASE_P2_Id"] = item.Value.presetBase2Id;
                            planitem["FPRESETENTRYBASE_P2"] = item.Value.presetBase2;
                            planitem["FCOSTDEPARTMENTID_P_Id"] = item.Value.costDepartmentId;
                            planitem["FCOSTDEPARTMENTID_P"] = item.Value.costDepartment;
                            planitem["FPRESETENTRYTEXT_P1"] = item.Value.presetText1;
                            planitem["FPRESETENTRYTEXT_P2"] = item.Value.presetText2;
                            planitem["FREMARK"] = item.Value.remark;
                            planCollection.Add(planitem);
                        }
                        i++;
                    }
                }
            }
            else
            {

                // 处理计划明细与生效分录的多对多分摊映射关系变更导致的款项分摊计划异常问题
                if (planCollection.Any(p => Convert.ToInt64(p["FCOSTID_P_Id"]) != 0))
                {
                    // Rows that are already tied to a cost item are rebuilt by
                    // SetPlanConditionDefault, not recomputed here.
                    SetPlanConditionDefault(itemAmount, isgeneratebycostitem, planCollection, entrys);
                    return;
                }
                // 付款计划比例之和应该为100%
                decimal sumpayrate = planCollection.Sum(p => Convert.ToDecimal(p[FPAYRATE]));

                // An empty plan, or rates that do not total 100 (for example 40 + 50 = 90), falls
                // back to SetPlanConditionDefault.
                if(planCollection.Count == 0 || sumpayrate != 100)
                {
                    SetPlanConditionDefault(itemAmount, isgeneratebycostitem, planCollection, entrys);
                    return;
                }

                // Each row's amount is bill total × rate / 100, and its base-currency amount is
                // that result × the exchange rate. For example, a total of 500, a rate of 40 and
                // an exchange rate of 2 give 200 and 400.
                int rowCount = View.Model.GetEntryRowCount(FENTITYPLAN);
                decimal exchangeRate = Convert.ToDecimal(this.View.Model.GetValue("FExchangeRate"));
                decimal all_amount = Convert.ToDecimal(this.View.Model.GetValue(FALLAMOUNTFOR));
                for (int j = 0; j < rowCount; j++)
                {
                    // 修改款项分摊金额和本位币金额
                    decimal payAmountFor = all_amount * Convert.ToDecimal(this.View.Model.GetValue(FPAYRATE, j)) / 100;
                    decimal payAmount = all_amount * Convert.ToDecimal(this.View.Model.GetValue(FPAYRATE, j)) / 100 * exchangeRate;
                    // The cost item, preset base 1 and department ids are set to 0 and preset text
                    // 1 is cleared, so no row stays tied to a group.
                    int costitem_id = 0;
                    this.View.Model.BeginIniti();
                    this.View.Model.SetValue(FPAYAMOUNTFOR, payAmountFor, j);
                    this.View.Model.SetValue(FPAYAMOUNT, payAmount, j);
                    this.View.Model.SetValue("FCOSTID_P_Id", costitem_id, j);
                    this.View.Model.SetValue("FPRESETENTRYBASE_P1_Id", 0, j);
                    this.View.Model.SetValue("FCOSTDEPARTMENTID_P_Id", 0, j);
                    this.View.Model.SetValue("FPRESETENTRYTEXT_P1", "", j);
                    this.View.Model.EndIniti();
                }
                return;
            }

        }
        #endregion
        #region Override Methods

        /// <summary>
        /// Caches the FISINIT value. It is re-read from the model only while it is false, so once
        /// true it stays true.
        /// </summary>
        public bool IsInitBill { get; set; }

        /// <summary>
        /// 基础资料Ｆ７选中事件具体实现(暂时只针对拆单共享)
        /// </summary>
        /// <param name="e"></param>
        private void AppendForF7(BeforeF7SelectEventArgs e)
        {
            // Bills with FISINIT set get no extra filter.
            if (!this.IsInitBill)
            {
                IsInitBill = Convert.ToBoolean(this.View.Model.GetValue(FISINIT));
            }
            if (IsInitBill)
            {
                return;
            }

            // Only the supplier and customer fields receive the extra filter.
            if (!this.CheckIsSupplierOrCustomer(e.FieldKey))
            {
                return;
            }

            // With an existing filter such as "FX = 1", the result is "FX = 1 AND  (
            // FCorrespondOrgId = 0 ) ". A blank filter receives only the bracketed clause.
            e.ListFilterParameter.Filter += this.AppendInnerFilter(e.ListFilterParameter.Filter);
        }

        /// <summary>
        /// 基础资料根据编号设置值之前监控(允许修改编号时锁定,重新选择时根据当前组织获取新的联动结果)
        /// </summary>
        /// <param name="e"></param>
        private void AppendForSetByNumber(BeforeSetItemValueByNumberArgs e)
        {
            if (!this.IsInitBill)
            {
                IsInitBill = Convert.ToBoolean(this.View.Model.GetValue(FISINIT));
            }
            if (IsInitBill)
            {
                return;
            }

            if (!this.CheckIsSupplierOrCustomer(e.BaseDataFieldKey))
            {
                return;
            }

            // Uses the same rules as AppendForF7, applied to the filter used when a value is set
            // by number.
            e.Filter += this.AppendInnerFilter(e.Filter);
        }

        protected bool CheckIsSupplierOrCustomer(string fFieldKey)
        {
            // Field keys are compared case-insensitively against FSUPPLIERID and FCUSTOMERID.
            if (StringUtils.EqualsIgnoreCase(fFieldKey, FSUPPLIERID) || StringUtils.EqualsIgnoreCase(fFieldKey, FCUSTOMERID))
            {
                return true;
            }

            return false;
        }

        private string AppendInnerFilter(string oldFilter)
        {
            // Limits the lookup to records whose FCorrespondOrgId is 0.
            string innerFilter = "( FCorrespondOrgId = 0 ) ";

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(oldFilter))
            {
                // The AND prefix is added only when there is existing filter text to join, so a
                // blank filter gets no leading AND.
                innerFilter = " AND  " + innerFilter;
            }

            return innerFilter;
        }
        private string sFormID = string.Empty;
        private string orderIdName_P = "FPURCHASEORDERNO";
        private string fMaterialId_P = "FMATERIALID_P";
        private string fOrderEntryId = "FOrderEntryID";
        private string fOrderSeq = "FMATERIALSEQ";
        private string fOrderEntryId_P = "FPAYABLEENTRYID";
        private string PRICE_P = "PRICE_P";
        private string QTY_P = "QTY_P";
        private string FPRICE_P = "FPRICE_P";
        private string FQTY_P = "FQTY_P";
        private string FPRICEUNITID_P = "FPRICEUNITID_P";
        private string PRICEUNITID_P = "PRICEUNITID_P_Id";
        private string srcFormId = "PUR_PurchaseOrder";
        private string srcEntryKey = "FPOOrderEntry";
        protected string presetBasicData1 = "FPRESETENTRYBASE1";
        protected string presetBasicData2 = "FPRESETENTRYBASE2";
        protected string presetTextData1 = "FPRESETENTRYTEXT1";
        protected string presetTextData2 = "FPRESETENTRYTEXT2";
        protected string presetBasicData1_Id = "FPRESETENTRYBASE1_Id";
        protected string presetBasicData2_Id = "FPRESETENTRYBASE2_Id";
        protected string remark = "Comment";

        #endregion


        public IxbeNo.FIN.Core.Object.BillVariableFields VariableField = new IxbeNo.FIN.Core.Object.BillVariableFields();

        private Dictionary<int, short> FCurrencyId_Dic = new Dictionary<int, short>();
        #region Other Methods

        private bool? isUseTaxCombination;


        /// <summary>
        /// The plain predicates test only FALLAMOUNTFOR_D &gt; 0, so a row with exactly 0 counts as
        /// not positive.
        /// </summary>
        private static bool IsAllAmountPositive(DynamicObject p)
        {
            return Convert.ToDecimal(p[FALLAMOUNTFOR_D]) > 0m;
        }

        private static bool IsAllAmountPositiveForPlan(DynamicObject p)
        {
            return Convert.ToDecimal(p[FALLAMOUNTFOR_D]) > 0m;
        }

        private static bool IsAmountWithDiscountPositive(DynamicObject p)
        {
            // The discount is added before the test. For example, an amount of 100 and a discount
            // of -100 sum to 0, so the result is false.
            return Convert.ToDecimal(p[FALLAMOUNTFOR_D]) + Convert.ToDecimal(p[FDISCOUNTAMOUNTFOR]) > 0m;
        }

        /// <summary>
        /// Returns the same sum that the WithDiscount predicates compare with zero.
        /// </summary>
        private static decimal GetAmountWithDiscount(DynamicObject o)
        {
            return Convert.ToDecimal(o[FALLAMOUNTFOR_D]) + Convert.ToDecimal(o[FDISCOUNTAMOUNTFOR]);
        }

        private static bool IsAmountWithDiscountPositiveForPlan(DynamicObject p)
        {
            return Convert.ToDecimal(p[FALLAMOUNTFOR_D]) + Convert.ToDecimal(p[FDISCOUNTAMOUNTFOR]) > 0m;
        }

        private static bool IsAmountWithDiscountPositiveForEntry(DynamicObject p)
        {
            return Convert.ToDecimal(p[FALLAMOUNTFOR_D]) + Convert.ToDecimal(p[FDISCOUNTAMOUNTFOR]) > 0m;
        }
        #endregion
    }
}
