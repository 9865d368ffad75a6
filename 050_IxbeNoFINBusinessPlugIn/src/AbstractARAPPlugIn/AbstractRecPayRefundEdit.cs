/*
 * Shared editing logic for the receipt, receipt refund, payment, payment refund and payment apply
 * bill forms, hooked into the bill form's lifecycle events. PreOpenForm builds the per-form info
 * from the form id and records the subsystem id; OnInitialize then calls Initialize, which sets
 * the cashier category and start-date key and runs GenerateDataChangedActions before any data
 * events arrive. Field-value changes, F7 lookups, by-number entry and toolbar clicks are passed to
 * handler dictionaries keyed by the upper-cased field or bar item key. Balance queries and the
 * used-bill list are gated by permission checks before the query runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using CommonServiceHelper = IxbeNo.FIN.ServiceHelper.CommonServiceHelper;
using AccessServiceHelper = IxbeNo.FIN.ServiceHelper.AccessServiceHelper;

namespace IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn
{
    /// <summary>
    /// 	收款单、收款退款单、付款单、付款退款单维护、付款申请单通用抽象插件
    /// </summary>
    [Description("收款单、收款退款单、付款单、付款退款单维护、付款申请单通用抽象插件")]
    public abstract partial class AbstractRecPayRefundEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 补差类型--被补差
        /// </summary>
        protected const int MarginPurposeID = 20700;

        /// <summary>
        /// 用于判断是否正在初始化桌面功能相关的收款单（包括付款单等单据）
        /// 主要用于AfterBindData事件中处理关闭保存后，界面还没有打开导致一些插件和事件里面获取Style为空的问题。
        /// （将原本绑定数据之后就初始化Style临时保存属性值改为桌面功能点击的时候就保存好）
        /// </summary>
        protected bool isInitDesk = false;
        /// <summary>
        /// 记录收付款类型，供引用
        /// </summary>
        public DynamicObjectCollection fsettletypeData;

        /// <summary>
        /// 单据头信息
        /// </summary>
        protected BillHeadInfo _BillHeadInfo;

        /// <summary>
        /// 单据明细信息
        /// </summary>
        protected BillMainDetailInfo _BillMainDetailInfo;

        /// <summary>
        /// 单据来源信息
        /// </summary>
        protected BillSourceInfo _BillSourceInfo;

        /// <summary>
        /// 收付款费用分摊明细
        /// </summary>
        protected BillRecPayBillInfo _BillRecPayBillInfo;

        /// <summary>
        /// 单据条码项信息
        /// </summary>
        protected BillBarItemInfo _BillBarItemInfo;

        /// <summary>
        /// 我方方式与对方方式组合单据体信息
        /// </summary>
        protected BillBlendInfo _BillBlendInfo;

        /// <summary>
        /// 系统参数
        /// </summary>
        protected SystemParaInfo _SystemParaInfo;

        /// <summary>
        /// 当前操作分录行
        /// </summary>
        protected int currentRowIndex;

        /// <summary>
        /// Set to false in OnInitialize when the view has no parent form view, and to true whenever
        /// a parent exists, whatever the desk checks decide.
        /// </summary>
        public bool ParanView{ get; set; }

        /// <summary>
        /// 打开表单前事件
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            // Runs before the SubSystemId check, so the form info is built even when the form
            // opens without a subsystem id.
            ConstructInfoByFormId(e.OpenParameter.FormId);
            // With no subsystem id at all, _SubSystemId keeps its current value and both the
            // category switch and the start-date check below are skipped.
            if (e.OpenParameter.SubSystemId == null)
            {
                return;
            }
            // Null has already returned above, so this only turns a blank or whitespace id into an
            // empty string.
            _SubSystemId = string.IsNullOrWhiteSpace(e.OpenParameter.SubSystemId) ? string.Empty : e.OpenParameter.SubSystemId;
            // When the form is opened with a "_ConvertSessionKey" custom parameter, the category
            // switch and the start-date check are both skipped.
            if (e.OpenParameter.GetCustomParameter("_ConvertSessionKey") != null)
            {
                return;
            }

            // Subsystem "8" switches the system parameters to the "CN" category with the
            // "CNStartDate" key; Initialize repeats the same assignment later in OnInitialize.
            if (StringUtils.EqualsIgnoreCase(_SubSystemId, "8"))
            {
                SystemParaInfo.Catagory = "CN";
                SystemParaInfo.StartDateKey = "CNStartDate";
            }

            // Called with fixed "CN" and "CNStartDate" arguments whichever subsystem is open; its
            // return value is not used.
            CommonServiceHelper.IsExistOrgHadBeenStartedDate(e.Context, "CN", 0, "CNStartDate");
        }

        /// <summary>
        /// 打开表单时插件事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Runs before the parent-view check, so standalone and embedded forms both get the
            // same initialization and handler setup.
            this.Initialize();
            // A top-level form has no parent view, so isInitDesk keeps its default false and
            // ParanView is cleared.
            if (((IDynamicFormView)this.View).ParentFormView == null)
            {
                this.ParanView = false;
                return;
            }
            //当前打开插件的单据

            string FormID = ((AbstractElement)this.Model.BusinessInfo.GetForm()).Id;
            //是否桌面快速收款
            var direct = ((IDynamicFormView)this.View).ParentFormView.OpenParameter.GetCustomParameter("Direct");
            // A missing "Direct" parameter becomes an empty string, which skips all of the desk
            // handling below.
            string desk = direct != null ? direct.ToString() : string.Empty;
            if (!string.IsNullOrWhiteSpace(desk))
            {
                // Id of the parent form; the desk logic applies only when that id is registered in
                // BaseFunction.HaveInitFormInfos.
                string ParentFormId = ((AbstractElement)((IDynamicFormView)this.View).ParentFormView.BillBusinessInfo.GetForm()).Id;
                //桌面单据是否存在
                if (BaseFunction.HaveInitFormInfos.Keys.Contains(ParentFormId))
                {
                    //针对桌面，判断是否桌面的收款单，也就是穿透出去的收款单
                    if (StringUtils.EqualsIgnoreCase(FormID, ParentFormId))
                    {
                        // Only a form with the same id as its parent (case-insensitive) is
                        // affected; "I" in any case sets isInitDesk to true, and any other
                        // non-blank Direct value sets it to false.
                        this.isInitDesk = desk.Equals("I", System.StringComparison.OrdinalIgnoreCase);
                    }

                }
            }

            // Reached for every form with a parent view, whether or not the desk branch changed
            // isInitDesk.
            ParanView = true;
        }

        /// <summary>
        /// 界面数据绑定后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            this.DealWithAfterCreateNewData();
        }

        /// <summary>
        /// 新增一行之后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            // Only rows added to the main detail entry get defaults; rows added to other entries
            // are left as they are.
            if (StringUtils.EqualsIgnoreCase(e.Entity.Key, this.BillMainDetailInfo.FDETAILBILLENTRY))
            {
                long fsettleTypeId = 0;
                DynamicObject accountobj;
                // The returned flag and the settle type id are used separately: the settle type is
                // filled only for an id above zero, and the account only when the call returns
                // true.
                bool result = this.GetSettleTypeAndAccountByBizType(out fsettleTypeId, out accountobj);
                if (fsettleTypeId > 0)
                {
                    // The value is set between BeginIniti and EndIniti, and the row is then
                    // refreshed with an explicit UpdateView.
                    this.View.Model.BeginIniti();
                    this.View.Model.SetItemValueByID(this.BillMainDetailInfo.FSETTLETYPEID, fsettleTypeId, e.Row);
                    this.View.Model.EndIniti();

                    ((IDynamicFormView)this.View).UpdateView(this.BillMainDetailInfo.FSETTLETYPEID, e.Row);
                }

                if (result)
                {
                    this.UpdateAccountByBizType(accountobj, e.Row);
                }

                // Runs for every new detail row, even when no settle type or account was found.
                this.ResetBusinessNature(e.Row);
            }
        }

        /// <summary>
        /// 加载期初（绑定数据前）事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);

            //根据汇率控制
            this.ControlExchangeRateByPara();
        }

        /// <summary>
        /// 加载期初（绑定数据后）事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // 仅在K/3标准版环境下执行
            if (this.Context.IsStandardEdition())
            {
                // Each control is disabled only if its key exists in the bill metadata, so forms
                // without FACCOUNTSYSTEM or FINNERACCOUNTID skip the GetControl call.
                if (this.View.Model.BillBusinessInfo.Elements.Exists(o => { return o.Key == "FACCOUNTSYSTEM"; }))
                {
                    this.View.GetControl("FACCOUNTSYSTEM").Enabled = false;
                }

                if (this.View.Model.BillBusinessInfo.Elements.Exists(o => { return o.Key == "FINNERACCOUNTID"; }))
                {
                    this.View.GetControl("FINNERACCOUNTID").Enabled = false;
                }
            }
            // Runs in every edition, after any standard-edition controls have been disabled.
            DealWithAfterBindData();

            // Source-entry control runs last, after DealWithAfterBindData has finished.
            this.ControlSrcEntryBySrcBill();
        }

        /// <summary>
        /// 值更新前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // A null or empty handler table means no pre-update handler runs for any field.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.BeforeChanges))
            {
                return;
            }
            if (this.BeforeChanges.ContainsKey(e.Key.ToUpperInvariant()))
            {
                // Keys are compared in upper case, so a change to "FAmount" is looked up as
                // "FAMOUNT"; the handler receives the whole event args.
                this.BeforeChanges[e.Key.ToUpperInvariant()](e);
            }
        }

        /// <summary>
        /// 值更新事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // This early return also skips the DataChangesWo lookup and the FMoreReceive handling
            // below, so they run only while DataChanges has entries.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.DataChanges))
            {
                return;
            }
            if (this.DataChanges.ContainsKey(e.Field.Key.ToUpperInvariant()))
            {
                System.Action action;
                // Handlers in DataChanges take no arguments and act on the current model state.
                if (DataChanges.TryGetValue(e.Field.Key.ToUpperInvariant(), out action))
                {
                    action.Invoke();
                }
            }
            else if (this.DataChangesWo.ContainsKey(e.Field.Key.ToUpperInvariant()))
            {
                // Checked only when the key is not in DataChanges, so a key present in both tables
                // runs only the parameterless handler; this one receives the changed row index.
                DataChangesWo[e.Field.Key.ToUpperInvariant()](e.Row);
            }

            // 处理多交易类型
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FMoreReceive"))
            {
                // Unchecking FMoreReceive hides the container and H5 tab of the extra detail entry
                // and clears all of its rows; checking it again only shows the container and does
                // not restore the cleared rows.
                if (!Convert.ToBoolean(e.NewValue))
                {
                    string container = ((IDynamicFormView)this.View).GetControl(this.BillMainDetailInfo.FMOREDETAILBILLENTRY).ControlAppearance.Container;
                    this.View.GetControl(container).Visible = false;
                    SetH5TabPandVisble(container, false);
                    Entity entryEntity = this.View.BusinessInfo.GetEntity(this.BillMainDetailInfo.FMOREDETAILBILLENTRY);
                    this.View.Model.GetEntityDataObject(entryEntity).Clear();
                    ((IDynamicFormView)this.View).UpdateView(this.BillMainDetailInfo.FMOREDETAILBILLENTRY);
                }
                else
                {
                    string container = ((IDynamicFormView)this.View).GetControl(this.BillMainDetailInfo.FMOREDETAILBILLENTRY).ControlAppearance.Container;
                    this.View.GetControl(container).Visible = true;
                    SetH5TabPandVisble(container, true);
                }
            }
        }

        /// <summary>
        /// F7字段过滤函数
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // The opposite bank account field loads its accounts before the filter dispatch, and
            // this happens even when F7Selects is empty.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, this._BillMainDetailInfo.FOPPOSITEBANKACCOUNT))
            {
                this.GetOppositeBankAcc();
            }

            // An empty F7Selects table returns here, which also skips the single-select rule and
            // the account filter below.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.F7Selects))
            {
                return;
            }
            if (this.F7Selects.ContainsKey(e.FieldKey.ToUpperInvariant()))
            {
                // Each handler receives the current filter text and returns the filter to use in
                // its place.
                e.ListFilterParameter.Filter = this.F7Selects[e.FieldKey.ToUpperInvariant()](e.ListFilterParameter.Filter);
            }

            //现金账户只支持单选
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FCashAccount") || StringUtils.EqualsIgnoreCase(e.FieldKey, this._BillMainDetailInfo.FACCOUNTID))
            {
                // The cash account field and the main account field both open the lookup in
                // single-select mode.
                e.DynamicFormShowParameter.MultiSelect = false;
            }
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, this._BillMainDetailInfo.FACCOUNTID))
            {
                // Applied after any F7Selects handler, so GetFaccountidFilter receives the
                // already-modified filter together with the row index.
                e.ListFilterParameter.Filter = GetFaccountidFilter(e.ListFilterParameter.Filter, e.Row);
            }
        }

        /// <summary>
        /// 根据编码设置基础资料的值之前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.F7Selects))
            {
                return;
            }

            // 收款退款单的销售人员与结算组织不一致，加载的销售人员的税号或税码是结算组织的，而不是收款组织的。
            if (StringUtils.EqualsIgnoreCase(e.BaseDataFieldKey.ToUpperInvariant(), "FSALEERID"))
            {
                // Loads the CN_SystemParameter settings for the organization in FPAYORGID.
                var dynamics = SystemParameterServiceHelper.Load(this.Context, this.View.Model.GetBaseDataID("FPAYORGID"), 0, "CN_SystemParameter", 0, true);
                // On receipt and receipt refund bills with FCARRYSALEBYCUST switched on, the
                // salesperson entered by number gets no F7Selects filter.
                if (((AbstractElement)this.View.BusinessInfo.GetForm()).Id == "AR_RECEIVEBILL" || ((AbstractElement)this.View.BusinessInfo.GetForm()).Id == "AR_REFUNDBILL")
                {
                    if (DynamicObjectUtils.Contains(dynamics, "FCARRYSALEBYCUST") && Convert.ToBoolean(dynamics["FCARRYSALEBYCUST"]))
                    {
                        return;
                    }
                }
            }

            // Shares the F7Selects handlers with BeforeF7Select, so typing a number is filtered in
            // the same way as choosing from the lookup list.
            if (this.F7Selects.ContainsKey(e.BaseDataFieldKey.ToUpperInvariant()))
            {
                e.Filter = this.F7Selects[e.BaseDataFieldKey.ToUpperInvariant()](e.Filter);
            }
        }

        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.AfterBarItemClicks))
            {
                return;
            }
            if (this.AfterBarItemClicks.ContainsKey(e.BarItemKey.ToUpperInvariant()))
            {
                // After-click handlers take no arguments and are looked up by the upper-cased bar
                // item key.
                this.AfterBarItemClicks[e.BarItemKey.ToUpperInvariant()]();
            }
        }

        /// <summary>
        /// 单据体按钮栏单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            var subSystemKey = BaseFunction.GetSubSystemKeyByFormID(this.View);
            // Every clicked bar item key is passed to ShowMatchRecordForEdit together with the
            // subsystem key.
            ShowMatchRecord.ShowMatchRecordForEdit(e.BarItemKey, this.View, subSystemKey);
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbQueryReceiptBill"))
            {
                BaseFunction.ShowReceiptBill(this.View);
            }
            //增加查询内部账户余额菜单
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbQueryInnerBalance"))
            {
                // The user's current organization must appear in the permitted-organization list
                // for CN_BankDetailReport; a null or empty list also stops the query here.
                var permissionOrgList = CommonServiceHelper.GetPermissionOrgIdList(this.Context, "CN_BankDetailReport", "6e44119a58cb4a8e86f6c385e14a17ad");
                if (permissionOrgList == null || permissionOrgList.Count <= 0 || !permissionOrgList.Contains(this.Context.CurrentOrganizationInfo.ID))
                {
                    var message = ResManager.LoadKDString("您没有内部账户余额的查询权限！", "003192000021474",
                                                    SubSystemType.FIN, new object[0]);
                    this.View.ShowMessage(message);
                    return;
                }
                // Only the payment apply form continues to the second check against its applying
                // organization; on other forms the toolbar button stops after the first check
                // without running a query.
                if (this.FormId == "CN_PAYAPPLY")
                {
                    var S_FAPPLYORGID = this.View.Model.GetBaseDataID("FAPPLYORGID");
                    if (AccessServiceHelper.PermissionQueryInnerBalance(this.Context, ((DynamicFormOpenParameter)this.View.OpenParameter).SubSystemId,
                        this.FormId, Convert.ToInt64(S_FAPPLYORGID)))
                    {
                        this.QueryInnerBalance();
                    }
                    else
                    {
                        this.View.ShowWarnningMessage(ResManager.LoadKDString("您没有内部账户余额查询的权限！", "003192000026963", SubSystemType.FIN, new object[0]));
                    }
                }
            }
            //交易明细
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbQueryTradeDetailBill"))
            {
                BaseFunction.ShowTradeDetailBill(this.View);
            }
        }

        /// <summary>
        /// 分录条码栏单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // The paying organization is read once and used for every permission check below.
            var S_PAYORGID = this.View.Model.GetBaseDataID("FPAYORGID");
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbQueryAcntBalance"))
            {
                // On these four forms the bank balance query needs the paying organization's
                // permission; any other form runs the query without this check.
                if (this.FormId == "AP_PAYBILL" || this.FormId == "AR_RECEIVEBILL" || this.FormId == "AP_REFUNDBILL" || this.FormId == "AR_REFUNDBILL")
                {
                    if (AccessServiceHelper.PermissionQueryBankBalance(this.Context, ((DynamicFormOpenParameter)this.View.OpenParameter).SubSystemId,
                        this.FormId, Convert.ToInt64(S_PAYORGID)))
                    {
                        this.QueryBankBalance();
                    }
                    else
                    {
                        this.View.ShowWarnningMessage(ResManager.LoadKDString("您没有银行存款余额查询的权限！", "003192000026961", SubSystemType.FIN, new object[0]));
                        // Returning here skips the other key checks, which could not match the
                        // same bar item key anyway.
                        return;
                    }
                }
                else
                {
                    this.QueryBankBalance();
                }
            }
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbQueryCashBalance"))
            {
                // Only payment and receipt bills are gated for the cash balance; the refund and
                // other forms query directly.
                if (this.FormId == "AP_PAYBILL" || this.FormId == "AR_RECEIVEBILL")
                {
                    if (AccessServiceHelper.PermissionQueryCashBalance(this.Context, ((DynamicFormOpenParameter)this.View.OpenParameter).SubSystemId,
                        this.FormId, Convert.ToInt64(S_PAYORGID)))
                    {
                        this.QueryCashBalance();
                    }
                    else
                    {
                        this.View.ShowWarnningMessage(ResManager.LoadKDString("您没有现金余额查询的权限！", "003192000026962", SubSystemType.FIN, new object[0]));
                        return;
                    }
                }
                else
                {
                    this.QueryCashBalance();
                }
            }
            //增加查询内部账户余额菜单
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbQueryInnerBalance"))
            {
                // Same organization-list check as the toolbar button, based on the user's current
                // organization.
                var permissionOrgList = CommonServiceHelper.GetPermissionOrgIdList(this.Context, "CN_BankDetailReport", "6e44119a58cb4a8e86f6c385e14a17ad");
                if (permissionOrgList == null || permissionOrgList.Count <= 0 || !permissionOrgList.Contains(this.Context.CurrentOrganizationInfo.ID))
                {
                    var message = ResManager.LoadKDString("您没有内部账户余额的查询权限！", "003192000021474", SubSystemType.FIN, new object[0]);
                    this.View.ShowMessage(message);
                    return;
                }
                // Only the payment bill needs the extra inner-balance permission for its paying
                // organization; other forms query once the first check passes.
                if (this.FormId == "AP_PAYBILL")
                {
                    if (AccessServiceHelper.PermissionQueryInnerBalance(this.Context, ((DynamicFormOpenParameter)this.View.OpenParameter).SubSystemId,
                        this.FormId, Convert.ToInt64(S_PAYORGID)))
                    {
                        this.QueryInnerBalance();
                    }
                    else
                    {
                        this.View.ShowWarnningMessage(ResManager.LoadKDString("您没有内部账户余额查询的权限！", "003192000026963", SubSystemType.FIN, new object[0]));
                    }
                }
                else
                {
                    this.QueryInnerBalance();
                }
            }
        }

        /// <summary>
        /// 单据操作之前事件实现
        /// </summary>
        /// <param name="e">事件类型</param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Replaces whatever Cancel value was there before with the result of the
            // unaudit-when-matched check.
            e.Cancel = BaseFunction.ControlUnAuditWhenMatch(this.Context, this.View, e);
        }

        /// <summary>
        /// 单据体行点击事件
        /// 编辑界面下，保存currentIndex ---当前操作分录行
        /// </summary>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            // Only clicks on the main detail entry update currentRowIndex; clicks on other entries
            // leave it unchanged.
            if (StringUtils.EqualsIgnoreCase(e.Key, this.BillMainDetailInfo.FDETAILBILLENTRY))
            {
                this.currentRowIndex = e.Row;
            }
        }
        /// <summary>
        /// 删除前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDeleteRow(BeforeDeleteRowEventArgs e)
        {
            base.BeforeDeleteRow(e);
            //只有来源于银行交易明细且已同步的分录行才提示
            if (e.EntityKey.Equals("FPAYBILLENTRY") || e.EntityKey.Equals("FREFUNDBILLENTRY"))
            {
                string value = this.View.Model.GetValue<string>("FCHECKCODE", e.Row);
                // FISFROMTRADEBANK is read from the bill header and FCHECKCODE from the row being
                // deleted; the delete is cancelled only when both are set.
                if (this.View.Model.GetValue<bool>("FISFROMTRADEBANK") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {
                    e.Cancel = true;
                    this.View.ShowErrMessage(ResManager.LoadKDString("已经同步了银行交易明细不允许删除该行！", "003192000021604", SubSystemType.FIN, new object[0]));
                }
            }
        }
        #region 函数
        /// <summary>
        /// 初始化
        /// </summary>
        protected void Initialize()
        {
            // Repeats the subsystem "8" category switch from PreOpenForm, so the cashier category
            // is set even when the form opens with a conversion session key.
            if (StringUtils.EqualsIgnoreCase(this._SubSystemId, "8"))
            {
                this.SystemParaInfo.Catagory = "CN";
                this.SystemParaInfo.StartDateKey = "CNStartDate";
            }

            // 初始化值更新处理函数
            this.GenerateDataChangedActions();
        }

        /// <summary>
        /// 是否存在源单
        /// </summary>
        /// <returns>true存在源单，false不存在源单</returns>
        protected bool IsHaveSourceBill()
        {
            // Decides this from the entry property key and the source bill number key in
            // BillSourceInfo.
            var result = FINCommonFunc.HasSourceBill(this.View, this.BillSourceInfo.EntryPropertyKey, this.BillSourceInfo.SourceNoPropertyKey);
            return result;
        }

        /// <summary>
        /// 获取对方单位和我方单位的相关名称
        /// </summary>
        /// <param name="refBaseDataObjList">客户、供应商、员工、部门、其他在非基础资料中可选字段</param>
        /// <param name="formId">基础资料FormId</param>
        /// <param name="officalName">往来单位对应基础资料的名称</param>
        /// <returns>往来单位名称</returns>
        protected string GetCustomerName(List<ItemClassTypeRefBaseData> refBaseDataObjList, string formId, string officalName)
        {
            // Starts from the official name and falls back to it whenever no override applies.
            string resultName = officalName;
            if (refBaseDataObjList != null)
            {
                // Takes the first entry whose FormId matches; when there are duplicates, the later
                // ones are ignored.
                ItemClassTypeRefBaseData refBase = refBaseDataObjList.FirstOrDefault(f => f.FormId == formId);
                if (refBase != null)
                {
                    // The caption is chosen by the user's locale id; a blank caption keeps the
                    // official name, so for example an empty caption for a customer form leaves
                    // the official customer name.
                    string name = refBase.Caption[this.Context.UserLocale.LCID];
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(name))
                    {
                        resultName = name;
                    }
                }
            }
            return resultName;
        }

        /// <summary>
        /// 查看票据查询表单功能
        /// </summary>
        public virtual void OpenUsedBillList()
        {
            // The settlement organization is the one used for the bill-viewing permission check.
            var orgId = this.View.Model.GetBaseDataID("FSETTLEORGID");

            // The check uses the subsystem, the target list form and a fixed permission item id.
            if (!AccessServiceHelper.PermissionAuthEx(this.Context, this.SubSystemId, this.TargetFormId, "6e44119a58cb4a8e86f6c385e14a17ad", orgId))
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("没有查看票据的权限！", "003192000009323", SubSystemType.FIN, new object[0]));
                return;
            }

            // A bill that is still being added has nothing saved to list, so the method returns
            // without a message.
            if (this.View.OpenParameter.Status == OperationStatus.ADDNEW)
            {
                return;
            }

            // 查询已经使用的评据
            string billPrimaryKey = string.Empty;
            DynamicObject obj = this.View.Model.DataObject;
            object parkValue = this.View.Model.GetPKValue();
            if (this.View.OpenParameter.Status == OperationStatus.VIEW)
            {
                // In view mode the bill is reloaded from the database by its primary key; in edit
                // mode the in-memory data object, including unsaved edits, is used.
                obj = BusinessDataServiceHelper.LoadSingle(this.Context, parkValue, this.View.BillBusinessInfo.GetDynamicObjectType());
            }

            // CurQueryEntry names the entry collection that holds the used bills; a missing or
            // empty collection shows the "no bills" warning.
            DynamicObjectCollection detailObjs = obj[this.CurQueryEntry] as DynamicObjectCollection;
            if (detailObjs == null || detailObjs.Count <= 0)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前单据没有使用的票据！", "003192000009324", SubSystemType.FIN, new object[0]));
                return;
            }

            // Rows that are null or have a null id are skipped.
            IEnumerable<long> ids = detailObjs.Where(dy => dy != null && dy[this.CurQueryEntryId] != null)
                .Select(dy => Convert.ToInt64(dy[this.CurQueryEntryId]));
            if (ids.Count() > 0)
            {
                // Ids 101 and 205, for example, become "101,205".
                billPrimaryKey = string.Join(",", ids);
            }

            // Only a result of exactly "0" counts as no bills, such as a single row with id 0; a
            // list like "0,5" still opens the form.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billPrimaryKey) || billPrimaryKey == "0")
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前单据没有使用的票据！", "003192000009324", SubSystemType.FIN, new object[0]));
                return;
            }

            //打开表单
            ListShowParameter listParam = new ListShowParameter()
            {
                PageId = Guid.NewGuid().ToString(),
                FormId = this.TargetFormId,
                IsIsolationOrg = false,
                OpenStyle =
                {
                    ShowType = ShowType.Floating
                }
            };
            // The list form receives the comma-separated ids through the "BillPrimaryKeys" custom
            // parameter.
            listParam.CustomParams.Add("BillPrimaryKeys", billPrimaryKey);

            // The target list opens as a floating window with organization isolation turned off.
            this.View.ShowForm(listParam);
        }
        #endregion
    }
}
