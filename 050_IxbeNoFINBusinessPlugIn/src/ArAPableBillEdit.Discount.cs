/*
 * Splits a whole-bill discount over the detail rows of a receivable or payable bill, and works out
 * a due date from a payment condition. SetDiscountAmountAndDicountRate makes two passes over the
 * rows. The first checks the input, finds the largest row and collects the rounding remainder. The
 * second writes each row's discount rate, discount and the amounts that follow from it, then
 * refreshes the grid once. GetDateByPayCondition resolves which form supplies the date, either
 * this bill's own field or bills found through the conversion rule and source rows, and returns
 * DateTime.MinValue when no date can be derived.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
//引入模型命名空间
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.FIN;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn
{
    public partial class ArAPableBillEdit : AbstractBillPlugIn
    {
        #region 设置折扣额/折扣点
        /// <summary>
        /// 设置折扣额/折扣点
        /// </summary>
        private void SetDiscountAmountAndDicountRate(object amoutValue, long settleOrgId)
        {
            // The loops index model rows of FEntityDetail, while paybleEntries is the row
            // collection of the bill's data object, used here only for totals and counts.
            int count = this.View.Model.GetEntryRowCount("FEntityDetail");
            DynamicObjectCollection paybleEntries = this.View.Model.DataObject["AP_PAYABLEENTRY"] as DynamicObjectCollection;
            var costParameter = Kingdee.BOS.Contracts.ServiceFactory.GetSystemParameterService(base.Context);
            object eoeType = null;
            // The discount type is read per settlement organization from the AR parameters on a
            // receivable and from the AP parameters on anything else.
            if (this.View.Model.BusinessInfo.GetForm().Id == "AR_receivable")
            {
                eoeType = costParameter.GetParamter(base.Context, settleOrgId, 0L, "AR_SystemParameter", "FOrderDiscountType", 0L);
            }
            else
            {
                eoeType = costParameter.GetParamter(base.Context, settleOrgId, 0L, "AP_SystemParameter", "FOrderDiscountType", 0L);
            }
            // An empty parameter falls back to ratio allocation. Comparisons below upper-case the
            // value, so a type other than BYRATIO or BYAVERAGE changes no rows but still refreshes
            // the grid.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(eoeType))
            {
                eoeType = "BYRATIO";
            }
            // The method returns early only when no row has a positive amount and the entered
            // discount is zero. An entered zero on a bill with positive rows still runs, giving
            // every row a zero discount and restoring its pre-discount amounts.
            if ((paybleEntries.Where(p => Convert.ToDecimal(p[FALLAMOUNTFOR_D]) > 0)) == null || (paybleEntries.Where(p => Convert.ToDecimal(p[FALLAMOUNTFOR_D]) > 0)).Count() == 0)
            {
                if (Convert.ToDecimal(amoutValue) == 0)
                {
                    return;
                }
            }
            // Each row counts at its amount plus its current discount, so a new whole-bill
            // discount replaces the old one instead of stacking on it. A row showing 90 with a
            // discount of 10 counts as 100.
            decimal amount = paybleEntries.Where(p => Convert.ToDecimal(p[FALLAMOUNTFOR_D]) + Convert.ToDecimal(p[FDISCOUNTAMOUNTFOR]) > 0).Sum(o => Convert.ToDecimal(o[FALLAMOUNTFOR_D]) + Convert.ToDecimal(o[FDISCOUNTAMOUNTFOR]));
            decimal lastAllocAmount = Convert.ToDecimal(amoutValue);
            // The entered discount must lie between zero and the pre-discount total of the
            // qualifying rows, inclusive.
            if (lastAllocAmount > amount || lastAllocAmount < 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("录入整单折扣金额非法或者整单折扣金额大于单据可分配分录行的价税合计汇总！", "003192030032709", SubSystemType.FIN));
                return;
            }
            // Without a currency on the bill, amounts keep 2 decimals and round type 1.
            int amtDigit = 2;
            int roundType = 1;
            // 小数位和进精度
            DynamicObject currencyObj = this.View.Model.DataObject["CURRENCYID"] as DynamicObject;
            if (currencyObj != null)
            {
                amtDigit = Convert.ToInt16(currencyObj["AmountDigits"]);
                roundType = Convert.ToInt16(currencyObj["RoundType"]);
            }
            BOSEnums.Enu_RoundType rType = (BOSEnums.Enu_RoundType)Convert.ToInt64(roundType);
            bool isExcludeTax = Convert.ToBoolean(Convert.ToBoolean(this.View.Model.GetValue("FISPRICEEXCLUDETAX")));
            bool isGetTax = Convert.ToBoolean(this.View.Model.GetValue("FISTAX"));
            // entryAmount starts at the entered discount and loses each row's rounded share.
            // Whatever is left is the rounding remainder, which the row at maxIndex absorbs in the
            // second pass.
            int maxIndex = 0;
            decimal maxRowAmount = 0;
            decimal entryAmount = lastAllocAmount;
            for (int i = 0; i < count; i++)
            {
                decimal rowAmount = Convert.ToDecimal(this.View.Model.GetValue(FALLAMOUNTFOR_D, i)) + Convert.ToDecimal(this.View.Model.GetValue(FDISCOUNTAMOUNTFOR, i));
                if (rowAmount > 0)
                {
                    // Using >= means the last of equally large rows wins. If no row is positive,
                    // maxIndex stays 0.
                    if (rowAmount >= maxRowAmount)
                    {
                        maxRowAmount = rowAmount;
                        maxIndex = i;
                    }

                    if (eoeType.ToString().ToUpperInvariant() == "BYAVERAGE")
                    {
                        // The share is the entered discount divided by the number of rows with a
                        // positive pre-discount amount, rounded by Math.Round (midpoint to even).
                        // For example, 10 over 3 rows gives 3.33 each, and entryAmount ends at
                        // 0.01.
                        decimal divAmount = Math.Round(Convert.ToDecimal(amoutValue) / paybleEntries.Where(p => Convert.ToDecimal(p[FALLAMOUNTFOR_D]) + Convert.ToDecimal(p[FDISCOUNTAMOUNTFOR]) > 0).Count(), amtDigit);
                        entryAmount -= divAmount;
                        // The first row whose even share is larger than its own amount stops the
                        // run before any row is rewritten.
                        if (divAmount > rowAmount)
                        {
                            this.View.ShowMessage(string.Format(ResManager.LoadKDString("平均分配折扣额大于第{0}行价税合计！", "003192030032479", SubSystemType.FIN), i + 1));
                            return;
                        }
                    }
                    else if (eoeType.ToString().ToUpperInvariant() == "BYRATIO")
                    {
                        //按明细价税合计的金额占比,输入行折扣金额
                        decimal entryLastAllocAmount = FieldFormatterUtil.MathRound(rowAmount / amount * Convert.ToDecimal(amoutValue), rType, amtDigit);
                        // Each share is the row's fraction of the pre-discount total. For 100 over
                        // three rows of 100, each share is 33.33 if it rounds to that, leaving
                        // 0.01, which the last row gets as 33.34.
                        entryAmount -= entryLastAllocAmount;
                    }
                }
            }
            // This flag matters only in the price-excludes-tax path below. When it is set, only
            // the rate and discount are written and the three amount fields stay as they are.
            bool allAmountIsTaxPrice = Convert.ToBoolean(this.View.Model.GetValue("FAllAmountIsByTaxPrice"));
            if (eoeType.ToString().ToUpperInvariant() == "BYRATIO")
            {
                //按明细价税合计的金额占比
                for (int i = 0; i < count; i++)
                {
                    // A zero quantity or zero tax price sends the row to the path that derives
                    // amounts straight from the row amount.
                    decimal baseQty = Convert.ToDecimal(this.View.Model.GetValue(FPRICEQTY, i));
                    decimal taxPrice = Convert.ToDecimal(this.View.Model.GetValue(FTAXPRICE, i));
                    decimal rowAmount = Convert.ToDecimal(this.View.Model.GetValue(FALLAMOUNTFOR_D, i)) + Convert.ToDecimal(this.View.Model.GetValue(FDISCOUNTAMOUNTFOR, i));
                    //计算折扣额用新价税合计
                    decimal entryAllocAmount = FieldFormatterUtil.MathRound(rowAmount / amount * Convert.ToDecimal(amoutValue), rType, amtDigit);
                    decimal discountAmount = 0.0m;
                    decimal disCountRate = 0.0m;
                    if (rowAmount > 0)
                    {
                        if (i != maxIndex)
                        {
                            discountAmount = entryAllocAmount;
                            // The rate is a percentage of the row's pre-discount amount; 33.34 off
                            // 100 gives 33.34.
                            disCountRate = ((discountAmount) / rowAmount) * 100;

                        }
                        else
                        {
                            discountAmount = entryAllocAmount + entryAmount;
                            disCountRate = ((discountAmount) / rowAmount) * 100;
                        }
                    }
                    else
                    {
                        // Rows whose pre-discount amount is zero or negative get no discount.
                        discountAmount = 0;
                        disCountRate = 0;
                    }
                    if (baseQty == 0 || taxPrice == 0)
                    {
                        decimal taxRate = Convert.ToDecimal(this.View.Model.GetValue(FENTRYTAXRATE, i)) / 100;
                        decimal taxAmount = Convert.ToDecimal(this.View.Model.GetValue(FTAXAMOUNTFOR_D, i));
                        decimal noTaxAmount = Convert.ToDecimal(this.View.Model.GetValue(FNOTAXAMOUNTFOR_D, i));
                        decimal totalAmount = rowAmount;
                        // With the exclude-tax flag, tax is taken out of the discounted total as
                        // total × rate / (1 + rate): 113 at 13% gives 13.00 tax and 100.00 net.
                        // Otherwise tax is total × rate.
                        if (isExcludeTax)
                        {
                            totalAmount = rowAmount - discountAmount;
                            taxAmount = FieldFormatterUtil.MathRound((rowAmount - discountAmount) * taxRate / (1 + taxRate), rType, amtDigit);
                            noTaxAmount = totalAmount - taxAmount;
                        }
                        else
                        {
                            totalAmount = rowAmount - discountAmount;
                            taxAmount = FieldFormatterUtil.MathRound((rowAmount - discountAmount) * taxRate, rType, amtDigit);
                            noTaxAmount = totalAmount - taxAmount;
                        }
                        // Rate and discount are written inside a BeginIniti/EndIniti bracket. The
                        // total, tax and net amounts computed above are written after it.
                        this.View.Model.BeginIniti();
                        this.View.Model.SetValue(FENTRYDISCOUNTRATE, disCountRate, i);
                        this.View.Model.SetValue(FDISCOUNTAMOUNTFOR, discountAmount, i);
                        this.View.Model.EndIniti();
                        this.View.Model.SetValue(FALLAMOUNTFOR_D, totalAmount, i);
                        this.View.Model.SetValue(FTAXAMOUNTFOR_D, taxAmount, i);
                        this.View.Model.SetValue(FNOTAXAMOUNTFOR_D, noTaxAmount, i);
                    }
                    else
                    {
                        // Rows with a quantity and price rebuild their amounts from the
                        // pre-discount amount, which is read back as the current amount plus the
                        // current discount.
                        decimal amountAndDisount = 0;
                        decimal amountAndTax = 0;
                        decimal taxAmount = 0;
                        if (isExcludeTax)
                        {
                            // The discounted tax-inclusive total is the starting point, and the
                            // net amount is backed out of it. For example, 113 less a 13 discount
                            // at 13% gives 100, with net 88.50 when rounded to the nearest cent
                            // and tax 11.50.
                            if (isGetTax)
                            {
                                decimal oldAllAmountFor = Convert.ToDecimal(this.View.Model.GetValue(FALLAMOUNTFOR_D, i)) + Convert.ToDecimal(this.View.Model.GetValue(FDISCOUNTAMOUNTFOR, i));
                                amountAndDisount = oldAllAmountFor - discountAmount;
                                decimal taxRate = Convert.ToDecimal(this.View.Model.GetValue(FENTRYTAXRATE, i)) / 100;
                                amountAndTax = FieldFormatterUtil.MathRound(amountAndDisount / (1 + taxRate), rType, amtDigit);
                                taxAmount = amountAndDisount - amountAndTax;
                            }
                            else
                            {
                                // The starting point is the net amount plus the row's discount,
                                // minus the new discount. The tax-inclusive total is then net × (1
                                // + rate), and tax is the difference.
                                decimal oldNoTaxAmountFor = Convert.ToDecimal(this.View.Model.GetValue(FNOTAXAMOUNTFOR_D, i)) + Convert.ToDecimal(this.View.Model.GetValue(FDISCOUNTAMOUNTFOR, i));
                                amountAndTax = oldNoTaxAmountFor - discountAmount;
                                decimal taxRate = Convert.ToDecimal(this.View.Model.GetValue(FENTRYTAXRATE, i)) / 100;
                                amountAndDisount = FieldFormatterUtil.MathRound(amountAndTax * (1 + taxRate), rType, amtDigit);
                                taxAmount = amountAndDisount - amountAndTax;
                            }
                            this.View.Model.SetValue(FENTRYDISCOUNTRATE, disCountRate, i);
                            if (!allAmountIsTaxPrice)
                            {
                                this.View.Model.SetValue(FALLAMOUNTFOR_D, amountAndDisount, i);
                                this.View.Model.SetValue(FNOTAXAMOUNTFOR_D, amountAndTax, i);
                                this.View.Model.SetValue(FTAXAMOUNTFOR_D, taxAmount, i);
                            }
                            // The discount is written after the rate and amounts.
                            this.View.Model.SetValue(FDISCOUNTAMOUNTFOR, discountAmount, i);
                        }
                        else
                        {
                            // The tax-inclusive total less the discount is the base. Tax is base ×
                            // rate, and the net amount is base less tax.
                            decimal oldAllAmountFor = Convert.ToDecimal(this.View.Model.GetValue(FALLAMOUNTFOR_D, i)) + Convert.ToDecimal(this.View.Model.GetValue(FDISCOUNTAMOUNTFOR, i));
                            amountAndDisount = oldAllAmountFor - discountAmount;
                            decimal taxRate = Convert.ToDecimal(this.View.Model.GetValue(FENTRYTAXRATE, i)) / 100;
                            taxAmount = FieldFormatterUtil.MathRound(amountAndDisount * taxRate, rType, amtDigit);
                            amountAndTax = amountAndDisount - taxAmount;
                            this.View.Model.SetValue(FENTRYDISCOUNTRATE, disCountRate, i);
                            // Each write is followed by the field's update service for row i, so
                            // every following SetValue lands on the state those updates leave
                            // behind.
                            this.View.InvokeFieldUpdateService(FENTRYDISCOUNTRATE, i);
                            this.View.Model.SetValue(FALLAMOUNTFOR_D, amountAndDisount, i);
                            this.View.InvokeFieldUpdateService(FALLAMOUNTFOR_D, i);
                            this.View.Model.SetValue(FNOTAXAMOUNTFOR_D, amountAndTax, i);
                            this.View.InvokeFieldUpdateService(FNOTAXAMOUNTFOR_D, i);
                            this.View.Model.SetValue(FTAXAMOUNTFOR_D, taxAmount, i);
                            this.View.InvokeFieldUpdateService(FTAXAMOUNTFOR_D, i);
                            this.View.Model.SetValue(FDISCOUNTAMOUNTFOR, discountAmount, i);
                            this.View.InvokeFieldUpdateService(FDISCOUNTAMOUNTFOR, i);
                        }
                    }

                }
            }
            else if (eoeType.ToString().ToUpperInvariant() == "BYAVERAGE")
            {
                //平均分摊
                decimal divAmount = Math.Round(Convert.ToDecimal(amoutValue) / paybleEntries.Where(p => Convert.ToDecimal(p[FALLAMOUNTFOR_D]) + Convert.ToDecimal(p[FDISCOUNTAMOUNTFOR]) > 0).Count(), amtDigit);
                for (int i = 0; i < count; i++)
                {
                    decimal rowAmount = Convert.ToDecimal(this.View.Model.GetValue(FALLAMOUNTFOR_D, i)) + Convert.ToDecimal(this.View.Model.GetValue(FDISCOUNTAMOUNTFOR, i));
                    decimal discountAmount = 0.0m;
                    decimal baseQty = Convert.ToDecimal(this.View.Model.GetValue(FPRICEQTY, i));
                    decimal taxPrice = Convert.ToDecimal(this.View.Model.GetValue(FTAXPRICE, i));
                    decimal entryLastAllocAmount = FieldFormatterUtil.MathRound(rowAmount / amount * Convert.ToDecimal(amoutValue), rType, amtDigit);
                    decimal disCountRate = 0.0m;
                    if (rowAmount > 0)
                    {
                        // Every positive row gets the same share; the row at maxIndex also takes
                        // the rounding remainder.
                        if (i != maxIndex)
                        {
                            discountAmount = divAmount;
                            disCountRate = ((discountAmount) / rowAmount) * 100;
                        }
                        else
                        {
                            discountAmount = divAmount + entryAmount;
                            disCountRate = ((discountAmount) / rowAmount) * 100;
                        }
                    }
                    else
                    {
                        discountAmount = 0;
                        disCountRate = 0;
                    }

                    // The per-row amount paths repeat the ratio branch, using the equal share in
                    // place of the proportional share.
                    if (baseQty == 0 || taxPrice == 0)
                    {
                        decimal taxRate = Convert.ToDecimal(this.View.Model.GetValue(FENTRYTAXRATE, i)) / 100;
                        decimal taxAmount = Convert.ToDecimal(this.View.Model.GetValue(FTAXAMOUNTFOR_D, i));
                        decimal noTaxAmount = Convert.ToDecimal(this.View.Model.GetValue(FNOTAXAMOUNTFOR_D, i));
                        decimal totalAmount = rowAmount;
                        if (isExcludeTax)
                        {
                            totalAmount = rowAmount - discountAmount;
                            taxAmount = FieldFormatterUtil.MathRound((rowAmount - discountAmount) * taxRate / (1 + taxRate), rType, amtDigit);
                            noTaxAmount = totalAmount - taxAmount;
                        }
                        else
                        {
                            totalAmount = rowAmount - discountAmount;
                            taxAmount = FieldFormatterUtil.MathRound((rowAmount - discountAmount) * taxRate, rType, amtDigit);
                            noTaxAmount = totalAmount - taxAmount;
                        }
                        this.View.Model.BeginIniti();
                        this.View.Model.SetValue(FENTRYDISCOUNTRATE, disCountRate, i);
                        this.View.Model.SetValue(FDISCOUNTAMOUNTFOR, discountAmount, i);
                        this.View.Model.EndIniti();
                        this.View.Model.SetValue(FALLAMOUNTFOR_D, totalAmount, i);
                        this.View.Model.SetValue(FTAXAMOUNTFOR_D, taxAmount, i);
                        this.View.Model.SetValue(FNOTAXAMOUNTFOR_D, noTaxAmount, i);
                    }
                    else
                    {
                        decimal amountAndDisount = 0;
                        decimal amountAndTax = 0;
                        decimal taxAmount = 0;
                        // Same exclude-tax handling as the ratio branch: the tax flag picks
                        // whether net or total is derived, and the all-amount-by-tax-price flag
                        // can leave amounts untouched.
                        if (isExcludeTax)
                        {
                            if (isGetTax)
                            {
                                decimal oldAllAmountFor = Convert.ToDecimal(this.View.Model.GetValue(FALLAMOUNTFOR_D, i)) + Convert.ToDecimal(this.View.Model.GetValue(FDISCOUNTAMOUNTFOR, i));
                                amountAndDisount = oldAllAmountFor - discountAmount;
                                decimal taxRate = Convert.ToDecimal(this.View.Model.GetValue(FENTRYTAXRATE, i)) / 100;
                                amountAndTax = FieldFormatterUtil.MathRound(amountAndDisount / (1 + taxRate), rType, amtDigit);
                                taxAmount = amountAndDisount - amountAndTax;
                            }
                            else
                            {
                                decimal oldNoTaxAmountFor = Convert.ToDecimal(this.View.Model.GetValue(FNOTAXAMOUNTFOR_D, i)) + Convert.ToDecimal(this.View.Model.GetValue(FDISCOUNTAMOUNTFOR, i));
                                amountAndTax = oldNoTaxAmountFor - discountAmount;
                                decimal taxRate = Convert.ToDecimal(this.View.Model.GetValue(FENTRYTAXRATE, i)) / 100;
                                amountAndDisount = FieldFormatterUtil.MathRound(amountAndTax * (1 + taxRate), rType, amtDigit);
                                taxAmount = amountAndDisount - amountAndTax;
                            }
                            this.View.Model.SetValue(FENTRYDISCOUNTRATE, disCountRate, i);
                            if (!allAmountIsTaxPrice)
                            {
                                this.View.Model.SetValue(FALLAMOUNTFOR_D, amountAndDisount, i);
                                this.View.Model.SetValue(FNOTAXAMOUNTFOR_D, amountAndTax, i);
                                this.View.Model.SetValue(FTAXAMOUNTFOR_D, taxAmount, i);
                            }
                            this.View.Model.SetValue(FDISCOUNTAMOUNTFOR, discountAmount, i);
                        }
                        else
                        {
                            // Tax is computed on the discounted total, and each field's update
                            // service runs right after its write, as in the ratio branch.
                            decimal oldAllAmountFor = Convert.ToDecimal(this.View.Model.GetValue(FALLAMOUNTFOR_D, i)) + Convert.ToDecimal(this.View.Model.GetValue(FDISCOUNTAMOUNTFOR, i));
                            amountAndDisount = oldAllAmountFor - discountAmount;
                            decimal taxRate = Convert.ToDecimal(this.View.Model.GetValue(FENTRYTAXRATE, i)) / 100;
                            taxAmount = FieldFormatterUtil.MathRound(amountAndDisount * taxRate, rType, amtDigit);
                            amountAndTax = amountAndDisount - taxAmount;
                            this.View.Model.SetValue(FENTRYDISCOUNTRATE, disCountRate, i);
                            this.View.InvokeFieldUpdateService(FENTRYDISCOUNTRATE, i);
                            this.View.Model.SetValue(FALLAMOUNTFOR_D, amountAndDisount, i);
                            this.View.InvokeFieldUpdateService(FALLAMOUNTFOR_D, i);
                            this.View.Model.SetValue(FNOTAXAMOUNTFOR_D, amountAndTax, i);
                            this.View.InvokeFieldUpdateService(FNOTAXAMOUNTFOR_D, i);
                            this.View.Model.SetValue(FTAXAMOUNTFOR_D, taxAmount, i);
                            this.View.InvokeFieldUpdateService(FTAXAMOUNTFOR_D, i);
                            this.View.Model.SetValue(FDISCOUNTAMOUNTFOR, discountAmount, i);
                            this.View.InvokeFieldUpdateService(FDISCOUNTAMOUNTFOR, i);
                        }

                    }
                }
            }
            // The detail grid is refreshed once, after every row has been written.
            this.View.UpdateView(FENTITYDETAIL);
        }
        #endregion

        #region 根据付款条件保存值重新计算应收应付单的到期日
        /// <summary>
        /// 根据付款条件保存值重新计算应收应付单的到期日
        /// </summary>
        /// <param name="payConditionID"></param>
        /// <returns></returns>
        private DateTime GetDateByPayCondition(long payConditionID)
        {
            string billTypeID = string.Empty;
            // Any form other than AP_Payable is treated as the receivable side when the condition
            // helpers are queried.
            bool isPayable = this.View.BusinessInfo.GetForm().Id == "AP_Payable" ? true : false;
            #region 首先判断是不是来源于采购合同
            billTypeID = GetTargetFormIDByPayConditionID(payConditionID, isPayable);
            if (StringUtils.IsEmpty(billTypeID))
            {
                // DateTime.MinValue is the result whenever no date can be worked out.
                return DateTime.MinValue;
            }
            //判断合同中用哪个日期来计算到期日
            string dateKey = GetDateKeyByPayConditionID(payConditionID, isPayable);
            if (!StringUtils.IsEmpty(dateKey))
            {
                // When the condition points at the bill's own form (compared case-insensitively),
                // the date comes straight from this bill's field named by dateKey.
                string formID = billTypeID.ToUpperInvariant();
                if (formID == "AP_PAYABLE" || formID == "AR_RECEIVABLE")
                {

                    return Convert.ToDateTime(this.View.Model.GetValue(dateKey));
                }
            }
            #endregion
            #region 如果来源依次是收货、入库、质检单、物料清单、质检等级
            // The source form is taken from the conversion rule found for this bill's form.
            // Without one, no date is derived.
            string strSrcForm = GetPayableSrcFormID();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(strSrcForm))
            {
                return DateTime.MinValue;
            }
            // These comparisons are case-sensitive. A bill converted from its own form type yields
            // no date.
            if ((billTypeID == "AR_receivable" && strSrcForm == "AR_receivable")
             || (billTypeID == "AP_Payable" && strSrcForm == "AP_Payable"))
            {
                return DateTime.MinValue;
            }
            //找到直接来源于应收应付单的转换规则
            string ruleID = GetConvertRuleID(this.View.BusinessInfo.GetForm().Id, 0L);
            //获取应付单上源单分录内码集合
            List<Int64> iEntity = GetConvertSrcBillID(this.View.BusinessInfo.GetForm().Id, 0, ruleID);
            #region 判断数据到底是怎么来的，顺次检查是不是来自于入库/退货/质检单
            //获取目标单中的单据，都是对收货类单据进行进一步检查
            List<long> billList = GetTargetBills(strSrcForm, billTypeID, iEntity);
            // If no inbound stock bill is found, the code tries the opening-stock,
            // opening-purchase-receipt and purchase-return forms in that order.
            if (billTypeID == "STK_InStock")
            {
                if (billList == null || billList.Count == 0)
                {
                    //入库单，是否有期初入库单，有则用期初入库单来算
                    billTypeID = "STK_InitInStock";
                    billList = GetTargetBills(strSrcForm, "STK_InitInStock", iEntity);
                    if (billList == null || billList.Count == 0)
                    {
                        //期初采购入库单，有则用期初采购入库单来算
                        billTypeID = "PUR_InitMRS";
                        billList = GetTargetBills(strSrcForm, "PUR_InitMRS", iEntity);
                        if (billList == null || billList.Count == 0)
                        {
                            // billTypeID keeps the last form tried even if that lookup is also
                            // empty, and it goes to GetMaxOrMinDate together with the list.
                            billTypeID = "PUR_MRB";
                            billList = GetTargetBills(strSrcForm, "PUR_MRB", iEntity);
                        }
                    }
                }
            }
            // Outbound sales stock falls back to opening outbound stock and then to sales returns,
            // the same way.
            if (billTypeID == "SAL_OUTSTOCK")
            {
                if (billList == null || billList.Count == 0)
                {
                    //销售出库单，是否有期初出库单，有则用期初出库单来算
                    billTypeID = "SAL_INITOUTSTOCK";
                    billList = GetTargetBills(strSrcForm, "SAL_INITOUTSTOCK", iEntity);
                    if (billList == null || billList.Count == 0)
                    {
                        //退货通知单，是否有退货通知单，有则用退货通知单来算
                        billTypeID = "SAL_RETURNSTOCK";
                        billList = GetTargetBills(strSrcForm, "SAL_RETURNSTOCK", iEntity);
                    }
                }
            }
            #endregion
            // The date is chosen from the found bills by GetMaxOrMinDate, using the resolved form,
            // the date key and the AP/AR side.
            return GetMaxOrMinDate(billTypeID, billList, dateKey, isPayable);
            #endregion
        }
        #endregion

        #region 获取源单类型
        /// <summary>
        /// 获取源单类型
        /// </summary>
        /// <returns></returns>
        private string GetPayableSrcFormID()
        {
            // The source form is read from the conversion rule resolved for the current form, with
            // 0 passed as the second argument.
            string ruleID = GetConvertRuleID(this.View.BusinessInfo.GetForm().Id, 0L);
            return GetConvertSrcFormIDByRuleID(ruleID);
        }
        #endregion

        #region 获取源单内码
        /// <summary>
        /// 获取源单内码
        /// </summary>
        /// <returns></returns>
        private List<Int64> GetPaybleSrcBillIDs()
        {
            // Source row ids are fetched for the current form with an empty rule id, unlike the
            // rule-specific lookup used for due dates.
            return GetConvertSrcBillID(this.View.BusinessInfo.GetForm().Id, 0, "");
        }
        #endregion
    }
}
