/*
 * Controls the opening-balance entry mode and business-date rules for receivable, payable and
 * cashier bill forms. OnInitialize works out the system flag from the form id, reads the start
 * date, puts a lost-focus date rule first in the rule list, and sets the opening-balance flag from
 * the parent view's "Direct" parameter. Later events build on that shared state:
 * AfterCreateNewData writes FISINIT, AfterBindData and an org change default FDATE around the
 * start date, and both titles get the opening-balance prefix. BeforeDoOperation takes a mutex
 * network lock against the AR or AP initial form, and checks write-off network control before
 * audit, unaudit and push.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.Business.PlugIn
{
    public class groupPlanInfo
    {
        public Int64 costItemId { get; set; }
        public Int64 presetBase1Id { get; set; }
        public Int64 presetBase2Id { get; set; }
        public object presetBase1 { get; set; }
        public object presetBase2 { get; set; }
        public string presetText1 { get; set; }
        public string presetText2 { get; set; }
        public decimal amount { get; set; }
        public object costDepartment { get; set; }
        public Int64 costDepartmentId { get; set; }
        public string remark { get; set; }
    }
    [Description("应收应付期初界面控制通用功能控制新增插件")]
    public class ARAPInitControlBillEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// Key of the business date field, used both for model reads and writes and as the field
        /// the plugin rule in OnInitialize watches.
        /// </summary>
        protected const string FDATE = "FDATE";
        /// <summary>
        /// True while the bill is in opening-balance mode. OnInitialize sets it from the parent
        /// view; AfterCreateNewData (copy or push) and SetFormTitle overwrite it from the ISINIT
        /// value of the data.
        /// </summary>
        protected bool isInitDesk = false;
        /// <summary>
        /// Start date kept as the parameter string, refreshed by SetStartDateValue and parsed with
        /// Convert.ToDateTime wherever it is compared.
        /// </summary>
        protected string sStartDate { get; set; }
        /// <summary>
        /// One of "CN", "AR" or "AP". It picks the parameter category, the start-date key and the
        /// mutex initial form.
        /// </summary>
        protected string strSystemFlag { get; set; }
        private string SFORMID
        {
            get
            {
                return sFormID;
            }
            set
            {
                this.sFormID = value;
            }
        }

        private string sInitDate = string.Empty;
        private string sFormID = string.Empty;

        /// <summary>
        /// 是否从父界面打开标识
        /// </summary>
        public bool ParanView { get; set; }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // The form id has to be set first, because both the system flag and ReviseValue's date
            // key depend on it.
            SFORMID = this.Model.BusinessInfo.GetForm().Id;
            if (SFORMID.StartsWith("CN"))
            {
                strSystemFlag = "CN";
            }
            else
            {
                // Every form that does not start with "CN" or "AR_" counts as AP. For example,
                // "AP_PAYBILL" gives "AP" and "AR_RECEIVEBILL" gives "AR".
                strSystemFlag = SFORMID.StartsWith("AR_") ? "AR" : "AP";
            }
            // Must run after strSystemFlag is set, because the flag picks the org field and the
            // parameter key.
            SetStartDateValue();

            // 结束初始化日
            sInitDate = CommonServiceHelper.GetParamterByCtgOrgAcct(this.Context, strSystemFlag, 0, this.Context.CurrentOrganizationInfo.ID, "EndInitialDate");

            // 加上初始化业务日期的验证
            BOSRule rule
                = View.RuleContainer.AddPluginRule(
                    "FBillHead",
                    RaiseEventType.Lostfocus,
                    ReviseValue,
                    new string[] { FDATE });
            // 把规则移动到第一个，保证其他的值先读取到（部门+核算项目，所以只能在界面上修改了）
            View.RuleContainer.Rules.Remove(rule);
            View.RuleContainer.Rules.Insert(0, rule);

            // With no parent view, ParanView stays false, so ReviseValue does nothing, and
            // isInitDesk keeps its default of false.
            if (View.ParentFormView == null) { this.ParanView = false; return; }

            this.ParanView = true;

            object direct = View.ParentFormView.OpenParameter.GetCustomParameter("Direct");
            string orderType = direct != null ? direct.ToString() : string.Empty;
            if (!string.IsNullOrWhiteSpace(orderType))
            {
                string fromFormId = View.ParentFormView.BillBusinessInfo.GetForm().Id;
                // Opening-balance mode needs three things: the parent form id is registered in
                // HaveInitFormInfos, it equals this form's id ignoring case, and Direct is "I".
                if (BaseFunction.HaveInitFormInfos.Keys.Contains(fromFormId)
                    && StringUtils.EqualsIgnoreCase(this.SFORMID, fromFormId))
                {
                    isInitDesk = orderType.Equals("I", StringComparison.OrdinalIgnoreCase);
                }
            }

            // Puts "Direct" = "I" on this view's own open parameter, so a view opened from this
            // one that runs the same check sees its parent as opening-balance.
            if (isInitDesk)
            {
                (View.OpenParameter as DynamicFormOpenParameter).SetCustomParameter("Direct", "I");
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // The only reaction to a field change is a possible re-read of the start date and a
            // new default date when the settlement org changes.
            this.SetDateTimeWhenOrgChange(e);
        }

        /// <summary>
        /// 设置新对象初始值
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // For these four forms, a bill created by copy or push takes its opening-balance flag
            // from the copied data, not from the parent view.
            if (SFORMID == "AP_Payable" || SFORMID == "AR_receivable" || SFORMID == "AR_RECEIVEBILL" || SFORMID == "AP_PAYBILL")
            {
                if (View.OpenParameter.CreateFrom == CreateFrom.Copy || View.OpenParameter.CreateFrom == CreateFrom.Push)
                {
                    // Overwrites the value decided in OnInitialize, so FISINIT matches the source
                    // bill.
                    isInitDesk = Convert.ToBoolean(View.Model.DataObject["ISINIT"]);
                    View.Model.SetValue("FISINIT", isInitDesk ? true : false);
                    // Only the receive bill resets its own "Direct" to "N" after a copy or push.
                    if (SFORMID == "AR_RECEIVEBILL")
                    {
                        (View.OpenParameter as DynamicFormOpenParameter).SetCustomParameter("Direct", "N");
                    }
                    // Returning here skips the ADDNEW branch below, so FISINIT is not written a
                    // second time.
                    return;
                }
            }
            if ((View.OpenParameter as DynamicFormOpenParameter).Status == OperationStatus.ADDNEW)    // 当前是新增
            {
                View.Model.SetValue("FISINIT", isInitDesk ? true : false);
            }
        }


        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // SetFormTitle runs first because it refreshes isInitDesk from ISINIT, and the date
            // and lock steps below read that flag.
            SetFormTitle();
            SetFormInnerTitle();
            // Read again here because the org fields are bound only now, and the start date is
            // looked up per org.
            SetStartDateValue();
            // With no start date configured there is nothing to compare against, so no date
            // default is set and the account system is not locked.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sStartDate))
            {
                return;
            }

            if ((View.OpenParameter as DynamicFormOpenParameter).Status.Equals(OperationStatus.ADDNEW))
            {
                // Opening-balance bills other than AR_receivable and AP_Payable get the day before
                // the start date. If the start date is day D, FDATE becomes D minus one day.
                if (isInitDesk && this.Model.BillBusinessInfo.GetForm().Id != "AR_receivable" && this.Model.BillBusinessInfo.GetForm().Id != "AP_Payable")
                {
                    View.Model.SetValue(FDATE, Convert.ToDateTime(sStartDate).AddDays(-1));
                }
                else
                {
                    // In normal entry, FDATE is moved up to the start date only while the system
                    // date is still before it. Otherwise the default date is kept.
                    if (TimeServiceHelper.GetSystemDateTime(this.Context) < Convert.ToDateTime(sStartDate))
                    {
                        View.Model.SetValue(FDATE, Convert.ToDateTime(sStartDate));
                    }
                }
                View.UpdateView(FDATE);
            }

            // 初始化界面启用核算体系
            if (!isInitDesk)
            {
                // In normal add or edit, FACCOUNTSYSTEM is locked when the field exists, except on
                // the receive and pay bills.
                if (((View.OpenParameter as DynamicFormOpenParameter).Status == OperationStatus.ADDNEW)
                || ((View.OpenParameter as DynamicFormOpenParameter).Status == OperationStatus.EDIT))    // 当前是新增或修改
                {
                    Field fld = this.View.Model.BusinessInfo.GetField("FACCOUNTSYSTEM");
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fld))
                    {
                        if (View.BusinessInfo.GetForm().Id != "AR_RECEIVEBILL"
                        && View.BusinessInfo.GetForm().Id != "AP_PAYBILL")
                        {
                            View.StyleManager.SetEnabled(fld, "FACCOUNTSYSTEM", false);
                        }
                    }
                }
            }
            // Second clamp for opening-balance new bills. If FDATE is still on or after the start
            // date D, for example after the AR_receivable or AP_Payable path above, it is set to D
            // minus one day.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sStartDate) && isInitDesk
                && Convert.ToDateTime(View.Model.GetValue(FDATE)) >= Convert.ToDateTime(sStartDate)
                && (View.OpenParameter as DynamicFormOpenParameter).Status.Equals(OperationStatus.ADDNEW))
            {
                View.Model.SetValue(FDATE, Convert.ToDateTime(sStartDate).AddDays(-1));
            }
        }

        /// <summary>
        /// 初始化锁检查
        /// </summary>
        /// <param name="strOperation"></param>
        /// <returns></returns>
        private bool isInitAndNewSaveDraftOperation(string strOperation)
        {
            // Lock only NEW, SAVE and DRAFT in opening-balance mode. The caller has already
            // upper-cased the name, so exact comparison is enough.
            if (isInitDesk)
            {
                if (strOperation.Equals("NEW") ||
                   strOperation.Equals("SAVE") ||
                   strOperation.Equals("DRAFT"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 操作执行前
        /// </summary>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            // Upper-cased once so that every later comparison on the operation name can be exact.
            string strOperation = e.Operation.FormOperation.Operation.ToUpperInvariant();
            if (isInitAndNewSaveDraftOperation(strOperation))
            {
                FormMetadata reMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, SFORMID, true);
                List<FormMetadata> mutexMetadata = new List<FormMetadata>();
                // Only "AR" uses the AR initial form. "CN" and "AP" both fall to the AP initial
                // form.
                if (strSystemFlag == "AR")
                {
                    mutexMetadata.Add((FormMetadata)MetaDataServiceHelper.Load(this.Context, "AR_INITIAL", true));
                }
                else
                {
                    mutexMetadata.Add((FormMetadata)MetaDataServiceHelper.Load(this.Context, "AP_INITIAL", true));
                }
                NetworkCtrlResult result = NetControlServiceHelper.GetMutexFormNetCtlResult(this.Context, reMetadata, mutexMetadata);
                // CommitNetCtrl is called in both branches, so the network-control result is
                // committed whether the operation is cancelled or goes on.
                if (!result.StartSuccess)
                {
                    View.ShowWarnningMessage(result.Message);
                    NetControlServiceHelper.CommitNetCtrl(this.Context, result);    // 调用提交方法进行遍历提交
                    e.Cancel = true;
                    return;
                }
                NetControlServiceHelper.CommitNetCtrl(this.Context, result);        // 调用提交方法进行遍历提交
            }
            if (strOperation.Equals("AUDIT")
                || strOperation.Equals("UNAUDIT")
                || strOperation.Contains("PUSH"))  // 下推
            {
                // With no selected ids there is nothing to check, and the operation goes on.
                if (e.Ids != null)
                {
                    string msg = "";
                    // Maps the four receivable and payable forms to their tables. Any other form
                    // gets an empty name, and the write-off check is skipped.
                    string tbName = this.Model.BillBusinessInfo.GetForm().Id == "AR_receivable" ? "T_AR_RECEIVABLE" :
                        this.Model.BillBusinessInfo.GetForm().Id == "AP_Payable" ? "T_AP_PAYABLE" :
                        this.Model.BillBusinessInfo.GetForm().Id == "AR_OtherRecAble" ? "T_AR_OTHERRECABLE" :
                            this.Model.BillBusinessInfo.GetForm().Id == "AP_OtherPayable" ? "T_AP_OTHERPAYABLE" : "";
                    // When the write-off network check fails, its message is shown and the
                    // operation is cancelled.
                    if (!string.IsNullOrWhiteSpace(tbName)
                        && !BaseFunction.CheckWriteOffNetControl(this.Context,
                        tbName, e.Ids, this.Model.BillBusinessInfo.GetForm().Id, out msg))
                    {
                        View.ShowErrMessage(msg);
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>设置标题
        /// 
        /// </summary>
        private void SetFormTitle()
        {
            string strStatus = string.Empty;

            // isInitDesk is refreshed from the data only when the data type has an ISINIT
            // property. Otherwise the value decided earlier stays.
            if (this.Model.DataObject.DynamicObjectType.Properties.Contains("ISINIT"))
            {
                isInitDesk = Convert.ToBoolean(View.Model.DataObject["ISINIT"]);
            }
            if ((View.OpenParameter as DynamicFormOpenParameter).Status == OperationStatus.ADDNEW)    // 当前是新增
            {
                strStatus = ResManager.LoadKDString(" - 新增", "003192000009345", SubSystemType.BD);
            }
            else if ((View.OpenParameter as DynamicFormOpenParameter).Status == OperationStatus.EDIT)   // 当前是修改
            {
                strStatus = ResManager.LoadKDString(" - 修改", "003192000009346", SubSystemType.BD);
            }
            else    // 查看
            {
                strStatus = ResManager.LoadKDString(" - 查看", "003192000009347", SubSystemType.BD);
            }
            string strTitle = this.Model.BillBusinessInfo.GetForm().Name.ToString();
            string tit = strTitle + strStatus;
            // For form name N and status suffix S, the window title becomes prefix+N+S and the
            // form caption prefix+N. Without opening-balance mode they are N+S and N.
            tit = isInitDesk ? ResManager.LoadKDString("期初", "003192000009348", SubSystemType.BD) + tit : tit;
            strTitle = isInitDesk ? ResManager.LoadKDString("期初", "003192000009348", SubSystemType.BD) + strTitle : strTitle;
            LocaleValue localTitle = new LocaleValue(tit, this.Context.UserLocale.LCID);
            LocaleValue localTit = new LocaleValue(strTitle, this.Context.UserLocale.LCID);
            View.LayoutInfo.GetFormAppearance().Caption = localTit;
            View.SetFormTitle(localTitle); //显示标题
        }
        /// <summary>标题不带各种状态
        /// 
        /// </summary>
        private void SetFormInnerTitle()
        {
            // Same name-plus-prefix rule as the caption in SetFormTitle, with no status suffix.
            string strTitle = this.Model.BillBusinessInfo.GetForm().Name.ToString();
            strTitle = isInitDesk ? ResManager.LoadKDString("期初", "003192000009348", SubSystemType.BD) + strTitle : strTitle;
            LocaleValue localTitle = new LocaleValue(strTitle, this.Context.UserLocale.LCID);
            View.SetInnerTitle(localTitle);
        }

        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            // Every bar item except close refreshes the title, so it follows the current open
            // status and the ISINIT value.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey.ToUpperInvariant(), "tbClose"))
            {
                return;
            }
            SetFormTitle();
        }

        /// <summary>
        /// 当组织变化的时候读取启用日期
        /// </summary>
        /// <param name="e"></param>
        protected virtual void SetDateTimeWhenOrgChange(DataChangedEventArgs e)
        {
            // Only a change of the settlement org field triggers this. The CN start date is read
            // from the pay org, though the trigger is still this field.
            if (e.Field.Key.ToUpperInvariant() == "FSETTLEORGID")
            {
                SetStartDateValue();
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sStartDate))
                {
                    return;
                }
                if ((View.OpenParameter as DynamicFormOpenParameter).Status.Equals(OperationStatus.ADDNEW))
                {
                    if (isInitDesk)
                    {
                        // In opening-balance mode the date is always set to the day before the
                        // start date, whatever it was before.
                        View.Model.SetValue(FDATE, Convert.ToDateTime(sStartDate).AddDays(-1));
                    }
                    else
                    {
                        // 手工录入的凭证只能在系统启用日期之后,因此余额日期给录入启用日期
                        if (TimeServiceHelper.GetSystemDateTime(this.Context) < Convert.ToDateTime(sStartDate))
                        {
                            View.Model.SetValue(FDATE, Convert.ToDateTime(sStartDate));
                        }
                    }
                    View.UpdateView(FDATE);
                }
            }
        }

        /// <summary>
        /// Plugin rule callback run when FDATE loses focus. row is the bill head data object whose
        /// date property is rewritten here.
        /// </summary>
        private void ReviseValue(DynamicObject row, object dynamicRow)
        {
            // No start date means there is nothing to correct.
            if (sStartDate.Length <= 0)
            {
                return;
            }
            // Corrections apply only to views opened from a parent view, as recorded in
            // OnInitialize.
            if (!this.ParanView)
            {
                return;
            }

            // Head property name of the date. CN_PAYAPPLY stores it as FDATE, and the other forms
            // use DATE.
            string DateKey = "DATE";
            if (StringUtils.EqualsIgnoreCase(sFormID, "CN_PAYAPPLY"))
            {
                DateKey = "FDATE";
            }
            //对于单据录入界面，不主动校正业务日期
            bool isInit = false;
            //判断选中字段为单据头
            if (new string[] { "AR_RECEIVEBILL", "AP_PAYBILL" }.Contains(ViewUtils.GetFormId(this.View)))
            {
                // The per-row opening-balance flag is read only for the receive and pay bills.
                // Other forms leave isInit false.
                isInit = Convert.ToBoolean(row["ISINIT"]);
            }
            //四个界面主动检查业务日期，按上限修改。然后弹出提示窗口
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sStartDate) && isInitDesk
                    && Convert.ToDateTime(View.Model.GetValue(FDATE)) >= Convert.ToDateTime(sStartDate))
            {
                // Opening-balance dates must come before the start date. For start date D, any
                // FDATE on or after D is reset to D minus one day.
                row[DateKey] = Convert.ToDateTime(sStartDate).AddDays(-1);
                View.ShowMessage(ResManager.LoadKDString("初始化录入界面业务日期需小于启用日期", "003006000002011", SubSystemType.BD), MessageBoxType.Notice);
                return;
            }
            // Receive and pay bills in normal entry: a date earlier than D is raised to D.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sStartDate) && !isInit
                    && Convert.ToDateTime(View.Model.GetValue(FDATE)) < Convert.ToDateTime(sStartDate))
            {
                if (new string[] { "AR_RECEIVEBILL", "AP_PAYBILL" }.Contains(ViewUtils.GetFormId(this.View)))
                {
                    row[DateKey] = Convert.ToDateTime(sStartDate);
                    View.ShowMessage(ResManager.LoadKDString("单据录入界面的业务日期不能小于启用日期", "003006000002014", SubSystemType.BD), MessageBoxType.Notice);
                    return;
                }
            }
            // The other forms in normal entry follow the same rule, but based on the view's flag
            // instead of the row's.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sStartDate) && !isInitDesk
                    && Convert.ToDateTime(View.Model.GetValue(FDATE)) < Convert.ToDateTime(sStartDate))
            {
                if (!new string[] { "AR_RECEIVEBILL", "AP_PAYBILL" }.Contains(ViewUtils.GetFormId(this.View)))
                {
                    row[DateKey] = Convert.ToDateTime(sStartDate);
                    View.ShowMessage(ResManager.LoadKDString("单据录入界面的业务日期不能小于启用日期", "003006000002014", SubSystemType.BD), MessageBoxType.Notice);
                }
            }
        }
        /// <summary>
        /// Virtual, so derived plugins can change where the start date comes from. CN forms read
        /// CNStartDate for the pay org; AR and AP forms read their own key for the settlement org.
        /// </summary>
        protected virtual void SetStartDateValue()
        {
            if (strSystemFlag == "CN")
            {
                // 系统启用日
                sStartDate
                    = CommonServiceHelper.GetParamterByCtgOrgAcct(this.Context,
                      strSystemFlag, 0,
                      this.Model.GetBaseDataID("FPAYORGID"), "CNStartDate");
            }
            else
            {
                // Same flag rule as OnInitialize: anything other than "AP" here is treated as AR.
                string labelName = strSystemFlag == "AP" ? "APStartDate" : "ARStartDate";
                // 系统启用日
                sStartDate
                    = CommonServiceHelper.GetParamterByCtgOrgAcct(this.Context,
                      strSystemFlag, 0,
                      this.Model.GetBaseDataID("FSettleOrgID"), labelName);
            }
        }
    }
}
