/*
 * Drives a two-step wizard form that collects an accounting system, one or more accounting
 * organizations and accounting policies, then runs purchase in-stock cost accounting for every
 * organization and policy pair, either at once as a background task or later as a scheduled
 * service. On open, values passed by a parent view, standard-edition defaults or the user's saved
 * profile fill the selectors, and DataChanged keeps names, dependent policies and the current year
 * and period in step. Leaving step one runs OneWizaidCheck, which validates the choices, builds
 * stockInParaList and saves the profile. CheckCanDoCal then takes a network-control lock per
 * parameter before DoActionUnderNetworkControl queues the calculation. The locks stay in lstResult
 * until the polled progress reaches 100, which only the worker callback sets, and are then
 * released. When opened with isFromOutCal, the wizard instead hands the first parameter back to
 * its parent window and closes.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Business.PlugIn;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.Acctg;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.Core.Util;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 采购入库核算表向导界面插件
    /// </summary>
    [Description("采购入库核算表向导界面插件"), HotUpdate]
    public class StorageAccountWizard : AbstractWizardFormPlugIn
    {
        #region 常量
        /// <summary>
        /// Keys of the wizard's two steps. WizardStepChanging compares the step being left against
        /// these to decide whether to return parameters, validate or start the calculation.
        /// </summary>
        private const string ONEWIZAID = "FWizard0";
        private const string TWOWIZAID = "FWizard1";
        private const string FFINISH="FFINISH";

        //采购入库核算表
        private const string FMAINORGID = "FMainOrgID";
        /// <summary>
        /// FISDefault and FMainOrgID name the columns selected from Org_AccountSystem in
        /// CheckHaveFinOrgIDByAcctSystemID. FISDefault is read back as the default flag.
        /// </summary>
        private const string FISDEFAULT = "FISDefault";
        /// <summary>
        /// Button and toolbar keys are compared against event keys converted with ToUpperInvariant,
        /// so each value here is written in upper case to match.
        /// </summary>
        private const string STOCKLIST = "FBTNCALSTOCKLIST";
        private const string ZANGU = "FBTNSTOCKINZANGU";
        private const string FBTNSCHEDULE = "FBTNSCHEDULE";
        private const string FBTNCANCEL = "FBTNCANCEL";
        private const string tbSendService = "TBSENDSERVICE";
        private const string tbCancelService = "TBCANCELSERVICE";
        private const string tbViewStockInBill = "TBVIEWSTOCKINBILL";
        private const string tbRefresh = "TBREFRESH";

        /// <summary>
        /// Model field keys shared with derived plug-ins. FACCTGORGID and FACCTPOLICYID are
        /// multi-select fields whose values are read as collections of rows. FACCTPOLICYID is
        /// already upper case, so it can be compared directly with upper-cased field keys in
        /// BeforeF7Select and CheckBaseData.
        /// </summary>
        protected const string FCURYEAR = "FCurYear";
        protected const string FCURPERIOD = "FCurPeriod";
        protected const string FACCTGORGID = "FFinOrgID";
        protected const string FACCTPOLICYID = "FACCTPOLICYID";

        //进度栏
        private const string FBEGINTIME = "FBEGINTIME";
        /// <summary>
        /// Column keys of the FEntity schedule grid. LoadScheduleInfo copies each schedule record's
        /// values under the same names into the matching grid row.
        /// </summary>
        private const string FENDTIME = "FENDTIME";
        private const string FRESULT = "FRESULT";
        private const string FScheduleId = "FScheduleId";
        private const string FSTATUS = "FSTATUS";
        private const string FSUCCESS = "FSUCCESS";
        private const string FID = "FID";
        #endregion

        #region 成员
        /// <summary>
        /// Cached accounting system Id. DataChanged, GetFilter and OneWizaidCheck overwrite it from
        /// the model, so it holds the last value read, while AcctSysID reads the live value.
        /// </summary>
        private long acctSystemID = 0;
        /// <summary>
        /// Single organization and policy Ids used for defaults, year and period lookups and the
        /// parameters ShowForm passes on. OneWizaidCheck resets both to each selector's default
        /// entry.
        /// </summary>
        private long finOrgID = 0;
        private long acctPolicyId = 0;
        /// <summary>
        /// Holds one parameter per selected organization and policy pair, rebuilt by GetStockInPara
        /// at the end of a successful OneWizaidCheck. CheckCanDoCal, the background calculation,
        /// SendService and SetReturnParameter all read it, so it is null until the first check
        /// succeeds.
        /// </summary>
        private List<StorageAccountPara> stockInParaList;
        /// <summary>
        /// Current accounting year and period, filled by OneWizaidCheck or GetCurYearPeriod and
        /// passed to forms opened by ShowForm.
        /// </summary>
        private int curYear = 0;
        private int curPeriod = 0;
        /// <summary>
        /// Value copied into each parameter's DefaultAcctSystem. OneWizaidCheck sets it to 1 when
        /// the chosen system is the main one and to 0 otherwise.
        /// </summary>
        private long defaultAcctSystemID = 0;
        /// <summary>
        /// Typed wrapper over the model's data object, created in AfterCreateNewData or
        /// LoadUserProfile. DataChanged, CheckBaseData, the schedule methods and GetCurYearPeriod
        /// read through it, so it has to exist before they run.
        /// </summary>
        private StorageAccountObject entityObject;
        /// <summary>
        /// Network-control results taken by CheckCanDoCal. They are committed and cleared when a
        /// check fails, or when the progress poll reaches 100.
        /// </summary>
        private List<NetworkCtrlResult> lstResult = new List<NetworkCtrlResult>();
        /// <summary>
        /// Per-user schedule key, built in AfterCreateNewData as HS_CALSTOCKIN followed by the user
        /// Id; user 100 gives HS_CALSTOCKIN100. Schedule queries, sending and cancelling are scoped
        /// by it.
        /// </summary>
        private string ScheduleId = "";
        /// <summary>
        /// Percentage reported to the progress bar. DoActionUnderNetworkControl seeds it, each poll
        /// raises it and AsyncCallback sets it to 100.
        /// </summary>
        private int _processRate = 0;
        private NetworkCtrlResult _netCtrlResult = null;
        /// <summary>
        /// Guards AfterBindData so that its setup runs once per form even if binding happens again.
        /// </summary>
        private bool _firstLoaded = false;
        /// <summary>
        /// Organization Ids the user may work with, loaded in OnInitialize. LoadUserProfile and
        /// SetFinOrgData discard any organization that is not in this list.
        /// </summary>
        private List<long> permissionOrgList = new List<long>();
        //是否采购入库核算管理界面弹出
        private bool FromOutStockCal { get; set; }
        #endregion

        #region 事件
        /// <summary>
        /// 表单打开前事件
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // The view-only license check runs with the form caption before the base handler opens
            // the form.
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
        }

        /// <summary>
        /// Before an organization or policy lookup opens, GetFilter limits its list. An empty
        /// filter for either of these two fields cancels the lookup; for example, organizations
        /// with no system chosen get a prompt and an empty filter. Any other field gets the empty
        /// string GetFilter returns as its list filter. The policy lookup is also cancelled when
        /// CheckBaseData finds no policy for the selected organizations.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            string filterString = "";
            string strKey = e.FieldKey.ToUpperInvariant();

            filterString = GetFilter(strKey);
            //如果核算组织过滤条件为空，则禁止弹出核算组织F7
            if (filterString == "" && (strKey == "FFINORGID" || strKey == FACCTPOLICYID))
            {
                e.Cancel = true;
            }
            else
            {
                e.ListFilterParameter.Filter = filterString;
            }

            //检查基础资料
            bool bSucc = CheckBaseData(e.FieldKey.ToUpperInvariant());
            if (bSucc == false)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Applies the same organization or policy filter when a value is typed by number instead
        /// of picked. For other fields, or when no filter is built, the incoming filter is left as
        /// it is.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);

            string strKey = e.BaseDataFieldKey.ToUpperInvariant();

            // 获取动态过滤单据体基础资料F7,会计政策基础资料F7
            string filterString = GetFilter(strKey);

            if (!string.IsNullOrEmpty(filterString))
            {
                e.Filter = filterString;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // SetFinOrgData and LoadUserProfile check organizations against this list, so it must
            // be filled before either of them presets anything.
            base.OnInitialize(e);
            // 根据权限范围加载核算组织
            permissionOrgList = BaseFunction.GetPermissionOrgIdList(Context, 
                this.View, "8c58ee3c2a7f4de8a1bd481ce37f10a3");
        }

        /// <summary>
        /// 显示新增单据的缺省值为加载做准备
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // The schedule key is set here, before any schedule grid load or service call that
            // filters on it.
            ScheduleId = "HS_CALSTOCKIN" + this.Context.UserId.ToString();

            // 主窗口传入的值
            IDynamicFormView parentView = this.View.ParentFormView;
            if (parentView != null)
            {
                // Values come from the parent view's custom parameters. A missing value leaves the
                // field as it was, and a value that cannot be parsed sets it to 0, because
                // TryParse writes 0 on failure.
                object objAcctSyID = parentView.OpenParameter.GetCustomParameter("acctSystemID");
                if (objAcctSyID != null)
                {
                    Int64.TryParse(objAcctSyID.ToString(), out acctSystemID);
                }
                object objFinOrgID = parentView.OpenParameter.GetCustomParameter("finOrgID");
                if (objFinOrgID != null)
                {
                    Int64.TryParse(objFinOrgID.ToString(), out finOrgID);
                }
                // 获取会计政策
                object objAcctPolicyId = parentView.OpenParameter.GetCustomParameter("acctPolicyId");
                if (objAcctPolicyId != null)
                {
                    Int64.TryParse(objAcctPolicyId.ToString(), out acctPolicyId);
                }
                // 判断是否存货明细表弹出来
                object objFromOutStockCal = parentView.OpenParameter.GetCustomParameter("isFromOutCal");
                if (objFromOutStockCal != null)
                {
                    // isFromOutCal switches the wizard into parameter-return mode, which
                    // AfterBindData and WizardStepChanging act on.
                    Boolean.TryParse(objFromOutStockCal.ToString(), out bool isFromOut);
                    this.FromOutStockCal = isFromOut;
                }
            }
            //专业版获取默认的核算体系 默认的核算组织 默认的会计政策 
            if (this.Context.IsStandardEdition())
            {
                // In the standard edition, each Id still missing after the parent values is filled
                // from the defaults. The policy default depends on the organization and system
                // found just above, so this order matters.
                if (this.acctSystemID == 0)
                {
                    this.acctSystemID = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
                }
                if (this.finOrgID == 0)
                {
                    this.finOrgID = this.Context.CurrentOrganizationInfo.ID;
                }
                if (this.acctPolicyId == 0)
                {
                    acctPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, finOrgID, acctSystemID);
                }

            }
            //专业版会计政策有默认值的时候，参数设置界面设置默认值；
            if (this.acctSystemID > 0 && this.finOrgID > 0 && this.acctPolicyId > 0)
            {
                // The form data object is wrapped and the selectors preset here only when all
                // three Ids are known. Otherwise entityObject stays null and AfterBindData falls
                // back to LoadUserProfile. SetFinOrgData still skips an organization outside the
                // permission list.
                entityObject = new StorageAccountObject(this.View.Model, this.View.Model.DataObject);
                entityObject.FAcctgSysId_Id = this.acctSystemID;
                SetFinOrgData(finOrgID);
                SetAcctPolicyData(acctPolicyId);
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            string mvalue;

            // Field keys are compared in upper case. Changing the system resets the policies, and
            // also the organizations when any are selected, because both depend on the system;
            // each reset writes a single 0 Id and clears the matching name field.
            string propKey = e.Field.Key.ToUpperInvariant();
            switch (propKey)
            {
                case "FACCTGSYSID":
                    this.Model.SetValue(FACCTPOLICYID, new string[] { "0" });
                    this.Model.SetValue("FACCTPOLICYNAME", "");
                    mvalue = CommonBusinessUtils.GetMutiSelectBaseDataName(this.Context, (DynamicObjectCollection)this.View.Model.DataObject[FACCTGORGID], FACCTGORGID, ";");
                    if (!(string.IsNullOrEmpty(mvalue) || String.IsNullOrWhiteSpace(mvalue)))
                    {
                        this.Model.SetValue(FACCTGORGID, new string[] { "0" });
                        this.Model.SetValue("FFinOrgName", "");
                    }
                    break;
                case "FFINORGID":
                    // On an organization change the system is re-read from the model. Without a
                    // system, the prompt is shown and the organizations are reset. With no
                    // organizations left, the policies are reset. Otherwise each selected
                    // organization contributes its default policy for the system: organizations A
                    // and B give the list [default of A, default of B]. The names and the current
                    // year and period are then refreshed.
                    acctSystemID = Convert.ToInt64(this.View.Model.DataObject["FAcctgSysId_Id"]);

                    mvalue = CommonBusinessUtils.GetMutiSelectBaseDataName(this.Context, (DynamicObjectCollection)this.View.Model.DataObject[FACCTGORGID], FACCTGORGID, ";");

                    if (acctSystemID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FIN));
                        if (!(string.IsNullOrEmpty(mvalue) || String.IsNullOrWhiteSpace(mvalue)))
                        {
                            this.Model.SetValue(FACCTGORGID, new string[] { "0" });
                            this.Model.SetValue("FFinOrgName", "");
                        }
                        return;
                    }
                    if (string.IsNullOrEmpty(mvalue) || String.IsNullOrWhiteSpace(mvalue))
                    {
                        this.Model.SetValue(FACCTPOLICYID, new string[] { "0" });
                        this.Model.SetValue("FACCTPOLICYNAME", "");
                        return;
                    }
                    this.Model.SetValue("FFinOrgName", mvalue);

                    List<string> lstAcctPolicyId = new List<string>();
                    if (entityObject.FFinOrgIDList.Count > 0)
                    {
                        foreach (StorageAccountObject.RefEntity entity in entityObject.FFinOrgIDList)
                        {
                            long lngAcctPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, entity.FFinOrgID_Id, acctSystemID);
                            lstAcctPolicyId.Add(lngAcctPolicyId.ToString());
                        }
                    }
                    this.Model.SetValue(FACCTPOLICYID, lstAcctPolicyId.ToArray());
                    mvalue = CommonBusinessUtils.GetMutiSelectBaseDataName(this.Context, (DynamicObjectCollection)this.View.Model.DataObject[FACCTPOLICYID], FACCTPOLICYID, ";");
                    this.Model.SetValue("FACCTPOLICYNAME", mvalue);
                    SetCurYearPeriod();
                    break;
                case "FACCTPOLICYID":
                    // On a policy change the prompt appears only when a policy name is already
                    // shown while the system or organizations are missing, and then nothing else
                    // is updated. Otherwise the policy names and the year and period are
                    // refreshed.
                    acctSystemID = Convert.ToInt64(this.View.Model.DataObject["FAcctgSysId_Id"]);
                    mvalue = CommonBusinessUtils.GetMutiSelectBaseDataName(this.Context, (DynamicObjectCollection)this.View.Model.DataObject[FACCTGORGID], FACCTGORGID, ";");
                    object oPlic = this.View.Model.GetValue("FACCTPOLICYNAME");
                    if (acctSystemID == 0 || string.IsNullOrEmpty(mvalue) || String.IsNullOrWhiteSpace(mvalue))
                    {
                        if (oPlic != null && (!string.IsNullOrEmpty(oPlic.ToString())))
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系或核算组织！", "003043000001048", SubSystemType.FIN));
                            return;
                        }
                    }
                    mvalue = CommonBusinessUtils.GetMutiSelectBaseDataName(this.Context, (DynamicObjectCollection)this.View.Model.DataObject[FACCTPOLICYID], FACCTPOLICYID, ";");
                    this.Model.SetValue("FACCTPOLICYNAME", mvalue);
                    SetCurYearPeriod();
                    break;
                case "FCHKSCHEDULE":
                    // Turning the schedule check on reloads the grid. Turning it off leaves the
                    // grid as it is.
                    if (entityObject.FCHKSCHEDULE)
                    {
                        LoadScheduleInfo();
                    }
                    break;
                default:
                    break;
            }
        }

        public override void WizardStepChanging(WizardStepChangingEventArgs e)
        {
            // A null previous step has nothing to validate, so no handling is needed.
            if (e.OldWizardStep == null)
            {
                return;
            }
            switch (e.OldWizardStep.Key)
            {
                case ONEWIZAID:
                    // In return mode, leaving step one returns parameters instead of advancing.
                    // The step change is cancelled whether or not the return succeeded;
                    // SetReturnParameter closes the form only on success.
                    if (this.FromOutStockCal)
                    {
                        SetReturnParameter();
                        e.Cancel = true;
                        return;
                    }
                    // 向导界面从第一步进入第二步之前，判断下是否选择了执行核算
                    if (e.UpDownEnum == StepUpDownEnum.Down)
                    {
                        // OneWizaidCheck runs first because it builds stockInParaList, which
                        // CheckCanDoCal then locks. The || stops at the first failure, so a failed
                        // validation takes no locks. When both pass, the step change is not
                        // cancelled: the wizard moves on while the calculation runs in the
                        // background.
                        if (false == OneWizaidCheck() || false == CheckCanDoCal())
                        {
                            e.Cancel = true;
                        }
                        else
                        {
                            // 点击完成后，先检查是否有冲突核算，确认是否继续的提示，加网控。进度条也在这里操作
                            DoActionUnderNetworkControl();
                        }
                    }
                    break;
                case TWOWIZAID:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 按钮点击
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Both buttons open their form only when at least one selected organization holds the
            // given permission item on that form. Otherwise a message is shown and the click is
            // cancelled.
            switch (e.Key.ToUpperInvariant())
            {
                case STOCKLIST:
                    //安全访问校验
                    if (IsPermissionAuthored("HS_STORAGEACCTLIST", "6e44119a58cb4a8e86f6c385e14a17ad") == true)
                    {
                        // 如果2者都有权限，则弹出核算列表
                        ShowForm("HS_STORAGEACCTLIST");
                        return;
                    }
                    else
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("当前用户没有入库核算列表的查看权限！", "003043000013492", SubSystemType.FIN));
                        e.Cancel = true;
                        return;
                    }

                case ZANGU:
                    //安全访问校验
                    if (IsPermissionAuthored("HS_INSTOCKESTIMATE", "6e44119a58cb4a8e86f6c385e14a17ad") == true)
                    {
                        ShowForm("HS_INSTOCKESTIMATE");
                        return;
                    }   
                    this.View.ShowMessage(ResManager.LoadKDString("当前用户没有入库成本维护的查看权限！", "003043000013493", SubSystemType.FIN));
                    e.Cancel = true;
                    return;
                
                default:
                    break;
            }
        }
        /// <summary>
        /// 返回采购入库核算参数
        /// </summary>
        private void SetReturnParameter()
        {
            // Runs the full validation, which also rebuilds stockInParaList and saves the profile.
            // Only the first parameter is handed back to the parent, so when several organization
            // and policy pairs are selected the others are not returned.
            if (false == OneWizaidCheck())
            {
                return;
            }
            if (stockInParaList.IsEmpty())
            {
                this.View.ShowMessage(ResManager.LoadKDString("获取采购入库核算参数失败！", "003043000024440", SubSystemType.FIN));
                return;
            }

            this.View.ReturnToParentWindow(stockInParaList[0]);
            this.View.Close();
        }
        /// <summary>
        /// BarItemClick
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            // Toolbar of the schedule grid. Its items send a service, cancel one, open the
            // in-stock accounting list under the same permission check as the button, or reload
            // the grid.
            switch (e.BarItemKey.ToUpperInvariant())
            {                
                case tbSendService:
                    SendService();
                    break;
                case tbCancelService:
                    CancelService();
                    break;
                case tbViewStockInBill:
                    //安全访问校验
                    if (IsPermissionAuthored("HS_STORAGEACCTLIST", "6e44119a58cb4a8e86f6c385e14a17ad") == true)
                    {
                        // 如果2者都有权限，则弹出核算列表
                        ShowForm("HS_STORAGEACCTLIST");
                    }
                    else
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("当前用户没有入库核算列表的查看权限！", "003043000013492", SubSystemType.FIN));
                        e.Cancel = true;
                        return;
                    }
                    break;
                case tbRefresh:
                    LoadScheduleInfo();
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// 表单加载
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // Setup runs only on the first binding. entityObject is null here when
            // AfterCreateNewData did not have a full system, organization and policy set; the
            // saved profile or the defaults then fill the form.
            if (_firstLoaded == true)
            {
                return;
            }
            base.AfterBindData(e);
            _firstLoaded = true;
            #region UserParamter
            if (entityObject == null)
            {
                LoadUserProfile();
            }
            #endregion
            // 设置进度条不可见
            ((ProgressBar)this.View.GetControl("FProgressBar")).Visible = false;
            // The buttons and wizard navigation start disabled. OnQueryProgressValue enables them
            // again when a run reaches 100.
            SetControlEnabled(false);
            FinUtil.FINStdLockField(this.View, FACCTGORGID, "FAcctgSysId");
            SetCurYearPeriod();

            #region 从采购入库核算进来，只是设置采购入库核算参数
            if (FromOutStockCal)
            {
                // In return mode, the previous parameter object taken from the parent restores the
                // two flags and the calculation types. The types are written back as the
                // comma-separated integer values of the dictionary keys, and an empty dictionary
                // gives an empty string.
                IDynamicFormView parentView = this.View.ParentFormView;
                if (parentView != null)
                {
                    object obj = parentView.OpenParameter.GetCustomParameter("PreStockInParaObject");
                    if (obj != null)
                    {
                        StorageAccountParaBase stockInPara = obj as StorageAccountParaBase;

                        this.View.Model.SetValue("FDELADJBEFORECAL", stockInPara.DeleteAdjustDataBeforeCal);
                        this.View.Model.SetValue("FChkReCalEstimateCost", stockInPara.ReCalEstimateCost);
                        string selectInstocktype = string.Empty;
                        if (!stockInPara.SelectInstockTypeDict.IsEmpty())
                        {
                            List<int> initInstockTypes = stockInPara.SelectInstockTypeDict.Select(p => (int)p.Key).ToList();
                            selectInstocktype = string.Join(",", initInstockTypes.ToArray());
                        }
                        this.View.Model.SetValue("FCalTypeSelect", selectInstocktype);
                        this.View.UpdateView();
                    }
                }
                // The selectors are locked, and Cancel, Previous and Finish are hidden, so that
                // Next, relabelled here, is the only way out. WizardStepChanging turns that button
                // into the return action.
                this.View.StyleManager.SetEnabled("FAcctgSysId", "FAcctgSysId", false);
                this.View.StyleManager.SetEnabled(FACCTGORGID, FACCTGORGID, false);
                this.View.StyleManager.SetEnabled(FACCTPOLICYID, FACCTPOLICYID, false);

                this.View.StyleManager.SetVisible("FCancel", "StorageAccount", false);
                this.View.StyleManager.SetVisible("FPrevious", "StorageAccount", false);
                this.View.StyleManager.SetVisible("FFinish", "StorageAccount", false);
                string mystr = ResManager.LoadKDString("设置采购入库核算参数", "003043000024441", SubSystemType.FIN);
                this.View.SetFormTitle(new LocaleValue(mystr, this.Context.UserLocale.LCID));
                this.View.GetControl<Button>("FNext").Text = ResManager.LoadKDString("返回", "003043000024442", SubSystemType.FIN);
            }
            #endregion
        }
        #endregion
        #region 自定义方法
        /// <summary>
        /// 根据会计体系和会计组织和会计政策设置年和期
        /// </summary>
        private void SetCurYearPeriod()
        {
            // Uses the live system and only the first selected organization and policy, and
            // returns early, leaving year and period untouched, if any of the three is missing.
            // Year and period are cleared before the lookup so that a null result leaves them
            // empty rather than stale. For example, system 1, organizations [10, 20] and policies
            // [5] query the year and period for 1, 10 and 5.
            if (this.AcctSysID == 0)
            {
                return;
            }
            //核算组织
            List<long> lstOrgID = GetAcctOrgList();
            if (lstOrgID == null || lstOrgID.Count == 0)
            {
                return;
            }
            //会计政策
            List<long> lstPolicyId = GetAcctPolicyList();
            if (lstPolicyId == null || lstPolicyId.Count == 0)
            {
                return;
            }
            long lngOrgID = lstOrgID.FirstOrDefault();
            long lngPolicyId = lstPolicyId.FirstOrDefault();
            View.Model.SetValue(FCURYEAR, null);
            View.Model.SetValue(FCURPERIOD, null);

            Kingdee.BOS.JSON.JSONObject jsb = CommonServiceHelper.GetSystemCurYearPeriod(Context, this.AcctSysID, lngOrgID, lngPolicyId, "HS");
            if (jsb != null)
            {
                int curyear = jsb.GetInt("CurYear");
                int curperiod = jsb.GetInt("CurPeriod");
                View.Model.SetValue(FCURYEAR, curyear.ToString());
                View.Model.SetValue(FCURPERIOD, curperiod.ToString());
            }

            View.UpdateView();
        }
        /// <summary>
        /// 获取核算组织列表
        /// </summary>
        /// <returns></returns>
        protected List<long> GetAcctOrgList()
        {
            // Ids come back in the order the rows appear in the multi-select field.
            return GetRefEntityIdList(FACCTGORGID);
        }
        /// <summary>
        /// 获取会计政策列表
        /// </summary>
        /// <returns></returns>
        protected List<long> GetAcctPolicyList()
        {
            return GetRefEntityIdList(FACCTPOLICYID);
        }
        /// <summary>
        /// 获取引用实体列表
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <returns></returns>
        protected List<long> GetRefEntityIdList(string fieldKey)
        {
            //引用类字段
            DynamicProperty bsProperty = View.BusinessInfo.GetField(fieldKey).DynamicProperty;
            //得到引用类字段的集合
            DynamicObjectCollection dycCol = bsProperty.GetValue<DynamicObjectCollection>(this.View.Model.DataObject);
            // Each row of the multi-select collection holds the referenced record under the field
            // key, and the Id is read from that record. Null rows are skipped, and an empty
            // selection gives an empty list.
            List<long> returnLst = new List<long>();
            foreach (DynamicObject obj in dycCol)
            {
                if (obj == null)
                {
                    continue;
                }
                returnLst.Add((long)((DynamicObject)obj[fieldKey])["Id"]);
            }
            return returnLst;
        }


        /// <summary>
        /// 进度条隐藏
        /// </summary>
        private void SetProgressBarHide()
        {
            // The value is reset to 0 before the bar is hidden, so the next run starts from an
            // empty bar.
            ProgressBar pcProcess = this.View.GetControl<ProgressBar>("FProgressBar");
            if (pcProcess != null)
            {
                pcProcess.SetValue(0);
                pcProcess.Visible = false;
            }
        }


        /// <summary>
        /// Runs on each progress query. At 100, which only AsyncCallback sets, the bar is hidden,
        /// the network-control locks taken in CheckCanDoCal are committed and cleared, and the
        /// buttons are enabled again. Releasing the locks therefore waits on the background
        /// calculation's callback.
        /// </summary>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            if (_processRate <= 95)
            {
                _processRate += 1;
            }

            // The caption shows the same percentage as the bar value.
            e.Caption = string.Format(ResManager.LoadKDString("正在进行入库核算{0}%", "003043000009760", SubSystemType.FIN), _processRate);
            e.Value = _processRate;
            if (e.Value >= 100)
            {
                // 进度条隐藏
                SetProgressBarHide();
                //释放网控
                NetControlServiceHelper.BatchCommitNetCtrl(Context, lstResult);
                //lst清空
                lstResult.Clear();
                SetControlEnabled(true);
            }
        }
        /// <summary>
        /// 加载进度栏
        /// </summary>
        private void LoadScheduleInfo()
        {
            // Rebuilds the FEntity grid from this user's schedule records, and when there are none
            // only the view is refreshed. Each record's values are written by row index starting
            // at 0, between BeginIniti and EndIniti, and the grid is refreshed once at the end.
            entityObject.ScheduleInfoList.Clear();
            this.View.Model.CreateNewEntryRow("FEntity");
            DynamicObjectCollection collection = LoadScheduleObj();
            if (collection == null || collection.Count == 0)
            {
                this.View.UpdateView("FEntity");
                return;
            }
            int row = 0;
            entityObject.ScheduleInfoList.Clear();
            
            foreach (var entry in collection)
            {
                this.View.Model.CreateNewEntryRow("FEntity");

                this.View.Model.BeginIniti();
                this.View.Model.SetValue(FBEGINTIME, entry[FBEGINTIME], row);
                this.View.Model.SetValue(FENDTIME, entry[FENDTIME], row);
                this.View.Model.SetValue(FScheduleId, entry[FScheduleId], row);
                this.View.Model.SetValue(FRESULT, entry[FRESULT], row);//计划结果
                this.View.Model.SetValue(FSTATUS, entry[FSTATUS], row);
                this.View.Model.SetValue(FSUCCESS, entry[FSUCCESS], row);
                this.View.Model.SetValue(FID, entry[FID], row);
                this.View.Model.EndIniti();

                row++;
            }


            this.View.UpdateView("FEntity");
        }
        /// <summary>
        /// 加载计划信息
        /// </summary>
        /// <returns></returns>
        private DynamicObjectCollection LoadScheduleObj()
        {
            //获得过滤条件
            string strWhere = string.Format(@"FScheduleId='{0}'", ScheduleId);
            // Filters on this user's ScheduleId only. An empty result is returned as null, so
            // callers test for null.
            DynamicObjectCollection coll = CommonServiceHelper.GetScheduleInfo(this.Context, strWhere);
            if (coll == null || coll.Count == 0)
            {
                return null;
            }
            return coll;
        }
        /// <summary>
        /// 取消服务
        /// </summary>
        private void CancelService()
        {
            // Only rows ticked in the grid count. Their schedule Ids are wrapped in single quotes
            // with inner quotes doubled, so ab'c becomes 'ab''c', and joined with commas into an
            // IN list. If nothing is ticked, the method stops.
            DynamicObjectCollection coll = null;
            if (entityObject.ScheduleInfoList == null || entityObject.ScheduleInfoList.Count == 0)
            {
                return;
            }
            List<string> lstSchedule = new List<string>();
            foreach (var FSchedule in entityObject.ScheduleInfoList)
            {
                if (FSchedule.FCHECK)
                {
                    lstSchedule.Add("'" + (FSchedule.FScheduleId ?? "").Replace("'", "''") + "'");
                }
            }

            string strIds = string.Join(",", lstSchedule);
            if (string.IsNullOrEmpty(strIds))
            {
                return;
            }
            // Only schedules still in the limited status can be cancelled. If none of the ticked
            // ones is, a message says the service was not sent, is running or has finished.
            string strWhere = string.Format("FSTATUS = '{0}' and FScheduleId in({1})",
                ((int)EnumStatus.limited).ToString(), strIds);
            coll = CommonServiceHelper.GetScheduleInfo(this.Context, strWhere);
            if (coll == null || coll.Count == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("还没有发送服务或服务在运行或已完成，不能取消！", "003043000000928", SubSystemType.FIN));
                return;
            }

            // The schedule is deleted by this user's ScheduleId. The info record of the first
            // matching row is then deleted by its FID, and the grid is reloaded.
            ScheduleBusinessServiceHelper.DeleteSchedule(this.Context, ScheduleId);

            // 删除对应的调度信息
            DeleteScheduleInfo(coll[0][FID]);

            this.View.ShowMessage(ResManager.LoadKDString("服务取消成功！", "003043000000925", SubSystemType.FIN));
            // 更新列表
            LoadScheduleInfo();
        }
        /// <summary>
        /// 删除调度信息
        /// </summary>
        /// <param name="fidObj"></param>
        private void DeleteScheduleInfo(object fidObj = null)
        {
            // Without an FID, the first schedule record whose ScheduleId starts with HS_CALSTOCKIN
            // is chosen, for any user; if there is none, nothing is deleted. The record is removed
            // by primary key through the FIN_SCHEDULEINFO form metadata.
            if (fidObj == null)
            {
                string strWhere = string.Format(" FScheduleId like '{0}%'", "HS_CALSTOCKIN");

                DynamicObjectCollection objs = CommonServiceHelper.GetScheduleInfo(this.Context, strWhere);
                if (objs == null || objs.Count == 0)
                {
                    return;
                }
                fidObj = objs[0][FID];
            }

            FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "FIN_SCHEDULEINFO", true);
            DynamicObjectType dot = meta.BusinessInfo.GetDynamicObjectType();
            //可能调度信息已经被删除 重复删除会导致报错
            long fid = Convert.ToInt64(fidObj);
            BusinessDataServiceHelper.Delete(this.Context, new object[] { fid }, dot);
        }
        /// <summary>
        /// 发送服务
        /// </summary>
        private void SendService()
        {
            // 先判断当前组织当前用户已经发送了未完成、进行中的服务无，如果有，则弹出提示，不能发送
            string strScheduleWhere = string.Format("FSTATUS <> '{0}' and FUSERID={1} and FScheduleId='{2}'",
                ((int)EnumStatus.Finished).ToString(),
                Context.UserId,
                ScheduleId);
            // A second send is refused while this user has any schedule under ScheduleId whose
            // status is not Finished. OneWizaidCheck then validates the form and rebuilds
            // stockInParaList, and the whole list is sent with the plan time from FPlanTime. The
            // grid is reloaded to show the new record.
            DynamicObjectCollection collection =
                CommonServiceHelper.GetScheduleInfo(Context, strScheduleWhere);
            if (collection != null && collection.Count > 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("定时核算服务已发出且还未执行或未执行完成，请不要重复发送！", "003043000000922", SubSystemType.FIN));
                return;
            }
            bool blSucess = OneWizaidCheck();
            if (blSucess == false)
            {
                return;
            }
            DateTime date = Convert.ToDateTime(this.View.Model.GetValue("FPlanTime"));
            //发送服务
            HookServiceHelper.SendService(Context, stockInParaList, ScheduleId, date);
            // 更新列表
            LoadScheduleInfo();
        }

        /// <summary>
        /// Builds the lookup filter for the organization field, from the current system, which also
        /// refreshes acctSystemID. For the policy field it builds a filter of policies in range for
        /// the live system and the selected organizations. Any other key gets an empty string.
        /// </summary>
        private string GetFilter(string keyUpper)
        {
            string filterString = "";
            switch (keyUpper)
            {
                case "FFINORGID":
                    acctSystemID = Convert.ToInt64((View.Model.DataObject)["FAcctgSysId_Id"]);
                    filterString = GetAcctOrgFilter(acctSystemID);
                    break;
                case "FACCTPOLICYID":
                    List<string> lstInfo = CommonBusinessUtils.GetMutiSelectBaseDataList(this.Context, (DynamicObjectCollection)this.View.Model.DataObject[FACCTGORGID], FACCTGORGID, "Id");
                    string allOrgID = "";
                    if (lstInfo == null || lstInfo.Count == 0)
                    {
                        allOrgID = "0";
                    }
                    else
                    {
                        // Selected organization Ids are joined with commas, so 10 and 20 give
                        // "10,20". With no organizations, "0" is passed instead of an empty list.
                        allOrgID = String.Join(",", lstInfo.ToArray());
                    }

                    filterString = CommonBusinessUtils.GetAcctPolicyFilterByAcctRange(this.Context, this.AcctSysID, allOrgID, true);
                    break;
                default:
                    break;
            }
            return filterString;
        }
        /// <summary>
        /// Only the policy lookup is checked: the selected organization Ids are joined and
        /// CheckHaveAcctPolicy decides, with the view passed in. Every other key passes.
        /// </summary>
        private bool CheckBaseData(string fieldKeyUpper)
        {
            bool bReturn = true;
            switch (fieldKeyUpper)
            {
                case FACCTPOLICYID:
                    List<long> lstInfo = entityObject.FFinOrgIDList.Select(o => o.FFinOrgID_Id).ToList();
                    string allOrgID = String.Join(",", lstInfo);
                    bReturn = CommonBusinessUtils.CheckHaveAcctPolicy(Context, AcctSysID, allOrgID, View, true);
                    break;
                default:
                    bReturn = true;
                    break;
            }
            return bReturn;
        }
        /// <summary>
        /// 加载用户默认设置
        /// </summary>
        private void LoadUserProfile()
        {
            #region UserParamter
            // Loads the profile that OneWizaidCheck saved under the key userId&orgId; user 100 in
            // organization 1 gives 100&1. Any exception while loading is swallowed and treated as
            // no profile.
            Kingdee.BOS.Orm.DataEntity.DynamicObject profile = null;
            try
            {
                string strUserDef = string.Format("{0}&{1}", this.Context.UserId, this.Context.CurrentOrganizationInfo.ID);
                profile = UserParamterServiceHelper.Load(this.Context, this.View.Model.BusinessInfo, this.Context.UserId, this.View.Model.BusinessInfo.GetForm().Id, strUserDef);
            }
            catch
            { }
            entityObject = new StorageAccountObject(this.View.Model, this.View.Model.DataObject);
            if (profile != null)
            {
                // The profile is copied and wrapped on its own, so its values can be read without
                // touching the form's data object.
                DynamicObject cloneObjs = ObjectUtils.CreateCopy(profile) as DynamicObject;
                StorageAccountObject appInfo = new StorageAccountObject(cloneObjs);
                entityObject.FAcctgSysId_Id = appInfo.FAcctgSysId_Id;
                entityObject.FFinOrgIDList.Clear();
                // Saved organizations outside the permission list are dropped. If none remain,
                // loading stops with only the system set.
                foreach (StorageAccountObject.RefEntity finOrg in appInfo.FFinOrgIDList)
                {
                    //取属于自己权限范围内的组织
                    if (!permissionOrgList.Any(r => r == finOrg.FFinOrgID_Id))
                    {
                        continue;
                    }
                    entityObject.FFinOrgIDList.Add(finOrg);
                }
                List<long> lstInitAcctOrgIDs = entityObject.FFinOrgIDList.Select(r => r.FFinOrgID_Id).ToList();
                if (lstInitAcctOrgIDs == null || lstInitAcctOrgIDs.Count == 0)
                {
                    return;
                }
                SetMutiFinOrgBaseDataName();
                string allInitAcctOrgIDs = String.Join(",", lstInitAcctOrgIDs.ToArray());
                // Saved policies are kept only if they are among those initialised for the system
                // and the remaining organizations. If none are initialised, loading stops before
                // any policy is set.
                List<long> lstProAccPoItyIDs = CommonBusinessUtils.GetInitedAcctPolicyIdList(this.Context, entityObject.FAcctgSysId_Id, allInitAcctOrgIDs);
                if (lstProAccPoItyIDs == null || lstProAccPoItyIDs.Count == 0)
                { return; }
                entityObject.FACCTPOLICYIDList.Clear();

                foreach (StorageAccountObject.PolicyRefEntity policy in appInfo.FACCTPOLICYIDList)
                {
                    if (lstProAccPoItyIDs.Contains(policy.FACCTPOLICYID_Id))
                    {
                        entityObject.FACCTPOLICYIDList.Add(policy);
                    }
                }
                // The single organization and policy saved with the profile become the fallback
                // values for GetCurYearPeriod. The calculation types are not taken from the
                // profile: every type allowed for the edition is selected.
                entityObject.FSingleFinOrgId_Id = appInfo.FSingleFinOrgId_Id;
                entityObject.FSingleAcctPolicyId_Id = appInfo.FSingleAcctPolicyId_Id;
                SetMutiAcctPolicyBaseDataName();

                string selectInstocktype = string.Empty;
                selectInstocktype = GetInStockTypeStringFromEnum();
                this.View.Model.SetValue("FCalTypeSelect", selectInstocktype);
                return;
            }
            #endregion

            // With no profile, the default system is used. The organization is the current one in
            // a single-organization context; with several organizations it is the main
            // organization above the current one, or 0 when none is found.
            acctSystemID = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
            //数据中心表的核算体系ID第一次加载后，默认缺省带入
            entityObject.FAcctgSysId_Id = acctSystemID;
            if (!this.Context.IsMultiOrg)
            {
                this.finOrgID = this.Context.CurrentOrganizationInfo.ID;
            }
            else
            {
                //根据当前用户所在的业务组织获取其所属的财务组织ID，需要循环所有的主体组织，若无返回0
                this.finOrgID = CommonServiceHelper.GetMainOrgIDBySubOrgID(View.Context, this.Context.CurrentOrganizationInfo.ID);
            }
            // An organization is preset only when it is permitted. A policy is preset only when
            // the organization's default policy is among those initialised for it; otherwise the
            // policy stays empty.
            if (finOrgID > 0)
            {
                //根据当前用户所在的财务组织获取其所属的核算组织信息
                if (!permissionOrgList.Any(r => r == finOrgID))
                {
                    return;
                }
                SetFinOrgData(finOrgID);
                List<long> lstProAccPoItyIDs = CommonBusinessUtils.GetInitedAcctPolicyIdList(this.Context, acctSystemID, finOrgID.ToString());
                if (lstProAccPoItyIDs == null || lstProAccPoItyIDs.Count == 0)
                { return; }
                acctPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, finOrgID, acctSystemID);
                if (!lstProAccPoItyIDs.Contains(acctPolicyId))
                {
                    return;
                }
                SetAcctPolicyData(acctPolicyId);
            }
        }

        /// <summary>
        /// 选择所有核算类型
        /// </summary>
        private string GetInStockTypeStringFromEnum()
        {
            // Builds the comma-separated integer values of every InstockCalType except None. The
            // standard edition also leaves out PriceCostAdjust and InExchange.
            string returnStr = string.Empty;
            List<int> lstIntAllTypes = new List<int>();
            //排除枚举为0的类型
            Array allTypes = Enum.GetValues(typeof(InstockCalType));
            foreach (int instockFlag in allTypes)
            {
                if (instockFlag == (int)InstockCalType.None)
                {
                    continue;
                }
                //专业版不需要对应的枚举
                if (this.Context.IsStandardEdition()
                    && (instockFlag == (int)InstockCalType.PriceCostAdjust
                    || instockFlag == (int)InstockCalType.InExchange))
                {
                    continue;
                }
                lstIntAllTypes.Add(instockFlag);
            }
            returnStr = String.Join(",", lstIntAllTypes.ToArray());
            return returnStr;
        }


        /// <summary>
        /// 设置财务组织数据
        /// </summary>
        /// <param name="orgId"></param>
        private void SetFinOrgData(long orgId)
        {
            //不在权限范围内的组织不设置
            if (!permissionOrgList.Any(r => r == orgId))
            {
                return;
            }
            // The organization is written as a one-Id selection only when it is in
            // permissionOrgList, and the displayed names are then refreshed. An unpermitted Id
            // leaves the field unchanged.
            this.View.Model.SetValue(FACCTGORGID, new string[] { orgId.ToString() });
            SetMutiFinOrgBaseDataName();
        }

        /// <summary>
        /// 设置会计政策数据
        /// </summary>
        /// <param name="policyId"></param>
        private void SetAcctPolicyData(long policyId)
        {
            // Unlike SetFinOrgData, this method makes no permission check for the policy.
            this.View.Model.SetValue(FACCTPOLICYID, new string[] { policyId.ToString() });
            SetMutiAcctPolicyBaseDataName();
        }
        /// <summary>
        /// 设置财务组织多选基础资料默认值
        /// </summary>
        private void SetMutiFinOrgBaseDataName()
        {
            // The names of all selected rows, joined with semicolons, go into the display field.
            string mvalue = CommonBusinessUtils.GetMutiSelectBaseDataName(this.Context, (DynamicObjectCollection)this.View.Model.DataObject[FACCTGORGID], FACCTGORGID, ";");
            this.Model.SetValue("FFinOrgName", mvalue);
        }
        /// <summary>
        /// 设置会计政策多选基础资料默认值
        /// </summary>
        private void SetMutiAcctPolicyBaseDataName()
        {
            string mvalue = CommonBusinessUtils.GetMutiSelectBaseDataName(this.Context, (DynamicObjectCollection)this.View.Model.DataObject[FACCTPOLICYID], FACCTPOLICYID, ";");
            this.Model.SetValue("FACCTPOLICYNAME", mvalue);
        }
        /// <summary>
        /// Looks up the Org_AccountSystem row of account type 1 that links the system and the main
        /// organization. If found, its FISDefault value becomes defaultAcctSystemID and true is
        /// returned. Otherwise false is returned and the field is untouched.
        /// </summary>
        private bool CheckHaveFinOrgIDByAcctSystemID(long acctSystemID, long finOrgID)
        {
            bool blResult = false;
            QueryBuilderParemeter queryPara = new QueryBuilderParemeter();
            queryPara.FormId = "Org_AccountSystem";
            queryPara.SelectItems = SelectorItemInfo.CreateItems(FMAINORGID, FISDEFAULT);
            queryPara.FilterClauseWihtKey = $" FACCTSYSTEMID={acctSystemID} AND FAcountType=1 AND {FMAINORGID}={finOrgID}";
            DynamicObjectCollection coll = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryPara);
            if (coll != null && coll.Count > 0)
            {
                defaultAcctSystemID = Convert.ToInt64(coll[0][FISDEFAULT]);
                blResult = true;
            }
            return blResult;
        }

        /// <summary>
        /// A zero system shows a prompt and yields an empty filter, which makes BeforeF7Select
        /// cancel the lookup. Otherwise the filter comes from the shared helper, with the same
        /// permission item used in OnInitialize. AppendLine leaves a trailing line break in the
        /// returned filter.
        /// </summary>
        private string GetAcctOrgFilter(long acctSystemID)
        {
            StringBuilder sbWhere = new StringBuilder();
            if (acctSystemID == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FIN));
            }
            else
            {
                string filterOrgs = CommonBusinessUtils.GetAcctOrgFilter(this.Context, this.View, acctSystemID, true, new List<string>() { "8c58ee3c2a7f4de8a1bd481ce37f10a3" });
                sbWhere.AppendLine(filterOrgs);
            }

            return sbWhere.ToString();
        }


        /// <summary>
        /// 界面向导第一步，进入第二步之前的必录项检查
        /// </summary>
        private bool OneWizaidCheck()
        {
            // Validates step one in this order: system, organizations, policies, the match between
            // organizations and policies, and end of initialisation for each pair. The first
            // failing check shows its message and returns false with nothing saved.
            // defaultAcctSystemID is set before any of the checks.
            acctSystemID = Convert.ToInt64((View.Model.DataObject)["FAcctgSysId_Id"]);

            if (CommonServiceHelper.IsMainAcctSystem(this.Context, acctSystemID))
            {
                defaultAcctSystemID = 1;
            }
            else
            {
                defaultAcctSystemID = 0;
            }
            //核算体系
            if (acctSystemID == 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择核算体系！", "003043000000712", SubSystemType.FIN), ResManager.LoadKDString("请选择核算体系！", "003043000000712", SubSystemType.FIN));
                return false;
            }
            //核算组织
            string strOrgIDs = CommonBusinessUtils.GetMutiSelectBaseDataName(this.Context, (DynamicObjectCollection)this.View.Model.DataObject[FACCTGORGID], FACCTGORGID, ";");
            if (string.IsNullOrEmpty(strOrgIDs) || String.IsNullOrWhiteSpace(strOrgIDs))
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择核算组织！", "003043000000715", SubSystemType.FIN), ResManager.LoadKDString("请选择核算组织！", "003043000000715", SubSystemType.FIN));
                return false;
            }
            //核算体系编码
            string acctSysNum = (((DynamicObject)this.View.Model.DataObject["FAcctgSysId"])["Number"]).ToString();
            string message = "";
            // lstAcctOrgIds holds the selected policy Ids, read from the policy field.
            List<string> lstAcctOrgIds = CommonBusinessUtils.GetMutiSelectBaseDataList(this.Context, (DynamicObjectCollection)this.View.Model.DataObject[FACCTPOLICYID], FACCTPOLICYID, "Id");
            if (lstAcctOrgIds == null || lstAcctOrgIds.Count == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选择会计政策！", "003043000000949", SubSystemType.FIN));
                return false;
            }
            //先根据核算体系加载核算组织
            List<string> lstFinOrgIds = CommonBusinessUtils.GetMutiSelectBaseDataList(this.Context, (DynamicObjectCollection)this.View.Model.DataObject[FACCTGORGID], FACCTGORGID, "Id");
            StringBuilder sbErr = new StringBuilder();
            bool blNumberEqual = true;
            // Each returned object pairs a finOrgId with the acctPolicyIds that apply to it. An
            // empty result means none of the chosen policies fits the chosen organizations.
            List<Kingdee.BOS.JSON.JSONObject> lstReturn = CommonBusinessUtils.GetFinOrgAcctPolicyIds(this.Context, acctSystemID, lstFinOrgIds, lstAcctOrgIds);
            if (lstReturn == null || lstReturn.Count == 0)            {
                this.View.ShowMessage(ResManager.LoadKDString("所选核算组织和会计政策不匹配，请重新选择！", "003043000001051", SubSystemType.FIN));
                return false;
            }
            foreach (Kingdee.BOS.JSON.JSONObject obj in lstReturn)
            {
                if (obj != null)
                {
                    long finOrgId = obj.GetLong("finOrgId");
                    // The single-value fields are set to each pair in turn so that the referenced
                    // record's Number can be read for the check. After the loop they hold the last
                    // pair, and they are saved with the profile.
                    this.View.Model.SetValue("FSingleFinOrgId", finOrgId);
                    string finOrgNum = (((DynamicObject)this.View.Model.DataObject["FSingleFinOrgId"])["Number"].ToString());
                    List<string> lstPolicyId = obj.Get("acctPolicyIds") as List<string>;
                    foreach (string polIdStr in lstPolicyId)
                    {
                        this.View.Model.SetValue("FSingleAcctPolicyId", Convert.ToInt64(polIdStr));
                        string acctPoNum = (((DynamicObject)this.View.Model.DataObject["FSingleAcctPolicyId"])["Number"].ToString());
                        // Every failing pair adds a line, so all problems are shown together
                        // rather than stopping at the first one.
                        blNumberEqual = CommonBusinessUtils.CheckIsEndInitial(this.Context, acctSystemID, finOrgId, Convert.ToInt64(polIdStr), acctSysNum, finOrgNum, acctPoNum, out message);
                        if (!blNumberEqual)
                        {
                            sbErr.AppendLine(message);
                        }
                    }
                }
            }
            if (sbErr.Length > 0)
            {
                this.View.ShowMessage(sbErr.ToString());
                return false;
            }

            // The default Ids of the two selectors feed the current year and period kept for
            // ShowForm. Each parameter built next looks up its own year and period.
            acctPolicyId = CommonBusinessUtils.GetMutiSelectBaseDataDefaultId(this.Context, (DynamicObjectCollection)this.View.Model.DataObject[FACCTPOLICYID], FACCTPOLICYID);
            finOrgID = CommonBusinessUtils.GetMutiSelectBaseDataDefaultId(this.Context, (DynamicObjectCollection)this.View.Model.DataObject[FACCTGORGID], FACCTGORGID);
            //获取当前会计年和会计期
            CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, acctSystemID, finOrgID, acctPolicyId, out curYear, out curPeriod);
            //初始化参数的过程
            GetStockInPara(lstReturn, lstAcctOrgIds);

            #region 保存用户参数
            // The profile key matches the one LoadUserProfile reads, so the next open restores
            // these choices. Validation is switched off for this save.
            string strUserDef = string.Format("{0}&{1}", this.Context.UserId,
                        this.Context.CurrentOrganizationInfo.ID);
            OperateOption option = OperateOption.Create();
            OperateOptionUtils.SetValidateFlag(option, false);
            UserParamterServiceHelper.Save(this.Context,
                this.View.BusinessInfo,
                this.View.Model.DataObject,
                this.View.Model.BusinessInfo.GetForm().Id,
                this.Context.UserId,
                option, strUserDef);
            #endregion
            return true;

        }

        /// <summary>
        /// 获取采购入库核算参数
        /// </summary>
        /// <param name="lstReturn"></param>
        /// <param name="lstAcctPolicyId"></param>
        private void GetStockInPara(List<Kingdee.BOS.JSON.JSONObject> lstReturn, List<string> lstAcctPolicyId)
        {
            // Creates one parameter per organization and policy pair. Organization A with policies
            // P1 and P2 plus organization B with P1 give three parameters, each locked separately
            // by CheckCanDoCal. The shared flags are read once: the two checkboxes default to
            // false when null, and the calculation types to an empty string.
            stockInParaList = new List<StorageAccountPara>();
            bool deleteBefore = false;

            if (this.View.Model.GetValue("FDELADJBEFORECAL") != null)
            {
                deleteBefore = (bool)this.View.Model.GetValue("FDELADJBEFORECAL");
            }
            bool bReCalFlag = false;
            string selectInstocktype = string.Empty;
            if (this.View.Model.GetValue("FChkReCalEstimateCost") != null)
            {
                bReCalFlag = (bool)this.View.Model.GetValue("FChkReCalEstimateCost");
            }

            if (this.View.Model.GetValue("FCalTypeSelect") != null)
            {
                selectInstocktype = this.View.Model.GetValue<string>("FCalTypeSelect");
            }

            // Trace writing is on only when the HS system profile value is exactly "1"; the
            // fallback "0" turns it off.
            string strWriteTrace = CommonServiceHelper.GetSystemProfile(this.Context, 0, "HS", SystemProfileKeyConst.WRITETRACE, "0");
            bool writeTrace = strWriteTrace == "1";

            foreach (Kingdee.BOS.JSON.JSONObject data in lstReturn)
            {
                if (data == null)
                {
                    continue;
                }
                long finOrgId = data.GetLong("finOrgId");
                // The organization's default policy for the system decides IsDefaultAcctPolicy for
                // each of its pairs.
                long defaultPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, finOrgId, acctSystemID);
                //同一个核算组织和核算体系下的会计政策，会有多个，跟核算组织和会计政策的组合数量有关系，
                //每个核算组织和会计政策的组合生成一个参数，便于分别加网控
                List<string> lstAccPoId = data.Get("acctPolicyIds") as List<string>;
                foreach (string polIdStr in lstAccPoId)
                {
                    long lngPolId = Convert.ToInt64(polIdStr);
                    int acYear = 0;
                    int acPeriod = 0;
                    // Year and period are looked up for each pair rather than shared, and AcctgId
                    // below is derived from all five values.
                    CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, this.acctSystemID, finOrgId, lngPolId, out acYear, out acPeriod);

                    bool isDefaultAccPolicy = false;
                    if (defaultPolicyId == lngPolId)
                    {
                        isDefaultAccPolicy = true;
                    }
                    StorageAccountPara paraObj = new StorageAccountPara();
                    paraObj.AcctSystemID = acctSystemID;
                    paraObj.AccountOrgID = finOrgId;
                    paraObj.AcctPolicyId = lngPolId;
                    // Number and name come from the selector rows with a matching Id.
                    // FirstOrDefault leaves null when no row matches.
                    NumberNameId acctgPoliy = this.GetEntryLists(FACCTPOLICYID).Where(r => r.Id == paraObj.AcctPolicyId).FirstOrDefault();
                    NumberNameId acctgOrg = this.GetEntryLists(FACCTGORGID).Where(r => r.Id == paraObj.AccountOrgID).FirstOrDefault();

                    // GetAcctgSys shows a message and returns null when no system is selected.
                    paraObj.AcctgSys = this.GetAcctgSys();
                    paraObj.AcctgOrg = acctgOrg;
                    paraObj.AcctPolicy = acctgPoliy;
                    paraObj.WriteTrace = writeTrace;
                    paraObj.DefaultAcctSystem = this.defaultAcctSystemID;
                    paraObj.DefaultAcctPolicyId = defaultPolicyId;
                    paraObj.IsDefaultAcctPolicy = isDefaultAccPolicy;
                    paraObj.VerifyCal = false;
                    paraObj.CurYear = acYear;
                    paraObj.CurPeriod = acPeriod;
                    paraObj.Context = Context;
                    paraObj.DeleteAdjustDataBeforeCal = deleteBefore;
                    paraObj.ReCalEstimateCost = bReCalFlag;
                    paraObj.IsFromInventoryAcctgView = true;
                    paraObj.AcctgId = CommonServiceHelper.GetAcctgID(this.Context, paraObj.AcctSystemID, paraObj.AccountOrgID, paraObj.AcctPolicyId, paraObj.CurYear, paraObj.CurPeriod);
                    // Calculation types are added last. With an empty selection the dictionary is
                    // not assigned.
                    GetSelectInstockCalType(paraObj, selectInstocktype);
                    stockInParaList.Add(paraObj);
                }
            }
        }
        /// <summary>
        /// 获取核算体系
        /// </summary>
        /// <returns></returns>
        protected NumberNameId GetAcctgSys()
        {
            // Returns the Id, number and name of the selected system, or null after a message when
            // nothing is selected or the Id is 0.
            DynamicObject acctSys = this.Model.GetValue("FAcctgSysId") as DynamicObject;
            if (acctSys == null || Convert.ToInt64(acctSys["Id"]) == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选择核算体系！", "003192000009332", SubSystemType.FIN));
                return null;
            }
            return new NumberNameId(acctSys);
        }

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <returns></returns>
        protected List<NumberNameId> GetEntryLists(string fieldKey)
        {
            //引用类字段
            DynamicProperty bsProperty = View.BusinessInfo.GetField(fieldKey).DynamicProperty;
            //得到引用类字段的集合
            DynamicObjectCollection dycCol = bsProperty.GetValue<DynamicObjectCollection>(this.View.Model.DataObject);
            // Rows are read as in GetRefEntityIdList but wrapped with number and name, and a
            // repeated Id is kept once; Ids 10, 20, 10 give two entries.
            List<NumberNameId> returnLst = new List<NumberNameId>();
            foreach (DynamicObject obj in dycCol)
            {
                if (obj == null)
                {
                    continue;
                }
                NumberNameId numberName = new NumberNameId((obj[fieldKey]) as DynamicObject);
                if (returnLst.Any(p => p.Id == numberName.Id))
                {
                    continue;
                }
                returnLst.Add(numberName);
            }
            return returnLst;
        }
        /// <summary>
        /// 设置选择的核算类型
        /// </summary>
        /// <param name="paraObj"></param>
        /// <param name="selectCalType"></param>
        private void GetSelectInstockCalType(StorageAccountPara paraObj, string selectCalType)
        {
            // Turns the comma-separated type string into a dictionary that marks each chosen type
            // true. Each piece is converted to a short, and values matching none of the five cases
            // are ignored. An empty string leaves the dictionary unassigned.
            if (string.IsNullOrEmpty(selectCalType))
            {
                return;
            }
            List<string> types = selectCalType.Split(',').ToList();
            if (types.IsEmpty())
            {
                return;
            }
            paraObj.SelectInstockTypeDict = new Dictionary<InstockCalType, bool>();
            foreach (string type in types)
            {
                short typeShort = Convert.ToInt16(type);
                switch (typeShort)
                {
                    case (short)InstockCalType.OutExchange:
                        paraObj.SelectInstockTypeDict.Add(InstockCalType.OutExchange, true);
                        break;
                    case (short)InstockCalType.StockIn:
                        paraObj.SelectInstockTypeDict.Add(InstockCalType.StockIn, true);
                        break;
                    case (short)InstockCalType.ReturnCostAdjust:
                        paraObj.SelectInstockTypeDict.Add(InstockCalType.ReturnCostAdjust, true);
                        break;
                    case (short)InstockCalType.PriceCostAdjust:
                        paraObj.SelectInstockTypeDict.Add(InstockCalType.PriceCostAdjust, true);
                        break;
                    case (short)InstockCalType.InExchange:
                        paraObj.SelectInstockTypeDict.Add(InstockCalType.InExchange, true);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// 向导界面，第一步界面完成后，调用核算方法
        /// </summary>
        private void WizardCalMaterialCost()
        {
            // 调用采购入库核算方法，并获取进度条的值，用于显示
            HookServiceHelper.WizardCalMaterialCost(this.Context, stockInParaList);
        }
        /// <summary>
        /// 弹出表单
        /// </summary>
        /// <param name="formId"></param>
        private void ShowForm(string formId)
        {
            // Opens the form in a new main tab in view status. The Ids, year and period are put on
            // this view's own open parameters. They use the same custom keys AfterCreateNewData
            // reads from its parent view, so the opened form can read them from its parent.
            BillShowParameter listParameter = new BillShowParameter();
            listParameter.FormId = formId;
            listParameter.Status = OperationStatus.VIEW;
            listParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            GetCurYearPeriod();
            this.View.OpenParameter.SetCustomParameter("acctSystemID", acctSystemID.ToString());
            this.View.OpenParameter.SetCustomParameter("finOrgID", finOrgID.ToString());
            this.View.OpenParameter.SetCustomParameter("acctPolicyId", acctPolicyId.ToString());
            this.View.OpenParameter.SetCustomParameter("curYear", curYear.ToString());
            this.View.OpenParameter.SetCustomParameter("curPeriod", curPeriod.ToString());
            this.View.ShowForm(listParameter);
        }
        /// <summary>
        /// 获取年和期间
        /// </summary>
        private void GetCurYearPeriod()
        {
            // Fills each Id that is still 0 from entityObject. Year and period are looked up again
            // only when the policy was 0; otherwise curYear and curPeriod keep the values from the
            // last OneWizaidCheck, or 0.
            if (this.acctSystemID == 0)
            {
                this.acctSystemID = entityObject.FAcctgSysId_Id;
            }
            if (this.finOrgID == 0)
            {
                this.finOrgID = entityObject.FSingleFinOrgId_Id;
            }
            if (this.acctPolicyId == 0)
            {
                this.acctPolicyId = entityObject.FSingleAcctPolicyId_Id;
                //获取当前会计年和会计期
                CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, acctSystemID, finOrgID, acctPolicyId, out curYear, out curPeriod);
            }
        }

        /// <summary>
        /// Shows the progress bar and queues the calculation. Nothing is queued when the layout has
        /// no FProgressBar or the control cannot be found.
        /// </summary>
        private void DoActionUnderNetworkControl()
        {

            try
            {
                if (this.View.LayoutInfo.GetAppearance("FProgressBar") != null)
                {
                    ProgressBar pcProcess = this.View.GetControl<ProgressBar>("FProgressBar");
                    if (pcProcess != null)
                    {
                        // Polling starts with the bar folded at 0, and navigation is disabled
                        // while the run is in progress.
                        pcProcess.Start(5);
                        pcProcess.InvokeControlMethod("SetCurrentValue", 0);

                        pcProcess.SetFoldingStyle(true);
                        pcProcess.Visible = true;
                        SetControlEnabled(false);

                        // The rate is set to 50 before queuing, so the polled bar jumps to half
                        // and then climbs by one per poll. It never passes 96 on its own; only
                        // AsyncCallback's 100 completes it, and it is not overwritten afterwards.
                        _processRate = 50;

                        // The calculation runs as a queued background task and the method returns
                        // before it ends. The callback only sets the rate and reports errors.
                        MainWorker.QuequeTask(this.Context,
                           () => this.WizardCalMaterialCost(),
                           (result) =>
                           {
                               AsyncCallback(result);
                           }
                           );
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while starting writes an operation log entry and is rethrown as
                // KDException, with a general message and the original message as detail.
                WriteLog();
                throw new KDException(ResManager.LoadKDString("操作不成功!", "003006000001954", SubSystemType.FIN),
                    ex.Message);
            }
        }
        /// <summary>
        /// 检查该组织的网控，并检查当前是否有核算计算的操作
        /// </summary>
        private bool CheckCanDoCal()
        {
            // Takes one network-control lock per parameter, keyed by this class name plus the
            // parameter's AcctgId and registered as its own mutex. If any lock fails to start, or
            // any pair is already being costed or in period-end closing, all locks taken are
            // committed, the list is cleared and false is returned. On success the locks stay in
            // lstResult until the run reaches 100.
            LocaleValue billName = this.View.BusinessInfo.GetForm().Name;
            lstResult.Clear();
            //加网控
            DynamicObject acctSys = this.Model.GetValue("FAcctgSysId") as DynamicObject;
            string acctSysName = Convert.ToString(acctSys["NAME"]);
            //先判断当前操作是否会冲突
            DynamicObjectCollection dycFinOrg = this.Model.GetValue(FACCTGORGID) as DynamicObjectCollection;
            // Organization and policy names by Id, used only to label conflict messages in the
            // form system+organization+policy.
            Dictionary<long, string> dicOrg = dycFinOrg.ToDictionary(k => Convert.ToInt64(k["FFinOrgID_Id"]), v => Convert.ToString((v[FACCTGORGID] as DynamicObject)["NAME"]));
            DynamicObjectCollection dycAcctPolicy = this.Model.GetValue(FACCTPOLICYID) as DynamicObjectCollection;
            Dictionary<long, List<DynamicObject>> dicPolicy = PublicFunction.GetDictInfoFromDynamicObjData<long>(dycAcctPolicy, "FACCTPOLICYID_ID");

            foreach (var stockInPara in stockInParaList)
            {
                NetworkCtrlObject netCtrlObject = NetworkCtrlServiceHelper.AddNetCtrlObj(this.Context,
                    billName, this.GetType().Name, this.GetType().Name + stockInPara.AcctgId,
                    NetworkCtrlType.CalcTypeAcctPFr, null, " ", true, true);
                NetworkCtrlServiceHelper.AddMutexNetCtrlObj(this.Context, netCtrlObject.Id, netCtrlObject.Id);
                NetWorkRunTimeParam netParam = new NetWorkRunTimeParam();
                netParam.BillName = billName;
                LocaleValue value = new LocaleValue(string.Format("{0}-({1}+{2}+{3})", (billName).ToString(), acctSysName, dicOrg[stockInPara.AccountOrgID], (dicPolicy[stockInPara.AcctPolicyId][0][FACCTPOLICYID] as DynamicObject)["NAME"]), this.Context.UserLocale.LCID);
                netParam.OperationName = value;
                netParam.OperationDesc = value.ToString();
                // Results are collected whether they started or not, and the batch commit below is
                // given the whole list.
                NetworkCtrlResult netResult = NetworkCtrlServiceHelper.BeginNetCtrl(this.Context, netCtrlObject, netParam);
                lstResult.Add(netResult);
            }
            //处理冲突情况
            var failtip = lstResult.Where(i => i.StartSuccess == false).Select(i => i.Message).ToList();
            if (failtip != null && failtip.Count > 0)
            {
                this.View.ShowWarnningMessage(string.Join("\n", failtip.ToArray()));
                NetworkCtrlServiceHelper.BatchCommitNetCtrl(this.Context, lstResult);
                lstResult.Clear();
                return false;
            }

            foreach (var stockInPara in stockInParaList)
            {
                DynamicObjectCollection lstTable = AcctgErrorLogServiceHelper.GetAcctgTableInfo(this.Context, stockInPara.AcctgId);
                // The first row of the accounting table info tells whether this data is being
                // costed. FISACCTGING equal to "1" blocks the run.
                if (Convert.ToString(lstTable[0]["FISACCTGING"]) == "1")
                {
                    string str = string.Format(ResManager.LoadKDString("[{0}+{1}+{2}]正在进行出库成本核算或成本计算，请稍后再试！", "003043000022401", SubSystemType.FIN), acctSysName,
                        dicOrg[stockInPara.AccountOrgID], (dicPolicy[stockInPara.AcctPolicyId][0][FACCTPOLICYID] as DynamicObject)["NAME"]);
                    this.View.ShowWarnningMessage(str);
                    // Each early return releases the whole list, including locks for pairs already
                    // checked, and clears it, so the progress poll later has nothing left to
                    // commit.
                    NetworkCtrlServiceHelper.BatchCommitNetCtrl(this.Context, lstResult);
                    lstResult.Clear();
                    return false;
                }
                //存货核算期末结账判断
                if (BaseFunction.CheckIsNowCheckOut(this.Context, stockInPara.AcctSystemID, stockInPara.AccountOrgID, stockInPara.AcctPolicyId, stockInPara.CurYear, stockInPara.CurPeriod))
                {
                    string strProcessing = string.Format(ResManager.LoadKDString("[{0}+{1}+{2}]正在进行存货核算期末结账或反结账，请稍后再试！", "003043000022448", SubSystemType.FIN), acctSysName, dicOrg[stockInPara.AccountOrgID], (dicPolicy[stockInPara.AcctPolicyId][0][FACCTPOLICYID] as DynamicObject)["NAME"]);
                    this.View.ShowWarnningMessage(strProcessing);
                    NetworkCtrlServiceHelper.BatchCommitNetCtrl(this.Context, lstResult);
                    lstResult.Clear();
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 回调方法，重置为100% 进度条
        /// </summary>
        /// <param name="result"></param>
        private void AsyncCallback(AsynResult result)
        {
            // Sets the rate to 100 first, so the next poll finishes the bar and releases the locks
            // even when the calculation failed. A failure that carries an exception is logged
            // under HS and rethrown inside the try, so it surfaces only as an error message on the
            // view.
            try
            {
                _processRate = 100;
                if (result.Success == false && result.Exception != null)
                {
                    LoggerWithContext.Error(Context, LogSubSystem.HS.ToString(),
                        ResManager.LoadKDString("存货核算采购入库核算", "003043000014850", SubSystemType.FIN), result.Exception);
                    throw new KDException("", result.Exception.Message + result.Exception.InnerException + result.Exception.StackTrace);
                }
            }
            catch (Exception exp)
            {
                this.View.ShowErrMessage(exp.Message, "");
            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        private void WriteLog()
        {
            // Records an operation log entry for HS_CALSTOCKIN with the form's subsystem.
            // DoActionUnderNetworkControl calls it from its failure path.
            LogObject log = new LogObject();
            log.Environment = OperatingEnvironment.Win_Session;
            log.OperateName = ResManager.LoadKDString("核算", "003043000000751", SubSystemType.FIN);
            log.ObjectTypeId = "HS_CALSTOCKIN";
            log.SubSystemId = this.View.OpenParameter.SubSystemId;
            log.Description = ResManager.LoadKDString("核算成功", "003043000000271", SubSystemType.FIN);
            LogServiceHelper.WriteLog(this.Context, log);
        }
        /// <summary>
        /// 外部界面是否有权限
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="perItemId"></param>
        /// <returns></returns>
        private bool IsPermissionAuthored(string formId, string perItemId)
        {
            //如果为空，则返回无权限
            if (this.AcctOrgIDs.Count == 0)
            {
                // With no organizations selected, permission is denied without querying.
                return false;
            }
            // Permission holds if any selected organization is among those on which the user holds
            // the item for formId. Selected {10, 20} and permitted {20, 30} overlap on 20, so the
            // result is true.
            Context ctx = this.Context;
            BusinessObject orgForm = new BusinessObject();
            orgForm.SubSystemId = this.View.OpenParameter.SubSystemId;
            orgForm.PermissionControl = 1;
            orgForm.Id = formId;
            List<long> permOrgIDs = PermissionServiceHelper.GetPermissionOrg(ctx, orgForm, perItemId);
            return this.AcctOrgIDs.Intersect(permOrgIDs).Count() > 0;
        }


        /// <summary>
        /// Toggles the two list buttons and the Previous, Finish and Cancel buttons of the
        /// StorageAccount container together.
        /// </summary>
        private void SetControlEnabled(bool enable)
        {
            this.View.StyleManager.SetEnabled("FBtnCalStockList", "StorageAccount", enable);
            this.View.StyleManager.SetEnabled("FBtnStockInZanGu", "StorageAccount", enable);

            View.StyleManager.SetEnabled("FPrevious", "StorageAccount", enable);
            View.StyleManager.SetEnabled("FFinish", "StorageAccount", enable);
            View.StyleManager.SetEnabled("FCancel", "StorageAccount", enable);
        }

        /// <summary>
        /// Reads the selected system from the model on each access, unlike the cached acctSystemID
        /// field, and gives 0 when nothing is selected.
        /// </summary>
        private long AcctSysID
        {
            get
            {
                DynamicObject acctSys = this.Model.GetValue("FAcctgSysId") as DynamicObject;
                if (acctSys != null)
                {
                    return Convert.ToInt64(acctSys["Id"]);
                }
                return 0;
            }
        }

        /// <summary>
        /// Organization Ids from the multi-select rows, or an empty list when the value is not a
        /// collection.
        /// </summary>
        private List<long> AcctOrgIDs
        {
            get
            {
                DynamicObjectCollection lstAcctOrg = this.Model.GetValue(FACCTGORGID) as DynamicObjectCollection;
                if (lstAcctOrg != null)
                {
                    return lstAcctOrg.Select(o => o.GetValue<long>("FFinOrgID_Id")).ToList();
                }
                return new List<long>();
            }
        }
        /// <summary>
        /// Returns the Id only when the policy field's value is a single DynamicObject, and 0
        /// otherwise.
        /// </summary>
        private long AcctPolicyID
        {
            get
            {
                DynamicObject acctPolicy = this.Model.GetValue(FACCTPOLICYID) as DynamicObject;
                if (acctPolicy != null)
                {
                    return Convert.ToInt64(acctPolicy["Id"]);
                }
                return 0;
            }
        }
        #endregion
    }
}
