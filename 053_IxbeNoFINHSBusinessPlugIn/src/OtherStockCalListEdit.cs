/*
 * Backs an editable grid of stock bill rows for one accounting system, organization, policy and
 * year/period. Rows are loaded through OtherStockCal, and edits to amounts, fees, expense items,
 * allocation weights and fixed-cost flags go back through OtherStockCalListServiceHelper. The
 * dimension comes first from the parent view or system defaults. The filter form then replaces it,
 * and SetDataByFilter rebuilds the head, takes a network lock for that dimension and period,
 * builds a SQL where clause and rebinds. Toolbar actions in BarItemClick check permission and the
 * period gates in CheckOtherInfo, and PackData detects changes using a row index that must match
 * the dictExpense cache filled by MaintainExpense. Amount saves run on a background worker and
 * report their result through the progress-bar polling in OnQueryProgressValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.Common.Core;
using Kingdee.BOS;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using Kingdee.BOS.Core.Log;
using IxbeNo.FIN.HS.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using ResManager = Kingdee.BOS.Resource.ResManager;
using IxbeNo.FIN;
using Kingdee.BOS.Core.NetworkCtrl;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// The dimension is kept twice: in the private fields acctSystemId, acctOrgId and acctPolicyId,
    /// and in the head fields of the model. SetListHeadData copies the fields into the head, and
    /// the AcctSysID, AcctOrgID and AcctPolicyID properties read the head back. Code that changes
    /// one side without calling SetListHeadData leaves the two out of step.
    /// </summary>
    public class OtherStockCalListEdit : AbstractDynamicFormPlugIn
    {
        #region 常量定义
        /// <summary>
        /// 核算体系
        /// </summary>
        const string FAcctgSystemID = "FACCTGSYSTEMID";
        /// <summary>
        /// 核算组织
        /// </summary>
        const string FACCTGORGID = "FACCTGORGID";
        /// <summary>
        /// 单据金额
        /// </summary>
        const string FAmount = "FAmount";
        /// <summary>
        /// 组装/拆卸费
        /// </summary>
        const string FEE = "FEE";
        /// <summary>
        /// Field and entity keys used with the view model. FEntity is the grid entity.
        /// HS_STORAGEACCTLISTEntry is the key SaveWeightQty uses to read the entry collection
        /// directly from the data object.
        /// </summary>
        const string FEntity = "FEntity";
        const string FDetailID = "FDetailID";
        const string FID = "FID";
        const string FEntryID = "FEntryID";
        const string FBILLTYPEID = "FBILLTYPEID";
        const string FSrcBILLTYPEID = "FSrcBILLTYPEID";
        const string FBusinessType = "FBusinessType";
        const string FConvertType = "FConvertType";
        const string FSeq = "FSeq";
        const string FWeightQty = "FWeightQty";
        const string FDate = "FDate";
        const string FBillFormID = "FBillFormID";
        const string FBILLNO = "FBILLNO";
        const string FMATERIALID = "FMATERIALID";
        const string FMATERIALNAME = "FMATERIALNAME";
        const string FMODEL = "FMODEL";
        const string FLOTNO = "FLOTNO";
        const string FASSIPROPERTYID = "FASSIPROPERTYID";
        const string FUNITID = "FUNITID";
        const string FBASEQTY = "FBASEQTY";
        const string FPrice = "FPrice";
        const string FACCTGRANGEID = "FACCTGRANGEID";
        const string FACCTGRANGEName = "FACCTGRANGEName";
        const string FOwnerID = "FOwnerID";
        const string FOWNERNAME = "FOWNERNAME";
        const string FStockOrgID = "FStockOrgID";
        const string FSTOCKORGNAME = "FSTOCKORGNAME";
        const string FStockID = "FStockID";
        const string FSTOCKNAME = "FSTOCKNAME";
        const string FSTOCKPLACEID = "FSTOCKPLACEID";
        const string FSTOCKPLACENAME = "FSTOCKPLACENAME";
        const string FSUPPLIERID = "FSUPPLIERID";
        const string FBOMID = "FBOMID";
        const string FSerialNo = "FSerialNo";
        const string FREQTRACENO = "FREQTRACENO";
        const string FProjectNo = "FProjectNo";
        const string FVALUATIONMETHOD = "FVALUATIONMETHOD";
        const string HS_STORAGEACCTLISTEntry = "HS_STORAGEACCTLISTEntry";
        const string FCURRENCYID = "FCURRENCYID";
        const string FYEAR = "FYEAR";
        const string FPERIOD = "FPeriod";
        const string FAMOUNT_LC = "FAMOUNT_LC";
        const string FAmountIsChanged = "FAmountIsChanged";
        const string FeeIsChanged = "FeeIsChanged";
        const string FVchFLag = "FVchFLag";
        const string FISCALDETAIL = "FISCALDETAIL";
        const string FISDEFAULTACCTPOLICY = "FISDEFAULTACCTPOLICY";

        /// <summary>
        /// Convert-type codes stored in each row's FConvertType. Only rows with "B" keep an
        /// editable allocation weight (see BindEntryRow and GetErrorWeightQty), and
        /// CheckMutiWeightSrc only inspects rows with "A".
        /// </summary>
        const string CONVERT_BEFORE = "A";
        const string CONVERT_AFTER = "B";

        /// <summary>
        /// Business-type codes compared with FBusinessType. Together with the STK_AssembledApp form
        /// id and the convert type, they choose the MaterialKey in the Pack methods and the
        /// sequence number that GetSeq returns.
        /// </summary>
        const string Assembly = "Assembly";
        const string Dassembly = "Dassembly";

        //操作ID
        const string operID = "2d126bac3c8e41cba481df4b35e2d435";
        //操作代码
        const string operNumber = "Calculate";
        /// <summary>
        /// Head field that BindEntry sets to "1" when the filtered year/period is not the
        /// dimension's current accounting period, and to "0" when it is.
        /// </summary>
        const string FLockTag = "FLockTag";

        //核算权限项
        const string CalcPermItemId = "8c58ee3c2a7f4de8a1bd481ce37f10a3";
        //保存权限项
        const string SavePermItemId = "acb4d49528c343468103c43f4dfecda9";

        #region Field
        /// <summary>
        /// 过滤的workbench核算维度传来的基础核算维度
        /// </summary>
        long acctOrgId;
        /// <summary>
        /// Working dimension ids. They start from the parent view parameters or from system
        /// defaults, and SetDataByFilter and GetFilterFormSql overwrite them with the values from
        /// the filter form.
        /// </summary>
        long acctSystemId;
        long acctPolicyId;
        /// <summary>
        /// Year and period the grid is filtered on. They are sent with every load, save and weight
        /// request.
        /// </summary>
        int curYear;
        int curPeriod;
        /// <summary>
        /// Current accounting year and period of the dimension, read from system parameters only in
        /// SetDataByFilter. CheckYear, CheckOtherInfo, AddNetCtrl and GetWeight compare them with
        /// curYear/curPeriod, and both stay 0 until a filter has been applied.
        /// </summary>
        int acctYear;
        int acctPeriod;
        /// <summary>
        /// Where clause built by GetFilterFormSql. Every rebind and CalCost send it again
        /// unchanged; an empty string adds no condition.
        /// </summary>
        string filter = "";
        /// <summary>
        /// 记录实际成本下，成本计算中心修改过费用项目金额的行
        /// </summary>
        Dictionary<int, object> dictExpense = new Dictionary<int, object>();
        /// <summary>
        /// 是否是主核算体系
        /// </summary>
        bool defaultAcctSystem = true;
        /// <summary>
        /// Result of the end-of-initialization check made by the last BindEntry call; when it is
        /// false, BindEntry loads no rows.
        /// </summary>
        bool endInit;
        /// <summary>
        /// 是否默认会计政策
        /// </summary>
        bool IsdefaultAcctPolicy = true;
        /// <summary>
        /// Default policy for the current org and system. SetListHeadData compares it with
        /// acctPolicyId to set IsdefaultAcctPolicy and the FISDEFAULTACCTPOLICY head field.
        /// </summary>
        long defaultAcctPolicyId;
        /// <summary>
        /// Expense item id used when detail costing is off. PackData and PackAllViewData then send
        /// the whole row amount as a single expense entry under this id.
        /// </summary>
        long defaultMatExpenseId;
        /// <summary>
        /// Raw FBillType value from the filter form, sent to the server with each load and
        /// calculation. It is an empty string when the filter has no value.
        /// </summary>
        string billTypeFilter = "";
        /// <summary>
        /// 是否参与实际成本计算
        /// </summary>
        bool bCalDetail = true;
        /// <summary>
        /// Organization list for the accounting org. It is refreshed on every BindEntry and reused
        /// by CalCost.
        /// </summary>
        string orgList = "";
        /// <summary>
        /// OnInitializeService overwrites this from the HS profile key OTHERCALLISTORDERBY, and
        /// OrderByDatas uses it to sort the loaded rows.
        /// </summary>
        string OrderByField = "FBILLNO"; //系统参数：排序字段(默认为"FBILLNO")
        /// <summary>
        /// Rows from the last BindEntry call: the sorted list shown in the grid or, in export mode,
        /// the export rows that BeforeExportData hands to the exporter.
        /// </summary>
        List<DynamicObject> dyEntryObjs;
        /// <summary>
        /// Export header derived from the filter's column info in SetDataByFilter.
        /// </summary>
        List<ExcelField> excFieldList;
        /// <summary>
        /// 进锁调试用的常量：实际操作名称
        /// </summary>
        string operName = ResManager.LoadKDString("核算", "003043000000751", SubSystemType.HS);
        /// <summary>
        /// Captured in OnInitializeService. OpenFilterByNextEntryScheme passes it to
        /// BaseFunction.GetNextEntrySchemeFilter when the form is not opened from the workbench.
        /// </summary>
        IResourceServiceProvider _serviceProvider;
        /// <summary>
        /// 是否来自核算工作台
        /// </summary>
        bool isFromWorkbench;
        #endregion

        /// <summary>
        /// Progress value polled by OnQueryProgressValue. It is 30 after a save is queued and
        /// climbs by one per poll up to 96. AsyncCallback sets it to 100, and it becomes 101 once
        /// the finish has been handled.
        /// </summary>
        int processRate;//操作正在进行百分比
        /// <summary>
        /// Stays null when the background save succeeds. Otherwise AsyncCallback fills it with the
        /// exception text, and it is shown when progress reaches 100.
        /// </summary>
        string saveErrorMessage;//后台保存失败时的提示信息
        /// <summary>
        /// Network lock currently held for the dimension and period. DeleteNetCtrl releases it, and
        /// FormClosed calls that method.
        /// </summary>
        NetworkCtrlResult networkCtrl;
        /// <summary>
        /// Key of the held lock in the form dimensionId&amp;year&amp;period. AddNetCtrl compares it
        /// with a freshly built key to avoid locking the same period twice.
        /// </summary>
        string netCtrlString;
        /// <summary>
        /// Set to true when AddNetCtrl could not get the lock. MaintainExpense then opens the
        /// expense form with LockTag "1".
        /// </summary>
        bool isNetConflict = false;

        /// <summary>
        /// 是否表体分录块整体粘贴（此属性用于实现反实施修改金额）
        /// </summary>
        bool isBlockPast = false;
        #endregion
        #region Event
        /// <summary>
        /// Resolves the dimension before anything else is shown. When a parent view exists, its
        /// custom parameters supply the ids and the period. TryParse writes 0 on bad input, so an
        /// unparsable value falls back to a default just like a missing one. SetListHeadData needs
        /// these fields filled first.
        /// </summary>
        public override void AfterCreateNewData(System.EventArgs e)
        {
            base.AfterCreateNewData(e);
            isFromWorkbench = false;    //打开时先将标识设为F
            // 取核算体系,主核算组织、会计政策、当期年和期
            IDynamicFormView parentView = View.ParentFormView;
            // 来自HS核算工作台的子界面
            if (parentView != null)
            {
                // Each lookup reuses param; a null value leaves the field at its current value,
                // which is 0 for a freshly opened form.
                object param = parentView.OpenParameter.GetCustomParameter("acctSystemId");
                if (param != null)
                {
                    long.TryParse(param.ToString(), out acctSystemId);
                }
                param = parentView.OpenParameter.GetCustomParameter("finOrgId");
                if (param != null)
                {
                    long.TryParse(param.ToString(), out acctOrgId);
                }
                param = parentView.OpenParameter.GetCustomParameter("acctPolicyId");
                if (param != null)
                {
                    long.TryParse(param.ToString(), out acctPolicyId);
                }
                param = parentView.OpenParameter.GetCustomParameter("curYear");
                if (param != null)
                {
                    int.TryParse(param.ToString(), out curYear);
                }
                param = parentView.OpenParameter.GetCustomParameter("curPeriod");
                if (param != null)
                {
                    int.TryParse(param.ToString(), out curPeriod);
                }
                // This flag is read from this view's own open parameter, not the parent's, and
                // only when a parent exists. OpenFilterByNextEntryScheme uses it to take the
                // filter handed over by the workbench.
                isFromWorkbench = this.View.OpenParameter.GetCustomParameter<bool>("isFromWorkbench", false);
            }
            defaultMatExpenseId = CommonServiceHelper.GetDefaultMaterialExpenseID(this.Context);

            // The fallbacks run in dependency order. The org comes from the main org of the
            // current organization and the system from its default, and only then can the default
            // policy be looked up from both of them.
            if (acctOrgId == 0)
            {
                acctOrgId = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, Convert.ToInt64(View.Context.CurrentOrganizationInfo.ID));
            }
            if (acctSystemId == 0)
            {
                acctSystemId = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
            }
            if (acctPolicyId == 0)
            {
                acctPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, acctOrgId, acctSystemId);
            }
            //若未取到当前年期，则从参数表读取核算体系-核算组织-会计政策下的当前年期
            if (curYear == 0 || curPeriod == 0)
            {
                // If either part of the period is still 0, both are read from system parameters
                // for the resolved system, org and policy.
                CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, acctSystemId, acctOrgId, acctPolicyId, out curYear, out curPeriod);
            }
            // Fills the head, including the currency that PackData and the weight lookup later
            // read through CurrencyID.
            SetListHeadData();
            // Enables the grid's double-click event so that EntityRowDoubleClick can open expense
            // maintenance.
            View.GetControl<EntryGrid>(FEntity).SetFireDoubleClickEvent(true);

            // 请求控件。如果请求成功，则隐藏进度条界面
            ProgressBar control = View.GetControl<ProgressBar>("FProgressBar");
            // The progress bar exists only to show a running save, so it starts hidden and its
            // panel is collapsed. DoSaveAmount depends on this control; without it no save is
            // started.
            if (control != null)
            {
                control.Visible = false;
                //成功标识初始值
                CommonBusinessUtils.HideProgressBarPanel(View, "FPanelProgress", 0);
            }
        }

        /// <summary>
        /// Called when the form opens. Filtrate is called without fromClick, so a filter from the
        /// workbench or from the next guidance scheme is applied silently, and the filter dialog
        /// only appears when neither exists.
        /// </summary>
        public override void AfterCreateModelData(EventArgs e)
        {
            base.AfterCreateModelData(e);
            Filtrate();
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // A block paste can leave rows with no FEntryID. They are removed before any action
            // runs, so that the checks and the Pack methods see only bill rows.
            if (isBlockPast)
            {
                isBlockPast = false;
                Entity entity = this.View.Model.BusinessInfo.GetEntity(FEntity);
                DynamicObjectCollection entityRows = this.Model.GetEntityDataObject(entity);
                CommonBusinessUtils.RemoveEmptyRowOnDynamicObjs(entityRows, FEntryID);
                View.UpdateView(FEntity);
            }
            // Toolbar keys are compared in upper case. TBFILTER, TBREFRESH, TBCAL and TBVIEWBILL
            // skip the view-only license check that the editing actions perform.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBEXPENSE"://费用项目维护
                    // Opens expense maintenance for the current row. Unlike a double-click, this
                    // path does not check bCalDetail.
                    LicenseVerifier.CheckViewOnlyOperation(this.Context, ResManager.LoadKDString("费用项目金额维护", "003043030051324", SubSystemType.HS));  //查看状态下，屏蔽各种按钮操作
                    MaintainExpense(View.Model.GetEntryCurrentRowIndex(FEntity));
                    break;
                case "TBFILTER"://过滤
                    Filtrate(true);
                    break;
                case "TBREFRESH"://刷新
                    // AddNetCtrl runs before the rebind. It keeps the lock when the key is
                    // unchanged, or takes a new one, and it enables or disables the toolbar to
                    // match the result.
                    AddNetCtrl();
                    Refresh();
                    break;
                case "TBCAL"://核算
                    // Calculation needs its own permission item. When it is granted,
                    // DoActionUnderNetworkControl takes an operation mutex and opens the wizard;
                    // when it is missing, the failure is logged under operName.
                    if (PermissionAuth(CalcPermItemId))
                    {
                        DoActionUnderNetworkControl();
                    }
                    else
                    {
                        View.ShowMessage(ResManager.LoadKDString("当前用户没有核算的权限！", "003043000010732", SubSystemType.HS), MessageBoxType.Notice);
                        WriteLog(false, operName);
                    }
                    break;
                case "TBSAVE"://保存
                    // The save runs its checks in order: save permission, then CheckDataBeforeSave
                    // (weights, period gates, changed rows, vouchers, mixed weight sources), then
                    // a server check that weights on the page are already saved. Only after all of
                    // them does the background amount save start.
                    LicenseVerifier.CheckViewOnlyOperation(this.Context, ResManager.LoadKDString("保存金额", "003043030051325", SubSystemType.HS));  //查看状态下，屏蔽各种按钮操作
                    if (!PermissionAuth(SavePermItemId))
                    {
                        View.ShowMessage(ResManager.LoadKDString("当前用户没有保存的权限！", "003043000000286", SubSystemType.HS), MessageBoxType.Notice);
                        WriteLog(false, ResManager.LoadKDString("保存", "003043000000283", SubSystemType.HS));
                        break;
                    }
                    string checkMutiWeightSrcMsg = string.Empty;
                    if (!CheckDataBeforeSave(out checkMutiWeightSrcMsg)) break;
                    // PackData runs again here because CheckDataBeforeSave keeps its packed list
                    // to itself. The result holds only changed rows that have no voucher.
                    List<OtherStockCalObject> amountData = PackData();
                    if (!OtherStockCalListServiceHelper.CheckSaveWeightQty(Context, amountData, acctSystemId, acctOrgId, acctPolicyId, curYear, curPeriod))
                    {
                        View.ShowMessage(ResManager.LoadKDString("当前页面存在单据权重未保存，请先通过“权重处理-保存权重”进行保存单据权重！", "003043000026982", SubSystemType.HS), MessageBoxType.Notice);
                        break;
                    }
                    // An empty message means no mixed weight sources were found, so the save
                    // starts without asking; otherwise the user must answer Yes first.
                    if (string.IsNullOrEmpty(checkMutiWeightSrcMsg) || string.IsNullOrEmpty(checkMutiWeightSrcMsg))
                    {
                        DoSaveAmount();
                    }
                    else
                    {
                        View.ShowMessage(checkMutiWeightSrcMsg, MessageBoxOptions.YesNo, (result) =>
                        {
                            if (result == MessageBoxResult.Yes)
                            {
                                DoSaveAmount();
                            }
                        });
                    }
                    break;
                // Saving weights: negative weights stop the action inside CheckDataBeforeSave,
                // while zero weights only ask for confirmation. Rows are listed by 1-based
                // position; for example, item2 = [3, 5] shows "3,5".
                case "TBSAVEWEIGHTQTY"://保存权重
                    LicenseVerifier.CheckViewOnlyOperation(this.Context, ResManager.LoadKDString("权重处理", "003043030051326", SubSystemType.HS));
                    if (!PermissionAuth(SavePermItemId))
                    {
                        View.ShowMessage(ResManager.LoadKDString("当前用户没有保存的权限！", "003043000000286", SubSystemType.HS), MessageBoxType.Notice);
                        WriteLog(false, ResManager.LoadKDString("保存", "003043000000283", SubSystemType.HS));
                        break;
                    }
                    string checkAcctMessage = string.Empty;
                    if (!CheckDataBeforeSave(out checkAcctMessage)) break;
                    // Item1 holds negative-weight rows, which were already rejected above; only
                    // Item2, the zero-weight rows, is inspected here.
                    Tuple<List<int>, List<int>> errorWeightQtyRows = GetErrorWeightQty();
                    if (errorWeightQtyRows.Item2.Count > 0)
                    {
                        View.ShowMessage(string.Format(ResManager.LoadKDString("行【{0}】的分配权重等于0，请确认是否继续保存权重。", "003043000022611", SubSystemType.HS), string.Join<int>(",", errorWeightQtyRows.Item2)), MessageBoxOptions.YesNo, (result) =>
                        {
                            if (result == MessageBoxResult.Yes)
                            {
                                SaveWeightQtyForCheckFilterData();
                            }
                        });
                    }
                    else
                    {
                        SaveWeightQtyForCheckFilterData();
                    }
                    break;
                // Removing weights always asks first, because the server deletes every weight of
                // the dimension and period, not only the rows shown. DeleteWeightQty checks the
                // save permission itself.
                case "TBDELETEWEIGHTQTY":
                    LicenseVerifier.CheckViewOnlyOperation(this.Context, ResManager.LoadKDString("权重处理", "003043030051326", SubSystemType.HS));
                    string message = ResManager.LoadKDString("清除权重操作会删除本次选择的核算体系，核算组织，会计政策下的所选期间的所有权重数据，请确认是否清除？", "003043000021666", SubSystemType.HS);
                    View.ShowWarnningMessage(message.ToString(), "", MessageBoxOptions.YesNo, resultData =>
                    {
                        if (resultData == MessageBoxResult.Yes)
                        {
                            DeleteWeightQty();
                        }
                    }, MessageBoxType.Warning);
                    break;
                case "TBVIEWBILL":
                    ShowBill();
                    break;
                // Fetching weights checks the period and permission inside GetWeight, then opens
                // the weight form and saves what it returns.
                case "TBGETWEIGHT"://业务处理
                    LicenseVerifier.CheckViewOnlyOperation(this.Context, ResManager.LoadKDString("业务处理", "003043030051327", SubSystemType.HS));  //查看状态下，屏蔽各种按钮操作
                    GetWeight();
                    break;
                // Setting and clearing the fixed-cost flag share one path: both check save
                // permission, and SetFixCostFlag applies the period gates and skips rows that
                // already have a voucher.
                case "TBFIXCOSTFLAG"://设置固定成本
                    LicenseVerifier.CheckViewOnlyOperation(this.Context, ResManager.LoadKDString("固定成本处理", "003043030051328", SubSystemType.HS));
                    if (!PermissionAuth(SavePermItemId))
                    {
                        View.ShowMessage(ResManager.LoadKDString("当前用户没有保存的权限！", "003043000000286", SubSystemType.HS), MessageBoxType.Notice);
                        WriteLog(false, ResManager.LoadKDString("固定成本", "003043000020497", SubSystemType.HS));
                        break;
                    }
                    SetFixCostFlag(true);
                    break;
                case "TBCLEARFIXCOSTFLAG"://清除固定成本标识
                    LicenseVerifier.CheckViewOnlyOperation(this.Context, ResManager.LoadKDString("固定成本处理", "003043030051328", SubSystemType.HS));
                    if (!PermissionAuth(SavePermItemId))
                    {
                        View.ShowMessage(ResManager.LoadKDString("当前用户没有保存的权限！", "003043000000286", SubSystemType.HS), MessageBoxType.Notice);
                        WriteLog(false, ResManager.LoadKDString("清除固定成本标识", "003043000024888", SubSystemType.HS));
                        break;
                    }
                    SetFixCostFlag(false);
                    break;
            }
        }

        
        /// <summary>
        /// Starts the amount save in the background. It disables the toolbar and grid, resets the
        /// progress value and error, shows the bar, and queues SaveAmount on MainWorker with
        /// AsyncCallback as completion. OnQueryProgressValue later unlocks the view and reports the
        /// outcome. Nothing happens at all when the FProgressBar control is missing.
        /// </summary>
        private void DoSaveAmount()
        {
            ProgressBar pb = View.GetControl<ProgressBar>("FProgressBar");
            if (pb != null)
            {
                CommonBusinessUtils.HideProgressBarPanel(View, "FPanelProgress", 90);
                LockOrUnlockView(true);
                processRate = 0;
                saveErrorMessage = null;
                pb.Start(5);
                pb.InvokeControlMethod("SetCurrentValue", 0);
                pb.SetFoldingStyle(true);
                pb.Visible = true;
                // SaveAmount runs off the UI request and rebinds the grid itself when it finishes;
                // the lambda only forwards the AsynResult.
                MainWorker.QuequeTask(Context, SaveAmount, (result01) =>
                {
                    AsyncCallback(result01);
                });
                processRate = 30;
            }
        }

        /// <summary>
        /// If the filter narrows the rows, the user must first confirm that the result contains
        /// every entry of each bill, because weights are saved for the rows shown. Without
        /// narrowing, the weights are saved directly; in both cases the log entry follows the save
        /// call.
        /// </summary>
        private void SaveWeightQtyForCheckFilterData()
        {
            if (CheckInputFilterData())
            {
                View.ShowMessage(ResManager.LoadKDString("请确认，查询的数据是否完整包含单据的所有分录行。", "003043000038419", SubSystemType.HS), MessageBoxOptions.YesNo, result =>
                {
                    if (result == MessageBoxResult.Yes)
                    {
                        SaveWeightQty(true);
                        WriteLog(true, ResManager.LoadKDString("保存权重", "003043000038420", SubSystemType.HS));
                    }
                });
            }
            else
            {
                SaveWeightQty(true);
                WriteLog(true, ResManager.LoadKDString("保存权重", "003043000038420", SubSystemType.HS));
            }
        }

        /// <summary>
        /// Polled while the bar is visible. For example, after DoSaveAmount sets 30, polls show 31,
        /// 32 and so on and stop at 96. AsyncCallback then sets 100, the next poll shows 100 and
        /// runs the finish block, and 101 makes later polls show 100 without repeating it.
        /// </summary>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            if (processRate <= 95)
                processRate++;

            e.Value = processRate <= 100 ? processRate : 100;
            e.Caption = string.Format(ResManager.LoadKDString("操作正在进行{0}%", "003043000009184", SubSystemType.HS), e.Value);

            // The finish block runs exactly once: it hides the bar, re-enables the toolbar and
            // grid, redraws the grid that SaveAmount rebound, and shows either success or
            // saveErrorMessage.
            if (processRate == 100)
            {
                //成功标识重新赋值
                processRate = 101;
                // 隐藏进度条界面
                ProgressBar control = View.GetControl<ProgressBar>("FProgressBar");
                if (control != null)
                {
                    control.SetValue(0);
                    control.Visible = false;
                    CommonBusinessUtils.HideProgressBarPanel(View, "FPanelProgress", 0);

                }
                LockOrUnlockView(false);
                View.UpdateView(FEntity);
                if (string.IsNullOrEmpty(saveErrorMessage))
                {
                    View.ShowMessage(ResManager.LoadKDString("保存成功！", "003043000000697", SubSystemType.HS), MessageBoxType.Notice);
                }
                else
                {
                    View.ShowErrMessage(saveErrorMessage, "");
                }
            }
        }

        #region 删除分配权重

        /// <summary>
        /// 删除分配权重
        /// </summary>
        protected void DeleteWeightQty()
        {
            // Sends the year, the period and the head-model dimension ids, then Refresh rebinds
            // the grid and clears change flags. The confirmation was already asked in
            // BarItemClick; a missing permission is logged as a failed delete.
            if (this.PermissionAuth(SavePermItemId))
            {
                JSONObject otherParam = new JSONObject();
                otherParam.Add("curYear", curYear);
                otherParam.Add("curPeriod", curPeriod);
                otherParam.Add("acctSystemId", this.AcctSysID);
                otherParam.Add("acctPolicyId", this.AcctPolicyID);
                otherParam.Add("finOrgId", this.AcctOrgID);
                OtherStockCalListServiceHelper.DeleteWeightQty(this.Context, otherParam);
                this.Refresh();
                View.ShowMessage(ResManager.LoadKDString("清除权重成功！", "003043000021801", SubSystemType.HS), MessageBoxType.Notice);
            }
            else
            {
                View.ShowMessage(ResManager.LoadKDString("当前用户没有保存的权限，不能删除分配权重！", "003043000038421", SubSystemType.HS), MessageBoxType.Notice);
                WriteLog(false, ResManager.LoadKDString("删除分配权重", "003043000038422", SubSystemType.HS));
            }
        }
        #endregion
        /// <summary>
        /// 检查是否过滤了相应的数据
        /// </summary>
        /// <returns></returns>
        protected bool CheckInputFilterData()
        {
            // 筛选条件的暂存属性，若全部未输入，则判true，则直接保存
            if (_materialIdTo > 0 || _materialIdFrom > 0
                  || _ownerId > 0
                  || _stockIdFrom > 0
                  || _stockIdTo > 0
                  || _stockOrgId > 0
                  || _acctRangeId > 0
                  || _endAmount != -1
                  || _startAmount != -1)
            {
                // Any id above 0, or any amount bound other than -1, recorded by GetFilterFormSql
                // counts as narrowing. Bill-number ranges, bill types and the free filter string
                // are not considered here. A true result makes weight actions ask for confirmation
                // first.
                return true;
            }
            return false;
        }
        /// <summary>
        /// A double-click opens expense maintenance only when the policy uses detail costing.
        /// </summary>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            if (bCalDetail)
                MaintainExpense(e.Row);
        }

        /// <summary>
        /// Export reloads rows in export mode instead of reading the grid. The exported data has
        /// weights zeroed on "A" rows and assembly sequences remapped, and it ignores grid sorting.
        /// The header list is fixed, and the three expense columns are added only when detail
        /// costing is on.
        /// </summary>
        public override void BeforeExportData(BeforeExportDataArgs e)
        {
            //获取界面上所有数据，特别是表体的每条数据
            BindEntry(acctSystemId, acctOrgId, acctPolicyId, curYear, curPeriod, filter, true);

            //BindEntry中会设定dyEntryObjs变量
            if (dyEntryObjs == null)
            {
                View.ShowMessage(ResManager.LoadKDString("没有需要引出的数据！", "003043000010733", SubSystemType.HS));
                return;
            }

            //设置列头
            List<ExcelField> lstExcelFields = new List<ExcelField>();
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("核算体系", "003043000010708", SubSystemType.HS), FieldName = "FACCTSYSNAME" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("核算组织", "003043000010709", SubSystemType.HS), FieldName = "FACCTORGNAME" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("会计政策", "003043000010710", SubSystemType.HS), FieldName = "FACCTPOLNAME" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("单据类型", "003043000010734", SubSystemType.HS), FieldName = "FBILLTYPENAME" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("单据编号", "003043000010687", SubSystemType.HS), FieldName = FBILLNO });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("单据行号", "003043000010750", SubSystemType.HS), FieldName = "FSEQ" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("转换/行类型", "003043000010736", SubSystemType.HS), FieldName = "FCONVERTTYPENAME" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("事务类型", "003043000010737", SubSystemType.HS), FieldName = "FBUSINESSTYPENAME" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("分配权重", "003043000010738", SubSystemType.HS), FieldName = "FWEIGHTQTY", ColumnType = System.Type.GetType("System.Decimal") });

            // Expense columns appear only under detail costing, matching the isSupportExpense flag
            // that BindEntry sends to the server.
            if (bCalDetail)
            {
                lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("费用项目编号", "003043000010739", SubSystemType.HS), FieldName = "FEXPENSENUMBER" });
                lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("费用项目", "003043000010740", SubSystemType.HS), FieldName = "FEXPENSENAME" });
                lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("费用项目金额", "003043000010707", SubSystemType.HS), FieldName = "EXPAmount", ColumnType = System.Type.GetType("System.Decimal") });
            }
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("物料编码", "003043000010690", SubSystemType.HS), FieldName = "FMATERIALNUMBER" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("物料名称", "003043000010691", SubSystemType.HS), FieldName = FMATERIALNAME });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("物料属性", "003043000000841", SubSystemType.HS), FieldName = "FMATERIALPROPERTY" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("存货类别", "003043000011123", SubSystemType.HS), FieldName = "FCATEGORYID" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("批号", "003043000010693", SubSystemType.HS), FieldName = FLOTNO });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("辅助属性", "003043000010741", SubSystemType.HS), FieldName = "FAUXPROPID" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("BOM编号", "003043000010694", SubSystemType.HS), FieldName = "FBOMNO" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("计划跟踪号", "003043000010742", SubSystemType.HS), FieldName = FREQTRACENO });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("基本单位", "003043000010695", SubSystemType.HS), FieldName = "FUNITNAME" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("基本单位数量", "003043000010696", SubSystemType.HS), FieldName = "FBASEUNITQTY", ColumnType = System.Type.GetType("System.Decimal") });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("单价", "003043000010697", SubSystemType.HS), FieldName = "PRICE_LC", ColumnType = System.Type.GetType("System.Decimal") });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("金额", "003043000010698", SubSystemType.HS), FieldName = FAMOUNT_LC, ColumnType = System.Type.GetType("System.Decimal") });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("组装/拆卸费", "003043000010745", SubSystemType.HS), FieldName = FEE, ColumnType = System.Type.GetType("System.Decimal") });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("业务日期", "003043000010702", SubSystemType.HS), FieldName = "FDATE" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("核算范围编码", "003043000010699", SubSystemType.HS), FieldName = "FRANGENUMBER" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("核算范围名称", "003043000010700", SubSystemType.HS), FieldName = "FRANGENAME" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("货主", "003043000000373", SubSystemType.HS), FieldName = FOWNERNAME });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("库存组织名称", "003043000010746", SubSystemType.HS), FieldName = "FSTOKCORGNAME" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("仓库名称", "003043000010747", SubSystemType.HS), FieldName = FSTOCKNAME });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("仓位", "003043000010701", SubSystemType.HS), FieldName = "FSTOCKLOCID" });
            lstExcelFields.Add(new ExcelField { Caption = ResManager.LoadKDString("库存状态", "003043000010703", SubSystemType.HS), FieldName = "FSTOCKSTATUSNAME" });
            e.Headers = lstExcelFields;
            //菜单导入数据
            e.DataSource = dyEntryObjs;

            base.BeforeExportData(e);
        }

        /// <summary>
        /// Keeps the service provider for scheme lookups and reads the sort field from the HS
        /// profile, using FBILLNO when it is not set.
        /// </summary>
        public override void OnInitializeService(InitializeServiceEventArgs e)
        {
            base.OnInitializeService(e);
            this._serviceProvider = e.ServiceProvider;

            // 取系统参数：排序字段 允许自定义排序
            OrderByField = CommonServiceHelper.GetSystemProfile(this.Context, 0L, "HS", "OTHERCALLISTORDERBY", FBILLNO);
        }

        /// <summary>
        /// Only records that a paste happened; the cleanup is deferred to the next BarItemClick.
        /// </summary>
        public override void FireEntityBlockPasting(EntityBlockPastingEventArgs e)
        {
            base.FireEntityBlockPasting(e);
            this.isBlockPast = true;
        }
        #endregion

        /// <summary>
        /// Applies column visibility after each bind; ShowColumns does nothing until a filter has
        /// supplied column keys.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            ShowColumns();
        }
        /// <summary>
        /// 插件关闭时执行（删除相关联的网控对象）
        /// </summary>
        /// <param name="e"></param>
        public override void FormClosed(FormClosedEventArgs e)
        {
            // Releases the network lock before base cleanup, so another user can edit the same
            // dimension and period.
            DeleteNetCtrl();
            base.FormClosed(e);
        }
        #region Private method

        /// <summary>
        /// 计算前，校验其它条件是否满足，主要是年期、反结账状态、核算状态
        /// </summary>
        /// <returns></returns>
        private bool CheckOtherInfo()
        {
            //校验标的 当前年期是否是当前维度正在反结账期间的年期、当前维度是否正在进行反结账，是则不允许
            int curBusinessYear = 0;
            int curBusinessPeriod = 0;
            // Reads the dimension's current period from system parameters using the head-model
            // ids, independent of acctYear/acctPeriod.
            CommonBusinessUtils.GetSystemCurYearPeriod(Context, AcctSysID, AcctOrgID, AcctPolicyID, out curBusinessYear, out curBusinessPeriod);

            // First gate: the filtered period must equal the current period; otherwise a warning
            // is shown and false is returned.
            if (curYear != curBusinessYear || curPeriod != curBusinessPeriod)
            {
                string message = ResManager.LoadKDString("当前维度的存货当前年期和过滤的年期不一致，不能进行相应的操作！", "003043000020499", SubSystemType.HS);
                this.View.ShowWarnningMessage(message, "",
                     MessageBoxOptions.OK, null, MessageBoxType.Warning);
                return false;
            }

            // The remaining gates apply only when the filtered period equals acctYear/acctPeriod.
            // Closing or reopening in progress, or a costing run for HS_OTHERSTOCKCALLIST, each
            // block the action with a warning.
            if (curYear == acctYear && curPeriod == acctPeriod)
            {
                bool isNowUnAcct = BaseFunction.CheckIsNowCheckOut(this.Context, AcctSysID, AcctOrgID, AcctPolicyID, curYear, curPeriod);

                if (isNowUnAcct)
                {
                    string message = ResManager.LoadKDString("当前维度正在进行存货期末结账或反结账，不能进行相应的操作！", "003043000024890", SubSystemType.HS);
                    this.View.ShowWarnningMessage(message, "",
                         MessageBoxOptions.OK, null, MessageBoxType.Warning);
                    return false;
                }
                if (AcctgStencilServiceHelper.CheckIsNowAcctgingForBillForm(this.Context, AcctSysID, AcctOrgID, AcctPolicyID, curYear, curPeriod, "HS_OTHERSTOCKCALLIST"))
                {
                    string message = ResManager.LoadKDString("当前维度正在进行出库核算或成本计算，不能进行相应的操作！", "003043000024891", SubSystemType.HS);
                    this.View.ShowWarnningMessage(message, "",
                         MessageBoxOptions.OK, null, MessageBoxType.Warning);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false after showing the reason for any blocking problem: a negative weight, a
        /// failed period gate, no changed rows, or rows with vouchers. Mixed weight sources do not
        /// block: the method still returns true and puts a message in the out parameter for the
        /// caller to confirm.
        /// </summary>
        private bool CheckDataBeforeSave(out string checkMutiWeightSrcMsg)
        {
            checkMutiWeightSrcMsg = string.Empty;
            bool flag = true;
            // Weight signs are checked first; when they fail, the remaining checks are skipped and
            // flag is returned as false.
            flag = CheckWeightQty();
            if (flag)
            {
                bool checkOtherInfo = CheckOtherInfo();
                if (!checkOtherInfo)
                {
                    return checkOtherInfo;
                }
                // An empty packed list means no row is flagged as changed, or every changed row
                // already has a voucher, so there is nothing to save.
                List<OtherStockCalObject> dataSave = PackData();
                if (ListUtils.IsEmpty(dataSave))
                {
                    string message = ResManager.LoadKDString("当前界面未有数据修改，不需要做保存操作！", "003043000021667", SubSystemType.HS);
                    this.View.ShowWarnningMessage(message, "",
                         MessageBoxOptions.OK, null, MessageBoxType.Warning);
                    return false;
                }

                // Rows with vouchers are already skipped by PackData through FVchFLag. This server
                // check catches vouchers created after the grid was loaded, which is why the
                // message asks for a refresh.
                if (CheckDataHaveVoucher(dataSave))
                {
                    string message = ResManager.LoadKDString("当前修改的单据已经生成了业务凭证，不能执行【保存金额】操作。如果需要再修改单据金额，请点【刷新】菜单重新获取界面数据后再进行相应的操作！", "003043000021668", SubSystemType.HS);
                    this.View.ShowWarnningMessage(message, "",
                         MessageBoxOptions.OK, null, MessageBoxType.Warning);
                    return false;
                }

                // The mixed-source check runs last and only fills the message; the method's return
                // value stays true.
                if (!CheckMutiWeightSrc(dataSave))
                {
                    checkMutiWeightSrcMsg = ResManager.LoadKDString("当前保存内容存在子项行权重类型不统一的情况，如果继续保存会导致金额分配差异，请问是否继续？", "003043000024439", SubSystemType.HS);
                }
            }

            return flag;
        }

        /// <summary>
        /// 判断当前选择的数据中是否有生成凭证，如果有，则不允许保存
        /// </summary>
        /// <param name="dataSave">待保存的数据</param>
        /// <returns>有凭证：true，没有：false</returns>
        private bool CheckDataHaveVoucher(List<OtherStockCalObject> dataSave)
        {
            // Returns false for no rows or for a dimension with no books, since a voucher is
            // searched only within these books.
            if (ListUtils.IsEmpty(dataSave))
            {
                return false;
            }
            // Collects every book id of the dimension; a voucher in any of them counts.
            DynamicObjectCollection books = CommonServiceHelper.GetAcctBookData(this.Context, AcctSysID, AcctOrgID, AcctPolicyID);
            if (books == null || books.Count == 0)
            {
                return false;
            }
            List<long> bookIds = new List<long>();
            foreach (DynamicObject item in books)
            {
                bookIds.Add(Convert.ToInt64(item["FBookID"]));
            }

            // 找出选择的数据中的单据类型
            List<string> billFormList = dataSave.Select(p => p.BillFormId).Distinct().ToList();
            List<long> srcFIds = null;
            Dictionary<long, bool> result = null;
            bool hd = false;
            // 循环检查每个单据类型下的数据是否有凭证
            foreach (string billFormId in billFormList)
            {
                // Each bill form is checked with its own id list, because the voucher check takes
                // one form id at a time. The first form with a non-empty answer ends the loop with
                // true.
                srcFIds = dataSave.Where(p => p.BillFormId == billFormId).Select(p => p.BillFId).ToList();
                if (ListUtils.IsEmpty(srcFIds))
                {
                    continue;
                }
                result = CommonServiceHelper.CheckBizBillHasVoucher(this.Context, billFormId, srcFIds, bookIds);
                if (!ListUtils.IsEmpty(result))
                {
                    hd = true; // 有记录说明有凭证
                    break;
                }
            }

            return hd;
        }

        /// <summary>
        /// Shows the 1-based rows with a negative weight and returns false; rows with a zero weight
        /// pass here.
        /// </summary>
        private bool CheckWeightQty()
        {
            bool flag = true;
            Tuple<List<int>, List<int>> result = GetErrorWeightQty();
            List<int> errorIndexList = result.Item1;
            if (errorIndexList.Count > 0)
            {
                flag = false;
                string errorIndexStr = string.Join<int>(",", errorIndexList);
                string message = string.Format(ResManager.LoadKDString("行【{0}】的分配权重小于0，请重新录入！", "003043000022612", SubSystemType.HS), errorIndexStr);
                this.View.ShowMessage(message, MessageBoxType.Notice);
            }
            return flag;
        }

        /// <summary>
        /// 得到分配权重小于0的行号，转换类型为B时这个字段才可以录入
        /// </summary>
        /// <returns></returns>
        private Tuple<List<int>, List<int>> GetErrorWeightQty()
        {
            // Walks the grid rows and counts every row, so the numbers match the visible 1-based
            // positions. Only "B" rows are tested. Example: rows [A, B with -1, B with 0] give
            // Item1 = [2] and Item2 = [3].
            List<int> errorIndexList = new List<int>();
            List<int> zeroWeightIndexList = new List<int>();
            Entity entity = this.View.Model.BusinessInfo.GetEntity(FEntity);
            DynamicObjectCollection entityRows = this.View.Model.GetEntityDataObject(entity);
            if (entityRows == null || entityRows.Count == 0)
            {
                return new Tuple<List<int>, List<int>>(errorIndexList, zeroWeightIndexList);
            }

            int i = 0;
            foreach (DynamicObject item in entityRows)
            {
                string convertType = item[FConvertType].ToString();
                if (convertType != CONVERT_AFTER)
                {
                    i = i + 1;
                    continue;
                }
                decimal weightQty = Convert.ToDecimal(item[FWeightQty]);
                if (weightQty < 0)
                {
                    errorIndexList.Add(i + 1);
                }
                if (weightQty == 0)
                {
                    zeroWeightIndexList.Add(i + 1);
                }
                i = i + 1;
            }
            return new Tuple<List<int>, List<int>>(errorIndexList, zeroWeightIndexList);
        }

        /// <summary>
        /// 显示原单据
        /// </summary>
        private void ShowBill()
        {
            // Uses the current grid row. Rows without a form id, or with a bill id that is empty
            // or "0", open nothing.
            if (View.Model.GetEntryRowCount(FEntity) > 0)
            {
                int index = View.Model.GetEntryCurrentRowIndex(FEntity);
                string formId = Convert.ToString(View.Model.GetValue(FBillFormID, index));
                string billId = Convert.ToString(View.Model.GetValue(FID, index));
                // The source bill opens with the head dimension, so BaseFunction.ShowBill receives
                // the same system, org and policy that the grid was loaded with.
                if (string.IsNullOrWhiteSpace(formId) || string.IsNullOrWhiteSpace(billId) || billId == "0")
                {
                    return;
                }
                CalDimension calDimension = new CalDimension();
                calDimension.AcctSystemId = this.AcctSysID;
                calDimension.AcctOrgId = this.AcctOrgID;
                calDimension.AcctPolicyId = this.AcctPolicyID;
                BaseFunction.ShowBill(this.Context, View, formId, billId, calDimension);
            }
        }
        /// <summary>
        /// 刷新界面
        /// </summary>
        private void Refresh()
        {
            // Rebinds with the stored filter and then clears change flags and cached expenses, so
            // unsaved edits are discarded rather than carried over to the new rows.
            BindEntryRefresh();
            //刷新后，原有的修改标记应清空
            ResetFlag();
        }

        /// <summary>
        /// 初始化表单的头信息
        /// </summary>
        private void SetListHeadData()
        {
            // Writes the dimension into the head. BindEntry, the Acct*ID properties and
            // GetNetMutex read it back from there.
            View.Model.SetValue(FAcctgSystemID, acctSystemId);
            View.Model.SetValue(FACCTGORGID, acctOrgId);
            View.Model.SetValue("FACCTPOLICYID", this.acctPolicyId);
            // bCalDetail controls expense handling everywhere: the export columns, double-click,
            // the isSupportExpense server flag, and how the Pack methods build ExpenseObject.
            bCalDetail = CommonServiceHelper.IsDetailCostByAcctPolicy(this.Context, acctPolicyId);
            defaultAcctPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, this.acctOrgId, this.acctSystemId);
            // A policy other than the org/system default is marked "0" in the head and false in
            // IsdefaultAcctPolicy. Both are sent with each load and save request.
            if (defaultAcctPolicyId != acctPolicyId)
            {
                IsdefaultAcctPolicy = false;
                View.Model.SetValue(FISDEFAULTACCTPOLICY, "0");
            }
            else
            {
                IsdefaultAcctPolicy = true;
                View.Model.SetValue(FISDEFAULTACCTPOLICY, "1");
            }
            if (bCalDetail)
            {
                View.Model.SetValue(FISCALDETAIL, "1");
            }
            else
            {
                View.Model.SetValue(FISCALDETAIL, "0");
            }
            SetYearNPeriod();
            // The policy's currency drives CurrencyID, which is stamped on every packed row and
            // passed to the weight price lookup.
            long currencyID = CommonServiceHelper.GetCurrencyIDByAcctPolicy(this.Context, this.AcctPolicyID);
            View.Model.SetValue(FCURRENCYID, currencyID);
        }

        /// <summary>
        /// 年期显示为XXXX年第XX期，分两行显示
        /// </summary>
        private void SetYearNPeriod()
        {
            // curYear and curPeriod fill the two placeholders of a localized caption in the
            // FPeriod head field.
            View.Model.SetValue(FPERIOD, string.Format(ResManager.LoadKDString("{0}年第{1}期", "003043000000688", SubSystemType.HS), curYear, curPeriod));
        }

        /// <summary>
        /// 根据核算引导方案，显示过滤界面
        /// </summary>
        private bool OpenFilterByNextEntryScheme()
        {
            // The filter source depends on how the form was opened. From the workbench it is the
            // filterParam open parameter; otherwise it is the next guidance scheme for
            // HS_OTHERSTOCKCALFILTER and HS_OTHERSTOCKCALLIST.
            FilterParameter param = null;

            // 来自核算工作台
            if (isFromWorkbench)
            {
                param = View.OpenParameter.GetCustomParameter<FilterParameter>("filterParam", null);
            }
            else
            {
                // 取下一个核算引导方案的过滤参数
                param = BaseFunction.GetNextEntrySchemeFilter(Context, _serviceProvider, "HS_OTHERSTOCKCALFILTER", "HS_OTHERSTOCKCALLIST");
            }

            // A found filter is applied immediately and true is returned, so Filtrate does not
            // show the dialog.
            if (param != null)
            {
                SetDataByFilter(param);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 打开过滤页面
        /// </summary>
        private bool Filtrate(bool fromClick = false)
        {
            // Only the automatic call on open tries the scheme filter; the toolbar filter always
            // shows the dialog.
            if (!fromClick)
            {
                if (OpenFilterByNextEntryScheme())
                {
                    return true;
                }
            }
            // bOk is set only inside the dialog callback, and only when the dialog returns a
            // FilterParameter.
            bool bOk = false;
            FilterShowParameter param = new FilterShowParameter();
            param.FormId = "HS_OTHERSTOCKCALFILTER";
            param.ParentPageId = View.PageId;//指定父界面ID
            // The filter page id is derived from this view's page id and is also used as the cache
            // id.
            param.PageId = View.PageId + "Filter";
            param.CustomParams.Add("acctSysId", this.AcctSysID.ToString());
            param.CustomParams.Add("acctOrgId", this.AcctOrgID.ToString());
            param.CustomParams.Add("acctPolicyId", this.AcctPolicyID.ToString());

            param.OpenStyle.ShowType = ShowType.Modal;
            param.OpenStyle.CacheId = param.PageId;
            // A FilterParameter return applies the filter; any other result, such as closing the
            // dialog, leaves the grid and the dimension unchanged.
            View.ShowForm(param, delegate(FormResult result)
            {
                object returnData = result.ReturnData;
                if (returnData is FilterParameter)
                {
                    bOk = true;
                    FilterParameter resultData = returnData as FilterParameter;
                    SetDataByFilter(resultData);
                }
            });
            return bOk;
        }

        /// <summary>
        /// 通过过滤界面传过来的数据刷新界面
        /// </summary>
        /// <param name="param"></param>
        private void SetDataByFilter(FilterParameter param)
        {
            // The order of steps matters. Column keys come first. Dimension ids are next, and the
            // method stops if any of them is 0. Then the period, the head, the expense cache,
            // acctYear/acctPeriod, the network lock, the where clause and the rows follow.
            // AddNetCtrl compares acctYear/acctPeriod and the rebind needs the new filter, so they
            // must come after those values are set.
            if (param == null)
            {
                return;
            }
            // Column keys are stored in upper case so that ShowColumns can match field keys
            // regardless of case. A duplicate key in ColumnInfo would throw here.
            lstColumnsKey = param.ColumnInfo.ToDictionary((ColumnField k) => k.Key.ToUpperInvariant(), (ColumnField v) => v);
            excFieldList = CommonBusinessUtils.GetExportDataHeader(param.ColumnInfo);
            var customFilter = param.CustomFilter;
            this.acctSystemId = Convert.ToInt64(customFilter["ACCTGSYSTEMID_Id"]);
            this.acctOrgId = Convert.ToInt64(customFilter["ACCTGORGID_Id"]);
            this.acctPolicyId = Convert.ToInt64(customFilter["FACCTPOLICYID_Id"]);
            // A filter without all three ids stops here, after the column keys are set but before
            // the period or the grid changes.
            if (this.acctSystemId == 0 || this.acctOrgId == 0 || this.acctPolicyId == 0)
            {
                return;
            }

            // When FBillType is missing, billTypeFilter becomes an empty string rather than
            // keeping the previous filter's value.
            this.curYear = Convert.ToInt32(customFilter["Year"]);
            this.curPeriod = Convert.ToInt32(customFilter["Period"]);
            if (customFilter["FBillType"] == null)
            {
                billTypeFilter = string.Empty;
            }
            else
            {
                billTypeFilter = customFilter["FBillType"].ToString();
            }
            // SetListHeadData writes head fields and reads defaults; it is wrapped in
            // BeginIniti/EndIniti and followed by a full view update.
            this.Model.BeginIniti();
            SetListHeadData();
            this.Model.EndIniti();
            this.View.UpdateView();
            // Expenses cached for the old rows are dropped, because dictExpense is keyed by row
            // index and the rows are about to be replaced.
            dictExpense = new Dictionary<int, object>();
            // The current accounting period must be read before AddNetCtrl, which only locks when
            // the filtered period equals it.
            CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, this.acctSystemId, this.acctOrgId, this.acctPolicyId, out this.acctYear, out this.acctPeriod);
            //获取通用网控：校验年期和核算体系
            AddNetCtrl();
            // GetFilterFormSql also records the narrowing values used by CheckInputFilterData, and
            // it writes the dimension ids and period again.
            this.filter = GetFilterFormSql(param);
            BindEntryRefresh();
        }
        /// <summary>
        /// 根据通用过滤器返回显示的过滤字段
        /// </summary>
        private void ShowColumns()
        {
            // Without a filter there are no column keys, so the layout's default visibility stays
            // as it is.
            if (lstColumnsKey == null)
            {
                return;
            }
            // Entry index 1 of the business info is taken as the grid entity here. Each field is
            // shown only if its upper-cased key appears in the filter's column list.
            var lstFields = View.Model.BusinessInfo.Entrys[1].Fields;
            lstFields.ForEach(field =>
            {
                //通用过滤的优先级大于hs过滤显示
                if (lstColumnsKey.ContainsKey(field.Key.ToUpperInvariant()))
                {
                    View.StyleManager.SetVisible(field.Key, "OtherStockVisible", true);
                }
                else
                {
                    View.StyleManager.SetVisible(field.Key, "OtherStockVisible", false);
                }
            });
            //辅助属性主选项控制：有其一个子项就显示
            var afs = View.Model.BusinessInfo.Entrys[1].Fields.FirstOrDefault(i => i.Key.ToUpperInvariant() == FASSIPROPERTYID) as RelatedFlexGroupField;
            if (afs != null)
            {
                if (lstColumnsKey.ContainsKey(afs.Key.ToUpperInvariant()))
                {
                    BaseFunction.SetVisibleForAuxProp(View, afs, "OtherStockVisible", true);
                }
                else
                {
                    BaseFunction.SetVisibleForAuxProp(View, afs, "OtherStockVisible", false);
                }
            }
        }
        /// <summary>
        /// 刷新界面时调用的方法
        /// </summary>
        private void BindEntryRefresh()
        {
            // Loads rows for the stored dimension, period and filter, then redraws only the grid.
            BindEntry(acctSystemId, acctOrgId, acctPolicyId, curYear, curPeriod, filter);
            View.UpdateView(FEntity);
        }

        /// <summary>
        /// 界面绑定表体信息
        /// </summary>
        /// <param name="acctSystemId"></param>
        /// <param name="acctOrgId"></param>
        /// <param name="acctPolicyId"></param>
        /// <param name="year"></param>
        /// <param name="period"></param>
        /// <param name="filter"></param>
        private void BindEntry(long acctSystemId, long acctOrgId, long acctPolicyId, int year, int period, string filter = null, bool bIsBindExport = false)
        {
            #region 基础数据
            // The head values must all be resolved objects. If the system, org or policy is
            // missing, nothing is loaded and the grid keeps its current rows.
            DynamicObject acctSys = Model.GetValue(FAcctgSystemID) as DynamicObject;
            DynamicObject acctOrg = Model.GetValue(FACCTGORGID) as DynamicObject;
            DynamicObject acctPolicy = Model.GetValue("FACCTPOLICYID") as DynamicObject;
            DynamicObject currency = Model.GetValue(FCURRENCYID) as DynamicObject;
            // The currency may be null; only the other three are required.
            if (acctSys == null || acctOrg == null || acctPolicy == null)
            {
                return;
            }
            string acctSysNum = acctSys["Number"].ToString();
            string acctSysName = acctSys["Name"].ToString();
            string acctOrgNum = acctOrg["Number"].ToString();
            string acctOrgName = acctOrg["Name"].ToString();
            string acctPolicyNum = acctPolicy["Number"].ToString();
            string acctPolicyName = acctPolicy["Name"].ToString();
            if (currency != null)
            {
                string currencyName = currency["Name"].ToString();
            }
            //核算体系、核算组织、会计政策进行校验
            string message = "";
            // The end-of-initialization check uses the fields this.acctSystemId and
            // this.acctOrgId, not the parameters of the same name. When it fails, its message is
            // shown and no rows load.
            endInit = CommonBusinessUtils.CheckIsEndInitial(Context, this.acctSystemId, this.acctOrgId, this.AcctPolicyID, acctSysNum, acctOrgNum, acctPolicyNum, out message);
            if (!endInit)
            {
                View.ShowMessage(message, MessageBoxType.Notice);
                return;
            }
            // A zero id, year or period in the parameters also stops the load silently.
            if (acctSystemId == 0 || acctOrgId == 0 || acctPolicyId == 0 || year == 0 || period == 0)
            {
                return;
            }
            //判断核算体系是否是主核算体系
            defaultAcctSystem = CommonServiceHelper.IsMainAcctSystem(this.Context, acctSystemId);

            // The lock tag is refreshed on every load, so the head reflects whether the filtered
            // period is still the current one.
            if (!CheckYear())
            {
                View.Model.SetValue(FLockTag, "1");
            }
            else
            {
                View.Model.SetValue(FLockTag, "0");
            }

            #endregion

            // The org list is stored in a field because CalCost sends it again without rebinding
            // first.
            orgList = CommonBusinessUtils.GetOrgListByAccountOrgID(Context, acctSystemId, acctOrgId);

            JSONObject otherParam = new JSONObject();
            otherParam.Add("acctSystemId", acctSystemId);
            otherParam.Add("acctSystemName", acctSysName);
            otherParam.Add("finOrgId", acctOrgId);
            otherParam.Add("finOrgName", acctOrgName);
            otherParam.Add("acctPolicyId", this.acctPolicyId);
            otherParam.Add("acctPolicyName", acctPolicyName);

            otherParam.Add("defaultAcctSystem", defaultAcctSystem);
            otherParam.Add("IsdefaultAcctPolicy", IsdefaultAcctPolicy);

            // The period sent to the server is curYear/curPeriod, the same values the callers pass
            // in as year and period.
            otherParam.Add("curYear", curYear);
            otherParam.Add("curPeriod", curPeriod);
            otherParam.Add("filter", filter);
            otherParam.Add("orgList", orgList);
            otherParam.Add("billTypeFilter", billTypeFilter);
            otherParam.Add("isSupportExpense", bCalDetail);
            otherParam.Add("isGetExportData", bIsBindExport);

            OtherStockCal otherStockCal = new OtherStockCal();

            // A single server call returns all matching rows; an empty result still clears the
            // grid below.
            DynamicObjectCollection dycols = otherStockCal.GetOtherStockAcctData(Context, otherParam);

            // Export mode only prepares dyEntryObjs and returns: the grid, the sorting and the
            // hooks are left untouched.
            if (bIsBindExport)  //引出数据绑定得到的集合数据
            {
                foreach (DynamicObject dy in dycols)
                {
                    // Before-conversion rows carry no weight in the export, which matches the 0
                    // that BindEntryRow shows for them.
                    if (dy["FCONVERTTYPE"].Equals("A"))
                    {
                        dy["FWEIGHTQTY"] = 0;
                    }
                    // Replaces the row number with the one GetSeq picks for assembly bills.
                    dy[FSeq] = GetSeq(dy[FConvertType], dy["FBUSINESSTYPE"], dy[FSeq], dy["FDETAILSEQ"], dy["FBILLFORMID"]);
                }
                dyEntryObjs = dycols.ToList();   //这个变量记录就是要引出的所有数据集合的变量
                return;
            }           
            
            // Sorts by OrderByField before binding, so grid row indexes follow this order.
            // dictExpense and the Pack methods depend on those indexes.
            List<DynamicObject> listObject = this.OrderByDatas(dycols);

            #region 界面绑定数据

            this.dyEntryObjs = listObject;

            int seq = 1;
            // The hook result is created once and passed to both the per-row hook and the final
            // hook.
            var customerData = BeforeBindStockEntryData(listObject);
            Entity entity = this.View.Model.BusinessInfo.GetEntity(FEntity);
            DynamicObjectCollection entityRows = this.View.Model.GetEntityDataObject(entity);
            // Rows are rebuilt in one initialization batch: the collection is cleared, the grid
            // returns to page 1, new rows are added, and EndIniti closes the batch after
            // references are loaded.
            this.View.Model.BeginIniti();
            entityRows.Clear();
            ((IDynamicFormViewService)this.View).EntryGotoPage(FEntity, 1);

            foreach (DynamicObject obj in listObject)
            {
                DynamicObject newObj = new DynamicObject(entity.DynamicObjectType);
                // SEQ starts at 1 and counts the rows in sorted order; ShowWeightForm matches
                // returned rows by this value.
                BindEntryRow(seq, obj, newObj);
                this.OnBindStockEntryData(obj, newObj, customerData);
                entityRows.Add(newObj);
                seq++;
            }

            this.AfterBindStockEntryData(listObject, customerData);

            // Resolves the *_ID values written by BindEntryRow into base-data objects, so the grid
            // can show names and numbers for them.
            DBServiceHelper.LoadReferenceObject(this.Context, entityRows.ToArray(), entity.DynamicObjectType, false);
            this.View.Model.EndIniti();

            #endregion

        }
        /// <summary>
        /// 绑定分录数据，获取客户的数据正在的数据
        /// </summary>
        /// <param name="stockDatas"></param>
        /// <returns></returns>
        protected virtual JSONObject BeforeBindStockEntryData(List<DynamicObject> stockDatas)
        {
            // Extension hooks for subclasses: this one runs before the rows are bound,
            // OnBindStockEntryData runs once per new row, and AfterBindStockEntryData runs after
            // all rows. This base version returns null, and the other two do nothing.
            return null;
        }
        /// <summary>
        /// 绑定分录数据，可以补充客户定制的字段信息
        /// </summary>
        /// <param name="rowData"></param>
        /// <param name="newObj"></param>
        protected virtual void OnBindStockEntryData(DynamicObject rowData, DynamicObject newObj, JSONObject customerData)
        {

        }
        /// <summary>
        /// 绑定分录数据，绑定后对数据继续处理
        /// </summary>
        /// <param name="stockDatas"></param>
        /// <param name="customerData"></param>
        protected virtual void AfterBindStockEntryData(List<DynamicObject> stockDatas, JSONObject customerData)
        {

        }
        /// <summary>
        /// Filter column keys in upper case, each mapped to its column. The field stays null until
        /// a filter has been applied.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, ColumnField> lstColumnsKey;
        /// <summary>
        /// 根据系统参数OrderByField的设置，对获取到数据的进行排序
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private List<DynamicObject> OrderByDatas(DynamicObjectCollection data)
        {
            // Sorting is delegated to OtherStockCalCommon using the profile-driven OrderByField.
            var core = new IxbeNo.FIN.HS.Common.Core.OtherStockCalCommon();
            var listObject = core.OrderByDatas(data, this.OrderByField);
            return listObject;
        }
        /// <summary>
        /// 组织显示的分录行
        /// </summary>
        /// <param name="i"></param>
        /// <param name="obj"></param>
        /// <param name="newObj"></param>
        private void BindEntryRow(int i, DynamicObject obj, DynamicObject newObj)
        {
            // Copies one server row into a new grid row. *_ID keys receive base-data ids, which
            // are resolved later by LoadReferenceObject. Several source columns are renamed on the
            // way, for example FLot, FAUXPROPID, FBASEUNITID, FBASEUNITQTY, Price_LC, FAMOUNT_LC
            // and FSTOCKLOCID.
            newObj["SEQ"] = i;
            newObj[FDate] = obj[FDate];
            newObj[FDetailID] = obj[FDetailID];
            newObj[FID] = obj[FID];
            newObj[FEntryID] = obj[FEntryID];
            // The bill type is written twice: to FSrcBILLTYPEID_ID, which the Pack methods read as
            // BillTypeId, and to FBILLTYPEID.
            newObj["FSRCBILLTYPEID_ID"] = obj[FBILLTYPEID];
            newObj[FBILLTYPEID] = obj[FBILLTYPEID];
            newObj[FBusinessType] = obj["FBUSINESSTYPE"];
            newObj[FBILLNO] = obj[FBILLNO];
            newObj[FConvertType] = obj[FConvertType];
            // For assembly bills the shown sequence may be the detail sequence rather than the
            // entry sequence; see GetSeq.
            newObj[FSeq] = GetSeq(obj[FConvertType], (obj)["FBUSINESSTYPE"], obj[FSeq], (obj)["FDETAILSEQ"], (obj)["FBILLFORMID"]); ;
            newObj["FMATERIALID_ID"] = obj[FMATERIALID];
            newObj["FLOTNO_ID"] = obj["FLot"];
            newObj["FASSIPROPERTYID_ID"] = obj["FAUXPROPID"];
            newObj["FUNITID_ID"] = obj["FBASEUNITID"];
            newObj[FBASEQTY] = obj["FBASEUNITQTY"];
            newObj[FPrice] = obj["Price_LC"];
            newObj[FAmount] = obj[FAMOUNT_LC];
            newObj[FEE] = obj[FEE];
            // Only "B" rows keep their weight and weight source. Every other row is forced to
            // weight 0 and source "0".
            if (((obj)[FConvertType]).ToString() == CONVERT_AFTER)
            {
                newObj[FWeightQty] = (obj)[FWeightQty];
                var weightSource = Convert.ToString(obj["FWEIGHTSOURCE"]);
                // A weight source of "0" from the server is shown as "1". After a successful
                // weight save, SaveWeightQty turns every "1" into "5".
                newObj["FWeightSource"] = weightSource == "0" ? "1" : weightSource; //规则变更：权重类型有否定约束 原为 obj["FWEIGHTSOURCE"];
            }
            else
            {
                newObj[FWeightQty] = 0;
                newObj["FWeightSource"] = "0";
            }
            newObj["FACCTGRANGEID_ID"] = obj[FACCTGRANGEID];
            newObj["FOwnerID_ID"] = obj[FOwnerID];
            newObj["FStockOrgID_ID"] = obj[FStockOrgID];
            newObj["FStockID_ID"] = obj[FStockID];
            newObj["FSTOCKPLACEID_ID"] = obj["FSTOCKLOCID"];
            newObj["FBOMID_ID"] = obj[FBOMID];
            newObj[FREQTRACENO] = obj[FREQTRACENO];
            newObj[FSerialNo] = obj[FSerialNo];
            newObj[FBillFormID] = obj[FBillFormID];
            newObj[FVchFLag] = obj[FVchFLag];
            newObj["FSTOCKSTATUSID_ID"] = obj["FSTOCKSTATUSID"];
            newObj["FGroup"] = obj["FGroup"];
            newObj["FFIXEDFLAG"] = obj["FFIXEDFLAG"];
            newObj["MATERIALPROPERTY"] = obj["FMATERIALPROPERTY"];
            newObj["CATEGORYID"] = obj["FCATEGORYID"];
        }

        /// <summary>
        /// 将带有 "aa:bb" 样式的字符串，转换为下拉选项的样式
        /// </summary>
        /// <param name="list"></param>
        /// <param name="controlKey"></param>
        private void BindComboxByKey(List<string> list, string controlKey)
        {
            // Each string becomes the id, value and caption of one item, using the user's locale
            // for the caption. A null or empty list sets an empty item list on the combo.
            List<EnumItem> items = new List<EnumItem>();
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    EnumItem enumItem = new EnumItem();
                    enumItem.EnumId = item;
                    enumItem.Value = item;
                    enumItem.Caption = new Kingdee.BOS.LocaleValue(item, Context.UserLocale.LCID);
                    items.Add(enumItem);
                }
            }
            var combo = View.GetControl<ComboFieldEditor>(controlKey);
            combo.SetComboItems(items);
        }

        /// <summary>
        /// 从过滤参数得到过滤的where子句
        /// </summary>
        /// <param name="filterdata"></param>
        /// <returns></returns>
        private string GetFilterFormSql(FilterParameter filterdata)
        {
            // Builds the where clause one condition at a time. The first condition gets "where",
            // and each later one gets "and". Example: range 11, owner 22 and end amount 500 give
            // roughly: where acctRange.FACCTGRANGEID=11 and cvtEntry.FOwnerID=22 and
            // isnull(cost.FAMOUNT_LC,cvtEntry.FAmount)<=500. A null filter returns an empty
            // string.
            StringBuilder sb = new StringBuilder();
            if (filterdata != null && filterdata.CustomFilter != null)
            {
                DynamicObject customFilter = filterdata.CustomFilter;
                //获取了过滤界面中设置的自定义配置条件
                this.acctSystemId = Convert.ToInt64(customFilter["ACCTGSYSTEMID_Id"]);
                // Side effect: this method also overwrites the dimension ids and the period from
                // the filter, just as SetDataByFilter does.
                this.acctOrgId = Convert.ToInt64(customFilter["ACCTGORGID_Id"]);
                this.curYear = Convert.ToInt32(customFilter["Year"]);
                this.curPeriod = Convert.ToInt32(customFilter["Period"]);
                string strWhere = "where ";
                string strAnd = " and ";
                string Where = "";
                // Each id condition also records its value in the matching narrowing field, which
                // CheckInputFilterData reads later.
                if (customFilter["ACCTGRANGEID_Id"] != null && Convert.ToInt64(customFilter["ACCTGRANGEID_Id"]) != 0)
                {
                    this._acctRangeId = Convert.ToInt64(customFilter["ACCTGRANGEID_Id"]);
                    if (sb.Length == 0)
                    {
                        Where = strWhere;
                    }
                    else
                    {
                        Where = strAnd;
                    }
                    sb.AppendFormat(" {0} acctRange.FACCTGRANGEID={1} ", Where, customFilter["ACCTGRANGEID_Id"]);
                }
                if (customFilter["STOCKORGID_Id"] != null && Convert.ToInt64(customFilter["STOCKORGID_Id"]) != 0)
                {
                    this._stockOrgId = Convert.ToInt64(customFilter["STOCKORGID_Id"]);
                    if (sb.Length == 0)
                    {
                        Where = strWhere;
                    }
                    else
                    {
                        Where = strAnd;
                    }
                    sb.AppendFormat(" {0} cvt.FSTOCKORGID={1} ", Where, customFilter["STOCKORGID_Id"]);
                }
                if (customFilter["STOCKID_Id"] != null && Convert.ToInt64(customFilter["STOCKID_Id"]) != 0)
                {
                    this._stockIdFrom = Convert.ToInt64(customFilter["STOCKID_Id"]);
                    if (sb.Length == 0)
                    {
                        Where = strWhere;
                    }
                    else
                    {
                        Where = strAnd;
                    }
                    // Stock and material ranges compare number codes as text against the chosen
                    // objects' numbers. Single quotes in those numbers are doubled before they are
                    // placed inside the literal.
                    sb.AppendFormat(" {0} stock.FNUMBER>='{1}' ", Where, ((DynamicObject)customFilter["STOCKID"])["Number"].ToString().Replace("'", "''"));
                }
                if (customFilter["ENDSTOCKID_Id"] != null && Convert.ToInt64(customFilter["ENDSTOCKID_Id"]) != 0)
                {
                    this._stockIdTo = Convert.ToInt64(customFilter["ENDSTOCKID_Id"]);
                    if (sb.Length == 0)
                    {
                        Where = strWhere;
                    }
                    else
                    {
                        Where = strAnd;
                    }
                    sb.AppendFormat(" {0} stock.FNUMBER<='{1}' ", Where, ((DynamicObject)customFilter["ENDSTOCKID"])["Number"].ToString().Replace("'", "''"));
                }
                if (customFilter["FOWNERID_Id"] != null && Convert.ToInt64(customFilter["FOWNERID_Id"]) != 0)
                {
                    this._ownerId = Convert.ToInt64(customFilter["FOWNERID_Id"]);
                    if (sb.Length == 0)
                    {
                        Where = strWhere;
                    }
                    else
                    {
                        Where = strAnd;
                    }
                    sb.AppendFormat(" {0} cvtEntry.FOwnerID={1} ", Where, Convert.ToInt64(customFilter["FOWNERID_Id"]));
                }
                if (customFilter["BILLNO"] != null && !string.IsNullOrEmpty(customFilter["BILLNO"].ToString()))
                {
                    if (sb.Length == 0)
                    {
                        Where = strWhere;
                    }
                    else
                    {
                        Where = strAnd;
                    }
                    sb.AppendFormat(" {0} cvt.FBILLNO>='{1}' ", Where, customFilter["BILLNO"].ToString().Replace("'", "''"));
                }
                if (customFilter["ENDBILLNO"] != null && !string.IsNullOrEmpty(customFilter["ENDBILLNO"].ToString()))
                {
                    if (sb.Length == 0)
                    {
                        Where = strWhere;
                    }
                    else
                    {
                        Where = strAnd;
                    }
                    sb.AppendFormat(" {0} cvt.FBILLNO<='{1}' ", Where, customFilter["ENDBILLNO"].ToString().Replace("'", "''"));
                }
                if (customFilter["MATERIALID_Id"] != null && Convert.ToInt64(customFilter["MATERIALID_Id"]) != 0)
                {
                    this._materialIdFrom = Convert.ToInt64(customFilter["MATERIALID_Id"]);
                    if (sb.Length == 0)
                    {
                        Where = strWhere;
                    }
                    else
                    {
                        Where = strAnd;
                    }
                    sb.AppendFormat(" {0} mat.FNUMBER>='{1}' ", Where, ((DynamicObject)customFilter["MATERIALID"])["Number"].ToString().Replace("'", "''"));
                }
                if (customFilter["ENDMATERIALID_Id"] != null && Convert.ToInt64(customFilter["ENDMATERIALID_Id"]) != 0)
                {
                    this._materialIdTo = Convert.ToInt64(customFilter["ENDMATERIALID_Id"]);
                    if (sb.Length == 0)
                    {
                        Where = strWhere;
                    }
                    else
                    {
                        Where = strAnd;
                    }
                    sb.AppendFormat(" {0} mat.FNUMBER<='{1}' ", Where, ((DynamicObject)customFilter["ENDMATERIALID"])["Number"].ToString().Replace("'", "''"));
                }
                // An amount bound is always recorded but only filters when it is zero or more; the
                // value -1 means no bound. Example: Amount = -1 and EndAmount = 500 add only the
                // upper limit.
                if (customFilter["Amount"] != null)
                {
                    this._startAmount = Convert.ToDecimal(customFilter["Amount"]);
                    // The compared amount is the cost amount when it is present, and the bill's
                    // own amount otherwise, through isnull.
                    if (Convert.ToDecimal(customFilter["Amount"]) >= 0)
                    {
                        if (sb.Length == 0)
                        {
                            Where = strWhere;
                        }
                        else
                        {
                            Where = strAnd;
                        }
                        sb.AppendFormat(" {0} isnull(cost.FAMOUNT_LC,cvtEntry.FAmount)>={1} ", Where, customFilter["Amount"]);
                    }
                }
                if (customFilter["EndAmount"] != null)
                {
                    this._endAmount = Convert.ToDecimal(customFilter["EndAmount"]);
                    if (Convert.ToDecimal(customFilter["EndAmount"]) >= 0)
                    {
                        if (sb.Length == 0)
                        {
                            Where = strWhere;
                        }
                        else
                        {
                            Where = strAnd;
                        }
                        sb.AppendFormat(" {0} isnull(cost.FAMOUNT_LC,cvtEntry.FAmount)<={1} ", Where, customFilter["EndAmount"]);
                    }
                }
                // Bill types become one IN list. Blank ids are dropped and quotes are doubled; for
                // example, ids a and b give cvt.FBILLTYPEID in ('a','b').
                DynamicObjectCollection collection = customFilter["BILLTYPEID"] as DynamicObjectCollection;
                if (collection != null && collection.Count > 0)
                {
                    string[] billTypeIDs = collection.Where(i => !string.IsNullOrWhiteSpace(Convert.ToString(i["BILLTYPEID_ID"]))).Select(i => i["BILLTYPEID_ID"].ToString().Replace("'", "''")).ToArray();
                    if (billTypeIDs != null)
                    {
                        if (billTypeIDs.Length > 0)
                        {
                            if (sb.Length == 0)
                            {
                                Where = strWhere;
                            }
                            else
                            {
                                Where = strAnd;
                            }
                            sb.AppendFormat(" {0} cvt.FBILLTYPEID in ('{1}') ", Where, string.Join<string>("','", billTypeIDs));
                        }
                    }
                }

                // The free-form filter string is added as is, on its own line, after "where" or
                // "and".
                if (filterdata != null && !string.IsNullOrWhiteSpace(filterdata.FilterString))
                {
                    if (sb.Length == 0)
                    {
                        Where = strWhere;
                    }
                    else
                    {
                        Where = strAnd;
                    }
                    sb.AppendLine(Where);
                    sb.AppendLine(filterdata.FilterString);
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// 维护费用项目金额
        /// </summary>
        /// <param name="row"></param>
        private void MaintainExpense(int row)
        {
            // Opens the modal HS_EXPENSEITEM form for one row. It passes either the expenses
            // cached for that row or a fresh server fetch, together with the currency and a lock
            // tag. On return, the row amount becomes the expense total, and the row is flagged as
            // changed for PackData.
            int entryRowCount = View.Model.GetEntryRowCount(FEntity);
            if (entryRowCount == 0)
            {
                return;
            }
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "HS_EXPENSEITEM";
            param.ParentPageId = View.PageId;
            param.OpenStyle.ShowType = ShowType.Modal;
            string formId = Convert.ToString(View.Model.GetValue(FBillFormID, row));
            long billId = Convert.ToInt64(View.Model.GetValue(FID, row));
            // Rows without a form id, or with bill id 0, open nothing.
            if (string.IsNullOrWhiteSpace(formId) || billId == 0)
            {
                return;
            }
            // hasAcctValid is true when the row may not be edited, either because the period is
            // not current or because the row already has a voucher.
            bool hasAcctValid = !CheckCanEditExpense(formId, billId, row);
            DynamicObjectCollection expenseObjs = null;
            // An earlier edit in this session takes priority over the server data, so repeated
            // opens show the values not yet saved.
            if (dictExpense.ContainsKey(row))
            {
                expenseObjs = dictExpense[row] as DynamicObjectCollection;
            }
            else
            {
                expenseObjs = GetExpenseData(row);
            }
            View.OpenParameter.SetCustomParameter("ExpenseItemData", expenseObjs);
            View.OpenParameter.SetCustomParameter("CurrencyID", this.CurrencyID);
            // The expense form is read-only for "B" rows, for rows that may not be edited, and
            // while another user holds the network lock.
            string convertType = ((View.Model.GetValue(FConvertType, row))).ToString();
            //根据是否是期初的相关业务凭证进行标记 hasAcctValid=TRUE时，则为只读
            if (convertType == CONVERT_AFTER || hasAcctValid || this.isNetConflict)   //isNetConflict字段用于判断当前是否查看状态
            {
                View.OpenParameter.SetCustomParameter("LockTag", "1");
            }
            else
            {
                View.OpenParameter.SetCustomParameter("LockTag", "0");
            }

            // Any non-null return is treated as edited. The total amount is written to the row,
            // FAmountIsChanged is set to "1", and the returned collection replaces any cached one
            // for this row index.
            View.ShowForm(param, delegate(FormResult result)
            {
                object returnData = result.ReturnData;
                if (returnData != null)
                {
                    Dictionary<string, object> returnDate = (Dictionary<string, object>)returnData;
                    decimal amount = Convert.ToDecimal(returnDate["FTotalExpAmount"]);
                    // This amount and the cached expenses are what PackData sends when the row's
                    // amount flag is "1".
                    View.Model.SetValue(FAmount, amount, row);
                    View.Model.SetValue(FAmountIsChanged, "1", row);
                    if (dictExpense.ContainsKey(row))
                    {
                        dictExpense.Remove(row);
                        dictExpense.Add(row, returnDate["ExpenDynamicObject"]);
                    }
                    else
                    {
                        dictExpense.Add(row, returnDate["ExpenDynamicObject"]);
                    }
                }
            });
        }

        /// <summary>
        /// 检查选择行是否允许编辑
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="billId"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private bool CheckCanEditExpense(string formId, long billId, int row)
        {
            // True only when the filtered period is the current one and the row's voucher flag is
            // "0" or null.
            bool isAuth = true;
            isAuth = CheckYear();
            if (isAuth)
            {
                string flag = "0";
                if (View.Model.GetValue(FVchFLag, row) != null)
                {
                    flag = View.Model.GetValue(FVchFLag, row).ToString();
                }
                isAuth = flag == "0";
            }
            return isAuth;
        }

        //判断是否当前月份
        private bool CheckYear()
        {
            // True only when the filtered year and period equal the dimension's current accounting
            // period read in SetDataByFilter.
            if (curYear == acctYear && curPeriod == acctPeriod)
            {
                return true;
            }
            return false;
        }


        private DynamicObjectCollection GetExpenseData(int row)
        {
            // Fetches the stored expense items for one row, identified by its dimension, entry,
            // detail, form, business type and convert type.
            long entryId = Convert.ToInt64(Model.GetValue(FEntryID, row));
            long detailId = Convert.ToInt64(Model.GetValue(FDetailID, row));
            string billFormId = (Model.GetValue(FBillFormID, row)).ToString();
            string businessType = (Model.GetValue(FBusinessType, row)).ToString();
            string convertType = (Model.GetValue(FConvertType, row)).ToString();
            JSONObject otherParam = new JSONObject();
            otherParam.Add("acctSystemId", acctSystemId);
            otherParam.Add("finOrgId", acctOrgId);
            otherParam.Add("acctPolicyId", acctPolicyId);
            otherParam.Add("entryID", entryId);
            otherParam.Add("detailID", detailId);
            otherParam.Add("businessType", businessType);
            otherParam.Add("billFormID", billFormId);
            otherParam.Add("convertType", convertType);

            OtherStockCal otherStockCal = new OtherStockCal();
            DynamicObjectCollection dycols = otherStockCal.GetExpenseItemData(Context, otherParam);

            return dycols;
        }
        /// <summary>
        /// Runs only after the end-of-initialization check on the head dimension. It then opens the
        /// modal HS_OTHERSTORAGEACCOUNT form with the system, org and period as custom parameters.
        /// </summary>
        private void CalWizardForm()
        {
            #region 判断期间，控位在当前期间时才让核算
            // These casts assume the head holds resolved system, org and policy objects, as set by
            // SetListHeadData.
            string acctSysNum = ((DynamicObject)View.Model.DataObject[FAcctgSystemID])["Number"].ToString();
            string acctOrgNum = ((DynamicObject)View.Model.DataObject[FACCTGORGID])["Number"].ToString();
            string acctPolicyNum = ((DynamicObject)View.Model.DataObject["FACCTPOLICYID"])["Number"].ToString();
            //核算体系、核算组织、会计政策进行校验
            string message = "";
            if (!CommonBusinessUtils.CheckIsEndInitial(Context, AcctSysID, AcctOrgID, AcctPolicyID, acctSysNum, acctOrgNum, acctPolicyNum, out message))
            {
                View.ShowMessage(message, MessageBoxType.Notice);
                return;
            }
            #endregion
            // The page id is derived from this page with a "Wizard" suffix and is also used as the
            // cache id.
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "HS_OTHERSTORAGEACCOUNT";
            param.CustomParams.Add("acctSysId", AcctSysID.ToString());
            param.CustomParams.Add("acctOrgId", AcctOrgID.ToString());
            param.CustomParams.Add("curYear", curYear.ToString());
            param.CustomParams.Add("curPeriod", curPeriod.ToString());
            param.ParentPageId = View.PageId;
            param.PageId = View.PageId + "Wizard";
            param.OpenStyle.ShowType = ShowType.Modal;
            param.OpenStyle.CacheId = param.PageId;
            View.ShowForm(param);
        }
        /// <summary>
        /// 专门适用于保存时，组织数据
        /// </summary>
        /// <returns></returns>
        private JSONObject GetSaveJsonObj(bool saveWeightQty, List<OtherStockCalObject> data)
        {
            // Builds the common parameter object for saves. The keys are the period, the head
            // dimension ids, the packed rows under amountData, the weight-save switch and both
            // default flags. CheckMutiWeightSrc and SetFixCostFlag extend the same object with
            // extra keys.
            OtherStockCal otherStockCal = new OtherStockCal();
            JSONObject otherParam = new JSONObject();
            otherParam.Add("curYear", curYear);
            otherParam.Add("curPeriod", curPeriod);
            otherParam.Add("acctSystemId", AcctSysID);
            otherParam.Add("acctPolicyId", AcctPolicyID);
            otherParam.Add("finOrgId", AcctOrgID);
            otherParam.Add("amountData", data);
            otherParam.Add("saveWeightQty", saveWeightQty);
            otherParam.Add("IsdefaultAcctPolicy", IsdefaultAcctPolicy);
            otherParam.Add("IsdefaultAcctSystem", defaultAcctSystem);
            return otherParam;
        }

        /// <summary>
        /// Sends all grid rows read from the data object, with amountData null and saveWeightQty as
        /// given. Success or failure messages appear only when saveWeightQty is true.
        /// </summary>
        private void SaveWeightQty(bool saveWeightQty)
        {
            DynamicObjectCollection entityRows = (DynamicObjectCollection)View.Model.DataObject[HS_STORAGEACCTLISTEntry];
            OtherStockCal otherStockCal = new OtherStockCal();
            JSONObject otherParam = GetSaveJsonObj(saveWeightQty, null);
            // After a successful weight save, every row whose weight source is "1" becomes "5".
            // The grid is redrawn only if something changed, because these values are not pushed
            // back by the server call.
            if (otherStockCal.SaveWeightQty(this.Context, entityRows, otherParam))
            {
                if (saveWeightQty)
                {
                    bool gridChanged = false;
                    for (int i = 0; i < entityRows.Count; i++)
                    {
                        var weightSource = Convert.ToString(entityRows[i]["FWeightSource"]);
                        if (weightSource == "1")
                        {
                            entityRows[i]["FWeightSource"] = "5";
                            gridChanged = true;
                        }
                    }
                    if (gridChanged) View.UpdateView(FEntity);      //推分是在操作成功后才进行推送，所以只能在这里进行单据体刷新。
                    View.ShowMessage(ResManager.LoadKDString("保存成功！", "003043000000697", SubSystemType.HS), MessageBoxType.Notice);

                    return;
                }
            }
            if (saveWeightQty) View.ShowMessage(ResManager.LoadKDString("保存失败！", "003043000000700", SubSystemType.HS), MessageBoxType.Notice);
            return;
        }
        /// <summary>
        /// 核算
        /// </summary>
        private void CalCost()
        {
            
            // Runs the server calculation with the stored filter, org list and bill-type filter,
            // then rebinds the grid. Unless the system parameter MaintainCostUnUpdateBalance is
            // set, it also sends every grid row to UpdateBalance. A KDException is shown as an
            // error.
            OtherStockCal otherStockCal = new OtherStockCal();
            JSONObject otherParam = new JSONObject();
            otherParam.Add("curYear", curYear);
            otherParam.Add("curPeriod", curPeriod);
            otherParam.Add("acctSystemId", AcctSysID);
            otherParam.Add("finOrgId", AcctOrgID);
            otherParam.Add("acctPolicyId", AcctPolicyID);
            otherParam.Add("filter", filter);
            otherParam.Add("orgList", orgList);
            otherParam.Add("billTypeFilter", billTypeFilter);
            otherParam.Add("ByWizard", 1);
            otherParam.Add("IsdefaultAcctPolicy", IsdefaultAcctPolicy);
            otherParam.Add("IsdefaultAcctSystem", defaultAcctSystem);
            try
            {
                otherStockCal.Caculate(this.Context, otherParam);
                WriteLog(true);
                // The rebind comes before PackAllViewData, so the balance update uses the
                // recalculated rows.
                this.BindEntry(this.acctSystemId, this.acctOrgId, this.acctPolicyId, this.curYear, this.curPeriod, this.filter);
                //更新存货暂估用
                object ValveForCost = SystemParameterServiceHelper.GetParamter(base.Context, AcctOrgID, 0L, "HS_SystemParameter", "MaintainCostUnUpdateBalance", 0L);
                if (Convert.ToBoolean(ValveForCost))
                {
                    return;
                }
                // An empty grid after the rebind skips the balance update.
                List<OtherStockCalObject> data = this.PackAllViewData();
                if (data == null || data.Count == 0)
                {
                    return;
                }
                otherParam.Add("amountData", data);
                OtherStockCalListServiceHelper.UpdateBalance(this.Context, otherParam);
            }
            catch (KDException exc)
            {
                View.ShowErrMessage(exc.Message, exc.Message);
            }
            finally
            {
                WriteLog(false);
            }
        }

        /// <summary>
        /// 清除保存、核算时使用到的修改标志
        /// </summary>
        private void ResetFlag()
        {
            // Clears the change flags that PackData reads and drops all cached expense rows.
            View.Model.SetValue(FAmountIsChanged, "0", -1);
            View.Model.SetValue(FeeIsChanged, "0", -1);
            dictExpense = new Dictionary<int, object>();
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="isSuccess"></param>
        private void WriteLog(bool isSuccess)
        {
            // Logs under the calculate operation name for HS_OTHERSTOCKCALLIST, with a fixed
            // success or failure description.
            LogObject obj = new LogObject();
            obj.Environment = OperatingEnvironment.BizOperate;
            obj.OperateName = ResManager.LoadKDString("核算", "003043000000751", SubSystemType.HS);
            obj.ObjectTypeId = "HS_OTHERSTOCKCALLIST";
            obj.SubSystemId = View.OpenParameter.SubSystemId;
            if (isSuccess)
            {
                obj.Description = ResManager.LoadKDString("核算成功", "003043000000271", SubSystemType.HS);
            }
            else
            {
                obj.Description = ResManager.LoadKDString("核算失败", "003043000000280", SubSystemType.HS);
            }
            LogServiceHelper.WriteLog(Context, obj);
        }

        /// <summary>
        /// 打包数据
        /// </summary>
        /// <returns></returns>
        private List<OtherStockCalObject> PackData()
        {
            // Collects the rows to save. Rows with voucher flag "1" are skipped, and so are rows
            // where none of the amount, fee or weight flags is "1". The counter i still advances
            // for skipped rows, so it stays equal to the grid row index that dictExpense uses as
            // key.
            int i = 0;
            Entity entity = this.View.Model.BusinessInfo.GetEntity(FEntity);
            DynamicObjectCollection entityRows = this.View.Model.GetEntityDataObject(entity);
            List<OtherStockCalObject> dataSave = new List<OtherStockCalObject>();
            long currencyId = this.CurrencyID; //非默认组织中的物料编码类型需要根据会计政策中的本位币进行取值

            string amountChanged = "0";
            string feeChanged = "0";
            string weightChanged = "0";
            string vchFlag = "0";
            // An empty grid returns an empty list, which CheckDataBeforeSave treats as nothing to
            // save.
            if (entityRows == null || entityRows.Count == 0)
            {
                return dataSave;
            }
            foreach (DynamicObject item in entityRows)
            {
                amountChanged = "0";
                feeChanged = "0";
                weightChanged = "0";
                vchFlag = "0";
                if (item[FAmountIsChanged] != null)
                {
                    amountChanged = item[FAmountIsChanged].ToString();
                }
                if (item[FeeIsChanged] != null)
                {
                    feeChanged = item[FeeIsChanged].ToString();
                }
                if (item["WeightIsChange"] != null)
                {
                    weightChanged = item["WeightIsChange"].ToString();
                }
                if (item[FVchFLag] != null)
                {
                    vchFlag = item[FVchFLag].ToString();
                }
                // Rows that already have a voucher are never packed, whatever their change flags
                // say.
                if(vchFlag == "1")
                {
                    i = i + 1;
                    continue;
                }
                // A null flag counts as "0"; a row needs at least one flag set to "1" to be
                // packed.
                if (amountChanged == "0" && feeChanged == "0" && weightChanged == "0")
                {
                    i = i + 1;
                    continue;
                }

                OtherStockCalObject data = new OtherStockCalObject();
                data.AcctSystemId = acctSystemId;
                data.defaultAcctSystem = defaultAcctSystem;
                data.IsDefaultAcctPolicy = IsdefaultAcctPolicy;
                data.FinOrgId = acctOrgId;
                data.AcctPolicyId = acctPolicyId;
                data.BillFormId = item[FBillFormID].ToString();
                data.BillFId = Convert.ToInt64(item[FID]);
                data.BillFEntryId = Convert.ToInt64(item[FEntryID]);
                data.CurrencyId = currencyId;
                data.BillFDetailId = Convert.ToInt64(item[FDetailID]);
                data.ConvertType = item[FConvertType].ToString();
                data.BusinessType = item[FBusinessType].ToString();
                data.BillTypeId = item["FSrcBILLTYPEID_Id"].ToString();

                //物料ID取值处理 从SCM提取
                if (data.BillFormId == "STK_AssembledApp" && data.BusinessType == Assembly && data.ConvertType == "A") data.MaterialKey = "FMaterialIDSETY"; // 套装组装出库
                // MaterialKey is set for STK_AssembledApp only: Assembly with A gives
                // FMaterialIDSETY, Assembly with B gives FMaterialID, Dassembly with A gives
                // FMaterialID, and Dassembly with B gives FMaterialIDSETY. Rows of other forms
                // keep the default MaterialKey.
                if (data.BillFormId == "STK_AssembledApp" && data.BusinessType == Assembly && data.ConvertType == "B") data.MaterialKey = "FMaterialID"; // 非套装组装入库
                if (data.BillFormId == "STK_AssembledApp" && data.BusinessType == Dassembly && data.ConvertType == "A") data.MaterialKey = "FMaterialID"; // 非套装拆卸出库
                if (data.BillFormId == "STK_AssembledApp" && data.BusinessType == Dassembly && data.ConvertType == "B") data.MaterialKey = "FMaterialIDSETY"; // 套装拆卸入库

                // Price and amount are sent only for amount edits; a weight-only or fee-only
                // change leaves them at their defaults.
                if (amountChanged == "1")
                {
                    data.AmountChanged = true;
                    data.Price = Convert.ToDecimal(item[FPrice]);
                    data.Amount = Convert.ToDecimal(item[FAmount]);
                }
                // A weight change counts only on "B" rows, the only rows whose weight can be
                // edited.
                if (weightChanged == "1" && data.ConvertType == CONVERT_AFTER)
                {
                    data.WeightChanged = true;
                }
                // Fee edits are sent only for the main accounting system; on other systems a
                // fee-only change produces a row with no flags set.
                if (defaultAcctSystem)
                {
                    if (feeChanged == "1")
                    {
                        data.FeeAmountChanged = true;
                        data.FEE = Convert.ToDecimal(item[FEE]);
                    }
                }
                // Under detail costing, expense items are sent only for amount-changed rows that
                // have a cache entry from MaintainExpense. The entry is matched by grid index: for
                // example, the third grid row has i = 2 and uses dictExpense[2].
                if (bCalDetail)
                {
                    if (dictExpense.Count > 0 && amountChanged == "1")
                    {
                        foreach (KeyValuePair<int, object> kvp in dictExpense)
                        {
                            // If no key matches, ExpenseObject stays unset for this row, even
                            // though its amount changed.
                            if (i == kvp.Key)
                            {
                                DynamicObjectCollection expenseObjs = (DynamicObjectCollection)kvp.Value;
                                data.ExpenseObject = GetExpDicFromDynamicObjCollection(expenseObjs);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Without detail costing, an amount change is sent as a single item under the
                    // default expense id with the full row amount. Rows whose amount did not
                    // change get a null ExpenseObject.
                    List<Dictionary<string, object>> expenseData = null;
                    Dictionary<string, object> dict = null;
                    if (amountChanged == "1")
                    {
                        expenseData = new List<Dictionary<string, object>>();
                        dict = new Dictionary<string, object>();
                        dict.Add("EXPENSEID_Id", this.defaultMatExpenseId);
                        dict.Add("EXPAmount", data.Amount);
                        expenseData.Add(dict);
                    }
                    data.ExpenseObject = expenseData;
                }
                dataSave.Add(data);
                i = i + 1;
            }
            return dataSave;
        }

        /// <summary>
        /// 获取需要设置固定成本标识的数据包（已生成凭证的行除外）
        /// </summary>
        /// <returns></returns>
        protected virtual List<OtherStockCalObject> PackDataToSetFixFlag()
        {
            // Packs the identity of every row that has no voucher, without change flags or
            // amounts, because the fixed-cost flag applies to whole rows.
            int i = 0;
            Entity entity = this.View.Model.BusinessInfo.GetEntity(FEntity);
            DynamicObjectCollection entityRows = this.View.Model.GetEntityDataObject(entity);
            List<OtherStockCalObject> dataSave = new List<OtherStockCalObject>();
            long currencyId = this.CurrencyID; //非默认组织中的物料编码类型需要根据会计政策中的本位币进行取值

            string vchFlag = "0";
            if (entityRows == null || entityRows.Count == 0)
            {
                return dataSave;
            }
            foreach (DynamicObject item in entityRows)
            {
                vchFlag = "0";
                if (item[FVchFLag] != null)
                {
                    vchFlag = item[FVchFLag].ToString();
                }
                // Rows with voucher flag "1" are left out; if every row has one, SetFixCostFlag
                // shows a notice and does nothing.
                if (vchFlag == "1")
                {
                    i = i + 1;
                    continue;
                }

                OtherStockCalObject data = new OtherStockCalObject();
                data.AcctSystemId = acctSystemId;
                data.defaultAcctSystem = defaultAcctSystem;
                data.IsDefaultAcctPolicy = IsdefaultAcctPolicy;
                data.FinOrgId = acctOrgId;
                data.AcctPolicyId = acctPolicyId;
                data.BillFormId = item[FBillFormID].ToString();
                data.BillFId = Convert.ToInt64(item[FID]);
                data.BillFEntryId = Convert.ToInt64(item[FEntryID]);
                data.CurrencyId = currencyId;
                data.BillFDetailId = Convert.ToInt64(item[FDetailID]);
                data.ConvertType = item[FConvertType].ToString();
                data.BusinessType = item[FBusinessType].ToString();
                data.BillTypeId = item["FSrcBILLTYPEID_Id"].ToString();

                //物料ID取值处理 从SCM提取
                if (data.BillFormId == "STK_AssembledApp" && data.BusinessType == Assembly && data.ConvertType == "A") data.MaterialKey = "FMaterialIDSETY"; // 套装组装出库
                if (data.BillFormId == "STK_AssembledApp" && data.BusinessType == Assembly && data.ConvertType == "B") data.MaterialKey = "FMaterialID"; // 非套装组装入库
                if (data.BillFormId == "STK_AssembledApp" && data.BusinessType == Dassembly && data.ConvertType == "A") data.MaterialKey = "FMaterialID"; // 非套装拆卸出库
                if (data.BillFormId == "STK_AssembledApp" && data.BusinessType == Dassembly && data.ConvertType == "B") data.MaterialKey = "FMaterialIDSETY"; // 套装拆卸入库

                dataSave.Add(data);
                i = i + 1;
            }
            return dataSave;
        }

        /// <summary>
        /// 打包界面上所有数据
        /// </summary>
        /// <returns></returns>
        private List<OtherStockCalObject> PackAllViewData()
        {
            // Packs every grid row, including rows with vouchers, with price, amount and fee.
            // CalCost uses the result for the balance update after a calculation.
            int iRow = 0;
            Entity entity = View.Model.BusinessInfo.GetEntity(FEntity);
            DynamicObjectCollection entityRows = View.Model.GetEntityDataObject(entity);
            List<OtherStockCalObject> dataSave = new List<OtherStockCalObject>();
            long currencyId = this.CurrencyID; //非默认组织中的物料编码类型需要根据会计政策中的本位币进行取值

            if (entityRows == null || entityRows.Count == 0)
            {
                return dataSave;
            }
            string feeChanged = "0";
            foreach (DynamicObject item in entityRows)
            {
                OtherStockCalObject data = new OtherStockCalObject();
                data.AcctSystemId = acctSystemId;
                data.defaultAcctSystem = defaultAcctSystem;
                data.IsDefaultAcctPolicy = IsdefaultAcctPolicy;
                data.FinOrgId = acctOrgId;
                data.AcctPolicyId = acctPolicyId;
                data.BillFormId = item[FBillFormID].ToString();
                data.BillFId = Convert.ToInt64(item[FID]);
                data.BillFEntryId = Convert.ToInt64(item[FEntryID]);
                data.CurrencyId = currencyId;
                data.BillFDetailId = Convert.ToInt64(item[FDetailID]);
                data.ConvertType = item[FConvertType].ToString();
                data.BusinessType = item[FBusinessType].ToString();
                data.BillTypeId = item["FSrcBILLTYPEID_Id"].ToString();
                // Values are read directly from the rebound grid, so Convert.ToDecimal turns a
                // null price, amount or fee into 0.
                data.Price = Convert.ToDecimal(item[FPrice]);
                data.Amount = Convert.ToDecimal(item[FAmount]);
                data.FEE = Convert.ToDecimal(item[FEE]);
                if (item[FeeIsChanged] != null)
                {
                    feeChanged = item[FeeIsChanged].ToString();
                }
                // The fee flag is applied only on the main accounting system, as in PackData.
                if (defaultAcctSystem && feeChanged == "1")
                {
                    data.FeeAmountChanged = true;
                }

                //物料ID取值处理 从SCM提取
                if (data.BillFormId == "STK_AssembledApp" && data.BusinessType == Assembly && data.ConvertType == "A") data.MaterialKey = "FMaterialIDSETY"; // 套装组装出库
                if (data.BillFormId == "STK_AssembledApp" && data.BusinessType == Assembly && data.ConvertType == "B") data.MaterialKey = "FMaterialID"; // 非套装组装入库
                if (data.BillFormId == "STK_AssembledApp" && data.BusinessType == Dassembly && data.ConvertType == "A") data.MaterialKey = "FMaterialID"; // 非套装拆卸出库
                if (data.BillFormId == "STK_AssembledApp" && data.BusinessType == Dassembly && data.ConvertType == "B") data.MaterialKey = "FMaterialIDSETY"; // 套装拆卸入库

                // Under detail costing, cached expenses for the row index are used first. When
                // there are none, or the cache is empty, the row's expenses are fetched from the
                // server.
                if (bCalDetail)
                {
                    DynamicObjectCollection expenseObjs = this.dictExpense.Where(r => r.Key == iRow).Select(r => r.Value).FirstOrDefault() as DynamicObjectCollection;
                    data.ExpenseObject = GetExpDicFromDynamicObjCollection(expenseObjs);
                    if (data.ExpenseObject == null || data.ExpenseObject.Count == 0)
                    {
                        expenseObjs = this.GetExpenseData(iRow);
                        data.ExpenseObject = GetExpDicFromDynamicObjCollection(expenseObjs);
                    }
                }
                else
                {
                    // Without detail costing, every row gets one item under the default expense id
                    // carrying its full amount.
                    List<Dictionary<string, object>> expenseData = null;
                    Dictionary<string, object> dict = null;
                    expenseData = new List<Dictionary<string, object>>();
                    dict = new Dictionary<string, object>();
                    dict.Add("EXPENSEID_Id", this.defaultMatExpenseId);
                    dict.Add("EXPAmount", data.Amount);
                    expenseData.Add(dict);
                    data.ExpenseObject = expenseData;
                }
                dataSave.Add(data);
                iRow++;
            }
            return dataSave;
        }

        /// <summary>
        /// 获取金额已经改变的行的数据包
        /// </summary>
        /// <returns></returns>
        private List<OtherStockCalObject> GetAmountChangedRowData()
        {
            // Packs every grid row with identity fields only: form, bill, entry, detail, convert
            // type, business type and bill type. No change flag is consulted.
            Entity entity = this.View.Model.BusinessInfo.GetEntity(FEntity);
            DynamicObjectCollection entityRows = this.View.Model.GetEntityDataObject(entity);
            List<OtherStockCalObject> dataSave = new List<OtherStockCalObject>();
            if (entityRows == null || entityRows.Count == 0)
            {
                return dataSave;
            }
            for (int index = 0; index < entityRows.Count; index++)
            {
                DynamicObject item = entityRows[index];
                long entryId = Convert.ToInt64(item[FEntryID]);
                OtherStockCalObject data = new OtherStockCalObject();
                data.BillFormId = item[FBillFormID].ToString();
                data.BillFId = Convert.ToInt64(item[FID]);
                data.BillFEntryId = entryId;
                data.BillFDetailId = Convert.ToInt64(item[FDetailID]);
                data.ConvertType = item[FConvertType].ToString();
                data.BusinessType = item[FBusinessType].ToString();
                data.BillTypeId = item["FSrcBILLTYPEID_Id"].ToString();
                dataSave.Add(data);
            }
            return dataSave;
        }

        /// <summary>
        /// 将DynamicObjCollection类型的对象转换成Dic集合
        /// </summary>
        /// <returns></returns>
        private List<Dictionary<string, object>> GetExpDicFromDynamicObjCollection(DynamicObjectCollection objs)
        {
            // Converts each expense object to a dictionary holding only EXPENSEID_Id and
            // EXPAmount. Null input returns null, and an empty collection returns an empty list.
            if (objs == null)
            {
                return null;
            }
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            string expId = "EXPENSEID_Id";
            string expAmount = "EXPAmount";
            long expenseId = 0;
            decimal amount = 0.0M;
            // Each id and amount passes through Convert, so a null in either becomes 0.
            foreach (DynamicObject obj in objs)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                expenseId = Convert.ToInt64(obj[expId]);
                amount = Convert.ToDecimal(obj[expAmount]);
                dict.Add(expId, expenseId);
                dict.Add(expAmount, amount);
                result.Add(dict);
            }
            return result;
        }

        /// <summary>
        /// 一键核算
        /// </summary>
        /// <returns></returns>
        private void DoActionUnderNetworkControl()
        {
            // Takes a mutex network control for the registered Calculate operation of
            // HS_OTHERSTOCKCALLIST and opens the wizard only when the control starts. The finally
            // block commits the control in every case.
            NetworkCtrlResult ctrlResult = new NetworkCtrlResult();
            FormMetadata metadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "HS_OTHERSTOCKCALLIST", true);
            try
            {
                // The same operation is passed as the operation to run and as its only mutex
                // partner, so two users cannot run it at the same time.
                ctrlResult = NetControlServiceHelper.GetMutexOperationNetCtlResult(Context, metadata, GetOperation(), new List<FormOperation>() { GetOperation() }, " ");
                if (ctrlResult.StartSuccess == true)
                {
                    CalWizardForm();
                }
                else
                {
                    View.ShowWarnningMessage(ctrlResult.Message, "",
                   MessageBoxOptions.OK, null, MessageBoxType.Warning);
                }
            }
            catch (Exception ex)
            {
                WriteLog(false, operName);
                throw new KDException(ResManager.LoadKDString("操作不成功!", "003043000000424", SubSystemType.HS, new object[0]), ex.Message);
            }
            finally
            {
                // Commits even when the control did not start or an exception was wrapped and
                // rethrown.
                NetControlServiceHelper.CommitNetCtrl(Context, ctrlResult);
            }
        }

        /// <summary>
        /// 返回已注册的操作描述
        /// </summary>
        /// <returns></returns>
        private FormOperation GetOperation()
        {
            // The id and name only serve as log description; the operation code must equal the
            // registered code for the network control to match.
            FormOperation formOperation = new FormOperation();
            formOperation.Id = operID;//操作\描述\或者名称用于日志描述的时候用，其它操作过程不起作用
            formOperation.Name = operName;//操作\描述\或者名称用于日志描述的时候用，其它操作过程不起作用
            formOperation.Operation = operNumber;//操作代码要与注册一致
            formOperation.OperationName = new LocaleValue(operName, this.Context.UserLocale.LCID);
            return formOperation;
        }

        //操作前两个地方进行权限检查：
        //1.核算：8c58ee3c2a7f4de8a1bd481ce37f10a3
        //2.保存：acb4d49528c343468103c43f4dfecda9
        private bool PermissionAuth(string perItemId)
        {
            // Checks the permission item on HS_OTHERSTOCKCALLIST for this view's subsystem, scoped
            // to the accounting org in the head.
            return CommonBusinessUtils.IsAuthorizePermission(Context, View.OpenParameter.SubSystemId, "HS_OTHERSTOCKCALLIST", perItemId, AcctOrgID);
        }

        /// <summary>
        /// Like the other WriteLog overload, but takes the operation name as input and puts it into
        /// the success or failure description.
        /// </summary>
        private void WriteLog(bool isSuccess, string operationName)
        {
            LogObject obj = new LogObject();
            obj.Environment = OperatingEnvironment.BizOperate;
            obj.OperateName = operationName;
            obj.ObjectTypeId = "HS_OTHERSTOCKCALLIST";
            obj.SubSystemId = View.OpenParameter.SubSystemId;
            if (isSuccess)
            {
                obj.Description = string.Format(ResManager.LoadKDString("{0}成功!", "003043000000289", SubSystemType.HS), operationName);
            }
            else
            {
                obj.Description = string.Format(ResManager.LoadKDString("{0}失败!", "003043000000292", SubSystemType.HS), operationName);
            }
            LogServiceHelper.WriteLog(Context, obj);
        }

        /// <summary>
        /// 获取权重界面
        /// </summary>
        private void ShowWeightForm()
        {
            // Opens the modal HS_OtherCalGetWeight form. A Tuple<string,string,string> return is
            // used to price weights through GeiWeightFormSystemAccess. Returned rows replace grid
            // rows with the same SEQ, and the weights are then saved automatically.
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "HS_OtherCalGetWeight";
            param.ParentPageId = base.View.PageId;
            param.OpenStyle.ShowType = ShowType.Modal;
            View.ShowForm(param, delegate (FormResult result)
            {
                if (result.ReturnData != null)
                {
                    // Any other non-null return counts as failure; a null return, as when the form
                    // is closed, does nothing.
                    var param1 = result.ReturnData as Tuple<string, string, string>;
                    if (param1 != null)
                    {
                        Entity entity = this.View.Model.BusinessInfo.GetEntity(FEntity);
                        DynamicObjectCollection entityRows = this.View.Model.GetEntityDataObject(entity);
                        // The returned dictionary is keyed by SEQ, the 1-based number that
                        // BindEntry assigns in sorted order.
                        Dictionary<int, DynamicObject> bindRowData = GeiWeightFormSystemAccess(entityRows, param1);
                        if (bindRowData != null && bindRowData.Count > 0)
                        {
                            // A grid row is replaced by the returned object only when its SEQ is
                            // present in the dictionary; all other rows keep their current data.
                            for (int i = 0; i < entityRows.Count; i++)
                            {
                                int seq = Convert.ToInt32(entityRows[i]["SEQ"]);
                                if (bindRowData.ContainsKey(seq))
                                {
                                    entityRows[i] = bindRowData[seq];
                                }
                            }
                            View.UpdateView(FEntity);
                            OtherStockCal otherStockCal = new OtherStockCal();
                            JSONObject otherParam = new JSONObject();
                            otherParam.Add("curYear", curYear);
                            otherParam.Add("curPeriod", curPeriod);
                            otherParam.Add("acctSystemId", AcctSysID);
                            otherParam.Add("acctPolicyId", AcctPolicyID);
                            otherParam.Add("finOrgId", AcctOrgID);
                            otherParam.Add("amountData", null);
                            otherParam.Add("saveWeightQty", true);
                            otherParam.Add("IsdefaultAcctPolicy", IsdefaultAcctPolicy);
                            otherParam.Add("IsdefaultAcctSystem", defaultAcctSystem);

                            // Saves weights for all grid rows with amountData null. The message
                            // reports the number of returned rows and whether the automatic save
                            // succeeded.
                            bool flag = otherStockCal.SaveWeightQty(this.Context, entityRows, otherParam);
                            string message = string.Empty;
                            if (flag)
                            {
                                message = string.Format(ResManager.LoadKDString("本次获取分配权重共{0}条记录，并自动保存权重成功！", "003043000021802", SubSystemType.HS), bindRowData.Count);
                            }
                            else
                            {
                                message = string.Format(ResManager.LoadKDString("本次获取分配权重共{0}条记录，但自动保存权重失败！", "003043000021803", SubSystemType.HS), bindRowData.Count);
                            }
                            View.ShowMessage(message, MessageBoxType.Notice);
                        }
                        else
                        {
                            View.ShowMessage(ResManager.LoadKDString("本次获取分配权重共0条记录!", "003043000021804", SubSystemType.HS), MessageBoxType.Notice);
                        }
                    }
                    else
                    {
                        View.ShowMessage(ResManager.LoadKDString("获取权重失败！", "003043000021805", SubSystemType.HS), MessageBoxType.Notice);
                    }
                }
            });
        }

        /// <summary>
        /// 获取分配权重 
        /// 逻辑： 如果过滤面板的结无包含快速过滤，则提示：查询的数据没有包含单据的所有分录，当前操作有风险，请确认是否继续。
        /// </summary>
        private void GetWeight()
        {
            // Fetching weights requires the filtered period to be the current one, then save
            // permission, then confirmation when the filter narrows the rows.
            if (curYear != this.acctYear || curPeriod != this.acctPeriod)
            {
                string message = ResManager.LoadKDString("当前维度的存货当前年期和过滤的年期不一致，不能进行保存操作！", "003043000033771", SubSystemType.HS);
                View.ShowWarnningMessage(message, "",
                     MessageBoxOptions.OK, null, MessageBoxType.Warning);
                return;
            }

            if (!PermissionAuth(SavePermItemId))
            {
                View.ShowMessage(ResManager.LoadKDString("当前用户没有保存的权限，不能获取保存分配权重！", "003043000021806", SubSystemType.HS), MessageBoxType.Notice);
                return;
            }

            // With a narrowing filter, the weight form opens only after the user confirms that all
            // entries of each bill are included.
            if (CheckInputFilterData())
            {
                View.ShowMessage(ResManager.LoadKDString("请确认，查询的数据是否完整包含单据的所有分录行。", "003043000038419", SubSystemType.HS), MessageBoxOptions.YesNo, result =>
                {
                    if (result == MessageBoxResult.Yes)
                    {
                        ShowWeightForm();
                    }
                });
            }
            else
            {
                ShowWeightForm();
            }
        }

        /// <summary>
        /// 执行保存操作
        /// </summary>
        private void SaveAmount()
        {
            // Background body of the amount save. It packs the changed rows, returns without doing
            // anything when there are none, then saves, logs and rebinds the grid.
            // OnQueryProgressValue redraws the grid afterwards.
            List<OtherStockCalObject> dataSave = PackData();
            JSONObject otherParam = GetSaveJsonObj(false, dataSave); //给dyStocks进行赋值
            List<OtherStockCalObject> stocks = otherParam.Get("amountData") as List<OtherStockCalObject>;
            if (stocks == null || stocks.Count == 0)
            {
                return;
            }
            OtherStockCalListServiceHelper.SaveAmount(this.Context, otherParam);
            WriteLog(true, ResManager.LoadKDString("保存", "003043000000283", SubSystemType.HS));
            // The rebind reloads saved values, which resets the change flags on the new rows;
            // dictExpense is not cleared here.
            BindEntry(this.acctSystemId, this.acctOrgId, this.acctPolicyId, this.curYear, this.curPeriod, this.filter);
        }

        /// <summary>
        /// 异步回调
        /// </summary>
        /// <param name="result"></param>
        private void AsyncCallback(AsynResult result)
        {
            //操作失败时记录异常信息
            if (!result.Success)
            {
                // On failure, the exception details from MainWorker are appended to a localized
                // prefix and stored for OnQueryProgressValue to show.
                StringBuilder message = new StringBuilder();
                message.Append(ResManager.LoadKDString("保存失败！", "003043000000700", SubSystemType.HS, new object[0]));
                MainWorker.BuildExceptionMessage(result.Exception, message);
                saveErrorMessage = message.ToString();
            }

            //后台执行完毕,进度条将达到100%
            processRate = 100;
        }

        /// <summary>
        /// 锁界面
        /// </summary>
        /// <param name="isLock"></param>
        private void LockOrUnlockView(bool isLock)
        {
            // true disables the save, filter, refresh, expense, view-bill, fixed-cost and close
            // buttons, the split buttons and the grid while a save runs; false enables them again.
            this.View.GetMainBarItem("tbSave").Enabled = !isLock;
            this.View.GetMainBarItem("tbSplitButton_2").Enabled = !isLock;
            this.View.GetMainBarItem("tbFilter").Enabled = !isLock;
            this.View.GetMainBarItem("tbRefresh").Enabled = !isLock;
            this.View.GetMainBarItem("tbExpense").Enabled = !isLock;
            this.View.GetMainBarItem("tbViewBill").Enabled = !isLock;
            this.View.GetMainBarItem("tbSplitButton").Enabled = !isLock;
            this.View.GetMainBarItem("tbSplitButton_1").Enabled = !isLock;
            this.View.GetMainBarItem("tbSplitButton_3").Enabled = !isLock;
            this.View.GetMainBarItem("tbFixCostFlag").Enabled = !isLock;
            this.View.GetMainBarItem("tbClearFixCostFlag").Enabled = !isLock;
            this.View.GetMainBarItem("tbClose").Enabled = !isLock;
            this.View.GetControl<EntryGrid>(FEntity).Enabled = !isLock;
        }

        /// <summary>
        /// 通过系统访问的方法获取单据的权重价格
        /// </summary>
        /// <returns></returns>
        protected virtual Dictionary<int, DynamicObject> GeiWeightFormSystemAccess(DynamicObjectCollection bindEntityRows, Tuple<string, string, string> param)
        {
            // The acctg id is looked up for the current accounting period, acctYear/acctPeriod,
            // not the filtered one. The tuple's Item2 and Item3 are converted to integers for the
            // price lookup.
            long acctgId = CommonServiceHelper.GetAcctgID(this.Context, this.acctSystemId, this.acctOrgId, this.acctPolicyId, this.acctYear, this.acctPeriod);
            return OtherStockCalListServiceHelper.GetWeightFormSrouceTypePrice(this.Context, acctgId, this.CurrencyID, bindEntityRows, Convert.ToString(param.Item1), Convert.ToInt32(param.Item2), Convert.ToInt32(param.Item3));
        }

        /// <summary>
        /// 检查是否多种权重类型出库组合成一个成本核算单据
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckMutiWeightSrc(List<OtherStockCalObject> dataSave)
        {
            // Returns false when any changed "A" row belongs to a bill entry that the server lists
            // as having mixed weight sources. No rows, or an empty server answer, returns true.
            var otherParam = GetSaveJsonObj(false, dataSave);
            //获取自定义的核心数据：amountData，需要审核多权重合并单据的List<OtherStockCalObject>类数据集合
            List<OtherStockCalObject> calObjList = otherParam.Get("amountData") as List<OtherStockCalObject>;
            if (calObjList == null || calObjList.Count == 0)
            {
                return true;
            }
            List<string> billFormList = calObjList.Select(p => p.BillFormId).Distinct().ToList();
            otherParam.Add("BillFormList", billFormList);
            //根据不同的单据，获取多权重单据的集合： billFormId + "&" + fEntryId
            Dictionary<string, bool> resultData = OtherStockCalListServiceHelper.GetMutiWeightSrcDict(this.Context, otherParam);
            // The server answer is keyed by bill form and entry id, as built in the loop below.
            if (ListUtils.IsEmpty(resultData))
            {
                return true;
            }
            bool flag = true;
            string key = string.Empty;
            string antiSawdstKey = string.Empty;
            var antiSawOrder = new List<string>();
            foreach (OtherStockCalObject item in dataSave)
            {
                // Only "A" rows are looked up. Disassembly rows use the key
                // form&Dassembly&entryId, and all others use form&entryId; for example,
                // STK_AssembledApp, Dassembly and entry 88 give "STK_AssembledApp&Dassembly&88".
                if (item.ConvertType != CONVERT_BEFORE) continue;
                if (item.BillFormId == "STK_AssembledApp" && item.BusinessType == "Dassembly")
                {
                    key = string.Format("{0}&{1}&{2}", item.BillFormId, item.BusinessType, item.BillFEntryId);  // 拆卸
                }
                else
                {
                    key = string.Format("{0}&{1}", item.BillFormId, item.BillFEntryId);  // 非拆卸
                }
                if (resultData.ContainsKey(key))
                {
                    flag = false;
                    break;
                }
            }
            return flag;
        }

        /// <summary>
        /// Applies the period gates, packs the rows without vouchers, and sends them with
        /// SetFixCostFlag true to set the flag or false to clear it. A success message follows, and
        /// the grid is rebound.
        /// </summary>
        protected virtual void SetFixCostFlag(bool setOrClear)
        {
            if (!CheckOtherInfo())
            {
                return ;
            }
            List<OtherStockCalObject> dataSave = PackDataToSetFixFlag();
            if (ListUtils.IsEmpty(dataSave))
            {
                View.ShowMessage(ResManager.LoadKDString("当前界面没有需要设置的数据（已生成凭证的单据不会进行处理），无需操作！", "003043000024892", SubSystemType.HS), MessageBoxType.Notice);
                return;
            }

            var otherParam = GetSaveJsonObj(false, dataSave);
            otherParam.Add("SetFixCostFlag", setOrClear);
            OtherStockCalListServiceHelper.SetFixCostFlag(this.Context, otherParam);
            string vchMessage = string.Empty;
            if (setOrClear)
            {
                vchMessage = ResManager.LoadKDString("设置固定成本标识成功！", "003043000020503", SubSystemType.HS);
            }
            else
            {
                vchMessage = ResManager.LoadKDString("清除固定成本标识成功！", "003043000024894", SubSystemType.HS);
            }
            View.ShowMessage(vchMessage, MessageBoxType.Notice);
            this.BindEntry(this.acctSystemId, this.acctOrgId, this.acctPolicyId, this.curYear, this.curPeriod, this.filter);
            View.UpdateView(FEntity);
        }

        /// <summary>
        /// 删除网控对象
        /// </summary>
        private void DeleteNetCtrl()
        {
            // Commits the held control, which the network-control service treats as its release;
            // nothing happens when none is held.
            if ((!ObjectUtils.IsNullOrEmpty(networkCtrl)))
                NetworkCtrlServiceHelper.CommitNetCtrl(this.Context, networkCtrl);
        }
        /// <summary>
        /// 锁工具栏或刷新工具栏
        /// </summary>
        /// <param name="isLock">需要锁工具栏时传入true，否则false</param>
        private void LockToolBtnByNetCtrl(bool isLock)
        {
            // The parameter works opposite to its name: true enables the editing buttons and the
            // grid and keeps the title, while false disables them and appends a view-mode suffix
            // to the title. Filter, refresh, view bill and close are never touched here.
            this.View.GetMainBarItem("tbSave").Enabled = isLock;
            this.View.GetMainBarItem("tbSplitButton_2").Enabled = isLock;
            this.View.GetMainBarItem("tbSaveWeightQty").Enabled = isLock;
            this.View.GetMainBarItem("tbDeleteWeightQty").Enabled = isLock;
            this.View.GetMainBarItem("tbSplitButton_3").Enabled = isLock;
            this.View.GetMainBarItem("tbFixCostFlag").Enabled = isLock;
            this.View.GetMainBarItem("tbClearFixCostFlag").Enabled = isLock;
            this.View.GetMainBarItem("tbSplitButton").Enabled = isLock;
            this.View.GetMainBarItem("tbGetWeight").Enabled = isLock;
            this.View.GetControl<EntryGrid>(FEntity).Enabled = isLock;
            // With false, the suffix is appended to whatever title is currently shown.
            var currentTitle = (string)this.View.GetFormTitle();
            this.View.SetFormTitle(isLock ? new Kingdee.BOS.LocaleValue(currentTitle) :
                new Kingdee.BOS.LocaleValue(string.Format("{0}-{1}", currentTitle, ResManager.LoadKDString("查看", "0034861000023297", SubSystemType.HS))));
        }
        /// <summary>
        /// 添加网控对象
        /// </summary>
        private void AddNetCtrl()
        {
            // Takes the edit lock for the current dimension and period. It keeps an existing lock
            // with the same key, releases a lock held for a different key, and locks only when
            // network control is enabled and the filtered period is the current one. On failure,
            // it warns, switches the toolbar to view mode and sets isNetConflict.
            isNetConflict = false;

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(netCtrlString))
            {
                // Example key: dimension 1001, year 5 and period 3 give "1001&5&3". An unchanged
                // key with a live lock returns immediately.
                string ctrlStr = string.Format("{0}&{1}&{2}", CommonServiceHelper.GetDimensionIDByAcctPolicy(this.Context, this.acctSystemId, this.acctOrgId, this.acctPolicyId), this.curYear, this.curPeriod);
                if (netCtrlString.Equals(ctrlStr) && (!ObjectUtils.IsNullOrEmpty(networkCtrl))) 
                {       //操作的对象名称相同，且已经加了网控会直接返回。
                    return;
                }
                else
                {
                    DeleteNetCtrl();
                    netCtrlString = ctrlStr;
                    LockToolBtnByNetCtrl(true);
                }
            }
            else
            {
                // First call: there is no previous key, so nothing is released.
                netCtrlString = string.Format("{0}&{1}&{2}", CommonServiceHelper.GetDimensionIDByAcctPolicy(this.Context, this.acctSystemId, this.acctOrgId, this.acctPolicyId), this.curYear, this.curPeriod);          //维核算体系、核算组织会计政策
            }

            //进行网控，保证用户不能并发核算
            object systemValue = CommonServiceHelper.GetSystemParaData(Context, 0, SystemParaKeyConst.HS_COSTMAINTAINNETNOTCTRL, "HS_SystemParameter", 0);   //不进行网控的判断
            // When the system parameter disables network control, or the filtered period is not
            // the current one, no lock is taken and the toolbar stays enabled.
            bool isCostMaintainNetNotCtrl = ObjectUtils.IsNullOrEmptyOrWhiteSpace(systemValue) ? false : Convert.ToBoolean(systemValue);
            if (isCostMaintainNetNotCtrl == false && this.acctYear == curYear && this.acctPeriod == curPeriod)
            {
                //加网控,根据年期去添加网控。
                networkCtrl = GetNetMutex();

                // On failure the key and the control are reset, so the next AddNetCtrl call tries
                // again rather than seeing a matching key.
                if (!networkCtrl.StartSuccess)
                {
                    string msg = networkCtrl.Message + System.Environment.NewLine + ResManager.LoadKDString("如需取消网控，请在成本管理系统参数中勾选“关闭成本维护相关功能网控”。", "003043000026640", SubSystemType.HS);
                    this.View.ShowWarnningMessage(msg, "",
                          MessageBoxOptions.OK, null, MessageBoxType.Warning);
                    netCtrlString = string.Empty;
                    networkCtrl = new NetworkCtrlResult();
                    LockToolBtnByNetCtrl(false);
                    isNetConflict = true;       //存在冲突网控，根据此网控的状态设置穿透查看时的凭证按钮状态
                    return;
                }
                else
                {
                    LockToolBtnByNetCtrl(true);
                }
            }
            else
            {
                LockToolBtnByNetCtrl(true);
            }
        }
        /// <summary>
        /// 添加网控对象
        /// </summary>
        /// <returns></returns>
        private NetworkCtrlResult GetNetMutex()
        {
            // Builds a business-operation mutex object named after this class plus the key. Users
            // editing the same dimension and period therefore collide, while other periods do not.
            DynamicObject acctSys = Model.GetValue(FAcctgSystemID) as DynamicObject;
            DynamicObject acctOrg = Model.GetValue(FACCTGORGID) as DynamicObject;
            DynamicObject acctPolicy = Model.GetValue("FACCTPOLICYID") as DynamicObject;
            var billName=this.View.BusinessInfo.GetForm().Name;//指程序正在执行时的名称
            NetworkCtrlObject ctrl = NetworkCtrlServiceHelper.AddNetCtrlObj(this.Context, billName,
                           this.GetType().Name, this.GetType().Name + netCtrlString, NetworkCtrlType.BusinessObjOperateMutex, null, " ", true, true);
            // The object is registered as mutually exclusive with itself, which makes two holders
            // of the same object conflict.
            NetworkCtrlServiceHelper.AddMutexNetCtrlObj(this.Context, ctrl.Id, ctrl.Id);//产生互斥网控对象
            NetWorkRunTimeParam param = new NetWorkRunTimeParam();
            // The operation name shown in conflict messages combines the form name, the system,
            // org and policy names, and the year and period; it needs resolved head objects.
            LocaleValue locale = new LocaleValue(String.Format("{0}-({1}+{2}+{3}+{4}+{5})", (string)billName + ResManager.LoadKDString("-编辑", "003043000026641", SubSystemType.HS),
                        acctSys["Name"].ToString(), acctOrg["Name"].ToString(), acctPolicy["Name"].ToString(),
                        string.Format("{0}{1}", curYear, ResManager.LoadKDString("年", "003043000001465", SubSystemType.HS)),
                        string.Format("{0}{1}", curPeriod, ResManager.LoadKDString("期", "003043000007567", SubSystemType.HS))));
            param.BillName = billName;
            param.OperationName = locale;
            param.OperationDesc = locale.ToString();
            return NetworkCtrlServiceHelper.BeginNetCtrl(this.Context, ctrl, param);
        }

        /// <summary>
        /// 获取序号
        /// </summary>
        /// <returns></returns>
        private object GetSeq(object convertType, object businessType, object seq, object detailSeq, object billFormId)
        {
            // Returns the shown sequence. Rows that are not STK_AssembledApp, and rows with an
            // empty business or convert type, keep seq. With seq 2 and detail sequence 5: Assembly
            // with A gives 5, Assembly with B gives 2, Dassembly with B gives 5, Dassembly with A
            // gives 2, and any other business type gives 2.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(businessType) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(convertType) || !billFormId.ToString().Equals("STK_AssembledApp"))
            {
                return seq;
            }

            // Assembly falls through to the final return only for "A" rows; Dassembly returns
            // inside its own case.
            switch (businessType.ToString())
            {
                case Assembly:
                    if (!convertType.Equals(CONVERT_BEFORE))
                    {
                        return seq;
                    }
                    break;

                case Dassembly:
                    if (convertType.Equals(CONVERT_AFTER))
                    {
                        return detailSeq;
                    }
                    return seq;

                default:
                    return seq;
            }
            return detailSeq;
        }

        #endregion

        #region Public properties
        /// <summary>
        /// 会计组织ID
        /// </summary>
        private long AcctOrgID
        {
            // Reads the org id from the head object and returns 0 when the head field is empty.
            get
            {
                DynamicObject acctOrgObj = Model.GetValue(FACCTGORGID) as DynamicObject;
                if (acctOrgObj != null)
                    return Convert.ToInt64(acctOrgObj["Id"]);
                return 0;
            }
        }
        /// <summary>
        /// 核算体系ID
        /// </summary>
        private long AcctSysID
        {
            // Reads the system id from the head object and returns 0 when the head field is empty.
            get
            {
                DynamicObject acctSysObj = Model.GetValue(FAcctgSystemID) as DynamicObject;
                if (acctSysObj != null)
                    return Convert.ToInt64(acctSysObj["Id"]);
                return 0;
            }
        }
        /// <summary>
        /// 当前的本位币ID
        /// </summary>
        private long CurrencyID
        {
            // Reads the currency id from the head field set in SetListHeadData and returns 0 when
            // it is empty.
            get
            {
                DynamicObject cyObj = Model.GetValue(FCURRENCYID) as DynamicObject;
                if (cyObj != null)
                    return Convert.ToInt64(cyObj["Id"]);
                return 0;
            }
        }
        /// <summary>
        /// 单据类型Id
        /// </summary>
        private string BillTypeID
        {
            // Reads FSrcBILLTYPEID through the model and returns an empty string when no object is
            // found.
            get
            {
                DynamicObject billtype = Model.GetValue(FSrcBILLTYPEID) as DynamicObject;
                if (billtype != null)
                    return Convert.ToString(billtype["Id"]);
                return "";
            }
        }
        /// <summary>
        /// 会计政策信息
        /// </summary>
        virtual protected long AcctPolicyID
        {
            // Protected and virtual, unlike the other id properties. It reads the policy from the
            // head and returns 0 when the field is empty.
            get
            {
                DynamicObject acctPolicyObj = View.Model.GetValue("FACCTPOLICYID") as DynamicObject;
                if (acctPolicyObj != null)
                {
                    return Convert.ToInt64(acctPolicyObj["Id"]);
                }
                return 0;
            }
        }
        #endregion

        #region 查询的过滤条件的临时暂存字

        /// <summary>
        /// 存放实际发出的查询过滤数据
        /// </summary>
        protected long _acctRangeId;
        /// <summary>
        /// Narrowing values recorded by GetFilterFormSql when the matching filter value is present;
        /// CheckInputFilterData reads them to decide whether weight actions need confirmation.
        /// </summary>
        protected long _materialIdFrom;
        protected long _materialIdTo;
        protected long _stockOrgId;
        protected long _stockIdFrom;
        protected long _stockIdTo;
        protected long _ownerId;
        protected decimal _startAmount;
        protected decimal _endAmount;

        #endregion
    }
}
