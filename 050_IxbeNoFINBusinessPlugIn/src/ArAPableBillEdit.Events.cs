/*
 * Handles the edit-form events of a payable or receivable bill and keeps its detail rows, header
 * totals and payment plan consistent as the user edits. DataChanged is the central router: each
 * field key picks a recalculation, most of which end in rebuilding the plan through
 * ReSetPayRecPlan or its B2C variant. The isBatchfill, isBlockPast and isHeadDiscountAmountFor
 * flags are set by one event and cleared later, so a bulk change rebuilds the plan once instead of
 * once per row. When a configured "amount by tax price" switch is on, row amounts are recomputed
 * through values staged in VariableField. Other handlers recompute on copy and bind, total the
 * plan on save, guard empty dates, clean up pasted plan rows and filter push targets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core;
using IxbeNo.FIN;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 付款计划[表单插件]
    /// </summary>
    public partial class ArAPableBillEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 数据变化插件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Field keys are matched in upper case, so every case label here must be an upper-case
            // key.
            switch (e.Field.Key.ToUpperInvariant())
            {
                case FPAYAMOUNTFOR:
                    CalculatePayRateForHead(e.Row, false);
                    break;
                case FPAYRATE:
                    // After the rate changes, the amount is derived from it. A new plan row is
                    // added only on non-SubFlex clients and only while the entered rate is at most
                    // 100.
                    CalculatePayAmountForHead(e.Row, e.NewValue, 0.0M);
                    if (this.Context.ClientType != ClientType.SubFlex &&
                        Convert.ToDecimal(e.NewValue) <= 100M)
                        this.AddNewPlanRow(e.Row + 1);
                    break;
                case FALLAMOUNTFOR:
                    // During batch fill, block paste or a head discount spread, the amount changes
                    // row by row. Skipping here leaves one plan rebuild to the handler that
                    // cleared the flag.
                    if (this.isBatchfill || this.isBlockPast || this.isHeadDiscountAmountFor)
                        return;
                    this.ReSetPayRecPlan();
                    break;
                case FPRICEUNITID:
                    //计价单位改变
                    ReCalculatePrice.UnitIdChangeReCalPrice(this.Context, this.View, e, FTAXPRICE, FPRICE);
                    break;
                case "FCOMMENT":
                case FDATE:
                    this.DataChanged_FPAYCONDITON();
                    break;
                case "FPAYCONDITON":
                    // 付款条件发生变化，同步考核日期
                    this.oldcondition = e.OldValue == null ? 0L : Convert.ToInt64(e.OldValue);
                    if (Convert.ToBoolean(((IDynamicFormModel)this.View.Model).GetValue("FISCARRIEDDATE")))
                    {
                        bool isPayable = ((AbstractElement)((IDynamicFormView)this.View).BusinessInfo.GetForm()).Id == "AP_Payable";
                        long newCondition = e.NewValue == null ? 0L : Convert.ToInt64(e.NewValue);
                        // The carried-date flag is cleared when the condition goes from none to
                        // some or from some to none, such as 0 to 5 or 5 to 0. When both ids are
                        // set, it is cleared only if they map to different date keys.
                        if ((newCondition == 0L && this.oldcondition != 0L) || (newCondition != 0L && this.oldcondition == 0L))
                        {
                            ((IDynamicFormModel)this.View.Model).SetValue("FISCARRIEDDATE", false);
                        }
                        else
                        {
                            string newDateKey = this.GetDateKeyByPayConditionID(newCondition, isPayable);
                            string oldDateKey = this.GetDateKeyByPayConditionID(this.oldcondition, isPayable);
                            if (oldDateKey != newDateKey)
                                ((IDynamicFormModel)this.View.Model).SetValue("FISCARRIEDDATE", false);
                        }
                    }
                    // Runs whether or not the carried-date flag was changed above. With the flag
                    // now cleared, the judge date is reset to its default.
                    this.DataChanged_FPAYCONDITON();
                    this.oldcondition = 0L;
                    break;
                case FENDDATE_H:
                    // The header start date is copied to the first plan row only when plan rows
                    // exist and the date is not carried over.
                    if (((IDynamicFormModel)this.View.Model).GetEntryRowCount(FENTITYPLAN) > 0 &&
                        !Convert.ToBoolean(((IDynamicFormModel)this.View.Model).GetValue("FISCARRIEDDATE")))
                    {
                        ((IDynamicFormModel)this.View.Model).SetValue(FENDDATE,
                            ((IDynamicFormModel)this.View.Model).GetValue(FENDDATE_H), 0);
                    }
                    break;
                // Any plan end-date change copies row 0's value back to the header, so the header
                // follows the first plan row.
                case FENDDATE:
                    ((IDynamicFormModel)this.View.Model).SetValue(FENDDATE_H,
                        ((IDynamicFormModel)this.View.Model).GetValue(FENDDATE, 0));
                    break;
                case "FACCNTTIMEJUDGETIME":
                    {
                        // Only receivable bills can be B2C; payable bills always take the non-B2C
                        // path.
                        bool isB2C = false;
                        if (((AbstractElement)((IDynamicFormModel)this.View.Model).BusinessInfo.GetForm()).Id == "AR_receivable")
                        {
                            isB2C = Convert.ToBoolean(((IDynamicFormModel)this.View.Model).GetValue("FISB2C"));
                        }
                        if (!isB2C)
                        {
                            this.ReSetPayRecPlan();
                        }
                        else
                        {
                            // For B2C, the plan is rebuilt with the B2C variant and the start date
                            // is reset to the bill date. Either way, the carried-date flag is then
                            // cleared.
                            ReSetPayRecPlan_B2C();
                            ((IDynamicFormModel)this.View.Model).SetValue(FENDDATE_H,
                                ((IDynamicFormModel)this.View.Model).GetValue(FDATE));
                        }
                        ((IDynamicFormModel)this.View.Model).SetValue("FISCARRIEDDATE", false);
                    }
                    break;
                case "FEXCHANGERATE":
                    this.CalPayAmount(e.NewValue);
                    break;
                case FALLAMOUNT:
                    if (this.isBatchfill || this.isBlockPast || this.isHeadDiscountAmountFor)
                        return;
                    // The -1 arguments are passed unchanged to AdjustPayAmountWhenDiff, and the
                    // plan display is refreshed afterwards.
                    this.AdjustPayAmountWhenDiff(-1, -1, -1M);
                    this.RefreshPlan();
                    break;
                case FMATERIALID:
                    this.ReSetPayRecPlan();
                    break;
                case "FPRICEQTY":
                    {
                        // The plan is rebuilt only when the row's tax price or amount is zero and
                        // a payment condition is set. Beyond that, the condition's Method value
                        // must equal "3".
                        decimal rowAllAmountFor = Convert.ToDecimal(((IDynamicFormModel)this.View.
                            Model).GetValue(FALLAMOUNTFOR_D, e.Row));
                        decimal rowTaxPrice = Convert.ToDecimal(((IDynamicFormModel)this.View.
                            Model).GetValue(FTAXPRICE, e.Row));
                        if (rowTaxPrice == 0M || rowAllAmountFor == 0M)
                        {
                            long thisBaseDataId = BillExtension.GetBaseDataID(
                                (IDynamicFormModel)this.View.Model, "FPayConditon", 0);
                            if (thisBaseDataId != 0L)
                            {
                                // The condition base data form follows the bill: payment
                                // conditions for payables, receipt conditions for receivables.
                                string str = ((AbstractElement)
                                    ((IDynamicFormView)this.View).BusinessInfo.GetForm()).Id ==
                                    "AP_Payable" ? "BD_PaymentCondition" : "BD_RecCondition";
                                DynamicObjectCollection conditionInfo = this.
                                    GetConditionInfo(thisBaseDataId, str, "FRate");
                                string empty = conditionInfo == null ||
                                    conditionInfo.Count <= 0 ? string.Empty :
                                    Convert.ToString(conditionInfo[0]["Method"]);
                                if (empty == "3")
                                    this.ReSetPayRecPlan();
                            }
                        }
                    }
                    break;
                case "FORDERDISCOUNTAMOUNTFOR":
                    {
                        // This flag stops the FDISCOUNTAMOUNTFOR case and the amount cases from
                        // acting on each row change during the spread. The plan is rebuilt once,
                        // after which the flag is cleared.
                        this.isHeadDiscountAmountFor = true;
                        DynamicObject row = ((IDynamicFormModel)this.View.Model).
                            GetValue(FSETTLEORGID) as DynamicObject;
                        // With no settlement org, 0 is passed as the org id.
                        long orgId = row != null ?
                            Convert.ToInt64(row["Id"].ToString()) : 0L;
                        this.SetDiscountAmountAndDicountRate(((IDynamicFormModel)this.View.Model).
                            GetValue(FORDERDISCOUNTAMOUNTFOR), orgId);
                        this.ReSetPayRecPlan();
                        this.isHeadDiscountAmountFor = false;
                    }
                    break;
                case FDISCOUNTAMOUNTFOR:
                    if (!this.isHeadDiscountAmountFor)
                    {
                        // Re-sums the discount of every detail row into the header. For example,
                        // row discounts 10 and 5 give a header of 15.
                        decimal val2_1 = 0M;
                        DynamicObject dataObject = ((IDynamicFormModel)
                            this.View.Model).DataObject;
                        int entryRowCount = ((IDynamicFormModel)this.View.Model).
                            GetEntryRowCount(FENTITYDETAIL);
                        for (int index = 0; index < entryRowCount; ++index)
                            val2_1 += Convert.ToDecimal(((IDynamicFormModel)this.View.
                                Model).GetValue(FDISCOUNTAMOUNTFOR, index));
                        // The total is written to the data object directly rather than through
                        // SetValue, so the header discount case above does not fire again. The
                        // field is then refreshed on screen.
                        dataObject["FORDERDISCOUNTAMOUNTFOR"] = val2_1;
                        this.View.UpdateView(FORDERDISCOUNTAMOUNTFOR);
                    }
                    break;
                case "FISGENERATEPLANBYCOSTITEM":
                    this.ReSetPayRecPlan();
                    break;
                case "FCOSTID":
                    // A cost change affects the plan only when the plan is generated by cost item.
                    bool gettle = Convert.ToBoolean(((IDynamicFormModel)this.
                        View.Model).GetValue("FISGENERATEPLANBYCOSTITEM"));
                    if (gettle)
                        this.ReSetPayRecPlan();
                    break;
                case "FPRESETENTRYBASE1":
                case "FPRESETENTRYBASE2":
                case "FPRESETENTRYTEXT1":
                case "FPRESETENTRYTEXT2":
                case "FCOSTDEPARTMENTID":
                    this.ReSetPayRecPlan();
                    break;
            }

            // This runs after the switch for every field, but only when a "amount by tax price"
            // key is configured and its check box is set. The cases that return early above skip
            // it.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(VariableField.
                FAllAmountIsByTaxPrice) && Convert.ToBoolean(
                ((IDynamicFormModel)this.View.Model).GetValue(
                VariableField.FAllAmountIsByTaxPrice)))
            {
                this.SetRelatedAmountFields(e);
            }
        }

        /// <summary>
        /// 设置行相关金额字段
        /// </summary>
        /// <param name="e"></param>
        protected virtual void SetRelatedAmountFields(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.DataChangedEventArgs e)
        {
            // Rechecked here because the method is virtual and may be called directly.
            if (!Convert.ToBoolean(((IDynamicFormModel)this.
                View.Model).GetValue(VariableField.FAllAmountIsByTaxPrice)))
                return;
            // When a price-excludes-tax key is configured, the recalculation runs only while that
            // field is true.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(VariableField.
                FisPriceExcludeTax) && !Convert.ToBoolean(
                ((IDynamicFormModel)this.View.Model).GetValue(
                VariableField.FisPriceExcludeTax)))
                return;

            // Currency ids are read from the first row index; for header fields this is the header
            // value.
            var FCurrencyId = Convert.ToInt32(
                BillExtension.GetBaseDataID((IDynamicFormModel)View.Model, VariableField.FcurrencyId, 0));
            var Bill_Cur = Convert.ToInt32(
                BillExtension.GetBaseDataID((IDynamicFormModel)View.Model, VariableField.FBookCurrencyId, 0));

            // The coefficient is 1 when no coefficient field is configured, so the division in
            // UpdateFallAmount leaves the price unchanged.
            var FPriceCoefficient = ObjectUtils.IsNullOrEmptyOrWhiteSpace(VariableField.
                FPriceCoefficient) ? 1 : Convert.ToDecimal(
                ((IDynamicFormModel)View.Model).GetValue(VariableField.FPriceCoefficient, e.Row));

            // FCurrencyId_Dic caches each currency's decimal places, so the service is called once
            // per currency per form instance.
            if (!FCurrencyId_Dic.Keys.Contains(FCurrencyId)) { 
                FCurrencyId_Dic.Add(FCurrencyId, 
                    (short)IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetCurrencyDecimal(Context, FCurrencyId));
            }

            if (!FCurrencyId_Dic.Keys.Contains(Bill_Cur))
            {
                FCurrencyId_Dic.Add(Bill_Cur,
                    (short)IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetCurrencyDecimal(Context, Bill_Cur));
            }

            // scale rounds local-currency amounts, and scaleFor rounds bill-currency amounts.
            short scale = FCurrencyId_Dic[Bill_Cur];
            short scaleFor = FCurrencyId_Dic[FCurrencyId];

            // Toggling the switch itself recalculates every detail row. Changing a listed amount
            // field recalculates only the row that changed.
            if (e.Field.Key.ToUpperInvariant() == VariableField.FAllAmountIsByTaxPrice)
            {
                DynamicObjectCollection entityDataObject = ((IDynamicFormModel)this.View.Model).DataObject[VariableField.FEntryKey] as DynamicObjectCollection;
                for (int i = 0; i < entityDataObject.Count; i++)
                {
                    UpdateFallAmount(scale, scaleFor, FPriceCoefficient, i);
                }
            }
            else
            {
                if (VariableField.FamountChangeFields.Contains(e.Field.Key.ToUpperInvariant()))
                {
                    UpdateFallAmount(scale, scaleFor, FPriceCoefficient, e.Row);
                }
            }
        }

        protected void SetFieldValue(string FieldKey, object famount, short scale,int row=0) 
        {
            // The value is rounded to the currency's decimals before being written, so later steps
            // read the rounded figure.
            decimal Price = Convert.ToDecimal(FINCommonFunc.GetAmountValueWithScale(famount, scale));
            ((IDynamicFormModel)View.Model).SetValue(FieldKey, Price, row);
        }

        protected void UpdateFallAmount(short scale, short scaleFor, decimal FPriceCoefficient, int row = 0)
        {
            // Values are reloaded from the model before each step, because each step reads the
            // rounded result the previous step wrote. The order is bill all-amount, tax, no-tax,
            // then the local-currency versions.
            getFieldValue(row);

            object famount = 0;
            decimal FExchangeRate = Convert.ToDecimal(((IDynamicFormModel)View.Model).GetValue(VariableField.FExchangeRate));

            // For the listed invoice forms, the amount is tax price times quantity, ignoring the
            // coefficient and discounts.
            if (VariableField.Formid == "IV_PUREXVATIN" 
                || VariableField.Formid == "IV_SALEEXVATIN" 
                || VariableField.Formid == "IV_SALEEXINV")
            {
                famount = VariableField.FTaxPriceValue * VariableField.FPriceQtyValue;
            }
            else
            {
                if (Convert.ToBoolean(((IDynamicFormModel)View.Model).GetValue(VariableField.FisTax)))
                {
                    // Taxed: 113 / 1 × 2 − discount 0 = 226.
                    famount = VariableField.FTaxPriceValue / FPriceCoefficient * VariableField.FPriceQtyValue 
                        - VariableField.FDiscountAmountForValue;
                }
                else
                {
                    // Untaxed: the discount rate is applied instead. 113 × 2 − 113 × 2 × 0.10 =
                    // 203.4.
                    famount = VariableField.FTaxPriceValue / FPriceCoefficient * 
                        VariableField.FPriceQtyValue - VariableField.FTaxPriceValue / FPriceCoefficient * 
                        VariableField.FPriceQtyValue * VariableField.fEntryDiscountRateValue;
                }
            }
            SetFieldValue(VariableField.FallAmountFor, famount, scaleFor, row);
            
            getFieldValue(row);
            // Tax is taken out of the tax-inclusive amount: 226 / 1.13 × 0.13 = 26.
            famount = VariableField.FALLAMOUNTFOR_DValue / (1 + VariableField.FEntryTaxRateValue) * 
                      VariableField.FEntryTaxRateValue;
            SetFieldValue(VariableField.FtaxAmountFor, famount, scaleFor, row);

            getFieldValue(row);
            // No-tax amount is 226 − 26 = 200.
            famount = VariableField.FALLAMOUNTFOR_DValue - VariableField.FTAXAMOUNTFOR_DValue;
            SetFieldValue(VariableField.FNotaxAmountFor, famount, scaleFor, row);

            getFieldValue(row);
            // At an exchange rate of 7, 226 becomes 1582 and the tax becomes 182 on the next step,
            // both rounded to local-currency decimals.
            famount = VariableField.FALLAMOUNTFOR_DValue * FExchangeRate;
            SetFieldValue(VariableField.FallAmount, famount, scale, row);

            getFieldValue(row);
            famount = VariableField.FTAXAMOUNTFOR_DValue * FExchangeRate;
            SetFieldValue(VariableField.FtaxAmount, famount, scale, row);

            getFieldValue(row);
            // Local no-tax amount is taken from the two rounded local values: 1582 − 182 = 1400.
            famount = VariableField.FALLAMOUNT_DValue - VariableField.FTAXAMOUNT_DValue;
            SetFieldValue(VariableField.FNotaxAmount, famount, scale, row);
        }

        /// <summary>
        /// Loads one row's inputs and current amounts into VariableField, which acts as shared
        /// scratch storage for UpdateFallAmount.
        /// </summary>
        protected void getFieldValue(int Row=0) 
        {
            VariableField.FTaxPriceValue = Convert.ToDecimal(((IDynamicFormModel)View.Model).GetValue(VariableField.FTaxPrice,Row));
            VariableField.FPriceQtyValue = Convert.ToDecimal(((IDynamicFormModel)View.Model).GetValue(VariableField.FPriceQty, Row));
            VariableField.FPriceCoefficientValue = Convert.ToDecimal(((IDynamicFormModel)View.Model).GetValue(VariableField.FPriceCoefficient, Row));
            VariableField.FDiscountAmountForValue = Convert.ToDecimal(((IDynamicFormModel)View.Model).GetValue(VariableField.FDiscountAmountFor, Row));
            // Discount and tax rates are stored as percentages; 10 becomes 0.10 and 13 becomes
            // 0.13.
            VariableField.fEntryDiscountRateValue = Convert.ToDecimal(((IDynamicFormModel)View.Model).GetValue(VariableField.FEntryDiscountRate, Row)) / 100;
            VariableField.FEntryTaxRateValue = Convert.ToDecimal(((IDynamicFormModel)View.Model).GetValue(VariableField.FEntryTaxRate, Row)) / 100;
            VariableField.FTAXAMOUNTFOR_DValue= Convert.ToDecimal(((IDynamicFormModel)View.Model).GetValue(VariableField.FtaxAmountFor,Row));
            VariableField.FTAXAMOUNT_DValue = Convert.ToDecimal(((IDynamicFormModel)View.Model).GetValue(VariableField.FtaxAmount,Row));
            VariableField.FALLAMOUNTFOR_DValue = Convert.ToDecimal(((IDynamicFormModel)View.Model).GetValue(VariableField.FallAmountFor, Row));
            VariableField.FALLAMOUNT_DValue = Convert.ToDecimal(((IDynamicFormModel)View.Model).GetValue(VariableField.FallAmount, Row));
        }

        /// <summary>
        /// 付款条件发生变化，同步考核日期
        /// </summary>
        private void DataChanged_FPAYCONDITON()
        {
            // For non-B2C bills, the judge date is reset to its default only when it is not
            // carried over, and then the plan is rebuilt.
            bool isB2C = false;
            if (((AbstractElement)((IDynamicFormModel)this.View.Model).BusinessInfo.GetForm()).Id == "AR_receivable")
            {
                isB2C = Convert.ToBoolean(((IDynamicFormModel)this.View.Model).GetValue("FISB2C"));
            }
            if (!isB2C)
            {
                bool isCarriedDate = Convert.ToBoolean(((IDynamicFormModel)this.View.Model).GetValue("FISCARRIEDDATE"));
                if (!isCarriedDate)
                {
                    this.SetAccntTimeJudgeTime(); // 设置考核日期默认值
                }
                this.ReSetPayRecPlan();
            }
            else
            {
                // B2C receivables rebuild with the B2C variant and pin both the start date and the
                // judge date to the bill date.
                ReSetPayRecPlan_B2C();
                ((IDynamicFormModel)this.View.Model).SetValue(FENDDATE_H,
                    ((IDynamicFormModel)this.View.Model).GetValue(FDATE));
                ((IDynamicFormModel)this.View.Model).SetValue("FACCNTTIMEJUDGETIME",
                    ((IDynamicFormModel)this.View.Model).GetValue(FDATE));
            }
        }
        /// <summary>
        /// 重写保存前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            // The header total is refreshed from the plan rows just before saving, so it matches
            // the rows that are stored.
            TotalPayAmountAtMainPlan = SumPayAmountForPlan(FENTITYPLAN, FPAYAMOUNTFOR, true);//计划收款合计
            ((IDynamicFormModel)this.View.Model).SetValue(FTOTALPAYAMOUNTFOR, TotalPayAmountAtMainPlan);
        }

        /// <summary>
        /// 转换操作前
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            //下推时不显示IOS_SettleTranLst单据
            if (e.ConvertOperation != FormOperationEnum.Push)
            {
                return;
            }
            // If Bills is not a List, the cast yields null and the list is left unchanged.
            List<ConvertBillElement> Bills = e.Bills as List<ConvertBillElement>;
            if (Bills != null && Bills.Count > 0)
            {
                // Settlement-transfer list targets are removed with a case-insensitive form id
                // match.
                IEnumerable<ConvertBillElement> tempBills = Bills
                    .Where(c => !c.FormID.Equals("IOS_SettleTranLst", StringComparison.OrdinalIgnoreCase) 
                    && !c.FormID.Equals("IOS_SettleTranLst", StringComparison.OrdinalIgnoreCase));
                e.Bills = tempBills.ToList();
            }
        }

        /// <summary>
        /// 分录的工具栏点击事件（增行、插行）
        /// </summary>
        /// <param name="e"></param>
        public override void AfterEntryBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterEntryBarItemClick(e);
            int currentRowIndex = 0;
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBADD_P":
                    // Reads the index of the plan row the toolbar just added. Add and insert
                    // recompute rate and amount differently and pass 1 or 2 to the end-date
                    // default.
                    currentRowIndex = this.View.Model.
                        GetEntryCurrentRowIndex(FENTITYPLAN);
                    this.CalculatePayRateForHead(currentRowIndex, true);
                    this.SetEndDateDefaultValueWhenAddNewRow(currentRowIndex, 1);
                    break;
                case "TBINSERT_P":
                    currentRowIndex = this.View.Model.
                        GetEntryCurrentRowIndex(FENTITYPLAN);
                    this.AutoCalculteRateAndAmountForHead(currentRowIndex);
                    this.SetEndDateDefaultValueWhenAddNewRow(currentRowIndex, 2);
                    break;
            }
        }

        /// <summary>
        /// 界面插件中根据当前界面的数据，进一步修改单据菜单和工具栏的显示，绑定完数据时触发。
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Toolbar items are hidden again after every bind and every view-state update.
            this.HideMainBarItems(View);
            // Amounts are recomputed only for new bills and copy-and-red bills. Existing bills
            // keep their stored values.
            if (View.OpenParameter.Status == OperationStatus.ADDNEW || 
                View.OpenParameter.CreateFrom == CreateFrom.CopyAndRed)
            {
                ReComputeAmount();
                SumaryAmountWhenConvert();
                BringAllAmoutWhenConvert();
            }
            //标识是否为初始化业务单据
            IsInitBill = Convert.ToBoolean(((IDynamicFormModel)this.View.Model).GetValue(FISINIT));

        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
        }


        /// <summary>
        /// 复制数据后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCopyData(CopyDataEventArgs e)
        {
            base.AfterCopyData(e);
            // Amounts are recomputed first and copied plan rows are deleted. The judge date is
            // then defaulted before the plan is rebuilt.
            this.CalculateAmount(); //重新计算金额

            this.DeletePlanWhenCopy();

            this.SetAccntTimeJudgeTime();//设置考核日期默认值
            this.ReSetPayRecPlan();// 设置付款计划表
        }

        /// <summary>
        /// 在值更新前预先处理相关单据体字段值
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            switch (e.Key.ToUpperInvariant())
            {
                case FDATE://应收日期
                case FENDDATE_H://付款日起算日
                    // Blank bill dates and start dates are rejected by cancelling the update, so
                    // the old value stays.
                    e.Cancel = ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value);
                    break;
                case "FPRICEQTY":
                    // JustSourceType decides whether the new quantity is refused for this row.
                    e.Cancel = this.JustSourceType(e.Value, e.Row);
                    break;
            }

        }

        /// <summary>
        /// 删除分录行后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
            // Checks the deleted row's own data. A zero-amount row triggers a plan rebuild only
            // under a Method "3" condition, as in the quantity case.
            if (e.EntityKey==FENTITYDETAIL&&e.DataEntity!=null&&e.DataEntity.DynamicObjectType.Properties.Contains(FALLAMOUNTFOR_D)&&Convert.ToDecimal(e.DataEntity[FALLAMOUNTFOR_D])==0)
            {
               long PayConditon= BillExtension.GetBaseDataID((IDynamicFormModel)this.View.Model, "FPayConditon", 0);
                if (PayConditon!=0)
                {
                    string str = ((AbstractElement)((IDynamicFormView)this.View).BusinessInfo.GetForm()).Id=="AP_Payable" ? "BD_PaymentCondition" : "BD_RecCondition";
                    DynamicObjectCollection  dataCollection = this.GetConditionInfo(PayConditon, str, "FRate");
                    string empty = dataCollection == null || dataCollection.Count <= 0 ? string.Empty : Convert.ToString(dataCollection[0]["Method"]);
                    if (empty == "3")
                        ReSetPayRecPlan();
                }
            }



            // When the deleted row carried a discount, the header discount is re-summed from the
            // remaining rows.
            if (e.EntityKey==FENTITYDETAIL&&e.DataEntity!=null&&e.DataEntity.DynamicObjectType.Properties.Contains(FDISCOUNTAMOUNTFOR)&&Convert.ToDecimal(e.DataEntity[FDISCOUNTAMOUNTFOR])>0)
            {
                DynamicObject dataObject = this.View.Model.DataObject;
                decimal val2_1 = 0M;
                int entryRowCount = this.View.Model.GetEntryRowCount(FENTITYDETAIL);
                for (int index = 0; index < entryRowCount; ++index)
                    val2_1 += Convert.ToDecimal(this.View.Model.GetValue(FDISCOUNTAMOUNTFOR, index));
                dataObject["FORDERDISCOUNTAMOUNTFOR"] = val2_1;
                this.View.UpdateView(FORDERDISCOUNTAMOUNTFOR);
            }
        }

        /// <summary>
        /// 配置单据菜单和工具栏的插件 
        ///每一次界面状态更新后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterUpdateViewState(EventArgs e)
        {
            base.AfterUpdateViewState(e);
            this.HideMainBarItems(View);

        }

        /// <summary>
        /// 单据体批量填充前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeEntryBatchFill(BeforeBatchFillEventArgs e)
        {
            base.BeforeEntryBatchFill(e);
            if (e.FieldKey.ToUpperInvariant().Equals("FENTRYDISCOUNTRATE")
                || e.FieldKey.ToUpperInvariant().Equals("FENTRYTAXRATE")
                || e.FieldKey.ToUpperInvariant().Equals("FTAXPRICE"))
            {
                // Set before a batch fill of discount rate, tax rate or tax price, so the per-row
                // amount changes skip plan rebuilding.
                isBatchfill = true;
            }
        }
        /// <summary>
        /// 单据体批量填充后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterEntryBatchFill(AfterBatchFillEventArgs e)
        {
            base.AfterEntryBatchFill(e);
            if (e.FieldKey.ToUpperInvariant().Equals("FENTRYDISCOUNTRATE")
                || e.FieldKey.ToUpperInvariant().Equals("FENTRYTAXRATE")
                || e.FieldKey.ToUpperInvariant().Equals("FTAXPRICE"))
            {
                // One rebuild after the fill finishes, then the flag is cleared.
                this.ReSetPayRecPlan();
                isBatchfill = false;
            }
        }

        /// <summary>
        /// 单据体块粘贴前事件
        /// </summary>
        /// <param name="e"></param>
        public override void FireEntityBlockPasting(EntityBlockPastingEventArgs e)
        {
            base.FireEntityBlockPasting(e);
            if (e.StartKey.ToUpperInvariant().Equals("FTAXPRICE"))
            {
                // Same pattern as batch fill: a block paste starting at the tax price suppresses
                // per-row plan rebuilds.
                isBlockPast = true;
            }
        }

        /// <summary>
        /// 单据体块粘贴后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterEntityBlockPasting(AfterEntityBlockPastingEventArgs e)
        {
            base.AfterEntityBlockPasting(e);
            if (e.StartKey.ToUpperInvariant().Equals("FTAXPRICE"))
            {
                this.ReSetPayRecPlan();
                isBlockPast = false;
            }
            //以下代码是将为空的付款比值对应行删除掉，粘贴会报错
            if (e.BlockValue.ToUpperInvariant().Contains(FPAYRATE))
            {
                
                // Plan rows whose rate is null or zero after a paste are removed.
                EntryEntity entity = ((IDynamicFormModel)this.View.Model).BusinessInfo.GetEntryEntity(FENTITYPLAN);
                DynamicObjectCollection entityDataObject = ((IDynamicFormModel)this.View.Model).GetEntityDataObject((Entity)entity);
                List<int> rowNumber = new List<int>();
                // Indices are collected from the last row down, so deleting a row never shifts the
                // index of one still to be deleted.
                for (int i = entityDataObject.Count-1; i >=0; i--)
                {
                    if (entityDataObject[i][FPAYRATE] == null)
                    {
                        rowNumber.Add(i);
                    }
                    else if (Convert.ToDecimal(entityDataObject[i][FPAYRATE])==0)
                    {
                        rowNumber.Add(i);
                    }
                }
                foreach (var item in rowNumber)
                {
                    this.View.Model.DeleteEntryRow(FENTITYPLAN, item);
                }
                // The plan grid is refreshed once after all deletions.
                this.View.UpdateView(FENTITYPLAN);
            }
        }
    }
}
