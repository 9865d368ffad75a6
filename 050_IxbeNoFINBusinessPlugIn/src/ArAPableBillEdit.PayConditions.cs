/*
 * Builds the payment or receipt plan entry of a receivable or payable bill from a payment or
 * receipt condition. GetConditionInfo loads the condition's detail rows, which carry
 * FPayRecCondtionEntry_FEntryID, FMutDueStd, FRate, FAmount, FFinalDate and Method.
 * ReSetConditionInfo rescales those rows to a given total, either by percentage or by fixed
 * amounts. ReBindEntity then writes them into FENTITYPLAN rows, merging rows that share a key.
 * GetEndDate maps each row to its end date through the ODDate dictionary, which is keyed by
 * condition entry ID. All writes go through this.View.Model, and the next free plan row is passed
 * back to the caller through the ref iRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary> 应收应付单据编辑插件</summary>
    public partial class ArAPableBillEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 將ODDate作為支付計劃的最小日期來使用
        /// </summary>
        /// <param name="ODDate">參数,保留傳值方法,這樣就不用到key后面再解析回日期去Min了</param>
        private void ReSetODDate(Dictionary<long, string> ODDate)
        {
            // Writes the earliest date in ODDate to the header field FENDDATE_H and ignores the
            // dictionary keys. Blank strings are filtered out before Convert.ToDateTime so they
            // never reach parsing.
            if (!ObjectUtils.IsNullOrEmpty(ODDate.Values) && ODDate.Values.Count > 0)
            {
                this.View.Model.SetValue(FENDDATE_H, ODDate.Values.Where(p => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(p) ).Min(p => Convert.ToDateTime(p)));
            }

        }
        /// <summary>
        /// 填充分录
        /// </summary>
        /// <param name="ODDate"></param>
        /// <param name="objCol"></param>
        /// <param name="iRow"></param>
        private void ReBindEntity(Dictionary<long, string> ODDate, DynamicObjectCollection objCol, ref int iRow,decimal dAllAmountFor, Dictionary<string, object> srcData,
            string sPayFormID, bool isgeneratebycostitem,//isgeneratebycostitem是否启用根据成本对象生成付款计划
            Dictionary<KeyValuePair<string, groupPlanInfo>, DynamicObjectCollection> objcolbycostitem, DynamicObjectCollection entrys)
        {
            // Only objCol is checked here, so an empty objCol returns without writing anything
            // even when objcolbycostitem has groups; the cost-item branch below reads each group's
            // item.Value instead.
            if (objCol.Count == 0)
            {
                return;
            }
            // Read once and used for every row: the local-currency amount is the original amount
            // times this rate, e.g. 300 × 7 = 2100.
            decimal dExchangeRate = Convert.ToDecimal(this.View.Model.GetValue(FEXCHANGERATE));
            EntryEntity savedPlanEntryEntity = this.View.BusinessInfo.GetEntryEntity(FENTITYPLAN);//获取付款计划分录的元数据
            // mergeindex is the next free plan row and iRow is the row being written. The two
            // differ only while a row is being merged into an earlier row with the same key. Each
            // dicvalue entry holds that row's index under "Row" plus its running FPAYRATE,
            // FPayAmountFor and FPayAmount totals.
            int mergeindex = iRow;
            //合并辨识字典
            Dictionary<string, Dictionary<string, object>> dicvalue = new Dictionary<string, Dictionary<string, object>>();
            string key = string.Empty;//与dicvalue匹配的关键信息
            if (isgeneratebycostitem)
            { 
                //根据成本对象依次增加行
                foreach (KeyValuePair<KeyValuePair<string, groupPlanInfo>, DynamicObjectCollection> item in objcolbycostitem)
                {
                    long costitem_id= Convert.ToInt64(item.Key.Value.costItemId);
                    // Looks up the cost item object from entrys by FCOSTID_Id, treating a null ID
                    // as 0; the value stays null when no entry matches.
                    var oCostItem = entrys.FirstOrDefault(p => (p["FCOSTID_Id"] == null ? 0 : Convert.ToInt64(p["FCOSTID_Id"])) == costitem_id)
                        == null ? null : entrys.FirstOrDefault(p => (p["FCOSTID_Id"] == null ? 0 : Convert.ToInt64(p["FCOSTID_Id"])) == costitem_id)["FCOSTID"];
                    long presetBase1Id = item.Key.Value.presetBase1Id;
                    string presetText1 = item.Key.Value.presetText1 != null ?  item.Key.Value.presetText1 : "";
                    long costDepartmentId = item.Key.Value.costDepartmentId;
                    //根据截至日、期数和成本对象的顺序一次增加行
                    DynamicObject[] rows = item.Value.OrderBy(p => p["FFinalDate"]).ThenBy(p => p["FRate"]).ToArray();
                    foreach (DynamicObject row in rows)
                    { 
                        //根据ddl获取每期截至日
                        var FFinalDate = row;
                        var ddl = GetEndDate(ODDate, FFinalDate);
                        // Rows merge only when their end date, cost item, preset base 1, preset
                        // text 1 and cost department all match. Two rows on the same date with
                        // different departments therefore get separate plan rows.
                        key = Convert.ToString(ddl) + "_" + costitem_id.ToString() + "_" + Convert.ToString(presetBase1Id) + "_" + Convert.ToString(presetText1) + "_" + Convert.ToString(costDepartmentId);
                        if (!dicvalue.ContainsKey(key))
                        {
                            //增加付款计划行
                            this.View.Model.CreateNewEntryRow(FENTITYPLAN);
                            var payRate = Convert.ToDecimal(row["FRate"]);
                            var payAmountFor = Convert.ToDecimal(row["FAmount"]);
                            var payAmount = payAmountFor * dExchangeRate;
                            Dictionary<string, object> rentdict = new Dictionary<string, object>();
                            // The row index is stored so that later rows with the same key can
                            // find this row again and add to it.
                            rentdict.Add("Row", iRow);
                            rentdict.Add(FPAYRATE, payRate);
                            rentdict.Add("FPayAmountFor", payAmountFor);
                            rentdict.Add("FPayAmount", payAmount);

                            dicvalue.Add(key, rentdict);
                            mergeindex++;
                        }
                        else
                        {
                            // Worked merge: a stored row with rate 30 and amount 300, plus a new
                            // row with rate 20 and amount 200 at exchange rate 7, gives rate 50,
                            // original amount 500 and local amount 2100 + 1400 = 3500.
                            var payRate = Convert.ToDecimal(dicvalue[key][FPAYRATE]) + Convert.ToDecimal(row["FRate"]);
                            var payAmountFor = Convert.ToDecimal(row["FAmount"]) + Convert.ToDecimal(dicvalue[key]["FPayAmountFor"]);
                            var payAmount = Convert.ToDecimal(row["FAmount"]) * dExchangeRate + Convert.ToDecimal(dicvalue[key]["FPayAmount"]);
                            // A duplicate key points iRow back at the existing row, so the
                            // SetValue calls below overwrite that row with the summed totals.
                            // iRow then moves on to the next free row from mergeindex.
                            iRow = Convert.ToInt32(dicvalue[key]["Row"]);
                            dicvalue[key][FPAYRATE] = payRate;
                            dicvalue[key]["FPayAmountFor"] = payAmountFor;
                            dicvalue[key]["FPayAmount"] = payAmount;
                        }
                        // Both branches end here, so a merged row is rewritten with the latest
                        // totals each time another row joins it.
                        this.View.Model.SetValue(FENDDATE, ddl, iRow);//截止日期
                        this.View.Model.SetValue(FPAYRATE, dicvalue[key][FPAYRATE], iRow);//支付比例
                        this.View.Model.SetValue("FPayAmountFor", dicvalue[key]["FPayAmountFor"], iRow);//支付金额(原币)
                        this.View.Model.SetValue("FPayAmount", dicvalue[key]["FPayAmount"], iRow);//支付金额(本位币)
                        // The financing amount is set to the original-currency total, not the
                        // local-currency one.
                        this.View.Model.SetValue(FNOTVERIFICATEAMOUNT, dicvalue[key]["FPayAmountFor"], iRow);//融资金额(原币)
                        //按成本对象生成付款计划，除了把成本项目带过去之外，还要将执行部门、摘要、预设项目类型基础资料ID、预设项目类型基础资料单据字段带过去，需求153001
                        this.View.Model.SetValue("FCOSTID_P", oCostItem, iRow); //成本项目
                        this.View.Model.SetValue("FPRESETENTRYBASE_P1", item.Key.Value.presetBase1, iRow);//预设项目类型基础资料1
                        this.View.Model.SetValue("FPRESETENTRYBASE_P2", item.Key.Value.presetBase2, iRow);//预设项目类型基础资料2
                        this.View.Model.SetValue("FPRESETENTRYTEXT_P1", item.Key.Value.presetText1, iRow);//预设项目类型文本1
                        this.View.Model.SetValue("FPRESETENTRYTEXT_P2", item.Key.Value.presetText2, iRow);//预设项目类型文本2
                        this.View.Model.SetValue("FCOSTDEPARTMENTID_P", item.Key.Value.costDepartment, iRow);//成本对象成本部门
                        this.View.Model.SetValue("FREMARK", item.Key.Value.remark,iRow);//备注
                        // Returns iRow to the next free row after a merge has pointed it back at
                        // an older row.
                        iRow = mergeindex;
                    }
                }
            }
            else
            {//根据截至日、期数、订单号（包含物料、分录ID、单号）的顺序依次增加行
                // The same date-then-rate ordering applies, but rows come from objCol rather than
                // from the cost-item groups.
                DynamicObject[] rows = objCol.OrderBy(p => p["FFinalDate"]).ThenBy(p => p["FRate"]).ToArray();
                foreach (DynamicObject row in rows)
                {
                    //根据ddl获取每期截至日
                    var FFinalDate = row;
                    var ddl = GetEndDate(ODDate, FFinalDate);

                    // Without srcData, rows merge on end date alone.
                    key = Convert.ToString(ddl);

                    if (srcData != null)
                    {
                        // With srcData, the key becomes the date string followed by "order
                        // number&entry ID&material ID". Because srcData is the same for every row
                        // in this call, merging still happens only between rows that share an end
                        // date.
                        key = key + string.Format("{0}&{1}&{2}", Convert.ToString(srcData[FORDERNUMBER]).Trim(), Convert.ToString(srcData[FORDERENTRYID]), Convert.ToString(srcData["MATERIALID_Id"]));
                    }

                    if (!dicvalue.ContainsKey(key))
                    {
                        //增加付款计划行
                        this.View.Model.CreateNewEntryRow(FENTITYPLAN);
                        var payRate = Convert.ToDecimal(row["FRate"]);
                        var payAmountFor = Convert.ToDecimal(row["FAmount"]);
                        var payAmount = payAmountFor * dExchangeRate;
                        Dictionary<string, object> rentdict = new Dictionary<string, object>();
                        rentdict.Add("Row", iRow);
                        rentdict.Add(FPAYRATE, payRate);
                        rentdict.Add("FPayAmountFor", payAmountFor);
                        rentdict.Add("FPayAmount", payAmount);

                        dicvalue.Add(key, rentdict);
                        mergeindex++;
                    }
                    else
                    {
                        var payRate = Convert.ToDecimal(dicvalue[key][FPAYRATE]) + Convert.ToDecimal(row["FRate"]);
                        var payAmountFor = Convert.ToDecimal(row["FAmount"]) + Convert.ToDecimal(dicvalue[key]["FPayAmountFor"]);
                        var payAmount = Convert.ToDecimal(row["FAmount"]) * dExchangeRate + Convert.ToDecimal(dicvalue[key]["FPayAmount"]);
                        iRow = Convert.ToInt32(dicvalue[key]["Row"]);
                        dicvalue[key][FPAYRATE] = payRate;
                        dicvalue[key]["FPayAmountFor"] = payAmountFor;
                        dicvalue[key]["FPayAmount"] = payAmount;
                    }
                    this.View.Model.SetValue(FENDDATE, ddl, iRow);//截止日期
                    this.View.Model.SetValue(FPAYRATE, dicvalue[key][FPAYRATE], iRow);//支付比例
                    this.View.Model.SetValue("FPayAmountFor", dicvalue[key]["FPayAmountFor"], iRow);//支付金额(原币)
                    this.View.Model.SetValue("FPayAmount", dicvalue[key]["FPayAmount"], iRow);//支付金额(本位币)
                    this.View.Model.SetValue(FNOTVERIFICATEAMOUNT, dicvalue[key]["FPayAmountFor"], iRow);//融资金额(原币)

                    if (srcData != null)
                    {
                        // A BD_RecCondition form writes the order number to the field named "F" +
                        // ORDERIDNAME_P; any other form writes it to ORDERIDNAME_P.
                        if (sPayFormID == "BD_RecCondition")
                        {
                            this.View.Model.SetValue("F" + ORDERIDNAME_P, srcData[FORDERNUMBER], iRow);//订单号码
                        }
                        else
                        {
                            this.View.Model.SetValue(ORDERIDNAME_P, srcData[FORDERNUMBER], iRow);//订单号码
                        }
                        this.View.Model.SetValue(FMATERIALID_P, srcData["MATERIALID"], iRow);//物料
                        this.View.Model.SetValue(FMATERIALID_P + "_Id", srcData["MATERIALID_Id"], iRow);//物料ID
                        this.View.Model.SetValue(FORDERSEQ, srcData[FORDERSEQ], iRow);//订单行号（OrderSeq）
                        this.View.Model.SetValue(FORDERENTRYID_P, srcData[FORDERENTRYID], iRow);//订单分录内码(OrderEntryID)
                        this.View.Model.SetValue(FPRICE_P, srcData[PRICE_P], iRow);//价格
                        // The quantity is derived from the FPAYAMOUNTFOR value just written to
                        // this row, together with the source price and quantity. A merged row
                        // therefore gets its quantity recomputed from the summed amount.
                        this.View.Model.SetValue(FQTY_P,
                            GetQty(this.View.Model.GetValue(FPAYAMOUNTFOR, iRow), srcData[PRICE_P], srcData[QTY_P]), iRow);//数量
                        // The price unit is set only for an ID above 0, so a zero or negative ID
                        // leaves the field untouched.
                        if (Convert.ToInt64(srcData[PRICEUNITID_P]) > 0)
                        {//价格单位
                            this.View.Model.SetItemValueByID(FPRICEUNITID_P, srcData[PRICEUNITID_P], iRow);
                        }
                    }
                    iRow = mergeindex;
                }
            }
            // Through ref, the caller receives the index of the next free plan row for any later
            // call.
            iRow = mergeindex;
        }
        /// <summary>
        /// 获取截至日期
        /// </summary>
        /// <param name="ODDate"></param>
        /// <param name="obj"></param>
        private DateTime GetEndDate(Dictionary<long, string> ODDate, DynamicObject obj)
        {
            // Entry ID 0 marks the remainder row that ReSetConditionInfoByAmount appends. Such a
            // row takes the greatest string among the ODDate values, since Max compares strings
            // here, not parsed dates.
            long FPayRecCondtionEntry_FEntryID = Convert.ToInt64(obj["FPayRecCondtionEntry_FEntryID"]);
            string StrDdl;
            if (FPayRecCondtionEntry_FEntryID == 0)    //如果是原币付款总额，取最大的日期
            { StrDdl = ODDate.Values.Max();}
            else  {  StrDdl = ODDate[FPayRecCondtionEntry_FEntryID]; }
            return Convert.ToDateTime(StrDdl);
        }
        /// <summary>
        /// 填充截至日期
        /// </summary>
        /// <param name="iRow"></param>
        /// <param name="obj"></param>
        private void SetEndDate(Dictionary<long, string> ODDate, DynamicObject obj, int iRow)
        {
            // Uses the same date rule as GetEndDate but writes the result straight into FENDDATE
            // on row iRow.
            long FPayRecCondtionEntry_FEntryID = Convert.ToInt64(obj["FPayRecCondtionEntry_FEntryID"]);
            string StrDdl;
            if (FPayRecCondtionEntry_FEntryID == 0)    //如果是原币付款总额，取最大的日期
            { StrDdl = ODDate.Values.Max(); }
            else { StrDdl = ODDate[FPayRecCondtionEntry_FEntryID]; }
            DateTime dDdl = Convert.ToDateTime(StrDdl);
            this.View.Model.SetValue(FENDDATE, dDdl, iRow);
        }
        /// <summary>
        /// 填充支付比例
        /// </summary>
        /// <param name="iRow"></param>
        /// <param name="obj"></param>
        private void SetPayRate(DynamicObject obj, int iRow)
        {
            // Copies the condition row's rate to the plan row as is.
            this.View.Model.SetValue(FPAYRATE, obj["FRate"], iRow);
        }
        /// <summary>
        /// 填充支付金额（原币）
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="iRow"></param>
        private void SetPayAmountFor(DynamicObject obj, int iRow)
        {
            this.View.Model.SetValue("FPayAmountFor", obj["FAmount"], iRow);
        }
        /// <summary>
        /// 填充支付金额（本位币，要考虑汇率）
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="iRow"></param>
        private void SetPayAmount(DynamicObject obj, int iRow, decimal dExchangeRate)
        {
            // Converts to local currency with the given rate, e.g. amount 200 at rate 6.5 gives
            // 1300.
            this.View.Model.SetValue("FPayAmount", Convert.ToDecimal(obj["FAmount"]) * dExchangeRate, iRow);
        }
        /// <summary>
        /// 获取指定单据条件明细表体信息
        /// </summary>
        /// <param name="lConditionID"></param>
        /// <param name="sFormID"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetConditionInfo(long lConditionID, string sFormID, string strOrderField = "FRate")
        {
            // Reads the detail rows of one condition through the query service.
            QueryBuilderParemeter parame = new QueryBuilderParemeter();
            parame.FormId = sFormID;
            // FCREATEDATE is aliased to FFinalDate, which is the field ReBindEntity and
            // ReSetConditionInfoByAmount sort and take the maximum on.
            parame.SelectItems = new List<SelectorItemInfo>() {
                new SelectorItemInfo("FPayRecCondtionEntry_FEntryID"),
                new SelectorItemInfo("FMutDueStd"),
                new SelectorItemInfo("FRate"),
                new SelectorItemInfo("FAmount"),
                new SelectorItemInfo("FCREATEDATE as FFinalDate "),
            };

            // Only BD_PaymentCondition selects FPAYMENTMETHOD; every other form ID selects
            // FRECMETHOD. Both are aliased to Method, so callers read one name.
            if (sFormID == "BD_PaymentCondition")
            {
                parame.SelectItems.Add(new SelectorItemInfo("FPAYMENTMETHOD as Method"));
            }
            else
            {
                parame.SelectItems.Add(new SelectorItemInfo("FRECMETHOD as Method"));
            }
            // The numeric condition ID is formatted directly into the filter on FID.
            parame.FilterClauseWihtKey = string.Format("FID = {0}", lConditionID);
            // Rows come back ordered by FRate unless the caller passes another field name.
            parame.OrderByClauseWihtKey = strOrderField;
            parame.DefaultJoinOption = QueryBuilderParemeter.JoinOption.LeftJoin;
            return QueryServiceHelper.GetDynamicObjectCollection(this.Context, parame);
        }
        /// <summary>
        /// 重新根据条件生成付款/收款计划信息
        /// </summary>
        /// <param name="objCol"></param>
        /// <param name="FAmount"></param>
        /// <returns></returns>
        private DynamicObjectCollection ReSetConditionInfo(DynamicObjectCollection objCol, decimal FAmount)
        {
            // A null or empty collection is returned unchanged, so callers get no rows rather than
            // an exception.
            if (objCol.IsNullOrEmptyOrWhiteSpace() || objCol.Count == 0)
            {
                return objCol;
            }
            // Only the first row's FMutDueStd is checked, and whichever mode it selects is applied
            // to every row.
            if (objCol[0]["FMutDueStd"].ToString() == "0")    //如果是按百分比，只要重新生成融资金额
            {
                return ReSetConditionInfoByRate(objCol, FAmount);
            }
            else
            {
                return ReSetConditionInfoByAmount(objCol, FAmount);
            }
        }

        /// <summary>
        /// 按百分比重新生成付款计划金额
        /// </summary>
        /// <param name="objCol"></param>
        /// <param name="FAmount"></param>
        /// <returns></returns>
        private DynamicObjectCollection ReSetConditionInfoByRate(DynamicObjectCollection objCol, decimal FAmount)
        {
            foreach (DynamicObject obj in objCol)
            {
                // Each amount is recomputed in place from its rate: rate 30 on a total of 1000
                // gives 300.
                obj["FAmount"] = Convert.ToDecimal(obj["FRate"]) * FAmount / 100;
            }
            return objCol;
        }
        /// <summary>
        /// 根据条件明细重新生成付款计划信息
        /// </summary>
        /// <param name="objCol"></param>
        /// <param name="dAllAmount"></param>
        /// <returns></returns>
        private DynamicObjectCollection ReSetConditionInfoByAmount(DynamicObjectCollection objCol, decimal dAllAmount)
        {
            // i ends as the index of the last row that received an amount, and dAmount as the part
            // of the total not yet assigned.
            int i = -1;//默认从-1开始，用于判断发票金额小于付款金额的情况时，需要移除掉多余的付款计划
            decimal dAmount = dAllAmount;
            for (int j = 0; j < objCol.Count; j++)
            {
                // A total of 0 stops at the first row with i still -1, so the collection is
                // cleared below and no division by zero occurs.
                if (dAmount == 0)
                {
                    break;
                }
                i = j;
                //如果只剩下最后一行并且付款金额为0，那么则将剩余未分配的付款金额直接赋值为该行的付款金额
                if (j == objCol.Count - 1 && Convert.ToDecimal(objCol[j]["FAmount"]) == 0)
                {
                    objCol[j]["FAmount"] = dAmount;
                    objCol[j]["FRate"] = Math.Round(dAmount / dAllAmount * 100, 5);
                    dAmount = 0;
                    break;
                }
                //如果付款金额大于剩余未分配的付款金额，则将剩余未分配的付款金额赋值给此行
                decimal dTmpAmount = Convert.ToDecimal(objCol[j]["FAmount"]);
                // Capping example: with a total of 600 and rows of 300, 500 and 400, row 0 keeps
                // 300 (rate 50) and row 1 is cut to 300 (rate 50). The next pass then stops with i
                // = 1.
                if (dTmpAmount > dAmount)
                {
                    objCol[j]["FAmount"] = dAmount;
                    objCol[j]["FRate"] = Math.Round(dAmount / dAllAmount * 100, 5);
                    dAmount = 0;
                }
                else//否则则将该行的付款金额，从剩余未分配的付款金额中扣除
                {
                    dAmount = dAmount - Convert.ToDecimal(objCol[j]["FAmount"]);
                    objCol[j]["FRate"] = Math.Round(Convert.ToDecimal(objCol[j]["FAmount"]) / dAllAmount * 100, 5);
                }
            }
            // i below 0 means no row received any amount, so every row is dropped.
            if (i <0)
            {
                objCol.Clear();
            }
            //如果发票金额小于付款金额的情况，则需要移除掉多余的付款计划
            if (dAmount == 0 && i<objCol.Count)
            {
                // Drops the rows after i once the total is used up; in the 600 example, the 400
                // row at index 2 is removed.
                for (int j = objCol.Count - 1; j > i; j--)
                {
                    objCol.RemoveAt(j);
                }
            }
            
            //如果融资金额大于付款金额，则新增一行为非固定值
            if (dAmount > 0)
            {

                // Fixed amounts that fall short of the total get a remainder row: a total of 1000
                // against rows of 300 and 500 adds a row of 200.
                DynamicObject obj = new DynamicObject(objCol.DynamicCollectionItemPropertyType);
                obj["FAmount"] = dAmount;
                // Entry ID 0 makes GetEndDate give this row the greatest date in ODDate, and
                // FMutDueStd "1" marks it as a fixed amount.
                obj["FPayRecCondtionEntry_FEntryID"] = 0;
                obj["FMutDueStd"] = "1";
                decimal sumRate = objCol == null ? 0 : objCol.Sum(p => Convert.ToDecimal(p["FRate"]));//获取objCol中已有行的比例之和
                // The rate is the complement of the existing rates, e.g. 100 − (30 + 50) = 20.
                obj["FRate"] = 100 - sumRate;//将非发票金额的比例，赋值为100-发票金额的比例
                // Taking the latest FFinalDate of the existing rows places the remainder row last
                // when ReBindEntity sorts by date.
                obj["FFinalDate"] = objCol.Max(p => p["FFinalDate"]);
                objCol.Add(obj);
            }
            return objCol;
        }
        /// <summary>
        /// 将付款计划的截止日期重置为单据日期
        /// </summary>
        private void ReSetPayRecPlan_B2C()
        {
            // Sets FENDDATE on every plan row to the header FDATE value.
            int payPlanRowCount = this.View.Model.GetEntryRowCount(FENTITYPLAN);
            // The writes happen between BeginIniti and EndIniti.
            this.View.Model.BeginIniti();
            for (int i = 0; i < payPlanRowCount; i++)
            {
                this.View.Model.SetValue(FENDDATE,this.View.Model.GetValue(FDATE),i);
            }
            this.View.Model.EndIniti();
            // Refreshes the plan grid so it shows the end dates written above.
            this.View.UpdateView(FENTITYPLAN);
        }
    }
}
