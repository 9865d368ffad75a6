/*
 * Runs a form that closes or reopens inventory-accounting periods for owner organizations. The
 * form lists the owners under the selected accounting system and accounting organizations. It
 * checks the rows the user ticks, groups them into one AccountClosePara per accounting
 * organization, takes a network-control lock per owner number, and runs the close service on a
 * background worker. Results gather in opResults, which feeds the error-category grid, the four
 * detail grids, the Excel export and the stock-detail report. Per-owner dictionaries remember
 * which checks the user chose to ignore in later single-owner runs, until that owner succeeds or
 * the grid is rebuilt.
 */
using Kingdee.BOS;
using Kingdee.BOS.Business.PlugIn;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Objects.Permission.Objects;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.SCM.STK;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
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

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// Form plug-in whose fields live as long as the open form. BindActionEntry must run before
    /// DoAction, because it creates opResults. SetAcctSys runs BindActionEntry on form load and
    /// after it runs, so opResults is normally ready.
    /// </summary>
    [System.ComponentModel.Description("新关账插件")]
    public class AccountOpenClose : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Maps an owner organization ID to the transaction ID the close service returned for it.
        /// SetTransId fills it after each batch call, and ViewDetailRpt passes the value to the
        /// stock detail report as the source bill ID. BindActionEntry does not reset it, so an ID
        /// stays here after a refresh.
        /// </summary>
        private Dictionary<long, string> dTransId = new Dictionary<long, string>();
        /// <summary>
        /// Set by the close and reopen toolbar buttons. It is reused in validation messages,
        /// network-control descriptions, the export file name and log text.
        /// </summary>
        string operationName = string.Empty;
        /// <summary>
        /// True for close and false for reopen. It selects which date checks DoAction applies and
        /// which message texts appear, and it is copied into every AccountClosePara built while it
        /// is set.
        /// </summary>
        private bool isClose = true;
        /// <summary>
        /// Permission item that GetPermissionOrgIds checks. The close and reopen buttons each
        /// switch it, so the allowed organizations depend on the operation last started.
        /// </summary>
        private string perItemId = string.Empty;//权限项Id
        /// <summary>
        /// Holds one close parameter per accounting organization. DoAction builds it,
        /// BatchOpenCloseAccount reads it on the worker, and DoSingleAction reuses the entry for
        /// the matching organization.
        /// </summary>
        private List<AccountClosePara> accountParaLst = new List<AccountClosePara>();
        private const string ActionEntityKey = "FEntityAction";         //关账操作单据体标识
        private const string ErrTypeEntityKey = "FEntityErrType";       //当前组织核算错误分类
        private const string ErrDetailEntityKey = "FEntityErrInfo";     //错误信息列表
        private const string StockCountBillAuditEntityKey = "FStkCountBillAuditEntry"; //未审核盘点单
        private const string StkDraftBillEntry = "FStkDraftBillEntry"; //暂存单据
        private const string MinusEntityKey = "FMinusEntry";            //负库存查询及处理

        /// <summary>
        /// ORM_ keys name properties on the entity DynamicObjects read with obj[...]. The
        /// F-prefixed keys name fields for Model.GetValue and Model.SetValue. Both pairs refer to
        /// the same owner ID and owner number.
        /// </summary>
        private const string ORM_OwnerIdKey = "StockOrgID";
        private const string ORM_OwnerNoKey = "StockOrgNo";
        private const string OwnerIdKey = "FStockOrgID";
        private const string OwnerNoKey = "FStockOrgNo";
        /// <summary>
        /// Prefix of the user-parameter key that GetSaveType reads. The prefix is joined with a
        /// hash of the form ID.
        /// </summary>
        private const string STRSETUPINFO = "ExportSetting";
        /// <summary>
        /// Gate for single-click handling. BindActionEntry clears it and the close and reopen
        /// buttons set it, so plain row clicks do nothing until an action has run on the current
        /// grid.
        /// </summary>
        private bool isClicked = false;

        /// <summary>
        /// Results per owner, built from validation failures and service results. The same owner
        /// can appear more than once, so the display code picks the entry with the most ErrInfo
        /// items.
        /// </summary>
        private List<StockOrgOperateResult> opResults;
        /// <summary>
        /// Export column field keys. Positions 0 to 3 are read by index in GetNewRowData and
        /// GetMinusNewRowData, so the order matters. FErrMessage is used only for the error sheet.
        /// </summary>
        private readonly List<string> _exportCommonColumns = new List<string>() { "FStockOrgNo", "FStockOrgName", "FStockOrgDesc", "FErrMessage" };
        /// <summary>
        /// Progress percentage. DoAction sets it to 0 and then to 50 after queuing the batch,
        /// polling raises it toward 96, and AsyncCallback sets it to 100 to end the bar.
        /// </summary>
        private int _processRate;
        /// <summary>
        /// Network-control locks held while the asynchronous batch runs. AsyncCallback releases
        /// them and sets this to null, and the exception path in DoAction also releases them.
        /// </summary>
        private List<NetworkCtrlResult> _netResults;
        /// <summary>
        /// BindActionEntry recreates these three dictionaries. DoSingleAction writes false for the
        /// check being ignored, and UpdateSuccessFlag removes an owner once its operation succeeds.
        /// </summary>
        private Dictionary<long, bool> _orgCheckMinusDict;//组织的负库存校验开关，true表示执行负库存校验，false表示不执行
        private Dictionary<long, bool> _orgCheckStkCountBillAuditErrDict;//组织的未审盘点单校验开关，true表示执行校验，false表示不执行
        private Dictionary<long, bool> _orgCheckStkDraftBillErrDict;//组织的暂存单据校验开关，true表示执行校验，false表示不执行
        /// <summary>
        /// Written only by ShowErrorInfo. A later click on the error-type grid reuses the owner
        /// chosen by the last click on the action grid.
        /// </summary>
        long _curStockOrgId;//当前组织ID
        #region 窗口事件处理
        /// <summary>
        /// 打开窗口事件
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // The license check runs before the base handler, so it happens before the form
            // finishes opening.
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
        }
        /// <summary>
        /// 初始化UI界面
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Starts with the same permission item the close button sets, so organization
            // permission lookups have a value before any button is pressed.
            this.perItemId = "1046d14017fd45dbaff9b1fe4affe0c6";
            // opResults is still null here, so ShowErrGrid hides the second panel of the split
            // container.
            ShowErrGrid();
            // Without this call EntityRowDoubleClick would not fire for the action grid.
            this.View.GetControl<EntryGrid>(ActionEntityKey).SetFireDoubleClickEvent(true);
            // SetAcctSys is registered to run once the header data is loaded. It fills the default
            // accounting system and organization and then builds the owner grid.
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.FormLoaded, SetAcctSys);
            // Points the form's parameter object at the same user-parameter form that
            // CreateCloseParasObj loads.
            View.BusinessInfo.GetForm().ParameterObjectId = "HS_AccountUserParaSetting";
        }

        /// <summary>
        /// 值改变
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // The key is upper-cased so the case labels match whatever case the field key uses.
            switch (e.Field.Key.ToUpperInvariant())
            {
                case "FACCTORGID":
                    // Rebuilding the grid also discards earlier results and ignore flags, because
                    // BindActionEntry resets them.
                    BindActionEntry();
                    if (e.NewValue == null)
                    {
                        View.Model.SetValue("FAcctOrgName", null);
                    }
                    else
                    {
                        // Shows every selected accounting organization name joined by semicolons.
                        // For example, two organizations named A and B display as "A;B".
                        View.Model.SetValue("FAcctOrgName", String.Join(";", AcctOrgNameLst));
                    }
                    break;
            }
        }

        /// <summary>
        /// Cancelling here keeps the previous close date when the new value is null, empty or only
        /// whitespace.
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            if (e.Key.Equals("FCLOSEDATEE", StringComparison.OrdinalIgnoreCase)) // 关账日期非空判断
            {
                if (e.Value == null || string.IsNullOrWhiteSpace(e.Value.ToString()))
                {
                    this.View.ShowMessage(ResManager.LoadKDString("关账日期不能为空！", "003043000011873", SubSystemType.FIN));//关账日期不能为空！   
                    e.Cancel = true;
                    return;
                }
            }
        }


        /// <summary>
        /// 明细行双击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            // Unlike single clicks, double clicks are not gated by isClicked. They work even
            // before any close or reopen has run.
            if (e.Key.Equals(ActionEntityKey, StringComparison.OrdinalIgnoreCase))
            {// 双击操作列表，显示当前关账组织的错误信息
                ShowErrorInfo();
            }
            else if (e.Key.Equals(ErrTypeEntityKey, StringComparison.OrdinalIgnoreCase))
            {// 双击错误分类，显示对应的错误明细
                ShowDetailErrMsg();
            }
        }

        /// <summary>
        /// 单击行事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            // Clicks are ignored until close or reopen has been pressed since the last grid
            // rebuild. Before that there are no results to show.
            if (!isClicked)
                return;
            if (e.Key.Equals(ActionEntityKey, StringComparison.OrdinalIgnoreCase))
            {// 单击操作列表，显示当前关账组织的错误信息
                ShowErrorInfo();
            }
            else if (e.Key.Equals(ErrTypeEntityKey, StringComparison.OrdinalIgnoreCase))
            {// 单击错误分类，显示对应的错误明细
                ShowDetailErrMsg();
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // In single-organization mode, SetAcctSys has already filled both selectors with
            // defaults, so they are locked.
            if (!this.Context.IsMultiOrg)//非多组织,财务组织和核算体系置灰
            {
                View.StyleManager.SetEnabled("FACCTSYSID", "FACCTSYSID", false);
                View.StyleManager.SetEnabled("FACCTORGID", "FACCTORGID", false);
            }
            // Both progress bars start hidden. The same panel is hidden for either bar.
            if (this.View.GetControl<ProgressBar>("FCloseProgressBar") != null)
            {
                this.View.GetControl<ProgressBar>("FCloseProgressBar").Visible = false;
                CommonBusinessUtils.HideProgressBarPanel(this.View, "FPanelProgress");
            }
            if (this.View.GetControl<ProgressBar>("FProgressBar") != null)
            {
                this.View.GetControl<ProgressBar>("FProgressBar").Visible = false;
                CommonBusinessUtils.HideProgressBarPanel(this.View, "FPanelProgress");
            }
            // Passing Success hides all four detail grids and turns off the ignore and show-bill
            // buttons.
            ShowHideErrTabDetail(null, StockOpErrType.Success);
        }

        /// <summary>
        /// F7选择前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // GetFilter returns an empty string only for the accounting organization field when no
            // accounting system is chosen, and that cancels the lookup. Other fields get at least
            // " 1=1 ".
            string filter = GetFilter(e.FieldKey);
            if (string.IsNullOrWhiteSpace(filter))
            {
                e.Cancel = true;
            }
            e.ListFilterParameter.Filter = filter;
        }

        /// <summary>
        /// 手动录入编码前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // Typed-in numbers get the same filter as the lookup dialog, so the same organizations
            // are allowed or refused either way.
            string filter = GetFilter(e.BaseDataFieldKey);
            if (string.IsNullOrWhiteSpace(filter))
            {
                e.Cancel = true;
            }
            e.Filter = filter;
        }

        /// <summary>
        /// 下拉菜单事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // Toolbar keys are compared in upper case, so the case labels are written in upper
            // case.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBACTION":
                    operationName = ResManager.LoadKDString("关账", "003043000000553", SubSystemType.FIN);
                    // Close and reopen each use their own permission item. GetPermissionOrgIds
                    // then returns the organizations allowed for that operation.
                    this.perItemId = "1046d14017fd45dbaff9b1fe4affe0c6";
                    isClose = true;
                    isClicked = true;
                    // DoAction reads operationName, perItemId and isClose, so they are all set
                    // before the call.
                    DoAction();
                    break;
                case "TBUNACTION":
                    operationName = ResManager.LoadKDString("反关账", "003043000000550", SubSystemType.FIN);
                    this.perItemId = "4cc4dea42de6441ebeb21c509358d73d";
                    isClose = false;
                    isClicked = true;
                    DoAction();
                    break;
                case "TBERRDETAIL":
                    ShowOpenCloseResult();
                    break;
                case "TBEXIT":
                    View.Close();
                    break;
                case "TBREFRESH":
                    // Refresh reloads owners and last close dates and clears all results.
                    BindActionEntry();
                    break;
                case "TBEXPORT":
                    ExportErrDataInfo();
                    break;
                case "TBCHECKIOSSETTLE":
                    OpenIOSSettleCheckForm();
                    break;
            }
        }

        /// <summary>
        /// Opens the period-end check form in a new main tab, but only when the user passes the
        /// permission item check on that form. Otherwise a message naming the form is shown.
        /// </summary>
        private void OpenIOSSettleCheckForm()
        {
            const string ioseCheckForm = "IOS_CloseAccountCheck";
            FormMetadata metadata = MetaDataServiceHelper.GetFormMetaData(this.View.Context, ioseCheckForm);
            BusinessObject businessObject = new BusinessObject();
            businessObject.Id = ioseCheckForm;
            var result = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, businessObject, "6e44119a58cb4a8e86f6c385e14a17ad");

            if (!result.Passed)
            {
                string errMsg = string.Format(ResManager.LoadKDString("您没有“{0}”的“查看”权限！", "003043000022608", SubSystemType.FIN), metadata.BusinessInfo.GetForm().Name);
                View.ShowMessage(errMsg);
                return;
            }
            BaseFunction.OpenDynamicForm(this.Context, View, ioseCheckForm, new Dictionary<string, string>(),
                ShowType.MainNewTabPage);

        }

        /// <summary>
        /// 分录菜单事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            // These are the field keys of the general error-detail grid. The draft and stock-count
            // grids use their own prefixed fields, so the keys are swapped below when one of those
            // grids raised the click.
            int curIndex;
            string errObjTypeKeyField = "FErrObjType";
            string errObjKeyIDField = "FErrObjKeyID";
            switch (e.BarItemKey)
            {
                // All three ignore buttons go through DoSingleAction. The check it drops is
                // decided by the currently selected error-type row, not by which button was
                // pressed.
                case "tbIgnoreStkBillAudit":
                case "tbIgnoreMinus":
                case "tbIgnoreStkBillDraft":
                    DoSingleAction();
                    break;
                case "tbViewDetailRpt":
                    ViewDetailRpt();
                    break;
                case "tbShowBill":
                case "tbShowBillStkBillDraft":
                case "tbShowBillStkBillAudit":
                    // Reads the current row of whichever grid owns the clicked button.
                    // ShowBillInfo returns without doing anything if the type or key ID of that
                    // row is empty.
                    curIndex = this.View.Model.GetEntryCurrentRowIndex(e.ParentKey);
                    if (e.ParentKey.Equals(StkDraftBillEntry, StringComparison.OrdinalIgnoreCase))
                    {
                        errObjTypeKeyField = "FDraftErrObjType";
                        errObjKeyIDField = "FDraftErrObjKeyID";
                    }
                    if (e.ParentKey.Equals(StockCountBillAuditEntityKey, StringComparison.OrdinalIgnoreCase))
                    {
                        errObjTypeKeyField = "FCtbaErrObjType";
                        errObjKeyIDField = "FCtbaErrObjKeyID";
                    }
                    ShowBillInfo(Convert.ToString(this.Model.GetValue(errObjTypeKeyField, curIndex)), Convert.ToString(this.Model.GetValue(errObjKeyIDField, curIndex)));
                    break;
            }
        }

        /// <summary>
        /// 隐藏关账的进度条
        /// </summary>
        private void SetProgressBarHide()
        {
            // The bar is reset to 0 as well as hidden, so the next run does not start from the old
            // value.
            ProgressBar bar1 = this.View.GetControl<ProgressBar>("FCloseProgressBar");
            if (bar1 != null)
            {
                bar1.SetValue(0);
                bar1.Visible = false;
                CommonBusinessUtils.HideProgressBarPanel(this.View, "FPanelProgress");
            }
        }

        /// <summary>
        /// 进度条方法
        /// </summary>
        /// <param name="e"></param>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            // Each poll adds 1 while the rate is at most 95, so polling alone stops at 96. For
            // example, after DoAction sets 50, forty-six polls reach 96 and the bar stays there
            // until AsyncCallback sets 100.
            if (this._processRate <= 95)
            {
                this._processRate++;
            }
            e.Caption = string.Format(ResManager.LoadKDString("操作正在进行{0}%", "003043000009184", SubSystemType.FIN), this._processRate);
            e.Value = this._processRate;
            // 100 is reached only after AsyncCallback, so the bar hides only when the batch has
            // finished.
            if (e.Value >= 100)
            {
                SetProgressBarHide();
            }
        }

        #endregion

        #region 业务组织选择控制
        /// <summary>
        /// Returns the lookup filter for a base-data field. The " 1=1 " default lets other fields'
        /// lookups run without restriction.
        /// </summary>
        private string GetFilter(string fieldKey)
        {
            string filterStr = " 1=1 ";
            switch (fieldKey.ToUpperInvariant())
            {
                case "FACCTSYSID":
                    // Same status codes as the owner query in GetBusinessOrgsByAcctOrg: audited
                    // and not forbidden.
                    filterStr = "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ";
                    break;
                case "FACCTORGID":
                    filterStr = GetAcctOrgFilter();
                    break;
                default:
                    break;
            }
            return filterStr;
        }

        /// <summary>
        /// 设置财务组织和核算体系的缺省值
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="row"></param>
        private void SetAcctSys(DynamicObject obj, object row)
        {
            // Zero means the value was not supplied by the parent form.
            long acctSystemID = 0;
            long finOrgID = 0;
            if (this.View.ParentFormView != null && this.View.ParentFormView.PageId != "MainPageId")
            {
                // 若父界面Id不为MainPageId，代表来自应用的单据运行态界面，则从OpenParameter上加载ParentFormView传过来的自定义参数
                acctSystemID = this.View.ParentFormView.OpenParameter.GetCustomParameter<long>("acctSystemID", 0);
                finOrgID = this.View.ParentFormView.OpenParameter.GetCustomParameter<long>("finOrgID", 0);
            }
            // If either ID is missing, both are replaced by defaults, so a lone supplied value is
            // dropped.
            if (acctSystemID == 0 || finOrgID == 0)
            {
                // 取当前账簿对应的核算体系
                acctSystemID = CommonServiceHelper.GetDefaultAccountSystemID(Context);
                // 取业务主体
                if (!Context.IsMultiOrg)
                {
                    // Single-organization mode uses the current organization itself as the
                    // accounting organization.
                    finOrgID = Context.CurrentOrganizationInfo.ID;
                }
                else
                {
                    // Multi-organization mode uses the main organization that the current
                    // organization belongs to.
                    finOrgID = CommonServiceHelper.GetMainOrgIDBySubOrgID(Context, Context.CurrentOrganizationInfo.ID);
                }
            }
            Model.SetValue("FACCTSYSID", acctSystemID);
            // The accounting organization field is multi-select, so a one-element array is
            // assigned.
            Model.SetValue("FACCTORGID", new object[] { finOrgID });
            // The name field and the owner grid are refreshed here because setting values inside
            // this rule does not go through the DataChanged handling that would do it.
            View.Model.SetValue("FAcctOrgName", String.Join(";", AcctOrgNameLst));
            BindActionEntry(); //绑定单据分录体信息

        }
        #endregion

        #region 更新业务主体
        /// <summary>
        /// 取核算体系下允许该用户操作的业务对象所属的业务单元/部门/仓库/仓位/货位对应的核算组织
        /// </summary>
        /// <returns></returns>
        private string GetAcctOrgFilter()
        {
            // AcctSysID is 0 when no system is selected. The empty return makes BeforeF7Select and
            // BeforeSetItemValueByNumber cancel the lookup.
            if (AcctSysID == 0)
            {
                // 弹出未选择核算体系提示
                View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN));//请先选择核算体系
                return string.Empty;
            }
            // The two items are the ones BarItemClick uses for close and reopen, plus the item
            // also checked as view permission in OpenIOSSettleCheckForm and ShowBillInfo.
            var permissionItems = new List<string>() { "1046d14017fd45dbaff9b1fe4affe0c6", "4cc4dea42de6441ebeb21c509358d73d", "6e44119a58cb4a8e86f6c385e14a17ad" };
            // 取当前核算体系下用户具有结算权限的核算组织牵涉的业务对象对应的核算组织列表
            List<long> canSettlementAcctOrgIdLst = AccountOpenCloseServiceHelper.GetAcctOrgFilterByStratHS(base.Context,
                this.View, this.AcctSysID, true, permissionItems);
            // The organization IDs fetched above are handed to the shared helper, which builds the
            // final filter text for the lookup.
            return BaseFunction.GetAcctOrgFilterByAcctSys(this.Context, this.View, this.AcctSysID,
                permissionItems, canSettlementAcctOrgIdLst);
        }
        #endregion        

        #region 关账/反关账

        /// <summary>
        /// 操作执行前清空数据
        /// </summary>
        private void ClearResultBeforeDoAction()
        {
            // FResult is an entry field, so a running index addresses each row. Nothing happens
            // when the grid has no rows.
            DynamicObjectCollection actionDyObjCol = this.View.Model.DataObject["EntityAction"] as DynamicObjectCollection;
            if (actionDyObjCol == null || actionDyObjCol.Count <= 0)
            {
                return;
            }
            int seq = 0;
            foreach (DynamicObject obj in actionDyObjCol)
            {
                Model.SetValue("FResult", "", seq);
                seq++;
            }
        }

        /// <summary>
        /// 关账/反关账操作
        /// 1. 组合货主关账参数
        /// 2. 调用批量关账/反关账操作方法
        /// </summary>
        private void DoAction()
        {
            #region 关账/反关账操作
            // Clears the previous run's parameters, results, result column and error grids before
            // the new selection is processed. opResults must already exist, which BindActionEntry
            // ensures.
            accountParaLst.Clear();
            opResults.Clear();
            ClearResultBeforeDoAction();
            DeleteCheckResultEntity();
            DynamicObjectCollection objcol = this.View.Model.DataObject["EntityAction"] as DynamicObjectCollection;
            // Only ticked rows take part. If none are ticked, a close- or reopen-specific message
            // is shown and nothing else runs.
            List<DynamicObject> checkOrgList = objcol.Where(o => Convert.ToBoolean(o["CHECK"])).ToList();
            if (checkOrgList.Count == 0)
            {
                if (isClose)
                    this.View.ShowMessage(ResManager.LoadKDString("请选择需要关账的组织！", "003043000000346", SubSystemType.FIN));
                else
                    this.View.ShowMessage(ResManager.LoadKDString("请选择需要反关账的组织！", "003043000000349", SubSystemType.FIN));

                return;
            }
            

            DateTime closeDate = DateTime.MinValue;
            List<string> orgNums = new List<string>();
            string errMessage = string.Empty;
            AccountClosePara closepara = null;
            long ownerID = 0;

            // Permitted organizations are fetched once per run for the permission item that the
            // pressed button set.
            List<long> permissionOrgIds = GetPermissionOrgIds();

            #region  获取货主最近关账的日期
            // Last close dates for every organization, grouped by FORGID. They are used below to
            // reject close dates that do not come after the last close.
            DataTable dtLastCloseDate = CommonServiceHelper.GetOrgAcctLastCloseDate(this.Context, "", "HS");
            Dictionary<long, List<DataRow>> dictLastCloseDate = PublicFunction.GetDictInfoFromDataTableByKey<long>(dtLastCloseDate, "FORGID");
            #endregion

            #region 获取正在关账的过程中的货主子组织
            Dictionary<long, List<DynamicObject>> closingAcctBookInfo = new Dictionary<long, List<DynamicObject>>();
            // Only reopen checks for sub-organizations that are in the middle of checkout. The
            // result maps FSUBORGID to rows carrying the accounting system and organization names
            // used in the message.
            if (!isClose)
            {
                var checkOrgIdLst = new List<long>();
                foreach (DynamicObject obj in checkOrgList)
                {
                    checkOrgIdLst.Add(Convert.ToInt64(obj["StockOrgId"]));
                }
                DynamicObjectCollection closeAcctBookInfoCol = AccountOpenCloseServiceHelper.CheckSubOrgIdDoCheckOut(this.Context, checkOrgIdLst);
                closingAcctBookInfo = PublicFunction.GetDictInfoFromDynamicObjData<long>(closeAcctBookInfoCol, "FSUBORGID");
            }
            #endregion

            foreach (DynamicObject obj in checkOrgList)
            {
                // Permission is tested against the row's accounting organization, not the owner. A
                // failure adds a NotInAcctOrg result for the owner and skips the row.
                long belongOrgId = BillExtension.GetValue<long>(obj, "BLONGACCTGORGID_Id");
                if (!permissionOrgIds.Contains(belongOrgId))
                {
                    errMessage = string.Format(
                        ResManager.LoadKDString("当前用户没有{0}的权限", "003006000001933", SubSystemType.FIN),
                        operationName);
                    CreateValidateCheckResult(obj, StockOpErrType.NotInAcctOrg, errMessage);
                    continue;
                }

                // 关账日期为0001-01-01
                closeDate = BillExtension.GetValue<DateTime>(obj, "CLOSEDATEE", DateTime.MinValue);
                // A missing date reads as DateTime.MinValue. Only close requires a date; reopen
                // ignores it.
                if (closeDate == DateTime.MinValue && isClose)
                {
                    // 请选择关账日期errMessage
                    errMessage = ResManager.LoadKDString("请先录入关账日期", "003043000000556", SubSystemType.FIN);
                    CreateValidateCheckResult(obj, StockOpErrType.CheckDateError, errMessage);
                    continue;
                }

                // 关账日期为最大日期
                if (closeDate == DateTime.MaxValue.Date && isClose)
                {
                    errMessage = string.Format(
                        ResManager.LoadKDString("关账日期不能等于{0}，请修改关账日期", "003043000022358", SubSystemType.FIN),
                        DateTime.MaxValue.Date.ToShortDateString());
                    CreateValidateCheckResult(obj, StockOpErrType.CheckDateError, errMessage);
                    continue;
                }

                // 反关账，判断处于关账过程中的子组织
                if (!isClose && !ListUtils.IsEmpty(closingAcctBookInfo))
                {
                    var orgID = Convert.ToInt64(obj["StockOrgId"]);
                    if (closingAcctBookInfo.ContainsKey(orgID))
                    {
                        List<string> errMsgList = new List<string>();
                        foreach (var item in closingAcctBookInfo[orgID])
                        {
                            errMsgList.Add(string.Format(ResManager.LoadKDString("货主编码【{0}】货主名称【{1}】所在的【{2}】的【{3}】正在结账，不能进行反关账", "003043000024735", SubSystemType.FIN),
                                obj[ORM_OwnerNoKey], obj["StockOrgName"], item["FACCTSYSTEMNAME"], item["FACCTORGNAME"]));
                        }
                        CreateErrInfosCheckResult(obj, StockOpErrType.CheckDateError, errMsgList);
                        continue;
                    }
                }

                // 关账日期<=自己的最近的一次关账日期  报错
                ownerID = Convert.ToInt64(obj[ORM_OwnerIdKey]);
                // Only the first last-close row is compared. If the last close was day D, a new
                // close date of D or earlier fails and D plus one passes. Owners with no earlier
                // close pass, and reopen skips this check.
                List<DataRow> list = null;
                dictLastCloseDate.TryGetValue(ownerID, out list);
                if (list != null && list.Count > 0)
                {
                    if (isClose)
                    {
                        if (closeDate.Date <= Convert.ToDateTime(list[0]["FCLOSEDATE"]).Date)
                        {
                            errMessage = string.Format(
                                ResManager.LoadKDString("货主【{0}】当前设置的关账日期小于或等于上次关账日期", "003043000012317", SubSystemType.FIN),
                                obj[ORM_OwnerNoKey]);
                            CreateValidateCheckResult(obj, StockOpErrType.CheckDateError, errMessage);
                            continue;
                        }
                    }
                }

                // Groups owners by accounting organization. The first owner creates the parameter,
                // which already records its date, and later owners add their own dates. For
                // example, owners 11 and 12 under organization 5 give one parameter with two
                // OwnerCloseDate entries.
                closepara = accountParaLst.Where(o => o.AcctOrgId == belongOrgId).FirstOrDefault();
                if (closepara == null)
                {
                    closepara = CreateCloseParasObj(obj);
                    accountParaLst.Add(closepara);
                }
                else
                {
                    closepara.OwnerCloseDate[ownerID] = closeDate;
                }
                // Only owners that passed validation get a network lock. They are listed here by
                // owner number.
                orgNums.Add((obj[ORM_OwnerNoKey]).ToString());
                Model.SetValue("FResult", "", objcol.IndexOf(obj));
            }
            // If no parameter holds an owner, or no parameter exists because every row failed
            // validation, only the validation results are shown.
            if (!accountParaLst.Any(o => o.OwnerCloseDate.Count > 0))
            {
                ShowOpenCloseResult();
                return;
            }

            StringBuilder sb = new StringBuilder();
            // The confirmation lists every ticked row, including rows that failed validation.
            // Close shows the entered close date and reopen shows the last close date.
            if (checkOrgList.Count > 0)
            {
                if (isClose)
                {
                    sb.AppendLine(ResManager.LoadKDString("您将对以下业务组织进行关账：", "003043000021646", SubSystemType.FIN));
                }
                else
                {
                    sb.AppendLine(ResManager.LoadKDString("您将对以下业务组织进行反关账：", "003043000021647", SubSystemType.FIN));
                }
                foreach (DynamicObject item in checkOrgList)
                {
                    if (isClose)
                    {
                        sb.AppendFormat(ResManager.LoadKDString("{0}，关账日期是{1}", "003217000021650", SubSystemType.FIN), item["StockOrgName"],
                        BillExtension.GetValue<DateTime>(item, "CLOSEDATEE", DateTime.MinValue).ToShortDateString());
                    }
                    else
                    {
                        sb.AppendFormat(ResManager.LoadKDString("{0}，当前反关账日期是{1}", "003043000021651", SubSystemType.FIN), item["StockOrgName"],
                        BillExtension.GetValue<DateTime>(item, "LastCloseDate", DateTime.MinValue).ToShortDateString());

                    }
                    sb.AppendLine();
                }
                // Reopen adds a warning to the confirmation text.
                if (!isClose)
                    sb.AppendLine(Kingdee.BOS.Resource.ResManager.LoadKDString("反关账成功，再次进行关账后，需要重新进行出库成本核算/成本计算才能进行结账", "003043000022205", SubSystemType.FIN));
                sb.AppendLine(ResManager.LoadKDString("是否继续？", "003043000021640", SubSystemType.FIN));
            }
            if (string.IsNullOrWhiteSpace(sb.ToString()))
            {
                return;
            }
            // 按钮变灰
            this.CloseBtnCtrl(false);
            // Buttons are disabled before the prompt. They are re-enabled on No, on a lock
            // failure, on a start-up exception, or in AsyncCallback after the batch.
            this.View.ShowWarnningMessage(sb.ToString(), "", MessageBoxOptions.YesNo, resultData =>
            {
                if (resultData == MessageBoxResult.Yes)
                {
                    // Locks every valid owner number. Null means a lock could not be taken, and
                    // NetMutex has already released the locks it did take.
                    _netResults = this.NetMutex(orgNums, _netResults);
                    if (_netResults == null)
                    {
                        this.CloseBtnCtrl(true);
                        return;
                    }
                    try
                    {
                        // The batch is queued from inside this progress-bar branch. Starting the
                        // bar begins the polling that drives OnQueryProgressValue.
                        if (this.View.LayoutInfo.GetAppearance("FCloseProgressBar") != null)
                        {
                            ProgressBar view = this.View.GetControl<ProgressBar>("FCloseProgressBar");
                            CommonBusinessUtils.HideProgressBarPanel(this.View, "FPanelProgress", 86);
                            if (view != null)
                            {
                                view.Start(5);
                                view.InvokeControlMethod("SetCurrentValue", 0);
                                view.SetFoldingStyle(true);
                                view.Visible = true;
                                this._processRate = 0;

                                // BatchOpenCloseAccount runs on a background worker, and
                                // AsyncCallback receives its outcome. The rate is set to 50 right
                                // after queuing, so the bar jumps to half.
                                MainWorker.QuequeTask(this.Context, new Action(this.BatchOpenCloseAccount),
                                    result => this.AsyncCallback(result));
                                _processRate = 50;
                            }
                        }
                    }
                    catch (KDException exc)
                    {
                        // If starting fails, the locks are released and the buttons restored
                        // before the message is thrown again as a new exception.
                        NetworkCtrlServiceHelper.BatchCommitNetCtrl(this.Context, _netResults);
                        CloseBtnCtrl(true);
                        throw new KDException("", exc.Message);
                    }
                }
                else
                {
                    // 恢复按钮
                    this.CloseBtnCtrl(true);
                }
            });
            #endregion
        }

        /// <summary>
        /// 创建货主关账参数类对象
        /// </summary>
        private AccountClosePara CreateCloseParasObj(DynamicObject obj)
        {
            // Builds the parameter from one owner row. Negative-stock checking starts off and the
            // draft and stock-count checks start on, and the user's personal parameters can then
            // override them.
            long belongOrgId = BillExtension.GetValue<long>(obj, "BLONGACCTGORGID_Id");
            DateTime closeDate = BillExtension.GetValue<DateTime>(obj, "CLOSEDATEE", DateTime.MinValue);
            long ownerId = Convert.ToInt64(obj[ORM_OwnerIdKey]);

            AccountClosePara closepara = new AccountClosePara();
            closepara.Context = this.Context;
            closepara.AcctSysId = this.AcctSysID;
            closepara.AcctOrgId = belongOrgId;
            closepara.IsClose = this.isClose;
            closepara.IsCheckMinStock = false;
            closepara.StkDraftBillCheck = true;
            closepara.CheckStkCountBillAudit = true;
            closepara.OwnerCloseDate[ownerId] = closeDate;

            // Personal parameters are read for the current user and this form's ID from the
            // user-parameter form that OnInitialize registered.
            FormMetadata formMetadata = MetaDataServiceHelper.Load(this.Context, "HS_AccountUserParaSetting", true) as FormMetadata;
            if (formMetadata != null)
            {
                DynamicObject userPara = UserParamterServiceHelper.Load(this.Context, formMetadata.BusinessInfo, this.Context.UserId, View.BusinessInfo.GetForm().Id, "UserParameter");//获取个人参数
                // Each property is tested before it is read, so a stored parameter that lacks it
                // keeps the default. The three Ignore flags are inverted, so FIgnoreMinusErr true
                // turns IsCheckMinStock off. CheckUnAuditPayBill, CheckAPClose and
                // NOCHECKCMATERIAL are copied as they are.
                if (userPara != null && userPara.DynamicObjectType.Properties.ContainsKey("FIgnoreParaPlugIn"))
                {
                    //责任人盘点单未审核校验
                    closepara.CheckStkCountBillAudit = !Convert.ToBoolean(userPara["FIgnoreParaPlugIn"]);
                }
                if (userPara != null && userPara.DynamicObjectType.Properties.ContainsKey("FIgnoreMinusErr"))
                {
                    //个人参数配置项：忽略负库存校验
                    closepara.IsCheckMinStock = !Convert.ToBoolean(userPara["FIgnoreMinusErr"]);
                }
                if (userPara != null && userPara.DynamicObjectType.Properties.ContainsKey("FIgnoreDraftBill"))
                {
                    //个人参数配置项：暂存单据校验
                    closepara.StkDraftBillCheck = !Convert.ToBoolean(userPara["FIgnoreDraftBill"]);
                }
                if (userPara != null && userPara.DynamicObjectType.Properties.ContainsKey("CheckUnAuditPayBill"))
                {
                    //个人参数配置项：未审核应付单校验
                    closepara.CheckUnAuditPayBill = Convert.ToBoolean(userPara["CheckUnAuditPayBill"]);
                }
                if (userPara != null && userPara.DynamicObjectType.Properties.ContainsKey("CheckAPClose"))
                {
                    //个人参数配置项：应付未结账
                    closepara.CheckAPClose = Convert.ToBoolean(userPara["CheckAPClose"]);
                }
                if (userPara != null && userPara.DynamicObjectType.Properties.ContainsKey("NOCHECKCMATERIAL"))
                {
                    //个人参数配置项：不检查物料的负库存
                    closepara.CheckNptAcctMinus = Convert.ToBoolean(userPara["NOCHECKCMATERIAL"]);
                }
            }

            return closepara;
        }

        /// <summary>
        /// 创建权限验证结果集
        /// </summary>
        /// <param name="obj">验证的数据对象</param>
        /// <param name="errType">错误类型</param>
        /// <param name="errMsg">错误消息</param>
        private void CreateValidateCheckResult(DynamicObject obj, StockOpErrType errType, string errMsg)
        {
            // Records a validation failure as a failed owner result holding one error. The owner
            // ID and number are copied so display and export can match it by StockOrgID.
            OperateErrorInfo errInfo = new OperateErrorInfo();
            errInfo.ErrMsg = errMsg;
            errInfo.ErrType = (int)errType;
            this.opResults.Add(new StockOrgOperateResult
            {
                ErrInfo = new List<OperateErrorInfo>() { errInfo },
                OperateSuccess = false,
                StockOrgDesc = BillExtension.GetValue<string>(obj, "StockOrgDesc"),
                StockOrgID = BillExtension.GetValue<long>(obj, ORM_OwnerIdKey),
                StockOrgName = BillExtension.GetValue<string>(obj, "StockOrgName"),
                StockOrgNumber = BillExtension.GetValue<string>(obj, ORM_OwnerNoKey)
            });
        }

        /// <summary>
        /// 创建多条错误信息的验证结果集
        /// </summary>
        /// <param name="obj">验证的数据对象</param>
        /// <param name="errType">错误类型</param>
        /// <param name="errMsgList">错误消息列表</param>
        private void CreateErrInfosCheckResult(DynamicObject obj, StockOpErrType errType, List<string> errMsgList)
        {
            // Same as CreateValidateCheckResult but keeps one error entry per message, all of the
            // same type.
            List<OperateErrorInfo> errInfos = new List<OperateErrorInfo>();
            foreach (var item in errMsgList)
            {
                OperateErrorInfo errInfo = new OperateErrorInfo();
                errInfo.ErrMsg = item;
                errInfo.ErrType = (int)errType;
                errInfos.Add(errInfo);
            }
            this.opResults.Add(new StockOrgOperateResult
            {
                ErrInfo = errInfos,
                OperateSuccess = false,
                StockOrgDesc = BillExtension.GetValue<string>(obj, "StockOrgDesc"),
                StockOrgID = BillExtension.GetValue<long>(obj, ORM_OwnerIdKey),
                StockOrgName = BillExtension.GetValue<string>(obj, "StockOrgName"),
                StockOrgNumber = BillExtension.GetValue<string>(obj, ORM_OwnerNoKey)
            });
        }

        /// <summary>
        /// 异步执行完成的回调处理
        /// </summary>
        /// <param name="result">异步执行的结果对象</param>
        private void AsyncCallback(AsynResult result)
        {
            // Setting 100 lets the next poll hide the progress bar. On failure the exception is
            // logged and its message, inner exception and stack trace are shown together.
            this._processRate = 100;
            if (!result.Success && result.Exception != null)
            {
                LoggerWithContext.Error(this.Context, LogSubSystem.SCM.ToString(), ResManager.LoadKDString("存货核算关账", "003043000014844", SubSystemType.FIN), result.Exception);
                string errmsg = result.Exception.Message + result.Exception.InnerException + result.Exception.StackTrace;
                View.ShowErrMessage(errmsg);
            }
            // Runs whether or not the batch failed: buttons come back and the locks taken in
            // DoAction are released.
            this.CloseBtnCtrl(true);
            NetworkCtrlServiceHelper.BatchCommitNetCtrl(this.Context, this._netResults);
            this._netResults = null;
        }

        /// <summary>
        /// 调用批量关账/反关账操作方法，将成果加入列表并展示
        /// </summary>
        private void BatchOpenCloseAccount()
        {
            DynamicObjectCollection objcol = this.View.Model.DataObject["EntityAction"] as DynamicObjectCollection;

            // Permission is checked again on the worker, and parameters whose accounting
            // organization is no longer permitted are skipped.
            List<long> permissionOrgIds = GetPermissionOrgIds();

            foreach (AccountClosePara closePara in accountParaLst)
            {
                if (!permissionOrgIds.Contains(closePara.AcctOrgId))
                {
                    continue;
                }
                // Parameters with no owners are not sent to the service.
                if (closePara.OwnerCloseDate.Count != 0)//关账及反关账货主从货主关账列表勾选时才进行关账/反关账操作
                {
                    // Service results are appended to any validation failures already in
                    // opResults. The transaction IDs of all results so far are then recorded.
                    opResults.AddRange(AccountOpenCloseServiceHelper.OpenCloseAccount(closePara));
                    #region 记录关账事务流水号
                    SetTransId(opResults);
                    #endregion
                }
            }
            // Shows results once, after every parameter has been processed.
            ShowOpenCloseResult();
        }

        /// <summary>
        /// 批量获取互斥网控信息
        /// </summary>
        /// <param name="orgNums">需要进行网控的组织编码集合</param>
        /// <param name="netResults">已执行过的网控信息</param>
        /// <returns>网控执行结果</returns>
        private List<NetworkCtrlResult> NetMutex(List<string> orgNums, List<NetworkCtrlResult> netResults)
        {

            // Takes one business-operation mutex per owner number. The key joins this class name
            // with the number, so each owner gets its own lock object. On the first refusal, the
            // locks taken so far are released, a warning is shown and null is returned. A null or
            // empty list also returns null.
            if (orgNums != null && orgNums.Count > 0)
            {
                NetworkCtrlObject netCtrl = null;
                for (int i = 0; i < orgNums.Count; i++)
                {
                    LocaleValue bizName = new LocaleValue(ResManager.LoadKDString("存货核算关账", "003043000014844", SubSystemType.FIN), base.Context.UserLocale.LCID);//存货核算关账
                    LocaleValue closeFormName = this.View.BusinessInfo.GetForm().Name;

                    netCtrl = NetworkCtrlServiceHelper.AddNetCtrlObj(this.Context, bizName, this.GetType().Name, this.GetType().Name + orgNums[i], NetworkCtrlType.BusinessObjOperateMutex, null, " ", true, true);
                    NetworkCtrlServiceHelper.AddMutexNetCtrlObj(this.Context, netCtrl.Id, netCtrl.Id);

                    // 如果有互斥之前的网控，net 控制执行
                    NetWorkRunTimeParam para = new NetWorkRunTimeParam();
                    // The description reads like "form-operation-label(number)", with the owner
                    // number in the brackets.
                    LocaleValue operateName = new LocaleValue(operationName, base.Context.UserLocale.LCID);
                    para.BillName = closeFormName;
                    para.OperationName = operateName;
                    string orgNum = ResManager.LoadKDString("组织编码", "003043000022604", SubSystemType.FIN);
                    para.OperationDesc = string.Format("{0}-{1}-{2}({3})", closeFormName.ToString(), operationName, orgNum, orgNums[i]);
                    NetworkCtrlResult result = NetworkCtrlServiceHelper.BeginNetCtrl(this.Context, netCtrl, para);
                    if (result.StartSuccess)
                    {
                        if (netResults == null)
                        {
                            netResults = new List<NetworkCtrlResult>();
                        }
                        netResults.Add(result);
                    }
                    else
                    {
                        if (netResults != null)
                        {
                            NetworkCtrlServiceHelper.BatchCommitNetCtrl(this.Context, netResults);
                        }
                        View.ShowWarnningMessage(result.Message);
                        return null;
                    }
                }
                return netResults;
            }
            return null;
        }

        /// <summary>
        /// 对当前货主进行操作
        /// 对此业务组织的所有具有关账会计分录的货主进行关账或反关账操作
        /// </summary>
        private void DoSingleAction()
        {
            // Re-runs close or reopen for the first ticked owner, with one check turned off as
            // chosen by the selected error category. It runs synchronously under its own lock.
            List<long> permissionOrgIds = GetPermissionOrgIds();

            // 取选中的货主单据体行
            DynamicObjectCollection ownerList = this.View.Model.DataObject["EntityAction"] as DynamicObjectCollection;
            DynamicObject ownerObj = ownerList.Where(o => Convert.ToBoolean(o["Check"])).FirstOrDefault();

            if (ownerObj == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择一个货主来执行继续关账！", "003043000014845", SubSystemType.FIN));
                return;
            }

            int seq = ownerList.IndexOf(ownerObj);

            long belongOrgId = BillExtension.GetValue<long>(ownerList[seq], "BLONGACCTGORGID_Id");
            DateTime closeDate = BillExtension.GetValue<DateTime>(ownerList[seq], "CLOSEDATEE", DateTime.MinValue);
            var OwnerID = Convert.ToInt64(ownerList[seq][ORM_OwnerIdKey]);

            // Previous results are cleared, so afterwards only this owner's outcome is shown.
            if (opResults != null)
            {
                opResults.Clear();
            }

            // Without permission the run stops and the now-empty results are shown.
            if (!permissionOrgIds.Contains(belongOrgId))
            {
                this.ShowOpenCloseResult();
                return;
            }

            // Reuses the accounting organization's parameter from the last DoAction and updates
            // this owner's date. That parameter may still hold other owners of the same
            // organization, and they are sent along. A new parameter made here is not added to
            // accountParaLst.
            AccountClosePara closepara = accountParaLst.Where(o => o.AcctOrgId == belongOrgId).FirstOrDefault();
            if (closepara == null)
            {
                closepara = CreateCloseParasObj(ownerList[seq]);
            }
            else
            {
                closepara.OwnerCloseDate[OwnerID] = closeDate;
            }

            if (_orgCheckMinusDict == null)
            {
                _orgCheckMinusDict = new Dictionary<long, bool>();
            }
            if (_orgCheckStkCountBillAuditErrDict == null)
            {
                _orgCheckStkCountBillAuditErrDict = new Dictionary<long, bool>();
            }
            if (_orgCheckStkDraftBillErrDict == null)
            {
                _orgCheckStkDraftBillErrDict = new Dictionary<long, bool>();
            }
            // The selected category turns off its own check and stores that per owner. The other
            // two checks are taken from the dictionaries when recorded. For example, ignoring
            // negative stock and then draft bills leaves both checks off on the second run.
            StockOpErrType errType = GetCurErrType();
            if (errType == StockOpErrType.MinusBalance)
            {
                closepara.IsCheckMinStock = false;
                _orgCheckMinusDict[OwnerID] = false;
                if (_orgCheckStkDraftBillErrDict.ContainsKey(OwnerID))
                {
                    closepara.StkDraftBillCheck = _orgCheckStkDraftBillErrDict[OwnerID];
                }
                if (_orgCheckStkCountBillAuditErrDict.ContainsKey(OwnerID))
                {
                    closepara.CheckStkCountBillAudit = _orgCheckStkCountBillAuditErrDict[OwnerID];
                }
            }
            if (errType == StockOpErrType.NotAuditStkBill)
            {
                closepara.CheckStkCountBillAudit = false;
                _orgCheckStkCountBillAuditErrDict[OwnerID] = false;
                if (_orgCheckMinusDict.ContainsKey(OwnerID))
                {
                    closepara.IsCheckMinStock = _orgCheckMinusDict[OwnerID];
                }
                if (_orgCheckStkDraftBillErrDict.ContainsKey(OwnerID))
                {
                    closepara.StkDraftBillCheck = _orgCheckStkDraftBillErrDict[OwnerID];
                }
            }
            if (errType == StockOpErrType.StkBillDraft)
            {
                closepara.StkDraftBillCheck = false;
                _orgCheckStkDraftBillErrDict[OwnerID] = false;
                if (_orgCheckMinusDict.ContainsKey(OwnerID))
                {
                    closepara.IsCheckMinStock = _orgCheckMinusDict[OwnerID];
                }
                if (_orgCheckStkCountBillAuditErrDict.ContainsKey(OwnerID))
                {
                    closepara.CheckStkCountBillAudit = _orgCheckStkCountBillAuditErrDict[OwnerID];
                }
            }
            // Locks only this owner's number, so other owners can be processed elsewhere
            // meanwhile.
            var orgNums = new List<string>() { ((Object)ownerList[seq][ORM_OwnerNoKey]).ToString() };
            Model.SetValue("FResult", "", seq);
            List<NetworkCtrlResult> netResults = null;
            netResults = this.NetMutex(orgNums, netResults);
            if (netResults != null)
            {
                try
                {
                    opResults.AddRange(AccountOpenCloseServiceHelper.OpenCloseAccount(closepara));
                    ShowOpenCloseResult();
                }
                catch (KDException exc)
                {
                    throw new KDException("", exc.Message);
                }
                finally
                {
                    // 恢复网控
                    NetworkCtrlServiceHelper.BatchCommitNetCtrl(this.Context, netResults);
                    // The finally block releases the lock whether the service succeeded or threw.
                    netResults = null;
                }
            }
        }

        /// <summary>
        /// 单据体显示对应的错误信息
        /// </summary>
        private void ShowErrorInfo()
        {
            // The selected action row fixes the owner whose categories and details are shown next.
            int seq = Model.GetEntryCurrentRowIndex(ActionEntityKey);
            _curStockOrgId = Convert.ToInt64(Model.GetValue(OwnerIdKey, seq));


            // 根据组织显示关联的错误分录
            ShowErrTypeInfo();
            ShowDetailErrMsg();
        }

        /// <summary>
        /// 显示关账反关账结果
        /// </summary>
        private void ShowOpenCloseResult()
        {
            // Updates the result column and flags before the error grids are rebuilt for the
            // selected row.
            UpdateSuccessFlag();
            ShowErrorInfo();
        }

        /// <summary>
        /// 显示选中菜单对应的当前业务组织错误信息
        /// </summary>
        private void ShowDetailErrMsg()
        {
            if (opResults.Count == 0)
                return;
            // 错误类型
            int errSeq = Model.GetEntryCurrentRowIndex(ErrTypeEntityKey);
            // Nothing is shown when there are no results or no category row is selected.
            object errTypeObj = Model.GetValue("FErrorType", errSeq);
            if (errTypeObj == null)
                return;

            // Picks the owner's result with the most errors, because validation and the service
            // can each add one.
            StockOrgOperateResult opResult = opResults.Where(p => p.StockOrgID == _curStockOrgId)
               .OrderByDescending(p => p.ErrInfo.Count).FirstOrDefault();

            // The three entry grids are refreshed first. ShowErrGrid then opens the lower panel if
            // any result failed, and the visibility of the detail grids is set last.
            StockOpErrType errType = GetCurErrType();
            RefreshErrEntity(opResult, errType);
            RefreshStockCountErrEntity(opResult, errType);
            RefreshStkDraftErrEntity(opResult, errType);
            this.ShowErrGrid();
            RefreshMinusEntry(opResult, errType);

            ShowHideErrTabDetail(opResult, errType);
        }

        /// <summary>
        /// Returns the category of the selected error-type row by parsing the stored FErrorType
        /// value as StockOpErrType. It returns Success when no value is selected.
        /// </summary>
        private StockOpErrType GetCurErrType()
        {
            int seq = Model.GetEntryCurrentRowIndex(ActionEntityKey);
            long curStockOrgId = Convert.ToInt64(Model.GetValue(OwnerIdKey, seq));

            // 错误类型
            int errSeq = Model.GetEntryCurrentRowIndex(ErrTypeEntityKey);
            object errTypeObj = Model.GetValue("FErrorType", errSeq);

            StockOpErrType errType = StockOpErrType.Success;
            if (errTypeObj == null)
                return errType;

            StockOrgOperateResult opResult = opResults.Where(p => p.StockOrgID == curStockOrgId).FirstOrDefault();
            Enum.TryParse<StockOpErrType>(errTypeObj.ToString(), out errType);
            return errType;
        }


        /// <summary>
        /// 清空错误分录的值
        /// </summary>
        private void ClearErrDetailEntityData()
        {
            // Clears the general detail grid, hides all detail grids and redraws the category
            // grid.
            ClearEntity(ErrDetailEntityKey);
            ShowHideErrTabDetail(null, StockOpErrType.Success);
            this.View.UpdateView(ErrTypeEntityKey);
        }

        /// <summary>
        /// 根据当前业务组织显示错误信息
        /// </summary>
        private void ShowErrTypeInfo()
        {
            // The category grid is rebuilt from scratch for the selected owner each time.
            Entity errEntity = this.View.BusinessInfo.GetEntryEntity(ErrTypeEntityKey);
            DynamicObjectType errDyObjType = errEntity.DynamicObjectType;
            DynamicObjectCollection errCol = Model.GetEntityDataObject(errEntity);
            errCol.Clear();

            if (opResults == null || opResults.Count() < 1)
            {
                ClearErrDetailEntityData();
                return;
            }

            int seq = Model.GetEntryCurrentRowIndex(ActionEntityKey);
            long curStockOrgId = Convert.ToInt64(Model.GetValue(OwnerIdKey, seq));

            StockOrgOperateResult opResult = opResults.Where(p => p.StockOrgID == curStockOrgId)
               .OrderByDescending(p => p.ErrInfo.Count).FirstOrDefault();
            // 选中行没有错误分类
            if (opResult == null || opResult.OperateSuccess)
            {
                ClearErrDetailEntityData();
                return;
            }

            // All errors whose type number is below InvBillAuditErr are merged into one
            // UnNormalOperation category, which depends on the enum's numeric order.
            if (opResult.ErrInfo != null)
            {
                // 非异常业务类型
                if (opResult.ErrInfo.Exists(p => p.ErrType < Convert.ToInt32(StockOpErrType.InvBillAuditErr)))
                {
                    DynamicObject errDyObj = new DynamicObject(errDyObjType);
                    errDyObj["ErrorType"] = StockOpErrType.UnNormalOperation;
                    errDyObj["ErrTypeName"] = string.Format(
                        ResManager.LoadKDString("当前组织状态不符合{0}操作条件", "003043000000355", SubSystemType.FIN),
                        isClose ? ResManager.LoadKDString("关账", "003043000000553", SubSystemType.FIN) : ResManager.LoadKDString("反关账", "003043000000550", SubSystemType.FIN));
                    errCol.Add(errDyObj);
                }
            }

            // 有未审核的库存单据
            if (!ListUtils.IsEmpty(opResult.ErrInfo))
            {
                // Each error type present adds at most one category row, however many messages it
                // has.
                if (opResult.ErrInfo.Exists(p => p.ErrType == Convert.ToInt32(StockOpErrType.InvBillAuditErr)))
                {
                    DynamicObject errDyObj = new DynamicObject(errDyObjType);
                    errDyObj["ErrorType"] = StockOpErrType.InvBillAuditErr;
                    errDyObj["ErrTypeName"] = ResManager.LoadKDString("当前组织存在未审核的库存单据", "003043000000358", SubSystemType.FIN);
                    errCol.Add(errDyObj);
                }

                if (opResult.ErrInfo.Exists(p => p.ErrType == Convert.ToInt32(StockOpErrType.PayBillAuditErr)))
                {
                    DynamicObject errDyObj = new DynamicObject(errDyObjType);
                    errDyObj["ErrorType"] = StockOpErrType.PayBillAuditErr;
                    errDyObj["ErrTypeName"] = ResManager.LoadKDString("当前组织存在未审核的应付单据", "003043000021657", SubSystemType.FIN);
                    errCol.Add(errDyObj);
                }
            }

            // 权限验证不通过
            if (opResult.ErrInfo != null)
            {
                // Permission failures added by DoAction appear under this category.
                if (opResult.ErrInfo.Exists(p => p.ErrType == Convert.ToInt32(StockOpErrType.NotInAcctOrg)))
                {
                    DynamicObject errDyObj = new DynamicObject(errDyObjType);
                    errDyObj["ErrorType"] = StockOpErrType.NotInAcctOrg;
                    errDyObj["ErrTypeName"] = ResManager.LoadKDString("权限验证不通过", "003043000011874", SubSystemType.FIN);
                    errCol.Add(errDyObj);
                }
            }

            // 负库存
            if (opResult.MinusErrObject != null)
            {
                // A negative-stock category appears whenever the service returned a
                // MinusErrObject.
                DynamicObject errDyObj = new DynamicObject(errDyObjType);
                errDyObj["ErrorType"] = StockOpErrType.MinusBalance;
                errDyObj["ErrTypeName"] = string.Format(
                    ResManager.LoadKDString("当前组织存在异常库存数据", "003043000000361", SubSystemType.FIN));
                errCol.Add(errDyObj);
            }

            // 未审核盘点单
            if (opResult.StkCountBillAuditErrInfo != null)
            {
                // This category appears when the stock-count list is non-null, even if it is
                // empty. The draft category below requires at least one entry.
                DynamicObject errDyObj = new DynamicObject(errDyObjType);
                errDyObj["ErrorType"] = StockOpErrType.NotAuditStkBill;
                errDyObj["ErrTypeName"] = string.Format(
                    ResManager.LoadKDString("当前组织存在未审核的盘点单据", "003043000018728", SubSystemType.FIN));
                errCol.Add(errDyObj);
            }

            // 暂存单据
            if (opResult.StkBillDraftErrInfo != null && opResult.StkBillDraftErrInfo.Count > 0)
            {
                DynamicObject errDyObj = new DynamicObject(errDyObjType);
                errDyObj["ErrorType"] = StockOpErrType.StkBillDraft;
                errDyObj["ErrTypeName"] = string.Format(
                    ResManager.LoadKDString("当前组织存在暂存的单据", "003043000025167", SubSystemType.FIN));
                errCol.Add(errDyObj);
            }

            //寄售出库数量与应收数量检查
            if (opResult.ErrInfo != null)
            {
                // Consignment quantity errors form their own category.
                if (opResult.ErrInfo.Exists(p => p.ErrType == Convert.ToInt32(StockOpErrType.ConsignmentOutPut)))
                {
                    DynamicObject errDyObj = new DynamicObject(errDyObjType);
                    errDyObj["ErrorType"] = StockOpErrType.ConsignmentOutPut;
                    errDyObj["ErrTypeName"] = ResManager.LoadKDString("寄售出库数量与应收数量检查", "003043000024882", SubSystemType.FIN);
                    errCol.Add(errDyObj);
                }
            }

            //应付未结账
            if (opResult.ErrInfo != null)
            {
                // Accounts-payable not checked out also forms its own category.
                if (opResult.ErrInfo.Exists(p => p.ErrType == Convert.ToInt32(StockOpErrType.APNotCheckOut)))
                {
                    DynamicObject errDyObj = new DynamicObject(errDyObjType);
                    errDyObj["ErrorType"] = StockOpErrType.APNotCheckOut;
                    errDyObj["ErrTypeName"] = ResManager.LoadKDString("应付未结账不允许关账", "003043000028298", SubSystemType.FIN);
                    errCol.Add(errDyObj);
                }
            }
            View.UpdateView(ErrTypeEntityKey);
            // Focusing the first row lets a following ShowDetailErrMsg read the first category.
            View.SetEntityFocusRow(ErrTypeEntityKey, 0);
        }


        /// <summary>
        /// 清除分录值
        /// </summary>
        /// <param name="entityKey"></param>
        private void ClearEntity(string entityKey)
        {
            Entity entity = this.View.BusinessInfo.GetEntryEntity(entityKey);
            DynamicObjectType dyObjType = entity.DynamicObjectType;
            DynamicObjectCollection collection = Model.GetEntityDataObject(entity);

            // 清除数据
            collection.Clear();
            // Redrawn so the grid shows the cleared collection.
            View.UpdateView(entityKey);
        }

        /// <summary>
        /// Makes exactly one of the four detail grids visible. Any other key leaves visibility
        /// unchanged.
        /// </summary>
        private void VisibleEntity(string entityKey)
        {
            switch (entityKey)
            {
                case MinusEntityKey:
                    View.GetControl<EntryGrid>(StockCountBillAuditEntityKey).Visible = false;
                    View.GetControl<EntryGrid>(StkDraftBillEntry).Visible = false;
                    View.GetControl<EntryGrid>(ErrDetailEntityKey).Visible = false;
                    View.GetControl<EntryGrid>(MinusEntityKey).Visible = true;
                    break;
                case ErrDetailEntityKey:
                    View.GetControl<EntryGrid>(StockCountBillAuditEntityKey).Visible = false;
                    View.GetControl<EntryGrid>(StkDraftBillEntry).Visible = false;
                    View.GetControl<EntryGrid>(ErrDetailEntityKey).Visible = true;
                    View.GetControl<EntryGrid>(MinusEntityKey).Visible = false;
                    break;
                case StockCountBillAuditEntityKey:
                    View.GetControl<EntryGrid>(StockCountBillAuditEntityKey).Visible = true;
                    View.GetControl<EntryGrid>(StkDraftBillEntry).Visible = false;
                    View.GetControl<EntryGrid>(ErrDetailEntityKey).Visible = false;
                    View.GetControl<EntryGrid>(MinusEntityKey).Visible = false;
                    break;
                case StkDraftBillEntry:
                    View.GetControl<EntryGrid>(StockCountBillAuditEntityKey).Visible = false;
                    View.GetControl<EntryGrid>(StkDraftBillEntry).Visible = true;
                    View.GetControl<EntryGrid>(ErrDetailEntityKey).Visible = false;
                    View.GetControl<EntryGrid>(MinusEntityKey).Visible = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Hides all four detail grids. It is used when there is no error category to show.
        /// </summary>
        private void HideEntity()
        {
            View.GetControl<EntryGrid>(StockCountBillAuditEntityKey).Visible = false;
            View.GetControl<EntryGrid>(StkDraftBillEntry).Visible = false;
            View.GetControl<EntryGrid>(ErrDetailEntityKey).Visible = false;
            View.GetControl<EntryGrid>(MinusEntityKey).Visible = false;
        }

        /// <summary>
        /// 显示隐藏错误信息中的具体单据分录
        /// </summary>
        private void ShowHideErrTabDetail(StockOrgOperateResult opResult, StockOpErrType errType)
        {
            // Buttons are reset to disabled or hidden first, and only the category chosen below
            // turns its own buttons back on.
            if (errType == StockOpErrType.Success)
                HideEntity();
            View.GetBarItem(MinusEntityKey, "tbIgnoreMinus").Enabled = false;
            View.GetBarItem(StockCountBillAuditEntityKey, "tbIgnoreStkBillAudit").Enabled = false;
            View.GetBarItem(StkDraftBillEntry, "tbIgnoreStkBillDraft").Enabled = false;
            View.GetBarItem(ErrDetailEntityKey, "tbShowBill").Visible = false;
            View.GetBarItem(StkDraftBillEntry, "tbShowBillStkBillDraft").Visible = false;
            View.GetBarItem(StockCountBillAuditEntityKey, "tbShowBillStkBillAudit").Visible = false;
           
            switch (errType)
            {
                case StockOpErrType.MinusBalance:
                    VisibleEntity(MinusEntityKey);
                    // The ignore button is enabled, and the message column hidden, only when
                    // MinusErrObject's ErrType is 1. Otherwise the column is shown and ignoring is
                    // not offered.
                    if (opResult != null && opResult.MinusErrObject != null && Convert.ToInt32(opResult.MinusErrObject["ErrType"]) == 1)
                    {
                        View.StyleManager.SetVisible("FErrMessage", "ErrTypeHide", false);
                        View.GetBarItem(MinusEntityKey, "tbIgnoreMinus").Enabled = true;
                    }
                    else
                    {
                        View.StyleManager.SetVisible("FErrMessage", "ErrTypeHide", true);
                    }
                    break;
                case StockOpErrType.NotAuditStkBill:
                    VisibleEntity(StockCountBillAuditEntityKey);
                    if (opResult != null && opResult.StkCountBillAuditErrInfo != null && opResult.StkCountBillAuditErrInfo.Count > 0)
                    {
                        View.GetBarItem(StockCountBillAuditEntityKey, "tbIgnoreStkBillAudit").Enabled = true;
                        // Show-bill is offered only when some entry has both an object type and a
                        // key ID, because ShowBillInfo needs both to open a bill.
                        var orgErrObjs = opResult.StkCountBillAuditErrInfo.Where(p => !string.IsNullOrEmpty(Convert.ToString(p.ErrObjType)) && !string.IsNullOrEmpty(Convert.ToString(p.ErrObjKeyID))).ToList();
                        //可跳转的错误分录
                        if (orgErrObjs != null && orgErrObjs.Count() > 0)
                        {
                            View.GetBarItem(StockCountBillAuditEntityKey, "tbShowBillStkBillAudit").Visible = true;
                        }
                    }
                    break;
                case StockOpErrType.StkBillDraft:
                    VisibleEntity(StkDraftBillEntry);
                    if (opResult != null && opResult.StkBillDraftErrInfo != null && opResult.StkBillDraftErrInfo.Count > 0)
                    {
                        View.GetBarItem(StkDraftBillEntry, "tbIgnoreStkBillDraft").Enabled = true;
                        View.GetBarItem(StkDraftBillEntry, "tbShowBillStkBillDraft").Visible = true;
                    }
                    break;
                default:
                    // Other categories use the general grid. Show-bill requires at least one error
                    // of this type and at least one error of any type that carries a bill
                    // reference.
                    VisibleEntity(ErrDetailEntityKey);
                    if (opResult != null && opResult.ErrInfo != null)
                    {
                        if (opResult.ErrInfo.Where(p => p.ErrType == (int)errType).ToList().Count() > 0)
                        {
                            var orgErrObjs = opResult.ErrInfo.Where(p => !string.IsNullOrEmpty(Convert.ToString(p.ErrObjType)) && !string.IsNullOrEmpty(Convert.ToString(p.ErrObjKeyID))).ToList();
                            //可跳转的错误分录
                            if (orgErrObjs != null && orgErrObjs.Count() > 0)
                            {
                                View.GetBarItem(ErrDetailEntityKey, "tbShowBill").Visible = true;
                            }
                        }
                    }
                    break;
            }
            // Redraws the splitter that holds the detail grids.
            View.UpdateView("FSpliteErr");
        }

        /// <summary>
        /// 更新当前行的成功状态
        /// </summary>
        private void UpdateSuccessFlag()
        {
            // Writes outcome columns only for ticked rows that have a result. Last close dates are
            // reloaded so a successful close shows its new date.
            if (opResults.Count() == 0)
                return;

            DataTable dt = CommonServiceHelper.GetOrgAcctLastCloseDate(this.Context, "", "HS");
            int count = this.Model.GetEntryRowCount(ActionEntityKey);
            DynamicObjectCollection actionDyObjCol = this.View.Model.DataObject["EntityAction"] as DynamicObjectCollection;

            List<DynamicObject> checkOrgList = actionDyObjCol.Where(o => Convert.ToBoolean(o["Check"])).ToList();
            long orgId = 0;
            StockOrgOperateResult opResult;
            DataRow[] rows;
            // 字段属性是单据体属性，不论什么地方，都用索引赋值
            int index = 0;
            foreach (DynamicObject item in checkOrgList)
            {
                orgId = Convert.ToInt64(item[ORM_OwnerIdKey]);
                // Same choice as the display code: the result with the most errors for this owner.
                opResult = opResults.OrderByDescending(p => p.ErrInfo.Count).Where(a => a.StockOrgID == orgId)
                    .FirstOrDefault();
                if (opResult != null)
                {
                    rows = dt.Select(string.Format("FORGID={0}", orgId));
                    index = actionDyObjCol.IndexOf(item);
                    // Cleared first so a reopen that removed the last close shows nothing instead
                    // of the old date.
                    View.Model.SetValue("FLastCloseDate", "", index);//刷新关账日期显示，每次运行需要清空再设置值
                    if (rows.Count() > 0)
                    {
                        View.Model.SetValue("FLastCloseDate", rows[0]["FCLOSEDATE"], index);
                    }
                    Model.SetValue("FResult", opResult.OperateSuccess ? ResManager.LoadKDString("成功", "003043000000562", SubSystemType.FIN) : ResManager.LoadKDString("失败", "003043000000565", SubSystemType.FIN), index);
                    Model.SetValue("FRetFlag", opResult.OperateSuccess, index);
                    if (opResult.OperateSuccess)
                    {
                        // Success drops the owner's ignore flags, so a later DoSingleAction starts
                        // again from the user-parameter defaults.
                        if (_orgCheckMinusDict != null && _orgCheckMinusDict.ContainsKey(orgId))
                        {
                            _orgCheckMinusDict.Remove(orgId);
                        }
                        if (_orgCheckStkCountBillAuditErrDict != null && _orgCheckStkCountBillAuditErrDict.ContainsKey(orgId))
                        {
                            _orgCheckStkCountBillAuditErrDict.Remove(orgId);
                        }
                        if (_orgCheckStkDraftBillErrDict != null && _orgCheckStkDraftBillErrDict.ContainsKey(orgId))
                        {
                            _orgCheckStkDraftBillErrDict.Remove(orgId);
                        }
                    }

                    //非标版时，关账成功后货主本身的checkbox取消
                    if (!base.Context.IsStandardEdition())
                    {
                        // In the non-standard edition a successful row is unticked and a failed
                        // row stays ticked, ready for another run.
                        Model.SetValue("FCheck", !opResult.OperateSuccess, index);
                    }
                }
            }
        }

        /// <summary>
        /// 刷新错误信息数据
        /// </summary>
        private void RefreshErrEntity(StockOrgOperateResult opResult, StockOpErrType errType)
        {
            // Rebuilds the general detail grid for the category. Negative stock and Success only
            // redraw, and the stock-count category is filled by RefreshStockCountErrEntity.
            if (errType == StockOpErrType.MinusBalance || errType == StockOpErrType.Success)
            {
                View.UpdateView(ErrDetailEntityKey);
                View.UpdateView(StockCountBillAuditEntityKey);
                return;
            }
            //未审盘点单刷新
            if (errType == StockOpErrType.NotAuditStkBill)
            {
                return;
            }

            Entity entity = null;

            entity = this.View.BusinessInfo.GetEntryEntity(ErrDetailEntityKey);

            DynamicObjectType dyObjType = entity.DynamicObjectType;
            DynamicObjectCollection collection = Model.GetEntityDataObject(entity);

            // 清除数据
            collection.Clear();

            IEnumerable<OperateErrorInfo> errInfoList;
            DynamicObject errDyObj;
            // Chooses the source list by category. The merged UnNormalOperation category, and any
            // other, takes errors whose type number is below UnNormalOperation.
            switch (errType)
            {
                //库存单据未审核 应付未审核 应付未结账
                case StockOpErrType.InvBillAuditErr:
                case StockOpErrType.PayBillAuditErr:
                case StockOpErrType.APNotCheckOut:
                    errInfoList = opResult.ErrInfo.Where(p => p.ErrType == Convert.ToInt32(errType));
                    break;

                case StockOpErrType.NotInAcctOrg:
                    errInfoList = opResult.ErrInfo.Where(p => p.ErrType == Convert.ToInt32(StockOpErrType.NotInAcctOrg));
                    break;

                case StockOpErrType.StkBillDraft:
                    // Draft errors come from their own list, not from ErrInfo.
                    errInfoList = opResult.StkBillDraftErrInfo.ToArray();
                    break;

                case StockOpErrType.ConsignmentOutPut:
                    errInfoList = opResult.ErrInfo.Where(p => p.ErrType == Convert.ToInt32(StockOpErrType.ConsignmentOutPut));
                    break;
                default:
                    errInfoList = opResult.ErrInfo.Where(p => p.ErrType < Convert.ToInt32(StockOpErrType.UnNormalOperation));
                    break;
            }
            if (errInfoList != null)
            {
                foreach (OperateErrorInfo item in errInfoList)
                {
                    errDyObj = new DynamicObject(dyObjType);
                    errDyObj["ErrType"] = item.ErrType;
                    errDyObj["ErrObjType"] = item.ErrObjType;
                    errDyObj["ErrObjKeyField"] = item.ErrObjKeyField;
                    errDyObj["ErrObjKeyID"] = item.ErrObjKeyID;
                    errDyObj["ErrMsg"] = item.ErrMsg;
                    collection.Add(errDyObj);
                }
            }
            View.UpdateView(ErrDetailEntityKey);
        }

        /// <summary>
        /// 刷新未审核盘点单据的数据源
        /// </summary>
        /// <param name="opResult">当前组织对应的异常信息</param>
        /// <param name="errType">错误类型</param>
        private void RefreshStockCountErrEntity(StockOrgOperateResult opResult, StockOpErrType errType)
        {
            // Only the stock-count category fills this grid. A null or empty list leaves it empty.
            if (errType == StockOpErrType.MinusBalance || errType == StockOpErrType.Success)
            {
                View.UpdateView(ErrDetailEntityKey);
                View.UpdateView(StockCountBillAuditEntityKey);
                return;
            }

            if (errType != StockOpErrType.NotAuditStkBill)
            {
                return;
            }

            Entity entity = null;

            entity = this.View.BusinessInfo.GetEntryEntity(StockCountBillAuditEntityKey);

            DynamicObjectType dyObjType = entity.DynamicObjectType;
            DynamicObjectCollection collection = Model.GetEntityDataObject(entity);

            // 清除数据
            collection.Clear();
            if (opResult.StkCountBillAuditErrInfo == null || opResult.StkCountBillAuditErrInfo.Count < 1)
            {
                View.UpdateView(StockCountBillAuditEntityKey);
                return;
            }

            IEnumerable<OperateErrorInfo> errInfoList;
            DynamicObject errDyObj;
            errInfoList = opResult.StkCountBillAuditErrInfo;
            if (errInfoList != null)
            {
                foreach (OperateErrorInfo item in errInfoList)
                {
                    errDyObj = new DynamicObject(dyObjType);
                    errDyObj["CtbaErrType"] = item.ErrType;
                    errDyObj["CtbaErrObjType"] = item.ErrObjType;
                    errDyObj["CtbaErrObjKeyField"] = item.ErrObjKeyField;
                    errDyObj["CtbaErrObjKeyID"] = item.ErrObjKeyID;
                    errDyObj["CtbaErrMsg"] = item.ErrMsg;
                    collection.Add(errDyObj);
                }
            }
            View.UpdateView(StockCountBillAuditEntityKey);
        }

        /// <summary>
        /// 刷新暂存单据的数据源
        /// </summary>
        /// <param name="opResult">当前组织对应的异常信息</param>
        /// <param name="errType">错误类型</param>
        private void RefreshStkDraftErrEntity(StockOrgOperateResult opResult, StockOpErrType errType)
        {
            // Only the draft category fills this grid. It follows the same pattern with
            // Draft-prefixed fields.
            if (errType == StockOpErrType.MinusBalance || errType == StockOpErrType.Success)
            {
                View.UpdateView(ErrDetailEntityKey);
                View.UpdateView(StkDraftBillEntry);
                return;
            }

            if (errType != StockOpErrType.StkBillDraft)
            {
                return;
            }

            Entity entity = null;

            entity = this.View.BusinessInfo.GetEntryEntity(StkDraftBillEntry);

            DynamicObjectType dyObjType = entity.DynamicObjectType;
            DynamicObjectCollection collection = Model.GetEntityDataObject(entity);

            // 清除数据
            collection.Clear();
            if (opResult.StkBillDraftErrInfo == null || opResult.StkBillDraftErrInfo.Count < 1)
            {
                View.UpdateView(StkDraftBillEntry);
                return;
            }

            IEnumerable<OperateErrorInfo> errInfoList;
            DynamicObject errDyObj;
            errInfoList = opResult.StkBillDraftErrInfo;
            if (errInfoList != null)
            {
                foreach (OperateErrorInfo item in errInfoList)
                {
                    errDyObj = new DynamicObject(dyObjType);
                    errDyObj["DraftErrType"] = item.ErrType;
                    errDyObj["DraftErrObjType"] = item.ErrObjType;
                    errDyObj["DraftErrObjKeyField"] = item.ErrObjKeyField;
                    errDyObj["DraftErrObjKeyID"] = item.ErrObjKeyID;
                    errDyObj["DraftErrMsg"] = item.ErrMsg;
                    collection.Add(errDyObj);
                }
            }
            View.UpdateView(StkDraftBillEntry);
        }


        /// <summary>
        /// 刷新负库存数据
        /// </summary>
        private void RefreshMinusEntry(StockOrgOperateResult opResult, StockOpErrType errType)
        {
            // Copies each negative-stock entry field by field into the grid. A missing result or
            // object leaves the grid empty.
            if (errType != StockOpErrType.MinusBalance)
                return;
            Entity entity = this.View.BusinessInfo.GetEntryEntity(MinusEntityKey);
            DynamicObjectType dyObjType = entity.DynamicObjectType;
            DynamicObjectCollection collection = Model.GetEntityDataObject(entity);

            // 清除数据
            collection.Clear();

            if( opResult!= null)
            {
                if (opResult.MinusErrObject != null)
                {
                    if (((DynamicObjectCollection)opResult.MinusErrObject["Entry"]).Count > 0)
                    {
                        DynamicObject errDyObj;
                        foreach (var item in (DynamicObjectCollection)opResult.MinusErrObject["Entry"])
                        {
                            errDyObj = new DynamicObject(dyObjType);
                            errDyObj["ErrMessage"] = item["ErrMessage"];
                            errDyObj["MaterialNumber"] = item["MaterialNumber"];
                            errDyObj["MaterialName"] = item["MaterialName"];
                            errDyObj["StockName"] = item["StockName"];
                            errDyObj["StockLocName"] = item["StockLocName"];
                            errDyObj["UnitName"] = item["UnitName"];
                            errDyObj["Qty"] = item["Qty"];
                            errDyObj["SecUnitName"] = item["SecUnitName"];
                            errDyObj["SecQty"] = item["SecQty"];
                            errDyObj["LotText"] = item["LotText"];
                            errDyObj["AuxPropName"] = item["AuxPropName"];
                            errDyObj["BOMNumber"] = item["BOMNumber"];
                            errDyObj["MtoNo"] = item["MtoNo"];
                            errDyObj["ProduceDate"] = item["ProduceDate"];
                            errDyObj["ExpiryDate"] = item["ExpiryDate"];
                            errDyObj["StockStatusName"] = item["StockStatusName"];
                            errDyObj["OwnerTypeName"] = item["OwnerTypeName"];
                            errDyObj["OwnerName"] = item["OwnerName"];
                            errDyObj["KeeperTypeName"] = item["KeeperTypeName"];
                            errDyObj["KeeperName"] = item["KeeperName"];
                            collection.Add(errDyObj);
                        }
                    }
                }
            }
           
            View.UpdateView(MinusEntityKey);
        }
        #endregion

        #region 辅助函数

        /// <summary>
        /// 显示操作结果
        /// 1. 清空错误数据
        /// 2. 显示错误集合
        /// </summary>
        private void ShowErrGrid()
        {
            // The lower panel is shown only when at least one result failed. It stays hidden while
            // opResults is null or empty.
            bool isError = false;
            if (opResults != null)
            {
                if (opResults.Any(o => !o.OperateSuccess))
                {
                    isError = true;
                }
            }
            // 隐藏第二行面板
            this.View.GetControl<SplitContainer>("FSplitContainer").HideSecondPanel(!isError);

        }

        /// <summary>
        /// 删除操作结果和校验结果
        /// </summary>
        private void DeleteCheckResultEntity()
        {
            // Clears the five result grids but not the owner grid.
            View.Model.DeleteEntryData(ErrTypeEntityKey);
            View.Model.DeleteEntryData(ErrDetailEntityKey);
            View.Model.DeleteEntryData(MinusEntityKey);
            View.Model.DeleteEntryData(StockCountBillAuditEntityKey);
            View.Model.DeleteEntryData(StkDraftBillEntry);
        }
        /// <summary>
        /// 显示核算组织关账信息
        /// </summary>
        private void BindActionEntry()
        {
            // Rebuilds the owner grid and resets all run state. With no accounting system or no
            // organizations it stops after clearing, leaving an empty grid.
            this.isClicked = false;
            opResults = new List<StockOrgOperateResult>();
            // 每次刷新后，删除所有分录的数据。
            View.Model.DeleteEntryData(ActionEntityKey);
            DeleteCheckResultEntity();
            _orgCheckMinusDict = new Dictionary<long, bool>();
            _orgCheckStkCountBillAuditErrDict = new Dictionary<long, bool>();
            _orgCheckStkDraftBillErrDict = new Dictionary<long, bool>();
            if (AcctSysID == 0 || AcctOrgIDLst.Count == 0)
            {
                return;
            }

            // 取核算组织关账参数
            DynamicObjectCollection actPolCol = CommonServiceHelper.GetDefaultAccountPolicyIds(this.Context, AcctSysID, String.Join<long>(",", AcctOrgIDLst));
            DynamicObject acctPolObj = null;
            DataTable dtLastCloseDate = CommonServiceHelper.GetOrgAcctLastCloseDate(this.Context, "", "HS");


            int seq = 0;

            // 货主缺省关账日期
            DateTime priDeFCloseDat = DateTime.MinValue;
            // Rows for every organization are added between BeginIniti and EndIniti. seq is shared
            // by ref, so rows continue across organizations: three owners under the first take
            // rows 0 to 2 and the next organization starts at 3.
            this.View.Model.BeginIniti();
            foreach (long acctOrgId in AcctOrgIDLst)
            {
                acctPolObj = actPolCol.Where(o => BillExtension.GetValue<long>(o, "FACCTORGID") == acctOrgId).FirstOrDefault();
                // 货主缺省关账日期设置为当前会计期间的期末
                priDeFCloseDat = GetOwnerDefCloseDate(acctPolObj);

                // An organization with no policy row gets the system date as its default close
                // date.
                BindBusinessOrgs(acctOrgId, dtLastCloseDate, priDeFCloseDat, ref seq);
            }
            View.Model.EndIniti();
            this.ShowErrGrid();
            View.UpdateView();
        }

        /// <summary>
        ///  带入核算组织对应的业务组织所包括的货主信息
        /// </summary>
        /// <param name="acctOrgId"></param>
        /// <param name="dtLastCloseDate">组织最近关账日期</param>
        /// <param name="closeDate">关账日期</param>
        /// <param name="seq">分录行号</param>
        public void BindBusinessOrgs(long acctOrgId, DataTable dtLastCloseDate, DateTime closeDate, ref int seq)
        {
            // 取核算组织对应的货主列表
            DynamicObjectCollection allPolBizOrgCol = GetBusinessOrgsByAcctOrg(acctOrgId);
            // No owners means no rows, and seq is unchanged.
            if (allPolBizOrgCol.Count == 0)
            {
                return;
            }

            foreach (DynamicObject obj in allPolBizOrgCol)
            {
                // Values are set by index seq, which matches the new row only because the grid was
                // emptied before binding started.
                this.View.Model.CreateNewEntryRow(ActionEntityKey);
                this.View.Model.SetValue("FCLOSEDATEE", closeDate, seq); //关账日期
                this.View.Model.SetValue(OwnerNoKey, ((Object)obj["FNumber"]).ToString(), seq);  //货主编码
                // 货主名称可能为空，必须判空
                if (obj["FName"] == null)
                {
                    this.View.Model.SetValue("FStockOrgName", "", seq);
                }
                else
                {
                    this.View.Model.SetValue("FStockOrgName", ((Object)obj["FName"]).ToString(), seq);  //货主名称
                }

                this.View.Model.SetValue(OwnerIdKey, ((Object)obj["FORGID"]).ToString(), seq);  //货主ID
                this.View.Model.SetValue("FResult", "", seq);   //关账结果
                // Rows start flagged as successful with an empty result.
                this.View.Model.SetValue("FRetFlag", true, seq);  //成功标志
                this.View.Model.SetValue("FLastCloseDate", "", seq);//最近关账日期
                this.View.Model.SetValue("FBLONGACCTGORGID", acctOrgId, seq);   //货主所属的核算组织
                // Looks up the owner's last close date by FORGID. The date is shown only when a
                // row exists.
                DataRow[] rows = dtLastCloseDate.Select(string.Format("FORGID={0}", obj["FORGID"]));
                if (rows.Count() > 0)
                {
                    this.View.Model.SetValue("FLastCloseDate", rows[0]["FCLOSEDATE"], seq);//最近关账日期
                }
                seq++;
            }
        }

        /// <summary>
        /// 业务主体缺省关账日期：会计核算体系对应会计主体和会计政策的当前会计期间的期末
        /// </summary>
        /// <param name="acctPolObj">会计政策对象</param>
        /// <returns></returns>
        private DateTime GetOwnerDefCloseDate(DynamicObject acctPolObj)
        {
            // 当前会计期间的期末：取系统日期
            DateTime dCurrentCloseDate = TimeServiceHelper.GetSystemDateTime(Context).Date;

            // Falls back to the system date when there is no policy or no current period. If the
            // period has no end date, the result is DateTime.MinValue, which DoAction then refuses
            // as a missing close date.
            if (acctPolObj == null)
            {
                return dCurrentCloseDate;
            }
            long acctPolicyId = BillExtension.GetValue<long>(acctPolObj, "FACCTPOLICYID");

            long acctOrgId = BillExtension.GetValue<long>(acctPolObj, "FACCTORGID");

            // 取会计年度和会计期间
            JSONObject jo = CommonServiceHelper.GetSystemCurYearPeriod(base.Context,
                AcctSysID, acctOrgId, acctPolicyId,
                "HS");
            // The current year and period come from the accounting system, organization and
            // policy.
            if (jo == null)
            {
                return dCurrentCloseDate;
            }
            int curYear = jo.GetInt("CurYear");
            int curPeriod = jo.GetInt("CurPeriod");

            // 取当前年份和当前期间的期末日期
            JSONObject joCurDate = CommonServiceHelper.GetPeriodDate(base.Context, acctPolicyId, curYear, curPeriod);
            if (joCurDate != null)
            {
                dCurrentCloseDate = joCurDate.GetValue<DateTime>("endDate", DateTime.MinValue);
            }
            return dCurrentCloseDate;

        }

        /// <summary>
        /// 根据核算组织取当前核算体系下属于该核算组织的业务组织
        /// </summary>
        /// <param name="acctOrgId">核算组织ID</param>
        /// <returns></returns>
        private DynamicObjectCollection GetBusinessOrgsByAcctOrg(long acctOrgId)
        {
            //匹配查询属于指定财务组织职责的货主
            StringBuilder queryBuilder = new StringBuilder();
            // 业务组织需要已审核、未禁用
            queryBuilder.AppendFormat(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' AND FISBUSINESSORG = 1");
            // Selects audited, non-forbidden business organizations that appear as
            // sub-organizations in an entry whose main organization is acctOrgId, in an audited,
            // non-forbidden system equal to AcctSysID. Both numbers are longs, so only digits are
            // written into the text.
            queryBuilder.AppendFormat(" AND (EXISTS (SELECT 1");
            queryBuilder.AppendFormat(" FROM {0} ORG0  "
                                            + "  INNER JOIN {1} ORG1 ON ORG0.FACCTSYSTEMID=ORG1.FACCTSYSTEMID"
                                            + "  INNER JOIN {2} org2 on org1.fentryid = org2.fentryid "
                                            + "  WHERE (ORG2.FSUBORGID = FORGID  AND ORG0.FDOCUMENTSTATUS='C' AND ORG0.FFORBIDSTATUS='A'"
                                            + "  AND ORG1.FMAINORGID ={3} AND ORG0.FACCTSYSTEMID={4})) "
                                            + " )", "T_ORG_ACCOUNTSYSTEM", "T_ORG_ACCTSYSENTRY", "T_ORG_ACCTSYSDETAIL", acctOrgId, AcctSysID);
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "ORG_Organizations";
            parameter.SelectItems = SelectorItemInfo.CreateItems("FORGID", "FName", "FNumber", "FDescription", "FORGFUNCTIONS");
            parameter.FilterClauseWihtKey = queryBuilder.ToString();
            // Rows are limited by the user's data permission, so owners the user cannot see get no
            // grid row.
            parameter.RequiresDataPermission = true;
            return QueryServiceHelper.GetDynamicObjectCollection(base.Context, parameter);
        }

        /// <summary>
        /// 获取核算组织列表
        /// </summary>
        private List<long> AcctOrgIDLst
        {
            get
            {
                // Returns the selected accounting organization IDs, or an empty list when none is
                // selected.
                DynamicObjectCollection acctOrgDyObjCol = View.Model.GetValue("FACCTORGID") as DynamicObjectCollection;
                List<long> acctOrgIdLst = new List<long>();
                if (acctOrgDyObjCol == null || acctOrgDyObjCol.Count == 0)
                {
                    return acctOrgIdLst;
                }

                return (from o in acctOrgDyObjCol
                        select BillExtension.GetValue<long>(o, "ACCTORGID_Id")).ToList();
            }
        }

        /// <summary>
        /// 获取核算组织名称列表
        /// </summary>
        private List<string> AcctOrgNameLst
        {
            get
            {
                // Returns the display names in the same order as AcctOrgIDLst.
                DynamicObjectCollection acctOrgDyObjCol = View.Model.GetValue("FACCTORGID") as DynamicObjectCollection;
                List<string> acctOrgIdLst = new List<string>();
                if (acctOrgDyObjCol == null || acctOrgDyObjCol.Count == 0)
                {
                    return acctOrgIdLst;
                }

                return (from o in acctOrgDyObjCol
                        select ((Object)BillExtension.GetValue<DynamicObject>(o, "ACCTORGID")["Name"]).ToString()).ToList();
            }
        }

        /// <summary>
        /// The selected accounting system ID, or 0 when none is set. Several methods treat 0 as
        /// "not chosen".
        /// </summary>
        private long AcctSysID
        {
            get
            {
                DynamicObject acctSysObj = Model.GetValue("FAcctSysID") as DynamicObject;
                if (acctSysObj != null)
                {
                    return Convert.ToInt64(acctSysObj["Id"]);
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns the organizations where the user holds the current perItemId, so the result
        /// follows the last close or reopen button.
        /// </summary>
        private List<long> GetPermissionOrgIds()
        {
            BusinessObject btnBo = new BusinessObject();
            btnBo.Id = "HS_AccountOpenClose";
            btnBo.SubSystemId = View.Model.SubSytemId;
            btnBo.PermissionControl = 1;
            return BaseFunction.GetPermissionOrgIdList(Context, View, this.perItemId);
        }


        /// <summary>
        /// 存货核算关账错误日志。
        /// </summary>
        private void WriteLog()
        {
            // Writes one log entry per result. The description reads like
            // "label[name(number)]operation outcome".
            string name = ResManager.LoadKDString("货主", "003043000000373",
                SubSystemType.FIN);
            string sucess = ResManager.LoadKDString("成功", "003043000000562",
                SubSystemType.FIN);
            string failed = ResManager.LoadKDString("失败", "003043000000565",
                SubSystemType.FIN);

            foreach (StockOrgOperateResult ret in opResults)
            {
                LogObject lo = new LogObject();
                lo.Environment = OperatingEnvironment.Client;
                lo.OperateName = operationName;
                lo.ObjectTypeId = "HS_AccountOpenClose";
                lo.SubSystemId = this.View.OpenParameter.SubSystemId;
                lo.Description = string.Format("{0}[{1}({2})]{3}{4}", name, ret.StockOrgName, ret.StockOrgNumber, operationName, ret.OperateSuccess ? sucess : failed);

                LogServiceHelper.WriteLog(this.Context, lo);
            }
        }

        private void ViewDetailRpt()
        {
            // Finds the owner of the selected negative-stock row by matching its owner name to a
            // result's StockOrgName. The first match is used.
            DynamicObjectCollection dyObjCol = this.View.Model.DataObject["MinusEntry"] as DynamicObjectCollection;
            List<long> permissionOrgIds = new List<long>();

            int seq = this.View.Model.GetEntryCurrentRowIndex(MinusEntityKey);
            DynamicObject minusObj = dyObjCol[seq];
            long OwnerId = Convert.ToInt64(opResults.Where(o => o.StockOrgName == ((Object)minusObj["OwnerName"]).ToString()).Select(o => o.StockOrgID).FirstOrDefault());

            DynamicObjectCollection actionCol = this.View.Model.DataObject["EntityAction"] as DynamicObjectCollection;
            object owerEndDate = null;
            // The report's end date is the close date on the owner's row in the action grid.
            foreach (DynamicObject dyobj in actionCol)
            {
                if (((Object)dyobj["StockOrgId"]).ToString().Equals(OwnerId.ToString()))
                {
                    owerEndDate = dyobj["CLOSEDATEE"];
                    break;
                }
            }

            //货主可视化权限验证
            {
                // Organizations allowed for the stock detail report under the view permission item
                // are gathered for the intersection below.
                BusinessObject stockDetailReport = new BusinessObject();
                stockDetailReport.Id = "STK_StockDetailRpt";
                stockDetailReport.PermissionControl = 1;   //设置该报表的控制模式
                stockDetailReport.SubSystemId = "STK";
                permissionOrgIds = PermissionServiceHelper.GetPermissionOrg(Context, stockDetailReport, "6e44119a58cb4a8e86f6c385e14a17ad");
                // A transaction ID exists only for owners processed by BatchOpenCloseAccount.
                // DoSingleAction does not record one.
                if (!dTransId.Keys.Contains(OwnerId))
                {
                    View.ShowMessage(ResManager.LoadKDString("请选择关账时操作的货主", "003043000024819", SubSystemType.FIN));
                    return;
                }
                // Organizations related to the owner's transaction are kept only if the user may
                // view the report for them. An empty intersection stops with a permission message.
                Dictionary<long, List<long>> permissionForOrg = SCGaldeRoHelperForFIN.GetAccountMinusForOrgs(Context, new List<long>() { OwnerId }, dTransId[OwnerId]);
                if (!permissionForOrg.ContainsKey(OwnerId))
                {
                    View.ShowMessage(ResManager.LoadKDString("您没有物料收发明细报表的查看权限!", "003043000022456", SubSystemType.FIN));
                    return;
                }
                var avaliablePermOrgList = new List<long>();
                foreach (long dynamicObject in permissionForOrg[OwnerId])
                {
                    if (permissionOrgIds.Contains(dynamicObject))
                    {
                        avaliablePermOrgList.Add(dynamicObject);
                    }
                }

                if (avaliablePermOrgList.Count() < 1)
                {
                    View.ShowMessage(ResManager.LoadKDString("您没有物料收发明细报表的查看权限!", "003043000022456", SubSystemType.FIN));
                    return;
                }
                // Opens the report without its filter dialog, passing the transaction,
                // organizations, owner and end date as custom parameters.
                Kingdee.BOS.Core.Report.MoveReportShowParameter reportParameter = new MoveReportShowParameter();
                {
                    reportParameter.ParentPageId = this.View.PageId;
                    reportParameter.MultiSelect = false;
                    reportParameter.FormId = "STK_StockDetailRpt";
                    reportParameter.Height = 700;
                    reportParameter.Width = 950;
                    reportParameter.IsShowFilter = false;
                    reportParameter.CustomParams.Add("SourceBillFormId", "HS_AccountOpenClose");
                    reportParameter.CustomParams.Add("SourceBillId", dTransId[OwnerId]);
                    reportParameter.CustomParams.Add("SourceOrgIds", string.Join<long>(",", avaliablePermOrgList));
                    reportParameter.CustomParams.Add("SourceOwnerId", OwnerId.ToString());
                    //单据显示范围截止日期取货主关账日期
                    reportParameter.CustomParams.Add("SourceEndDate", owerEndDate.ToString());
                    this.View.ShowForm(reportParameter);
                }
            }
        }
        /// <summary>
        /// Keeps the latest non-null transaction ID per owner. A new owner is added, a different ID
        /// replaces the old one, and a null ID is skipped.
        /// </summary>
        private void SetTransId(List<StockOrgOperateResult> ret)
        {
            if (ret.Count() < 1)
            {
                return;
            }
            foreach (StockOrgOperateResult result in ret)
            {
                if (result.TransId != null)
                {
                    if (!dTransId.Keys.Contains(result.StockOrgID))
                    {
                        dTransId.Add(result.StockOrgID, result.TransId);
                    }
                    else if (dTransId.Keys.Contains(result.StockOrgID) && !dTransId[result.StockOrgID].Equals(result.TransId))
                    {
                        dTransId[result.StockOrgID] = result.TransId;
                    }
                }
            }
        }

        /// <summary>
        /// Turns the main action, export and option toolbar items on or off together while an
        /// operation is pending.
        /// </summary>
        private void CloseBtnCtrl(bool enabel)
        {
            this.View.GetMainBarItem("tbAction").Enabled = enabel;//关账
            this.View.GetMainBarItem("tbUnAction").Enabled = enabel;//反关账
            this.View.GetMainBarItem("tbErrDetail").Enabled = enabel;//查看关账信息
            this.View.GetMainBarItem("TBREFRESH").Enabled = enabel;
            this.View.GetMainBarItem("tbExport").Enabled = enabel;
            this.View.GetMainBarItem("tbExportSetting").Enabled = enabel;
            this.View.GetMainBarItem("tbOption").Enabled = enabel;
        }
        /// <summary>
        /// 导出错误日志
        /// </summary>
        private void ExportErrDataInfo()
        {
            // Exports the current results to Excel. It warns instead when there are no results.
            if (opResults == null || opResults.Count <= 0)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前无异常校验信息", "003043000022605", SubSystemType.FIN));
                return;
            }
            DataSet ds = new DataSet();
            DataTable dtError = new DataTable(ResManager.LoadKDString("异常数据", "003043000022606", SubSystemType.FIN));
            SetErrTableColumnsInfo(dtError);
            DataTable dtMinus = new DataTable(ResManager.LoadKDString("负库存数据", "003043000022607", SubSystemType.FIN));
            SetMinusTableColumnsInfo(dtMinus);

            // Owners are sorted by number. General, draft and stock-count errors go to one sheet
            // and negative-stock entries to another.
            var orgSortLst = opResults.OrderBy(p => p.StockOrgNumber);
            foreach (StockOrgOperateResult item in orgSortLst)
            {
                if (item.ErrInfo != null && item.ErrInfo.Count > 0)
                {
                    foreach (OperateErrorInfo errInfo in item.ErrInfo)
                    {
                        dtError.Rows.Add(GetNewRowData(item, dtError, errInfo));
                    }
                }
                if (item.MinusErrObject != null)
                {
                    var minusEntrys = item.MinusErrObject["Entry"] as DynamicObjectCollection;
                    if (minusEntrys != null && minusEntrys.Count > 0)
                    {
                        foreach (DynamicObject minusInfo in minusEntrys)
                        {
                            dtMinus.Rows.Add(GetMinusNewRowData(item, dtMinus, minusInfo));
                        }
                    }
                }
                if (item.StkBillDraftErrInfo != null && item.StkBillDraftErrInfo.Count > 0)
                {
                    foreach (OperateErrorInfo draftInfo in item.StkBillDraftErrInfo)
                    {
                        dtError.Rows.Add(GetNewRowData(item, dtError, draftInfo));
                    }
                }
                if (item.StkCountBillAuditErrInfo != null && item.StkCountBillAuditErrInfo.Count > 0)
                {
                    foreach (OperateErrorInfo auditInfo in item.StkCountBillAuditErrInfo)
                    {
                        dtError.Rows.Add(GetNewRowData(item, dtError, auditInfo));
                    }
                }
            }
            // Only sheets with rows are added. If both are empty, the same warning is shown.
            if (dtError.Rows.Count > 0)
            {
                ds.Tables.Add(dtError);
            }
            if (dtMinus.Rows.Count > 0)
            {
                ds.Tables.Add(dtMinus);
            }
            if (ds.Tables == null || ds.Tables.Count <= 0)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前无异常校验信息", "003043000022605", SubSystemType.FIN));
                return;
            }
            // Name is the operation plus a timestamp to hundredths of a second. Slash, backslash
            // and plus are removed, then the platform cleans the rest.
            string fileName = string.Format("{0}_{1}", operationName, DateTime.Now.ToString("yyyyMMddHHmmssff"));
            fileName = RemoveIllegalChar(fileName);
            fileName = PathUtils.GetValidFileName(fileName);

            string filePath = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, fileName);
            string fileVirtualpath = PathUtils.GetServerPath(KeyConst.TEMPFILEPATH, PathUtils.UrlEncode(fileName));

            // The extension follows the user's export setting, and the physical path and the
            // download URL get the same extension.
            if (this.GetSaveType(ViewUtils.GetFormId(this.View)) == SaveFileType.XLSX)
            {
                filePath += ".xlsx";
                fileVirtualpath += ".xlsx";
            }
            else
            {
                filePath += ".xls";
                fileVirtualpath += ".xls";
            }
            // The Excel operation is disposed after the file is written and the download form is
            // opened.
            using (ExcelOperation operation = new ExcelOperation(this.View))
            {
                operation.BeginExport();
                operation.DateSetToExcel(ds, true);
                operation.EndExport(filePath, SaveFileType.XLSX);
                this.DownLoadFile(fileVirtualpath);
            }
        }

        /// <summary>
        /// Columns are named by the display names of the four common fields, so rows must be filled
        /// by those names.
        /// </summary>
        private void SetErrTableColumnsInfo(DataTable dt)
        {
            List<Field> fields = this.View.BusinessInfo.GetFieldList();

            foreach (string column in this._exportCommonColumns)
            {
                Field fieldObj = fields.Where(p => p.Key.Equals(column)).FirstOrDefault();
                dt.Columns.Add(((Object)fieldObj.Name).ToString());
            }
        }

        /// <summary>
        /// Negative-stock sheet: owner number, name and description, then the grid fields that have
        /// FunControlExt, in tab order, except FProjectNo.
        /// </summary>
        private void SetMinusTableColumnsInfo(DataTable dt)
        {
            List<Field> fields = this.View.BusinessInfo.GetFieldList();

            //核算组织编码
            Field fieldObj = fields.Where(p => p.Key.Equals(this._exportCommonColumns[0])).FirstOrDefault();
            dt.Columns.Add(((Object)fieldObj.Name).ToString());
            //核算组织名称
            fieldObj = fields.Where(p => p.Key.Equals(this._exportCommonColumns[1])).FirstOrDefault();
            dt.Columns.Add(((Object)fieldObj.Name).ToString());
            //核算组织描述
            fieldObj = fields.Where(p => p.Key.Equals(this._exportCommonColumns[2])).FirstOrDefault();
            dt.Columns.Add(((Object)fieldObj.Name).ToString());

            var showFields = this.View.BusinessInfo.GetEntryEntity(MinusEntityKey).Fields.Where(p => p.FunControlExt != null).OrderBy(p => p.Tabindex);
            foreach (Field field in showFields)
            {
                if (!field.Key.Equals("FProjectNo"))
                {
                    dt.Columns.Add(((Object)field.Name).ToString());
                }
            }
        }

        /// <summary>
        /// Fills one error-sheet row. Keys are the field display names that SetErrTableColumnsInfo
        /// used as column names.
        /// </summary>
        private DataRow GetNewRowData(StockOrgOperateResult opResult, DataTable dt, OperateErrorInfo errInfo)
        {
            DataRow newRow = dt.NewRow();

            List<Field> fields = this.View.BusinessInfo.GetFieldList();
            Field fieldObj = fields.Where(p => p.Key.Equals(this._exportCommonColumns[0])).FirstOrDefault();
            newRow[((Object)fieldObj.Name).ToString()] = opResult.StockOrgNumber;
            fieldObj = fields.Where(p => p.Key.Equals(this._exportCommonColumns[1])).FirstOrDefault();
            newRow[((Object)fieldObj.Name).ToString()] = opResult.StockOrgName;
            fieldObj = fields.Where(p => p.Key.Equals(this._exportCommonColumns[2])).FirstOrDefault();
            newRow[((Object)fieldObj.Name).ToString()] = opResult.StockOrgDesc;
            fieldObj = fields.Where(p => p.Key.Equals(this._exportCommonColumns[3])).FirstOrDefault();
            newRow[((Object)fieldObj.Name).ToString()] = errInfo.ErrMsg;
            return newRow;
        }

        /// <summary>
        /// Fills one negative-stock row. The owner columns come first, then each grid field except
        /// FProjectNo, with each value read by the field's property name.
        /// </summary>
        private DataRow GetMinusNewRowData(StockOrgOperateResult opResult, DataTable dt, DynamicObject errInfo)
        {
            DataRow newRow = dt.NewRow();

            List<Field> fields = this.View.BusinessInfo.GetFieldList();
            Field fieldObj = fields.Where(p => p.Key.Equals(this._exportCommonColumns[0])).FirstOrDefault();
            newRow[((Object)fieldObj.Name).ToString()] = opResult.StockOrgNumber;
            fieldObj = fields.Where(p => p.Key.Equals(this._exportCommonColumns[1])).FirstOrDefault();
            newRow[((Object)fieldObj.Name).ToString()] = opResult.StockOrgName;
            fieldObj = fields.Where(p => p.Key.Equals(this._exportCommonColumns[2])).FirstOrDefault();
            newRow[((Object)fieldObj.Name).ToString()] = opResult.StockOrgDesc;

            var minusEntity = this.View.BusinessInfo.GetEntryEntity(MinusEntityKey);
            foreach (Field field in minusEntity.Fields)
            {
                if (!field.Key.Equals("FProjectNo"))
                {
                    newRow[((Object)field.Name).ToString()] = errInfo[field.PropertyName];
                }
            }
            return newRow;
        }

        /// <summary>
        /// Strips "/", "\" and "+" so the timestamped name can be used as a file name.
        /// </summary>
        private string RemoveIllegalChar(string fileName)
        {
            string[] illegalChars = new string[] { "/", "\\", "+" };
            foreach (string illegalChar in illegalChars)
            {
                fileName = fileName.Replace(illegalChar, "");
            }
            return fileName;
        }

        /// <summary>
        /// Opens the download form, which receives the file URL and an export flag.
        /// </summary>
        private void DownLoadFile(string url)
        {
            DynamicFormShowParameter MistBomShowForm = new DynamicFormShowParameter();
            MistBomShowForm.FormId = "BOS_FileDownLoad";
            MistBomShowForm.OpenStyle.ShowType = ShowType.Default;
            MistBomShowForm.CustomParams.Add("IsExportData", "true");
            MistBomShowForm.CustomParams.Add("url", url);
            this.View.ShowForm(MistBomShowForm);
        }

        /// <summary>
        /// Reads the user's export setting for this form. The key is the prefix plus the hash of
        /// the upper-cased form ID. An empty value, "&lt;Root /&gt;", or an unparsable file type
        /// falls back to XLSX.
        /// </summary>
        protected SaveFileType GetSaveType(string formId)
        {
            var strJson = Kingdee.BOS.ServiceHelper.UserParamterServiceHelper.Load(
                               this.View.Context,
                               STRSETUPINFO + formId.ToUpperInvariant().GetHashCode().ToString(),
                               this.View.Context.UserId);
            if (!string.IsNullOrWhiteSpace(strJson) && strJson != "<Root />")
            {
                var jsonArray = new JSONArray(strJson);
                var fileType = GetValuebyKey(jsonArray, "filetype");
                if (!ObjectUtils.IsNullOrEmpty(fileType))
                {
                    SaveFileType val;
                    if (Enum.TryParse(fileType, out val))
                    {
                        return val;
                    }
                }
            }
            return SaveFileType.XLSX;
        }

        /// <summary>
        /// Scans the key/value items for the first whose key equals the argument. It returns that
        /// value as text, or an empty string if none matches.
        /// </summary>
        private string GetValuebyKey(JSONArray jsonArray, string key)
        {
            string val = string.Empty;
            if (jsonArray == null)
            {
                return val;
            }
            for (int i = 0; i < (jsonArray as List<object>).Count; i++)
            {
                Dictionary<string, object> item = (jsonArray as List<object>)[i] as Dictionary<string, object>;
                if (item["key"] != null && item["key"].ToString() == key)
                {
                    val = ObjectUtils.Object2String(item["value"]);
                    break;
                }
            }
            return val;
        }

        /// <summary>
        /// Opens a referenced bill after two checks. If the first permission item passes, the bill
        /// opens in VIEW; otherwise the view item must pass and the status is ADDORVIEW. The data
        /// rule must then allow the bill's key.
        /// </summary>
        private void ShowBillInfo(string formId, string pkId)
        {
            if (string.IsNullOrEmpty(formId) || string.IsNullOrEmpty(pkId))
                return;

            FormMetadata metaData = MetaDataServiceHelper.GetFormMetaData(this.View.Context, formId);
            BusinessObject billBo = new BusinessObject();
            billBo.Id = formId;
            OperationStatus status = OperationStatus.VIEW;

            var authResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, billBo, "f323992d896745fbaab4a2717c79ce2e");
            if (!authResult.Passed)
            {
                var result = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, billBo, "6e44119a58cb4a8e86f6c385e14a17ad");
                if (!result.Passed)
                {
                    string errMsg = string.Format(ResManager.LoadKDString("您没有“{0}”的“查看”权限！", "003043000022608", SubSystemType.FIN), metaData.BusinessInfo.GetForm().Name);
                    View.ShowMessage(errMsg);
                    return;
                }
                else
                {
                    status = OperationStatus.ADDORVIEW;
                }
            }

            FilterObjectByDataRuleParamenter para = new FilterObjectByDataRuleParamenter(metaData.BusinessInfo, new List<string>() { pkId });
            List<string> ret = PermissionServiceHelper.FilterObjectByDataRule(this.View.Context, para);
            // The key must survive the data-rule filter, otherwise the same no-view-permission
            // message is shown.
            if (!ret.Contains(pkId))
            {
                string errMsg = string.Format(ResManager.LoadKDString("您没有“{0}”的“查看”权限！", "003043000022608", SubSystemType.FIN), metaData.BusinessInfo.GetForm().Name);
                View.ShowMessage(errMsg);
                return;
            }

            BillShowParameter parameter = new BillShowParameter();
            parameter.FormId = formId;
            parameter.ParentPageId = View.PageId;
            parameter.Status = status;
            parameter.PKey = pkId;
            // The bill opens in a new main tab with this form as its parent.
            parameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            View.ShowForm(parameter);
        }
        #endregion
    }
}
