/*
 * Maintains outsourced-receipt cost lines for one accounting system, accounting org and accounting
 * policy in a selected year and period, as an editable grid. On open, the dimensions come from the
 * parent view or from defaults. A saved filter scheme or the filter dialog then fills the header
 * through BindHead and reloads the rows through BindEntry. Each row's expense object is cached in
 * _fees, keyed by source bill form and source entry id. Grid edits, the expense maintenance dialog
 * and spreadsheet import all rewrite those cached objects through UpdateExpenseList and push the
 * totals back into the grid. Save sends the cached objects to the service. A network lock per
 * dimension and period, together with _checkPeriod, _cbEndInited and each row's FHooked value,
 * decides which cells and buttons stay enabled.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.Core.Util;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 委外入库成本计算
    /// </summary>
    public class OutSrcInStockCalEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// These keys are consts rather than fields because FAcctgSystemID, FACCTGORGID and
        /// FACCTPOLICYID are used as case labels in DataChanged, GetFilter and CheckBaseData. Those
        /// switches compare against the upper-cased field key, so the values must stay upper case
        /// for the cases to match.
        /// </summary>
        private const String FAcctgSystemID = "FACCTGSYSTEMID";
        private const String FACCTGORGID = "FACCTGORGID";
        private const String FACCTPOLICYID = "FACCTPOLICYID";
        private const String FMaterialAmount = "FMaterialAmount";
        private const String FMaterialPrice = "FMaterialPrice";
        private const String FFeePrice = "FFeePrice";
        private const String FFeeAmount = "FFeeAmount";
        private const String FAmount = "FAmount";

        /// <summary>
        /// Fee cache. The outer key is the source bill form id and the inner key is the source
        /// entry id. BindEntryRow fills it, and a value is null when the service row carried no
        /// expense entry. BindEntry clears it on every reload, and it is also cleared when the
        /// policy is emptied. The grid amounts are derived from these objects, and Save sends them
        /// to the service, so the cache is the data of record for this view.
        /// </summary>
        private Dictionary<String, Dictionary<long, OutSrcInStockCalObject>> _fees = new Dictionary<String, Dictionary<long, OutSrcInStockCalObject>>();
        /// <summary>
        /// Set when the user answers No in the UpdateFees prompt. The DataChanged raised by writing
        /// the old value back then finds the flag, resets it and skips the fee update once.
        /// </summary>
        private bool _cancleSetAmountFlag;
        private int selectYear;
        private int selectPeriod;
        private String FCURRENCYID = "FCURRENCYID";
        private String FPERIOD = "FPERIOD";
        private String FAMOUNT_LC = "FAMOUNT_LC";

        private String FEntity = "FEntity";
        private String FIsChanged = "FIsChanged";
        /// <summary>
        /// Turned off around writes the code makes itself (loading rows, BindingFees,
        /// UpdateRowDataByReturn). While it is off, UpdateFeesFromDataChanged, UpdateMaterialEx and
        /// UpdateProcessEx ignore the amounts being pushed in, instead of rebuilding _fees from
        /// them.
        /// </summary>
        private bool _isUpdateExpenseDic = true;
        private String FSrcBillID = "FSrcBillID";
        private String FSrcBillEntryID = "FSrcBillEntryID";
        private String FBILLTYPEID = "FBILLTYPEID";
        private String FBusinessType = "FBusinessType";
        private String FBILLNO = "FBILLNO";
        private String FMATERIALID = "FMATERIALID";
        private String FLOTNO = "FLOTNO";
        private String FASSIPROPERTYID = "FASSIPROPERTYID";
        private String FUNITID = "FUNITID";
        private String FBASEQTY = "FBASEQTY";
        private String FPrice = "FPrice";
        private String FACCTGRANGEID = "FACCTGRANGEID";
        private String FOwnerID = "FOwnerID";
        private String FStockOrgID = "FStockOrgID";
        private String FStockID = "FStockID";
        private String FSTOCKPLACEID = "FSTOCKPLACEID";
        private String FSUPPLIERID = "FSUPPLIERID";
        private String FOutSrcNo = "FOutSrcNo";
        /// <summary>
        /// Set by EntityRowClick when the clicked row is locked. EntityRowDoubleClick reads it to
        /// avoid opening the expense dialog on that row.
        /// </summary>
        private bool _curRowIsDisabled;
        /// <summary>
        /// True when the accounting policy calculates by expense item. Loaded in BindEntry, it
        /// switches export, import, fee merging and the sum check on Save between per-item lists
        /// and the single default material and process ids.
        /// </summary>
        private bool _isCalExp;
        /// <summary>
        /// Default process and material expense ids, loaded in BindEntry. When the policy does not
        /// calculate by item, every amount is filed under one of these two ids.
        /// </summary>
        private long _processCostId;
        private long _materialCostId;
        private String HS_OutSrcInStockCalEntry = "HS_OutSrcInStockCalEntry";
        private Entity _eneity;
        private Dictionary<long, String> _expenseTypeDic;
        /// <summary>
        /// Result of CheckCBEndInited for the current dimensions, set in BindHead. While it is
        /// true, import and grid edits do not overwrite material amounts, and the material editors
        /// are disabled.
        /// </summary>
        private bool _cbEndInited;
        /// <summary>
        /// Amount precision. Replaced by the currency's precision in AfterBindData and used with
        /// RoundType for every MathRound of imported or derived amounts.
        /// </summary>
        private int _amountDecimal = 2;
        private int PriceDecimal = 6;
        protected BOSEnums.Enu_RoundType RoundType { get; set; }
        // 本次变更过行的单据
        public HashSet<String> haveChangedRowList = new HashSet<string>();
        /// <summary>
        /// SQL condition fragment built by GetFilterFormSql and passed to the service by BindEntry
        /// and BindExportData. paramfilter holds the filter string of the same FilterParameter.
        /// </summary>
        private String filter = "";
        private String paramfilter;
        private IResourceServiceProvider _serviceProvider;
        private List<ColumnField> columnFields;
        /// <summary>
        /// True when the selected year and period are not earlier than the current inventory period
        /// (see CheckPeriod). It gates fee editing, the toolbar and the expense button.
        /// </summary>
        private bool _checkPeriod;
        /// <summary>
        /// Expense number to expense id map, built at each import from all BD_Expense records.
        /// Check uses it to resolve FExpenseNo.
        /// </summary>
        protected Dictionary<string, long> _expNumberIdDict;

        // 退料单据指单据类型为：生产退料单、采购退料单。
        protected HashSet<String> ReturnBillFormSet { get; set; }

        /// <summary>
        /// Set by a block paste. The next toolbar click strips empty grid rows before running its
        /// action.
        /// </summary>
        bool isBlockPast = false;
        private bool _checkRestockByEdit;// 退料数据是否修改后影响成本（修改原单）
        bool isFromWorkbench = false;

        /// <summary>
        /// Result of CheckCanClearPURMaterialData, set in BindHead. While it is true, rows whose
        /// FMRMODE is "B" are skipped on Save and get special handling in DisableBillForMat.
        /// </summary>
        bool clearMaterialData = false;
        /// <summary>
        /// Caches the grid entity and the expense type map (expense id to type code) before any row
        /// is bound. Handlers use _eneity to read the grid collection, and UpdateFees, BindingFees
        /// and BindEntryRow use the map to tell process fees from material fees.
        /// </summary>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            _eneity = this.View.Model.BusinessInfo.GetEntity(FEntity);
            _expenseTypeDic = OutSrcInStockCalServiceHelper.GetExpenseTypes(Context);
        }

        /// <summary>
        /// Reads the header currency once the data is bound. It derives the amount precision, the
        /// price precision and the rounding mode that every later MathRound and price division in
        /// this class depends on.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            //获取核算精度
            PriceDecimal = 6;
            long CurrencyID = Model.GetValue<long>(FCURRENCYID, 0, 0);
            _amountDecimal = CommonServiceHelper.GetCurrencyDecimal(base.Context, CurrencyID);
            // The ref overload receives the price precision. PriceDecimal is reset to 6 just
            // before, so each bind starts from the same value that the call may adjust.
            CommonServiceHelper.GetCurrencyDecimal(base.Context, CurrencyID, ref PriceDecimal);
            RoundType = CurrencyServiceHelper.GetCurrencyRoundType(Context, CurrencyID);

            // Applies the column choice from the last filter before the system and org fields are
            // locked for editing.
            ShowColumns();
            FinUtil.FINStdLockField(this.View, new string[] { FAcctgSystemID, FACCTGORGID });
        }

        /// <summary>
        /// Filled in BeforeExportData and read by BindExportData and GetHeaders. The
        /// auxiliary-property export columns therefore exist only after BeforeExportData has run.
        /// </summary>
        private List<Field> auxFilds = new List<Field>();
        private String auxFlexDisplay = string.Empty;
        /// <summary>
        /// Sets default header values for a new form. When a parent view exists, its open
        /// parameters can supply the accounting system, org and policy ids. A missing or unparsable
        /// value leaves 0. Remaining zeros are then filled in the order org, system, policy,
        /// because the default policy lookup needs both the org and the system. The period is set
        /// first, then the three ids and the currency are written between BeginIniti and EndIniti,
        /// and the view is refreshed.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            long orgId = 0, acctSysId = 0, acctPolicyId = 0;
            isFromWorkbench = false;
            //从成本工作台进入该界面，设置默认值
            IDynamicFormView parentDynamicFormView = this.View.ParentFormView;
           
            if (parentDynamicFormView != null)
            {
                object customParameters = parentDynamicFormView.OpenParameter.GetCustomParameter("acctSystemID");
                if (customParameters != null)
                {
                    Int64.TryParse(customParameters.ToString(), out acctSysId);
                }
                customParameters = parentDynamicFormView.OpenParameter.GetCustomParameter("finOrgID");
                if (customParameters != null)
                {
                    Int64.TryParse(customParameters.ToString(), out orgId);
                }
                customParameters = parentDynamicFormView.OpenParameter.GetCustomParameter("acctPolicyId");
                if (customParameters != null)
                {
                    Int64.TryParse(customParameters.ToString(), out acctPolicyId);
                }
                //是否从会计工作台调用此界面（进入界面的效果不同）                
                isFromWorkbench = Convert.ToBoolean(this.View.OpenParameter.GetCustomParameter("isFromWorkbench", false));

            }

            if (orgId == 0)
            {
                //从主组织单元取会计主体
                orgId = CommonServiceHelper.GetMainOrgIDBySubOrgID(base.Context, Convert.ToInt64(View.Context.CurrentOrganizationInfo.ID));
            }
            if (acctSysId == 0)
            {
                //获取默认的核算体系
                acctSysId = CommonServiceHelper.GetDefaultAccountSystemID(base.Context);
            }
            if (acctPolicyId == 0)
            {
                //获取会计政策
                acctPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(base.Context, orgId, acctSysId);
            }
            SetYearPeriod(acctPolicyId, acctSysId, orgId);

            View.Model.BeginIniti();
            this.View.Model.SetValue(FAcctgSystemID, acctSysId);
            this.View.Model.SetValue(FACCTGORGID, orgId);
            this.View.Model.SetValue(FACCTPOLICYID, acctPolicyId);
            this.BindCurrency(acctPolicyId);
            View.Model.EndIniti();
            View.UpdateView();
        }

        /// <summary>
        /// Loads data as soon as the model exists. Filtrate without the click flag tries the saved
        /// scheme or the workbench filter first and shows the dialog only when neither gives a
        /// filter.
        /// </summary>
        public override void AfterCreateModelData(EventArgs e)
        {
            base.AfterCreateModelData(e);
            Filtrate();
        }

        /// <summary>
        /// Before dispatching any toolbar action, a pending block paste is settled. Rows the helper
        /// treats as empty by SrcBillEntryID are removed, so Save, Refresh and the other actions do
        /// not see pasted blank rows.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            //点击按钮后 刷新视图 所有已经更换的单据需要重新计算
            if (this.isBlockPast)
            {
                isBlockPast = false;
                var _curModelEntryDynamicObject = this.Model.GetEntityDataObject(_eneity);
                CommonBusinessUtils.RemoveEmptyRowOnDynamicObjs(_curModelEntryDynamicObject, "SrcBillEntryID");
                View.UpdateView(FEntity);
            }

            // Keys are upper-cased, so the configured item keys such as tbSave or tbExpense match
            // these labels regardless of case.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBSAVE":
                    {
                        // 检查用户操作权限，如果为查看状态则弹出提示信息并返回
                        LicenseVerifier.CheckViewOnlyOperation(
                            this.Context,
                            ResManager.LoadKDString("保存", "003043000000283", SubSystemType.GL));
                        UpdateSrcBill();
                        break;
                    }
                case "TBFILTER":
                    {
                        Filtrate(true);
                        break;
                    }
                case "TBREFRESH":
                    {
                        RefreshEntry();
                        break;
                    }
                case "TBEXPENSE":
                    {
                        // 检查用户操作权限，如果为查看状态则弹出提示信息并返回
                        LicenseVerifier.CheckViewOnlyOperation(
                            this.Context,
                            ResManager.LoadKDString("成本维护", "003043000028625", SubSystemType.GL));
                        // Opens the expense dialog for the current row, the same path a
                        // double-click takes.
                        MaintainExpense(this.View.Model.GetEntryCurrentRowIndex(FEntity));
                        break;
                    }
                case "TBVIEWBILL":
                    {
                        ShowBill();
                        break;
                    }
                // Only the permission check runs here. The rows of an import arrive through
                // BeforeImportData.
                case "TBIMPORT":
                    {
                        // 检查用户操作权限，如果为查看状态则弹出提示信息并返回
                        LicenseVerifier.CheckViewOnlyOperation(
                            this.Context,
                            ResManager.LoadKDString("引入", "003043000030624", SubSystemType.GL));
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Routes grid edits. A material or fee amount change first recomputes the row total, then
        /// updates the cached fees through UpdateFeesFromDataChanged, which may prompt. A material
        /// change also records return-bill rows. A policy change reloads everything for the new
        /// policy, and an empty policy clears the grid and the cache.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key.ToUpperInvariant())
            {
                case "FMATERIALAMOUNT":
                    {
                        SetFAmountValue(e.Row);
                        inputHaveUpdateBill(e.Row);
                        // The lambda ignores its argument and always acts on the row of this
                        // event.
                        this.UpdateFeesFromDataChanged(e, _isCalExp, (a) => this.UpdateMaterialEx(e.Row));
                        break;
                    }
                case "FFEEAMOUNT":
                    {
                        SetFAmountValue(e.Row);
                        this.UpdateFeesFromDataChanged(e, _isCalExp, (a) => this.UpdateProcessEx(e.Row));
                        break;
                    }
                case "FAMOUNT":
                    {
                        View.InvokeFieldUpdateService(FAmount, e.Row);
                        break;
                    }
                case FACCTPOLICYID:
                    {
                        // AcctPolicyID reads the header object, so 0 means the policy field was
                        // cleared. In that case the grid and _fees are emptied instead of
                        // reloaded.
                        if (AcctPolicyID != 0)
                        {

                            this.SetYearPeriod(AcctPolicyID, AcctSysID, AcctOrgID);
                            this.BindCurrency(AcctPolicyID);
                            // The expense maintenance button is enabled only for policies that
                            // calculate by expense item.
                            if (!CommonServiceHelper.GetIsCalByExpenItem(Context, AcctPolicyID))
                            {
                                this.View.GetMainBarItem("tbExpense").Enabled = false;
                            }
                            else
                            {
                                this.View.GetMainBarItem("tbExpense").Enabled = true;
                            }
                            RefreshEntry();
                        }
                        else
                        {
                            View.Model.DeleteEntryData(FEntity);
                            _fees.Clear();
                        }
                        break;
                    }
            }

        }
        /// <summary>
        /// Records a manually edited return-bill row under the key "formId_entryId", for example
        /// "PUR_MRB_1001". This is the same key format BindEntryRow and UpdateSrcBill use. Only
        /// rows of forms in ReturnBillFormSet are recorded, and only while the restock-by-edit
        /// parameter is on. On Save, a recorded row gets IsRestockByEdit set.
        /// </summary>
        void inputHaveUpdateBill(int row)
        {
            if (_checkRestockByEdit)
            {
                SetRetBillFormSet();
                string srcEntryID = Model.GetValue<string>(FSrcBillEntryID, row, "0");
                string billForm = Model.GetValue<string>("FSrcBillType", row, "");
                string rowSort = string.Format("{0}_{1}", billForm, srcEntryID);
                if (!haveChangedRowList.Contains(rowSort) && ReturnBillFormSet.Contains(billForm))
                {
                    haveChangedRowList.Add(rowSort);
                }
            }
        }

        /// <summary>
        /// Builds ReturnBillFormSet lazily. With the restock-by-edit parameter on, the set holds
        /// the two return bill form ids. With it off, the set stays empty, so every later call
        /// rebuilds an empty set. Once the set has entries, later calls leave it unchanged.
        /// </summary>
        protected void SetRetBillFormSet()
        {
            if (ListUtils.IsEmpty(ReturnBillFormSet))
            {
                ReturnBillFormSet = new HashSet<string>();
                if (_checkRestockByEdit)
                {
                    ReturnBillFormSet.Add("PUR_MRB");
                    ReturnBillFormSet.Add("PRD_RetStock");
                }
            }
        }

        /// <summary>
        /// Keeps the service provider that OpenFilterByNextEntryScheme needs to read the saved
        /// filter scheme.
        /// </summary>
        public override void OnInitializeService(InitializeServiceEventArgs e)
        {
            base.OnInitializeService(e);
            _serviceProvider = e.ServiceProvider;
        }
        /// <summary>
        /// The row total is the material amount plus the fee amount, with a null cell read as 0.
        /// For example, 120.50 material and 30 fee give 150.50.
        /// </summary>
        private void SetFAmountValue(int row)
        {
            var iMaterialAmount = Model.GetValue(FMaterialAmount, row);
            decimal materialAmount = iMaterialAmount == null ? 0 : Convert.ToDecimal(iMaterialAmount);
            var iFeeAmount = Model.GetValue(FFeeAmount, row);
            decimal feeAmount = iFeeAmount == null ? 0 : Convert.ToDecimal(iFeeAmount);
            Model.SetValue(FAmount, materialAmount + feeAmount, row);
        }
        /// <summary>
        /// Row form of the voucher check. It reads the row's source bill type and source bill id.
        /// </summary>
        bool CheckHasVch(int row)
        {
            object objSrcBillType = View.Model.GetValue("FSrcBillType", row);
            object objSrcBillLinkID = View.Model.GetValue(FSrcBillID, row);
            return CheckHasVch(objSrcBillType, objSrcBillLinkID);
        }
        /// <summary>
        /// Returns true when the source bill already has a voucher in any book of the current
        /// dimensions. A null bill type counts as having a voucher, so such rows are locked. A null
        /// id is checked as 0. When the dimensions have no book, the result is false. Otherwise
        /// every book id is collected, and a non-empty result from CheckBizBillHasVoucher means
        /// true.
        /// </summary>
        bool CheckHasVch(object objBillType, object objBillPkID)
        {
            if (objBillType == null)
            {
                return true;
            }
            String srcBillType = objBillType.ToString();
            long srcBillID = objBillPkID == null ? 0 : Convert.ToInt64(objBillPkID);

            long acctOrgId = AcctOrgID;
            long acctSysId = AcctSysID;
            long acctPolicyId = AcctPolicyID;
            DynamicObjectCollection acctBook = CommonServiceHelper.GetAcctBookData(base.Context, acctSysId, acctOrgId, acctPolicyId);
            if (acctBook == null || acctBook.Count == 0)
            {
                return false;
            }
            List<long> books = new List<long>();
            foreach (var drBookRow in acctBook)
            {
                books.Add(Convert.ToInt64(drBookRow["FBookID"]));
            }
            return !ListUtils.IsEmpty(CommonServiceHelper.CheckBizBillHasVoucher(base.Context, srcBillType, new List<long>() { srcBillID }, books));
        }
        /// <summary>
        /// Opens the source bill of the current row, scoped to the header dimensions. A row without
        /// a bill type, or with an empty or "0" bill id, does nothing.
        /// </summary>
        private void ShowBill()
        {
            if (this.View.Model.GetEntryRowCount(FEntity) > 0)
            {
                int row = this.View.Model.GetEntryCurrentRowIndex(FEntity);
                string SrcBillType = Convert.ToString(View.Model.GetValue("FSrcBillType", row));
                string SrcBillID = Convert.ToString(View.Model.GetValue(FSrcBillID, row));
                if (string.IsNullOrWhiteSpace(SrcBillType) || string.IsNullOrWhiteSpace(SrcBillID) || SrcBillID == "0")
                {
                    return;
                }
                CalDimension calDim = new CalDimension();
                calDim.AcctSystemId = this.AcctSysID;
                calDim.AcctOrgId = this.AcctOrgID;
                calDim.AcctPolicyId = this.AcctPolicyID;
                BaseFunction.ShowBill(this.Context, View, SrcBillType, SrcBillID, calDim);
            }
        }
        /// <summary>
        /// Gate in front of every fee update from a grid edit. A pending cancel flag is consumed
        /// and nothing else happens. While _isUpdateExpenseDic is off, nothing happens either.
        /// Otherwise a by-item policy goes through UpdateFees, which may ask the user, and any
        /// other policy applies the update at once.
        /// </summary>
        private void UpdateFeesFromDataChanged(DataChangedEventArgs e, bool isCalExp, Action<int> updateAction)
        {
            if (_cancleSetAmountFlag)
            {
                _cancleSetAmountFlag = false;
                return;
            }
            if (isCalExp && _isUpdateExpenseDic)
            {
                this.UpdateFees(e, updateAction);
            }
            else if (!isCalExp && _isUpdateExpenseDic)
            {
                updateAction.Invoke(e.Row);
            }
        }

        /// <summary>
        /// Chooses which expense ids the edited column summarizes. For the material amount, these
        /// are all ids whose type code is not "WW". For the fee amount, they are the ids whose type
        /// code is "WW". Any other key gets the single id 0. The choice is checked only when the
        /// row's cached object has an ExpenseAmount map. Without that map, the update is applied
        /// directly.
        /// </summary>
        private void UpdateFees(DataChangedEventArgs e, Action<int> updateAction)
        {

            IEnumerable<long> targetTypeExids = new List<long> { 0 };
            if (e.Field.Key.ToUpperInvariant() == "FMATERIALAMOUNT")
            {
                targetTypeExids = _expenseTypeDic.Where((a) => a.Value != "WW").Select((a) => a.Key);
            }
            else if (e.Field.Key.ToUpperInvariant() == "FFEEAMOUNT")
            {
                targetTypeExids = _expenseTypeDic.Where((a) => a.Value == "WW").Select((a) => a.Key);
            }
            int row = e.Row;
            string srcBillType = Convert.ToString(View.Model.GetValue("FSrcBillType", row));
            long entryID = Convert.ToInt64(Model.GetValue(FSrcBillEntryID, row));
            if ((_fees[srcBillType][entryID] != null) && (_fees[srcBillType].ContainsKey(entryID)))
            {
                if (_fees[srcBillType][entryID].ExpenseAmount != null)
                {
                    this.UpdateFees(e, updateAction, targetTypeExids, srcBillType, entryID);
                }
                else
                {
                    updateAction.Invoke(e.Row);
                }
            }
        }
        /// <summary>
        /// The update action files the whole edited amount under one default id. When more than one
        /// of the row's expense items belongs to the edited class, the item detail is about to be
        /// merged, so the user is asked first. For example, two material items 1001 and 1002 cause
        /// a prompt, while a single item does not. Yes runs the update later, in the callback. No
        /// sets the cancel flag and writes the old value back, so the DataChanged raised by that
        /// write is skipped.
        /// </summary>
        private void UpdateFees(DataChangedEventArgs e, Action<int> updateAction, IEnumerable<long> targetTypeExids, String srcBillType, long entryID)
        {

            if (_fees[srcBillType][entryID].ExpenseAmount.Keys.Intersect(targetTypeExids).Count() > 1)
            {
                this.View.ShowMessage(ResManager.LoadKDString("此修改将导致该类费用汇总与费用项目明细不同步，是否确定修改并将该类费用项目汇总?", "003043000010749", SubSystemType.GL),
                    MessageBoxOptions.YesNo, (result) =>
                {
                    if (result == MessageBoxResult.Yes)
                    {
                        updateAction.Invoke(e.Row);
                    }
                    else
                    {
                        this._cancleSetAmountFlag = true;
                        this.Model.SetValue(e.Field.Key, e.OldValue, e.Row);
                    }
                });
            }
            else
            {
                updateAction.Invoke(e.Row);
            }
        }

        /// <summary>
        /// Locks the row and the expense button when the selected period is closed for editing or
        /// the row's source bill has a voucher. Otherwise fee and material editors are enabled. The
        /// material editors are then narrowed again, so they stay open only when the period is not
        /// end-closed and the selected period is current or later.
        /// </summary>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            int curRowIndex = e.Row;
            if (!_checkPeriod || CheckHasVch(curRowIndex))
            {
                this.View.GetMainBarItem("tbExpense").Enabled = false;
                _curRowIsDisabled = true;
                DisableBill(false, curRowIndex);
            }
            else
            {
                this.View.GetMainBarItem("tbExpense").Enabled = true;
                _curRowIsDisabled = false;
                DisableBill(true, curRowIndex);
                DisableBillForMat(!_cbEndInited && _checkPeriod, curRowIndex);
            }
        }
        /// <summary>
        /// Locked rows, as decided on the last row click, do not open the expense dialog.
        /// </summary>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            if (_curRowIsDisabled)
            {
                return;
            }
            base.EntityRowDoubleClick(e);
            MaintainExpense(e.Row);
        }
        /// <summary>
        /// Applies the lookup filter from GetFilter. An empty filter cancels the lookup, which
        /// happens for the org field before a system is chosen. The accounting policy lookup is
        /// also cancelled when CheckBaseData reports no usable policy.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            string Filter = "";
            Filter = GetFilter(e.FieldKey.ToUpperInvariant());
            if (string.IsNullOrEmpty(Filter))
            {
                e.Cancel = true;
            }
            else
            {
                e.ListFilterParameter.Filter = Filter;
            }
            if (!CheckBaseData(e.FieldKey.ToUpperInvariant()))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Same filter for values typed as numbers. When GetFilter returns empty, the condition " 1
        /// = 2 " matches no record, so nothing can be entered.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            string Filter = "";
            Filter = GetFilter(e.BaseDataFieldKey.ToUpperInvariant());
            if (string.IsNullOrEmpty(Filter))
            {
                e.Filter = " 1 = 2 ";
            }
            else
            {
                e.Filter = Filter;
            }
        }

        //表格多行复制粘贴
        public override void FireEntityBlockPasting(EntityBlockPastingEventArgs e)
        {
            // Cleanup is deferred. BarItemClick removes empty rows on the next toolbar click.
            base.FireEntityBlockPasting(e);

            this.isBlockPast = true;
        }

        /// <summary>
        /// Releases the network lock of this view before the form closes.
        /// </summary>
        public override void FormClosed(FormClosedEventArgs e)
        {
            this.DeleteNetCtrl();
            base.FormClosed(e);
        }

        /// <summary>
        /// Prepares export. The auxiliary property's flex fields are read, excluding FOPCODE,
        /// together with its display format. These must be set before BindExportData and
        /// GetHeaders, which both read them to build the auxiliary columns.
        /// </summary>
        public override void BeforeExportData(BeforeExportDataArgs e)
        {
            base.BeforeExportData(e);
            RelatedFlexGroupField auxProp = View.Model.BusinessInfo.GetField(FASSIPROPERTYID) as RelatedFlexGroupField;//辅助属性字段
            auxFilds = auxProp.RelateFlexBusinessInfo.Entrys[0].Fields.Where(i => !i.FieldName.EqualsIgnoreCase("FOPCODE")).ToList();//得到辅助属性所有字段
            auxFlexDisplay = auxProp.FlexDisplayFormat.ToString();//辅助属性字段的呈现类型 POPUPBOX/COMBOX.
            e.DataSource = BindExportData();
            e.Headers = GetHeaders();
        }
        /// <summary>
        /// Exports what the service returns for the current dimensions, period and filter, not the
        /// grid rows. It returns null when any header id is 0 or when no rows come back.
        /// </summary>
        private List<DynamicObject> BindExportData()
        {
            if (AcctSysID == 0 || AcctOrgID == 0 || AcctPolicyID == 0)
            {
                return null;
            }
            DynamicObjectCollection entryData = OutSrcInStockCalServiceHelper.GetEntry(base.Context, AcctSysID, AcctOrgID, AcctPolicyID, selectYear, selectPeriod, filter, paramfilter);
            if (entryData == null || entryData.Count == 0)
            {
                return null;
            }
            //是否需要转换辅助属性字段
            bool isNeedUpdMatAux = false;

            // Collects the distinct non-zero auxiliary property ids and loads their field values
            // in one call. Rows with id 0 get no auxiliary values.
            List<long> lstAuxId = entryData.Where(i => Convert.ToInt64(i["FAuxPropId"]) != 0L).Select(o => o.GetValue<long>("FAuxPropId")).Distinct().ToList();//得到辅助属性ID
            List<string> fieldNames = auxFilds.Select(o => o.FieldName).Distinct().ToList();
            Dictionary<long, DynamicObject> auxPropDic = AuxPropCacheServiceHelper.GetAuxPropDetailValue(Context, lstAuxId, fieldNames);//通过辅助属性ID得到辅助属性的详情，最后以DynamicObject展示

            // All rows share the first row's type. Registering a property on it adds the new
            // export column to every row.
            DynamicObjectType type = entryData[0].DynamicObjectType;

            // POPUPBOX exports the auxiliary property as one joined column, FAuxPropId_Value. Any
            // other format exports one column per flex field, named FAuxPropId_ plus the field
            // name, matching the headers from GetHeaders.
            if (auxFlexDisplay.Equals("POPUPBOX"))
            {
                if (!type.Properties.Contains("FAuxPropId_Value"))
                {

                    type.RegisterSimpleProperty("FAuxPropId_Value", typeof(string), string.Empty);
                    isNeedUpdMatAux = true;
                }
            }
            else
            {
                foreach (string aux in fieldNames)
                {
                    if (!type.Properties.Contains(aux))
                    {
                        type.RegisterSimpleProperty(string.Format("FAuxPropId_{0}", aux), typeof(string), string.Empty);
                        isNeedUpdMatAux = true;
                    }
                }
            }

            List<DynamicObject> retObjs = new List<DynamicObject>();
            StringBuilder strAuxVal = new StringBuilder();

            // When columns were registered, the rows are copied with CreateCopy before values are
            // written. Otherwise the service rows are written directly.
            var newEntryData = isNeedUpdMatAux ? (DynamicObjectCollection)ObjectUtils.CreateCopy(entryData) : entryData;
            foreach (DynamicObject obj in newEntryData)
            {
                long iAuxPropId = Convert.ToInt64(obj["FAuxPropId"]);
                if (auxPropDic.ContainsKey(iAuxPropId))
                {
                    if (auxFlexDisplay.Equals("POPUPBOX"))
                    {
                        // Joins the field values with ";" after each non-blank value that is not
                        // the last field. For example, "Red" and "L" give "Red;L", a blank first
                        // value with "L" gives "L", and "Red" with a blank last value gives
                        // "Red;". The text is stored when the last field is reached.
                        var lastField = fieldNames[fieldNames.Count - 1];
                        strAuxVal.Clear();
                        //辅助属性中获取分割后的值
                        foreach (var itemField in fieldNames)
                        {
                            var curvalue = Convert.ToString(auxPropDic[iAuxPropId][itemField]);
                            strAuxVal.Append(curvalue);
                            if (itemField != lastField)
                            {
                                if (!string.IsNullOrWhiteSpace(curvalue))
                                    strAuxVal.Append(";");
                            }
                            else
                            {
                                obj["FAuxPropId_Value"] = strAuxVal.ToString();//最后确认，辅助属性器导出内容
                            }
                        }
                    }
                    else
                    {
                        foreach (string aux in fieldNames)
                        {
                            string newfield = "FAuxPropId_" + aux;
                            obj[newfield] = Convert.ToString(auxPropDic[iAuxPropId][aux]);
                        }
                    }
                }

                var ExpenseEntry = obj["ExpenseEntry"];
                OutSrcInStockCalObject expenseEntry = ExpenseEntry as OutSrcInStockCalObject;

                //从材料成本列表中获取材料费的数据
                HSCommonFunction.GetMaterialCostListFromExpenseData(expenseEntry, _isCalExp, this._materialCostId, true);
                // A row with no expense data is exported once, with expense id and amount 0. A
                // by-item policy expands the row into one row per expense item through AddObject.
                // Otherwise the row is exported once as it is.
                bool hasNoExpense = (expenseEntry == null || expenseEntry.ExpenseAmount == null || expenseEntry.ExpenseAmount.Count == 0);

                if (hasNoExpense)
                {
                    obj["facctsysexpenseid"] = 0;
                    obj["facctsysexpenseAmount"] = 0;
                    retObjs.Add(obj);
                }
                else if (_isCalExp)
                {
                    AddObject(retObjs, obj, expenseEntry);
                }
                else
                {
                    retObjs.Add(obj);
                }
            }
            return retObjs;
        }

        /// <summary>
        /// Writes one copy of the row per process item, then one per material item. An item is
        /// written only when its id is also in ExpenseAmount, which supplies its number and name.
        /// For example, process {5: 30} and material {7: 100} give two rows, flagged "1" and "0".
        /// An id present in both lists gives two rows, each with its own list's amount.
        /// </summary>
        private static void AddObject(List<DynamicObject> retObjs, DynamicObject obj, OutSrcInStockCalObject expenseEntry)
        {
            Tuple<decimal, string, string> item = null;
            foreach (var keyValue in expenseEntry.ProcessAmountList)
            {
                if (expenseEntry.ExpenseAmount.TryGetValue(keyValue.Key, out item))
                {
                    DynamicObject newObj = (ObjectUtils.CreateCopy(obj)) as DynamicObject;
                    newObj["facctsysexpenseid"] = keyValue.Key;
                    newObj["facctsysexpenseAmount"] = keyValue.Value;
                    newObj["fexpenseno"] = item.Item2;
                    newObj["fexpensename"] = item.Item3;
                    newObj["FIsProcessFee"] = "1";
                    retObjs.Add(newObj);
                }
            }
            if (expenseEntry.MaterialAmountList == null)
            {
                return;
            }
            foreach (var keyValue in expenseEntry.MaterialAmountList)
            {
                if (expenseEntry.ExpenseAmount.TryGetValue(keyValue.Key, out item))
                {
                    DynamicObject newObj = (ObjectUtils.CreateCopy(obj)) as DynamicObject;
                    newObj["facctsysexpenseid"] = keyValue.Key;
                    newObj["facctsysexpenseAmount"] = keyValue.Value;
                    newObj["fexpenseno"] = item.Item2;
                    newObj["fexpensename"] = item.Item3;
                    newObj["FIsProcessFee"] = "0";
                    retObjs.Add(newObj);
                }
            }
        }
        /// <summary>
        /// Builds the export columns. The FieldName values (FBILLNO, FSeq, FBaseUnitQTY and the
        /// price, amount or expense columns) are the ones CheckImportFile and the import routines
        /// look for. A file exported here therefore carries the column set that import requires for
        /// the same policy type.
        /// </summary>
        private List<ExcelField> GetHeaders()
        {
            List<ExcelField> retFields = new List<ExcelField>();
            retFields = new List<ExcelField>();
            var memdel1 = CommonServiceHelper.GetIsCalByExpenItem(Context, AcctPolicyID);
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("单据类型", "003043000010734", SubSystemType.GL),
                FieldName = "FBILLTYPEName"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("业务类型", "003043000000595", SubSystemType.GL),
                FieldName = "bizTypeName"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("退料方式", "003043000023068", SubSystemType.GL),
                FieldName = "FMRMODE"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("单据编号", "003043000010687", SubSystemType.GL),
                FieldName = "FBILLNO"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("单据行号", "003043000010750", SubSystemType.GL),
                FieldName = "FSeq"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("物料编号", "003043000010751", SubSystemType.GL),
                FieldName = "FMaterialNo"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("物料名称", "003043000010691", SubSystemType.GL),
                FieldName = "FMATERIALNAME"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("基本单位", "003043000010695", SubSystemType.GL),
                FieldName = "FUNITName"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("基本单位数量", "003043000010696", SubSystemType.GL),
                FieldName = "FBaseUnitQTY",
                ColumnType = Type.GetType("System.Decimal")
            });
            // A policy that does not calculate by item exports the material and process price and
            // amount pair. A by-item policy exports one expense item per row, with its number,
            // name, amount and process flag instead.
            if (!memdel1)
            {
                retFields.Add(new ExcelField
                {
                    Caption = ResManager.LoadKDString("材料费单价", "003043000010752", SubSystemType.GL),
                    FieldName = "FMaterialExpensePrice"
                });
                retFields.Add(new ExcelField
                {
                    Caption = ResManager.LoadKDString("材料费金额", "003043000010753", SubSystemType.GL),
                    FieldName = "FMaterialExpenseAmount",
                    ColumnType = Type.GetType("System.Decimal")
                });
                retFields.Add(new ExcelField
                {
                    Caption = ResManager.LoadKDString("加工费单价", "003043000010754", SubSystemType.GL),
                    FieldName = "FProcessExpensePrice"
                });
                retFields.Add(new ExcelField
                {
                    Caption = ResManager.LoadKDString("加工费金额", "003043000000838", SubSystemType.GL),
                    FieldName = "FProcessExpenseAmount",
                    ColumnType = Type.GetType("System.Decimal")
                });
                retFields.Add(new ExcelField
                {
                    Caption = ResManager.LoadKDString("单价", "003043000010697", SubSystemType.GL),
                    FieldName = "FExportPrice"
                });
                retFields.Add(new ExcelField
                {
                    Caption = ResManager.LoadKDString("金额", "003043000010698", SubSystemType.GL),
                    FieldName = "FExportAmount",
                    ColumnType = Type.GetType("System.Decimal")
                });
            }
            else
            {
                retFields.Add(new ExcelField
                {
                    Caption = ResManager.LoadKDString("费用项目编码", "003043000010705", SubSystemType.GL),
                    FieldName = "FExpenseNo"
                });
                retFields.Add(new ExcelField
                {
                    Caption = ResManager.LoadKDString("费用项目名称", "003043000010706", SubSystemType.GL),
                    FieldName = "FExpenseName"
                });
                retFields.Add(new ExcelField
                {
                    Caption = ResManager.LoadKDString("费用项目金额", "003043000010707", SubSystemType.GL),
                    FieldName = "facctsysexpenseAmount",
                    ColumnType = Type.GetType("System.Decimal")

                });

                retFields.Add(new ExcelField
                {
                    Caption = ResManager.LoadKDString("是否加工费", "003043000033566", SubSystemType.GL),
                    FieldName = "FIsProcessFee",
                    ColumnType = Type.GetType("System.Boolean")

                });
            }
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("物料属性", "003043000000841", SubSystemType.GL),
                FieldName = "materialProperty"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("存货类别", "003043000011123", SubSystemType.GL),
                FieldName = "matCatName"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("规格型号", "003043000010692", SubSystemType.GL),
                FieldName = "FMODEL"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("BOM版本", "003043000011124", SubSystemType.GL),
                FieldName = "FBomNumber"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("计划跟踪号", "003043000010742", SubSystemType.GL),
                FieldName = "FMTONO"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("批号", "003043000010693", SubSystemType.GL),
                FieldName = "FLOTNo"
            });
            // Mirrors the auxiliary columns that BindExportData registered for the same display
            // format.
            if (auxFlexDisplay.Equals("POPUPBOX"))
            {
                retFields.Add(new ExcelField
                {
                    Caption = ResManager.LoadKDString("辅助属性", "003043000010741", SubSystemType.GL),
                    FieldName = "FAuxPropId_Value"
                });

            }
            else
            {
                foreach (var itemField in auxFilds)
                {
                    retFields.Add(new ExcelField
                    {
                        Caption = string.Format("{0}", ((Field)itemField).ToString()),
                        FieldName = string.Format("FAuxPropId_{0}", itemField.FieldName)
                    });
                }
            }

            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("库存状态", "003043000010703", SubSystemType.GL),
                FieldName = "FSTOCKSTATUSNAME"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("采购订单号", "003043000011125", SubSystemType.GL),
                FieldName = "FPOOrderNo"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("业务日期", "003043000010702", SubSystemType.GL),
                FieldName = "FDate"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("货主编码", "003043000011126", SubSystemType.GL),
                FieldName = "FOwnerNumber"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("货主名称", "003043000011127", SubSystemType.GL),
                FieldName = "FOWNERName"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("仓库编码", "003043000011128", SubSystemType.GL),
                FieldName = "FStockNumber"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("仓库名称", "003043000010747", SubSystemType.GL),
                FieldName = "FStockName"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("核算范围编码", "003043000010699", SubSystemType.GL),
                FieldName = "FACCTGRANGENUMBER"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("核算范围名称", "003043000010700", SubSystemType.GL),
                FieldName = "FACCTGRANGENAME"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("库存组织编码", "003043000011129", SubSystemType.GL),
                FieldName = "FStockOrgNumber"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("库存组织名称", "003043000010746", SubSystemType.GL),
                FieldName = "FSTOCKORGName"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("核算体系编码", "003043000011130", SubSystemType.GL),
                FieldName = "acctSysNumber"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("核算体系名称", "003043000011131", SubSystemType.GL),
                FieldName = "acctSysName"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("核算组织编码", "003043000011132", SubSystemType.GL),
                FieldName = "acctOrgNumber"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("核算组织名称", "003043000011133", SubSystemType.GL),
                FieldName = "acctOrgName"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("会计政策编码", "003043000011134", SubSystemType.GL),
                FieldName = "acctPolicyNumber"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("会计政策名称", "003043000011135", SubSystemType.GL),
                FieldName = "acctPolicyName"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("币别", "003043000000847", SubSystemType.GL),
                FieldName = "srcCurName"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("供应商编码", "003043000011136", SubSystemType.GL),
                FieldName = "FSupplierNumber"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("供应商名称", "003043000011137", SubSystemType.GL),
                FieldName = "FSupplierName"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("是否赠品", "003043000010688", SubSystemType.GL),
                FieldName = "FGIVEAWAY"
            });
            retFields.Add(new ExcelField
            {
                Caption = ResManager.LoadKDString("备注", "003043000023825", SubSystemType.GL),
                FieldName = "FREMARK"
            });
            return retFields;
        }

        /// <summary>
        /// Import entry. An empty data source stops with a message. All BD_Expense ids and numbers
        /// are loaded. The repeat check runs before the number-to-id map is built, because that
        /// map's Add throws on a number seen twice. Only the first table is imported, and only when
        /// its columns fit the policy type.
        /// </summary>
        public override void BeforeImportData(BeforeImportDataArgs e)
        {
            base.BeforeImportData(e);
            DataTable dt = null;
            if (e.DataSource == null || e.DataSource.Tables == null || e.DataSource.Tables.Count == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("并未找到相关数据，请查看引入源！", "003043000000535", SubSystemType.GL));
                return;
            }

            //检查费用项目是否重复
            var qbpExp = new QueryBuilderParemeter
            {
                FormId = "BD_Expense",
                SelectItems = SelectorItemInfo.CreateItems(new string[] { "FEXPID", "FNUMBER" }),
                FilterClauseWihtKey = ""
            };

            var objExp = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(Context, qbpExp);
            var repeatNumber = BaseFunction.CheckRepeatExpItem(objExp);
            if (!String.IsNullOrEmpty(repeatNumber))
            {
                View.ShowMessage(repeatNumber);
                return;
            }

            _expNumberIdDict = GetExpIdNumberDict(objExp);
            dt = e.DataSource.Tables[0];
            var isCostDetail = CommonServiceHelper.GetIsCalByExpenItem(Context, AcctPolicyID);//参数设置：是否按费用项目核算
            var checkFlag = this.CheckImportFile(dt, isCostDetail);
            // Numeric columns are converted from scientific notation first, because the decimal
            // pattern used later rejects exponent forms such as "1.5E+3".
            if (dt.Rows.Count > 0 && checkFlag)
            {
                //防止科学计数
                if (isCostDetail)
                {
                    PublicFunction.ConvertScientificToDecimal(dt, new string[] { "FACCTSYSEXPENSEAMOUNT", "FBASEUNITQTY" });
                }
                else
                {
                    PublicFunction.ConvertScientificToDecimal(dt, new string[] { "FMATERIALEXPENSEAMOUNT", "FPROCESSEXPENSEAMOUNT", "FMATERIALEXPENSEPRICE", "FPROCESSEXPENSEPRICE", "FBASEUNITQTY" });
                }
                this.UpdateEntityData(dt, isCostDetail);
            }
            else
            {
                View.ShowMessage(ResManager.LoadKDString("模板错误！请检查并使用正确的模板引入！", "003043000010713", SubSystemType.GL));
            }
        }

        /// <summary>
        /// FBILLNO, FSeq and FBaseUnitQTY are required in every case. A policy that does not
        /// calculate by item also needs the four material and process price and amount columns. A
        /// by-item policy needs the four expense columns. Missing columns of the other group are
        /// accepted. DataTable column lookup ignores case when there is no exact match, so
        /// "facctsysexpenseAmount" and "FACCTSYSEXPENSEAMOUNT" name the same column.
        /// </summary>
        private bool CheckImportFile(DataTable dt, bool isCostDetail)
        {
            var dataColCollection = dt.Columns;
            if (dt != null && dataColCollection.Contains(FBILLNO) && dataColCollection.Contains("FSeq") && dataColCollection.Contains("FBaseUnitQTY"))
            {
                if (!dataColCollection.Contains("FMaterialExpensePrice") || !dataColCollection.Contains("FMaterialExpenseAmount") || !dataColCollection.Contains("FProcessExpensePrice") || !dataColCollection.Contains("FProcessExpenseAmount"))
                {
                    if (isCostDetail == false)
                    {
                        return false;
                    }
                }
                if (!dataColCollection.Contains("FExpenseNo") || !dataColCollection.Contains("FExpenseName") || !dataColCollection.Contains("FIsProcessFee") || !dataColCollection.Contains("facctsysexpenseAmount"))
                {
                    if (isCostDetail == true)
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取费用项目ID-编码对应关系表
        /// </summary>
        /// <param name="objExp">费用项目动态数据包</param>
        /// <returns>费用项目ID-编码对应关系表</returns>
        private Dictionary<string, long> GetExpIdNumberDict(DynamicObjectCollection objExp)
        {
            Dictionary<string, long> _expIdNumberDict = new Dictionary<string, long>();
            foreach (var objData in objExp)
            {
                _expIdNumberDict.Add(objData["FNUMBER"].ToString(), Convert.ToInt64(objData["FEXPID"]));
            }
            return _expIdNumberDict;
        }


        private void UpdateEntityData(DataTable dt, bool isCostDetail)
        {
            DynamicObjectCollection currentEntry = this.Model.GetEntityDataObject(_eneity);
            var enumerableDt = dt.AsEnumerable();
            // Distinct bill number and line pairs, kept in file order. Both import routines walk
            // the grid through this list.
            var billNoNSeqs = enumerableDt
                .Select(i => new KeyValuePair<string, string>(i[FBILLNO].ToString(), i["FSeq"].ToString()))
                .Distinct();
            // Accepts an optional minus sign, digits and an optional fraction. "12" and "-3.50"
            // pass, while ".5", "+2", "1,000" and "1e3" fail.
            Regex rgDecimal = new Regex(@"^(-?\d+)(\.\d+)?$");
            var result = new OperationResult();
            // The key is the 1-based grid row number, and the value is 0 while pending and 1 once
            // updated. Rows that are end-closed and already hooked are left out, so they are
            // neither reported as missing nor counted as imported.
            var updateFlagDic = new Dictionary<int, int>();
            for (int iRow = 0; iRow < this.Model.GetEntryRowCount(FEntity); iRow++)
            {
                //结账状态下且单据已经引入成本，不可引入
                if (!(_cbEndInited && Model.GetValue<String>("FHooked", iRow, null) == "1"))
                {
                    updateFlagDic.Add(iRow + 1, 0);
                } 
            }
            if (!isCostDetail)
            {
                UpdateNoCostEntityData(enumerableDt, billNoNSeqs, rgDecimal, result, updateFlagDic);
            }
            else
            {
                // Validation and grouping of the by-item rows run first. UpdateCostEntityData then
                // applies only the groups that passed.
                var correctRows = this.Check(enumerableDt, rgDecimal, result);
                UpdateCostEntityData(currentEntry, billNoNSeqs, result, updateFlagDic, correctRows);
            }
            this.ShowMessage(result, updateFlagDic);
        }

        /// <summary>
        /// Validates each file row. row counts file rows from 1 and is used in the messages.
        /// result.IsSuccess is reset for each row, so it reflects only the current row, while the
        /// errors accumulate. Quantity must be numeric. For the material and the process pair, an
        /// error is raised when both cells are null or neither matches the pattern. Valid rows
        /// become tuples of material price, rounded material amount, process price, rounded process
        /// amount, quantity and the key "billNo_seq".
        /// </summary>
        private void UpdateNoCostEntityData(System.Data.EnumerableRowCollection<DataRow> enumerableDt, IEnumerable<KeyValuePair<string, string>> billNoNSeqs, Regex rgDecimal, OperationResult result, Dictionary<int, int> updateFlagDic)
        {
            var enuTuples = new List<Tuple<decimal, decimal, decimal, decimal, decimal, string>>();
            int row = 0;
            foreach (var r in enumerableDt)
            {
                result.IsSuccess = true;
                row++;
                if (r["FBaseUnitQTY"] == null || !rgDecimal.IsMatch(r["FBaseUnitQTY"].ToString()))
                {
                    result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, row, "3",
                        string.Format(ResManager.LoadKDString("第{0}行数量输入不正确\n", "003043000000859", SubSystemType.GL), row),
                        ResManager.LoadKDString("引入错误", "003043000000856", SubSystemType.GL), ErrorLevel.FatalError));
                    result.IsSuccess = false;
                }
                if ((r["FMaterialExpensePrice"] == null && r["FMaterialExpenseAmount"] == null)
                    || (!rgDecimal.IsMatch(r["FMaterialExpenseAmount"].ToString()) && !rgDecimal.IsMatch(r["FMaterialExpensePrice"].ToString())))
                {
                    result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, row, "3",
                       string.Format(ResManager.LoadKDString("第{0}行材料费用金额或单价输入不正确\n", "003043000000871", SubSystemType.GL), row),
                        ResManager.LoadKDString("引入错误", "003043000000856", SubSystemType.GL), ErrorLevel.FatalError));
                    result.IsSuccess = false;
                }
                if ((r["FProcessExpensePrice"] == null &&
                     r["FProcessExpenseAmount"] == null)
                    || (!rgDecimal.IsMatch(r["FProcessExpenseAmount"].ToString()) && !rgDecimal.IsMatch(r["FProcessExpensePrice"].ToString())))
                {
                    result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, row, "3",
                        string.Format(ResManager.LoadKDString("第{0}行处理费用金额或单价输入不正确\n", "003043000000874", SubSystemType.GL), row),
                        ResManager.LoadKDString("引入错误", "003043000000856", SubSystemType.GL), ErrorLevel.FatalError));
                    result.IsSuccess = false;
                }
                if (result.IsSuccess)
                {
                    decimal materialCost = FieldFormatterUtil.MathRound(ObjectUtils.IsNullOrEmptyOrWhiteSpace(r["FMaterialExpenseAmount"]) ? 0 : Convert.ToDecimal(r["FMaterialExpenseAmount"]), RoundType, _amountDecimal);
                    decimal processCost = FieldFormatterUtil.MathRound(ObjectUtils.IsNullOrEmptyOrWhiteSpace(r["FProcessExpenseAmount"]) ? 0 : Convert.ToDecimal(r["FProcessExpenseAmount"]), RoundType, _amountDecimal);

                    String iBillNoNSeq = r[FBILLNO].ToString() + "_" + r["FSeq"].ToString();

                    enuTuples.Add(new Tuple<decimal, decimal, decimal, decimal, decimal, string>(
                       ObjectUtils.IsNullOrEmptyOrWhiteSpace(r["FMaterialExpensePrice"]) ? 0 : Convert.ToDecimal(r["FMaterialExpensePrice"]),
                       materialCost,
                       ObjectUtils.IsNullOrEmptyOrWhiteSpace(r["FProcessExpensePrice"]) ? 0 : Convert.ToDecimal(r["FProcessExpensePrice"]),
                       processCost,
                       Convert.ToDecimal(r["FBaseUnitQTY"]),
                       iBillNoNSeq));
                }
            }

            // Each bill number and line may appear only once among valid rows. ToDictionary throws
            // on a repeat.
            var disData = enuTuples.ToDictionary((dic) => dic.Item6, (dic) => dic);
            int line = 0;
            // line is the grid row holding the bill number and line pair from the file, and it is
            // used as the grid row index for the checks and writes below.
            foreach (KeyValuePair<String, String> billNoNSeq in billNoNSeqs)
            {
                String iBillNoNSeq = billNoNSeq.Key + "_" + billNoNSeq.Value;
                if (disData.ContainsKey(iBillNoNSeq))
                {
                    var optTuple = disData[iBillNoNSeq];
                    // Finds the first grid row with this bill number and line. Pairs not in the
                    // grid are skipped.
                    line = FindBillRow(billNoNSeq);
                    if (line < 0)
                    {
                        continue;
                    }
                    // End-closed rows that are already hooked are left untouched. Rows whose
                    // source bill has a voucher add an error and are skipped.
                    if (_cbEndInited && Model.GetValue<String>("FHooked", line, null) == "1")
                    {
                        line++;
                        continue;
                    }
                    if (this.CheckHasVch(line))
                    {
                        result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, line + 1, "3",
                            string.Format(ResManager.LoadKDString("第{0}行已经生成凭证，不能引入！\n", "003043000000877", SubSystemType.GL), line + 1),
                           ResManager.LoadKDString("警告", "003043000000472", SubSystemType.GL), ErrorLevel.FatalError));
                        result.IsSuccess = false;
                        line++;
                        continue;
                    }
                    //行单价优先级：优先行上的单价，其次行上的金额
                    decimal realMaterialPrice = optTuple.Item1;
                    decimal materialAmount = optTuple.Item2;
                    decimal realProcessPrice = optTuple.Item3;
                    decimal processAmount = optTuple.Item4;
                    decimal qty = optTuple.Item5;
                    // The price wins over the amount. A price of 2.5 and a quantity of 40 give
                    // 100.00, while a price of 0 keeps the file amount. Both results are rounded
                    // to the currency precision.
                    materialAmount = FieldFormatterUtil.MathRound(realMaterialPrice == 0 ? materialAmount : realMaterialPrice * qty, RoundType, _amountDecimal);
                    processAmount = FieldFormatterUtil.MathRound(realProcessPrice == 0 ? processAmount : realProcessPrice * qty, RoundType, _amountDecimal);

                    //结账状态下且单据已经引入成本，不覆盖材料费
                    if (!_cbEndInited)
                    {
                        this.Model.SetValue(FMaterialAmount, materialAmount, line);
                        View.InvokeFieldUpdateService(FMaterialAmount, line);
                    }
                    //结账状态下且单据已经引入成本，不覆盖加工费
                    if (Model.GetValue<String>("FHooked", line, null) != "1")
                    {
                        this.Model.SetValue(FFeeAmount, processAmount, line);
                        View.InvokeFieldUpdateService(FFeeAmount, line);
                    }                    
                    updateFlagDic[line + 1] = 1;
                }
                line++;
            }
        }

        /// <summary>
        /// Linear scan comparing FBillNo and FBillSeq as strings. It returns the first matching
        /// row, or -1 when none matches.
        /// </summary>
        private int FindBillRow(KeyValuePair<string, string> billNoAndseq)
        {
            for (int iRow = 0; iRow < this.Model.GetEntryRowCount(FEntity); iRow++)
            {
                if (Convert.ToString(this.Model.GetValue("FBillNo", iRow)) == billNoAndseq.Key
                    && Convert.ToString(this.Model.GetValue("FBillSeq", iRow)) == billNoAndseq.Value)
                {
                    return iRow;
                }
            }
            return -1;
        }

        /// <summary>
        /// Applies grouped by-item import data. The key "billNo&amp;seq" matches the key Check
        /// builds. The first grid entry object with that bill number and line is used. A voucher
        /// adds an error. An end-closed, hooked row is skipped without a message. Otherwise the
        /// imported lists are copied into the cached object: the process list only when FHooked is
        /// "0", and the material list only when the period is not end-closed. ExpenseAmount is then
        /// rebuilt, and the grid rows are rebound.
        /// </summary>
        private void UpdateCostEntityData(DynamicObjectCollection currentEntry, IEnumerable<KeyValuePair<string, string>> billNoNSeqs, OperationResult result, Dictionary<int, int> updateFlagDic, Dictionary<string, OutSrcInStockCalObject> correctRows)
        {
            string billNoAndSeq = string.Empty;
            foreach (var billNoAndseq in billNoNSeqs)
            {
                billNoAndSeq = string.Format("{0}&{1}", billNoAndseq.Key, billNoAndseq.Value);
                OutSrcInStockCalObject outSrcInStockCalObject = null;
                if (correctRows.TryGetValue(billNoAndSeq, out outSrcInStockCalObject) && outSrcInStockCalObject != null)
                {
                    var billRow = currentEntry.Where(a => ((a["BILLNO"]).ToString() == billNoAndseq.Key
                    && ((a["BillSeq"]).ToString() == billNoAndseq.Value))).FirstOrDefault();
                    if (billRow != null && billRow.DynamicObjectType.Properties.ContainsKey("SrcBillEntryID"))
                    {
                        if (this.CheckHasVch(billRow["SrcBillType"], billRow["SrcBillID"]))
                        {
                            result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "3",
                            string.Format(ResManager.LoadKDString("单据{0}已经生成凭证，不能引入！\n", "003043000000868", SubSystemType.GL), billNoAndseq.Key),
                            ResManager.LoadKDString("警告", "003043000000472", SubSystemType.GL), ErrorLevel.FatalError));
                            result.IsSuccess = false;
                        }
                        //单据已经引入成本，不引入
                        else if (!((billRow["FHooked"]).ToString() == "1" && _cbEndInited))
                        {
                            var entryID = Convert.ToInt64((billRow["SrcBillEntryID"]));
                            var srcBillType = (billRow["SrcBillType"]).ToString();
                            OutSrcInStockCalObject obj = null;
                            if (this._fees[srcBillType].TryGetValue(entryID, out obj))
                            {
                                //处理费直接更新
                                if (((billRow["FHooked"]).ToString() == "0"))
                                {
                                    obj.ProcessAmountList = outSrcInStockCalObject.ProcessAmountList;
                                }

                                //结账状态下且单据已经引入成本，不覆盖材料费
                                if (!_cbEndInited)
                                {
                                    obj.MaterialAmountList = outSrcInStockCalObject.MaterialAmountList;
                                }
                                UpdateExpenseList(obj);
                                UpdateBillEntry(updateFlagDic, billNoAndseq);
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every grid row with the bill number and line is rebound, not only the first. Each gets a
        /// copy of the cached object, bound with _isUpdateExpenseDic off so the amount writes do
        /// not flow back into _fees, and is marked updated.
        /// </summary>
        private void UpdateBillEntry(Dictionary<int, int> updateFlagDic, KeyValuePair<string, string> billNoAndseq)
        {
            for (int iRow = 0; iRow < this.Model.GetEntryRowCount(FEntity); iRow++)
            {
                if (((this.Model.GetValue("FBillNo", iRow)).ToString() == billNoAndseq.Key)
                && ((this.Model.GetValue("FBillSeq", iRow)).ToString() == billNoAndseq.Value))
                {
                    var srcBillType = (this.Model.GetValue("FSrcBillType", iRow)).ToString();
                    var rowSrcBillType = Convert.ToInt64(this.Model.GetValue(FSrcBillEntryID, iRow));
                    var outSrcInStockCalObject = _fees[srcBillType].Where((a) => a.Key == rowSrcBillType).Select((a) => a.Value).FirstOrDefault();
                    OutSrcInStockCalObject copiedTarget = ObjectUtils.CreateCopy(outSrcInStockCalObject) as OutSrcInStockCalObject;
                    this._isUpdateExpenseDic = false;
                    this.BindingFees(copiedTarget, iRow, _expenseTypeDic);
                    this._isUpdateExpenseDic = true;
                    updateFlagDic[iRow + 1] = 1;
                }
            }
        }
        /// <summary>
        /// Validates the by-item rows and groups them per "billNo&amp;seq". The first valid row of
        /// a group creates the object with its item and quantity. Later rows only add to the lists.
        /// FIsProcessFee that is null, blank or "0" counts as material, "1" counts as process, and
        /// any other value adds to neither list. A repeated expense id is summed, so 40 and 60 for
        /// id 7 give 100. The cached object's ExpenseAmount is rebuilt from these lists when they
        /// are applied.
        /// </summary>
        private Dictionary<string, OutSrcInStockCalObject> Check(System.Data.EnumerableRowCollection<DataRow> enumerableDt, Regex rgDecimal, OperationResult result)
        {
            int line = 0;
            String iBillNoNSeq = string.Empty;
            Dictionary<String, OutSrcInStockCalObject> correctRows = new Dictionary<string, OutSrcInStockCalObject>();
            foreach (var r in enumerableDt)
            {
                result.IsSuccess = true;
                line++;
                if (r["FBaseUnitQTY"] == null || !rgDecimal.IsMatch(r["FBaseUnitQTY"].ToString()))
                {
                    result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, line, "3", string.Format(ResManager.LoadKDString("第{0}行数量输入不正确\n", "003043000000859", SubSystemType.GL), line), ResManager.LoadKDString("引入错误", "003043000000856", SubSystemType.GL), ErrorLevel.FatalError));
                    result.IsSuccess = false;
                }
                if (r["facctsysexpenseAmount"] == null || !rgDecimal.IsMatch(r["facctsysexpenseAmount"].ToString()))
                {
                    result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, line, "3",
                        string.Format(ResManager.LoadKDString("第{0}行费用金额输入不正确\n", "003043000000862", SubSystemType.GL), line),
                        ResManager.LoadKDString("引入错误", "003043000000856", SubSystemType.GL), ErrorLevel.FatalError));
                    result.IsSuccess = false;
                }

                long expenseId = 0;
                // Unknown expense numbers fail the row. A null cell becomes an empty string, which
                // is never a key.
                if (!_expNumberIdDict.TryGetValue(r["FExpenseNo"].ToString(), out expenseId))
                {
                    result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, line, "3",
                        string.Format(ResManager.LoadKDString("第{0}行费用项目编码输入不正确\n", "003043000033567", SubSystemType.GL), line),
                        ResManager.LoadKDString("引入错误", "003043000000856", SubSystemType.GL), ErrorLevel.FatalError));
                    result.IsSuccess = false;
                }

                if (result.IsSuccess)
                {
                    iBillNoNSeq = string.Format("{0}&{1}", r[FBILLNO].ToString(), r["FSeq"].ToString());
                    OutSrcInStockCalObject feeInSynchro = null;

                    if (correctRows.ContainsKey(iBillNoNSeq))
                    {
                        feeInSynchro = correctRows[iBillNoNSeq];
                    }
                    else
                    {
                        var expenseAmount = FieldFormatterUtil.MathRound(Convert.ToDecimal(r["facctsysexpenseAmount"]), RoundType, _amountDecimal);
                        feeInSynchro = new OutSrcInStockCalObject(0, "STK_InStock", new Dictionary<long, Tuple<decimal, string, string>>()
                        {
                            {expenseId,new Tuple<decimal, string, string>( expenseAmount,r["FExpenseNo"].ToString(),r["FExpenseName"].ToString())}
                        }, Convert.ToDecimal(r["FBaseUnitQTY"]), 0, 0, 0, 0);
                        correctRows.Add(iBillNoNSeq, feeInSynchro);
                    }
                    //判断是材料费还是加工费
                    if (r["FIsProcessFee"] == null || string.IsNullOrWhiteSpace(r["FIsProcessFee"].ToString()) || r["FIsProcessFee"].ToString() == "0")
                    {
                        //材料费

                        if (feeInSynchro.MaterialAmountList == null)
                        {
                            feeInSynchro.MaterialAmountList = new Dictionary<long, decimal>();
                        }
                        var amount = FieldFormatterUtil.MathRound(Convert.ToDecimal(r["facctsysexpenseAmount"]), RoundType, _amountDecimal);
                        if (feeInSynchro.MaterialAmountList.ContainsKey(expenseId))
                        {
                            feeInSynchro.MaterialAmountList[expenseId] = feeInSynchro.MaterialAmountList[expenseId] + amount;
                        }
                        else
                        {
                            feeInSynchro.MaterialAmountList.Add(expenseId, amount);
                        }
                    }
                    if (r["FIsProcessFee"] != null && r["FIsProcessFee"].ToString() == "1")
                    {
                        //加工费
                        if (feeInSynchro.ProcessAmountList == null)
                        {
                            feeInSynchro.ProcessAmountList = new Dictionary<long, decimal>();
                        }
                        var amount = FieldFormatterUtil.MathRound(Convert.ToDecimal(r["facctsysexpenseAmount"]), RoundType, _amountDecimal);
                        if (feeInSynchro.ProcessAmountList.ContainsKey(expenseId))
                        {
                            feeInSynchro.ProcessAmountList[expenseId] = feeInSynchro.ProcessAmountList[expenseId] + amount;
                        }
                        else
                        {
                            feeInSynchro.ProcessAmountList.Add(expenseId, amount);
                        }
                    }
                }
            }
            return correctRows;
        }
        /// <summary>
        /// Rows still marked 0 are listed as one comma-joined message, for example "3,5". With no
        /// errors at all, the success count is the number of eligible grid rows, not the number of
        /// file rows. Otherwise every collected error is shown in the batch tips form.
        /// </summary>
        private void ShowMessage(OperationResult result, Dictionary<int, int> updateFlagDic)
        {
            var updateReuslt = updateFlagDic.Where(p => p.Value == 0).Select(p => p.Key).ToList();
            if (updateReuslt != null
                && updateReuslt.Count > 0)
            {
                var errMessage =
                    string.Format(ResManager.LoadKDString("行号为【{0}】的分录行数据没有引入，请确认或手工输入！", "003043000010664", SubSystemType.GL),
                        string.Join(",", updateReuslt.ToArray()));
                result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "3", errMessage,
                    ResManager.LoadKDString("提示", "003043000000880", SubSystemType.GL), ErrorLevel.FatalError));
                result.IsSuccess = false;
            }

            if (result.ValidationErrors.Count == 0)
            {
                var succMessage = string.Format(ResManager.LoadKDString("成功引入{0}条记录！", "003043000010665", SubSystemType.GL), updateFlagDic.Count);
                View.ShowMessage(succMessage);
            }
            else if (result.ValidationErrors.Count > 0)
            {
                OperateResultCollection operateResults = new OperateResultCollection();
                foreach (var item in result.ValidationErrors)
                {
                    operateResults.Add(new OperateResult()
                    {
                        Message = item.Message,
                        SuccessStatus = false,
                        Name = item.Title,
                        RowIndex = item.RowIndex,
                        MessageType = MessageType.FatalError
                    });
                }
                View.ShowOperateResult(operateResults, "BOS_BatchTips");
            }
        }

        /// <summary>
        /// Case-insensitive linear search of the loaded expense records. It returns 0 when the
        /// number is not found.
        /// </summary>
        private long GetExpIdByexpNo(DynamicObjectCollection objExp, string expNo)
        {
            long expId = 0;
            foreach (DynamicObject obj in objExp)
            {
                if ((obj["FNUMBER"]).ToString().ToUpperInvariant() == expNo.ToUpperInvariant())
                {
                    expId = Convert.ToInt64(obj["FEXPID"]);
                    break;

                }
            }

            return expId;
        }

        /// <summary>
        /// Asks the service for the inventory-side year and period of the given dimensions. It
        /// stores them in selectYear and selectPeriod and writes the header period text.
        /// </summary>
        private void SetYearPeriod(long acctPolicyId, long acctSystemId, long acctOrgId)
        {
            YearPeriod objYP = CommonServiceHelper.GetYearPeriodInfo(Context, new YearPeriodParameters
            {
                AcctgSysId = acctSystemId,
                AcctgOrgId = acctOrgId,
                AcctPolicyId = acctPolicyId,
                SystemKey = "HS",
                WhichQuty = 1,
                WhichWay = 1
            });
            selectYear = objYP.Year;
            selectPeriod = objYP.Period;
            this.View.Model.SetValue(FPERIOD, string.Format("{0}{1}{2}{3}", selectYear, ResManager.LoadKDString("年", "003043000001465", SubSystemType.GL), selectPeriod, ResManager.LoadKDString("期", "003043000007567", SubSystemType.GL)));
        }

        /// <summary>
        /// Reloads for the current header. All three ids must be set. The changed-row set is
        /// cleared before BindEntryRow repopulates it. BindHead runs before BindEntry because it
        /// sets _checkPeriod, _cbEndInited and the restock parameter, which BindEntry and
        /// BindEntryRow read. The stored filter is reused.
        /// </summary>
        private void RefreshEntry()
        {
            if (this.AcctSysID == 0 || this.AcctOrgID == 0 || this.AcctPolicyID == 0)
            {
                return;
            }
            this.haveChangedRowList = new HashSet<string>();
            this.BindHead(this.AcctSysID, this.AcctOrgID, this.AcctPolicyID);
            //在过滤条件对话框中设置了条件，调用过滤条件的时候要带入条件来过滤
            this.BindEntry(this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, selectYear, selectPeriod, this.filter, this.paramfilter);
        }

        private void BindCurrency(long acctPolicyId)
        {
            var curId = CommonServiceHelper.GetCurrencyIDByAcctPolicy(this.Context, acctPolicyId);
            this.View.Model.SetValue(this.FCURRENCYID, curId);
        }
        #region 显示数量D
        /// <summary>
        /// While the period is end-closed, updates are allowed only when the changed-row set has at
        /// least one entry. The check looks at the set as a whole, not at the given row. When the
        /// period is not end-closed, it always allows updates.
        /// </summary>
        private bool CheckCanUpdateForCBEndInited()
        {
            if (_cbEndInited)
            {
                if (ListUtils.IsEmpty(haveChangedRowList))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Turns a typed material amount into fee data. It relies on BindEntryRow having created
        /// the bill form's dictionary, and it creates the entry object when it is missing or null.
        /// The material list is replaced by one entry under the default material id, so 150 becomes
        /// {materialId: 150}. Any per-item material detail is merged, which is what the UpdateFees
        /// prompt warns about. ExpenseAmount is then rebuilt.
        /// </summary>
        private void UpdateMaterialEx(int row)
        {
            //单据检查：存货反结账操作时： 
            //方式1：已结账状态下，不可更新指定行材料费用
            //方式2：未结账状态下，无影响单据可以更新材料费用
            if (!CheckCanUpdateForCBEndInited())
            {
                return;
            }
            if (!this._isUpdateExpenseDic)
                return;
            string msrcBillType = Convert.ToString(View.Model.GetValue("FSrcBillType", row));
            long entryID = Convert.ToInt64(Model.GetValue(FSrcBillEntryID, row));
            // Rows without a source form or entry id have no cache slot, so nothing is recorded.
            if (string.IsNullOrWhiteSpace(msrcBillType) || entryID == 0)
            {
                return;
            }
            var iAmount = View.Model.GetValue(FMaterialAmount, row);
            if (iAmount == null)
                return;
            long feeCurId = Convert.ToInt64(View.Model.GetValue("FSrcCurrencyId", row));
            decimal amount = Convert.ToDecimal(iAmount);
            if (!this._fees[msrcBillType].ContainsKey(entryID) || this._fees[msrcBillType][entryID] == null)
            {
                this._fees[msrcBillType][entryID] = new OutSrcInStockCalObject(
                        entryID,
                        msrcBillType,
                        new Dictionary<long, Tuple<decimal, string, string>>(),
                        0, 0, 0, feeCurId, this.CurrencyID);
            }
            if (this._fees[msrcBillType][entryID].MaterialAmountList == null)
            {
                this._fees[msrcBillType][entryID].MaterialAmountList = new Dictionary<long, decimal>();
            }
            this._fees[msrcBillType][entryID].MaterialAmountList.Clear();
            this._fees[msrcBillType][entryID].MaterialAmountList.Add(this._materialCostId, amount);
            UpdateExpenseList(this._fees[msrcBillType][entryID]);
        }

        /// <summary>
        /// 输入材料费或处理费更新汇总表标准成本
        /// </summary>
        /// <param name="itemObj"></param>
        private void UpdateExpenseList(OutSrcInStockCalObject itemObj)
        {
            if (itemObj.MaterialAmountList == null)
            {
                itemObj.MaterialAmountList = new Dictionary<long, decimal>();
            }
            if (itemObj.ProcessAmountList == null)
            {
                itemObj.ProcessAmountList = new Dictionary<long, decimal>();
            }
            itemObj.ExpenseAmount.Clear();

            decimal tempValue = 0;

            if (_isCalExp == false)
            {
                itemObj.ExpenseAmount.Add(this._materialCostId, new Tuple<decimal, string, string>(itemObj.ProcessAmount + itemObj.MaterialCost, "", ""));
            }
            else
            {
                if (itemObj.ProcessAmountList == null)
                {
                    itemObj.ProcessAmountList = new Dictionary<long, decimal>();
                }
                foreach (var keyValue in itemObj.ProcessAmountList)
                {
                    itemObj.ExpenseAmount.Add(keyValue.Key, new Tuple<decimal, string, string>(keyValue.Value, string.Empty, string.Empty));
                }

                foreach (var keyValue in itemObj.MaterialAmountList)
                {
                    tempValue = keyValue.Value;
                    if (itemObj.ExpenseAmount.ContainsKey(keyValue.Key))
                    {
                        decimal realExpenseValue = itemObj.ExpenseAmount[keyValue.Key].Item1;
                        //如果修改后费用金额=0，并且行上只有一个该类型的费用时，删除费用
                        if ((realExpenseValue + tempValue) == 0)
                        {
                            itemObj.ExpenseAmount.Remove(keyValue.Key);
                        }
                        else
                        {
                            itemObj.ExpenseAmount[keyValue.Key] = new Tuple<decimal, string, string>(realExpenseValue + tempValue, string.Empty, string.Empty);
                        }
                    }
                    else
                    {
                        itemObj.ExpenseAmount.Add(keyValue.Key, new Tuple<decimal, string, string>(tempValue, string.Empty, string.Empty));
                    }
                }
            }
        }

        /// <summary>
        /// Same as UpdateMaterialEx for the fee column. Hooked rows are skipped. The process list
        /// is replaced by one entry under the default process id before ExpenseAmount is rebuilt.
        /// </summary>
        private void UpdateProcessEx(int row)
        {
            var iHook = View.Model.GetValue<String>("FHooked", row, null);
            if (iHook == "1")
            {
                return;
            }
            if (!this._isUpdateExpenseDic)
                return;
            String msrcBillType = ((View.Model.GetValue("FSrcBillType", row)).ToString());
            long entryID = Convert.ToInt64(Model.GetValue(FSrcBillEntryID, row));
            var iAmount = Model.GetValue(FFeeAmount, row);
            if (iAmount == null)
                return;
            long feeCurId = Convert.ToInt64(View.Model.GetValue("FSrcCurrencyId", row));
            decimal amount = Convert.ToDecimal(iAmount);
            if (!this._fees[msrcBillType].ContainsKey(entryID) || this._fees[msrcBillType][entryID] == null)
            {
                this._fees[msrcBillType][entryID] = new OutSrcInStockCalObject(
                    entryID,
                    msrcBillType,
                    new Dictionary<long, Tuple<decimal, string, string>>(),
                    0, 0, 0, feeCurId, this.CurrencyID);
            }
            if (this._fees[msrcBillType][entryID].ProcessAmountList == null)
            {
                this._fees[msrcBillType][entryID].ProcessAmountList = new Dictionary<long, decimal>();
            }
            this._fees[msrcBillType][entryID].ProcessAmountList.Clear();
            this._fees[msrcBillType][entryID].ProcessAmountList.Add(this._processCostId, amount);
            UpdateExpenseList(this._fees[msrcBillType][entryID]);
        }

        /// <summary>
        /// With a row index, the fee and material editors of that row follow flag. The Save and
        /// Import buttons are enabled only when flag is true and isNetConflict shows this view
        /// holds the network lock.
        /// </summary>
        private void DisableBill(bool flag, int iRow = -1)
        {
            if (iRow > -1)
            {
                DisableBillForFee(flag, iRow);
                DisableBillForMat(flag, iRow);
            }
            View.GetMainBarItem("tbSave").Enabled = flag && isNetConflict;
            View.GetMainBarItem("tbImport").Enabled = flag && isNetConflict;
        }
        /// <summary>
        /// Material editors. Inside an editable period, rows of return bill forms are always
        /// editable. Other rows follow flag.
        /// </summary>
        private void DisableBillForMat(bool flag, int iRow = -1)
        {
            //合法性检查：退料单据不影响检查。
            SetRetBillFormSet();
            if (iRow < 0)
            {
                var cnt = this.View.Model.GetEntryRowCount(FEntity);
                for (int r = 0; r < cnt; r++)
                {
                    String srcBillType = Model.GetValue<String>("FSrcBillType ", r, "");
                    String matReMode = Model.GetValue<String>("FMRMODE ", r, "");

                    if (_checkPeriod && ReturnBillFormSet.Contains(srcBillType))
                    {
                        this.View.GetFieldEditor(FMaterialPrice, r).Enabled = true;
                        this.View.GetFieldEditor(FMaterialAmount, r).Enabled = true;
                    }
                    else
                    {
                        this.View.GetFieldEditor(FMaterialPrice, r).Enabled = flag;
                        this.View.GetFieldEditor(FMaterialAmount, r).Enabled = flag;
                    }
                    // In the whole-grid pass, rows with FMRMODE "B" are enabled when
                    // clearMaterialData is set.
                    if (clearMaterialData && matReMode.Equals("B"))
                    {
                        this.View.GetFieldEditor(FMaterialPrice, r).Enabled = true;
                        this.View.GetFieldEditor(FMaterialAmount, r).Enabled = true;
                    }
                }
                return;
            }

            var srBillType = Model.GetValue<String>("FSrcBillType ", iRow, "");
            String rmatRialMode = Model.GetValue<String>("FMRMODE ", iRow, "");

            if (_checkPeriod && ReturnBillFormSet.Contains(srBillType))
            {
                this.View.GetFieldEditor(FMaterialPrice, iRow).Enabled = true;
                this.View.GetFieldEditor(FMaterialAmount, iRow).Enabled = true;
            }
            else
            {
                this.View.GetFieldEditor(FMaterialPrice, iRow).Enabled = flag;
                this.View.GetFieldEditor(FMaterialAmount, iRow).Enabled = flag;
            }
            // In the single-row path, a row with FMRMODE "B" is disabled when clearMaterialData is
            // set.
            if (clearMaterialData && rmatRialMode.Equals("B"))
            {
                this.View.GetFieldEditor(FMaterialPrice, iRow).Enabled = false;
                this.View.GetFieldEditor(FMaterialAmount, iRow).Enabled = false;
            }
        }
        /// <summary>
        /// Fee price and fee amount editors follow flag, for one row or for every row when iRow is
        /// negative.
        /// </summary>
        private void DisableBillForFee(bool flag, int iRow = -1)
        {
            if (iRow < 0)
            {
                var cnt = this.View.Model.GetEntryRowCount(FEntity);
                for (int r = 0; r < cnt; r++)
                {
                    this.View.GetFieldEditor(FFeeAmount, r).Enabled = flag;
                    this.View.GetFieldEditor(FFeePrice, r).Enabled = flag;
                }
                return;
            }

            this.View.GetFieldEditor(FFeeAmount, iRow).Enabled = flag;
            this.View.GetFieldEditor(FFeePrice, iRow).Enabled = flag;
        }
        /// <summary>
        /// Compares the selected period with the current inventory period. A selected earlier year,
        /// or the same year with an earlier period, returns false. For example, with current period
        /// 3, selected period 2 of the same year is false, while period 4 of that year or any
        /// period of a later year is true.
        /// </summary>
        private bool CheckPeriod(int selectYear, int selectPeriod)
        {
            int intCurPeriod = 0;
            int intCurYear = 0;
            CommonBusinessUtils.GetSystemCurYearPeriod(base.Context,
                this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, out intCurYear, out intCurPeriod);
            if (selectYear < intCurYear) return false;
            if (selectYear == intCurYear && selectPeriod < intCurPeriod) return false;
            return true;
        }
        /// <summary>
        /// Opens the expense maintenance dialog for one row. Entry ids are unique within a bill
        /// form, so the loop runs at most once, and a row with no cache entry opens nothing. The
        /// material and hooked-expense lists are passed through this view's open parameters, while
        /// the amounts, flags and ids go in the dialog's custom parameters.
        /// </summary>
        private void MaintainExpense(int row)
        {
            var memBillType = View.Model.GetValue("FSrcBillType", row);
            if (memBillType == null)
            {
                return;
            }
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.FormId = "HS_OutSrcInStockCalFee";
            int newRow = row;
            var entryID = Convert.ToInt64(Model.GetValue(FSrcBillEntryID, newRow));
            var billType = memBillType.ToString();

            IEnumerable<KeyValuePair<long, OutSrcInStockCalObject>> otherExs = _fees[billType].Where(k => k.Key == entryID);

            OutSrcInStockCalObject obj = null;
            SetRetBillFormSet();
            foreach (var fees in otherExs)
            {
                obj = fees.Value;
                if (obj != null)
                {
                    this.View.OpenParameter.SetCustomParameter("MaterialCostList", obj.MaterialAmountList);
                    this.View.OpenParameter.SetCustomParameter("HookedExpenseData", obj.ProcessAmountList);
                }
                dynamicFormShowParameter.CustomParams.Add("CURRENCYID", (Model.GetValue("FCURRENCYID") as DynamicObject)["Id"].ToString());
                var srcCurrencyId = Model.GetValue("FSrcCurrencyId", row);
                dynamicFormShowParameter.CustomParams.Add("SRCCURRENCYID", srcCurrencyId.ToString());
                dynamicFormShowParameter.CustomParams.Add("Hooked", (View.Model.GetValue("FHooked", row)).ToString());
                dynamicFormShowParameter.CustomParams.Add("CalDetail", _isCalExp ? "1" : "0");
                dynamicFormShowParameter.CustomParams.Add("CBInited", this._cbEndInited.ToString());
                dynamicFormShowParameter.CustomParams.Add("RestockByEdit", this._checkRestockByEdit.ToString());

                var billTypeId = (Model.GetValue(FBILLTYPEID, row) as DynamicObject)["Id"].ToString();
                var materialId = (Model.GetValue(FMATERIALID, row) as DynamicObject)["Id"].ToString();
                var billNo = Model.GetValue<string>(FBILLNO, row, "");
                var baseQty = (Model.GetValue<decimal>(FBASEQTY, row, 0)).ToString();
                var materialAmount = (Model.GetValue<decimal>(FMaterialAmount, row, 0)).ToString();
                var feeAmount = (Model.GetValue<decimal>(FFeeAmount, row, 0)).ToString();

                dynamicFormShowParameter.CustomParams.Add(FBILLTYPEID, billTypeId);
                dynamicFormShowParameter.CustomParams.Add(FMATERIALID, materialId);
                dynamicFormShowParameter.CustomParams.Add(FBILLNO, billNo);
                dynamicFormShowParameter.CustomParams.Add(FBASEQTY, baseQty);
                dynamicFormShowParameter.CustomParams.Add(FMaterialAmount, materialAmount);
                dynamicFormShowParameter.CustomParams.Add(FFeeAmount, feeAmount);
                bool iBillLock = false;
                var isBillCal = false;
                var srBillType = Model.GetValue<String>("FSrcBillType ", row, "");

                // BILLLOCK is true for any return bill form. isBillCal is true only when the form
                // is a return bill form and the period is editable.
                if (_checkPeriod && ReturnBillFormSet.Contains(srBillType))
                {
                    isBillCal = true;
                }
                if (ReturnBillFormSet.Contains(srBillType))
                {
                    iBillLock = true;
                }

                // The fee price editor's enabled state, set by DisableBill and EntityRowClick,
                // stands for whether the row is editable. DISABLE is true when the row is neither
                // an editable-period return bill nor fee-editable.
                bool isEndInited = View.GetFieldEditor(FFeePrice, row).Enabled;

                dynamicFormShowParameter.CustomParams.Add("BILLLOCK", iBillLock.ToString());
                dynamicFormShowParameter.CustomParams.Add("DISABLE", (!(isBillCal) && !isEndInited).ToString());
                dynamicFormShowParameter.ParentPageId = View.PageId;
                dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Modal;
                // On return, DetailData is rebuilt and becomes the row's cached object, and the
                // row is recorded as a changed return-bill row. UpdateData is stamped with the
                // row's ids and, when FUpdateAll is true, spread to the other zero-amount rows of
                // the same material.
                this.View.ShowForm(dynamicFormShowParameter, (result) =>
                {
                    var retValues = result.ReturnData;
                    if (retValues != null)
                    {
                        var returnData = retValues as Dictionary<string, object>;
                        var fees = returnData["DetailData"] as OutSrcInStockCalObject;
                        UpdateExpenseList(fees);
                        var updateAll = Convert.ToBoolean((returnData["FUpdateAll"]).ToString());
                        UpdateRowDataByReturn(fees, entryID, billType, row);
                        inputHaveUpdateBill(row);
                        var calMaterialCost = returnData["UpdateData"] as OutSrcInStockCalObject;

                        UpdateReturnObjectData(calMaterialCost, entryID, billType, row);

                        UpdateAllForZeroCostBySame(calMaterialCost, updateAll, row);
                    }
                });
            }
        }

        /// <summary>
        /// The returned object replaces the cache entry, and later edits mutate it. The material
        /// and fee cells and the total are written with _isUpdateExpenseDic off, so the fee
        /// handlers do not rebuild _fees from these writes. The flag is turned back on at the end.
        /// </summary>
        private void UpdateRowDataByReturn(OutSrcInStockCalObject retValues, long entryID, String srcBillType, int row)
        {
            UpdateReturnObjectData(retValues, entryID, srcBillType, row);
            _fees[srcBillType][entryID] = retValues;

            var amt = this._fees[srcBillType][entryID].Amount;

            this._isUpdateExpenseDic = false;
            this.BindingFees(retValues, row, _expenseTypeDic);
            View.Model.SetValue(FAmount, amt, row);
            View.InvokeFieldUpdateService(FAmount, row);
            this._isUpdateExpenseDic = true;
        }

        /// <summary>
        /// Stamps the object with the row's entry id, bill form, source currency, base quantity and
        /// the header currency, which Save and the per-unit spreading read.
        /// </summary>
        private void UpdateReturnObjectData(OutSrcInStockCalObject retValues, long entryID, string srcBillType, int row)
        {
            retValues.BillFEntryId = entryID;
            retValues.BillFormId = srcBillType;
            var srcCurrencyId = Model.GetValue("FSrcCurrencyId", row);
            var baseQty = Model.GetValue<decimal>(FBASEQTY, row, 0);
            retValues.SrcCurrencyId = Convert.ToInt64(srcCurrencyId);
            retValues.Qty = baseQty;
            retValues.CurrencyId = this.CurrencyID;
        }

        /// <summary>
        /// 将本行费用按数量比例更新到相同物料且金额为零的其他行
        /// </summary> 
        private void UpdateAllForZeroCostBySame(OutSrcInStockCalObject retObj, bool updateAll, int row)
        {
            if (!updateAll)
            {
                return;
            }
            if (retObj is null)
            {
                return;
            }
            this.UpdateExpenseList(retObj);
            if (retObj.Amount == 0)
            {
                return;
            }
            var count = Model.GetEntryRowCount(FEntity);
            if (count == 1)
            {
                return;
            }
            String curMatId = ((Model.GetValue(FMATERIALID, row) as DynamicObject)["Number"]).ToString();
            String iIterMatId = String.Empty;
            decimal fAmountIter = 0;
            DynamicObject iBaseObj = null;
            for (int r = 0; r < count; r++)
            {
                if (r == row)
                    continue;
                iBaseObj = (Model.GetValue(FMATERIALID, r) as DynamicObject);
                if (iBaseObj != null)
                {
                    iIterMatId = (iBaseObj["Number"]).ToString();
                }
                else
                {
                    continue;
                }
                fAmountIter = Model.GetValue<decimal>(FAmount, r, 0);
                if (iIterMatId == curMatId && fAmountIter == 0)
                {
                    UpdateSameZeroFee(retObj, r);
                }
            }
        }
        /// <summary>
        /// Scales each item by quantity. The unit price is rounded to 10 places, then multiplied by
        /// the target quantity and rounded to the currency precision. For example, 100 over
        /// quantity 40 gives 2.5, and a target quantity of 12 gives 30.00. Process items are not
        /// copied to a hooked row. A row without a source type is treated as "STK_InStock". The new
        /// object goes through the same path as a dialog result.
        /// </summary>
        private void UpdateSameZeroFee(OutSrcInStockCalObject retObj, int curRow)
        {
            if (retObj is null || retObj.ExpenseAmount is null || retObj.ExpenseAmount.Count == 0)
            {
                return;
            }
            String billForm = Model.GetValue<String>("FSrcBillType", curRow, "STK_InStock");
            long entryID = Convert.ToInt64(Model.GetValue(FSrcBillEntryID, curRow));
            Dictionary<long, Tuple<decimal, string, string>> expenseAmount = new Dictionary<long, Tuple<decimal, string, string>>();
            decimal itemValue = 0;
            decimal iItemPrice = 0;
            decimal baseQty = this.Model.GetValue<decimal>(FBASEQTY, curRow, 0);

            Dictionary<long, decimal> materialAmount = new Dictionary<long, decimal>();
            Dictionary<long, decimal> processAmount = new Dictionary<long, decimal>();

            if (retObj.MaterialAmountList != null)
            {
                foreach (var keyValue in retObj.MaterialAmountList)
                {
                    iItemPrice = Math.Round(keyValue.Value / retObj.Qty, 10);
                    itemValue = FieldFormatterUtil.MathRound(baseQty * iItemPrice, RoundType, _amountDecimal);
                    materialAmount.Add(keyValue.Key, itemValue);
                }
            }
            bool iHook = Model.GetValue<String>("FHooked", curRow, null) == "1";
            if (retObj.ProcessAmountList != null && !iHook)
            {
                foreach (var keyValue in retObj.ProcessAmountList)
                {
                    iItemPrice = Math.Round(keyValue.Value / retObj.Qty, 10);
                    itemValue = FieldFormatterUtil.MathRound(baseQty * iItemPrice, RoundType, _amountDecimal);

                    processAmount.Add(keyValue.Key, itemValue);
                }
            }            
            OutSrcInStockCalObject upbObj = new OutSrcInStockCalObject(entryID, billForm, expenseAmount, 0, 0, 0, 0, 0);
            upbObj.MaterialAmountList = materialAmount;
            upbObj.ProcessAmountList = processAmount;
            UpdateExpenseList(upbObj);
            UpdateRowDataByReturn(upbObj, entryID, billForm, curRow);
        }

        /// <summary>
        /// Splits a fee object into the two grid columns on a copy. The process part comes from
        /// GetProcessFee with the type map, and the material part is the total minus the process
        /// part. For example, a total of 150 with 30 of process writes 120 and 30. An object
        /// without expense data writes 0 to both. The lists are then rebuilt on the original
        /// object, not on the copy.
        /// </summary>
        private void BindingFees(OutSrcInStockCalObject feeObj, int row, Dictionary<long, String> expenseTypeDic)
        {
            OutSrcInStockCalObject retObj = ObjectUtils.CreateCopy(feeObj) as OutSrcInStockCalObject;
            var mockAmount = new decimal(0);
            var feeAmount = new decimal(0);
            var totalAmount = retObj.Amount;
            mockAmount = retObj.GetProcessFee(expenseTypeDic);
            feeAmount = totalAmount - mockAmount;
            this.View.Model.SetValue(FMaterialAmount, feeAmount, row);
            View.InvokeFieldUpdateService(FMaterialAmount, row);
            this.View.Model.SetValue(FFeeAmount, mockAmount, row);
            View.InvokeFieldUpdateService(FFeeAmount, row);
            //费用为空时材料费设置为0
            if (retObj.ExpenseAmount == null||retObj.ExpenseAmount.Count==0)
            {
                this.View.Model.SetValue(FMaterialAmount, 0, row);
                this.View.Model.SetValue(FFeeAmount, 0, row);
                this.View.InvokeFieldUpdateService(FMaterialAmount, row);
                this.View.InvokeFieldUpdateService(FFeeAmount, row);
            }
            //数值转成加工费，材料费列表
            HSCommonFunction.GetMaterialCostListFromExpenseData(feeObj, _isCalExp, this._materialCostId);

        }
        #endregion

        #region 基本D
        // 打开下级过滤方案
        bool OpenFilterByNextEntryScheme()
        {
            FilterParameter filterParam = null;

            if (isFromWorkbench)
            {
                filterParam = this.View.OpenParameter.GetCustomParameter("filterParam", null as FilterParameter);
            }
            else
            {
                filterParam = BaseFunction.GetNextEntrySchemeFilter(Context, _serviceProvider, "HS_OutSrcInStockCalFilter", "HS_OutSrcInStockCal");
            }

            if (filterParam != null)
            {
                SetDataByFilter(filterParam);
                return true;
            }
            return false;
        }

        /// <summary>
        /// At startup a saved or passed filter is tried first. The Filter button always shows the
        /// dialog, seeded with the current header ids. A FilterParameter returned by the dialog is
        /// applied, and any other result is ignored.
        /// </summary>
        private void Filtrate(bool fromClick = false)
        {
            if (!fromClick)
            {
                if (OpenFilterByNextEntryScheme())
                {
                    return;
                }
            }

            FilterShowParameter filterMetadata = new FilterShowParameter();
            filterMetadata.FormId = "HS_OutSrcInStockCalFilter";
            filterMetadata.ParentPageId = View.PageId;
            filterMetadata.PageId = View.PageId + "Filter";
            filterMetadata.CustomParams.Add("acctSysId", this.AcctSysID.ToString());
            filterMetadata.CustomParams.Add("acctOrgId", this.AcctOrgID.ToString());
            filterMetadata.CustomParams.Add("acctPolicyId", this.AcctPolicyID.ToString());

            filterMetadata.OpenStyle.ShowType = ShowType.Modal;
            filterMetadata.OpenStyle.CacheId = filterMetadata.PageId;
            View.ShowForm(filterMetadata, (result) =>
            {
                var retValues = result.ReturnData;
                if (retValues is FilterParameter)
                {
                    var filterdata = retValues as FilterParameter;
                    SetDataByFilter(filterdata);
                }
            });
        }

        /// <summary>
        /// All three dimension ids must be non-zero, or nothing changes. The year, period, column
        /// choice and SQL fragment are stored before BindHead and BindEntry read them.
        /// </summary>
        private void SetDataByFilter(FilterParameter param)
        {
            if (param is null) return;
            var fd = param.CustomFilter;
            if (fd is null) return;
            #region 常规的设置
            long systemId = Convert.ToInt64(fd["ACCTGSYSTEMID_Id"]);
            long orgId = Convert.ToInt64(fd["ACCTGORGID_Id"]);
            long acctPolicyId = Convert.ToInt64(fd["ACCTPOLICYID_Id"]);
            if (systemId == 0 || orgId == 0 || acctPolicyId == 0)
            {
                return;
            }
            selectYear = Convert.ToInt32(fd["Year"]);
            selectPeriod = Convert.ToInt32(fd["Period"]);
            this.columnFields = param.ColumnInfo;
            this.filter = GetFilterFormSql(param);
            #endregion
            this.BindHead(systemId, orgId, acctPolicyId);
            this.BindEntry(systemId, orgId, acctPolicyId, selectYear, selectPeriod, this.filter, this.paramfilter);
        }
        /// <summary>
        /// Writes the header inside BeginIniti and EndIniti and refreshes the view. The flags are
        /// computed afterwards because CheckPeriod and the parameter lookups read the header ids
        /// back from the model. DisableBill without a row index only sets the Save and Import
        /// buttons.
        /// </summary>
        private void BindHead(long acctSysId, long acctOrgId, long acctPolicyId)
        {
            #region 常规的设置
            Model.BeginIniti();
            View.Model.SetValue(FAcctgSystemID, acctSysId);
            View.Model.SetValue(FACCTGORGID, acctOrgId);
            View.Model.SetValue(FACCTPOLICYID, acctPolicyId);
            //期间
            View.Model.SetValue(FPERIOD, string.Format(ResManager.LoadKDString("{0}年第{1}期", "003043000000688", SubSystemType.GL), selectYear, selectPeriod));
            //币别
            var curId = CommonServiceHelper.GetCurrencyIDByAcctPolicy(this.Context, acctPolicyId);
            View.Model.SetValue(FCURRENCYID, curId);

            Model.EndIniti();
            View.UpdateView();
            #endregion
            _checkPeriod = this.CheckPeriod(selectYear, selectPeriod);
            _cbEndInited = BaseFunction.CheckCBEndInited(base.Context, acctSysId, acctOrgId, acctPolicyId);
            Object restockByEditObj = Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper.GetParamter(Context, AcctOrgID, 0, "HS_SystemParameter", "FRetStockDataByEdit", 0);
            _checkRestockByEdit = Convert.ToBoolean(restockByEditObj);
            SetRetBillFormSet();
            clearMaterialData = HSPublicServiceHelper.CheckCanClearPURMaterialData(Context, AcctSysID, AcctOrgID, AcctPolicyID); //会计年启用过

            DisableBill(_checkPeriod);
        }
        /// <summary>
        /// Reloads the grid. The current period is read into acctYear and acctPeriod, which
        /// AddNetCtrl compares against. After locking, the buttons are set again because the lock
        /// result may have changed. The default ids and the by-item flag are refreshed, the grid
        /// and _fees are cleared, and the rows are fetched with the stored filter fields.
        /// </summary>
        private void BindEntry(long acctSystemId, long acctOrgId, long acctPolicyId, int year, int period, string filter = null, string paramfilter = null)
        {
            CommonBusinessUtils.GetSystemCurYearPeriod(base.Context, acctSystemId, acctOrgId, acctPolicyId, out acctYear, out acctPeriod);
            AddNetCtrl(acctSystemId, acctOrgId, acctPolicyId);
            DisableBill(_checkPeriod);

            this._processCostId = CommonServiceHelper.GetDefaultProcessExpenseID(base.Context);
            this._materialCostId = CommonServiceHelper.GetDefaultMaterialExpenseID(base.Context);
            this._isCalExp = CommonServiceHelper.GetIsCalByExpenItem(base.Context, AcctPolicyID);
            View.Model.DeleteEntryData(FEntity);
            this._fees.Clear();
            var entryData = OutSrcInStockCalServiceHelper.GetEntry(base.Context, acctSystemId, acctOrgId, acctPolicyId, year, period, this.filter, this.paramfilter);

            var entity = View.Model.BusinessInfo.GetEntity(FEntity);

            var currentEntry = View.Model.GetEntityDataObject(entity);

            // _isUpdateExpenseDic is off while rows are built. After the reference objects are
            // loaded, the virtual hooks have run and the view has been refreshed, the flag is set
            // back on.
            _isUpdateExpenseDic = false;
            if (entryData != null && entryData.Count > 0)
            {
                JSONObject customerData = BeforeBindStockEntryData(entryData);
                View.Model.BeginIniti();
                for (int i = 0; i < entryData.Count; i++)
                {
                    var newObj = new DynamicObject(entity.DynamicObjectType);
                    BindEntryRow(i, entryData[i], newObj);
                    OnBindStockEntryData(entryData[i], newObj, customerData);
                    currentEntry.Add(newObj);
                }
                AfterBindStockEntryData(entryData, customerData);
                // Row objects hold only ids. LoadReferenceObject fills their base-data references
                // so that material, unit and the other fields can be read as objects.
                Kingdee.BOS.ServiceHelper.DBServiceHelper.LoadReferenceObject(Context, currentEntry.ToArray(), entity.DynamicObjectType, false);
                View.Model.EndIniti();
                View.UpdateView(FEntity);
                _isUpdateExpenseDic = true;
            }            

            // Fee editors follow the period check. Material editors additionally require the
            // period not to be end-closed.
            DisableBillForFee(_checkPeriod, -1);
            DisableBillForMat(!_cbEndInited && _checkPeriod, -1);
        }

        /// <summary>
        /// 绑定界面数据之前做的处理，可重写，减少单据调用时的SQL
        /// </summary> 
        protected virtual JSONObject BeforeBindStockEntryData(DynamicObjectCollection stockDatas) { return null; }

        /// <summary>
        /// 绑定界面数据时的逻辑处理，可重写
        /// </summary> 
        protected virtual void OnBindStockEntryData(DynamicObject rowData, DynamicObject newObj, JSONObject customerData) { }

        /// <summary>
        /// 绑定界面数据之后做的处理，可重写
        /// </summary> 
        protected virtual void AfterBindStockEntryData(DynamicObjectCollection stockDatas, JSONObject customerData) { }


        /// <summary>
        /// Maps one service row to a grid row. SEQ is the 1-based position in the result. The row's
        /// expense object is cached under its bill form and entry id, and a repeated entry id
        /// within one form makes Dictionary.Add throw.
        /// </summary>
        private void BindEntryRow(
            int i, DynamicObject obj, DynamicObject newObj)
        {
            newObj["SEQ"] = i + 1;
            newObj["ISCHANGED"] = "0";
            newObj["SRCBILLID"] = obj["FID"];
            newObj["SRCBILLENTRYID"] = obj["FEntryID"];
            newObj["SRCBILLTYPE"] = obj["FBILLFORMID"];
            newObj["BILLTYPEID_ID"] = obj[FBILLTYPEID];
            newObj["BUSINESSTYPE"] = obj["FBUSINESSTYPE"];
            newObj["BILLNO"] = obj[FBILLNO];
            newObj["MATERIALID_ID"] = obj[FMATERIALID];
            newObj["LOTNO_ID"] = obj["FLOT"];
            newObj["ASSIPROPERTYID_ID"] = obj["FAUXPROPID"];
            newObj["UNITID_ID"] = obj["FBASEUNITID"];
            newObj["BASEQTY"] = obj["FBASEUNITQTY"];
            newObj["PRICE"] = obj["FPrice_LC"];
            newObj["AMOUNT"] = obj[FAMOUNT_LC];
            newObj["ACCTGRANGEID_ID"] = obj[FACCTGRANGEID];
            newObj["OWNERID_ID"] = obj["FOWNERID"];
            newObj["STOCKORGID_ID"] = obj[FStockOrgID];
            newObj["STOCKID_ID"] = obj[FStockID];
            newObj["STOCKPLACEID_ID"] = obj["FSTOCKLOCID"];
            newObj["SUPPLIERID_ID"] = obj[FSUPPLIERID];
            newObj["POORDERNO"] = obj["FPOORDERNO"];
            newObj["POORDERROWNO"] = obj["FPOORDERSEQ"];
            newObj["BOMID_ID"] = obj["FBOMID"];
            newObj["BUSINESSDATE"] = obj["FDATE"];
            newObj["SRCCURRENCYID"] = obj["FSETTLECURRID"];
            newObj["STOCKSTATUS_ID"] = obj["FSTOCKSTATUSID"];
            newObj["BILLSEQ"] = obj["FSEQ"];//SEQ字段为明细标识，单据引入会覆盖SEQ字段，而定位字段也是SEQ。所以BILLSEQ保存原值。
            newObj["FHOOKED"] = obj["FHOOKED"];//已经引入成本标识
            newObj["OrderNumber"] = obj["FOrderNumber"]; //放入单据编号字段
            newObj["OrderNumberSeq"] = obj["FOrderNumberSeq"]; //放入单据编号的分录序号字段
            newObj["PLANNO"] = obj["FMTONO"];//计划跟踪号
            newObj["FMRMODE"] = obj["FMRMODE"];//退料方式
            newObj["FGIVEAWAY"] = obj["FGIVEAWAY"];//是否赠品
            newObj["FREMARK"] = obj["FREMARK"];//备注
            OutSrcInStockCalObject expenseObj = obj["ExpenseEntry"] as OutSrcInStockCalObject;
            string billForm = (obj["FBillFormId"]).ToString();
            if (!this._fees.ContainsKey(billForm))
            {
                _fees.Add(billForm, new Dictionary<long, OutSrcInStockCalObject>());
            }
            this._fees[billForm].Add(Convert.ToInt64(obj["FEntryID"]), expenseObj); //费用缓存

            //材料费，加工费
            if (expenseObj != null)
            {
                //require clone
                OutSrcInStockCalObject copiedTarget = ObjectUtils.CreateCopy(expenseObj) as OutSrcInStockCalObject;
                // The split works on a copy so GetProcessFee cannot alter the cached object. The
                // material amount is the total minus the process part. The unit prices are rounded
                // to PriceDecimal with midpoint away from zero and are set only when the quantity
                // is non-zero. For example, 120 over 8 gives 15.
                var mockAmount = copiedTarget.GetProcessFee(_expenseTypeDic);
                var feeAmount = copiedTarget.Amount - mockAmount;
                decimal qty = Convert.ToDecimal(newObj["BASEQTY"]);
                newObj["MATERIALAMOUNT"] = feeAmount;
                newObj["FEEAMOUNT"] = mockAmount;
                newObj["AMOUNT"] = copiedTarget.Amount;
                if (qty != 0)
                {
                    newObj["MATERIALPRICE"] = MathUtil.Round(feeAmount / qty, PriceDecimal, RoundMode.MidpointAwayFromZero);
                    newObj["FEEPRICE"] = MathUtil.Round(mockAmount / qty, PriceDecimal, RoundMode.MidpointAwayFromZero);
                    newObj["PRICE"] = MathUtil.Round(copiedTarget.Amount / qty, PriceDecimal, RoundMode.MidpointAwayFromZero);
                }

                // The material and process lists are filled on the cached object itself, so later
                // edits and dialogs find them.
                HSCommonFunction.GetMaterialCostListFromExpenseData(expenseObj, _isCalExp, this._materialCostId);
            }
            //退料单据录入影响标识
            string isRetEffect = (obj["FISACCTGBILL"]).ToString();
            // Return-bill rows whose FISACCTGBILL is "1" are recorded as changed at load time,
            // using the same "formId_entryId" key as inputHaveUpdateBill, so Save marks them as
            // edited.
            if (_checkRestockByEdit)
            {
                if (isRetEffect == 1.ToString())
                {
                    string entryID = (obj["FEntryID"]).ToString();
                    string retBillForm = (obj["FBILLFORMID"]).ToString();
                    string rowSort = string.Format("{0}_{1}", retBillForm, entryID);
                    if (!haveChangedRowList.Contains(rowSort) && ReturnBillFormSet.Contains(retBillForm))
                    {
                        haveChangedRowList.Add(rowSort);
                    }
                }
            }
        }

        /// <summary>
        /// Saves only in the current inventory period, and not while closing or accounting is
        /// running for these dimensions. Each row with a cache entry that passes CheckFeeSum is
        /// stamped with the dimensions, quantity, currency and business date, then queued. Rows
        /// with FMRMODE "B" are skipped while clearMaterialData is set. Rows that fail the check
        /// are left out without a message. Only queued objects reach UpdateSouceEntry.
        /// </summary>
        private void UpdateSrcBill()
        {
            int intCurYear;
            int intCurPeriod;
            CommonBusinessUtils.GetSystemCurYearPeriod(base.Context,
                this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, out intCurYear, out intCurPeriod);
            if (selectYear != intCurYear || selectPeriod != intCurPeriod)
            {
                var self = ResManager.LoadKDString("当前维度的存货当前年期和过滤的年期不一致，不能进行保存操作！", "003043000033771", SubSystemType.GL);
                View.ShowWarnningMessage(self, "");
                return;
            }
            if (selectYear == intCurYear && selectPeriod == intCurPeriod)
            {
                if (BaseFunction.CheckIsNowCheckOut(Context, AcctSysID, AcctOrgID, AcctPolicyID, selectYear, selectPeriod))
                {
                    var nowcheckout = ResManager.LoadKDString("当前维度正在进行存货期末结账或反结账，不能进行保存操作！", "003043000033770", SubSystemType.GL);
                    View.ShowWarnningMessage(nowcheckout, "");
                    return;
                }
                if (AcctgStencilServiceHelper.CheckIsNowAcctgingForBillForm(Context, AcctSysID, AcctOrgID, AcctPolicyID, selectYear, selectPeriod, "HS_OutSrcInStockCal"))
                {
                    var isNowAccountMsg = ResManager.LoadKDString("当前维度正在进行出库核算或成本计算，不能进行保存操作！", "003043000023143", SubSystemType.GL);
                    View.ShowWarnningMessage(isNowAccountMsg, "");
                    return;
                }
            }
            var currentEntry = this.Model.GetEntityDataObject(_eneity);
            if (currentEntry == null || currentEntry.Count == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("没有可保存的项!", "003043000000883", SubSystemType.GL));
                return;
            }

            IOperationResult result;
            var cdMat = new List<OutSrcInStockCalObject>();
            long acctSysId = this.AcctSysID;
            long acctOrgId = this.AcctOrgID;
            bool updateModified = false;
            Dictionary<long, OutSrcInStockCalObject> objDict = null;
            foreach (DynamicObject entryRow in currentEntry)
            {
                String srcBillForm = (entryRow["SrcBillType"]).ToString();
                var rowSrcBillType = Convert.ToInt64(entryRow["SrcBillEntryID"]);
                var chgStatus = String.Concat(entryRow["FMRMODE"]);
                if (clearMaterialData && chgStatus.Equals("B"))
                {
                    continue;
                }
                if (this._fees.TryGetValue(srcBillForm, out objDict))
                {
                    if (objDict.ContainsKey(rowSrcBillType))
                    {
                        updateModified = this.CheckFeeSum(
                            objDict[rowSrcBillType], entryRow);
                    }
                    else
                    {
                        updateModified = false;
                    }
                }
                else
                {
                    updateModified = false;
                }
                if (updateModified)
                {
                    this._fees[srcBillForm][rowSrcBillType].AcctSysId = acctSysId;
                    this._fees[srcBillForm][rowSrcBillType].AcctOrgId = acctOrgId;
                    this._fees[srcBillForm][rowSrcBillType].Qty = Convert.ToDecimal(entryRow["BASEQTY"]);
                    this._fees[srcBillForm][rowSrcBillType].CurrencyId = CurrencyID;
                    this._fees[srcBillForm][rowSrcBillType].BusinessDate = Convert.ToDateTime((entryRow["BusinessDate"])).Date;
                    // Hooked rows keep their process fee, because NeedUpdateProcessFee is off, and
                    // are saved under the hooked price source. Other rows are saved as hand
                    // modified.
                    if (entryRow.GetValue<String>("FHooked") == "1")
                    {
                        //已引入的单据不可重算
                        this._fees[srcBillForm][rowSrcBillType].NeedUpdateProcessFee = false;
                        this._fees[srcBillForm][rowSrcBillType].AcctgPriceSource = Core.AcctgPriceSource.InStockHook;
                    }
                    else
                    {
                        this._fees[srcBillForm][rowSrcBillType].AcctgPriceSource = Core.AcctgPriceSource.HandModify_WWInStockAcctg;
                    }
                    //增加退料数据编辑信息传递
                    string detKey = string.Format("{0}_{1}", srcBillForm, rowSrcBillType);
                    if (this.haveChangedRowList.Contains(detKey))
                    {
                        this._fees[srcBillForm][rowSrcBillType].IsRestockByEdit = true;
                    }
                    cdMat.Add(this._fees[srcBillForm][rowSrcBillType]);
                }
                else
                {
                    result = new OperationResult();
                    result.IsSuccess = false;
                }
            }
            result = OutSrcInStockCalServiceHelper.UpdateSouceEntry(base.Context, cdMat, AcctPolicyID);
            if (result.IsSuccess)
            {
                // After a successful save, the estimate date is set for the period, and every
                // row's FIsChanged is reset to 0.
                InStockEstimateServiceHelper.SetInEstimateDate(base.Context, AcctSysID, AcctOrgID, AcctPolicyID, selectYear, selectPeriod);
                this.ResetChangedFlag();
                View.ShowMessage(ResManager.LoadKDString("保存成功", "003043000000631", SubSystemType.GL));
            }
            else
            {
                var msgSb = new StringBuilder();
                foreach (var item in result.ValidationErrors)
                {
                    msgSb.AppendLine(item.Message);
                }
                var showResult = new OperateResult();
                showResult.SuccessStatus = false;
                showResult.Message = msgSb.ToString();
                var res = new OperateResultCollection();
                res.Add(showResult);
                View.ShowOperateResult(res, "BOS_BatchTips");
            }
        }

        /// <summary>
        /// Fills processAmountList. A by-item policy copies each ExpenseAmount entry whose type
        /// code is "WW". Any other policy adds feeAmount under the default process id.
        /// </summary>
        private void GetProcessExpenseList(Dictionary<long, decimal> processAmountList, OutSrcInStockCalObject expenseObj, Dictionary<long, string> expenseTypeDic, decimal feeAmount)
        {
            if (_isCalExp)
            {
                IEnumerable<long> processTypeExids = expenseTypeDic.Where((a) => a.Value == "WW").Select((a) => a.Key);
                var processAmts = expenseObj.ExpenseAmount.Where((a) => processTypeExids.Contains(a.Key));
                foreach (KeyValuePair<long, Tuple<decimal, string, string>> amtExp in processAmts)
                {
                    processAmountList.Add(amtExp.Key, amtExp.Value.Item1);
                }
            }
            else
            {
                processAmountList.Add(this._processCostId, feeAmount);
            }
        }
        /// <summary>
        /// Resets FIsChanged to 0 on every row in one initialization block after a save.
        /// </summary>
        private void ResetChangedFlag()
        {
            var cnt = View.Model.GetEntryRowCount(FEntity);
            View.Model.BeginIniti();
            for (int i = 0; i < cnt; i++)
            {
                View.Model.SetValue(FIsChanged, 0, i);
            }
            View.Model.EndIniti();
        }
        /// <summary>
        /// A policy that does not calculate by item always passes. A by-item policy passes only
        /// when the item amounts sum exactly to the row's Amount: items 100 and 30 against 130
        /// pass, and against 129.99 fail. A missing object or expense map passes only when the row
        /// amount is 0.
        /// </summary>
        private bool CheckFeeSum(OutSrcInStockCalObject outSrcInStockCalObject,
            DynamicObject entryRow)
        {
            if (!this._isCalExp)
            {
                return true;
            }
            decimal feeSum = new decimal(0);
            decimal amt = Convert.ToDecimal(entryRow["Amount"]);
            if (outSrcInStockCalObject == null || outSrcInStockCalObject.ExpenseAmount == null)
            {
                return feeSum == amt;
            }
            foreach (var item in outSrcInStockCalObject.ExpenseAmount)
            {
                if (item.Value != null)
                {
                    feeSum += item.Value.Item1;
                }
            }
            return feeSum == amt;
        }

        /// <summary>
        /// Each string becomes the id, value and caption, in the user's locale, of a combo item. A
        /// null or empty list sets no items.
        /// </summary>
        private void BindComboxByKey(List<string> list, String controlKey)
        {
            var enumItems = new List<EnumItem>();
            if (list != null && list.Count > 0)
            {
                EnumItem enumItem;
                foreach (String item in list)
                {
                    enumItem = new EnumItem();
                    enumItem.EnumId = item;
                    enumItem.Value = item;
                    enumItem.Caption = new LocaleValue(item, Context.UserLocale.LCID);
                    enumItems.Add(enumItem);
                }
            }
            var comboFieldEditor = View.GetControl<ComboFieldEditor>(controlKey);
            comboFieldEditor.SetComboItems(enumItems);
        }

        /// <summary>
        /// Lookup filters for the header fields. Choosing an org before a system shows an error and
        /// returns empty, which cancels the lookup. Policies are limited to those valid for the
        /// chosen system and org. Any other field gets a single space, which is not empty, so its
        /// lookup opens without extra conditions.
        /// </summary>
        private String GetFilter(string fieldKeyUpper)
        {
            if (fieldKeyUpper == FACCTGORGID && AcctSysID == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.GL));
                return String.Empty;
            }
            StringBuilder filter = new StringBuilder();

            switch (fieldKeyUpper)
            {
                case FAcctgSystemID:  // 核算体系：已审核，未禁用
                    filter.Append(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
                    break;
                case FACCTGORGID:
                    filter.Append(GetAcctOrgFilter());
                    break;
                case FACCTPOLICYID:
                    filter.Append(CommonBusinessUtils.GetAcctPolicyFilterByAcctRange(Context, AcctSysID, AcctOrgID, true));
                    break;
                default:
                    filter.Append(" ");
                    break;
            }
            return filter.ToString();
        }
        /// <summary>
        /// Only the policy field is checked. It fails when no usable policy exists for the chosen
        /// system and org, and the helper gets the view to report it.
        /// </summary>
        private bool CheckBaseData(string fieldKeyUpper)
        {
            bool iCheck = true;
            switch (fieldKeyUpper)
            {
                case FACCTPOLICYID:
                    iCheck = CommonBusinessUtils.CheckHaveAcctPolicy(base.Context, AcctSysID, AcctOrgID.ToString(), View, true);
                    break;
                default:
                    iCheck = true;
                    break;
            }
            return iCheck;
        }
        private string GetAcctOrgFilter()
        {
            return CommonBusinessUtils.GetAcctOrgFilter(base.Context, View, this.AcctSysID, true);
        }
        /// <summary>
        /// Turns the filter's custom values into SQL fragments, each starting with " and ". The
        /// fragments use the table aliases t0, entry, mat, acctRange and costc of the service's
        /// entry query. Ids are converted to numbers, and text values have single quotes doubled.
        /// The bill number and material number bounds are inclusive. paramfilter is reset first, so
        /// a filter without custom values leaves it null.
        /// </summary>
        private String GetFilterFormSql(FilterParameter filterdata)
        {
            paramfilter = null;
            StringBuilder filter = new StringBuilder();
            var filterRow = filterdata;
            if (filterRow != null)
            {
                DynamicObject filterData = filterRow.CustomFilter;
                if (filterData != null)
                {
                    if (filterData["ACCTGRANGEID_Id"] != null && Convert.ToInt64(filterData["ACCTGRANGEID_Id"]) != 0)
                        filter.AppendFormat(" and acctRange.FACCTGRANGEID={0} ", Convert.ToInt64(filterData["ACCTGRANGEID_Id"]));

                    if (filterData["STOCKORGID_Id"] != null && Convert.ToInt64(filterData["STOCKORGID_Id"]) != 0)
                        filter.AppendFormat(" and t0.FStockOrgID={0} ", Convert.ToInt64(filterData["STOCKORGID_Id"]));
                    if (filterData["STOCKID_Id"] != null && Convert.ToInt64(filterData["STOCKID_Id"]) != 0)
                        filter.AppendFormat(" and entry.FStockID={0} ", Convert.ToInt64(filterData["STOCKID_Id"]));
                    if (filterData["BILLNO"] != null && !String.IsNullOrEmpty(filterData["BILLNO"].ToString()))
                        filter.AppendFormat(" and t0.FBILLNO>='{0}' ", filterData["BILLNO"].ToString().Replace("'", "''"));
                    if (filterData["ENDBILLNO"] != null && !String.IsNullOrEmpty(filterData["ENDBILLNO"].ToString()))
                        filter.AppendFormat(" and t0.FBILLNO<='{0}' ", filterData["ENDBILLNO"].ToString().Replace("'", "''"));
                    if (filterData["MATERIALID_Id"] != null && Convert.ToInt64(filterData["MATERIALID_Id"]) != 0)
                        filter.AppendFormat(" and mat.FNUMBER>='{0}' ", ((DynamicObject)filterData["MATERIALID"])["Number"].ToString().Replace("'", "''"));
                    if (filterData["ENDMATERIALID_Id"] != null && Convert.ToInt64(filterData["ENDMATERIALID_Id"]) != 0)
                        filter.AppendFormat(" and mat.FNUMBER<='{0}' ", ((DynamicObject)filterData["ENDMATERIALID"])["Number"].ToString().Replace("'", "''"));
                    if (filterData["Amount"] != null)
                        filter.AppendFormat(" and isnull(costc.FAMOUNT_LC,0)>={0} ", filterData["Amount"]);
                    if (filterData["EndAmount"] != null)
                        filter.AppendFormat(" and isnull(costc.FAMOUNT_LC,0)<={0} ", filterData["EndAmount"]);
                    if (filterData["OwnerID"] != null && Convert.ToInt64((filterData["OwnerID"] as DynamicObject)["Id"]) != 0)
                        filter.AppendFormat("and t0.FOwnerID = {0}", Convert.ToInt64((filterData["OwnerID"] as DynamicObject)["Id"]));

                    paramfilter = filterdata.FilterString;
                }
            }

            return filter.ToString();
        }

        /// <summary>
        /// Shows the grid fields chosen in the filter's column list and hides the rest under the
        /// "OutSrcVisible" style key. Entrys[1] is taken as the grid entity. The auxiliary property
        /// is handled separately through the helper. Without column info, nothing changes.
        /// </summary>
        private void ShowColumns()
        {
            if (columnFields == null) return;
            Dictionary<string, ColumnField> dic = columnFields.ToDictionary(k => k.Key.ToUpperInvariant(), v => v);
            List<Field> list = this.View.Model.BusinessInfo.Entrys[1].Fields;
            foreach (var field in list)
            {
                if (dic.ContainsKey(field.Key.ToUpperInvariant()))
                {
                    this.View.StyleManager.SetVisible(field.Key, "OutSrcVisible", true);
                }
                else
                {
                    this.View.StyleManager.SetVisible(field.Key, "OutSrcVisible", false);
                }
            }

            RelatedFlexGroupField auxProp = View.Model.BusinessInfo.Entrys[1].Fields.FirstOrDefault(i => i.Key.ToUpperInvariant() == FASSIPROPERTYID) as RelatedFlexGroupField;//辅助属性字段
            if (auxProp != null)
            {
                if (dic.ContainsKey(auxProp.Key.ToUpperInvariant()))
                {
                    BaseFunction.SetVisibleForAuxProp(View, auxProp, "OutSrcVisible", true);
                }
                else
                {
                    BaseFunction.SetVisibleForAuxProp(View, auxProp, "OutSrcVisible", false);
                }
            }
        }

        #region 成本物理锁
        /// <summary>
        /// Network lock state. netCtrlString is the key "dimensionId&amp;year&amp;period" of the
        /// lock held, acctYear and acctPeriod are the current inventory period from BindEntry, and
        /// isNetConflict stays true unless acquiring the lock failed.
        /// </summary>
        private NetworkCtrlResult networkCtrl;
        private String netCtrlString;
        private int acctYear = 0;
        private int acctPeriod = 0;
        private bool isNowOrFuture = false;
        private bool isNetConflict = false;
        /// <summary>
        /// 界面关闭时删除网控
        /// </summary>
        private void DeleteNetCtrl()
        {
            if (!ObjectUtils.IsNullOrEmpty(networkCtrl))
            {
                Kingdee.BOS.ServiceHelper.NetworkCtrlServiceHelper.CommitNetCtrl(this.Context, this.networkCtrl);
            }
        }

        /// <summary>
        /// Changes only the form title. With false, the view label is appended to show the form is
        /// read-only.
        /// </summary>
        private void LockToolBtnByNetCtrl(bool b)
        {
            var title = (String)this.View.GetFormTitle();
            this.View.SetFormTitle(b ? new LocaleValue(title) : new LocaleValue(String.Format("{0}-{1}", title, ResManager.LoadKDString("查看", "0034861000023297", SubSystemType.GL))));
        }
        /// <summary>
        /// Acquires the lock for the current dimension and period. An unchanged key with a live
        /// handle is kept. A changed key releases the old lock first. A lock is taken only when the
        /// no-network-control parameter is unset or false and the selected period is current or
        /// future. On failure, the user is warned, the key and handle are cleared, and
        /// isNetConflict turns false, which disables Save and Import.
        /// </summary>
        private void AddNetCtrl(long acctSystemId, long acctOrgId, long acctPolicyId)
        {
            isNetConflict = true;
            String iDimDis = String.Empty;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(netCtrlString))
            {
                iDimDis = String.Format("{0}&{1}&{2}", CommonServiceHelper.GetDimensionIDByAcctPolicy(base.Context, acctSystemId, acctOrgId, acctPolicyId), selectYear, selectPeriod);
                if (netCtrlString.Equals(iDimDis))
                {
                    if (!ObjectUtils.IsNullOrEmpty(networkCtrl))//如果维度没有发生变化直接返回
                    {
                        return;
                    }
                }
                this.DeleteNetCtrl();
                netCtrlString = iDimDis;
            }
            else
                netCtrlString = String.Format("{0}&{1}&{2}", CommonServiceHelper.GetDimensionIDByAcctPolicy(base.Context, acctSystemId, acctOrgId, acctPolicyId), selectYear, selectPeriod);

            var paramObj = CommonServiceHelper.GetSystemParaData(base.Context,
                0, SystemParaKeyConst.HS_COSTMAINTAINNETNOTCTRL,
                "HS_SystemParameter", 0); //无网控
            bool noNetCtrlLimit = ObjectUtils.IsNullOrEmptyOrWhiteSpace(paramObj) || !Convert.ToBoolean(paramObj);
            // Periods are compared as year times 100 plus period. Year 5 period 12 gives 512 and
            // year 6 period 1 gives 601, so 512 counts as past against 601.
            isNowOrFuture = (selectYear * 100 + selectPeriod) >= (acctYear * 100 + acctPeriod);
            if (noNetCtrlLimit && isNowOrFuture)
            {
                networkCtrl = this.GetNetMutex();
                if (!networkCtrl.StartSuccess)
                {
                    string msg = networkCtrl.Message + Environment.NewLine + ResManager.LoadKDString("如需取消网控，请在成本管理系统参数中勾选“关闭成本维护相关功能网控”。", "003043000026640", SubSystemType.GL);
                    View.ShowWarnningMessage(msg);
                    netCtrlString = String.Empty;
                    networkCtrl = new NetworkCtrlResult();
                    isNetConflict = false;
                    this.LockToolBtnByNetCtrl(false);
                    return;
                }
                this.LockToolBtnByNetCtrl(true);
            }
            else
            {
                this.LockToolBtnByNetCtrl(true);
            }
        }
        /// <summary>
        /// Registers a mutex object keyed by the class name plus netCtrlString. Two views on the
        /// same dimension and period collide, while different periods do not. The operation text
        /// shown to a blocked user names the form, the dimensions, the year and the period.
        /// </summary>
        private NetworkCtrlResult GetNetMutex()
        {
            LocaleValue formName = View.BusinessInfo.GetForm().Name;
            var netCtrlObj = Kingdee.BOS.ServiceHelper.NetworkCtrlServiceHelper.AddNetCtrlObj(this.Context, formName, this.GetType().Name, this.GetType().Name + this.netCtrlString, NetworkCtrlType.BusinessObjOperateMutex, null, " ", true, true);
            Kingdee.BOS.ServiceHelper.NetworkCtrlServiceHelper.AddMutexNetCtrlObj(base.Context, netCtrlObj.Id, netCtrlObj.Id);
            NetWorkRunTimeParam netWorkRunTimeParam = new NetWorkRunTimeParam();
            LocaleValue operation = new LocaleValue(string.Format("{0}-({1}+{2}+{3}+{4}+{5})",
                (string)formName + ResManager.LoadKDString("-编辑", "003043000026641", SubSystemType.GL),
                this.AcctSysName,
                this.AcctOrgName,
                this.AcctPolicyName,
                string.Concat(this.selectYear, ResManager.LoadKDString("年", "003043000001465", SubSystemType.GL)),
                string.Concat(this.selectPeriod, ResManager.LoadKDString("期", "003043000007567", SubSystemType.GL))));
            netWorkRunTimeParam.BillName = formName;
            netWorkRunTimeParam.OperationName = operation;
            netWorkRunTimeParam.OperationDesc = operation.ToString();

            return Kingdee.BOS.ServiceHelper.NetworkCtrlServiceHelper.BeginNetCtrl(this.Context, netCtrlObj, netWorkRunTimeParam);
        }

        #endregion

        /// <summary>
        /// Header id readers. Each returns 0 when the base-data field is empty. Callers treat 0 as
        /// "not chosen".
        /// </summary>
        private long AcctOrgID
        {
            get
            {
                DynamicObject obj = Model.GetValue(FACCTGORGID) as DynamicObject;
                if (obj != null)
                {
                    return Convert.ToInt64(obj["Id"]);
                }
                return 0;
            }
        }
        private long AcctSysID
        {
            get
            {
                DynamicObject obj = Model.GetValue(FAcctgSystemID) as DynamicObject;
                if (obj != null)
                {
                    return Convert.ToInt64(obj["Id"]);
                }
                return 0;
            }
        }
        private long AcctPolicyID
        {
            get
            {
                DynamicObject obj = Model.GetValue(FACCTPOLICYID) as DynamicObject;
                if (obj != null)
                {
                    return Convert.ToInt64(obj["Id"]);
                }
                return 0;
            }
        }

        private long CurrencyID
        {
            get
            {
                DynamicObject obj = Model.GetValue(FCURRENCYID) as DynamicObject;
                if (obj != null)
                {
                    return Convert.ToInt64(obj["Id"]);
                }
                return 0;
            }
        }
        /// <summary>
        /// Header name readers used only in the network lock's operation text. Each returns an
        /// empty string when the field is empty.
        /// </summary>
        private String AcctOrgName
        {
            get
            {
                DynamicObject obj = Model.GetValue(FACCTGORGID) as DynamicObject;
                if (obj != null)
                {
                    return Convert.ToString(obj["Name"]);
                }
                return string.Empty;
            }
        }
        private string AcctSysName
        {
            get
            {
                DynamicObject obj = Model.GetValue(FAcctgSystemID) as DynamicObject;
                if (obj != null)
                {
                    return Convert.ToString(obj["Name"]);
                }
                return string.Empty;
            }
        }
        private string AcctPolicyName
        {
            get
            {
                DynamicObject obj = Model.GetValue(FACCTPOLICYID) as DynamicObject;
                if (obj != null)
                {
                    return Convert.ToString(obj["Name"]);
                }
                return string.Empty;
            }
        }
        #endregion
    }
}
