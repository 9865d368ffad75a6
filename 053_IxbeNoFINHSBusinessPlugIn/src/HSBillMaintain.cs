/*
 * Backs a popup form that edits the cost of one inventory bill entry. It reads the entry's bill,
 * material, quantity, price, amount and accounting dimension from the open parameters and shows
 * them with an expense-item grid. Edits to price, amount or an expense amount are kept in step by
 * UpdatePriceAmountOnDataChanged. When the OK button is pressed, CheckCanModifyBillCost runs its
 * checks, and the new cost is then sent through HSBillMaintainServiceHelper, for this entry alone
 * or together with related entries. The dimension ids, year, period, precision and rounding set in
 * AfterCreateNewData are shared by every later step, so that event has to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Core.CommonFilter;
using IxbeNo.FIN.Business.PlugIn;

using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Util;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;

using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.Core.Object.Acctg;

using IxbeNo.FIN.HS.Common.BusinessEntity.Enum;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.HS.Common.Core.Interface;

using Kingdee.BOS.JSON;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
	/// <summary>
	/// Description：存货单据维护-序时簿插件
	/// </summary>
	public class HSBillMaintain : AbstractDynamicFormPlugIn
	{
        #region 成员、常量
        /// <summary>
        /// Keys of the model fields and of the expense entity used with View.Model; FEXPENSEID is
        /// also matched against an upper-cased key in GetFilter, so its value has to stay upper
        /// case.
        /// </summary>
        private const string FBILLTYPE = "FBILLTYPE";
        private const string FBILLNO = "FBILLNO";

        /// <summary>
        /// Model field holding the bill's internal id; it is read back for the voucher check and
        /// for the update call.
        /// </summary>
        private const string FBILLID = "FBillID";

        /// <summary>
        /// Model field holding the bill entry id that is passed to the service as the entry whose
        /// cost changes.
        /// </summary>
        private const string FENTRYID = "FBillEntryId";
        private const string FMaterialNo = "FMaterialNo";
        private const string FMaterialName = "FMaterialName";
        private const string FQty = "FQty";
        private const string FPrice = "FPrice";
        private const string FAmount = "FAmount";

        private const string FEXPENSEID = "FEXPENSEID";
        /// <summary>
        /// Amount column of the expense grid FExpEntity; its rows are summed to give the entry
        /// amount when costing is by expense item.
        /// </summary>
        private const string FEXPAmount = "FExpenAmount";
        private const string FTotalExpAmount = "FTotalExpAmount";
        private const string FExpEntity = "FExpEntity";
        /// <summary>
        /// Checkbox; when set, UpdateHSBillPrice also pushes the cost to the entries returned by
        /// GetSameZeroCostMaterialData.
        /// </summary>
        private const string FUpdateAll = "FUpdateAll";
        /// <summary>
        /// Expense rows handed over by the parent form under "ExpenseItemData"; they are used only
        /// to fill the grid when the form opens.
        /// </summary>
        private DynamicObjectCollection _expenseObj;

        //列表打开的基础参数从Parameter中获取，插件中设置参数
        private string _billFormId = string.Empty;
        /// <summary>
        /// Dimension and context values read from the open parameters in AfterCreateNewData; the
        /// checks and the update rely on them.
        /// </summary>
        private string _billTypeId = string.Empty;
        private string _year = string.Empty;
        private string _period = string.Empty;
        private long _ACCTSYSTEMID = 0;
        private long _ACCTORGID = 0;
        private long _ACCTPOLICYID = 0;
        /// <summary>
        /// Set in AfterBindData from the accounting policy; true means the cost comes from the
        /// expense grid, false means it comes from the header price and amount.
        /// </summary>
        private bool _isCost = false;
        /// <summary>
        /// Id of the default material expense item, used whenever a single fallback expense row has
        /// to be created.
        /// </summary>
        private long _materCostId = 0;
        private long _MasterId = 0;
        private string _transferDirect = string.Empty;
        private string _TableName = string.Empty;
        /// <summary>
        /// Rounding mode of the policy currency, applied together with _amountDecimal and
        /// priceDecimal in every price or amount calculation.
        /// </summary>
        protected BOSEnums.Enu_RoundType RoundType { get; set; }

        /// <summary>
        /// Loaded in UpdateHSBillPrice and compared with the form's dimension to set DefaultSys and
        /// DefaultAcctPolicy.
        /// </summary>
        private long _defaultAcctSystemId = 0;
        private long _defaultAcctPolicyId = 0;
        /// <summary>
        /// Amount precision; it stays 2 until AfterCreateNewData reads the currency decimals, which
        /// also fill priceDecimal by ref.
        /// </summary>
        private int _amountDecimal = 2;
        private int priceDecimal;
        /// <summary>
        /// From ISSETTLE; when false, transfer-in and transfer-out bills get the extra price check
        /// in CheckCanModifyBillCost.
        /// </summary>
        private bool isSettle = false;
        //用于更新单据的分录id
        private long seqEntryId;


        #endregion

        #region 表单事件

        /// <summary>
        /// 打开单据维护界面，加载数据
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            // Without open parameters or a parent form nothing is loaded, and all fields keep
            // their defaults.
            base.AfterCreateNewData(e);
            if (View.OpenParameter == null || View.ParentFormView == null)
            {
                //因为FORM中设置的打开参数，这儿特意做个检查，不是FORM POP UP不空检查OpenParameter
                return;
            }
            // Every value below arrives as an object and is converted from its string form, so the
            // caller has to supply each of these keys.
            _billFormId = View.OpenParameter.GetCustomParameter("BILLFORMID").ToString();
            string billEntryId = View.OpenParameter.GetCustomParameter("BillFENTRYID").ToString();
            string billId = View.OpenParameter.GetCustomParameter("BillFID").ToString();
            string billNo = View.OpenParameter.GetCustomParameter("BillNO").ToString();
            string billType = View.OpenParameter.GetCustomParameter("BillTYPE").ToString();
            _billTypeId = View.OpenParameter.GetCustomParameter("BillTYPEID").ToString();
            string material = View.OpenParameter.GetCustomParameter("MATERIALNO").ToString();
            string materialName = View.OpenParameter.GetCustomParameter("MATERIALNAME").ToString();
            string fQty = View.OpenParameter.GetCustomParameter("QTY").ToString();
            string fPrice = View.OpenParameter.GetCustomParameter("PRICCE").ToString();
            string fAmount = View.OpenParameter.GetCustomParameter("AMOUNT").ToString();
            _year = View.OpenParameter.GetCustomParameter("YEAR").ToString();
            _period = View.OpenParameter.GetCustomParameter("PERIOD").ToString();
            long fUnitId = System.Convert.ToInt64(View.OpenParameter.GetCustomParameter("UNITID").ToString());
            _transferDirect = View.OpenParameter.GetCustomParameter("TRANSFERDIRECT").ToString();
            _TableName = View.OpenParameter.GetCustomParameter("TABLENAME").ToString();
            // MASTERID is converted directly and later passed to GetSameZeroCostMaterialData.
            _MasterId = System.Convert.ToInt64(View.OpenParameter.GetCustomParameter("MASTERID"));
            _ACCTSYSTEMID = System.Convert.ToInt64(View.OpenParameter.GetCustomParameter("ACCTSYSTEMID").ToString());
            _ACCTORGID = System.Convert.ToInt64(View.OpenParameter.GetCustomParameter("ACCTORGID").ToString());
            _ACCTPOLICYID = System.Convert.ToInt64(View.OpenParameter.GetCustomParameter("ACCTPOLICYID").ToString());
            // ISSETTLE is read as an integer and then made a bool, so 0 gives false and any other
            // number gives true.
            isSettle = Convert.ToBoolean( Convert.ToInt32(View.OpenParameter.GetCustomParameter("ISSETTLE")));

            seqEntryId= System.Convert.ToInt64(View.OpenParameter.GetCustomParameter("SeqEntryId"));

            // Currency of the accounting policy; the same id also sets the precision and rounding
            // further down.
            long currencyId = CommonServiceHelper.GetCurrencyIDByAcctPolicy(Context, _ACCTPOLICYID);
            View.Model.SetValue("FCURRENCYID", currencyId);
            View.Model.SetValue("FUNITID", fUnitId);
            View.Model.SetValue(FBILLID, billId);
            View.Model.SetValue(FENTRYID, billEntryId);
            View.Model.SetValue(FBILLTYPE, billType);
            View.Model.SetValue(FBILLNO, billNo);
            View.Model.SetValue(FMaterialNo, material);
            View.Model.SetValue(FMaterialName, materialName);
            // Quantity, price and amount arrive as strings and are parsed to decimals before they
            // are shown.
            View.Model.SetValue(FQty, Convert.ToDecimal(fQty));
            View.Model.SetValue(FPrice, Convert.ToDecimal(fPrice));
            View.Model.SetValue(FAmount, Convert.ToDecimal(fAmount));
            // Fetched before the grid is filled because the fallback row needs this expense item
            // id.
            _materCostId = CommonServiceHelper.GetDefaultMaterialExpenseID(Context);
            int row = 0;
            var entity = View.Model.BusinessInfo.GetEntity(FExpEntity);
            // BeginIniti and EndIniti bracket the initial fill of the expense grid as one
            // initialization block.
            View.Model.BeginIniti();
            // Expense rows come from the parent form's open parameter, not from this form's.
            if (View.ParentFormView.OpenParameter.GetCustomParameter("ExpenseItemData") != null)
            {
                _expenseObj = (DynamicObjectCollection)View.ParentFormView.OpenParameter.GetCustomParameter("ExpenseItemData");
                if (_expenseObj != null && _expenseObj.Count > 0)
                {
                    // Existing rows are cleared, then one row is created per parent expense row
                    // with its item id and amount; row counts the rows added.
                    this.Model.DeleteEntryData(FExpEntity);
                    foreach (DynamicObject objexpen in _expenseObj)
                    {
                        View.Model.CreateNewEntryRow(entity, row);
                        View.Model.SetValue(FEXPENSEID, objexpen["EXPENSEID_Id"], row);
                        View.Model.SetValue(FEXPAmount, objexpen["EXPAmount"], row);
                        row++;
                    }
                }
            }

            // When the parent supplied no rows, a single row with the default material expense
            // item and the full header amount is created, so the grid always has at least one row.
            if (row == 0)
            {
                SetExpenseItemDataByOnlyOneRow();
            }
            // Returns the amount decimals and fills priceDecimal by ref; both feed the MathRound
            // calls used on save and on edit.
            _amountDecimal = CommonServiceHelper.GetCurrencyDecimal(Context, currencyId, ref priceDecimal);
            RoundType = IxbeNo.BD.ServiceHelper.CurrencyServiceHelper.GetCurrencyRoundType(Context, currencyId);
            View.Model.EndIniti();
            View.UpdateView(FExpEntity);
        }

        /// <summary>
        /// 根据单据中的物料的核算策略，在哪里显示表单头或是表单体
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // A policy that calculates by expense item shows the grid and keeps price and amount
            // in their default state; otherwise price and amount are enabled and the grid is
            // hidden. The _isCost value set here chooses the branch in UpdateHSBillPrice.
            if (CommonServiceHelper.GetIsCalByExpenItem(Context, _ACCTPOLICYID))
            {
                View.GetControl(FExpEntity).Visible = true;
                _isCost = true;
            }
            else
            {
                View.GetControl(FAmount).Enabled = true;
                View.GetControl(FPrice).Enabled = true;
                View.GetControl(FExpEntity).Visible = false;
                _isCost = false;
            }
        }

        /// <summary>
        /// 数据变化
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Only edits to expense amount, amount or price trigger recalculation; the keys are
            // compared ignoring case.
            if (e.Field.Key.EqualsIgnoreCase("FEXPENAMOUNT") || e.Field.Key.EqualsIgnoreCase("FAMOUNT") || e.Field.Key.EqualsIgnoreCase("FPRICE"))
            {
                UpdatePriceAmountOnDataChanged(e.Field.Key, e.Row);
            }
        }


        /// <summary>
        /// After rows are removed from the expense grid, the totals are recomputed from the
        /// remaining rows; row -1 skips the per-row empty-item check, which needs a row of 0 or
        /// more.
        /// </summary>
        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
            if (e.EntityKey.EqualsIgnoreCase(FExpEntity))
            {
                UpdatePriceAmountOnDataChanged("FEXPENAMOUNT", -1);
            }
        }
        #endregion

        #region 检查是否可以修改单据成本
        /// <summary>
        /// 检查当前单据是否可以修改成本
        /// </summary>
        private bool CheckCanModifyBillCost()
        {
            // The year and period come from the open parameters. Checks run in order; the first
            // one that fails shows a warning and returns false.
            int currYear = Convert.ToInt32(_year);
            int currPeriod = Convert.ToInt32(_period);
            string msg;
            if (BaseFunction.CheckIsNowCheckOut(Context, _ACCTSYSTEMID, _ACCTORGID, _ACCTPOLICYID, currYear, currPeriod))
            {
                msg = ResManager.LoadKDString("当前维度正在进行存货期末结账或反结账，不能进行保存操作！", "003043000033770", SubSystemType.FIN);
                View.ShowWarnningMessage(msg);
                return false;
            }
            if (IxbeNo.FIN.ServiceHelper.AcctgStencilServiceHelper.CheckIsNowAcctgingForBillForm(Context, _ACCTSYSTEMID, _ACCTORGID, _ACCTPOLICYID, currYear, currPeriod, "HS_HSBillList"))
            {
                msg = ResManager.LoadKDString("当前维度正在进行出库核算或成本计算，不能进行保存操作！", "003043000023143", SubSystemType.FIN);
                View.ShowWarnningMessage(msg);
                return false;
            }
            int current_year = 0;
            int current_period = 0;
            // The dimension's current year and period must equal those the form was opened for;
            // for example, opening for period 3 while the dimension is in period 4 blocks the
            // save.
            CommonBusinessUtils.GetSystemCurYearPeriod(Context, _ACCTSYSTEMID, _ACCTORGID, _ACCTPOLICYID, out current_year, out current_period);
            if (currYear != current_year || currPeriod != current_period)
            {
                msg = ResManager.LoadKDString("当前维度的存货当前年期和过滤的年期不一致，不能进行保存操作！", "003043000033771", SubSystemType.FIN);
                View.ShowWarnningMessage(msg);
                return false;
            }
            
            //查询条件中的会计政策是否账套的本位币账簿
            DynamicObjectCollection accBooks = CommonServiceHelper.GetAcctBookData(Context, _ACCTSYSTEMID, _ACCTORGID, _ACCTPOLICYID);
            // The voucher check runs only when the dimension has account books; it checks this
            // bill against all of their ids.
            if (!ListUtils.IsEmpty(accBooks))
            {
               
                List<long> bookIds = accBooks.Select(i => Convert.ToInt64(i["FBOOKID"])).ToList();
                long _FBILLID = Convert.ToInt64(View.Model.GetValue(FBILLID));
                Dictionary<long, bool> checkResult = CommonServiceHelper.CheckBizBillHasVoucher(Context, _billFormId, new List<long>() { _FBILLID }, bookIds);
                // The save is blocked only if the result has this bill's id mapped to true.
                if (!ListUtils.IsEmpty(checkResult) && checkResult.ContainsKey(_FBILLID) && checkResult[_FBILLID])
                {
                    View.ShowWarnningMessage(ResManager.LoadKDString("该单据已经生成凭证，不允许修改！", "003206000001168", SubSystemType.FIN));
                    return false;
                }
            }

            // For non-settled transfer-in and transfer-out bills, when the org parameter
            // AllowDifferentPriceTransfer is off, the service decides: Item1 true allows the save,
            // otherwise Item2 is shown as the warning. Every other case passes.
            if (!isSettle) {
                //还有调拨入调拨出的判断不能一致，也不能改变
                if (_billFormId == "STK_TRANSFERIN" || _billFormId == "STK_TRANSFEROUT") {

                    //_ACCTORGID，如果不允许调整不同价格的话，需要进行特殊的判断了。
                    //获取参数，是不是允许
                    if (!Convert.ToBoolean(Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper.GetParamter(Context, _ACCTORGID, 0, "HS_SystemParameter", "AllowDifferentPriceTransfer")))
                    {
                        var acctid = CommonServiceHelper.GetAcctgID(Context, _ACCTSYSTEMID, _ACCTORGID, _ACCTPOLICYID, currYear, currPeriod);
                        Tuple<bool, string> settlechecktuple = HSBillMaintainServiceHelper.CheckInnerTransferModifyBillCost(Context, acctid, _billFormId, seqEntryId);
                        if (settlechecktuple.Item1)
                        {
                            return true;
                        }
                        View.ShowWarnningMessage(settlechecktuple.Item2);
                        return false;
                    }
                }
            }
            
            return true; 
        }
        #endregion

        /// <summary>
        /// 调成本按钮的事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // The key is upper-cased before matching; only FCMDOK starts the update.
            string operateKey = e.Key.ToUpperInvariant();
            switch (operateKey)
            {
                case "FCMDOK":
                    UpdateHSBillPrice();
                    break;

            }
        }

        /// <summary>
        /// 修改价格成本
        /// 修改存货单据表体成本，统计展示部分需要更新成本的共6个过程
        /// 修改暂估表体分录
        /// 更新暂估表头明细表
        /// 更新暂估暂估成本表
        /// 更新单据表体成本明细表
        /// 更新过滤条件记录表中,该影响范围内的记录失效
        /// </summary>
        private void UpdateHSBillPrice()
        {
            // Nothing is built or sent unless every check in CheckCanModifyBillCost passes.
            bool result = CheckCanModifyBillCost();//检查程序
            if (!result)
            {
                return;
            }
            // The service parameters carry the dimension, the flags NoUpdateAcctgBillCost and
            // WriteCostCalTable set true with WriteExpCalDetail false, and the period, precision
            // and rounding settings.
            OutStockAcctgParameters billMaintainParam = new OutStockAcctgParameters();
            billMaintainParam.AcctgSys = new NumberNameId() { Id = _ACCTSYSTEMID };
            billMaintainParam.AcctgOrg = new NumberNameId() { Id = _ACCTORGID };
            billMaintainParam.AcctPolicy = new NumberNameId() { Id = _ACCTPOLICYID };
            billMaintainParam.NoUpdateAcctgBillCost = true;
            billMaintainParam.WriteCostCalTable = true;
            billMaintainParam.WriteExpCalDetail = false;
            billMaintainParam.UserId = Context.UserId;
            long fBillId = Convert.ToInt64(View.Model.GetValue(FBILLID));
            long fBillEntryId = Convert.ToInt64(View.Model.GetValue(FENTRYID));
            long dimId = CommonServiceHelper.GetDimensionIDByAcctPolicy(Context, _ACCTSYSTEMID, _ACCTORGID, _ACCTPOLICYID);
            long currencyId = CommonServiceHelper.GetCurrencyIDByAcctPolicy(Context, _ACCTPOLICYID);
            bool updateAll = Convert.ToBoolean(View.Model.GetValue(FUpdateAll));
            _defaultAcctSystemId = CommonServiceHelper.GetDefaultAccountSystemID(Context);
            _defaultAcctPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(Context, _ACCTORGID, _ACCTSYSTEMID);
            // The period start and end dates come from the policy calendar for the year and period
            // the form was opened for.
            JSONObject periodInfo = CommonServiceHelper.GetPeriodDate(Context, _ACCTPOLICYID, Convert.ToInt32(_year), Convert.ToInt32(_period));
            DateTime startDate = Convert.ToDateTime(periodInfo["startDate"]);
            DateTime endDate = Convert.ToDateTime(periodInfo["endDate"]);
            AcctgBillCostInfo fromEntry = null;
            billMaintainParam.BillFromEntrys = new List<AcctgBillCostInfo>();
            billMaintainParam.YearPeriodInfo.Year = Convert.ToInt32(_year);
            billMaintainParam.YearPeriodInfo.Period = Convert.ToInt32(_period);
            // DefaultSys and DefaultAcctPolicy are true when the form's system or policy equals
            // the default one.
            billMaintainParam.DefaultSys = _defaultAcctSystemId == _ACCTSYSTEMID;
            billMaintainParam.DefaultAcctPolicy = _defaultAcctPolicyId == _ACCTPOLICYID;
            billMaintainParam.YearPeriodInfo.StartDate = startDate;
            billMaintainParam.YearPeriodInfo.EndDate = endDate;
            billMaintainParam.IsAcctgBillCall = true;
            billMaintainParam.IsExpenseCal = CommonServiceHelper.IsDetailCostByAcctPolicy(Context, _ACCTPOLICYID);//需要拆分绩效和非绩效
            billMaintainParam.RoundType = RoundType;
            billMaintainParam.AmountAccuracy = _amountDecimal;
            billMaintainParam.PriceAccuracy = priceDecimal;
            decimal sumAmountEntry = 0;
            decimal price = 0;
            // Holds the bill, entry, dimension, currency and transfer direction, and later the
            // chosen price, amount and expense rows.
            HSBillMaintainObject billMaintain = new HSBillMaintainObject();
            billMaintain.BillFId = fBillId;
            billMaintain.BillFEntryId = fBillEntryId;
            billMaintain.DimId = dimId;
            billMaintain.BillFormId = _billFormId;
            billMaintain.LocalCurrencyId = currencyId;
            billMaintain.TransferDirect = _transferDirect;
            decimal itemQty = Convert.ToDecimal(View.Model.GetValue(FQty));
            var entity = View.Model.BusinessInfo.GetEntity(FExpEntity);
            DynamicObjectCollection expenseObj = View.Model.GetEntityDataObject(entity);

            // In expense-item mode the amount is the sum of grid rows whose item id is not 0. The
            // header price is kept if price times quantity rounds to that sum; otherwise it
            // becomes sum divided by quantity. For example, qty 3, price 10 and rows totalling 31
            // give 30, which differs, so the price becomes 10.33 at 2 decimals.
            if (_isCost && expenseObj != null && expenseObj.Count > 0)
            {
                sumAmountEntry = expenseObj.Where(i=> Convert.ToInt64(i["EXPENSEID_Id"]) != 0).Sum(v => Convert.ToDecimal(v["ExpenAmount"]));
                price = Convert.ToDecimal(View.Model.GetValue(FPrice));
                if (Kingdee.BOS.Core.Util.FieldFormatterUtil.MathRound(price * itemQty, RoundType, _amountDecimal) != sumAmountEntry)
                {
                    price = (sumAmountEntry == 0 || itemQty == 0) ? 0 : Kingdee.BOS.Core.Util.FieldFormatterUtil.MathRound(sumAmountEntry / itemQty, RoundType, priceDecimal);
                }
                fromEntry = new AcctgBillCostInfo(_billFormId, fBillEntryId, price, sumAmountEntry, "");//因为精度改问题，此处有可能出现价格改变，但价格汇总数量不变的情况
                fromEntry.ExpenseDatas = new Dictionary<long, decimal>();
                // ExpenseDatas maps expense item id to amount and skips rows with no item or item
                // id "0"; two rows with the same item would make Dictionary.Add throw.
                foreach (DynamicObject obj in expenseObj)
                {
                    if (obj["EXPENSEID"] != null && obj["EXPENSEID_Id"].ToString() != "0")
                    {
                        fromEntry.ExpenseDatas.Add(Convert.ToInt64(obj["EXPENSEID_Id"].ToString()), Convert.ToDecimal(obj["ExpenAmount"].ToString()));
                    }
                }
                billMaintain.Amount = sumAmountEntry;
                billMaintain.Price = price;
                billMaintain.ExpenseObject = expenseObj;
            }

            // Without expense-item costing, or with an empty grid, the header price and amount are
            // used. A temporary single row with the loaded default material expense item carries
            // the full amount, and the grid itself is left unchanged.
            if (!_isCost || (_isCost && expenseObj.Count == 0))
            {
                price = Convert.ToDecimal(View.Model.GetValue(FPrice));
                sumAmountEntry = Convert.ToDecimal(View.Model.GetValue(FAmount));
                DynamicObjectCollection tmpexpenseObj = new DynamicObjectCollection(expenseObj.DynamicCollectionItemPropertyType, null);
                FormMetadata meta = (FormMetadata)Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(Context, "BD_Expense", true);
                DynamicObject expedata = new DynamicObject(expenseObj.DynamicCollectionItemPropertyType);
                expedata["EXPENSEID_Id"] = _materCostId;

                DynamicObject expensedata = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.LoadSingle(Context, _materCostId,
                       meta.BusinessInfo.GetDynamicObjectType());
                expedata["EXPENSEID"] = expensedata;

                expedata["ExpenAmount"] = sumAmountEntry;
                tmpexpenseObj.Add(expedata);
                billMaintain.Amount = sumAmountEntry;
                billMaintain.Price = price;
                billMaintain.ExpenseObject = tmpexpenseObj;
                fromEntry = new AcctgBillCostInfo(_billFormId, fBillEntryId, price, sumAmountEntry, "");
                fromEntry.ExpenseDatas.Add(_materCostId, sumAmountEntry);
            }
            // SeqId and IsSettle come from the open parameters; the SeqIds are what the parent
            // receives after a successful update.
            fromEntry.SeqId = this.seqEntryId;
            fromEntry.IsSettle = isSettle;
            billMaintainParam.BillFromEntrys.Add(fromEntry);
            //费用明细与单据明细正负方向一致性检查
            if ((itemQty >= 0 && sumAmountEntry < 0) || (itemQty <= 0 && sumAmountEntry > 0))
            {
                View.ShowMessage(ResManager.LoadKDString("输入金额与数量方向不一致，请重新输入!", "003043000000496", SubSystemType.FIN));
                return;
            }
            //费用明细总和必须与单据明细行金额一致bos380968
            if (_isCost && sumAmountEntry != Convert.ToDecimal(View.Model.GetValue(FAmount)))
            {
                View.ShowMessage(ResManager.LoadKDString("输入费用明细汇总金额与表头金额不等，请重新输入!", "003043000000499", SubSystemType.FIN));
                return;
            }
            bool IsSuccess = false;
            // Without FUpdateAll only this entry is sent.
            if (!updateAll)
            {
                IsSuccess = HSBillMaintainServiceHelper.UpdateHsBillPrice(Context, billMaintainParam);
            }
            else
            {
                //check正负方向一致性
                bool isEnableMutiCB = CommonServiceHelper.CheckCBEnabled(Context, _ACCTSYSTEMID, _ACCTORGID, _ACCTPOLICYID);
                DynamicObjectCollection hsbills = HSBillMaintainServiceHelper.GetSameZeroCostMaterialData(Context, _TableName, _billFormId, fBillEntryId, _MasterId, isEnableMutiCB);
                if (hsbills == null || hsbills.Count == 0)
                {
                    // With no related entries found, only this entry is updated.
                    IsSuccess = HSBillMaintainServiceHelper.UpdateHsBillPrice(Context, billMaintainParam);
                }
                else
                {
                    // True unless expense-item mode has more than one row. True gives each item
                    // price times the related entry's quantity; false scales each item amount by
                    // the quantity ratio.
                    var needicemsupplyamount = _isCost && expenseObj.Count > 1 ? false : true;
                    foreach (var hsbill in hsbills)
                    {
                        var hsbillfromid = hsbill["FBILLFROMID"].ToString();
                        // Entries from HS_AdjustmentBill keep their amounts and get no entry in
                        // the update.
                        if (hsbillfromid == "HS_AdjustmentBill")
                        { 
                            //调整单金额不用改，单独维护
                            continue;
                        }
                        var fentryid = Convert.ToInt64(hsbill["FBILLENTRYID"]);
                        //需要实际的价格来计算金额
                        var baseqty = Convert.ToDecimal(hsbill["fbaseqty"]);
                        decimal amount1 = 0;
                        // Scales this entry's expense amounts, the first in BillFromEntrys, to the
                        // related entry's base quantity; amount1 receives their total.
                        var expensedatas=GetExpesenItemInfo(billMaintainParam.BillFromEntrys[0].ExpenseDatas, needicemsupplyamount, price, itemQty, baseqty,out amount1);
                        // Each related entry gets the same price, its scaled total and its own
                        // SeqId and settle flag.
                        fromEntry = new AcctgBillCostInfo(hsbillfromid, fentryid,price, amount1, "");
                        
                        fromEntry.SeqId = Convert.ToInt64(hsbill["FSEQENTRYID"]);
                        fromEntry.IsSettle = Convert.ToBoolean(Convert.ToInt32(hsbill["FISSETTLE"]));
                        fromEntry.ExpenseDatas = expensedatas;
                        billMaintainParam.BillFromEntrys.Add(fromEntry);
                    }
                    IsSuccess = HSBillMaintainServiceHelper.UpdateHsBillPrice(Context, billMaintainParam);
                }

            }
            // On success the SeqIds of every updated entry go back to the parent; otherwise false
            // is returned. The form closes in both cases.
            if (IsSuccess)
            {
                List<long> ids = billMaintainParam.BillFromEntrys.Select(i => i.SeqId).ToList();
                View.ReturnToParentWindow(ids);
            }
            else
            {
                View.ReturnToParentWindow(IsSuccess);
            }
            View.Close();

        }

        /// <summary>
        /// Derives one entry's expense amounts from another's. Zero source or destination quantity
        /// gives an empty map and sumAmount 0. With usePrice, each item gets round(srcPrice ×
        /// desQty), e.g. 2.5 × 3 = 7.5. Otherwise each item is scaled by desQty / srcQty, e.g. 100
        /// for srcQty 4 becomes 50 for desQty 2. sumAmount is the total of the rounded amounts.
        /// </summary>
        private Dictionary<long, decimal> GetExpesenItemInfo(Dictionary<long, decimal> srcExpenseDatas,bool usePrice,  decimal srcPrice,decimal  srcQty, decimal  desQty, out decimal sumAmount) {

            Dictionary<long,decimal> retData = new Dictionary<long,decimal>();
            sumAmount = 0;
            if (srcQty == 0 || desQty == 0) {

                return retData;
            }
            decimal sumAmount1 = 0;
            foreach (KeyValuePair<long, decimal> de in srcExpenseDatas) {


                decimal amount = 0;
                if (usePrice)
                {
                    amount = Kingdee.BOS.Core.Util.FieldFormatterUtil.MathRound(srcPrice * (decimal)desQty, RoundType, _amountDecimal);
                }
                else {
                    amount = Kingdee.BOS.Core.Util.FieldFormatterUtil.MathRound((decimal)de.Value * ((decimal)desQty / srcQty), RoundType, _amountDecimal);
                }
                
                
                retData.Add(de.Key,amount);
                sumAmount1 += amount;
            }

           sumAmount = sumAmount1;

            return retData;
            
        }

        #region 过滤控制

        /// <summary>
        /// F7过滤控件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // The filter from GetFilter replaces the lookup filter only when it is non-empty,
            // which happens only for the expense item field.
            base.BeforeF7Select(e);
            string Filter = GetFilter(e.FieldKey.ToUpperInvariant(), e.Row);
            if (!string.IsNullOrEmpty(Filter))
            {
                e.ListFilterParameter.Filter = Filter;
            }
        }

        /// <summary>
        /// 按编码录入过滤控制
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            // Applies the same filter when a code is typed, so typed entry and lookup follow the
            // same restriction.
            base.BeforeSetItemValueByNumber(e);
            var baseDataProperty = e.BaseDataFieldKey.ToUpperInvariant();
            var Filter = GetFilter(baseDataProperty, e.Row);
            if (!string.IsNullOrEmpty(Filter))
            {
                e.Filter = Filter;
            }
        }

        /// <summary>
        /// 只有一行时，数据处理
        /// </summary>
        private void SetExpenseItemDataByOnlyOneRow()
        {
            // Clears the grid and creates one row with the default material expense item carrying
            // the header amount.
            decimal amount = Convert.ToDecimal(View.Model.GetValue(FAmount));
            var entity = View.Model.BusinessInfo.GetEntity(FExpEntity);
            this.Model.DeleteEntryData(FExpEntity);
            View.Model.CreateNewEntryRow(entity, 0);
            View.Model.SetValue(FEXPENSEID, _materCostId, 0);
            View.Model.SetValue(FEXPAmount, amount, 0);
            View.UpdateView(FExpEntity);
        }

        /// <summary>
        /// 构造过滤条件
        /// </summary>
        private string GetFilter(string keyUpper, int row)
        {
            // For the expense item field, the filter is built from the ids GetSelectedExpItemId
            // returns for this row; any other key gives an empty string and leaves the lookup
            // unfiltered.
            StringBuilder filter = new StringBuilder();
            switch (keyUpper)
            {
                case FEXPENSEID:
                    List<long> expenseIds = CommonBusinessUtils.GetSelectedExpItemId(View, row, FExpEntity, "EXPENSEID");
                    filter.AppendLine(CommonBusinessUtils.GetExpenseItemFilter(expenseIds)); //费用类别（核算项目）：不显示存货核算
                    break;
            }
            return filter.ToString();
        }
        #endregion

        /// <summary>
        /// 重新计算单据体的金额和单价
        /// </summary>
        private void UpdatePriceAmountOnDataChanged(string fieldKey, int row)
        {
            // A zero quantity skips all recalculation, since price is derived by dividing by it.
            decimal itemQty = Convert.ToDecimal(View.Model.GetValue("FQTY"));
            if (itemQty == 0)
            {
                return;
            }
            decimal amount = 0;
            decimal price = 0;
            var entity = View.Model.BusinessInfo.GetEntity(FExpEntity);
            DynamicObjectCollection expenseObj = View.Model.GetEntityDataObject(entity);
            switch (fieldKey.ToUpperInvariant())
            {
                // Price edit: amount = round(price × qty), e.g. 2.345 × 4 = 9.38. With no grid
                // rows a default row is created; with one row its amount follows, and it gets the
                // default item if empty. Two or more rows are left as they are.
                case "FPRICE":
                    price = Convert.ToDecimal(View.Model.GetValue("FPRICE"));
                    View.Model.BeginIniti();
                    amount = Kingdee.BOS.Core.Util.FieldFormatterUtil.MathRound(price * itemQty, RoundType, _amountDecimal);
                    View.Model.SetValue("FAMOUNT", amount);
                    if (expenseObj.Count == 0)
                    {
                        Model.CreateNewEntryRow(entity, 0);
                        Model.SetValue(FEXPENSEID, _materCostId, 0);
                        Model.SetValue(FEXPAmount, amount, 0);
                    }
                    else if (expenseObj.Count == 1)
                    {
                        if (expenseObj[0]["EXPENSEID"] == null)
                        {
                            Model.SetValue(FEXPENSEID, _materCostId, 0);
                        }
                        Model.SetValue(FEXPAmount, amount, 0);
                    }
                    View.Model.EndIniti();
                    View.UpdateView(FExpEntity);
                    View.UpdateView("FAMOUNT");
                    break;
                // Amount edit: price = round(amount / qty, priceDecimal), e.g. 10 / 3 = 3.33 at 2
                // decimals. The grid is treated as in the price case.
                case "FAMOUNT":
                    amount = Convert.ToDecimal(View.Model.GetValue("FAMOUNT"));
                    View.Model.BeginIniti();
                    price = Kingdee.BOS.Core.Util.FieldFormatterUtil.MathRound(amount / itemQty, RoundType, priceDecimal);
                    View.Model.SetValue("FPRICE", price);
                    if (expenseObj.Count == 0)
                    {
                        Model.CreateNewEntryRow(entity, 0);
                        Model.SetValue(FEXPENSEID, _materCostId, 0);
                        Model.SetValue(FEXPAmount, amount, 0);
                    }
                    else if (expenseObj.Count == 1)
                    {
                        if (expenseObj[0]["EXPENSEID"] == null)
                        {
                            Model.SetValue(FEXPENSEID, _materCostId, 0);
                        }
                        Model.SetValue(FEXPAmount, amount, 0);
                    }
                    View.Model.EndIniti();
                    View.UpdateView(FExpEntity);
                    View.UpdateView("FPRICE");
                    break;
                // Expense amount edit: a single row with no item gets the default item. With
                // several rows, an edited row with no item is reset to 0 and a message is shown,
                // and the totals are left unchanged.
                case "FEXPENAMOUNT":
                    View.Model.BeginIniti();
                    if (expenseObj.Count == 1)
                    {
                        if (expenseObj[0]["EXPENSEID"] == null)
                        {
                            Model.SetValue(FEXPENSEID, _materCostId, 0);
                        }
                    }
                    else if (expenseObj.Count > 1 && (row >= 0 && expenseObj.Count >= row + 1))
                    {
                        if (expenseObj[row]["EXPENSEID"] == null || Convert.ToInt64(expenseObj[row]["EXPENSEID_ID"]) == 0)
                        {
                            expenseObj[row]["ExpenAmount"] = 0;
                            View.ShowMessage(ResManager.LoadKDString("费用项目为空，请重新输入！", "003043000000493", SubSystemType.FIN));
                            View.Model.EndIniti();
                            View.UpdateView(FExpEntity);
                            return;
                        }
                    }
                    // The header amount becomes the sum of all grid rows and the price is derived
                    // from it; for example, rows of 6 and 4 with qty 4 give amount 10 and price
                    // 2.5.
                    amount = expenseObj.Sum(a => Convert.ToDecimal(a["ExpenAmount"]));
                    price = Kingdee.BOS.Core.Util.FieldFormatterUtil.MathRound(amount / itemQty, RoundType, priceDecimal);
                    Model.SetValue("FAMOUNT", amount);
                    Model.SetValue("FPRICE", price);
                    View.Model.EndIniti();
                    View.UpdateView(FExpEntity);
                    View.UpdateView("FPRICE");
                    View.UpdateView("FAMOUNT");
                    break;
            }
        }

    }
}
