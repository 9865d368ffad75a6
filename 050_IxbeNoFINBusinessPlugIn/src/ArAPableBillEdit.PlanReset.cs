/*
 * Rebuilds the receivable or payable plan entity of the bill from the pay or receive condition the
 * user picked. ReSetPayRecPlan reads the condition, stamps each condition entry with its computed
 * due date, and splits the bill total over those entries. The split is made per bill detail row
 * when the condition method supplies detail rows, per cost-item group when the bill is set to
 * generate plans by cost item, or for the whole bill otherwise. Plan rows are written between
 * BeginIniti and EndIniti, then amounts are adjusted and the plan refreshed. The two
 * GetAllAmountFor helpers total detail amounts that match a given plan row by order, or by order
 * line and material.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using System.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace IxbeNo.FIN.Business.PlugIn
{
    // 收付实应收类单据插件
    public partial class ArAPableBillEdit : AbstractBillPlugIn
    {
        #region 重置收付实计划（最外层）
        /// <summary>
        /// Entry point for a full plan reset. With no condition selected it takes the early branch
        /// and returns. Otherwise it builds plan rows from the condition entries, sorted by due
        /// date.
        /// </summary>
        public virtual void ReSetPayRecPlan()
        {
            // 付款条件
            long payCondition = Convert.ToInt64(this.View.Model.GetBaseDataID(FPayConditon));
            // 取值模式
            object FIsGeneratePlanByCostItem = this.View.Model.GetValue("FIsGeneratePlanByCostItem");

            // Filled only when FIsGeneratePlanByCostItem is true: one summed amount per cost-item
            // key, later split over the condition entries in the no-detail branch.
            Dictionary<string, groupPlanInfo> groupPlanInfoDic = new Dictionary<string, groupPlanInfo>();
            bool isGroupPlan = false;

            Entity entryPlanEntity = this.View.BusinessInfo.GetEntity(FENTITYPLAN);

            // 应收计划明细
            DynamicObjectCollection oldPlanCol = this.Model.GetEntityDataObject(entryPlanEntity);

            Entity entryDetailEntity = this.View.BusinessInfo.GetEntity(FENTITYDETAIL);
            DynamicObjectCollection entryDC = this.Model.GetEntityDataObject(entryDetailEntity);
            if (FIsGeneratePlanByCostItem != null && Convert.ToBoolean(FIsGeneratePlanByCostItem))
            {
                isGroupPlan = true;
                //老需求 不删除；
                foreach (DynamicObject v in this.Model.GetEntityDataObject(entryDetailEntity))
                {
                    #region 组织收款计划
                    // Rows sharing cost item, first preset base, trimmed first preset text and
                    // cost department fall into one group. For example, two such rows of 100 and
                    // 50 become one group with amount 150. Second preset fields, department object
                    // and remark come from whichever row created the group.
                    string key = string.Format("{0}&{1}&{2}&{3}",
                        Convert.ToString(v["FCOSTID_Id"]).Trim(),
                        Convert.ToString(v["FPRESETENTRYBASE1_Id"]),
                        Convert.ToString(v["FPRESETENTRYTEXT1"]).Trim(),
                        Convert.ToInt64(v["FCOSTDEPARTMENTID_Id"]));
                    decimal amount = Convert.ToDecimal(v[FALLAMOUNTFOR_D]);

                    if (groupPlanInfoDic.ContainsKey(key))
                    {
                        groupPlanInfoDic[key].amount += amount;
                    }
                    else
                    {
                        groupPlanInfo groupPlanInfo = new groupPlanInfo();
                        groupPlanInfo.amount = amount;
                        groupPlanInfo.costItemId = Convert.ToInt64(v["FCOSTID_Id"]);
                        groupPlanInfo.presetBase1Id = Convert.ToInt64(v["FPRESETENTRYBASE1_Id"]);
                        groupPlanInfo.presetBase2Id = Convert.ToInt64(v["FPRESETENTRYBASE2_Id"]);
                        groupPlanInfo.presetBase1 = v["FPRESETENTRYBASE1"];
                        groupPlanInfo.presetBase2 = v["FPRESETENTRYBASE2"];
                        groupPlanInfo.presetText1 = Convert.ToString(v["FPRESETENTRYTEXT1"]).Trim();
                        groupPlanInfo.presetText2 = Convert.ToString(v["FPRESETENTRYTEXT2"]).Trim();
                        groupPlanInfo.costDepartment = v["FCOSTDEPARTMENTID"];
                        groupPlanInfo.costDepartmentId = Convert.ToInt64(v["FCOSTDEPARTMENTID_Id"]);
                        groupPlanInfo.remark = Convert.ToString(v["Comment"]);
                        groupPlanInfoDic.Add(key, groupPlanInfo);
                    }
                    #endregion
                }
            }
            Kingdee.BOS.Orm.DataEntity.DynamicObject org = this.View.Model.GetValue(FSETTLEORGID) as Kingdee.BOS.Orm.DataEntity.DynamicObject;
            // A missing settlement organisation gives 0, which is still passed to the parameter
            // lookups below.
            long settleOrgId = org == null ? 0 : Convert.ToInt64(org["Id"].ToString());
            // 系统参数(财务应收应付)：锁定收付款计划变动汇率
            var sysParamSvr = ServiceFactory.GetSystemParameterService(this.Context);

            // With no condition, the plan is not rebuilt from entries. The FUnchangedPlanRate
            // parameter of the matching AR or AP module picks between the two reset helpers.
            if (payCondition == 0)
            {
                // 付款条件为空时
                bool ArUnchangPayRate = false;
                if (this.View.BusinessInfo.GetForm().Id == "AR_receivable")
                {
                    //应收
                    ArUnchangPayRate = Convert.ToBoolean(sysParamSvr.GetParamter(this.Context, settleOrgId, 0,
                        "AR_SystemParameter", "FUnchangedPlanRate", 0) == null ? false :
                        sysParamSvr.GetParamter(this.Context, settleOrgId, 0, "AR_SystemParameter",
                        "FUnchangedPlanRate", 0));
                }
                if (this.View.BusinessInfo.GetForm().Id == "AP_Payable")
                {
                    //应付
                    ArUnchangPayRate = Convert.ToBoolean(sysParamSvr.GetParamter(this.Context, settleOrgId, 0,
                    "AP_SystemParameter", "FUnchangedPlanRate", 0) == null ? false :
                    sysParamSvr.GetParamter(this.Context, settleOrgId, 0, "AP_SystemParameter",
                    "FUnchangedPlanRate", 0));
                }

                // The unchanged-rate path runs only when the parameter is on and oldcondition is
                // 0. Every other case falls back to the default reset.
                if (ArUnchangPayRate && this.oldcondition == 0)
                {
                    // 移除所有明细
                    SetPlanWhenUnchangedPayRate(groupPlanInfoDic, isGroupPlan, oldPlanCol, entryDC);
                }
                else
                {
                    // 重置应收日期为单据日期，清空比率，金额
                    SetPlanConditionDefault(groupPlanInfoDic, isGroupPlan, oldPlanCol, entryDC);
                }
                // The early branch ends with the same adjust-and-refresh steps as the main path,
                // but it never calls BeginIniti, EndIniti or ReSetODDate.
                AdjustPayAmountWhenDiff();
                RefreshPlan();
                return;
            }

            // Condition下的Entry.method
            //“2 - 先结算后发货模式”、“3 - 订单验收模式”

            // 付款单下的应付日期表
            string form = this.View.BusinessInfo.GetForm().Id == "AP_Payable" ? "BD_PaymentCondition" : "BD_RecCondition";

            DateTime planDate = Convert.ToDateTime(this.View.Model.GetValue("FACCNTTIMEJUDGETIME"));
            // Maps each condition entry id to a due-date string worked out from the accounting
            // judge date. SetConditionFinalDate and the grouping below both read these strings
            // with Convert.ToDateTime.
            Dictionary<long, string> dctODDate = PaySetConditionServiceHelper.GetODDate(this.Context, payCondition, form, planDate);

            DynamicObjectCollection entities = this.GetConditionInfo(payCondition, form, "FRate");

            SetConditionFinalDate(entities, dctODDate);
            decimal allAmountFor = Convert.ToDecimal(this.View.Model.GetValue(FALLAMOUNTFOR));

            this.DeletePlan(entities);
            entities.Sort(p => Convert.ToDateTime(p["FFinalDate"]));

            // 根据付款条件设置界面上的值
            this.SetFieldBySForm(form);

            // The Method of the first entry after sorting decides the mode for the whole reset. An
            // empty condition gives an empty method.
            string method = entities != null && entities.Count > 0 ? Convert.ToString(entities[0]["Method"]) : string.Empty;
            
            // For methods "2" and "3" this list is expected to hold one dictionary per bill
            // detail. An empty or null list sends control to the aggregate branch.
            List<Dictionary<string, object>> entryDetailList = GetEntryDetailByLCon(method);
            int startRow = 0;
            // Matched by EndIniti after both branches, so every plan row write below happens
            // inside this bracket.
            this.View.Model.BeginIniti();
            #region 付款条件定义 = 2 - 先结算后发货模式 = 3 - 订单验收模式
            if (entryDetailList != null && entryDetailList.Count > 0)
            {
                // The three dictionaries share the same running index i: plan groups, first plan
                // row and source detail for each detail that was kept.
                Dictionary<int, List<planAdjustDetail>> dctplanAdjustDetail = new Dictionary<int, List<planAdjustDetail>>();
                Dictionary<int, int> dctStartRow = new Dictionary<int, int>();
                Dictionary<int, Dictionary<string, object>> dctDetailData = new Dictionary<int, Dictionary<string, object>>();
                int i = 0;
                int addrow = 0;

                // Fallback due date for condition entries that have no computed date. It is the
                // largest value in dctODDate.
                DateTime maxDate = Convert.ToDateTime(dctODDate.Values.Max());
                foreach (Dictionary<string, object> dr in entryDetailList)
                {
                    // allAmountFor is overwritten with each detail's own total. The bill header
                    // total read earlier is not used in this branch.
                    allAmountFor = Convert.ToDecimal(dr[FALLAMOUNTFOR_D]);
                    // Details with a zero amount, or a condition with no entries, produce no plan
                    // rows and do not advance i.
                    if (allAmountFor == 0)
                    {
                        continue;
                    }

                    if (entities.Count == 0)
                    {
                        continue;
                    }
                    DynamicObjectCollection detailEntity = new DynamicObjectCollection(entities.DynamicCollectionItemPropertyType, null);

                    for (int l = 0; l < entities.Count; l++)
                    {
                        //6.4 付款条件的条目是共用对象  赋值不能影响后涉及对象(条目变更会变动源数据，但是界面没有此功能，暂不影响实际赋值) 先复制 再赋值
                        DynamicObject nd = new DynamicObject(entities.DynamicCollectionItemPropertyType);

                        foreach (var item in entities.DynamicCollectionItemPropertyType.Properties)
                        {
                            nd[item.Name] = entities[l][item.Name];
                        }

                        detailEntity.Add(nd);
                    }

                    // Spreads this detail's amount over the copied entries, which fills the FRate
                    // and FAmount values summed below.
                    ReSetConditionInfo(detailEntity, allAmountFor);
                    Dictionary<DateTime, planAdjustDetail> dctPlanAdjust = new Dictionary<DateTime, planAdjustDetail>();
                    foreach (DynamicObject v in detailEntity)
                    {
                        long entryId = Convert.ToInt64(v["FPayRecCondtionEntry_FEntryID"]);
                        // Entries whose due dates match are merged into one plan row that sums
                        // their rates and amounts. For example, 30% and 20% on the same date
                        // become one 50% row.
                        DateTime planEndDate = dctODDate.ContainsKey(entryId) ? Convert.ToDateTime(dctODDate[entryId]) : maxDate;

                        if (dctPlanAdjust.ContainsKey(planEndDate))
                        {
                            dctPlanAdjust[planEndDate].sumPayrate += Convert.ToDecimal(v["FRate"]);//明细 + 根据日期加汇总
                            dctPlanAdjust[planEndDate].sumAmountFor += Convert.ToDecimal(v["FAmount"]);//明细 + 汇总
                        }
                        else
                        {
                            dctPlanAdjust.Add(planEndDate, new planAdjustDetail
                            {
                                date = planEndDate,
                                sumPayrate = Convert.ToDecimal(v["FRate"]), //明细  汇总
                                sumAmountFor = Convert.ToDecimal(v["FAmount"]), //明细  汇总
                            });
                        }
                    }

                    // One plan row per distinct due date, in ascending date order.
                    List<planAdjustDetail> lstPlanAdjust = dctPlanAdjust.Values.OrderBy(p => p.date).ToList();
                    dctplanAdjustDetail.Add(i, lstPlanAdjust);
                    dctStartRow.Add(i, addrow);
                    dctDetailData.Add(i, dr);

                    i++;
                    // Row offsets add up. If detail 0 yields 2 dates and detail 1 yields 3, they
                    // start at rows 0 and 2, and 5 rows are created.
                    addrow += lstPlanAdjust.Count;
                }

                // All plan rows are created in a single call with the total count. The loops below
                // address them only by the offsets in dctStartRow.
                this.Model.BatchCreateNewEntryRow(FENTITYPLAN,
                    dctplanAdjustDetail.Sum(item => item.Value.Count)
                    );

                decimal exchangerate = Convert.ToDecimal(this.View.Model.GetValue(FEXCHANGERATE));
                Dictionary<long, DynamicObject> dctData = new Dictionary<long, DynamicObject>();

                BaseDataField f = this.View.Model.BillBusinessInfo.GetField(FPRICEUNITID_P) as BaseDataField;
                // Walks keys 0..Count-1. This works because i was raised only for details that
                // were kept, so the keys have no gaps.
                for (int k = 0; k < dctStartRow.Count; k++)
                {
                    for (int l = 0; l < dctplanAdjustDetail[k].Count; l++)
                    {
                        planAdjustDetail listValue = dctplanAdjustDetail[k][l];

                        // 把金额合计放到当前行上
                        // 本位币金额
                        decimal LocalAmount = listValue.sumAmountFor * exchangerate;

                        int row = l + dctStartRow[k];

                        this.View.Model.SetValue(FENDDATE, listValue.date, row);
                        this.View.Model.SetValue(FPAYRATE, listValue.sumPayrate, row);
                        this.View.Model.SetValue("FPayAmountFor", listValue.sumAmountFor, row);
                        this.View.Model.SetValue("FPayAmount", LocalAmount, row);
                        // A new plan row starts fully unverified, so the open amount equals its
                        // amount.
                        this.View.Model.SetValue(FNOTVERIFICATEAMOUNT, listValue.sumAmountFor, row);

                        var drValue = dctDetailData[k];
                        if (drValue != null)
                        {
                            // 根据收款当前的信息写入计划信息中
                            //6.4BUG264447  而次订单编号原来有添加F无法展示数据，所以一起处理逻辑 且两个订单编号为独立变量不重叠
                            if (method == "2" || method == "3")
                            {
                                // Receive conditions store the order number in the field named
                                // with an "F" prefix. Payment conditions use ORDERIDNAME_P
                                // directly, so the two order number fields stay separate.
                                if (form == "BD_RecCondition")
                                {
                                    this.View.Model.SetValue("F" + ORDERIDNAME_P, drValue[FORDERNUMBER], row);
                                }
                                else
                                {   //6.4BUG264561 单据本身的订单编号使用(订单模式下FTEXTFIELD1)
                                    this.View.Model.SetValue(ORDERIDNAME_P, drValue[FORDERNUMBER], row);
                                }
                                this.View.Model.SetValue("FPRESETENTRYTEXT_P1", drValue[presetTextData1], row);
                                this.View.Model.SetValue("FPRESETENTRYTEXT_P2", drValue[presetTextData2], row);
                                this.View.Model.SetValue("FPRESETENTRYBASE_P1", drValue[presetBasicData1_Id], row);
                                this.View.Model.SetValue("FPRESETENTRYBASE_P2", drValue[presetBasicData2_Id], row);
                                this.View.Model.SetValue("FREMARK", drValue[remark], row);//备注
                            }

                            // Only method "3" also carries material, order sequence, order line,
                            // price and unit onto the plan row.
                            if (method == "3"  //订单，物料，预置项目，订单序号，订单行ID,单价(即应收/应付)
                                )
                            {
                                this.View.Model.SetValue(FMATERIALID_P, drValue["MATERIALID"], row);
                                this.View.Model.SetValue(FMATERIALID_P + "_Id", drValue["MATERIALID_Id"], row);
                                this.View.Model.SetValue(FORDERSEQ, drValue[FORDERSEQ], row);
                                this.View.Model.SetValue(FORDERENTRYID_P, drValue[FORDERENTRYID], row);
                                this.View.Model.SetValue(FPRICE_P, drValue[PRICE_P], row);//价格(物料主数量价格为准)
                                // The quantity is worked out by GetQty from the pay amount just
                                // written to this row, plus the detail's price and quantity, so it
                                // must follow the amount assignments above.
                                this.View.Model.SetValue(FQTY_P, GetQty(this.View.Model.GetValue(FPAYAMOUNTFOR, row), drValue[PRICE_P], drValue[QTY_P]), row);
                                //数量
                                long PRICEUNITIDVALUE = Convert.ToInt64(drValue[PRICEUNITID_P]);
                                if (PRICEUNITIDVALUE > 0 && f != null)
                                {
                                    // Each price unit id is loaded from cache at most once per
                                    // reset. A null result is cached as well, and it then skips
                                    // the unit assignment.
                                    if (!dctData.ContainsKey(PRICEUNITIDVALUE))
                                    {
                                        dctData.Add(PRICEUNITIDVALUE, BusinessDataServiceHelper.LoadFromCache(this.Context, new object[] { PRICEUNITIDVALUE }, f.RefFormDynamicObjectType).FirstOrDefault());
                                    }

                                    if (dctData[PRICEUNITIDVALUE] != null)
                                    {
                                        this.View.Model.SetValue(FPRICEUNITID_P, dctData[PRICEUNITIDVALUE], row);
                                        this.View.Model.SetValue(FPRICEUNITID_P + "_Id", PRICEUNITIDVALUE, row);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            else
            {
                Dictionary<System.Collections.Generic.KeyValuePair<string, groupPlanInfo>, DynamicObjectCollection> groupPlanRecInfo =
                    new Dictionary<KeyValuePair<string, groupPlanInfo>, DynamicObjectCollection>();

                // Grouped by cost item: each group gets its own deep copy of the condition
                // entries, split over that group's amount, so the groups do not overwrite each
                // other's rates.
                if (isGroupPlan)
                {
                    // 为每一种成本项目类别 + 部门产生一套收款计划（应收日期 + 比例）
                    foreach (var v in groupPlanInfoDic)
                    {
                        DynamicObjectCollection pll = ObjectUtils.CreateCopy(entities) as DynamicObjectCollection;

                        ReSetConditionInfo(pll, v.Value.amount);

                        // Each whole key/group pair becomes the dictionary key, linking the
                        // group's data to its split entries for ReBindEntity.
                        groupPlanRecInfo.Add(v, pll);
                    }
                }
                else
                {
                    ReSetConditionInfo(entities, allAmountFor);
                }

                // ReBindEntity gets -1 as its amount argument. The real totals have already been
                // applied to the entries by ReSetConditionInfo.
                allAmountFor = -1;ReBindEntity(dctODDate, entities, ref startRow, allAmountFor, null, form, isGroupPlan, groupPlanRecInfo, entryDC);
            }

            // Initialisation closes before the amount adjustment and refresh, and the due dates
            // are re-applied last.
            this.View.Model.EndIniti();
            AdjustPayAmountWhenDiff();
            RefreshPlan();
            ReSetODDate(dctODDate);

        }
        #endregion

        /// <summary>
        /// 按付款条件分录写入到期日
        /// </summary>
        /// <param name="docCol">付款条件分录</param>
        /// <param name="dctODDate">到期日</param>
        private void SetConditionFinalDate(DynamicObjectCollection docCol, Dictionary<long, string> dctODDate)
        {
            // Writes each entry's computed due date into FFinalDate. A null or empty collection,
            // or entry ids missing from dctODDate, leave things unchanged.
            if (docCol != null && docCol.Count > 0)
            {
                long entryId = 0;
                foreach (DynamicObject item in docCol)
                {
                    entryId = Convert.ToInt64(item["FPayRecCondtionEntry_FEntryID"]);
                    if (dctODDate.ContainsKey(entryId))
                    {
                        item["FFinalDate"] = dctODDate[entryId];
                    }
                }
            }
        }

        /// <summary>
        /// 取付款条件的模式
        /// </summary>
        /// <returns></returns>
        private string GetPaymentMethod()
        {
            // Repeats the condition lookup from ReSetPayRecPlan and returns the first entry's
            // Method, or an empty string. It also calls SetFieldBySForm as a side effect.
            long payCondition = Convert.ToInt64(this.View.Model.GetBaseDataID(FPayConditon));
            string form = this.View.BusinessInfo.GetForm().Id == "AP_Payable" ? "BD_PaymentCondition" : "BD_RecCondition";
            this.SetFieldBySForm(form);
            DynamicObjectCollection entities = this.GetConditionInfo(payCondition, form, "FRate");
            return entities != null && entities.Count > 0 ? Convert.ToString(entities[0]["Method"]) : string.Empty;
        }

        #region BUG264860 计划汇总金额错误 组件不提供 自行重构
        /// <summary>
        /// 订单维度汇总原报价单逻辑：
        /// A.可手工录入，但重置明细获Key查表;
        /// </summary>
        /// <param name="entryDC">明细</param>
        /// <param name="headPlanColl">计划</param>
        /// <param name="index">行号</param>
        /// <returns></returns>
        private decimal GetAllAmountForByOrder(DynamicObjectCollection entryDC, DynamicObjectCollection headPlanColl, int index)
        {
            //统计应收总额
            IEnumerable<DynamicObject> results = entryDC.Where(w =>
                StringUtils.EqualsIgnoreCase(Convert.ToString(w[FORDERNUMBER]).Trim(), Convert.ToString(headPlanColl[index][ORDERIDNAME_P]).Trim()) &&
                Convert.ToString(w["FPRESETENTRYTEXT1"]).Trim() == Convert.ToString(headPlanColl[index]["FPRESETENTRYTEXT_P1"]).Trim() &&
                Convert.ToInt64(w["FPRESETENTRYBASE1_Id"]) == Convert.ToInt64(headPlanColl[index]["FPRESETENTRYBASE_P1_Id"])
                );

            // Sums FALLAMOUNTFOR_D over detail rows whose trimmed order number matches the plan
            // row ignoring case, with equal first preset text and equal first preset base id. For
            // example, details of 300 and 200 on the same order give 500. No match gives 0.
            if (results != null && results.Count() > 0)
            {
                return results.Sum(s => Convert.ToDecimal(s[FALLAMOUNTFOR_D]));
            }

            return 0;
        }
        /// <summary>
        /// 物料维度汇总原报价单逻辑：
        /// A.客户订单号+行号+ID相同，且计划成本项目与明细相同；
        /// B.计划交货数量、计划应收/应付分录，物料、预置项目、订单序号、订单行ID，客户订单号、预置项目都不可修改；
        /// C.付款比例重置后，设置一个实际比例按比例取值
        /// </summary>
        /// <param name="entryDC">明细</param>
        /// <param name="headPlanColl">计划</param>
        /// <param name="index">行号</param>
        /// <returns></returns>
        private decimal GetAllAmountForByMar(DynamicObjectCollection entryDC, DynamicObjectCollection headPlanColl, int index)
        {
            //统计应收总额
            IEnumerable<DynamicObject> results = entryDC.Where(w =>
                StringUtils.EqualsIgnoreCase(Convert.ToString(w[FORDERNUMBER]).Trim(), Convert.ToString(headPlanColl[index][ORDERIDNAME_P]).Trim()) &&
                Convert.ToInt64(w[FORDERENTRYID]) == Convert.ToInt64(headPlanColl[index][FORDERENTRYID_P]) &&
                Convert.ToInt64(w["MATERIALID_Id"]) == Convert.ToInt64(headPlanColl[index][FMATERIALID_P + "_Id"]) &&
                Convert.ToString(w["FPRESETENTRYTEXT1"]).Trim() == Convert.ToString(headPlanColl[index]["FPRESETENTRYTEXT_P1"]).Trim() &&
                Convert.ToInt64(w["FPRESETENTRYBASE1_Id"]) == Convert.ToInt64(headPlanColl[index]["FPRESETENTRYBASE_P1_Id"])
                );

            // Same rule as the order-level total, but a detail must also match the plan row's
            // order line id and material id. This narrows the sum to a single order line.
            if (results != null && results.Count() > 0)
            {
                return results.Sum(s => Convert.ToDecimal(s[FALLAMOUNTFOR_D]));
            }

            return 0;
        }
        #endregion
    }
}
