/*
 * Runs the purchase invoice to inbound stock cross-check (articulation) screen. OnSetBusinessInfo
 * and OnSetLayoutInfo merge the entry fields and grid columns of the HS_Hook_Stock form into this
 * form, so they must run in that order. Filter dialogs then load payable rows and inbound stock
 * rows into two DataTables, and SetEntryData copies them into the FDebitEntry and FCreditEntry
 * grids row by row. Grid edits are written back into those tables, which are the only source for
 * validation, the hook service request and the local write-back after a successful hook. Row i of
 * a grid always stands for row i of its table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.Exceptions;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.ServiceHelper;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 采购发票与入库单钩稽
    /// </summary>
    public class PurchaseCrossCheckEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 采购发票单
        /// </summary>
        const string FHHOOKCHECKBOX = "FHHookCheckBox";// （应付单）钩稽勾选
        /// <summary>
        /// Field keys of the debit grid's editable columns. DataChanged matches e.Field.Key against
        /// them exactly, so they must equal the keys of the fields merged in from the template.
        /// </summary>
        const string FHARTICULATIONQTY = "FHArticulationQty";// （应付单）钩稽数量

        const string FHARTICULATIONAMOUNT = "FHArticulationAmount";// （应付单）钩稽金额
       
        /// <summary>
        /// 入库单
        /// </summary>
        const string FSSTOCKCHECKBOX = "FSStockCheckBox";// （入库单）钩稽勾选
        /// <summary>
        /// Credit-grid counterparts of the debit keys above, matched the same way in DataChanged.
        /// </summary>
        const string FSARTICULATIONQTY = "FSArticulationQty";// （入库单）钩稽数量
        const string FSARTICULATIONAMOUNT = "FSArticulationAmount";// （入库单）钩稽金额

        /// <summary>
        /// Row index last clicked or double-clicked in each grid, keyed "FDebitEntry" and
        /// "FCreditEntry". ShowBill uses it to index the matching DataTable. It is null until
        /// AfterBindData creates it, and a side resets to 0 whenever that side is reloaded.
        /// </summary>
        Dictionary<string, int> _dictEntryBillId;
        /// <summary>
        /// Id of the hook log returned by the last successful hook. 0 means there is none, and
        /// ShowBill then opens the log list without a filter.
        /// </summary>
        long _iBookId = 0;
        /// <summary>
        /// Parameter object passed to ArticulationServiceHelper.GetDataTable. It carries the
        /// select-field lists, the column maps, the option flags and the bill key of the current
        /// query.
        /// </summary>
        ArticulationParameters _dictParameters = new ArticulationParameters();
        /// <summary>
        ///（应付单）和（入库单）没有勾稽的字段Dictionary
        /// </summary>
        Dictionary<string, string> _dictDebit;
        /// <summary>
        /// Maps the logical names used by this plug-in (FNoArticulationQty, FPrice, EntryId, ...)
        /// to the column names of _dtDataCredit. _dictDebit does the same for _dtDataDebit. Both
        /// are filled in AfterBindData.
        /// </summary>
        Dictionary<string, string> _dictCredit;

        /// <summary>
        /// （应付单）和（入库单）的钩稽数据
        /// </summary>
        DataTable _dtDataDebit;
        /// <summary>
        /// Null until a filter has loaded data. The columns FCheckBox and FCheckOk are kept as
        /// "1"/"0" strings, so every Select filter here compares them with quoted '1' or '0'.
        /// </summary>
        DataTable _dtDataCredit;

        /// <summary>
        /// Copies of the HS_Hook_Stock metadata. They are set in OnSetBusinessInfo and read by
        /// OnSetLayoutInfo, which therefore depends on that call having run first.
        /// </summary>
        BusinessInfo _funcInfo;
        LayoutInfo _funcLayoutinfo;

        /// <summary>
        /// 重新定义
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            // Template form whose entries 1 and 2 supply the fields and columns of the payable and
            // stock grids. SetEntryData relies on that same index pairing.
            FormMetadata formMetadata = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.GetFormMetaData(this.View.Context, "HS_Hook_Stock");

            // Fields are added to the object returned by CreateCopy, not to the open parameter's
            // BusinessInfo itself.
            BusinessInfo funfo = (BusinessInfo)ObjectUtils.CreateCopy(this.View.OpenParameter.FormMetaData.BusinessInfo);

            _funcInfo = (BusinessInfo)ObjectUtils.CreateCopy(formMetadata.BusinessInfo);
            _funcLayoutinfo = (LayoutInfo)ObjectUtils.CreateCopy(formMetadata.GetLayoutInfo());

            // Builds a comma-prefixed field list for the service query. For template fields
            // FCheckBox, FBillNo and FQty the result is ",FBillNo,FQty". The three editing columns
            // are left out of the list.
            string strField = "";
            foreach (Field fieldentry in _funcInfo.Entrys[1].Fields)
            {
                funfo.Add(fieldentry);
                if ( (fieldentry.PropertyName != "FCheckBox") && (fieldentry.PropertyName != "FArticulationQty") && (fieldentry.PropertyName != "FArticulationAmount"))
                {
                    strField = strField + "," + fieldentry.FieldName;
                }		
            }
            _dictParameters.DebitSelectField = strField;
            strField = "";
            // Same pass over template entry 2, the stock side, producing CreditSelectField.
            foreach (Field fieldentry in _funcInfo.Entrys[2].Fields)
            {
                funfo.Add(fieldentry);
                if ((fieldentry.PropertyName != "FCheckBox") && (fieldentry.PropertyName != "FArticulationQty") && (fieldentry.PropertyName != "FArticulationAmount"))
                {
                    strField = strField + "," + fieldentry.FieldName;
                }
            }
            _dictParameters.CreditSelectField = strField;
            // Service rules are taken from the template's own entries, so the merged entries
            // follow the template's behaviour rather than this form's.
            funfo.Entrys[1].EntityServiceRules = formMetadata.BusinessInfo.Entrys[1].EntityServiceRules;
            funfo.Entrys[2].EntityServiceRules = formMetadata.BusinessInfo.Entrys[2].EntityServiceRules;

            // Both the form and the bill business info are replaced with the merged object so the
            // grids can bind the added fields.
            e.BusinessInfo = funfo;
            e.BillBusinessInfo = funfo;
        }
        /// <summary>
        /// 重新布局
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            // The appearances of both template entries are added into one layout copy. The grids
            // are then rebuilt from it, because their columns do not exist in this form's own
            // layout.
            LayoutInfo funlayout = (LayoutInfo)ObjectUtils.CreateCopy(this.View.OpenParameter.FormMetaData.GetLayoutInfo());
            EntityAppearance entityappear = _funcLayoutinfo.GetEntityAppearance("FCreditEntry");

            foreach (ControlAppearance appear in entityappear.Layoutinfo.Appearances)
            {
                funlayout.Add(appear);
            }

            e.LayoutInfo = funlayout;
            e.BillLayoutInfo = funlayout;

            //重新创建列
            EntryGrid egrid = this.View.GetControl<EntryGrid>("FCreditEntry");
            // CreateDyanmicList regenerates the grid's columns from the merged appearance; without
            // it the added fields would have no columns.
            egrid.CreateDyanmicList(funlayout.GetEntityAppearance("FCreditEntry"));

            // The debit pass adds to the same funlayout, so the second assignment to e.LayoutInfo
            // hands over the same object, now holding both entries.
            entityappear = _funcLayoutinfo.GetEntityAppearance("FDebitEntry");

            foreach (ControlAppearance appear in entityappear.Layoutinfo.Appearances)
            {
                funlayout.Add(appear);
            }

            e.LayoutInfo = funlayout;
            e.BillLayoutInfo = funlayout;

            //重新创建列
            egrid = this.View.GetControl<EntryGrid>("FDebitEntry");
            egrid.CreateDyanmicList(funlayout.GetEntityAppearance("FDebitEntry"));

        }
        /// <summary>
        /// 绑定数据后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // The column maps must exist before any DataChanged, Articulation or check runs, since
            // all of them index these dictionaries.
            _dictDebit = GetNoArticulationField("AP_Payable");
            _dictCredit = GetNoArticulationField("STK_V_INSTOCK");
            _dictParameters.DictDebitField = _dictDebit;
            _dictParameters.DictCreditField = _dictCredit;

            // Both grids start with row 0 as the remembered row.
            _dictEntryBillId = new Dictionary<string, int>();
            _dictEntryBillId["FDebitEntry"] = 0;
            _dictEntryBillId["FCreditEntry"] = 0;
            // Loads the saved options first. If none are stored, the option flags keep their
            // default values.
            GetOptionValue();

            // Tells the data service which comparison is being run. IsRelatedGetData false marks a
            // normal, unrelated query.
            _dictParameters.ArticulationType = "InvoiceVsStock";
            _dictParameters.IsRelatedGetData = false;

            //启用单元格双击事件
            this.View.GetControl<EntryGrid>("FDebitEntry").SetFireDoubleClickEvent(true);
            this.View.GetControl<EntryGrid>("FCreditEntry").SetFireDoubleClickEvent(true);
        }
        /// <summary>
        /// 表格行双击
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            // Any grid key other than FCreditEntry, compared without regard to case, is treated as
            // the debit grid.
            if (e.Key.Equals("FCreditEntry", StringComparison.OrdinalIgnoreCase))
            {
                _dictEntryBillId["FCreditEntry"] = e.Row;
            }
            else
            {
                _dictEntryBillId["FDebitEntry"] = e.Row;
            }
            //弹出单据
            ShowBill(e.Key);

            
        }
        /// <summary>
        /// 数据发生改变
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            // Mirrors grid edits into the backing DataTable, which later steps read instead of the
            // grid.
            decimal decAmount = 0;
            decimal decArticulationQty = 0;
            decimal decQty = 0;
            switch (e.Field.Key)
            {
                case FHHOOKCHECKBOX:// （应付单）钩稽勾选
                    // Edits that arrive before any data has been loaded are ignored.
                    if (this._dtDataDebit == null)
                    {
                        return;
                    }
                    // Stored as "1"/"0" so that the FCheckBox='1' filters in the check and hook
                    // steps match the row.
                    _dtDataDebit.Rows[e.Row]["FCheckBox"] = Convert.ToBoolean(e.NewValue) ? "1" : "0";
                    break;
                case FHARTICULATIONQTY: // （应付单）钩稽数量
                    if (this._dtDataDebit == null)
                    {
                        return;
                    }
                    // Caps the entered quantity at the row's unhooked quantity and derives the
                    // amount. Example with unhooked 10 and price 5: entering 12 gives quantity 10
                    // and the full unhooked amount, entering -3 gives 0 and 0, and entering 4
                    // gives 4 × 5 = 20. When the unhooked quantity is 0, any nonzero entry is
                    // capped to 0.
                    decQty = Convert.ToDecimal(e.NewValue);
                    decArticulationQty =Convert.ToDecimal(_dtDataDebit.Rows[e.Row][_dictDebit["FNoArticulationQty"]]);
                    if (Math.Abs(decQty) > Math.Abs(decArticulationQty))
                    {
                        _dtDataDebit.Rows[e.Row]["FArticulationQty"] = decArticulationQty.ToString();
                        this.View.Model.SetValue(FHARTICULATIONQTY, decArticulationQty, e.Row);
                        // At the cap the amount is the remaining unhooked amount rather than
                        // quantity × price, so the whole balance is taken.
                        decAmount =Convert.ToDecimal(_dtDataDebit.Rows[e.Row][_dictDebit["FNoArticulationAmount"]]);
                    }
                    else if ((decArticulationQty > 0 && decQty < 0) || (decArticulationQty < 0 && decQty > 0))
                    {
                        _dtDataDebit.Rows[e.Row]["FArticulationQty"] = 0;
                        this.View.Model.SetValue(FHARTICULATIONQTY, 0, e.Row);
                        decAmount = 0;
                    }
                    else
                    {
                        _dtDataDebit.Rows[e.Row]["FArticulationQty"] = decQty.ToString();
                        decAmount = decQty * Convert.ToDecimal(_dtDataDebit.Rows[e.Row][_dictDebit["FPrice"]]);
                    }
                    // The amount goes to both the table and the grid, keeping row i of each in
                    // step.
                    _dtDataDebit.Rows[e.Row]["FArticulationAmount"] = decAmount.ToString();
                    this.View.Model.SetValue(FHARTICULATIONAMOUNT, decAmount, e.Row);
                    break;
                case FSSTOCKCHECKBOX:// （入库单）钩稽勾选
                    if (this._dtDataCredit == null)
                    {
                        return;
                    }
                    _dtDataCredit.Rows[e.Row]["FCheckBox"] = Convert.ToBoolean(e.NewValue) ? "1" : "0";
                    break;
                case FSARTICULATIONQTY:// （入库单）钩稽数量
                    if (this._dtDataCredit == null)
                    {
                        return;
                    }
                    // Same capping and sign rule as the debit side, using the stock columns from
                    // _dictCredit. Example with unhooked -6 and price 2: entering -2 gives an
                    // amount of -4.
                    decQty = Convert.ToDecimal(e.NewValue);
                    decArticulationQty = Convert.ToDecimal(_dtDataCredit.Rows[e.Row][_dictCredit["FNoArticulationQty"]]);
                    if (Math.Abs(decQty) > Math.Abs(decArticulationQty))
                    {
                        _dtDataCredit.Rows[e.Row]["FArticulationQty"] = decArticulationQty.ToString();
                        this.View.Model.SetValue(FSARTICULATIONQTY, decArticulationQty, e.Row);
                        decAmount = Convert.ToDecimal(_dtDataCredit.Rows[e.Row][_dictCredit["FNoArticulationAmount"]]);
                    }
                    else if ((decArticulationQty > 0 && decQty < 0) || (decArticulationQty < 0 && decQty > 0))
                    {
                        _dtDataCredit.Rows[e.Row]["FArticulationQty"] = 0;
                        this.View.Model.SetValue(FSARTICULATIONQTY, 0, e.Row);
                        decAmount = 0;
                    }
                    else
                    {
                        _dtDataCredit.Rows[e.Row]["FArticulationQty"] = decQty.ToString();
                        decAmount = decQty * Convert.ToDecimal(_dtDataCredit.Rows[e.Row][_dictCredit["FPrice"]]);
                    }
                    _dtDataCredit.Rows[e.Row]["FArticulationAmount"] = decAmount.ToString();
                    this.View.Model.SetValue(FSARTICULATIONAMOUNT, decAmount, e.Row);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 工具条
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            switch (e.BarItemKey)
            {
                // Re-filter only empties both grids and tables; new data comes from the two filter
                // buttons.
                case "tbReFilter":// （过滤）
                    ClearEntryData();
                    break;
                case "tbInvoiceFilter":// （应付单）过滤
                    ShowFilter("AP_Payable");
                    break;
                case "tbStorageFilter":// （入库单）过滤
                    ShowFilter("STK_V_INSTOCK");
                    break;
                case "tbSelectItem":// 选项
                    ShowVoucherOption();
                    break;
                case "tbArticulation":// 钩稽
                    // The hook runs only when the check returns true. When the check returns false
                    // because the quantities differ, its Yes callback calls Articulation itself.
                    if ( ArticulationCheck())
                    {
                        Articulation();
                    }
                    break;
                case "tbArticulationLog":// 钩稽日志
                    // "HS_HookSearch" is neither grid key, so ShowBill takes its hook-log branch.
                    ShowBill("HS_HookSearch");
                    break;
                case "tbIVBill":// 关联发票
                    // Opens the payable bill of the row last clicked in the debit grid.
                    ShowBill("FDebitEntry");
                    break;
                case "tbStockBill":// 关联入库
                    ShowBill("FCreditEntry");
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 表格行单击
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            // Remembers the clicked row so the 关联发票/关联入库 buttons open the bill for the current
            // row.
            if (e.Key.Equals("FCreditEntry", StringComparison.OrdinalIgnoreCase))
            {
                _dictEntryBillId["FCreditEntry"] = e.Row;
            }
            else
            {
                _dictEntryBillId["FDebitEntry"] = e.Row;
            }
        }
        /// <summary>
        /// 钩稽
        /// </summary>
        /// <returns></returns>
        private bool Articulation()
        {
            // Builds the hook request. HandArticulation and FStrictlyMatch are flags, and
            // FDebitEntry and FCreditEntry hold dictionaries that map 0, 1, 2, ... to the selected
            // rows in Select order.
            bool bResult = true;
            JSONObject json = new JSONObject();
            json.Add("HandArticulation", true);//手工钩稽
            json.Add("FStrictlyMatch", this._dictParameters.StrictlyMatch);

            int i = 0;
            #region （应付单）钩稽记录
            Dictionary<int, IxbeNo.FIN.Core.Invoice> dictInvoice = new Dictionary<int, Invoice>();//钩稽记录
            if (this._dtDataDebit != null)
            {
                // A row is sent only when it is ticked and has a nonzero hook quantity. Ticked
                // rows with quantity 0 are skipped.
                DataRow[] DebitRows = this._dtDataDebit.Select(string.Format("{0}='1' and {1}<>0",
                    "FCheckBox", "FArticulationQty"));
                foreach (DataRow rDebit in DebitRows)
                {
                    IxbeNo.FIN.Core.Invoice tmpInvoice = new IxbeNo.FIN.Core.Invoice();
                    // Settle org, entry id and price are read through the column map, while
                    // FBillTypeID, FID and the hook columns are read by their literal names.
                    tmpInvoice.SettleOrg = Convert.ToInt64(rDebit[_dictDebit["FSettleOrgId"]]);
                    tmpInvoice.BillType = Convert.ToString(rDebit["FBillTypeID"]);
                    tmpInvoice.InterID = Convert.ToInt64(rDebit["FID"]);
                    tmpInvoice.EntryID = Convert.ToInt64(rDebit[_dictDebit["EntryId"]]);
                    tmpInvoice.HookQty = Convert.ToDecimal(rDebit["FArticulationQty"]);
                    tmpInvoice.HookAmount = Convert.ToDecimal(rDebit["FArticulationAmount"]);
                    tmpInvoice.InvoicePrice = Convert.ToDecimal(rDebit[_dictDebit["FPrice"]]);
                    dictInvoice.Add(i++, tmpInvoice);
                }
            }
            #endregion
            #region （入库单）钩稽记录
            // Keys restart at 0 for the stock dictionary.
            i = 0;
            Dictionary<int, StockBill> dictStock = new Dictionary<int, StockBill>();//钩稽记录
            if (this._dtDataCredit != null)
            {
                DataRow[] CreditRows = this._dtDataCredit.Select(string.Format("{0}='1' and {1}<>0",
                    "FCheckBox", "FArticulationQty"));
                foreach (DataRow rCredit in CreditRows)
                {
                    IxbeNo.FIN.Core.StockBill tmpStock = new IxbeNo.FIN.Core.StockBill();
                    tmpStock.SettleOrg = Convert.ToInt64(rCredit[_dictCredit["FSettleOrgId"]]);
                    tmpStock.BillType = Convert.ToString(rCredit["FBillTypeID"]);
                    tmpStock.InterID = Convert.ToInt64(rCredit["FID"]);
                    tmpStock.EntryID = Convert.ToInt64(rCredit[_dictCredit["EntryId"]]);
                    tmpStock.HookQty = Convert.ToDecimal(rCredit["FArticulationQty"]);
                    tmpStock.HookAmount = Convert.ToDecimal(rCredit["FArticulationAmount"]);
                    tmpStock.CostFactors = "";
                    dictStock.Add(i++, tmpStock);
                }
            }
            #endregion

            json.Add("FDebitEntry", dictInvoice);
            json.Add("FCreditEntry", dictStock);
            JSONObject result = IxbeNo.FIN.HS.ServiceHelper.HookServiceHelper.PurchaseHook(this.Context, json);

            OperateResultCollection operateResults = new OperateResultCollection();

            // A value that does not parse leaves bResult false, so it is handled as a failure.
            bool.TryParse(result.Get("bHookSucceed").ToString(), out bResult);
            if (!bResult)
            {
                // On failure the log id is cleared so the log button shows the whole list. Each
                // error string becomes one result titled 钩稽.
                _iBookId = 0;
                List<string> errorinfo = (List<string>)result.Get("HookErrorInfo");
                foreach (string s in errorinfo)
                {
                    OperateResult operateResult = new OperateResult();
                    operateResult.Message = s;
                    operateResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal;
                    operateResult.SuccessStatus = false;
                    operateResult.Name = ResManager.LoadKDString("钩稽", "003043000000748", SubSystemType.FIN);
                    operateResults.Add(operateResult);
                }

            }
            else
            {
                // Even when the hook succeeds, a failed costing step is reported. It uses the same
                // HookErrorInfo list, titled 核算, and the grids are not refreshed.
                bool.TryParse(result.Get("bCalSucceed").ToString(), out bResult);
                if (!bResult)
                {
                    _iBookId = 0;
                    List<string> errorinfo = (List<string>)result.Get("HookErrorInfo");
                    foreach (string dd in errorinfo)
                    {
                        OperateResult operateResult = new OperateResult();
                        operateResult.Message = dd;
                        operateResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal;                           
                        operateResult.SuccessStatus = false;
                        operateResult.Name = ResManager.LoadKDString("核算", "003043000000751", SubSystemType.FIN);
                        operateResults.Add(operateResult);
                    }
                }
                else
                {
                    // Success keeps the new log id for the log button and shows the log number in
                    // the message.
                    long.TryParse(result.Get("hookLogID").ToString(), out _iBookId);
                    string strBillNo = result.Get("hookLogNumber").ToString();
                    OperateResult operateResult = new OperateResult();
                    operateResult.Message = string.Format(ResManager.LoadKDString("钩稽成功，生成钩稽日志{0}!", "003043000000754", SubSystemType.FIN), strBillNo);

                    operateResult.MessageType = MessageType.InstantMessage;

                    operateResult.SuccessStatus = true;
                    operateResult.Name = ResManager.LoadKDString("钩稽", "003043000000748", SubSystemType.FIN);
                    operateResults.Add(operateResult);

                    // The local unhooked balances are reduced first. Only then are both grids
                    // rebuilt from the tables so they show the new balances.
                    ArticulationAntiWrite();

                    this.SetEntryData("AP_Payable", this._dtDataDebit);
                    this.SetEntryData("STK_V_INSTOCK", this._dtDataCredit);
                }
            }
            // Results are shown in every outcome. The return value is the last flag parsed.
            this.View.ShowOperateResult(operateResults, "BOS_BatchTips");
            return bResult;
        }
        /// <summary>
        /// 钩稽后反写
        /// </summary>
        private void  ArticulationAntiWrite()
        {
            // For each ticked row with a nonzero hook quantity, subtracts the hooked quantity and
            // amount from the unhooked columns, then zeroes the hook columns. Example: unhooked
            // 10/50 hooked 4/20 becomes 6/30 with hook 0/0. The tick stays, but the row no longer
            // matches the <>0 filter. This is reached only after ArticulationCheck has confirmed
            // both tables are loaded.
            DataRow[] DebitRows = this._dtDataDebit.Select(string.Format("{0}='1' and {1}<>0",
                        "FCheckBox", "FArticulationQty"));
            foreach (DataRow rDebit in DebitRows)
            {
                 rDebit[_dictDebit["FNoArticulationQty"]] = Convert.ToDecimal(rDebit[_dictDebit["FNoArticulationQty"]]) - Convert.ToDecimal(rDebit["FArticulationQty"]);
                 rDebit[_dictDebit["FNoArticulationAmount"]] = Convert.ToDecimal(rDebit[_dictDebit["FNoArticulationAmount"]]) - Convert.ToDecimal(rDebit["FArticulationAmount"]);
                 rDebit["FArticulationQty"] = 0;
                 rDebit["FArticulationAmount"] = 0;
            }
            DataRow[] CreditRows = this._dtDataCredit.Select(string.Format("{0}='1' and {1}<>0",
                        "FCheckBox", "FArticulationQty"));
            foreach (DataRow rCredit in CreditRows)
            {
                rCredit[_dictCredit["FNoArticulationQty"]] = Convert.ToDecimal(rCredit[_dictCredit["FNoArticulationQty"]]) - Convert.ToDecimal(rCredit["FArticulationQty"]);
                rCredit[_dictCredit["FNoArticulationAmount"]] = Convert.ToDecimal(rCredit[_dictCredit["FNoArticulationAmount"]]) - Convert.ToDecimal(rCredit["FArticulationAmount"]);
                rCredit["FArticulationQty"] = 0;
                rCredit["FArticulationAmount"] = 0;
            }
        }
        /// <summary>
        /// 钩稽检查
        /// </summary>
        /// <returns></returns>
        private bool ArticulationCheck()
        {
            // Hooking is refused until inventory costing (HS) has finished initialising for the
            // main org of the current org.
            long orgid = base.Context.CurrentOrganizationInfo.ID;
            long maginOrgid = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetMainOrgIDBySubOrgID(base.Context, orgid);
            if (!IxbeNo.FIN.ServiceHelper.CommonServiceHelper.IsEndInit(base.Context, "HS", maginOrgid))
            {
                this.View.ShowMessage(ResManager.LoadKDString("存货核算模块还未结束初始化，请先结束初始化！", "003043000000757",
                  SubSystemType.FIN), Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                return false;
            }
            bool bResult = true;
            OperateResultCollection operateResults = new OperateResultCollection();
            #region 检查
            // Counts the rows to be hooked on each side. A null table counts as 0.
            int dnCheckboxSelectRow = 0;
            if (_dtDataDebit != null)
            {
                DataRow[] DebitRows = this._dtDataDebit.Select(string.Format("{0}='1' and {1}<>0",
                        "FCheckBox", "FArticulationQty"));
                dnCheckboxSelectRow = DebitRows.Length;
            }

            int cnCheckboxSelectRow = 0;
            if (this._dtDataCredit != null)
            {
                DataRow[] CreditRows = this._dtDataCredit.Select(string.Format("{0}='1' and {1}<>0",
                        "FCheckBox", "FArticulationQty"));
                cnCheckboxSelectRow = CreditRows.Length;
            }

            // Nothing selected on either side stops here with a notice.
            if (dnCheckboxSelectRow == 0 && cnCheckboxSelectRow == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("未选择勾稽记录！", "003043000000760", SubSystemType.FIN),
                    Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                return false;
            }
            //（应付单）和（入库单）都必须绑定数据才能勾稽
            if (_dtDataDebit == null || _dtDataCredit == null)
            {
                OperateResult operateResult = new OperateResult();
                operateResult.Message = ResManager.LoadKDString("单向勾稽数据不合法！", "003043000000763", SubSystemType.FIN);
                operateResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal;
                operateResult.SuccessStatus = false;
                operateResults.Add(operateResult);

                this.View.ShowOperateResult(operateResults, "BOS_BatchTips");
                return false;
            }

            #region (应付单)必录数据是否满足（入库单）要求
            // Each selected payable row must have at least one selected stock row with the same
            // settle org, supplier, currency and material. The payable currency is compared with
            // the stock column FSETTLECURRID. Matched rows on both sides are marked FCheckOk "1".
            DataRow[] DebitRows1 = this._dtDataDebit.Select(string.Format("{0}='1' and {1}<>0",
                        "FCheckBox", "FArticulationQty"));
            foreach (DataRow rDebit in DebitRows1)
            {
                #region 结算组织、供应商、币别、物料必须相同才可互相钩稽
                DataRow[] dataRows = this._dtDataCredit.Select(string.Format("{0}='1' and FSettleOrgId={1} and FSUPPLIERID={2} and FSETTLECURRID={3} and FMATERIALID={4} and {5}<>0", 
                    "FCheckBox", rDebit[_dictDebit["FSettleOrgId"]].ToString(),
                    rDebit[_dictDebit["FSUPPLIERID"]].ToString(),
                    rDebit[_dictDebit["FCURRENCYID"]].ToString(),
                    rDebit[_dictDebit["FMATERIALID"]].ToString(),
                    "FArticulationQty"));
                if (dataRows.Length == 0)
                {
                    // An error is added only for a payable row not already marked as matched.
                    if (rDebit["FCheckOk"].ToString() == "0")
                    {
                        OperateResult operateResult = new OperateResult();
                        operateResult.Message = string.Format(ResManager.LoadKDString("应付单{0}所属结算组织、物料、币别、供应商，在选择的入库单中没有对应的单据!", "003043000000766", SubSystemType.FIN), rDebit["FBillNo"]);
                        operateResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal;
                        operateResult.SuccessStatus = false;
                        operateResult.Name = rDebit["FBillNo"].ToString();
                        operateResults.Add(operateResult);
                    }               
                }
                else
                {
                    rDebit["FCheckOk"] = "1";
                    foreach (DataRow rr in dataRows)
                    {
                        rr["FCheckOk"] = "1";
                    }
                    
                }
                #endregion

            }
            #endregion
            #region (入库单)必录数据是否满足（应付单）要求
            // Only stock rows left unmatched by the first pass are checked. They are compared
            // against payable rows still unmatched, so a stock row with no partner yields an
            // error.
            DataRow[] CreditRows1 = this._dtDataCredit.Select(string.Format("{0}='1'  and {1}<>0 and {2}='0'", "FCheckBox", "FArticulationQty", "FCheckOk"));
            foreach (DataRow rCredit in CreditRows1)
            {
                #region 结算组织、供应商、币别、物料必须相同才可互相钩稽
                // The debit filter uses the literal FCURRENCYID column, the payable-side name
                // given by _dictDebit.
                DataRow[] dataRows = this._dtDataDebit.Select(string.Format("{0}='1' and {1}='0' and FSettleOrgId={2} and FSUPPLIERID={3} and FCURRENCYID={4} and FMATERIALID={5} and {6}<>0",
                    "FCheckBox", "FCheckOk", rCredit[_dictCredit["FSettleOrgId"]].ToString(),
                    rCredit[_dictCredit["FSUPPLIERID"]].ToString(),
                    rCredit[_dictCredit["FCURRENCYID"]].ToString(),
                    rCredit[_dictCredit["FMATERIALID"]].ToString(),
                    "FArticulationQty"));
                if (dataRows.Length == 0)
                {
                    if (rCredit["FCheckOk"].ToString() == "0")
                    {
                        OperateResult operateResult = new OperateResult();
                        operateResult.Message = string.Format(ResManager.LoadKDString("入库单{0}所属核算组织、物料、币别、供应商，在选择的入库单中没有对应的单据!", "003043000000769",
                          SubSystemType.FIN), rCredit["FBillNo"]);
                        operateResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal;
                        operateResult.Name = rCredit["FBillNo"].ToString();
                        operateResult.SuccessStatus = false;
                        operateResults.Add(operateResult);
                    }

                }
                else
                {
                    rCredit["FCheckOk"] = "1";
                    foreach (DataRow rr in dataRows)
                    {
                        rr["FCheckOk"] = "1";
                    }
                }
                #endregion

            }
            #endregion


            // Clears FCheckOk on all selected rows so the next check starts from "0", and totals
            // the hook quantities of each side.
            decimal decDebit=0;
            decimal decCredit = 0;
            DataRow[] DebitRows2 = this._dtDataDebit.Select(string.Format("{0}='1' and {1}<>0", "FCheckBox", "FArticulationQty"));
            foreach (DataRow rDebit in DebitRows2)
            {
                // 加恢复标志
                rDebit["FCheckOk"] = "0";
                decDebit += Convert.ToDecimal(rDebit["FArticulationQty"]);           
            }
            DataRow[] CreditRows2 = this._dtDataCredit.Select(string.Format("{0}='1' and {1}<>0", "FCheckBox", "FArticulationQty"));
            foreach (DataRow rCredit in CreditRows2)
            {
                // 加恢复标志
                rCredit["FCheckOk"] = "0";
                decCredit += Convert.ToDecimal(rCredit["FArticulationQty"]);
            }

            // Matching errors stop the hook before the quantity totals are compared.
            if (operateResults.Count > 0)
            {
                this.View.ShowOperateResult(operateResults, "BOS_BatchTips");
                return false;
            }
            // Unequal totals, for example payable 10 against stock 8, ask for confirmation. The
            // method returns false so BarItemClick does not hook, and choosing Yes calls
            // Articulation from the callback.
            if (decCredit != decDebit)
            {
                 bResult = false;
                 this.View.ShowMessage(
                     ResManager.LoadKDString("应付单和入库单要钩稽的数量不一致，是否继续？","003043000000772", SubSystemType.FIN), 
                     MessageBoxOptions.YesNo, (result) =>
                     {
                          if (result.Equals(MessageBoxResult.Yes))
                          {
                              Articulation();                              
                          }
                     }, string.Empty,
                     Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);  
            }
            return bResult;
            #endregion
        }
        /// <summary>
        /// 弹出单据
        /// </summary>
        /// <param name="strEntryKey"></param>
        private void ShowBill(string strEntryKey)
        {
            string strValue = "";
            string strBillKey = "";
            // The remembered row index selects the DataTable row whose FID is opened as a payable
            // bill in view mode. This works because grid row i is table row i.
            if (strEntryKey.Equals("FDebitEntry"))
            {
                strBillKey = "AP_Payable";
                if (_dtDataDebit != null && _dtDataDebit.Rows.Count != 0)
                {
                    strValue = _dtDataDebit.Rows[_dictEntryBillId[strEntryKey]]["FID"].ToString();
                }
                else
                {
                    this.View.ShowMessage(ResManager.LoadKDString("没有选择应付单据！","003043000000775",
                        SubSystemType.FIN), Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                    return ;
                }
            }
            else if (strEntryKey.Equals("FCreditEntry"))
            {
                // Stock-side counterpart, opening STK_V_INSTOCK with the credit row's FID.
                strBillKey = "STK_V_INSTOCK";
                if (_dtDataCredit != null && _dtDataCredit.Rows.Count != 0)
                {
                    strValue = _dtDataCredit.Rows[_dictEntryBillId[strEntryKey]]["FID"].ToString();
                }
                else
                {
                    this.View.ShowMessage(ResManager.LoadKDString("没有选择库存单据！","003043000000778",
                        SubSystemType.FIN), Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                    return;
                }
            }
            else//钩稽日志
            {
                // Any other key opens the hook-log list. It is filtered to the last log only when
                // a hook has succeeded since the last filter.
                strValue = _iBookId.ToString();
                ListShowParameter listShowParameter = new ListShowParameter();

                listShowParameter.FormId = "HS_HookSearch";
                listShowParameter.ParentPageId = this.View.PageId;
                listShowParameter.MultiSelect = false;

                if (_iBookId != 0)
                {
                    listShowParameter.ListFilterParameter.Filter = string.Format("FId={0}", strValue);
                }
                listShowParameter.IsShowApproved = true;

                // A new PageId each time opens a separate list page, and the cache id follows it.
                listShowParameter.PageId = Guid.NewGuid().ToString();
                listShowParameter.OpenStyle.CacheId = listShowParameter.PageId;
                listShowParameter.IsLookUp = false;

                this.View.ShowForm(listShowParameter);
                return;
            }

            // An empty FID opens nothing.
            if (strValue != "")
            {
                BillShowParameter Parameter = new BillShowParameter();
                Parameter.PKey = strValue.ToString();
                Parameter.FormId = strBillKey;
                Parameter.Status = OperationStatus.VIEW;
                this.View.ShowForm(Parameter);
            }
        }
        /// <summary>
        /// 解锁单据字段
        /// </summary>
        /// <param name="strBillKey"></param>
        /// <param name="row"></param>
        private void UnlockField(string strBillKey, int row)
        {
            // AP_Payable selects the debit-grid editors. Any other key selects the credit-grid
            // ones.
            if (strBillKey.Equals("AP_Payable"))
            {
                this.View.GetFieldEditor("FHHOOKCHECKBOX", row).Enabled = true;// （应付单）钩稽勾选
                this.View.GetFieldEditor("FHARTICULATIONQTY", row).Enabled = true;// （应付单）钩稽数量
            }
            else
            {
                this.View.GetFieldEditor("FSSTOCKCHECKBOX", row).Enabled = true;// （入库单）钩稽勾选
                this.View.GetFieldEditor("FSARTICULATIONQTY", row).Enabled = true;// （入库单）钩稽数量
            }
        }
        /// <summary>
        ///  显示过滤条件界面
        /// </summary>
        private void ShowFilter(string strBillKey, bool bReFilter=false)
        {
            // The filter dialog belongs to the bill being queried. A bill with no filter form of
            // its own uses BOS_OrgIsolationFilter.
            FormMetadata formMetadata = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.GetFormMetaData(this.View.Context, strBillKey);
            BusinessInfo billInfo = formMetadata.BusinessInfo;
            ListFilterShowParameter showParameter = new ListFilterShowParameter();

            string text = billInfo.GetForm().FilterObject;
            if (string.IsNullOrWhiteSpace(text))
            {
                text = "BOS_OrgIsolationFilter";
            }

            showParameter.BillFormId = billInfo.GetForm().Id;
            showParameter.FormId = text;
            showParameter.ParentPageId = View.PageId;
            // The bill key is part of the page id, so the payable and stock filters get distinct
            // pages.
            showParameter.PageId = View.PageId + "_Filter" + strBillKey;
            showParameter.OpenStyle.ShowType = ShowType.Modal;

            View.ShowForm(showParameter, (formResult) =>
            {
                object returnData = formResult.ReturnData;
                // Only a FilterParameter result reloads data. Any other return value leaves the
                // grids as they are.
                if (returnData is FilterParameter)
                {
                    // New data makes the old log id and the remembered row of this side stale, so
                    // both are reset.
                    _iBookId = 0;//重新获取数据，钩稽日志ID赋空值
                    if (strBillKey.Equals("AP_Payable"))
                    {
                        _dictEntryBillId["FDebitEntry"] = 0;
                    }
                    else
                    {
                        _dictEntryBillId["FCreditEntry"] = 0;
                    }
                    _dictParameters.IsRelatedGetData = false;
                    GetBillData((FilterParameter)returnData, strBillKey);

                    // With bReFilter the stock side is emptied after the payable load.
                    if (bReFilter)
                    {
                        this._dtDataCredit = null;
                        this.View.Model.DeleteEntryData("FCreditEntry");
                        _dictEntryBillId["FCreditEntry"] = 0;
                    }
                    // After a payable filter, when a link option is set, the stock side is also
                    // loaded with the same filter. IsRelatedGetData true marks that query as
                    // related to the payable rows.
                    if (strBillKey.Equals("AP_Payable") && _dictParameters.ArticulationOption != "")
                    {
                        _dictEntryBillId["FCreditEntry"] =0;
                        _dictParameters.IsRelatedGetData = true;
                        GetBillData((FilterParameter)returnData, "STK_V_INSTOCK");
                    }
                }
            });
        }
        /// <summary>
        /// 清空单据数据
        /// </summary>
        private void ClearEntryData()
        {
            // With the tables set to null, later edits are ignored and the check reports that
            // nothing is selected.
            this.View.Model.DeleteEntryData("FDebitEntry");
            this.View.Model.DeleteEntryData("FCreditEntry");
            this._dtDataDebit = null;
            this._dtDataCredit = null;
        }
        /// <summary>
        /// 钩稽选项
        /// </summary>
        void GetOptionValue()
        {
            List<SelectorItemInfo> list = new List<SelectorItemInfo>();
            list.Add(new SelectorItemInfo("FOption"));

            // Options are stored under the fixed key HS_ArticulationOption.
            string strKey = "HS_ArticulationOption";
            HSOptionObject HSoption = null;
            try
            {
                HSoption = BusinessDataServiceHelper.LoadSingle(this.Context,
                   strKey, HSOptionObject.HSOptionObjectType) as HSOptionObject;
            }
            catch (ORMArgInvalidException)
            {
                //忽略查询主键不存在时的异常
            }
            catch (Exception ce)
            {
                throw ce;
            }
            // With no stored options, the flags in _dictParameters keep their previous values.
            if (HSoption == null || string.IsNullOrEmpty(HSoption.Option))
            {
                return;
            }
            // Option holds a JSON array of Key/Value items; GetKeyValue looks up the three flags
            // in it.
            JSONArray json = new JSONArray(HSoption.Option);
            this._dictParameters.AutomaticSelectBill = (bool)GetKeyValue(json, "FAutomaticSelectBill");
            this._dictParameters.SelectJoinBill = (bool)GetKeyValue(json, "FSelectJoinBill");
            this._dictParameters.StrictlyMatch = (bool)GetKeyValue(json, "FStrictlyMatch");
        }
        /// <summary>
        /// 根据Key取选项值
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        object GetKeyValue(JSONArray lst, string Key)
        {
            object value;
            // Returns the Value of the first item whose Key equals the requested key, ignoring
            // case. For example, "FStrictlyMatch" matches an item keyed "fstrictlymatch". It
            // returns null when no item matches.
            foreach (Dictionary<string, object> item in lst)
            {
                if (item["Key"].ToString().Equals(Key.ToLowerInvariant(), StringComparison.OrdinalIgnoreCase))
                {
                    value = item["Value"];
                    return value;
                }
            }
            return null;
        }
        private void ShowVoucherOption()
        {
            DynamicFormShowParameter dParam = new DynamicFormShowParameter();
            dParam.FormId = "HS_ArticulationOption";
            dParam.OpenStyle.ShowType = ShowType.Modal;

            // Options are reloaded whenever the option dialog closes, whatever it returns.
            View.ShowForm(dParam, (result) =>
            {
                GetOptionValue();
            });
        }
        /// <summary>
        /// 写入（应付单）和（入库单）的单据数据
        /// </summary>
        /// <param name="strBillKey"></param>
        /// <param name="dt"></param>
        private void SetEntryData(string strBillKey, DataTable dt)
        {
            // Entry 1 is the payable grid and entry 2 the stock grid, matching the order set up in
            // OnSetBusinessInfo. The grid is emptied before it is refilled.
            Entity emtity = new Entity();
            if (strBillKey.Equals("AP_Payable"))
            {
                emtity = this.View.BusinessInfo.Entrys[1];
                this.View.Model.DeleteEntryData("FDebitEntry");
            }
            else
            {
                emtity = this.View.BusinessInfo.Entrys[2];
                this.View.Model.DeleteEntryData("FCreditEntry");
            }
            int i = 0;
            this.View.Model.BeginIniti();
            // One grid row is created per table row in table order, which gives the row i ↔ row i
            // pairing that DataChanged, ShowBill and Articulation rely on. Each field reads the
            // table column named by its PropertyName.
            foreach (DataRow row in dt.Rows)
            {
                this.View.Model.CreateNewEntryRow(emtity, i);
                foreach (Field filed in emtity.Fields)
                {
                    // Checkbox columns hold "1"/"0" in the table and become true/false in the
                    // grid.
                    if (filed.FieldType == 175)// 复选框
                    {
                        this.View.Model.SetValue(filed.Key,
                            row[filed.PropertyName].ToString() == "1", i);
                    }
                    else if (filed.FieldType == 61)// 日期
                    {
                        // Dates are shown as yyyy-MM-dd. A non-DateTime value, such as DBNull,
                        // becomes an empty string.
                        this.View.Model.SetValue(filed.Key,
                            row[filed.PropertyName] is DateTime ? ((DateTime)row[filed.PropertyName]).ToString("yyyy-MM-dd") : "", i);
                    }
                    else
                    {
                        this.View.Model.SetValue(filed.Key, row[filed.PropertyName], i);
                    }
                }
                i++;
            }
            this.View.Model.EndIniti();
            // UpdateView redraws the grid once all rows have been set.
            this.View.UpdateView(emtity.Key);
        }
        /// <summary>
        /// 取基础数据
        /// </summary>
        /// <param name="filterdata"></param>
        void GetBillData(FilterParameter filterdata, string strBillKey)
        {
            // BillKey tells the service which bill to query. The returned table replaces the
            // previous one for that side, so unsaved ticks and quantities there are dropped.
            _dictParameters.BillKey = strBillKey;
            DataTable dt = ArticulationServiceHelper.GetDataTable(this.Context, filterdata, _dictParameters);

            if (strBillKey.Equals("AP_Payable"))
            {
                this._dtDataDebit = dt;
            }
            else
            {
                this._dtDataCredit = dt;
            }
            SetEntryData(strBillKey, dt);
        }
        /// <summary>
        /// 没有钩稽的字段
        /// </summary>
        /// <returns></returns>
        Dictionary<string,string> GetNoArticulationField(string strBillKey)
        {
            // Maps this plug-in's logical names to each bill's columns. The unhooked quantity and
            // amount come from FUNHOOKQTY/FUNHOOKAMOUNTFOR on payables and
            // FUNJOINQTY/FUNJOINAMOUNT on stock. The currency is FCURRENCYID on payables and
            // FSETTLECURRID on stock.
            Dictionary<string, string> dictField = new Dictionary<string, string>();
            if (strBillKey.Equals("AP_Payable"))
            {
                dictField["FNoArticulationQty"] = "FUNHOOKQTY";
                dictField["FNoArticulationAmount"] = "FUNHOOKAMOUNTFOR";
                dictField["EntryId"] = "FEntityDetail_FEntryId";
                dictField["FPrice"] = "FBASICUNITPRICEFOR";
                dictField["FBillNo"] = "FBillNo";
                dictField["FAcctgOrgId"] = "FMAINORGID";
                dictField["FSUPPLIERID"] = "FSUPPLIERID";
                dictField["FCURRENCYID"] = "FCURRENCYID";
                dictField["FMATERIALID"] = "FMATERIALID";
                dictField["FSettleOrgId"] = "FSettleOrgId";
            }
            else
            {
                dictField["FNoArticulationQty"] = "FUNJOINQTY";
                dictField["FNoArticulationAmount"] = "FUNJOINAMOUNT";
                dictField["EntryId"] = "FInStockEntry_FEntryId";
                dictField["FPrice"] = "FBaseUnitPrice";
                dictField["FBillNo"] = "FBillNo";        
                dictField["FAcctgOrgId"]="FMAINORGID";
                dictField["FSUPPLIERID"] = "FSUPPLIERID";
                dictField["FCURRENCYID"] = "FSETTLECURRID";
                dictField["FMATERIALID"] = "FMATERIALID";   
                dictField["FSettleOrgId"] = "FSettleOrgId";
                // FOWNERID is mapped only on the stock side.
                dictField["FOWNERID"] = "FOWNERID";
            }
            return dictField;
        }
    }
}
