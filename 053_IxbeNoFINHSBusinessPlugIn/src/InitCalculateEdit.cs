/*
 * Handles the entry form for initial inventory-costing data. The head holds an accounting system,
 * accounting organisation, accounting policy and an optional stock organisation and warehouse.
 * Each material row carries opening quantities and amounts plus a child list of per-expense-item
 * amounts (HS_INITEXPENSEDETAIL). Toolbar actions load rows through server helpers on a queued
 * task (DoTask → BindData → BindEntityNewVer, with AsyncCallback and OnQueryProgressValue driving
 * the progress bar), pull data from another bill (DoImport → SetExpenseData), or apply spreadsheet
 * data (BeforeImportData → UpdateEntityData). BeforeSave enforces year-start + received − sent =
 * opening for materials and expense lines, and uses the isTabSumSave and isZeroSave flags to carry
 * the user's answer into a re-invoked Save. Once the dimension has ended initialization, the form
 * opens in view status and toolbar actions and editing are disabled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Util;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// Instances keep per-form state across events: the save confirmation flags, the data-changed
    /// flag that guards dimension changes, and the progress value polled while a queued task runs.
    /// </summary>
    public class InitCalculateEdit : 
        Kingdee.BOS.Core.Bill.PlugIn.AbstractBillPlugIn
    {
        /// <summary>
        /// Head field keys. The HEAD_ constants and FHEADSTOCKID are already upper case, so they
        /// can be matched directly against the ToUpperInvariant keys in the switch statements of
        /// DataChanged, GetFilter and SetBaseDataF8SelectSpecialFilter.
        /// </summary>
        private const string HEAD_FACCTGSYSTEMID = "FACCTGSYSTEMID";
        private const string HEAD_FACCTGORGID = "FACCTGORGID";
        private const string HEAD_FACCTPOLICY = "FACCTPOLICYID";
        private const string HEAD_FCURRENCY = "FLOCCURRENCYID";
        private const string HEAD_FSTOCKORGID = "FHEADSTOCKORGID";
        private const string FHEADSTOCKID = "FHEADSTOCKID";
        private const string TAB_EXPENSE = "";
        /// <summary>
        /// Entity keys: FMaterEntity is the material entry grid and FExpenEntity its per-expense
        /// child entity. FMaterEntity also names the spreadsheet column that carries each material
        /// row's entry Id during import.
        /// </summary>
        private const string FMaterEntity = "FMaterEntity";
        private const string FExpenEntity = "FExpenEntity";
        private const string Sys_STKCategory = "STK";
        private const string SysPro_STKInitKey = "IsInvEndInitial";
        private const string FACCTGRANGEID = "FACCTGRANGEID";
        private const string FOWNERTYPEID = "FOWNERTYPEID";
        private const string FOWNERID = "FOWNERID";
        private const string FSTOCKORGID = "FSTOCKORGID";
        private const string FSTOCKPLACEID = "FSTOCKPLACEID";
        private const string FSTOCKID = "FSTOCKID";
        private const string FMATERIALID = "FMATERIALID";
        private const string FVALUATIONMETHOD = "FVALUATIONMETHOD";
        private const string FAUXPROPID = "FAUXPROPID";
        private const string FLOT = "FLOT";
        private const string FBOMNO = "FBOMNO";
        private const string FPLANNO = "FPLANNO";
        private const string FPROJECTNO = "FPROJECTNO";
        private const string FSEQUENCENO = "FSEQUENCENO";
        private const string FUNITID = "FUNITID";
        private const string FSTOCKINSEQ = "FSTOCKINSEQ";
        private const string FCURRENCYID = "FCURRENCYID";
        private const string FYTDQTY = "FYTDQTY";
        private const string FYRTOTALQTY = "FYRTOTALQTY";
        private const string FYSTOTALQTY = "FYSTOTALQTY";
        private const string FINITQTY = "FINITQTY";
        private const string FYTDAMOUNT = "FYTDAMOUNT";
        private const string FYRECEIVEAMOUNT = "FYRECEIVEAMOUNT";
        private const string FYSENDAMOUNT = "FYSENDAMOUNT";
        private const string FINITAMOUNT = "FINITAMOUNT";
        private const string FYTDTOTALAMOUNT = "FYTDTOTALAMOUNT";
        private const string FYRTOTALAMOUNT = "FYRTOTALAMOUNT";
        private const string FYSTOTALAMOUNT = "FYSTOTALAMOUNT";
        private const string FINITTOTALAMOUNT = "FINITTOTALAMOUNT";
        private const string FINITPRICE = "FINITPRICE";
        /// <summary>
        /// Expense line field keys, used as query columns in SetExpenseData and as spreadsheet
        /// columns in expense-level imports.
        /// </summary>
        private const string FEXPENSEID = "FEXPENSEID";
        private const string FEXPYTDAMOUNT = "FEXPYTDAMOUNT";
        private const string FEXPYRECEIVEAMOUNT = "FEXPYRECEIVEAMOUNT";
        private const string FEXPYSENDAMOUNT = "FEXPYSENDAMOUNT";
        private const string FEXPINITAMOUNT = "FEXPINITAMOUNT";
        /// <summary>
        /// Names without the F prefix are DynamicObject property names used when reading or writing
        /// rows directly (objMat[INITAMOUNT]). The F-prefixed keys above reach the same values
        /// through View.Model.SetValue/GetValue and query columns.
        /// </summary>
        private const string YTDQTY = "YTDQTY";
        private const string YRTOTALQTY = "YRTOTALQTY";
        private const string YSTOTALQTY = "YSTOTALQTY";
        private const string INITQTY = "INITQTY";
        private const string YTDAMOUNT = "YTDAMOUNT";
        private const string YRECEIVEAMOUNT = "YRECEIVEAMOUNT";
        private const string YSENDAMOUNT = "YSENDAMOUNT";
        private const string INITAMOUNT = "INITAMOUNT";
        private const string EXPYTDAMOUNT = "EXPYTDAMOUNT";
        private const string EXPYRECEIVEAMOUNT = "EXPYRECEIVEAMOUNT";
        private const string EXPYSENDAMOUNT = "EXPYSENDAMOUNT";
        private const string EXPINITAMOUNT = "EXPINITAMOUNT";
        private const string FPRODUCEDATE = "FPRODUCEDATE";
        private const string FEXPIRYDATE = "FEXPIRYDATE";

        /// <summary>
        /// One-shot flag. It is set when the user answers No to the tab-sum warning in
        /// DealTabSumSave, just before Save is invoked again. It stops DoZeroKeyFalse from raising
        /// that warning during the re-save and is cleared at the end of BeforeSave.
        /// </summary>
        private bool isTabSumSave;
        /// <summary>
        /// Set when the user accepts zero-cost rows in DealZeroSave, after which DoSave stops
        /// warning about zero-cost rows. Only the No branch of DealTabSumSave clears it.
        /// </summary>
        private bool isZeroSave;
        /// <summary>
        /// Becomes true after an FINITAMOUNT edit. While it is set, changing or looking up the
        /// accounting system or organisation is cancelled with a save prompt, and GetInitData does
        /// not start a fetch. It is cleared on new data or when the user declines to save.
        /// </summary>
        private bool isDataChanged;
        /// <summary>
        /// Chooses which branch BindData runs on the queued task; it is set immediately before
        /// DoTask.
        /// </summary>
        private InitCalculateEdit.BindDataType _dataType;
        /// <summary>
        /// Progress value reported by OnQueryProgressValue. AsyncCallback sets it to 100 to finish,
        /// and 101 marks the finish as already handled.
        /// </summary>
        private int _processRate;
        /// <summary>
        /// Spreadsheet tables captured in BeforeImportData and read later by UpdateEntityData on
        /// the queued task; only the first table is used.
        /// </summary>
        private DataTableCollection _importDataTables;

        /// <summary>
        /// Value from CommonBusinessUtils.GetDividBasic for the current dimension. It is refreshed
        /// on new data, on bind and on policy change, and is passed to the stock and
        /// stock-organisation lookup filters.
        /// </summary>
        private int divideBasic;

        /// <summary>
        /// Selects the branch in BindData: UpdateData calls UpdateHSData and then rebuilds expense
        /// lines, while Init calls GetInitCalculateData.
        /// </summary>
        private enum BindDataType
        {
            UpdateData,
            ImportHS,
            Init
        }

        /// <summary>
        /// 判断加载
        /// </summary>
        protected bool OnLoading;
       
        /// <summary>
        /// Collects BeforeSave findings across all material rows. errKey holds the first error kind
        /// met and errValue the comma-terminated row numbers of that kind; warnKey and warnValue do
        /// the same for warnings. isNoExpen and noExpenSeq mark rows whose expense list must be
        /// rebuilt from the material totals.
        /// </summary>
        private class ErrInfor
        {
            public bool isNoExpen;
            public string errValue = string.Empty;
            public string warnValue = string.Empty;
            public string expName = string.Empty;
            public string errKey = string.Empty;
            public string warnKey = string.Empty;
            public string noExpenSeq = string.Empty;
        }

        #region 初始化
        //初始化插件
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Stays true until the end of AfterBindData, so the stock-organisation and warehouse
            // values set while loading do not empty the material entry in DataChanged.
            OnLoading = true;
            if (base.View.BillBusinessInfo == null)
            {
                return;
            }
            TabControl tabControl = this.View.GetControl<TabControl>("FTabEntry");
            if (tabControl != null)
            {
                // Enables selection-change events on the FTabEntry tab control, which
                // TabItemSelectedChange relies on to adjust the expense fields.
                tabControl.SetFireSelChanged(true);
            }
        }

        /// <summary>
        /// In edit status the accounting system, organisation and policy are locked, and
        /// SetBillStatus may switch the form to view status.
        /// </summary>
        public override void OnBillInitialize(BillInitializeEventArgs e)
        {
            base.OnBillInitialize(e);
            if (e.Paramter.Status == OperationStatus.EDIT)
            {
                this.View.GetFieldEditor(HEAD_FACCTGSYSTEMID, 0).Enabled = false;
                this.View.GetFieldEditor(HEAD_FACCTGORGID, 0).Enabled = false;
                this.View.GetFieldEditor(HEAD_FACCTPOLICY, 0).Enabled = false;
                SetBillStatus(e);
            }
        }

        /// <summary>
        /// Prefills the head for a new bill and records divideBasic when the whole dimension is
        /// known.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            HideProgressBar();
            // A new bill starts with no unsaved amounts, so dimension lookups are not blocked by a
            // save prompt.
            this.isDataChanged = false;
            long lAcctSysID = CommonServiceHelper.GetDefaultAccountSystemID(base.Context);
            // With several organisations only the default accounting system is filled and the user
            // picks the organisation; a single-organisation context fills the whole dimension.
            if (this.Context.IsMultiOrg)
            {
                View.Model.SetValue(HEAD_FACCTGSYSTEMID, lAcctSysID);
            }
            else
            {
                // Resolves the main accounting organisation of the current organisation and its
                // default policy under the default system. All three ids must be positive;
                // otherwise the user is told to configure the defaults and the head stays empty.
                long lOrgID = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, this.Context.CurrentOrganizationInfo.ID);
                long lAcctPolicyID = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, lOrgID, lAcctSysID);
                if (lAcctSysID > 0 && lOrgID > 0 && lAcctPolicyID > 0)
                {
                    View.Model.SetValue(HEAD_FACCTGSYSTEMID, lAcctSysID);
                    View.Model.SetValue(HEAD_FACCTGORGID, lOrgID);
                    View.Model.SetValue(HEAD_FACCTPOLICY, lAcctPolicyID);
                    long lCurrencyID = CommonServiceHelper.GetCurrencyIDByAcctPolicy(base.Context, lAcctPolicyID);
                    base.View.Model.SetValue(HEAD_FCURRENCY, lCurrencyID);
                    // Computed only after the policy is in place; AcctSysID and the other
                    // properties read back the values just set.
                    divideBasic = CommonBusinessUtils.GetDividBasic(this.Context, this.AcctSysID, this.AcctOrgID, this.AcctPolicyID);
                }
                else
                {
                    View.ShowMessage(ResManager.LoadKDString("当前为单体组织，请先设定默认核算体系及核算组织默认会计政策！", "003043000000523", SubSystemType.FIN, new object[0]));
                }
            }
        }

        /// <summary>
        /// Sets tab visibility and the toolbar and editing state for the bound bill, then locks the
        /// accounting system and organisation through FinUtil.FINStdLockField.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.SetDisplay(this.AcctPolicyID);
            // Part of these toggles is overwritten: SetBarEnable below sets tbCheckData and
            // tbInsertStock again from the initialization status and the view status.
            if (this.View.OpenParameter.Status == OperationStatus.EDIT)
            {
                this.View.GetMainBarItem("tbCheckData").Enabled = true;
                this.View.GetMainBarItem("tbInsertStock").Enabled = true;
                HideProgressBar();
            }
            else
            {
                this.View.GetMainBarItem("tbCheckData").Enabled = false;
                this.View.GetMainBarItem("tbInsertStock").Enabled = false;
            }
            HideProgressBar();
            SetBarEnable();
            // Recomputed from the bound head, so the stock lookup filters use the current
            // dimension.
            divideBasic = CommonBusinessUtils.GetDividBasic(this.Context, this.AcctSysID, this.AcctOrgID, this.AcctPolicyID);
            FinUtil.FINStdLockField(base.View, new string[]
			    {
			        HEAD_FACCTGSYSTEMID,
			        HEAD_FACCTGORGID
			    });
            // Loading ends here; from now on, edits to the stock organisation or warehouse clear
            // the material entry.
            OnLoading = false;
        }

        /// <summary>
        /// Enables editing and data actions only when the dimension has not ended inventory-costing
        /// initialization and the form is not in view status. Returns the initialization flag.
        /// </summary>
        private bool SetBarEnable()
        {
            Entity expEntity = base.View.Model.BillBusinessInfo.GetEntity(FExpenEntity);
            bool isInit = CommonServiceHelper.IsEndInit(base.Context, this.AcctOrgID, this.AcctSysID, this.AcctPolicyID, "HS");
            bool bEnable = !isInit && this.View.OpenParameter.Status != OperationStatus.VIEW;
            SetBarEnable(expEntity, bEnable);
            return isInit;
        }

        private void HideProgressBar()
        {
            if (View.GetControl<ProgressBar>("FProgressBar") != null)
            {
                this.View.GetControl<ProgressBar>("FProgressBar").Visible = false;
            }
        }

        /// <summary>
        /// Applies one enable state to the main toolbar, the expense toolbar, the zero-cost flag,
        /// the editable material amount fields and the whole expense entity. DoTask passes false
        /// while a task runs, and OnQueryProgressValue passes true when the task finishes.
        /// </summary>
        private void SetBarEnable(Entity expEntity, bool enable)
        {
            this.View.GetMainBarItem("tbSNew").Enabled = enable;
            this.View.GetMainBarItem("tbNew").Enabled = enable;
            this.View.GetMainBarItem("tbSplitSave").Enabled = enable;
            this.View.GetMainBarItem("tbSave").Enabled = enable;
            this.View.GetMainBarItem("tbModify").Enabled = enable;

            this.View.GetMainBarItem("tbGetInitData").Enabled = enable;
            this.View.GetMainBarItem("tbUpdateData").Enabled = enable;
            this.View.GetMainBarItem("tbCheckData").Enabled = enable;
            this.View.GetMainBarItem("tbInsertStock").Enabled = enable;
            this.View.GetMainBarItem("tbInput").Enabled = enable;
            this.View.GetMainBarItem("TBINIMPORT").Enabled = enable;
            this.View.GetMainBarItem("TBOUTIMPORT").Enabled = enable;
            base.View.GetBarItem("FExpToolbar", "tbAddLine").Enabled = enable;
            base.View.GetBarItem("FExpToolbar", "tbDelLine").Enabled = enable;
            base.View.GetBarItem("FExpToolbar", "tbInsertLine").Enabled = enable;
            base.View.GetBarItem("FExpToolbar", "tbCopyLine").Enabled = enable;
            base.View.GetBarItem("FExpToolbar", "tbBatchFill").Enabled = enable;
            //是否允许零成本
            this.View.StyleManager.SetEnabled("FZEROCOST", "FZEROCOST", enable);
            //初始金额
            this.View.StyleManager.SetEnabled(FINITAMOUNT, FINITAMOUNT, enable);
            this.View.StyleManager.SetEnabled(FINITPRICE, FINITPRICE, enable);
            this.View.StyleManager.SetEnabled(FYRECEIVEAMOUNT, FYRECEIVEAMOUNT, enable);
            this.View.StyleManager.SetEnabled(FYSENDAMOUNT, FYSENDAMOUNT, enable);
            this.View.StyleManager.SetEnabled(expEntity, FExpenEntity, enable);
            this.View.GetMainBarItem("tbPrint").Enabled = enable;
            this.View.GetMainBarItem("tbPreview").Enabled = enable;
            this.View.GetMainBarItem("tbPrintSet").Enabled = enable;
            this.View.GetMainBarItem("tbFluidSettings").Enabled = enable;
            this.View.GetMainBarItem("tbKDBOSDefalutPrintExport").Enabled = enable;
            this.View.GetMainBarItem("tbClose").Enabled = enable;
            this.View.GetMainBarItem("tbSplitBussinessOpt").Enabled = enable;
            this.View.GetMainBarItem("tbOptionList").Enabled = enable;
        }

        /// <summary>
        /// Requires the full dimension. On switching to the tab at index 1 under a policy that
        /// calculates by expense item, the expense amount fields are enabled according to the
        /// current material row's quantities.
        /// </summary>
        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            base.TabItemSelectedChange(e);
            DynamicObject acctPolicy = (DynamicObject)base.View.Model.GetValue(HEAD_FACCTPOLICY);
            if (base.View.Model.GetValue(HEAD_FACCTGSYSTEMID) == null || 
                base.View.Model.GetValue(HEAD_FACCTGORGID) == null ||
                acctPolicy == null)
                {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择核算维度！","003043000000526", SubSystemType.FIN, new object[0]));
                return;
            }
            long lAcctPolicyID = Convert.ToInt64(acctPolicy["Id"]);
            bool isCalByExpenItem = CommonServiceHelper.GetIsCalByExpenItem(base.Context, lAcctPolicyID);
            int materCurRowIndex = base.View.Model.GetEntryCurrentRowIndex(FMaterEntity);
            if (isCalByExpenItem && e.TabIndex == 1)
            {
                SetExpenFieldEnable(materCurRowIndex);
            }
        }

        /// <summary>
        /// Reads the stored dimension of the opened bill from the database by FID. If that
        /// dimension has ended initialization, the form opens in view status with a view title.
        /// </summary>
        private void SetBillStatus(BillInitializeEventArgs e)
        {
            object objBillID = e.Paramter.PkValue;
            QueryBuilderParemeter qbp = new QueryBuilderParemeter { FormId = "HS_INITCALCULATE", SelectItems = SelectorItemInfo.CreateItems("FACCTGSYSTEMID,FACCTGORGID,FACCTPOLICYID") };
            qbp.FilterClauseWihtKey = " FID=@FID";
            List<SqlParam> lstParam = new List<SqlParam>();
            lstParam.Add(new SqlParam("@FID", DbType.Int64, objBillID));
            DynamicObjectCollection billCol = QueryServiceHelper.GetDynamicObjectCollection(base.Context, qbp, lstParam);
            // A bill that is not found leaves the status unchanged.
            if (billCol == null || billCol.Count == 0)
            {
                return;
            }
            long lAcctSysID = Convert.ToInt64(billCol[0][HEAD_FACCTGSYSTEMID]);
            long lAcctOrgID = Convert.ToInt64(billCol[0][HEAD_FACCTGORGID]);
            long lAcctPolicyID = Convert.ToInt64(billCol[0][HEAD_FACCTPOLICY]);
            if (CommonServiceHelper.IsEndInit(base.Context, lAcctOrgID, lAcctSysID, lAcctPolicyID, "HS"))
            {
                e.Paramter.Status = OperationStatus.VIEW;
                this.View.SetFormTitle(new LocaleValue(
                    ResManager.LoadKDString("初始核算数据录入 - 查看", "003043000000529",
                        SubSystemType.FIN, new object[0]),
                    this.Context.UserLocale.LCID));
            }
        }

        /// <summary>
        /// Rebuilds every material row's expense lines from the bill whose id is the first material
        /// row's SOURCEID. Each source expense row becomes one line when its material entry id
        /// equals the row's SOURCEENTRYID and is non-zero, and its expense id is positive. All four
        /// amounts are multiplied by rateValue and rounded to the local currency's decimals.
        /// </summary>
        private void SetExpenseData(decimal rateValue)
        {
            bool isCalByExpenItem = CommonServiceHelper.GetIsCalByExpenItem(base.Context, this.AcctPolicyID);
            Entity entityMater = base.View.Model.BusinessInfo.GetEntity(FMaterEntity);
            DynamicObjectCollection dyObjColMater = base.View.Model.GetEntityDataObject(entityMater);
            long initCalMaterId = dyObjColMater[0]["SOURCEID"] == null ? 0 : Convert.ToInt64(dyObjColMater[0]["SOURCEID"]);
            DynamicObjectCollection dyObjColExpense = null;
            QueryBuilderParemeter qbp = new QueryBuilderParemeter
            {
                FormId = "HS_INITCALCULATE",
                SelectItems = SelectorItemInfo.CreateItems(new string[]
				{
					"FMaterEntity_FENTRYID",
					FEXPENSEID,
					FEXPYTDAMOUNT,
					FEXPYRECEIVEAMOUNT,
					FEXPYSENDAMOUNT,
					FEXPINITAMOUNT
				}),
                FilterClauseWihtKey = "FID=@FID"
            };
            List<SqlParam> expenseParams = new List<SqlParam>();
            expenseParams.Add(new SqlParam("@FID", DbType.Int64, initCalMaterId));
            dyObjColExpense = QueryServiceHelper.GetDynamicObjectCollection(base.Context, qbp, expenseParams);
            // Returns before touching any row when the policy does not calculate by expense item
            // or the source bill has no expense rows, so existing lines are kept in those cases.
            if (!isCalByExpenItem || dyObjColExpense == null || dyObjColExpense.Count == 0)
            {
                return;
            }

            // Decimal count and rounding mode of the local currency, applied to every scaled
            // amount. Example: with rateValue 0.5 and 2 decimals, 200.00 becomes 100.00.
            int priceDitig = CommonServiceHelper.GetCurrencyDecimal(base.Context, Convert.ToInt64(base.View.Model.DataObject["LocCurrencyID_Id"]));
            BOSEnums.Enu_RoundType currencRoundType = CurrencyServiceHelper.GetCurrencyRoundType(base.Context, Convert.ToInt64(base.View.Model.DataObject["LocCurrencyID_Id"]));

            DynamicObject expenseData = null;
            // Expense metadata is loaded once; each matching line then loads its expense record
            // with LoadSingle, so EXPENSEID carries the full object alongside EXPENSEID_Id.
            FormMetadata exp = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "BD_Expense", true);
            
            #region 遍历往分录里赋值
            //遍历往分录里赋值
            foreach (DynamicObject objMat in dyObjColMater)
            {
                long dyObjExpEntryId = objMat["SOURCEENTRYID"] == null ? 0 : Convert.ToInt64(objMat["SOURCEENTRYID"]);
                DynamicObjectCollection doExpEntries = objMat["HS_INITEXPENSEDETAIL"] as DynamicObjectCollection;
                // Lines are cleared for every material row, so a row with no matching source line
                // ends with an empty expense list.
                doExpEntries.Clear();
                foreach (DynamicObject objExp in dyObjColExpense)
                {
                    long sourceEntryId = objExp["FMaterEntity_FENTRYID"] == null ? 0 : Convert.ToInt64(objExp["FMaterEntity_FENTRYID"]);
                    long acctExpenseId = Convert.ToInt64(objExp[FEXPENSEID]);

                    // A source entry id of 0 never matches, so rows without a recorded source stay
                    // empty even when their own SOURCEENTRYID is also 0.
                    if (dyObjExpEntryId == sourceEntryId && sourceEntryId != 0 && acctExpenseId > 0)
                    {
                        DynamicObject objEntry = new DynamicObject(doExpEntries.DynamicCollectionItemPropertyType);
                        objEntry["EXPENSEID_Id"] = Convert.ToInt64(objExp[FEXPENSEID]);
                        expenseData = BusinessDataServiceHelper.LoadSingle(
                            base.Context,
                            Convert.ToInt64(objExp[FEXPENSEID]),
                            exp.BusinessInfo.GetDynamicObjectType(), null);

                        objEntry["EXPENSEID"] = expenseData;
                        objEntry[EXPYTDAMOUNT] = FieldFormatterUtil.MathRound(Convert.ToDecimal(objExp[FEXPYTDAMOUNT]) * rateValue, currencRoundType, priceDitig);
                        objEntry[EXPYRECEIVEAMOUNT] = FieldFormatterUtil.MathRound(Convert.ToDecimal(objExp[FEXPYRECEIVEAMOUNT]) * rateValue, currencRoundType, priceDitig);
                        objEntry[EXPYSENDAMOUNT] = FieldFormatterUtil.MathRound(Convert.ToDecimal(objExp[FEXPYSENDAMOUNT]) * rateValue, currencRoundType, priceDitig);
                        objEntry[EXPINITAMOUNT] = FieldFormatterUtil.MathRound(Convert.ToDecimal(objExp[FEXPINITAMOUNT]) * rateValue, currencRoundType, priceDitig);
                        doExpEntries.Add(objEntry);
                    }
                }
            }
            #endregion
        }
        #endregion        

        #region 分录切换
        /// <summary>
        /// Handles the expense toolbar's previous/next row buttons by moving a local index over the
        /// material rows and enabling the expense amount fields for that row. This handler does not
        /// change the grid's current row.
        /// </summary>
        public override void AfterToolBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterToolBarItemClick(e);
            int materEntryRowCount = base.View.Model.GetEntryRowCount(FMaterEntity);
            #region 微调前后行
            // All four fields are enabled first, so an early return leaves them editable.
            this.View.StyleManager.SetEnabled(FEXPYTDAMOUNT, FEXPYTDAMOUNT, true);
            this.View.StyleManager.SetEnabled(FEXPYRECEIVEAMOUNT, FEXPYRECEIVEAMOUNT, true);
            this.View.StyleManager.SetEnabled(FEXPYSENDAMOUNT, FEXPYSENDAMOUNT, true);
            this.View.StyleManager.SetEnabled(FEXPINITAMOUNT, FEXPINITAMOUNT, true);
            int materCurRowIndex = base.View.Model.GetEntryCurrentRowIndex(FMaterEntity);
            if (e.BarItemKey.ToUpperInvariant() == "TBEXPPREROW")
            {
                // At the first row the index stays at 0.
                if (materCurRowIndex > 0)
                {
                    materCurRowIndex--;
                }
            }
            else if (e.BarItemKey.ToUpperInvariant() == "TBEXPNEXTROW")
            {
                // At the last row the handler returns with all fields enabled. Example: with 3
                // rows and current index 2 there is no move.
                if (materCurRowIndex >= materEntryRowCount - 1)
                {
                    return;
                }
                materCurRowIndex++;
            }
            // For any other bar item, the current row's quantities decide the state.
            this.SetExpenFieldEnable(materCurRowIndex);
            #endregion
        }
        #endregion
        #region 输入核算
        /// <summary>
        /// Shared by the F7 lookup and the typed-number entry. Head dimension fields keep the
        /// default behaviour; every other base-data field gets IsShowApproved and IsShowUsed set to
        /// false on whichever argument type beforeF8 selects.
        /// </summary>
        private void SetBaseDataF8SelectSpecialFilter(string keyUpper, object e, bool beforeF8)
        {
            BeforeSetItemValueByNumberArgs args = null;
            BeforeF7SelectEventArgs pre = null;
            switch (keyUpper)
            {
                case HEAD_FACCTGORGID:
                case HEAD_FACCTGSYSTEMID:
                case HEAD_FACCTPOLICY:
                case HEAD_FCURRENCY:
                    return;
            }
            if (beforeF8)
            {
                pre = (BeforeF7SelectEventArgs)e;
                pre.IsShowApproved = false;
                pre.IsShowUsed = false;
                return;
            }
            args = (BeforeSetItemValueByNumberArgs)e;
            args.IsShowApproved = false;
            args.IsShowUsed = false;
        }
        /// <summary>
        /// Applies the shared flag settings, then guards the head fields. The system and
        /// organisation lookups are cancelled with a save prompt while isDataChanged is set, and
        /// the organisation and policy lookups need the fields above them filled first. Finally it
        /// adds GetFilter's condition, plus multi-organisation handling for the stock and material
        /// fields.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Despite its name, lower holds the upper-case key.
            string lower = e.FieldKey.ToUpperInvariant();
            this.SetBaseDataF8SelectSpecialFilter(lower, e, true);
            if (lower == "FACCTGSYSTEMID" && isDataChanged)
            {
                e.Cancel = true;
                this.View.ShowMessage(
                    ResManager.LoadKDString("核算体系下核算组织的初始数据已变更，是否先保存？", "003043000000640", SubSystemType.FIN, new object[0]),
                    MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
                    {
                        if (result == MessageBoxResult.Yes)
                        {
                            this.View.InvokeFormOperation(FormOperationEnum.Save);
                            return;
                        }
                        this.isDataChanged = false;
                    });
            }
            else if (lower == "FACCTGORGID")
            {
                DynamicObject dyObjAcctSystem = (DynamicObject)base.View.Model.GetValue("FACCTGSYSTEMID");
                if (dyObjAcctSystem == null)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FIN, new object[0]),
                        0);
                    e.Cancel = true;
                    return;
                }
                if (isDataChanged)
                {
                    e.Cancel = true;
                    this.View.ShowMessage(ResManager.LoadKDString("核算体系下核算组织的初始数据已变更，是否先保存？", "003043000000640", SubSystemType.FIN,
                        new object[0]), MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
                    {
                        if (result == MessageBoxResult.Yes)
                        {
                            this.View.InvokeFormOperation(FormOperationEnum.Save);
                            return;
                        }
                        this.isDataChanged = false;
                    });
                }
            }
            else if (lower == HEAD_FACCTPOLICY)
            {
                DynamicObject dyObjAcctSystem = (DynamicObject) base.View.Model.GetValue(HEAD_FACCTGSYSTEMID);
                DynamicObject dyObjAcctOrg = (DynamicObject) base.View.Model.GetValue(HEAD_FACCTGORGID);
                if (dyObjAcctSystem == null || dyObjAcctOrg == null)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系和核算组织！", "003043000000532", SubSystemType.FIN, new object[0]),
                        0);
                    e.Cancel = true;
                    return;
                }
            }
            // An empty filter leaves the lookup's own filter in place.
            string filter = GetFilter(lower);
            if(!string.IsNullOrEmpty(filter))
            {
                e.ListFilterParameter.Filter = filter;
            }

            // Warehouse, material and head warehouse lookups are restricted through
            // CommonBusinessUtils.UseMutiOrg, using the current accounting system and
            // organisation.
            if (lower == FSTOCKID.ToUpperInvariant() || lower == FMATERIALID.ToUpperInvariant() 
                || lower == FHEADSTOCKID.ToUpperInvariant())
            {
                CommonBusinessUtils.UseMutiOrg(base.Context, this.AcctSysID, this.AcctOrgID, e, lower);
            }
            
        }

        /// <summary>
        /// Typing a number gets the same flag settings and filter as the F7 lookup, but without the
        /// save prompt or the multi-organisation handling.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            string keyUpper = e.BaseDataFieldKey.ToUpperInvariant();
            SetBaseDataF8SelectSpecialFilter(keyUpper, e, false);
            string filter = GetFilter(keyUpper);
            if (!string.IsNullOrEmpty(filter))
            {
                e.Filter = filter;
            }
        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // Blocks changing the accounting system or organisation while unsaved opening amounts
            // exist. On No the flag is cleared and the system field is redrawn, so it shows the
            // value the model kept.
            if (e.Key.ToUpperInvariant() == "FACCTGSYSTEMID" || e.Key.ToUpperInvariant() == "FACCTGORGID")
            {
                if (isDataChanged)
                {
                    e.Cancel = true;
                    this.View.ShowMessage(ResManager.LoadKDString("核算体系下核算组织的初始数据已变更，是否先保存？", "003043000000640", SubSystemType.FIN, new object[0]), MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
                    {
                        if (result == MessageBoxResult.Yes)
                        {
                            this.View.InvokeFormOperation(FormOperationEnum.Save);
                            return;
                        }
                        this.isDataChanged = false;
                        View.UpdateView("FACCTGSYSTEMID");
                    }, "", 0);
                }
            }

            if (e.Key.ToUpperInvariant() == HEAD_FACCTPOLICY)
            {
                if (e.Value == null)
                {
                    return;
                }
                long lAcctPolicyID = 0;
                if (e.Value is DynamicObject)
                {
                    lAcctPolicyID = Convert.ToInt64((e.Value as DynamicObject)["Id"]);
                }
                else
                {
                    lAcctPolicyID = Convert.ToInt64(e.Value);
                }
            }
        }

        /// <summary>
        /// Cascades head changes and keeps totals in step. Each dimension level clears the levels
        /// below it, and a new policy loads its currency and toolbar state. Outside loading,
        /// stock-organisation or warehouse changes empty the material entry, and expense opening
        /// amounts roll up into the current material row.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key.ToUpperInvariant())
            {
                case HEAD_FACCTGSYSTEMID:
                    {
                        // Organisation, policy and currency belong to the old system, so all three
                        // are cleared.
                        base.View.Model.SetValue(HEAD_FACCTGORGID, null);
                        base.View.Model.SetValue(HEAD_FACCTPOLICY, null);
                        base.View.Model.SetValue(HEAD_FCURRENCY, null);
                        break;
                    }
                case HEAD_FACCTGORGID:
                    {
                        // The policy is cleared first and then set to the default policy of the
                        // new organisation under the current system.
                        base.View.Model.SetValue(HEAD_FACCTPOLICY, null);
                        long lAcctPolicyID = CommonServiceHelper.GetDefaultAccountPolicyID(base.Context, this.AcctOrgID, this.AcctSysID);
                        base.View.Model.SetValue(HEAD_FACCTPOLICY, lAcctPolicyID);
                        break;
                    }
                case HEAD_FACCTPOLICY:
                    {
                        // Zero means the policy was cleared, and nothing is recomputed then.
                        if (this.AcctPolicyID > 0)
                        {
                            divideBasic = CommonBusinessUtils.GetDividBasic(this.Context, this.AcctSysID, this.AcctOrgID, this.AcctPolicyID);
                            long lCurrencyID = CommonServiceHelper.GetCurrencyIDByAcctPolicy(base.Context, this.AcctPolicyID);
                            base.View.Model.SetValue(HEAD_FCURRENCY, lCurrencyID);
                            // Re-evaluates toolbar and field editability, because the new
                            // dimension may already have ended initialization.
                            this.SetBarEnable();
                        }
                        break;
                    }
                case HEAD_FSTOCKORGID:
                    // While loading, these fields are being bound, so the rows must not be
                    // deleted.
                    if (OnLoading)
                        return;
                    // Existing rows were fetched for the previous stock scope, so they are
                    // removed.
                    Model.DeleteEntryData(FMaterEntity);
                    break;
                case FHEADSTOCKID:
                    if (OnLoading)
                        return;
                    Model.DeleteEntryData(FMaterEntity);
                    break;
                case FINITAMOUNT:
                    this.View.InvokeFieldUpdateService(FINITAMOUNT, e.Row);
                    // Marks unsaved amounts, so a later change of the dimension prompts for a save
                    // first.
                    isDataChanged = true;
                    break;
                // Totals all expense lines of the current material row into its year-start,
                // received, sent and opening amounts. Example: lines with opening 60 and 40 give
                // FINITAMOUNT 100, and with INITQTY 8 the price becomes 12.5. The price is left
                // unchanged when the total or the quantity is not positive.
                case FEXPINITAMOUNT:
                    this.View.InvokeFieldUpdateService(FEXPINITAMOUNT, e.Row);
                    Entity entityMater = base.View.Model.BusinessInfo.GetEntity(FMaterEntity);
                    DynamicObjectCollection dyObjColMater = base.View.Model.GetEntityDataObject(entityMater);
                    int materCurRowIndex = base.View.Model.GetEntryCurrentRowIndex(FMaterEntity);
                    // A null collection and an empty one both end the handling without changes.
                    if (dyObjColMater== null)
                    {
                        break;
                    }
                    if (dyObjColMater.Count == 0)
                    {
                        return;
                    }
                    DynamicObject objMater = dyObjColMater[materCurRowIndex];
                    DynamicObjectCollection dyObjColExpese = objMater["HS_INITEXPENSEDETAIL"] as DynamicObjectCollection;
                    if (dyObjColExpese != null && dyObjColExpese.Count > 0)
                    {
                        // When the first line has no expense selected, the row's totals are left
                        // as they are.
                        if (dyObjColExpese[0]["EXPENSEID"] == null)
                        {
                            return;
                        }
                        decimal sumExpYTDAmount = 0;
                        decimal sumExpYReceiveAmount = 0;
                        decimal sumExpYSendAmount = 0;
                        decimal sumExpInitAmount = 0;
                        foreach (DynamicObject objExpese in dyObjColExpese)
                        {
                            sumExpYTDAmount += Convert.ToDecimal(objExpese[EXPYTDAMOUNT]);
                            sumExpYReceiveAmount += Convert.ToDecimal(objExpese[EXPYRECEIVEAMOUNT]);
                            sumExpYSendAmount += Convert.ToDecimal(objExpese[EXPYSENDAMOUNT]);
                            sumExpInitAmount += Convert.ToDecimal(objExpese[EXPINITAMOUNT]);
                        }
                        this.View.Model.SetValue(FYTDAMOUNT, sumExpYTDAmount, materCurRowIndex);
                        this.View.Model.SetValue(FYRECEIVEAMOUNT, sumExpYReceiveAmount, materCurRowIndex);
                        this.View.Model.SetValue(FYSENDAMOUNT, sumExpYSendAmount, materCurRowIndex);
                        this.View.Model.SetValue(FINITAMOUNT, sumExpInitAmount, materCurRowIndex);
                        if (sumExpInitAmount > 0 && Convert.ToDecimal(objMater[INITQTY]) > 0)
                        {
                            this.View.Model.SetValue(FINITPRICE, sumExpInitAmount / Convert.ToDecimal(objMater[INITQTY]), materCurRowIndex);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Checks that the import source has at least one table, stores the tables and queues
        /// UpdateEntityData with the progress bar. With no tables the user gets a message and
        /// nothing is imported.
        /// </summary>
        public override void BeforeImportData(BeforeImportDataArgs e)
        {
            base.BeforeImportData(e);
            if (e.DataSource == null || e.DataSource.Tables == null || e.DataSource.Tables.Count <= 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("并未找到相关数据，请查看引入源！", "003043000000535", SubSystemType.FIN, new object[0]), 0);
                return;
            }
            this._importDataTables = e.DataSource.Tables;
            this.DoImportFromExcelTask();
        }

        private bool Check(DataTableCollection dts, bool isCost, DynamicObjectCollection objExp, FormMetadata expForm)
        {
            // Rejects an empty first table only for material-level imports; expense-level imports
            // go straight to the column check.
            DataTable dt = dts[0];
            if (!isCost && dt.Rows.Count == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("未能找到相关的引入数据！", "003043000010657", SubSystemType.FIN, new object[0]));
                return false;
            }
            bool checkResult = false;
            string msg = "";
            // Any missing required column stops the import with a message naming every missing
            // column.
            checkResult = CheckMustImportColumnsExists(isCost, dt, out msg);
            if (checkResult == false)
            {
                this.View.ShowMessage(msg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs as a queued task. Spreadsheet rows are matched to material rows by the FMaterEntity
        /// column, which must hold the material row's entry Id. Amounts are then written either at
        /// material level (one default-expense line per row) or at expense level (one line per
        /// spreadsheet row), number formats are validated, and invalid or unmatched rows are
        /// reported at the end.
        /// </summary>
        private void UpdateEntityData()
        {
            DataTableCollection dts = _importDataTables;
            QueryBuilderParemeter qbp = new QueryBuilderParemeter { FormId = "BD_Expense", SelectItems = SelectorItemInfo.CreateItems(new string[] { "FEXPID", "FNUMBER" }), FilterClauseWihtKey = "" };
            // The ids and numbers of all expense records are read once, with an empty filter, for
            // the code lookups in GetExpIdByexpNo.
            DynamicObjectCollection objExp = QueryServiceHelper.GetDynamicObjectCollection(base.Context, qbp, null);
            FormMetadata expForm = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "BD_Expense", true);
            bool isCost = CommonServiceHelper.GetIsCalByExpenItem(base.Context, this.AcctPolicyID);
            // Only the columns used by the chosen mode are passed through
            // PublicFunction.ConvertScientificToDecimal before validation.
            if (isCost)
            {
                PublicFunction.ConvertScientificToDecimal(dts[0], new string[]
				{
					FEXPINITAMOUNT,
					FEXPYRECEIVEAMOUNT,
					FEXPYSENDAMOUNT
				});
            }
            else
            {
                PublicFunction.ConvertScientificToDecimal(dts[0], new string[]
				{
					FINITPRICE,
					FINITAMOUNT,
					FYRECEIVEAMOUNT,
					FYSENDAMOUNT
				});
            }
            bool checkResult = this.Check(dts, isCost, objExp, expForm);
            if (checkResult == false)
            {
                return;
            }
            DataTable vurDt = dts[0];
            Entity entityMater = this.View.Model.BusinessInfo.GetEntity(FMaterEntity);
            DynamicObjectCollection dyObjColMater = this.View.Model.GetEntityDataObject(entityMater);
            // Import needs existing material rows, because spreadsheet rows are only matched to
            // them and never added.
            if (dyObjColMater == null || dyObjColMater.Count == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("当前表体并无数据，无法与引入数据源匹配！", "003043000010659", SubSystemType.FIN, new object[0]));
                return;
            }

            // Accepts an optional minus sign, digits and an optional fraction: '12.5', '-3' and
            // '.5' pass, while '1,000' or '12a' fail. Blank cells are checked separately and count
            // as zero.
            Regex regStr = new Regex("^(-?\\d*)(\\.\\d+)?$");
            // Expense codes may contain only word characters, so 'EXP_01' passes and 'EXP-01'
            // fails.
            Regex regStrCode = new Regex("^\\w+$");
            bool regExpenFlag = true;
            string regExpenFlagInfo = string.Empty;
            bool regAmountFlag = true;
            string regAmountFlagInfo = string.Empty;
            // 0-based position of the current material row. It stays in step with dyObjColMater
            // because it is incremented on every path, including skips.
            int seqno = 0;
            // Keyed by 1-based row number: value 1 marks a row whose amounts were written, 0 a row
            // that was not.
            Dictionary<int, int> colors = new Dictionary<int, int>();
            // Default material expense item, used for the single line of a material-level import.
            long matCostID = CommonServiceHelper.GetDefaultMaterialExpenseID(base.Context);//获取默认的
            if (isCost)
            {
                //另一种，整理excel中的数据
                List<int> rows = new List<int>();
                // Walking upward, blank FMaterEntity cells are collected and then filled with the
                // next non-blank value above them, so merged cells work. Example: rows '101', '',
                // '', '205' become '101', '101', '101', '205'. Blank rows at the top of the table
                // stay blank.
                for (int i = vurDt.Rows.Count - 1; i >= 0; i--)
                {//从后往前遍历，可以解决bug还有合并空行也解决了
                    if (string.IsNullOrWhiteSpace(Convert.ToString(vurDt.Rows[i][FMaterEntity])))
                    {
                        rows.Add(i);
                    }
                    else if (rows.Count > 0)
                    {
                        foreach (int item in rows)
                        {
                            vurDt.Rows[item][FMaterEntity] =
                                vurDt.Rows[i][FMaterEntity];
                        }
                        rows.Clear();
                    }
                }
            }
            long acctcurid = Convert.ToInt64(base.View.Model.DataObject["LocCurrencyID_Id"]);
            // stockDecimal starts at 6 and is passed by ref, so the helper can replace it. Prices
            // are rounded to stockDecimal and amounts to the returned currency decimals.
            int priceDitig = 0,stockDecimal = 6;
            priceDitig = CommonServiceHelper.GetCurrencyDecimal(base.Context, acctcurid,ref stockDecimal);
            BOSEnums.Enu_RoundType currencRoundType = CurrencyServiceHelper.GetCurrencyRoundType(base.Context, acctcurid);
            // Writes are bracketed by BeginIniti/EndIniti; the early return on an unknown expense
            // code also calls EndIniti, so the pair stays balanced.
            this.Model.BeginIniti();
            foreach (DynamicObject matObj in dyObjColMater)
            {
                colors.Add(seqno + 1, 0);
                decimal sumExpAmount = 0;
                decimal rYReceiveAmount = 0;
                decimal rYSendAmount = 0;
                decimal initAmount = 0;
                // The material row's entry Id, compared as text with the spreadsheet's
                // FMaterEntity column.
                string materCostCode = ((object)matObj["Id"]).ToString();
                decimal initQty = Convert.ToDecimal(matObj[INITQTY] == null ? 0 : matObj[INITQTY]);
                decimal yrTotalQty = Convert.ToDecimal(matObj[YRTOTALQTY] == null ? 0 : matObj[YRTOTALQTY]);
                decimal ysTotalQty = Convert.ToDecimal(matObj[YSTOTALQTY] == null ? 0 : matObj[YSTOTALQTY]);
                decimal ytdQty = Convert.ToDecimal(matObj[YTDQTY] == null ? 0 : matObj[YTDQTY]);
                DynamicObjectCollection doExpEntries = matObj["HS_INITEXPENSEDETAIL"] as DynamicObjectCollection;
                // All spreadsheet rows for this material are found: the material-level path uses
                // only the first, and the expense-level path turns each into one expense line.
                DataRow[] rows = vurDt.Select(string.Format("{0}='{1}'", FMaterEntity, materCostCode.Trim()));
                // Unmatched material rows keep their data and stay marked 0, so they are listed in
                // the final message.
                if (rows == null || rows.Length == 0)
                {
                    seqno++;
                    continue;
                }
                DataRow matValueRow = rows[0];
                if (!isCost)
                {
                    // Any non-blank price or amount cell that fails the numeric pattern skips the
                    // row and records its 1-based number once.
                    if (
                        (matValueRow[FINITPRICE].ToString().Trim() != string.Empty && !regStr.IsMatch(matValueRow[FINITPRICE].ToString()))
                        || (matValueRow[FINITAMOUNT].ToString().Trim() != string.Empty && !regStr.IsMatch(matValueRow[FINITAMOUNT].ToString()))
                        || (matValueRow[FYRECEIVEAMOUNT].ToString().Trim() != string.Empty && !regStr.IsMatch(matValueRow[FYRECEIVEAMOUNT].ToString()))
                        || (matValueRow[FYSENDAMOUNT].ToString().Trim() != string.Empty && !regStr.IsMatch(matValueRow[FYSENDAMOUNT].ToString()))
                        )
                    {
                        regAmountFlag = false;
                        string[] getRegAmount = regAmountFlagInfo.Split(',');
                        if (!getRegAmount.Contains((seqno + 1).ToString()))
                        {
                            regAmountFlagInfo += (seqno + 1).ToString() + ",";
                        }
                        seqno++;
                        continue;
                    }
                    // initAmount here holds the imported unit price. A non-zero price wins over
                    // the amount column: price 2.5 with INITQTY 4 gives an opening amount of 10,
                    // while a blank or zero price takes FINITAMOUNT instead.
                    initAmount = FieldFormatterUtil.MathRound(Convert.ToDecimal(matValueRow[FINITPRICE] is DBNull ? 0 : matValueRow[FINITPRICE]), currencRoundType, stockDecimal);
                    if (Convert.ToDecimal(initAmount) != 0)
                    {
                        sumExpAmount = FieldFormatterUtil.MathRound(initAmount * initQty, currencRoundType, priceDitig);
                    }
                    else
                    {
                        sumExpAmount = FieldFormatterUtil.MathRound(Convert.ToDecimal(matValueRow[FINITAMOUNT] is DBNull ? 0 : matValueRow[FINITAMOUNT]), currencRoundType, priceDitig); 
                    }
                    // Received and sent amounts are forced to 0 when the row's year received or
                    // sent quantity is 0.
                    rYReceiveAmount = yrTotalQty == 0 ? 0 : FieldFormatterUtil.MathRound(Convert.ToDecimal(matValueRow[FYRECEIVEAMOUNT] is DBNull ? 0 : matValueRow[FYRECEIVEAMOUNT]), currencRoundType, priceDitig);
                    rYSendAmount = ysTotalQty == 0 ? 0 : FieldFormatterUtil.MathRound(Convert.ToDecimal(matValueRow[FYSENDAMOUNT] is DBNull ? 0 : matValueRow[FYSENDAMOUNT]), currencRoundType, priceDitig);
                    doExpEntries.Clear();
                    DynamicObject objEntry = new DynamicObject(doExpEntries.DynamicCollectionItemPropertyType);
                    objEntry["EXPENSEID_Id"] = matCostID;
                    DynamicObject ExpenseData = BusinessDataServiceHelper.LoadSingle(base.Context, matCostID, expForm.BusinessInfo.GetDynamicObjectType(), null);
                    objEntry["EXPENSEID"] = ExpenseData;
                    objEntry[EXPINITAMOUNT] = sumExpAmount;
                    // Year-start is derived as opening + sent − received, so the save rule
                    // year-start + received − sent = opening holds. Example: opening 100, sent 30
                    // and received 50 give 80.
                    objEntry[EXPYTDAMOUNT] = sumExpAmount + rYSendAmount - rYReceiveAmount;
                    objEntry[EXPYRECEIVEAMOUNT] = rYReceiveAmount;
                    objEntry[EXPYSENDAMOUNT] = rYSendAmount;
                    doExpEntries.Add(objEntry);

                    // The price is recomputed from the rounded amount; a zero quantity or amount
                    // yields price 0 instead of a division.
                    if (initQty == 0 || sumExpAmount == 0)
                    {
                        this.View.Model.SetValue(FINITPRICE, 0, seqno);
                    }
                    else
                    {
                        this.View.Model.SetValue(FINITPRICE, FieldFormatterUtil.MathRound(sumExpAmount / initQty, currencRoundType, stockDecimal), seqno);
                    }
                    this.View.Model.SetValue(FINITAMOUNT, sumExpAmount, seqno);
                    this.View.Model.SetValue(FYTDAMOUNT, sumExpAmount + rYSendAmount - rYReceiveAmount, seqno);
                    this.View.Model.SetValue(FYRECEIVEAMOUNT, rYReceiveAmount, seqno);
                    this.View.Model.SetValue(FYSENDAMOUNT, rYSendAmount, seqno);
                    // Rows whose opening amount ends at 0 are flagged zero-cost.
                    this.View.Model.SetValue("FZEROCOST", sumExpAmount == 0 ? true : false, seqno);

                    colors[seqno + 1] = 1;
                }
                else
                {
                    // Expense-level import: the row's lines are replaced by one line per matching
                    // spreadsheet row, and the totals are summed across them.
                    doExpEntries.Clear();
                    foreach (DataRow itemRow in rows)
                    {
                        string expCode = itemRow[FEXPENSEID].ToString();
                        // A bad code or amount stops this material row's loop, and any lines
                        // already added for it stay. The shared regExpenFlag and regAmountFlag
                        // then remain false for every later row, so later rows get their lines but
                        // no material totals and are not marked as imported.
                        if (!string.IsNullOrWhiteSpace(expCode) && !regStrCode.IsMatch(expCode))
                        {
                            regExpenFlag = false;
                            regExpenFlagInfo += (seqno + 1).ToString() + ",";
                            break;
                        }
                        if ((itemRow[FEXPINITAMOUNT].ToString().Trim() != string.Empty && !regStr.IsMatch(itemRow[FEXPINITAMOUNT].ToString()))
                            || (itemRow[FEXPYRECEIVEAMOUNT].ToString().Trim() != string.Empty && !regStr.IsMatch(itemRow[FEXPYRECEIVEAMOUNT].ToString()))
                            || (itemRow[FEXPYSENDAMOUNT].ToString().Trim() != string.Empty && !regStr.IsMatch(itemRow[FEXPYSENDAMOUNT].ToString()))
                            )
                        {
                            regAmountFlag = false;
                            regAmountFlagInfo += (seqno + 1).ToString() + ",";
                            break;
                        }
                        // Blank cells count as zero, and amounts are rounded to the currency
                        // decimals. Received and sent amounts are zeroed when the matching year
                        // quantity is 0.
                        initAmount = FieldFormatterUtil.MathRound(Convert.ToDecimal(Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(itemRow[FEXPINITAMOUNT]) ? 0 : itemRow[FEXPINITAMOUNT]), currencRoundType, priceDitig);
                        decimal expReceiveAmount = yrTotalQty == 0 ? 0 : FieldFormatterUtil.MathRound(Convert.ToDecimal(Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(itemRow[FEXPYRECEIVEAMOUNT]) ? 0 : itemRow[FEXPYRECEIVEAMOUNT]), currencRoundType, priceDitig);
                        decimal expSendAmount = ysTotalQty == 0 ? 0 : FieldFormatterUtil.MathRound(Convert.ToDecimal(Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(itemRow[FEXPYSENDAMOUNT]) ? 0 : itemRow[FEXPYSENDAMOUNT]), currencRoundType, priceDitig);

                        DynamicObject objEntry = new DynamicObject(doExpEntries.DynamicCollectionItemPropertyType);
                        // Codes are matched case-insensitively against expense numbers. A code
                        // with no match ends the whole import after redrawing what was written so
                        // far.
                        long ExpId = this.GetExpIdByexpNo(objExp, expCode);
                        if (ExpId == 0)
                        {
                            this.Model.EndIniti();
                            this.View.UpdateView();
                            View.ShowMessage(string.Format(ResManager.LoadKDString("行号为【{0}】的分录行输入的费用项目无法识别，请参考费用项目基础资料输入！", "003043000010660", SubSystemType.FIN, new object[0]), seqno + 1));
                            return;
                        }
                        objEntry["EXPENSEID_Id"] = ExpId;
                        DynamicObject ExpenseData = BusinessDataServiceHelper.LoadSingle(base.Context, ExpId, expForm.BusinessInfo.GetDynamicObjectType(), null);
                        objEntry["EXPENSEID"] = ExpenseData;
                        objEntry[EXPINITAMOUNT] = initAmount;
                        objEntry[EXPYRECEIVEAMOUNT] = expReceiveAmount;
                        objEntry[EXPYSENDAMOUNT] = expSendAmount;
                        // Each line follows the same rule as the material row: year-start =
                        // opening + sent − received.
                        objEntry[EXPYTDAMOUNT] = initAmount + expSendAmount - expReceiveAmount;
                        doExpEntries.Add(objEntry);
                        sumExpAmount += initAmount;
                        rYReceiveAmount += expReceiveAmount;
                        rYSendAmount += expSendAmount;
                    }
                    // Material totals are written only while no row so far has failed a format
                    // check.
                    if (regAmountFlag)
                    {
                        if (regExpenFlag)
                        {
                            if (sumExpAmount == 0 || initQty == 0)
                            {
                                this.View.Model.SetValue(FINITPRICE, 0, seqno);
                            }
                            else
                            {
                                this.View.Model.SetValue(FINITPRICE, FieldFormatterUtil.MathRound(sumExpAmount / initQty, currencRoundType, stockDecimal), seqno);
                            }
                            this.View.Model.SetValue(FINITAMOUNT, sumExpAmount, seqno);
                            this.View.Model.SetValue(FYTDAMOUNT, sumExpAmount + rYSendAmount - rYReceiveAmount, seqno);
                            this.View.Model.SetValue(FYRECEIVEAMOUNT, rYReceiveAmount, seqno);
                            this.View.Model.SetValue(FYSENDAMOUNT, rYSendAmount, seqno);
                            this.View.Model.SetValue("FZEROCOST", sumExpAmount == 0 ? true : false, seqno);

                            colors[seqno + 1] = 1;
                        }
                    }
                }
                seqno++;
            }
            this.Model.EndIniti();
            this.View.UpdateView();
            // Only one message is shown: invalid expense codes take precedence over invalid
            // amounts, which take precedence over the list of unmatched rows. Dropping the last
            // character turns '2,5,' into '2,5'.
            if (isCost && !regExpenFlag)
            {
                regExpenFlagInfo = regExpenFlagInfo.Remove(regExpenFlagInfo.Length - 1);
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("行号为【{0}】的分录行费用项目编码存在非法字符，请参考费用项目重新输入！", "003043000010661", SubSystemType.FIN, new object[0]), regExpenFlagInfo));
            }
            else if (!regAmountFlag)
            {
                regAmountFlagInfo = regAmountFlagInfo.Remove(regAmountFlagInfo.Length - 1);
                string msg = isCost ? string.Format(ResManager.LoadKDString("行号为【{0}】的分录行费用金额存在非法字符，请重新输入！", "003043000010662", SubSystemType.FIN, new object[0]), regAmountFlagInfo) :
                    string.Format(ResManager.LoadKDString("行号为【{0}】的分录行相关单价或金额存在非法字符，请重新输入！", "003043000010663", SubSystemType.FIN, new object[0]), regAmountFlagInfo);
                this.View.ShowMessage(msg);
            }
            else
            {
                List<int> lessRow = colors.Where(p => p.Value == 0).Select(p => p.Key).ToList();
                if (lessRow != null&& lessRow.Count>0)
                {
                    string msg = string.Format(ResManager.LoadKDString("行号为【{0}】的分录行数据没有引入，请确认或手工输入！", "003043000010664", SubSystemType.FIN, new object[0]), string.Join<int>(",", lessRow.ToArray()));
                    this.View.ShowMessage(msg);
                }
                else
                {
                    // colors.Count is the number of material rows, all of which are marked as
                    // imported at this point.
                    string msg = string.Format(ResManager.LoadKDString("成功引入{0}条记录！", "003043000010665", SubSystemType.FIN, new object[0]), colors.Count);
                    this.View.ShowMessage(msg);
                }
            }
        }
        /// <summary>
        /// Delegates to the column check for the current mode and, on failure, formats one message
        /// listing every missing column label, joined by commas.
        /// </summary>
        private bool CheckMustImportColumnsExists(bool isCost, DataTable dt, out string msg)
        {
            bool flag = true;
            msg = "";
            List<string> errColumns = new List<string>();
            if (isCost)
            {
                flag = CheckIsCost(dt, errColumns);
            }
            else
            {
                flag = CheckIsNotCost(dt, errColumns);
            }
            if (!flag)
            {
                string separator = string.Join(",", errColumns);
                msg = string.Format(ResManager.LoadKDString("引入模板中没有以下字段：{0}，请重新从列表中引出模板再进行引入操作！", "003043000010666", SubSystemType.FIN, new object[0]), separator);
            }
            return flag;
        }

        /// <summary>
        /// Material-level imports need the price, opening amount, year received amount and year
        /// sent amount columns. Every column is checked, so all missing ones are reported together.
        /// </summary>
        private static bool CheckIsNotCost(DataTable dt, List<string> errColumns)
        {
            bool flag = true;
            if (!dt.Columns.Contains(FINITPRICE))
            {
                flag = false;
                errColumns.Add(ResManager.LoadKDString("【期初单价】", "003043000010667", SubSystemType.FIN, new object[0]));
            }
            if (!dt.Columns.Contains(FINITAMOUNT))
            {
                flag = false;
                errColumns.Add(ResManager.LoadKDString("【期初金额】", "003043000010668", SubSystemType.FIN, new object[0]));
            }
            if (!dt.Columns.Contains(FYRECEIVEAMOUNT))
            {
                flag = false;
                errColumns.Add(ResManager.LoadKDString("【本年累计收入金额】", "003043000010669", SubSystemType.FIN, new object[0]));
            }
            if (!dt.Columns.Contains(FYSENDAMOUNT))
            {
                flag = false;
                errColumns.Add(ResManager.LoadKDString("【本年累计发出金额】", "003043000010670", SubSystemType.FIN, new object[0]));
            }
            return flag;
        }
        /// <summary>
        /// Expense-level imports need the expense code and the three expense amount columns; no
        /// year-start column is required because that amount is derived.
        /// </summary>
        private static bool CheckIsCost(DataTable dt, List<string> errColumns)
        {
            bool flag = true;
            if (!dt.Columns.Contains(FEXPENSEID))
            {
                flag = false;
                errColumns.Add(ResManager.LoadKDString("【费用项目编码】", "003043000010671", SubSystemType.FIN, new object[0]));
            }
            if (!dt.Columns.Contains(FEXPINITAMOUNT))
            {
                flag = false;
                errColumns.Add(ResManager.LoadKDString("【期初金额】", "003043000010668", SubSystemType.FIN, new object[0]));
            }
            if (!dt.Columns.Contains(FEXPYRECEIVEAMOUNT))
            {
                flag = false;
                errColumns.Add(ResManager.LoadKDString("【本年累计收入金额】", "003043000010669", SubSystemType.FIN, new object[0]));
            }
            if (!dt.Columns.Contains(FEXPYSENDAMOUNT))
            {
                flag = false;
                errColumns.Add(ResManager.LoadKDString("【本年累计发出金额】", "003043000010670", SubSystemType.FIN, new object[0]));
            }
            return flag;
        }
        /// <summary>
        /// Linear, case-insensitive search by number; returns the first matching id, or 0 when
        /// nothing matches.
        /// </summary>
        private long GetExpIdByexpNo(DynamicObjectCollection objExp, string expNo)
        {
            long ExpId = 0;
            foreach(DynamicObject obj in objExp)
            {
                if (((object)obj["FNUMBER"]).ToString().ToUpperInvariant() == expNo.ToUpperInvariant())
                {
                    ExpId = Convert.ToInt64(obj["FEXPID"]);
                    break;
                }
            }
            return ExpId;
        }
        #endregion

        #region 核算流程
        /// <summary>
        /// Dispatches the main toolbar actions; nothing runs unless system, organisation and policy
        /// are all filled. The default policy for the organisation and system is looked up on every
        /// click for the stock write-back check.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            DynamicObject dyObjAcctSystem = (DynamicObject)base.View.Model.GetValue(HEAD_FACCTGSYSTEMID);
            DynamicObject dyObjAcctOrg = (DynamicObject)base.View.Model.GetValue(HEAD_FACCTGORGID);
            DynamicObject dyObjAcctPolicy = (DynamicObject)base.View.Model.GetValue(HEAD_FACCTPOLICY);
            if (dyObjAcctSystem == null || dyObjAcctOrg == null || dyObjAcctPolicy == null)
            {
                return;
            }
            long lAcctSysID = Convert.ToInt64(dyObjAcctSystem["Id"]);
            long lAcctOrgID = Convert.ToInt64(dyObjAcctOrg["Id"]);
            long lAcctPolicyID = Convert.ToInt64(dyObjAcctPolicy["Id"]);
            long lDefalutPolicyID = CommonServiceHelper.GetDefaultAccountPolicyID(base.Context, lAcctOrgID, lAcctSysID);
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBGETINITDATA":
                    {
                        // Each data action starts with the view-only license check.
                        LicenseVerifier.CheckViewOnlyOperation(base.Context, ResManager.LoadKDString("业务操作", "003043030051321", SubSystemType.FIN, new object[0]));
                        if (this.AcctSysID <= 0 || this.AcctOrgID <= 0 || this.AcctPolicyID <= 0)
                        {
                            return;
                        }
                        // Fetches rows for the head dimension; GetInitData runs its own checks
                        // before queuing the load.
                        GetInitData(this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, this.StockOrgID, this.StockID);
                        break;
                    }
                case "TBUPDATEDATA":
                    {
                        LicenseVerifier.CheckViewOnlyOperation(base.Context, ResManager.LoadKDString("业务操作", "003043030051321", SubSystemType.FIN, new object[0]));
                        // The same permission item gates updating, checking and internal import;
                        // stock write-back checks a different one.
                        if (!IsPermissionAuthored("fce8b1aca2144beeb3c6655eaf78bc34"))
                        {
                            base.View.ShowMessage(string.Format(ResManager.LoadKDString("当前用户没有{0}的新增权限！", "003043000010672", SubSystemType.FIN, new object[0]), (base.View.BillBusinessInfo.GetForm()).Name));
                            return;
                        }
                        if (this.AcctSysID == 0 || this.AcctOrgID == 0 || this.AcctPolicyID == 0)
                        {
                            return;
                        }
                        if (CommonServiceHelper.IsEndInit(base.Context, lAcctOrgID, lAcctSysID, lAcctPolicyID, "HS"))
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("该核算体系下核算组织已经结束初始化，不能进行维护！", "003043000000643", SubSystemType.FIN, new object[0]));
                            return;
                        }
                        // A new bill may not duplicate an existing one for the same dimension and
                        // stock scope. On a conflict the policy, stock organisation and warehouse
                        // are cleared, so the user must pick a new scope.
                        if (this.View.OpenParameter.Status == OperationStatus.ADDNEW && !InitCalculateServiceHelper.IsInitLoad(base.Context, lAcctSysID, lAcctOrgID, lAcctPolicyID, this.StockOrgID, this.StockID))
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("该单据表头的核算体系，核算组织，会计政策，库存组织或仓库下已录入了初始核算数据！如需更新数据，请删除原有单据重新获取！", "003043000022706", SubSystemType.FIN, new object[0]));
                            this.Model.SetValue("FACCTPOLICYID", 0);
                            this.Model.SetValue(HEAD_FSTOCKORGID, 0);
                            this.Model.SetValue("FHEADSTOCKID", 0);
                            return;
                        }
                        // The refresh runs on the queued task through the UpdateData branch.
                        _dataType = InitCalculateEdit.BindDataType.UpdateData;
                        this.DoTask();
                        break;
                    }
                case "TBCHECKDATA":
                    {
                        LicenseVerifier.CheckViewOnlyOperation(base.Context, ResManager.LoadKDString("业务操作", "003043030051321", SubSystemType.FIN, new object[0]));
                        if (!IsPermissionAuthored("fce8b1aca2144beeb3c6655eaf78bc34"))
                        {
                            base.View.ShowMessage(string.Format(ResManager.LoadKDString("当前用户没有{0}的新增权限！", "003043000010672", SubSystemType.FIN, new object[0]), (base.View.BillBusinessInfo.GetForm()).Name));
                            return;
                        }
                        // Opens the comparison report modally for the head dimension and stock
                        // scope; CustomParams pass the ids as strings.
                        DynamicFormShowParameter fObj = new DynamicFormShowParameter();
                        fObj.FormId = "HS_INITCOMPARERPT";
                        fObj.CustomParams.Add("acctSystemId", lAcctSysID.ToString());
                        fObj.CustomParams.Add("acctOrgId", lAcctOrgID.ToString());
                        fObj.CustomParams.Add("acctPolicyId", lAcctPolicyID.ToString());
                        fObj.CustomParams.Add("stockOrgId", this.StockOrgID.ToString());
                        fObj.CustomParams.Add("stockId", this.StockID.ToString());
                        fObj.OpenStyle.ShowType = ShowType.Modal;
                        this.View.ShowForm(fObj);
                        break;
                    }
                case "TBINSERTSTOCK":
                    {
                        LicenseVerifier.CheckViewOnlyOperation(base.Context, ResManager.LoadKDString("业务操作", "003043030051321", SubSystemType.FIN, new object[0]));
                        if (!IsPermissionAuthored("a4f3864bb9964ceba2e2f3075054c853"))
                        {
                            View.ShowMessage(string.Format(ResManager.LoadKDString("当前用户没有{0}的反写库存权限！", "003043000010674", SubSystemType.FIN, new object[0]), (View.BillBusinessInfo.GetForm()).Name));
                            return;
                        }
                        // Stock write-back is allowed only for the main accounting system together
                        // with its default policy.
                        if (!CommonServiceHelper.IsMainAcctSystem(base.Context, lAcctSysID) || lAcctPolicyID != lDefalutPolicyID)
                        {
                            View.ShowMessage(ResManager.LoadKDString("反写库存只针对默认核算体系及默认会计政策！", "003043000010675", SubSystemType.FIN, new object[0]), 0);
                            return;
                        }
                        IOperationResult operationResult = InitCalculateServiceHelper.UpdateInitStockAmt(
                                base.Context,
                                lAcctSysID,
                                lAcctOrgID,
                                lAcctPolicyID,
                                this.StockOrgID,
                                this.StockID);
                        // On failure the first validation error is shown; a failure without
                        // validation errors shows nothing.
                        if (operationResult.IsSuccess)
                        {
                            View.ShowMessage(ResManager.LoadKDString("反写库存成功！", "003043000000655", SubSystemType.FIN, new object[0]), 0);                            
                            return;
                        }
                        if (operationResult.ValidationErrors != null && operationResult.ValidationErrors.Count > 0)
                        {
                            View.ShowMessage(operationResult.ValidationErrors[0].Message, 0);
                        }
                        break;
                    }
                case "TBINIMPORT":
                    {
                        LicenseVerifier.CheckViewOnlyOperation(base.Context, ResManager.LoadKDString("业务操作", "003043030051321", SubSystemType.FIN, new object[0]));
                        if (!IsPermissionAuthored("fce8b1aca2144beeb3c6655eaf78bc34"))
                        {
                            base.View.ShowMessage(string.Format(ResManager.LoadKDString("当前用户没有{0}的新增权限！", "003043000010672", SubSystemType.FIN, new object[0]), (base.View.BillBusinessInfo.GetForm()).Name));
                            return;
                        }
                        // Internal import is offered only once the bill has been saved (Id > 0).
                        long billID= Convert.ToInt64(base.View.Model.DataObject["Id"]);
                        if (billID > 0)
                        {
                            DoImport(lAcctSysID, lAcctOrgID, lAcctPolicyID);
                        }
                        else
                        {
                            View.ShowMessage(ResManager.LoadKDString("请先获取库存期初数据并保存后再进行内部引入操作！", "003043000014743", SubSystemType.FIN, new object[0]));
                        }
                        break;
                    }
                case "TBOUTIMPORT":
                    {
                        // Only the license check runs in this handler.
                        LicenseVerifier.CheckViewOnlyOperation(base.Context, ResManager.LoadKDString("业务操作", "003043030051321", SubSystemType.FIN, new object[0]));
                        break;
                    }
                default:
                    break;
            }
        }
        /// <summary>
        /// Opens the import dialog modally with the dimension and stock scope. When it returns,
        /// RetNum counts the matched records and RateValue scales the expense amounts in
        /// SetExpenseData after the view reloads.
        /// </summary>
        private void DoImport(long acctSystemId, long acctOrgId, long acctPolicyId)
        {
            DynamicFormShowParameter importShowParam = new DynamicFormShowParameter();
            importShowParam.FormId = "HS_INITCALCULATE_IMPORT";
            importShowParam.CustomParams.Add("acctSystemId", acctSystemId.ToString());
            importShowParam.CustomParams.Add("acctOrgId", acctOrgId.ToString());
            importShowParam.CustomParams.Add("acctPolicyId", acctPolicyId.ToString());
            importShowParam.CustomParams.Add("stockOrgId", this.StockOrgID.ToString());
            importShowParam.CustomParams.Add("stockId", this.StockID.ToString());
            importShowParam.OpenStyle.ShowType = ShowType.Modal;
            this.View.ShowForm(importShowParam, delegate (FormResult formResult)
            {
                object ret = formResult.ReturnData;
                // Closing the dialog without return data does nothing.
                if (ret != null)
                {
                    Dictionary<string, object> result = (Dictionary<string, object>)ret;
                    // The unboxing cast requires RetNum to be a boxed int.
                    int count = (int)result["RetNum"];
                    decimal rateValue = System.Convert.ToDecimal(result["RateValue"]);
                    if (count > 0)
                    {
                        // Refresh reloads the bill first, so SetExpenseData works on the refreshed
                        // material rows.
                        this.View.Refresh();
                        SetExpenseData(rateValue);
                        this.View.ShowMessage(ResManager.LoadKDString("引入核算数据成功！", "003043000010676", SubSystemType.FIN, new object[0]), 0);
                    }
                    else
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("未能找到该维度相关匹配数据！", "003043000010677", SubSystemType.FIN, new object[0]), 0);
                    }
                }
            });
        }
        #region save
        /// <summary>
        /// Validates before saving. Each material row goes through DoSave; then the first error
        /// kind found cancels the save with its list of rows, and missing expense lines are
        /// rebuilt. Warnings either cancel with a Yes/No prompt or are skipped when the user has
        /// already confirmed them.
        /// </summary>
        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            Entity entityMater = base.View.Model.BusinessInfo.GetEntity(FMaterEntity);
            DynamicObjectCollection dyObjColMater = base.View.Model.GetEntityDataObject(entityMater);
            // A bill without material rows is never saved.
            if (dyObjColMater == null || dyObjColMater.Count == 0)
            {
                e.Cancel = true;
                this.View.ShowErrMessage(ResManager.LoadKDString("该体系并无相关物料明细数据!", "003043000000682", SubSystemType.FIN, new object[0]), "", 0);
                return;
            }
            DynamicObject dyOrg = (DynamicObject)base.View.Model.GetValue("FACCTGSYSTEMID");
            // Without an accounting system the checks are skipped and the save proceeds.
            if (dyOrg == null)
            {
                return;
            }
            bool isCost = CommonServiceHelper.GetIsCalByExpenItem(base.Context, this.AcctPolicyID);
            long materCostID = CommonServiceHelper.GetDefaultMaterialExpenseID(base.Context);
            InitCalculateEdit.ErrInfor inforTest = new InitCalculateEdit.ErrInfor();
            List<KeyValuePair<int, string>> colors = new List<KeyValuePair<int, string>>();
            foreach (DynamicObject dyObjMater in dyObjColMater)
            {
                DoSave(inforTest, colors, isCost, dyObjMater);
            }
            // Removes the trailing comma: '3,7,' becomes '3,7'.
            if (!string.IsNullOrEmpty(inforTest.errValue) && inforTest.errValue.Length > 0)
            {
                inforTest.errValue = inforTest.errValue.Remove(inforTest.errValue.Length - 1);
            }
            //第一级错误处理
            if (inforTest.errKey == "minus")
            {
                // The error kinds are mutually exclusive because ErrInfor keeps only the first
                // kind met. These branches cancel the save but do not return, so the steps below
                // still run.
                e.Cancel = true;
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("行号为【{0}】的物料数据单价不能为负数！", "003043000019595", SubSystemType.FIN, new object[0]), inforTest.errValue), 0);
            }
            else if (inforTest.errKey == "expminus")
            {
                e.Cancel = true;
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("行号为【{0}】的物料数据费用项目明细中金额不能为负数！", "003043000010679", SubSystemType.FIN, new object[0]), inforTest.errValue), 0);
            }
            else if (inforTest.errKey == "matersum")
            {
                e.Cancel = true;
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("行号为【{0}】的物料数据，各项金额应满足[年初金额]+[本年累计收入金额]-[本年累计发出金额]=[期初金额]！", "003043000010680", SubSystemType.FIN, new object[0]), inforTest.errValue), 0);
            }
            else if (inforTest.errKey == "expensum")
            {
                e.Cancel = true;
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("行号为【{0}】的物料数据的各明细费用项目数据，各项金额应满足[年初金额]+[本年累计收入金额]-[本年累计发出金额]=[期初金额]！", "003043000010681", SubSystemType.FIN, new object[0]), inforTest.errValue), 0);
            }
            if (!string.IsNullOrEmpty(inforTest.warnValue) && inforTest.warnValue.Length > 0)
            {
                inforTest.warnValue = inforTest.warnValue.Remove(inforTest.warnValue.Length - 1);
            }
            if (!string.IsNullOrEmpty(inforTest.noExpenSeq) && inforTest.noExpenSeq.Length > 0)
            {
                inforTest.noExpenSeq = inforTest.noExpenSeq.Remove(inforTest.noExpenSeq.Length - 1);
            }
            // DealNoExpen examines every material row, not only the rows listed in noExpenSeq.
            if (inforTest.isNoExpen)
            {
                DealNoExpen(dyObjColMater, materCostID);
            }
            //第二级警告处理
            if (isCost && inforTest.warnKey == "tabsum")
            {
                // The tab-sum warning applies only to expense-item policies; once it is confirmed
                // through isTabSumSave, the method returns at once.
                if (isTabSumSave)
                {
                    return;
                }
                DealTabSumSave(e, inforTest.warnValue, colors, dyObjColMater, materCostID);
            }
            else if (inforTest.warnKey == "zero")
            {
                // After zero-cost rows have been accepted, the prompt is not shown again.
                if (isZeroSave)
                {
                    return;
                }
                DealZeroSave(e, dyObjColMater, materCostID);
            }
            // Clearing isTabSumSave here limits its effect to the one re-save it was set for.
            if (isTabSumSave)
            {
                isTabSumSave = false;
            }
        }

        /// <summary>
        /// Checks one material row. A negative price records a 'minus' error, and rows not flagged
        /// zero-cost go on to DoZeroKeyFalse. Zero-cost rows record a 'zero' warning and lose their
        /// expense lines, unless zero cost was already accepted.
        /// </summary>
        private void DoSave(InitCalculateEdit.ErrInfor errInfor, List<KeyValuePair<int,string>> colors, bool isCost, DynamicObject dyomat)
        {
            string seq = ((object)dyomat["Seq"]).ToString();//序号
            // ZEROCOST is compared as lower-case text, so the boolean values become 'true' or
            // 'false'.
            string zeroCost = ((object)dyomat["ZEROCOST"]).ToString().ToLowerInvariant();//零成本
            decimal initPrice = Convert.ToDecimal(dyomat["INITPRICE"]);//期初单价
            if (initPrice < 0)
            {
                // The row is recorded only if no other error kind was met first.
                if (string.IsNullOrEmpty(errInfor.errKey) || errInfor.errKey == "minus")
                {
                    errInfor.errKey = "minus";
                    errInfor.errValue = errInfor.errValue + seq + ",";
                }
            }
            if (zeroCost == "false")
            {
                DoZeroKeyFalse(errInfor, colors, isCost, dyomat, seq);
                return;
            }
            if (!isZeroSave)
            {
                if (string.IsNullOrEmpty(errInfor.warnKey) || errInfor.warnKey == "zero")
                {
                    errInfor.warnKey = "zero";
                    errInfor.warnValue = errInfor.warnValue + seq + ",";
                    DynamicObjectCollection dyObjColExpense = dyomat["HS_INITEXPENSEDETAIL"] as DynamicObjectCollection;
                    // The expense lines of zero-cost rows are cleared; DealZeroSave or DealNoExpen
                    // later gives them one default line copied from the row.
                    dyObjColExpense.Clear();
                }
            }
        }

        /// <summary>
        /// Checks the material amount rule. For expense-item policies whose rows have filled lines,
        /// it also checks each line's rule and whether the material totals match the line totals;
        /// otherwise it marks the row for DealNoExpen.
        /// </summary>
        private void DoZeroKeyFalse(InitCalculateEdit.ErrInfor errInfor, List<KeyValuePair<int, string>> colors, bool isCost, DynamicObject dyomat, string seq)
        {
            decimal ytdAmount = Convert.ToDecimal(dyomat[YTDAMOUNT]);
            decimal receiveAmount = Convert.ToDecimal(dyomat[YRECEIVEAMOUNT]);
            decimal sendAmount = Convert.ToDecimal(dyomat[YSENDAMOUNT]);
            decimal initAmount = Convert.ToDecimal(dyomat[INITAMOUNT]);
            // Rule: year-start + received − sent must equal opening. Example: 80 + 50 − 30 = 100
            // passes with opening 100; any difference, even from rounding, records 'matersum'.
            decimal sumTotalAmount = ytdAmount + receiveAmount - sendAmount;
            if (sumTotalAmount != initAmount)
            {
                if (string.IsNullOrEmpty(errInfor.errKey) || errInfor.errKey == "matersum")
                {
                    errInfor.errKey = "matersum";
                    errInfor.errValue = errInfor.errValue + seq + ",";
                }
            }
            DynamicObjectCollection dyObjColExpense = dyomat["HS_INITEXPENSEDETAIL"] as DynamicObjectCollection;
            // Only the first line's EXPENSEID is inspected to decide whether the row has real
            // expense lines.
            if (isCost && dyObjColExpense.Count > 0 && dyObjColExpense[0]["EXPENSEID"] != null)
            {
                //校验费用项目总和前的处理
                decimal checkYTDAmount = 0;
                decimal checkReceAmount = 0;
                decimal checkSendAmount = 0;
                decimal checkInitAmount = 0;
                foreach (DynamicObject dyObjSubExpense in dyObjColExpense)
                {
                    checkYTDAmount += Convert.ToDecimal(dyObjSubExpense[EXPYTDAMOUNT]);
                    checkReceAmount += Convert.ToDecimal(dyObjSubExpense[EXPYRECEIVEAMOUNT]);
                    checkSendAmount += Convert.ToDecimal(dyObjSubExpense[EXPYSENDAMOUNT]);
                    checkInitAmount += Convert.ToDecimal(dyObjSubExpense[EXPINITAMOUNT]);

                    //校验费用项目个体的处理
                    DynamicObject objExpense = dyObjSubExpense["EXPENSEID"] as DynamicObject;
                    // The same rule applies per line; each failing line appends the row number, so
                    // a row can appear once per failing line.
                    decimal expSumTotalAmount = Convert.ToDecimal(dyObjSubExpense[EXPYTDAMOUNT]) + Convert.ToDecimal(dyObjSubExpense[EXPYRECEIVEAMOUNT]) - Convert.ToDecimal(dyObjSubExpense[EXPYSENDAMOUNT]);
                    if (expSumTotalAmount != Convert.ToDecimal(dyObjSubExpense[EXPINITAMOUNT]))
                    {
                        if (string.IsNullOrEmpty(errInfor.errKey) || errInfor.errKey == "expensum")
                        {
                            errInfor.errKey = "expensum";
                            errInfor.expName = errInfor.expName + ((object)objExpense["NAME"]).ToString() + ",";
                            errInfor.errValue = errInfor.errValue + seq + ",";
                        }
                    }
                }
                //校验费用项目总和后的处理
                if ((ytdAmount != checkYTDAmount || receiveAmount != checkReceAmount || sendAmount != checkSendAmount || initAmount != checkInitAmount)
                    && !this.isTabSumSave)
                {
                    // Totals that differ in any of the four amounts raise the tab-sum warning and
                    // colour the row red at index Seq − 1, since Seq is 1-based.
                    if (string.IsNullOrEmpty(errInfor.warnKey) || errInfor.warnKey == "tabsum") 
                    {
                        errInfor.warnKey = "tabsum";
                        errInfor.warnValue = errInfor.warnValue + seq + ",";
                        colors.Add(new KeyValuePair<int, string>(Convert.ToInt32(seq) - 1, "#FF0000"));
                    }
                    // The return is reached only in the mismatch case. The else below covers
                    // non-expense policies and rows whose lines are empty or lack an expense.
                    return;
                }
            }
            else
            {
                //表体中，费用项目分录没有值（可能为空，也可能编码不存在），但ZEROCOST=false，进入无费用项目的分支
                errInfor.isNoExpen = true;
                errInfor.noExpenSeq = errInfor.noExpenSeq + seq + ",";
            }
        }

        private void DealNoExpen(DynamicObjectCollection dyObjColMater, long materCostId)
        {
            // The default expense record is loaded once and shared by all rebuilt lines.
            FormMetadata exp = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "BD_Expense", true);
            DynamicObject expenseData = BusinessDataServiceHelper.LoadSingle(
                base.Context,
                materCostId,
                exp.BusinessInfo.GetDynamicObjectType(), null);  

            //遍历往分录里赋值
            foreach (DynamicObject objMat in dyObjColMater)
            {
                decimal initAmount = Convert.ToDecimal(objMat[INITAMOUNT]);
                DynamicObjectCollection doExpEntries = objMat["HS_INITEXPENSEDETAIL"] as DynamicObjectCollection;
                if (doExpEntries != null && doExpEntries.Count > 0 )
                {
                    decimal expAmount = doExpEntries.Sum(a => Convert.ToDecimal(a[EXPINITAMOUNT]));
                    if (expAmount > 0 && (initAmount == expAmount))
                    {
                        continue;
                    }
                }
                //要替换掉已经存在的数据
                doExpEntries.Clear();

                DynamicObject objEntry = new DynamicObject(doExpEntries.DynamicCollectionItemPropertyType);
                objEntry["EXPENSEID_Id"] = materCostId;
                objEntry["EXPENSEID"] = expenseData;
                objEntry[EXPYTDAMOUNT] = Convert.ToDecimal(objMat[YTDAMOUNT]);
                objEntry[EXPYRECEIVEAMOUNT] = Convert.ToDecimal(objMat[YRECEIVEAMOUNT]);
                objEntry[EXPYSENDAMOUNT] = Convert.ToDecimal(objMat[YSENDAMOUNT]);
                objEntry[EXPINITAMOUNT] = Convert.ToDecimal(objMat[INITAMOUNT]);
                doExpEntries.Add(objEntry);
            }
        }
        /// <summary>
        /// Colours the mismatching rows, cancels the save and asks whether to re-enter. Yes leaves
        /// the data for editing. No replaces the listed rows' expense lines with one default line
        /// copied from the material totals, then saves again with isTabSumSave set.
        /// </summary>
        private void DealTabSumSave(BeforeSaveEventArgs e, string warnValue, List<KeyValuePair<int, string>> colors, DynamicObjectCollection dyObjColMater, long materCostId)
        {
            EntryGrid entryGrid = this.View.GetControl<EntryGrid>(FMaterEntity);
            entryGrid.SetRowBackcolor(colors);
            e.Cancel = true;
            string msg = "";
            msg = string.Format(ResManager.LoadKDString("行号为【{0}】的物料数据中输入的金额与费用明细中汇总金额不等，请确定是否重新录入！", "003043000010682", SubSystemType.FIN, new object[0]), warnValue);
            this.View.ShowMessage(msg, MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
            {
                // warnValue has already lost its trailing comma, so '2,5' splits into exactly the
                // Seq strings to match.
                string[] arrsap = warnValue.Split(',');
                if (result == MessageBoxResult.No)
                {                    
                    DynamicObject objExp = null;
                    FormMetadata exp = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "BD_Expense", true);
                    //要替换掉已经分录数据，以修改时的记录为准
                    this.Model.BeginIniti();
                    foreach (DynamicObject dyobjMat in dyObjColMater)
                    {
                        for (int j = 0; j < arrsap.Length; j++)
                        {
                            if (((object)dyobjMat["Seq"]).ToString() == arrsap[j].ToString())
                            {
                                DynamicObjectCollection doExpEntries = dyobjMat["HS_INITEXPENSEDETAIL"] as DynamicObjectCollection;
                                doExpEntries.Clear();
                                DynamicObject objEntry = new DynamicObject(doExpEntries.DynamicCollectionItemPropertyType);
                                objEntry["EXPENSEID_Id"] = materCostId;
                                objExp = BusinessDataServiceHelper.LoadSingle(base.Context, materCostId, exp.BusinessInfo.GetDynamicObjectType(), null);
                                objEntry["EXPENSEID"] = objExp;
                                objEntry[EXPYTDAMOUNT] = Convert.ToDecimal(dyobjMat[YTDAMOUNT]);
                                objEntry[EXPYRECEIVEAMOUNT] = Convert.ToDecimal(dyobjMat[YRECEIVEAMOUNT]);
                                objEntry[EXPYSENDAMOUNT] = Convert.ToDecimal(dyobjMat[YSENDAMOUNT]);
                                objEntry[EXPINITAMOUNT] = Convert.ToDecimal(dyobjMat[INITAMOUNT]);
                                doExpEntries.Add(objEntry);
                            }
                        }
                    }
                    this.Model.EndIniti();
                    this.View.UpdateView(FExpenEntity);
                    // The flags are set before InvokeFormOperation, so the re-entered BeforeSave
                    // skips the tab-sum warning but can still ask about zero-cost rows.
                    this.isTabSumSave = true;
                    this.isZeroSave = false;
                    this.View.InvokeFormOperation(FormOperationEnum.Save);
                }
                return;
            }, "", 0);
        }
        /// <summary>
        /// Cancels the save and asks whether to keep the zero-cost rows. On Yes, each row with no
        /// lines, or whose first line has no expense, gets one default line copied from its totals.
        /// Zero cost is then accepted for later saves, and Save runs again.
        /// </summary>
        private void DealZeroSave(BeforeSaveEventArgs e, DynamicObjectCollection dyObjColMater, long materCostId)
        {
            e.Cancel = true;
            string msg = "";
            msg = string.Format(ResManager.LoadKDString("存在零成本数据，请确定是否保存!", "003043000010683", SubSystemType.FIN, new object[0]));
            this.View.ShowMessage(msg, MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
            {
                if (result == MessageBoxResult.Yes)
                {
                    DynamicObject objExp = null;
                    FormMetadata exp = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "BD_Expense", true);
                    foreach (DynamicObject dyobjMat in dyObjColMater)
                    {
                        DynamicObjectCollection doExpEntries = dyobjMat["HS_INITEXPENSEDETAIL"] as DynamicObjectCollection;
                        if (doExpEntries.Count == 0 || (doExpEntries.Count > 0 && doExpEntries[0]["EXPENSEID"]==null))
                        {
                            doExpEntries.Clear();
                            DynamicObject objEntry = new DynamicObject(doExpEntries.DynamicCollectionItemPropertyType);
                            objEntry["EXPENSEID_Id"] = materCostId;
                            objExp = BusinessDataServiceHelper.LoadSingle(base.Context, materCostId, exp.BusinessInfo.GetDynamicObjectType(), null);
                            objEntry["EXPENSEID"] = objExp;
                            objEntry[EXPYTDAMOUNT] = Convert.ToDecimal(dyobjMat[YTDAMOUNT]);
                            objEntry[EXPYRECEIVEAMOUNT] = Convert.ToDecimal(dyobjMat[YRECEIVEAMOUNT]);
                            objEntry[EXPYSENDAMOUNT] = Convert.ToDecimal(dyobjMat[YSENDAMOUNT]);
                            objEntry[EXPINITAMOUNT] = Convert.ToDecimal(dyobjMat[INITAMOUNT]);
                            doExpEntries.Add(objEntry);
                        }
                    }
                    this.isZeroSave = true;
                    this.isTabSumSave = false;
                    this.View.InvokeFormOperation(FormOperationEnum.Save);
                }
                return;
            }, "", 0);
        }

        /// <summary>
        /// Blocks save and draft once the dimension has ended initialization, disabling the toolbar
        /// and editing. Otherwise it sets the ForbidSaveFlexData option before the base handler
        /// continues.
        /// </summary>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            if (e.Operation.FormOperation.Operation.ToUpperInvariant() == "SAVE" || e.Operation.FormOperation.Operation.ToUpperInvariant() == "DRAFT")
            {
                bool isEndInit = CommonServiceHelper.IsEndInit(base.Context, this.AcctOrgID, this.AcctSysID, this.AcctPolicyID, "HS");
                if (isEndInit)
                {
                    e.Cancel = true;
                    this.View.ShowMessage(ResManager.LoadKDString("该核算体系下核算组织已经结束初始化，不能进行维护！", "003043000000643", SubSystemType.FIN, new object[0]), 0);
                    this.Model.DataChanged = false;
                    Entity expEntity = base.View.Model.BillBusinessInfo.GetEntity(FExpenEntity);
                    this.SetBarEnable(expEntity, !isEndInit);
                    return;
                }
                e.Option.SetVariableValue("ForbidSaveFlexData", true);
            }
            base.BeforeDoOperation(e);
        }
        #endregion
        #endregion

        #region 其他
        /// <summary>
        /// Stock-organisation lookup filter built from the accounting system and organisation
        /// together with divideBasic.
        /// </summary>
        protected virtual string GetInStockOrgFilter()
        {
            return CommonBusinessUtils.GetInStockOrgFilter(this.AcctSysID, this.AcctOrgID, 0L, this.divideBasic);
        }

        /// <summary>
        /// Warehouse lookup filter. Without a stock organisation it is derived from the accounting
        /// dimension; with one it is a condition on that id, e.g. id 100 gives ' FUSEORGID=100'.
        /// </summary>
        protected virtual string GetStockFilter()
        {
            string stockFilter = string.Empty;
            if (StockOrgID == 0)
            {
                stockFilter = CommonBusinessUtils.GetStockFilter(this.AcctSysID, this.AcctOrgID, 0L, this.divideBasic);
            }
            else
            {
                stockFilter = string.Format(" FUSEORGID={0}", StockOrgID);
            }
            return stockFilter;
        }

        /// <summary>
        /// Returns a lookup condition for the given upper-case key, or an empty string so callers
        /// keep the default filter. Conditions added with AppendLine end with a line break.
        /// </summary>
        private string GetFilter(string keyUpper)
        {
            StringBuilder filter = new StringBuilder();
            switch (keyUpper)
            {
                case HEAD_FACCTGSYSTEMID:
                    {
                        filter.Append(" FDOCUMENTSTATUS = 'C' AND  FFORBIDSTATUS = 'A' ");
                        break;
                    }
                case HEAD_FACCTGORGID:
                    {
                        DynamicObject dyObjAcctSystem = (DynamicObject)base.View.Model.GetValue(HEAD_FACCTGSYSTEMID);
                        // With no system selected, no organisation filter is added.
                        if (dyObjAcctSystem == null)
                        {
                            break;
                        }
                        long lAcctSysID = Convert.ToInt64(dyObjAcctSystem["Id"]);
                        string lAcctOrgID = CommonBusinessUtils.GetAcctOrgFilter(base.Context,View,lAcctSysID,false,null);
                        filter.AppendLine(lAcctOrgID);
                        break;
                    }
                case HEAD_FACCTPOLICY:
                    filter.AppendLine(CommonBusinessUtils.GetAcctPolicyFilterByStart(this.AcctSysID, this.AcctOrgID));
                    break;
                case FEXPENSEID:
                    filter.AppendLine(CommonBusinessUtils.GetExpenseItemFilter(null));
                    break;
                case FHEADSTOCKID:
                    filter.AppendLine(this.GetStockFilter());
                    break;
                case HEAD_FSTOCKORGID:
                    filter.AppendLine(this.GetInStockOrgFilter());
                    break;
            }
            return filter.ToString();
        }

        /// <summary>
        /// Clears the material rows and sets the currency and tab visibility before validating, so
        /// a failed check leaves an empty entry. It then requires an accounting range, a valid
        /// accounting scope, a dimension not yet ended, and no existing bill for the same scope
        /// before queuing the Init load.
        /// </summary>
        private void GetInitData(long acctSystemId, long acctOrgId, long acctPolicyId, long stockOrgId, long stockId)
        {
            this.Model.DeleteEntryData(FMaterEntity);
            long lCurrencyID = CommonServiceHelper.GetCurrencyIDByAcctPolicy(base.Context, acctPolicyId);
            base.View.Model.SetValue(HEAD_FCURRENCY, lCurrencyID);
            this.SetDisplay(acctPolicyId);
            if (this.AcctSysID == 0 || this.AcctOrgID == 0 || this.AcctPolicyID == 0)
            {
                return;
            }

            if (!InitCalculateServiceHelper.HasAcctRangeBydim(base.Context, acctSystemId, acctOrgId, acctPolicyId))
            {
                this.View.ShowMessage(ResManager.LoadKDString("并未检测到当前核算体系+组织+政策的核算范围，请先设置其核算范围！", "003043000010684", SubSystemType.FIN, new object[0]), 0);
                //单据获取初始数据时判断为否取消核算组织的赋值
                base.View.Model.SetValue(HEAD_FACCTGORGID, 0);
                // Clearing the organisation and running its field update service leaves the
                // dimension incomplete until another organisation is chosen.
                this.View.InvokeFieldUpdateService(HEAD_FACCTGORGID, 0);
                return;
            }
            DynamicObject policy = base.View.Model.GetValue(HEAD_FACCTPOLICY) as DynamicObject;
            IOperationResult iOperationResult = InitCalculateServiceHelper.CheckAcctScope(base.Context, acctSystemId, acctOrgId, policy);
            if (!iOperationResult.IsSuccess)
            {
                OperateResultCollection operateResults = new OperateResultCollection();
                // Each validation error becomes one hint row in a batch tips dialog.
                foreach (ValidationErrorInfo error in iOperationResult.ValidationErrors)
                {
                    OperateResult singleResult = new OperateResult();
                    singleResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Hit;
                    singleResult.Message = error.Message;
                    singleResult.SuccessStatus = false;
                    operateResults.Add(singleResult);
                }
                this.View.ShowOperateResult(operateResults, "BOS_BatchTips");
                return;
            }
            if (CommonServiceHelper.IsEndInit(base.Context, acctOrgId, acctSystemId, acctPolicyId, "HS"))
            {
                this.View.ShowMessage(ResManager.LoadKDString("该核算体系下核算组织已经结束初始化，不能进行维护！", "003043000000643", SubSystemType.FIN, new object[0]), 0);
                return;
            }
            if (!InitCalculateServiceHelper.IsInitLoad(base.Context, acctSystemId, acctOrgId, acctPolicyId, stockOrgId, stockId))
            {
                View.ShowMessage(ResManager.LoadKDString("该单据表头的核算体系，核算组织，会计政策，库存组织或仓库下已录入了初始核算数据！如需更新数据，请删除原有单据重新获取！", "003043000022706", SubSystemType.FIN, new object[0]));
                this.Model.SetValue("FACCTPOLICYID", 0);
                this.Model.SetValue(HEAD_FSTOCKORGID, 0);
                this.Model.SetValue("FHEADSTOCKID", 0);
                return;
            }
            // With unsaved amount edits, the fetch does not start and no message is shown.
            if (!this.isDataChanged && acctOrgId != 0L)
            {
                // The numbers of the three head records feed CheckSystemEnabled, which returns the
                // message shown on failure.
                string strAccSysNum = ((object)((DynamicObject)base.View.Model.DataObject["ACCTGSYSTEMID"])["Number"]).ToString();
                string strAccOrgNum = ((object)((DynamicObject)base.View.Model.DataObject["ACCTGORGID"])["Number"]).ToString();
                string strAccPolicyNum = ((object)((DynamicObject)base.View.Model.DataObject["ACCTPOLICYID"])["Number"]).ToString();
                string notValidMsg = "";
                bool validResult = CommonBusinessUtils.CheckSystemEnabled(base.Context, acctSystemId, acctOrgId, acctPolicyId, strAccSysNum, strAccOrgNum, strAccPolicyNum,out notValidMsg);
                if (validResult == true)
                {
                    this._dataType = InitCalculateEdit.BindDataType.Init;
                    this.DoTask();
                }
                else
                {
                    this.View.ShowMessage(notValidMsg);
                }
            }
        }

        /// <summary>
        /// Shows the progress bar, disables the actions and queues BindData. Nothing is queued when
        /// the layout has no FProgressBar appearance or control.
        /// </summary>
        private void DoTask()
        {
            ProgressBar appearance;
            if (View.LayoutInfo.GetAppearance("FProgressBar") != null)
            {             
                appearance = this.View.GetControl<ProgressBar>("FProgressBar");
                if (appearance != null)
                {
                    appearance.Start(5);
                    appearance.InvokeControlMethod("SetCurrentValue", new object[]
						{
							0
						});
                    appearance.SetFoldingStyle(true);
                    appearance.Visible = true;
                    this.SetBarEnable(base.View.Model.BillBusinessInfo.GetEntity(FExpenEntity), false);
                    this._processRate = 0;
                    MainWorker.QuequeTask(
                        base.Context,delegate()
                        {
                            this.BindData();
                        }, delegate(AsynResult result)
                        {
                            this.AsyncCallback(result);
                        });
                    // Progress reported by OnQueryProgressValue counts up from 20 after queuing.
                    this._processRate = 20;
                }
                return;
            }
        }

        /// <summary>
        /// Works like DoTask for spreadsheet import, except that the toolbar is not disabled first
        /// and progress counts from 30. OnQueryProgressValue still enables the toolbar when the
        /// task finishes.
        /// </summary>
        private void DoImportFromExcelTask()
        {
            ProgressBar appearance;
            if (View.LayoutInfo.GetAppearance("FProgressBar") != null)
            {
                appearance = this.View.GetControl<ProgressBar>("FProgressBar");
                if (appearance != null)
                {
                    appearance.Start(5);
                    appearance.InvokeControlMethod("SetCurrentValue", new object[]{0});
                    appearance.SetFoldingStyle(true);
                    appearance.Visible = true;
                    this._processRate = 0;
                    MainWorker.QuequeTask(
                        base.Context, 
                        delegate()
                        {
                            this.UpdateEntityData();
                        }, 
                        delegate(AsynResult result)
                        {
                            this.AsyncCallback(result);
                        });
                    this._processRate = 30;
                }
                return;
            }
        }

        /// <summary>
        /// Runs on the queued task and loads data for _dataType; a null or empty result shows a
        /// message and writes no rows.
        /// </summary>
        private void BindData()
        {
            DataTable dt = null;
            switch (this._dataType)
            {
                //更新费用
                case InitCalculateEdit.BindDataType.UpdateData:
                    {
                        dt = InitCalculateServiceHelper.UpdateHSData(
                                base.Context,
                                this.AcctSysID,
                                this.AcctOrgID,
                                this.AcctPolicyID,
                                this.StockOrgID,
                                this.StockID
                            );
                        if ((dt == null || dt.Rows.Count == 0))
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("未获取到相关数据，请先维护各项初始数据！", "003043000010673", SubSystemType.FIN, new object[0]), 0);
                            return;
                        }
                        this.BindEntityNewVer(dt, "UpdateData");
                        // After a refresh, the expense lines are rebuilt from the source bill
                        // without scaling.
                        this.SetExpenseData(1.00M);
                        this.View.ShowMessage(ResManager.LoadKDString("更新核算完成！", "003043000000649", SubSystemType.FIN, new object[0]), 0);
                        break;
                    }
                case InitCalculateEdit.BindDataType.ImportHS:
                    {
                        break;
                    }
                case InitCalculateEdit.BindDataType.Init:
                    {
                        dt = InitCalculateServiceHelper.GetInitCalculateData(
                                base.Context,
                                this.AcctSysID,
                                this.AcctOrgID,
                                this.AcctPolicyID,
                                this.StockOrgID,
                                this.StockID
                            );
                        if ((dt == null || dt.Rows.Count == 0))
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("未获取到相关数据，请先维护各项初始数据！", "003043000010673", SubSystemType.FIN, new object[0]), 0);
                            return;
                        }
                        this.BindEntityNewVer(dt, "Init");
                        break;
                    }
            }
        }

        /// <summary>
        /// Resets the bar to 0 and hides it, if the control exists.
        /// </summary>
        private void SetProgressBarHide()
        {
            ProgressBar progressBar = this.View.GetControl<ProgressBar>("FProgressBar");
            if (progressBar != null)
            {
                progressBar.SetValue(0);
                progressBar.Visible = false;
            }
        }

        /// <summary>
        /// Called to query progress while the bar runs. The value increments only up to 96, so the
        /// bar never reaches 100 by itself. AsyncCallback sets 100; the next query reports 100,
        /// re-enables the actions, hides the bar and sets 101 so this completion step runs once.
        /// </summary>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            if (this._processRate <= 95)
            {
                this._processRate++;
            }
            e.Caption = string.Format(ResManager.LoadKDString("操作正在进行{0}%", "003043000009184", SubSystemType.FIN, new object[0]), this._processRate);
            e.Value = this._processRate;
            if (e.Value == 100)
            {
                this._processRate = 101;
                Entity expEntity = base.View.Model.BillBusinessInfo.GetEntity(FExpenEntity);
                this.SetBarEnable(expEntity, true);
                this.SetProgressBarHide();
            }
        }

        /// <summary>
        /// Completion callback. It sets progress to 100 for the next query and, when the task
        /// failed with an exception, logs it and reports it through ShowErrMessage.
        /// </summary>
        private void AsyncCallback(AsynResult result)
        {
            try
            {
                this._processRate = 100;
                if (!result.Success && result.Exception != null)
                {
                    LoggerWithContext.Error(base.Context,
                        LogSubSystem.FIN_INIT.ToString(),
                        ResManager.LoadKDString("存货核算初始核算数据录入", "003043000014847", SubSystemType.FIN, new object[0]),
                        result.Exception);
                    throw new KDException("", result.Exception.Message + result.Exception.InnerException + result.Exception.StackTrace);
                }
            }
            catch (Exception exc)
            {
                this.View.ShowErrMessage(exc.Message, "", 0);
            }
            finally
            {
                if (result != null && !result.Success)
                {
                    this.View.ShowErrMessage(result.Exception.GetBaseException().Message, "", 0);
                }
            }
        }

        /// <summary>
        /// BindEntityNewVer 新版本代码：分录关闭插值法
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="bindKey"></param>
        private void BindEntityNewVer(DataTable dt,string bindKey)
        {
            List<DynamicObject> lstRows = new List<DynamicObject>();
            // Rows are not filled locally: the server saves them through SaveEntity, and the saved
            // bill is then found by its head dimension and reloaded.
            this.Model.DeleteEntryData(FMaterEntity);

            Entity entity = this.View.Model.BusinessInfo.GetEntity(FMaterEntity);
            double percent = 1;
            IOperationResult iOperationResult = InitCalculateServiceHelper.SaveEntity(
                base.Context,this.View.Model.BusinessInfo,dt, bindKey,entity.DynamicObjectType,
                this.AcctSysID,this.AcctOrgID,this.AcctPolicyID,this.StockOrgID,this.StockID,this.CURRENCYID,ref percent);

            #region 加载刚才保存的行 - 加载用户点获取初始数据时刚才修改的数据，以前是把更新删除，当时提交的记录并不会存在
            // Looks up the primary key of the bill for this dimension, stock scope and currency;
            // ReLoadExistsBill then opens it in edit status with the listed head values.
            long fid = InitCalculateServiceHelper.GetPrimaryKey(base.Context, this.AcctSysID, this.AcctOrgID, 
                this.AcctPolicyID, this.StockOrgID,this.StockID, this.CURRENCYID);
            List<KeyValuePair<string, object>> pks = new List<KeyValuePair<string, object>>();
            pks.Add(new KeyValuePair<string, object>("ACCTGSYSTEMID", this.AcctSysID));//核算体系
            pks.Add(new KeyValuePair<string, object>("ACCTGORGID", this.AcctOrgID));//核算组织
            pks.Add(new KeyValuePair<string, object>("ACCTPOLICYID", this.AcctPolicyID));//会计政策
            pks.Add(new KeyValuePair<string, object>("FOrgId", this.StockOrgID));//仓库组织
            pks.Add(new KeyValuePair<string, object>("FStockID", this.StockID));
            pks.Add(new KeyValuePair<string, object>("LOCCURRENCYID", this.CURRENCYID));//本位币
            CommonBusinessUtils.ReLoadExistsBill(this.View, base.Context, pks, fid.ToString(), OperationStatus.EDIT);
            #endregion

            // Messages from the server save appear in a batch tips dialog.
            View.ShowOperateResult(iOperationResult.OperateResult, "BOS_BatchTips");
        }

        private void BindEntity(DataTable dt, string bindKey)
        {
            int row = 0;
            this.Model.DeleteEntryData(FMaterEntity);
            Entity entity = this.View.Model.BusinessInfo.GetEntity(FMaterEntity);
            this.Model.BeginIniti();
            foreach (DataRow value in dt.Rows)
            {
                this.Model.CreateNewEntryRow(entity, row);
                this.Model.SetValue(FACCTGRANGEID, Convert.ToInt64(value[FACCTGRANGEID] is DBNull ? 0 : value[FACCTGRANGEID]), row);
                this.Model.SetValue(FOWNERTYPEID, (value[FOWNERTYPEID] is DBNull ? "" : value[FOWNERTYPEID].ToString()), row);
                this.Model.SetValue(FOWNERID, Convert.ToInt64(value[FOWNERID] is DBNull ? 0 : value[FOWNERID]), row);
                this.Model.SetValue(FSTOCKORGID, Convert.ToInt64(value[FSTOCKORGID] is DBNull ? 0 : value[FSTOCKORGID]), row);
                this.Model.SetValue(FSTOCKID, Convert.ToInt64(value[FSTOCKID] is DBNull ? 0 : value[FSTOCKID]), row);
                this.Model.SetValue(FSTOCKPLACEID, Convert.ToInt64(value[FSTOCKPLACEID] is DBNull ? 0 : value[FSTOCKPLACEID]), row);
                this.Model.SetValue(FMATERIALID, Convert.ToInt64(value[FMATERIALID] is DBNull ? 0 : value[FMATERIALID]), row);
                this.Model.SetValue(FVALUATIONMETHOD, (value[FVALUATIONMETHOD] is DBNull ? "" : value[FVALUATIONMETHOD].ToString()), row);
                this.Model.SetValue(FAUXPROPID, Convert.ToInt64(value[FAUXPROPID] is DBNull ? 0 : value[FAUXPROPID]), row);
                this.Model.SetValue(FLOT, (value["FLOTNO"] is DBNull ? "" : value["FLOTNO"].ToString()), row);
                this.Model.SetValue(FBOMNO, (value[FBOMNO] is DBNull || Convert.ToInt64(value[FBOMNO]) == 0L ? "" : value[FBOMNO].ToString()), row);
                this.Model.SetValue(FPLANNO, (value[FPLANNO] is DBNull ? "" : value[FPLANNO].ToString()), row);
                this.Model.SetValue(FPROJECTNO, (value[FPROJECTNO] is DBNull ? "" : value[FPROJECTNO].ToString()), row);
                this.Model.SetValue(FSEQUENCENO, (value[FSEQUENCENO] is DBNull ? "" : value[FSEQUENCENO].ToString()), row);
                this.Model.SetValue(FUNITID, Convert.ToInt64(value[FUNITID] is DBNull ? 0 : value[FUNITID]), row);
                this.Model.SetValue(FCURRENCYID, Convert.ToInt64(value[FCURRENCYID] is DBNull ? 0 : value[FCURRENCYID]), row);//只有一个币
                this.Model.SetValue(FYTDQTY, Convert.ToDecimal(value[FYTDQTY] is DBNull ? 0 : value[FYTDQTY]), row);
                this.Model.SetValue(FYRTOTALQTY, Convert.ToDecimal(value["FYRECEIVEQTY"] is DBNull ? 0 : value["FYRECEIVEQTY"]), row);
                this.Model.SetValue(FYSTOTALQTY, Convert.ToDecimal(value["FYSENDQTY"] is DBNull ? 0 : value["FYSENDQTY"]), row);
                this.Model.SetValue(FINITQTY, Convert.ToDecimal(value[FINITQTY] is DBNull ? 0 : value[FINITQTY]), row);
                this.Model.SetValue("FStockStatusId", Convert.ToInt64(value["FStockStatusId"] is DBNull ? 0 : value["FStockStatusId"]), row); //增加这个字段到更新的时候，用于下次获取
                this.Model.SetValue(FINITAMOUNT, Convert.ToDecimal(value[FINITAMOUNT] is DBNull ? 0 : value[FINITAMOUNT]), row);
                this.Model.SetValue(FINITPRICE, Convert.ToDecimal(value[FINITQTY]) == 0 ? 0 : Convert.ToDecimal(value[FINITAMOUNT] is DBNull ? 0 : value[FINITAMOUNT]) / Convert.ToDecimal(value[FINITQTY]), row);
                this.Model.SetValue(FYTDAMOUNT, Convert.ToDecimal(value[FYTDAMOUNT] is DBNull ? 0 : value[FYTDAMOUNT]), row);
                this.Model.SetValue(FYRECEIVEAMOUNT, Convert.ToDecimal(value[FYRECEIVEAMOUNT] is DBNull ? 0 : value[FYRECEIVEAMOUNT]), row);
                this.Model.SetValue(FYSENDAMOUNT, Convert.ToDecimal(value[FYSENDAMOUNT] is DBNull ? 0 : value[FYSENDAMOUNT]), row);
                this.Model.SetValue(FPRODUCEDATE, value[FPRODUCEDATE], row);
                this.Model.SetValue(FEXPIRYDATE, value[FEXPIRYDATE], row);
                if (bindKey == "UpdateData" || bindKey == "ImportHS" || bindKey == "Init")
                {
                    this.Model.SetValue("FSOURCEENTRYID", Convert.ToInt64(value["FSOURCEENTRYID"] is DBNull ? 0 : value["FSOURCEENTRYID"]), row);
                }

                if (value[FINITAMOUNT] is DBNull || Convert.ToDecimal(value[FINITAMOUNT]) == 0)
                {
                    this.Model.SetValue("FZEROCOST", "True", row);
                }
                else
                {
                    this.Model.SetValue("FZEROCOST", "False", row);
                }
                row++;
            }
            this.Model.EndIniti();
            this.Model.SetEntryCurrentRowIndex(FMaterEntity, 0);
            this.View.UpdateView();
        }

        /// <summary>
        /// Hides the expense tab when the policy set does not calculate by expense item. With no
        /// policy, or with an expense-item policy, the tab is shown and the expense entity enabled.
        /// </summary>
        private void SetDisplay(long acctPolicyId)
        {
            Entity expEntity = base.View.Model.BillBusinessInfo.GetEntity(FExpenEntity);
            if (!CommonServiceHelper.GetIsCalByExpenItem(base.Context, acctPolicyId) && acctPolicyId != 0)
            {
                View.GetControl("FExpenTab").Visible = false;
                return;
            }
            this.View.StyleManager.SetEnabled(expEntity, FExpenEntity, true);
            this.View.GetControl("FExpenTab").Visible = true;
        }

        /// <summary>
        /// Each expense amount field is editable only when the matching quantity on the given
        /// material row is non-zero. For example, a year received quantity of 0 locks the received
        /// amount, matching the import, which forces that amount to 0.
        /// </summary>
        private void SetExpenFieldEnable(int iRow)
        {
            decimal fYTDQty = Convert.ToDecimal(this.View.Model.GetValue(FYTDQTY, iRow));
            decimal fYRTotalqty = Convert.ToDecimal(this.View.Model.GetValue(FYRTOTALQTY, iRow));
            decimal fYSTotalqty = Convert.ToDecimal(this.View.Model.GetValue(FYSTOTALQTY, iRow));
            decimal fINITQty = Convert.ToDecimal(this.View.Model.GetValue(FINITQTY, iRow));
            this.View.StyleManager.SetEnabled(FEXPYTDAMOUNT, FEXPYTDAMOUNT, fYTDQty != 0M);
            this.View.StyleManager.SetEnabled(FEXPYRECEIVEAMOUNT, FEXPYRECEIVEAMOUNT, fYRTotalqty != 0M);
            this.View.StyleManager.SetEnabled(FEXPYSENDAMOUNT, FEXPYSENDAMOUNT, fYSTotalqty != 0M);
            this.View.StyleManager.SetEnabled(FEXPINITAMOUNT, FEXPINITAMOUNT, fINITQty != 0M);
        }

        private void SetMaterFieldEnable(int iRow)
        {
            decimal fYTDQty = Convert.ToDecimal(this.View.Model.GetValue(FYTDQTY, iRow));
            decimal fYRTotalqty = Convert.ToDecimal(this.View.Model.GetValue(FYRTOTALQTY, iRow));
            decimal fYSTotalqty = Convert.ToDecimal(this.View.Model.GetValue(FYSTOTALQTY, iRow));
            decimal fINITQty = Convert.ToDecimal(this.View.Model.GetValue(FINITQTY, iRow));
            if (fYTDQty == 0M)
            {
                this.View.InvokeFieldUpdateService(FYTDQTY, iRow);
            }
            if (fYRTotalqty == 0M)
            {
                this.View.InvokeFieldUpdateService(FYRTOTALQTY, iRow);
            }
            if (fYSTotalqty == 0M)
            {
                this.View.InvokeFieldUpdateService(FYSTOTALQTY, iRow);
            }
            if (fINITQty == 0M)
            {
                this.View.InvokeFieldUpdateService(FINITQTY, iRow);
            }
        }
        #endregion

        /// <summary>
        /// Checks the permission item for this form's subsystem and form id, with organisation id
        /// 0.
        /// </summary>
        private bool IsPermissionAuthored(string strPerId)
        {
            return CommonBusinessUtils.IsAuthorizePermission(base.Context,base.View.OpenParameter.SubSystemId,base.View.OpenParameter.FormId,strPerId,0L);
        }

        /// <summary>
        /// The dimension properties read the head fields on every access and return 0 when a field
        /// is empty.
        /// </summary>
        private long AcctSysID
        {
            get
            {
                return (this.Model.GetValue(HEAD_FACCTGSYSTEMID) is DynamicObject dyo) ? Convert.ToInt64(dyo["Id"]) : 0L;
            }
        }

        private long AcctOrgID
        {
            get
            {
                return (this.Model.GetValue(HEAD_FACCTGORGID) is DynamicObject dyo) ? Convert.ToInt64(dyo["Id"]) : 0L;
            }
        }

        /// <summary>
        /// The virtual properties for policy, stock scope and currency can be overridden by derived
        /// classes, and every filter, fetch and save above reads them.
        /// </summary>
        protected virtual long AcctPolicyID
        {
            get
            {
                return (base.View.Model.GetValue(HEAD_FACCTPOLICY) is DynamicObject dyo) ? Convert.ToInt64(dyo["Id"]) : 0L;
            }
        }

        protected virtual long StockOrgID
        {
            get
            {
                return (this.Model.GetValue(HEAD_FSTOCKORGID) is DynamicObject dyo) ? Convert.ToInt64(dyo["Id"]) : 0L;
            }
        }

        protected virtual long StockID
        {
            get
            {
                return (this.Model.GetValue(FHEADSTOCKID) is DynamicObject dyo) ? Convert.ToInt64(dyo["Id"]) : 0L;
            }
        }

        protected virtual long CURRENCYID
        {
            get
            {
                return (this.Model.GetValue(HEAD_FCURRENCY) is DynamicObject dyo) ? Convert.ToInt64(dyo["Id"]) : 0L;
            }
        }
    }
}
