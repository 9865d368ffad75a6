/*
 * Keeps the payment-plan entry of a receivable/payable bill in step with the header's
 * tax-inclusive total and exchange rate, and hides main-menu items according to a custom open
 * parameter. A rate or total change goes into CalculatePayAmountForHead or
 * BringAllAmountToHeadPlan, which compute each plan row's original-currency amount. Both hand that
 * amount to UpdateFieldValueForHeadPlan, which derives the base-currency, unwritten-off and
 * quantity fields. That method also runs the difference adjustment and plan refresh, so loops pass
 * adjustDiff false for every row but the last to run it once. Menu hiding needs GetCustomerPara to
 * set ShowMode first; HideMainBarItems then keeps only the operations that GetVisibleOperationIDs
 * lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core.List;
using IxbeNo.Core.SCM;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System.Data.SqlClient;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.FileServer;
using Kingdee.BOS.Msg;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using Kingdee.BOS.Resource;
namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 应收应付单通用功能插件
    ///  1、处理应收应付计划定制插件产生的影响 
    /// </summary>
    public partial class ArAPableBillEdit : AbstractBillPlugIn
    {
        #region 属性

        /// <summary>获取或设置是否需要根据方案隐藏主菜单栏</summary>
        public bool IsNeed { get; set; }

        /// <summary>获取或设置菜单显示模式</summary>
        public short ShowMode { get; set; }

        #endregion      

        #region 隐藏主菜单相关


        /// <summary>
        /// 根据计划付款金额明细页签的占比计算付款金额
        /// </summary>
        protected void CalculatePayAmountForHead(int curRow, object newValue, decimal newAllAmountFor = 0)
        {
            // A negative row index means there is no plan row to compute for.
            if (curRow < 0)
            {
                return;
            }

            //应收款程序自动计算时，不要触发付款金额和单价数量的计算，否则单价自动计算的值也会变化
            if (this.doNotCalculateAmount)
            {
                // The flag suppresses exactly one call: it is cleared here, so the next rate
                // change computes normally again.
                this.doNotCalculateAmount = false;
                return;
            }

            decimal payAmount = new decimal(0);
            decimal rate = new decimal(0);
            // A nonzero newAllAmountFor overrides the header total; zero means the total is read
            // from FALLAMOUNTFOR instead.
            decimal allAmountForHead = newAllAmountFor;

            //表头的价税合计金额(原币)
            if (newAllAmountFor == new decimal(0))
            {
                allAmountForHead = Convert.ToDecimal(this.View.Model.GetValue(FALLAMOUNTFOR));
            }
            //如果价税合计为零，因为此时还没有输入任何信息，后面直接返回
            if (allAmountForHead == new decimal(0))
            {
                // With a zero total every row amount would be zero, so the plan fields are left
                // untouched.
                return;
            }

            int rowsOfRateSum = this.View.Model.GetEntryRowCount(FENTITYPLAN);
            //应付金额比例
            rate = Convert.ToDecimal(newValue);
            //总额要考虑正负数
            allAmountForHead = GetAllAmountFor(allAmountForHead, curRow);

            //计划行的应付金额(=总额*比例)
            payAmount = allAmountForHead / 100 * rate;

            //表头数据
            this.ischangedbyratechange = true;
            // The row amount is total / 100 * rate; for example, a total of 1000 and a rate of 30
            // give 300. The total first passes through GetAllAmountFor for this row.
            // ischangedbyratechange is set to true just before this write and is not reset in this
            // method.
            this.View.Model.SetValue(FPAYAMOUNTFOR, payAmount, curRow);
            // Uses the default adjustDiff of true, so the difference adjustment and plan refresh
            // run after this single row changes.
            UpdateFieldValueForHeadPlan(curRow, payAmount);
        }

        /// <summary>
        /// 验证应付金额与价税合计符号是否一致
        /// </summary>
        /// <param name="e"></param>
        private void ValidatePayAmount(BeforeUpdateValueEventArgs e)
        {
            // Only edits to the pay-amount field are checked; the key is upper-cased before the
            // compare, so the casing of the event key does not matter.
            if (e.Key.ToUpperInvariant() != FPAYAMOUNTFOR)
            {
                return;
            }

            var updateValue = e.Value;
            decimal payAmountValue = Convert.ToDecimal(updateValue);

            //价税合计原币字段
            decimal allAmountFor = Convert.ToDecimal(this.View.Model.GetValue(FALLAMOUNTFOR));

            bool amountEquals = AmountNoteEquals(payAmountValue, allAmountFor);

            if (!amountEquals)
            {
                // Cancelling the event rejects the new value, so the field keeps its previous
                // amount while the message explains why.
                e.Cancel = true;

                string validatMsg = ResManager.LoadKDString("应付金额的正负方向要和价税合计的正负方向一样！", "003192000009343", SubSystemType.FIN);
                this.View.ShowMessage(validatMsg);
            }
        }

        /// <summary>
        /// 比较两个金额的符号是否一致
        /// </summary>
        /// <param name="firstAmountValue"></param>
        /// <param name="secondAmount"></param>
        /// <returns></returns>
        private bool AmountNoteEquals(decimal firstAmountValue, decimal secondAmount)
        {
            bool exactlyTheSame = false;
            int fitstNote = 0;
            // Zero is mapped to -1 like a negative value, so a zero amount matches a negative
            // total but not a positive one: (0, -50) returns true and (0, 50) returns false.
            fitstNote = firstAmountValue > 0 ? 1 : -1;

            int secondNote = 0;
            secondNote = secondAmount > 0 ? 1 : -1;

            if (fitstNote == secondNote)
            {
                exactlyTheSame = true;
            }

            return exactlyTheSame;
        }

        /// <summary>
        ///  把对应价税合计转换为应收应付计划
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="entityKey"></param>
        /// <param name="rateKey"></param>
        private void BringAllAmountToHeadPlan(object newValue, string entityKey, string rateKey)
        {

            // newValue is the new header total that the plan rows must be brought into line with.
            decimal modelAmount = Convert.ToDecimal(newValue);

            //应收款明细行数
            int planRows = this.View.Model.GetEntryRowCount(entityKey);
           var entity = this.View.BusinessInfo.GetEntity(entityKey);
            var dataObjectCollection = this.View.Model.GetEntityDataObject(entity) as DynamicObjectCollection;

           // Sums the plan rows' current original-currency amounts, to detect whether the plan
           // already adds up to the new total.
           decimal sum=dataObjectCollection.Sum(c=> Convert.ToDecimal(c["PAYAMOUNTFOR"])) ;
            //比例
            decimal rate = 0;
            // This round type is used only when the currency lookup returns no row; otherwise the
            // currency's FROUNDTYPE applies.
            BOSEnums.Enu_RoundType rooundType = (BOSEnums.Enu_RoundType)1;

            DynamicObjectCollection dynCollection = CommonServiceHelper.GetCurrencyData(this.Context, this.View.Model.GetBaseDataID(FCURRENCYID));
            if (dynCollection != null && dynCollection.Count > 0)
            {
                rooundType = (BOSEnums.Enu_RoundType)Convert.ToInt32(dynCollection[0]["FROUNDTYPE"]);
            }

            // Both values are rounded to 5 decimals with the currency's round type. If they agree
            // within 0.00001 and the sum is nonzero, the rows keep their amounts and only their
            // derived fields are refreshed. For example, a new total of 1000 over plan rows of 400
            // and 600 takes this branch.
            if (Math.Abs(Kingdee.BOS.Core.Util.FieldFormatterUtil.MathRound(modelAmount, rooundType, 5) - Kingdee.BOS.Core.Util.FieldFormatterUtil.MathRound(sum, rooundType, 5)) <= new decimal(0.00001) && sum != 0)
            {
                int i = 0;
                // BeginIniti and EndIniti bracket the batch of writes, and the grid is redrawn
                // once afterwards.
                this.View.Model.BeginIniti();
                // Every row but the last is updated with adjustDiff false. The loop leaves i at
                // Count-1, so the call after it updates the last row and runs the adjustment and
                // refresh once.
                for (i = 0; i < dataObjectCollection.Count-1; i++)
                {
                    //计划金额原币
                   var payAmountFor11 = Convert.ToDecimal(dataObjectCollection[i]["PAYAMOUNTFOR"]);
                    //更新值
                    this.UpdateFieldValueForHeadPlan(i, payAmountFor11,false);
                }

                //更新本位币应付款、未核销、比例
                this.UpdateFieldValueForHeadPlan(i, Convert.ToDecimal(dataObjectCollection[i]["PAYAMOUNTFOR"]));


                this.View.Model.EndIniti();

                this.View.UpdateView(entityKey);
                return;
            }
            decimal amount = 0;
             decimal rateValue= Convert.ToDecimal(this.View.Model.GetValue(FEXCHANGERATE));
            // An empty plan gets a first row at index 0 so that a rate default can be written into
            // it.
            if (planRows == 0)
            {
                this.View.Model.InsertEntryRow(entityKey, 0);
                this.View.UpdateView(entityKey, 0);
            }

            //如果行数等于1，直接把价税合计的金额赋值过去
            if (planRows == 1)
            {
                // With a single row, a missing rate defaults to 100, so the whole total goes to
                // that row.
                rate = Convert.ToDecimal(this.View.Model.GetValue(rateKey, 0));

                if (rate == 0)
                {
                    rate = 100;
                    this.View.Model.SetValue(rateKey, rate);
                }

                this.View.UpdateView(rateKey, 0);
                // modelAmount is passed as the total, so the new value is used instead of
                // re-reading FALLAMOUNTFOR.
                this.CalculatePayAmountForHead(0, rate, modelAmount);
                return;
            }

            rate = Convert.ToDecimal(this.View.Model.GetValue(rateKey, 0));
            // When the first row has no rate, it is set to 100 and only row 0 is recomputed; the
            // other rows are not touched on this path.
            if (rate == 0)
            {
                rate = 100;
                this.View.Model.SetValue(rateKey, rate);
                this.View.UpdateView(rateKey, 0);

                this.CalculatePayAmountForHead(0, rate, modelAmount);
                return;
            }

            //取出付款方式
            string payMentMethMod = GetPaymentMethod();

            DynamicObjectCollection apPayableEntryColl = this.View.Model.DataObject["AP_PAYABLEENTRY"] as DynamicObjectCollection;
            for (int i = 0; i < planRows; i++)
            {
                // Payment methods 2 and 3 recompute the base amount for each row from the detail
                // entries and this plan row; any other method applies the header total to every
                // row.
                if (payMentMethMod == "2")//按订单进度
                {
                    modelAmount = GetAllAmountForByOrder(apPayableEntryColl, dataObjectCollection, i);
                }
                else if (payMentMethMod == "3")//按物料数量
                {
                    modelAmount = GetAllAmountForByMar(apPayableEntryColl, dataObjectCollection, i);
                }

               rate = Convert.ToDecimal(this.View.Model.GetValue(FPAYRATE, i));
               // For example, a base of 1000 with row rates of 30 and 70 gives 300 and 700.
               amount = modelAmount / 100 * rate;

                this.View.Model.SetValue(FPAYAMOUNTFOR, amount, i);

                //更新本位币应付款、未核销、比例
                this.UpdateFieldValueForHeadPlan(i, amount, i == planRows - 1);
            }
        }
        #endregion


        /// <summary>
        /// Derives a plan row's base-currency amount, unwritten-off amounts and quantity from its
        /// original-currency amount curPayAmout.
        /// </summary>
        private void UpdateFieldValueForHeadPlan(int curRow, decimal curPayAmout, bool adjustDiff = true)
        {
            //计划金额本位币
            decimal planAmout = 0;

            //汇率
            decimal rate = Convert.ToDecimal(this.View.Model.GetValue(FEXCHANGERATE));
            int basecurr = Convert.ToInt32(this.View.Model.GetBaseDataID(FMAINBOOKSTDCURRID));
            //本位币的精度
            short amountPoint = (short)CommonServiceHelper.GetCurrencyDecimal(this.Context, basecurr);

            // The base amount is exchange rate * amount, rounded to the base currency's decimals;
            // for example, 300 at a rate of 6.5 gives 1950.
            planAmout = Convert.ToDecimal(FINCommonFunc.GetAmountValueWithScale(rate * curPayAmout, amountPoint));
            //本位币应付金额
            this.View.Model.SetValue(FPAYAMOUNT, planAmout, curRow);
            //应付款
            this.View.Model.SetValue(FNOTWRITTENOFFAMOUNTFOR_P, curPayAmout, curRow);
            //未核销应付款原币
            this.View.Model.SetValue(FNOTWRITTENOFFAMOUNT_P, planAmout, curRow);

            //计价单价
            decimal price  = this.View.Model.GetValue(this.FPRICE_P, curRow) !=null ?Convert.ToDecimal(this.View.Model.GetValue(this.FPRICE_P, curRow)) : 0;
            //按计价单价*计价数量进行计算
            if (price > 0)
            {
                // The quantity is amount / price only when the price is positive; for example, 300
                // / 12 = 25. A zero or negative price leaves the quantity as it was, which avoids
                // dividing by zero.
                this.View.Model.SetValue(this.FQTY_P, curPayAmout / price, curRow);
            }

            this.View.UpdateView(FPAYAMOUNTFOR, curRow);
            this.View.UpdateView(FPAYAMOUNT, curRow);
            this.View.UpdateView(FNOTWRITTENOFFAMOUNTFOR_P, curRow);
            this.View.UpdateView(FNOTWRITTENOFFAMOUNT_P, curRow);

            if (adjustDiff)
            {
                // Runs only when adjustDiff is true. Callers that update several rows pass false
                // for all but one row, so this work is not repeated per row.
                AdjustPayAmountWhenDiff(-1, -1);
                RefreshPlan();
            }
        }


        /// <summary>
        /// 求计划里的 应付金额_P 之和
        /// </summary>
        /// <returns></returns>
        protected decimal SumPayAmountForPlan(string entityKey, string amountKey, bool isCountLastRow = true)
        {
            // curRow holds the row count here, not a row index.
            int curRow = this.View.Model.GetEntryRowCount(entityKey);
            decimal sum = 0;
            //不算最后一行
            if (!isCountLastRow)
            {
                // Drops the last row from the sum; for example, with 4 rows only rows 0–2 are
                // added. With no rows the count becomes -1, the loop does not run and 0 is
                // returned.
                curRow--;
            }
            for (int i = 0; i < curRow; i++)
            {
                sum += Convert.ToDecimal(this.View.Model.GetValue(amountKey, i));
            }
            return sum;
        }


        /// <summary>
        /// 复制的时候清空付款计划（应收款明细）
        /// </summary>
        private void DeletePlanWhenCopy()
        {
            int rowCount = this.View.Model.GetEntryRowCount(FENTITYPLAN);
            // Row 0's rate is reset to 100 before the other rows go, so the surviving row carries
            // the whole total.
            this.View.Model.SetValue(FPAYRATE, 100, 0);

            // Deletes from the end, so the indices of rows not yet deleted do not shift; row 0 is
            // never deleted. For example, with 3 rows it deletes index 2, then index 1.
            for (int i = rowCount - 1; i > 0; i--)
            {
                this.View.Model.DeleteEntryRow(FENTITYPLAN, i);
            }
        }

        /// <summary>
        /// 对指定行指定方式添加新行时，设置新增行单据付款计划的付款日期默认值
        /// </summary>
        /// <param name="curIndex"></param>
        /// <param name="addMode"></param>
        private void SetEndDateDefaultValueWhenAddNewRow(int curIndex, int addMode)
        {
            //当前在第1行插入，此时不需要设置新增行的付款日期
            if (curIndex == 0 && addMode == 2)
            {
                return;
            }
            //当前没有数据时，在第一行添加，此时不需要设置新增行的付款日期
            int rows = this.View.Model.GetEntryRowCount(FENTITYPLAN);
            if (rows == 0 && addMode == 1)
            {
                return;
            }

            //按订单进度和按物料数量
            string payMethod = this.GetPaymentMethod();
            // For these payment methods no date is derived; the view is only refreshed.
            if (payMethod == "2" || payMethod == "3")
            {
                this.View.UpdateView(FENDDATE, curIndex);
                this.View.UpdateView(FENTITYPLAN);
                return;
            }

            //定义变量，若在当前行之前或之后插入新行，则取当前行的前一行或当前行的付款日期
            int iRef = curIndex == 0 ? 0 : curIndex - 1;
            //取出当前行的前一行或当前行的付款日期
            object endDate = this.View.Model.GetValue(FENDDATE, iRef);
            // iRef is the row above the new one, or row 0 when inserting at the top; if that row
            // has no date, nothing is set.
            if (endDate == null)
            {
                return;
            }
            // A row added below another gets the next day: inserting at index 3 when row 2 is due
            // on the 10th gives the 11th. At index 0 the date of row 0 is copied unchanged.
            DateTime tempEndDate = Convert.ToDateTime(endDate);
            DateTime newEndDate = tempEndDate.AddDays(1);
            if (curIndex == 0)
            {
                newEndDate = tempEndDate;
            }
            //设置新增行的付款日期默认等于当前行的前一行或当前行的付款日期
            this.View.Model.SetValue(FENDDATE, newEndDate, curIndex);
            this.View.UpdateView(FENDDATE, curIndex);
            this.View.UpdateView(FENTITYPLAN);
        }

        /// <summary>
        /// Returns true when newValue, a pricing quantity for curRow, is not allowed for that row's
        /// source bill type, and shows the reason.
        /// </summary>
        private bool JustSourceType(object newValue, int curRow)
        {
            bool result = false;
            //获取来源单据类型
            object sourceBillTypeValue = this.View.Model.GetValue(FSOURCETYPE, curRow);
            if (sourceBillTypeValue == null)
            {
                return result;
            }
            string sourceBillTypeNumber = string.Empty;
            // Return-type sources, and initial sales out-stock rows whose current FPRICEQTY is
            // negative, accept only negative quantities. Zero is rejected as well, because the
            // test is >= 0.
            if (sourceBillTypeValue.ToString() == "PUR_MRB"
                        || sourceBillTypeValue.ToString() == "PUR_InitMRS"
                        || sourceBillTypeValue.ToString() == "SAL_RETURNSTOCK"
                        || (sourceBillTypeValue.ToString() == "SAL_INITOUTSTOCK"
                             && Convert.ToDecimal(this.View.Model.GetValue(FPRICEQTY, curRow)) < 0))
            {
                decimal result_currPriceQty = Convert.ToDecimal(newValue);
                if (result_currPriceQty >= 0)
                {
                    result = true;
                    sourceBillTypeNumber = ResManager.LoadKDString("该种源单（退料单、销售退货单）下，计价数量只为负数。", "003192000009344", SubSystemType.FIN);
                }
            }
            // If both checks match, this message replaces the first one, so only one message is
            // shown.
            if (sourceBillTypeValue.ToString() == "SAL_SaleOrder"
                && this.View.BusinessInfo.GetForm().Id == "AR_receivable"
                && Convert.ToBoolean(this.View.Model.GetValue("FISZY")))
            {
                decimal result_currPriceQty = Convert.ToDecimal(newValue);
                if (result_currPriceQty >= 0)
                {
                    result = true;
                    sourceBillTypeNumber = ResManager.LoadKDString("销售订单下推的新直运应收单数量只可以是负数", "003192000026878", SubSystemType.FIN);
                }
            }
            if (result)
            {
                this.View.ShowMessage(sourceBillTypeNumber);
            }
            return result;
        }

        /// <summary>
        /// 获取定制插件参数
        /// </summary>
        /// <param name="view"></param>
        protected bool GetCustomerPara(IDynamicFormView view)
        {
            object isnodeHideMainMenuBar = view.OpenParameter.GetCustomParameter("FFUNCTION");
            bool flag = false;

            //如果当前单据是付款协议的话 一般不会走这里 除非付款协议被改成了非单据形式
            if (isnodeHideMainMenuBar == null && View.ParentFormView != null)
            {
                isnodeHideMainMenuBar = View.ParentFormView.OpenParameter.GetCustomParameter("FFUNCTION");
            }

            if (isnodeHideMainMenuBar != null)// 如果是（菜单菜单方案配置的）菜单方案，则把是否需要隐藏打开功能菜单控制，打开分支流程菜单控制值赋给变量
            {
                flag = true;
                // The parameter's text must parse as an Int16, or Convert throws. The value lands
                // in ShowMode, which GetVisibleOperationIDs reads.
                this.ShowMode = Convert.ToInt16(isnodeHideMainMenuBar.ToString());
            }
            // Returns true when either view supplied the parameter; IsNeed itself is not set here.
            return flag;
        }


        /// <summary>
        /// 处理主菜单
        /// </summary>
        /// <param name="view"></param>
        protected void HideMainBarItems(IDynamicFormView view)
        {
            if (!IsNeed)
            {
                return;
            }
            List<long> visOperationIDs = this.GetVisibleOperationIDs();
            long menuId;
            foreach (BarItem menuInfo in View.LayoutInfo.GetFormAppearance().Menu.BarItems)//遍历页面的菜单项进行处理
            {
                // Each bar item is mapped to its operation id, and any item whose id is not in the
                // visible list is hidden. No item is made visible again here.
                menuId = FormOperation.GetOperationIdByMenuBar(view, menuInfo);

                if (!visOperationIDs.Contains(menuId))
                {
                    view.GetMainBarItem(menuInfo.Key).Visible = false;
                }
            }
        }


        /// <summary>
        /// Maps ShowMode to the operations that stay visible; a value that matches no case leaves
        /// only Close.
        /// </summary>
        protected List<long> GetVisibleOperationIDs()
        {
            List<long> visOperationIDs = new List<long>();
            switch ((HiddenMenuCondition)this.ShowMode)
            {
                case HiddenMenuCondition.OnlySCF:
                    {
                        visOperationIDs.Add(FormOperation.Operation_Save);
                        visOperationIDs.Add(FormOperation.Operation_Edit);
                        visOperationIDs.Add(FormOperation.Operation_Previous);
                        visOperationIDs.Add(FormOperation.Operation_Next);
                        visOperationIDs.Add(FormOperation.Operation_First);
                        visOperationIDs.Add(FormOperation.Operation_Last);
                        visOperationIDs.Add(FormOperation.Operation_Audit);
                        visOperationIDs.Add(FormOperation.Operation_UnAudit);
                        break;
                    }
                case HiddenMenuCondition.OnlyFCF:
                    {

                        visOperationIDs.Add(FormOperation.Operation_Previous);
                        visOperationIDs.Add(FormOperation.Operation_Next);
                        visOperationIDs.Add(FormOperation.Operation_First);
                        visOperationIDs.Add(FormOperation.Operation_Last);
                        visOperationIDs.Add(FormOperation.Operation_Draw);
                        visOperationIDs.Add(FormOperation.Operation_Push);
                        visOperationIDs.Add(FormOperation.Operation_Track);
                        visOperationIDs.Add(FormOperation.Operation_TrackUp);
                        visOperationIDs.Add(FormOperation.Operation_TrackDown);
                        break;
                    }
                case HiddenMenuCondition.Both:
                    {
                        visOperationIDs.Add(FormOperation.Operation_Save);
                        visOperationIDs.Add(FormOperation.Operation_New);
                        visOperationIDs.Add(FormOperation.Operation_Copy);
                        visOperationIDs.Add(FormOperation.Operation_Draft);
                        visOperationIDs.Add(FormOperation.Operation_Draw);
                        visOperationIDs.Add(FormOperation.Operation_AttachmentMgr);

                        break;
                    }
            }
            // Close is added for every mode, so the form can always be closed.
            visOperationIDs.Add(FormOperation.Operation_Close);
            return visOperationIDs;
        }

        #region 汇率重算重算

        /// <summary>
        /// Only when tax combination is enabled, re-runs the field update service of
        /// FTAXAMOUNTFOR_D for every detail row.
        /// </summary>
        private void ReComputeAmount()
        {
            bool credlIsUse = Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper.IsUseTaxCombination(this.Context);

            if (!credlIsUse)
            {
                return;
            }
            int count = this.View.Model.GetEntryRowCount(FENTITYDETAIL);
            for (int i = 0; i < count; ++i)
            {
                this.View.InvokeFieldUpdateService(FTAXAMOUNTFOR_D, i);
            }
        }

        /// <summary>
        /// Converts each detail row's original-currency tax, no-tax, discount and total amounts to
        /// base currency by multiplying by the header exchange rate, without rounding.
        /// </summary>
        private void CalculateAmount()
        {
            int count = 0;
            count = this.View.Model.GetEntryRowCount(FENTITYDETAIL);

            decimal modelAmount = new decimal(0);
            decimal rowAllAmount = new decimal(0);
            decimal notTaxAmountFor = new decimal(0);
            decimal notTaxAmount = new decimal(0);
            decimal taxAmountFor = new decimal(0);
            decimal taxAmount = new decimal(0);
            decimal discountAmountFor = new decimal(0);
            decimal discountAmount = new decimal(0);
            decimal exchangeRate = Convert.ToDecimal(this.View.Model.GetValue(FEXCHANGERATE));

            decimal iqty = new decimal(0);

            for (int i = 0; i < count; ++i)
            {
                taxAmountFor = Convert.ToDecimal(this.View.Model.GetValue(FTAXAMOUNTFOR_D, i));
                taxAmount = taxAmountFor * exchangeRate;
                this.View.Model.SetValue(FTAXAMOUNT_D, taxAmount, i);
                notTaxAmountFor = Convert.ToDecimal(this.View.Model.GetValue(FNOTAXAMOUNTFOR_D, i));
                notTaxAmount = notTaxAmountFor * exchangeRate;
                this.View.Model.SetValue(FNOTAXAMOUNT_D, notTaxAmount, i);
                discountAmountFor = Convert.ToDecimal(this.View.Model.GetValue(FDISCOUNTAMOUNTFOR, i));
                discountAmount = discountAmountFor * exchangeRate;
                this.View.Model.SetValue(FDISCOUNTAMOUNT, discountAmount, i);
                modelAmount = Convert.ToDecimal(this.View.Model.GetValue(FALLAMOUNTFOR_D, i));
                // If the row total equals tax plus no-tax, the base total is the sum of the two
                // converted parts, so all three stay consistent. Otherwise it is total * rate; for
                // example, 13 + 100 = 113 at a rate of 7 gives 91 + 700 = 791.
                if (modelAmount == taxAmountFor + notTaxAmountFor)
                {
                    rowAllAmount = Convert.ToDecimal(this.View.Model.GetValue(FTAXAMOUNT_D, i)) + Convert.ToDecimal(this.View.Model.GetValue(FNOTAXAMOUNT_D, i));
                }
                else
                {
                    rowAllAmount = modelAmount * exchangeRate;
                }
                this.View.Model.SetValue(FALLAMOUNT_D, rowAllAmount, i);

                //应收应付单的已归属暂估、暂估金额都要重新处理
                this.View.Model.SetValue(FBUYIVINIQTY, iqty, i);
                this.View.Model.SetValue(FIVINIALLAMOUNTFOR, iqty, i);
            }
        }


        /// <summary>
        /// Caches the system parameter in a nullable field: the first call queries it, a null
        /// result leaves false, and later calls reuse the cached value.
        /// </summary>
        private bool IsUseTaxCombination()
        {
            if (!this.isUseTaxCombination.HasValue)
            {
                this.isUseTaxCombination = false;
                object valueFromCache = Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper.IsUseTaxCombination(this.Context);
                if (valueFromCache != null)
                {
                    this.isUseTaxCombination = Convert.ToBoolean(valueFromCache);
                }
            }

            return this.isUseTaxCombination.Value;
        }
        #endregion


        /// <summary>
        /// newValue is used as a multiplier: each plan row's base amount becomes original amount *
        /// newValue, for example 300 * 6.5 = 1950, with no rounding here.
        /// </summary>
        private void CalPayAmount(object newValue)
        {
            int rows = this.View.Model.GetEntryRowCount(FENTITYPLAN);

            // The row writes are batched between BeginIniti and EndIniti, and the plan grid is
            // redrawn once at the end.
            this.View.Model.BeginIniti();
            for (int i = 0; i < rows; i++)
            {
                decimal amountFor = Convert.ToDecimal(this.View.Model.GetValue(FPAYAMOUNTFOR, i));

                decimal payAmount = amountFor * Convert.ToDecimal(newValue);

                this.View.Model.SetValue(FPAYAMOUNT, payAmount, i);
            }
            this.View.Model.EndIniti();
            this.View.UpdateView(FENTITYPLAN);
        }
    }
}
