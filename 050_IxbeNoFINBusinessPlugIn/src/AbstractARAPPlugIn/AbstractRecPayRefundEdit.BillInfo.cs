/*
 * Shared edit plug-in logic for receipt, payment and refund bills. It lazily creates and caches
 * helper objects built from the current form id, and uses them to read and write head and entry
 * fields on the bill model. When a bill is added, DealWithAfterCreateNewData and
 * DealWithAfterBindData set the business type, currencies, exchange rates, settle type and
 * account, and business nature per row. Which steps run depends on how the bill was created:
 * default, copy, push, draw or workflow. Other methods rebind the contact-unit combo lists, copy
 * settlement and account data into an entry row, and enable or hide controls based on system
 * parameters and on whether a source bill exists.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using CommonServiceHelper = IxbeNo.FIN.ServiceHelper.CommonServiceHelper;

namespace IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn
{
    /// <summary>
    /// 收款单、收款退款单、付款单、付款退款单维护、付款申请单通用抽象插件
    /// </summary>
    public abstract partial class AbstractRecPayRefundEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 交易明细表行级操作时，同步账户等信息
        /// </summary>
        /// <param name="row"></param>
        public virtual void DealActFromTradeDetail(int row)
        {//回填资金系统的相关内容
            // The method has two branches chosen by form id. AP_PAYBILL and AR_REFUNDBILL take
            // their values from the first transaction-detail row that has a check code.
            // AR_RECEIVEBILL and AP_REFUNDBILL take them from row 0 of the main entry. Any other
            // form id changes nothing.
            if (this.FormId.Equals("AP_PAYBILL") || 
                this.FormId.Equals("AR_REFUNDBILL"))
            {
                // The entity key comes from BillRecPayBillInfo, so the rows read here belong to
                // the separate detail entity, not to the entry that is written below.
                Entity sEntity = this.View.BusinessInfo.GetEntity(this.BillRecPayBillInfo.FDETAILBILLENTRY);
                DynamicObjectCollection srcData = this.Model.GetEntityDataObject(sEntity);
                // Only rows with a non-blank FCHECKCODE are kept, and only the first of them is
                // used. For example, with check codes [blank, "A1", "B2"] every value comes from
                // the "A1" row.
                var result = srcData.Where(o => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(o["FCHECKCODE"]))).ToList();
                if (result != null && result.Count > 0)
                {
                    long settleTypeId = Convert.ToInt64(result[0]["SETTLETYPEID_id"]);
                    string settleNo = Convert.ToString(result[0]["SETTLENO"]);
                    // The account property is named differently in the two forms' detail rows:
                    // FACCOUNTID_id for AP_PAYBILL and ACCOUNTID_id for AR_REFUNDBILL.
                    long accountId = this.FormId.Equals("AP_PAYBILL") ? Convert.ToInt64(result[0]["FACCOUNTID_id"]) : Convert.ToInt64(result[0]["ACCOUNTID_id"]);
                    string openBank = Convert.ToString(result[0]["OPPOSITEBANKACCOUNT"]);
                    string accountName = Convert.ToString(result[0]["OPPOSITECCOUNTNAME"]);
                    string bankName = Convert.ToString(result[0]["OPPOSITEBANKNAME"]);
                    // All six values go to the caller's row, so settle type, settle number,
                    // account and the three opposite-bank fields stay in step with one detail
                    // record.
                    this.Model.SetValue("FSETTLETYPEID", settleTypeId, row);
                    this.Model.SetValue("FSETTLENO", settleNo, row);
                    this.Model.SetValue("FACCOUNTID", accountId, row);
                    this.Model.SetValue(this._BillMainDetailInfo.FOPPOSITEBANKACCOUNT, openBank, row);
                    this.Model.SetValue(this._BillMainDetailInfo.FOPPOSITECCOUNTNAME, accountName, row);
                    this.Model.SetValue(this._BillMainDetailInfo.FOPPOSITEBANKNAME, bankName, row);
                    return;
                }
            }
            else if (this.FormId.Equals("AR_RECEIVEBILL") ||
                this.FormId.Equals("AP_REFUNDBILL"))
            {
                // Row 0 serves as the template. If its FWBSETTLENO is blank, the target row is
                // left unchanged. When row is 0, the values are written back onto themselves.
                string wBsettleNo = this.Model.GetValue<string>("FWBSETTLENO", 0);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(wBsettleNo))
                {
                    long settleTypeId = this.Model.GetBaseDataID("FSETTLETYPEID", 0);
                    string settleNo = this.Model.GetValue<string>("FSETTLENO", 0);
                    long accountId = this.Model.GetBaseDataID("FACCOUNTID", 0);
                    string openBank = this.Model.GetValue<string>(this._BillMainDetailInfo.FOPPOSITEBANKACCOUNT, 0);
                    string accountName = this.Model.GetValue<string>(this._BillMainDetailInfo.FOPPOSITECCOUNTNAME, 0);
                    string bankName = this.Model.GetValue<string>(this._BillMainDetailInfo.FOPPOSITEBANKNAME, 0);
                    this.Model.SetValue("FSETTLETYPEID", settleTypeId, row);
                    this.Model.SetValue("FSETTLENO", settleNo, row);
                    this.Model.SetValue("FACCOUNTID", accountId, row);
                    this.Model.SetValue(this._BillMainDetailInfo.FOPPOSITEBANKACCOUNT, openBank, row);
                    this.Model.SetValue(this._BillMainDetailInfo.FOPPOSITECCOUNTNAME, accountName, row);
                    this.Model.SetValue(this._BillMainDetailInfo.FOPPOSITEBANKNAME, bankName, row);
                }
            }
        }

        /// <summary>
        /// 重绑合同往来单位类型和业务往来单位类型
        /// 注意:本方法要放在绑定数据后执行
        /// </summary>
        public virtual void RebindConAndBizUntiType()
        {
            // With no business type set, nothing is rebound and both combos keep their current
            // items. CurrentBusinessType reads the model, which is why this must run after data
            // binding.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.CurrentBusinessType))
            {
                return;
            }
            // 是否为工资支出
            bool isWagePayment = StringUtils.EqualsIgnoreCase(this.CurrentBusinessType, Convert.ToInt32(RecPayPurposeBusinessType.WagePayment).ToString());
            // 往来单位绑定
            this.RebindConAndBizUntiType(this.BillHeadInfo.FCONTACTUNITTYPE, isWagePayment);
            // The contact unit type and the business unit type get the same filtering, so for a
            // wage payment customers and suppliers drop out of both lists.
            this.RebindConAndBizUntiType(this.BillHeadInfo.FBUSINESSUNITTYPE, isWagePayment);
        }

        /// <summary>
        /// 绑定往来单位类型
        /// </summary>
        /// <param name="strFieldKey"></param>
        /// <param name="isWagePayment">是否工资支出</param>
        public virtual void RebindConAndBizUntiType(string strFieldKey, bool isWagePayment)
        {
            // If the field is not an ItemClassTypeField or has no lookup objects, the method
            // returns without touching the combo, so the old items stay rather than being cleared.
            var itemClazzField = this.View.BusinessInfo.GetField(strFieldKey) as ItemClassTypeField;
            if (itemClazzField == null ||
                itemClazzField.LookUpObjectList == null ||
                itemClazzField.LookUpObjectList.Count <= 0)
            {
                return;
            }
            List<EnumItem> comboItems = new List<EnumItem>();
            foreach (LookUpObject lookUpObject in itemClazzField.LookUpObjectList)
            {
                // For a wage payment, customer and supplier entries are skipped. For example, a
                // lookup list of [BD_Customer, BD_Supplier, BD_Empinfo] yields a single item,
                // BD_Empinfo.
                if (isWagePayment && (StringUtils.EqualsIgnoreCase(lookUpObject.FormId, "BD_Customer") || StringUtils.EqualsIgnoreCase(lookUpObject.FormId, "BD_Supplier")))
                {
                    continue;
                }
                var comboItem = new EnumItem();
                // The caption text comes from GetCustomerName, given the field's referenced base
                // data list, the lookup form id and the lookup name. The item value stays the form
                // id, so that is what the field stores when an item is picked.
                var displayText = GetCustomerName(itemClazzField.RefBaseDataList, lookUpObject.FormId, lookUpObject.Name);
                // The caption is built for the current user's locale LCID only.
                comboItem.Caption = new LocaleValue(displayText, Context.UserLocale.LCID);
                comboItem.Value = lookUpObject.FormId;
                comboItems.Add(comboItem);
            }
            // The new item list replaces the editor's items for row 0 of the field.
            this.View.GetFieldEditor<ComboFieldEditor>(strFieldKey, 0).SetComboItems(comboItems);
        }

        /// <summary>
        /// 根据单据类型获取业务类型
        /// 只在新增情况下，根据单据类型获取默认业务类型
        /// </summary>
        private void SetBusinessTypeByBillType()
        {
            // BillTypePara names the bill-type parameter form. SystemParaInfo.BusinessType names
            // the property in it that holds the default business type.
            string billTypePara = this.View.BillBusinessInfo.GetForm().BillTypePara;
            string businessType = this.SystemParaInfo.BusinessType;
            var billTypeObj = this.Model.GetValue(this.BillHeadInfo.FBILLTYPEID) as DynamicObject;
            if (billTypeObj == null)
            {
                return;
            }
            // The parameter object for the selected bill type id is loaded. If it is missing, or
            // lacks the business-type property, the method stops and the business type and
            // business org stay as they are.
            DynamicObject billTypeComInfo = BusinessDataServiceHelper.LoadBillTypePara(this.Context, billTypePara, billTypeObj["Id"].ToString(), true);
            if (billTypeComInfo == null ||
                !billTypeComInfo.DynamicObjectType.Properties.ContainsKey(businessType))
            {
                return;
            }

            var newBusinessType = billTypeComInfo[businessType].ToString();
            // CurrentBusinessType returns an empty string when the field is unset, so a bill with
            // no business type always receives the bill type's default here.
            if (!CurrentBusinessType.Equals(newBusinessType))
            {
                this.Model.SetValue(BillHeadInfo.FBUSINESSTYPE, newBusinessType);
            }

            //是否为工资支出
            if (newBusinessType.Equals(Convert.ToInt32(RecPayPurposeBusinessType.WagePayment).ToString()))
            {
                // A wage payment clears the business organization, whatever way the bill was
                // created.
                this.Model.SetValue(this.BillHeadInfo.FBUSINESSORGID, null);
            }

            // For the non-sale business type, the business org is cleared only on bills not
            // created by push, draw or workflow, and only when the bill type id is neither of the
            // two listed ids. A manually created non-sale bill of another type therefore loses its
            // business org, while a pushed one keeps it.
            if (this.View.OpenParameter.CreateFrom != CreateFrom.Push && this.View.OpenParameter.CreateFrom != CreateFrom.Draw && this.View.OpenParameter.CreateFrom != CreateFrom.Workflow && !StringUtils.EqualsIgnoreCase(billTypeObj["Id"].ToString(), "58c77e15e6566a") && !StringUtils.EqualsIgnoreCase(billTypeObj["Id"].ToString(), "58c7aa52e6592e"))
            {
                if (newBusinessType.Equals(Convert.ToInt32(RecPayPurposeBusinessType.NonSale).ToString()))
                {
                    //是否为非业务往来
                    this.Model.SetValue(BillHeadInfo.FBUSINESSORGID, null);
                }
            }

            //非下推、非选单生成时，重置业务性质
            if (this.View.OpenParameter.CreateFrom != CreateFrom.Push && this.View.OpenParameter.CreateFrom != CreateFrom.Draw)
            {
                // Except for push and draw creation, every entry row goes through
                // ResetBusinessNature after the business type may have changed. Pushed or drawn
                // rows keep their values.
                int rowCount = this.Model.GetEntryRowCount(this.BillMainDetailInfo.FDETAILBILLENTRY);
                for (int i = 0; i < rowCount; i++)
                {
                    this.ResetBusinessNature(i);
                }
            }
        }

        /// <summary>
        /// 根据模块的formid构造BillInfo
        /// </summary>
        /// <param name="strFormId"></param>
        public virtual void ConstructInfoByFormId(string strFormId)
        {
            // A blank form id leaves every helper untouched. The properties then still build their
            // helpers lazily from the view's form id.
            if (string.IsNullOrWhiteSpace(strFormId))
            {
                return;
            }
            // All seven helpers are rebuilt together from the same form id, replacing any cached
            // instances, so they describe one form consistently.
            this._BillHeadInfo = new BillHeadInfo(strFormId);
            this._BillMainDetailInfo = new BillMainDetailInfo(strFormId);
            this._BillSourceInfo = new BillSourceInfo(strFormId);
            this._BillRecPayBillInfo = new BillRecPayBillInfo(strFormId);
            this._SystemParaInfo = new SystemParaInfo(strFormId);
            this._BillBarItemInfo = new BillBarItemInfo(strFormId);
            this._BillBlendInfo = new BillBlendInfo(strFormId);
        }

        #region 静态信息

        /// <summary>
        /// 根据业务类型获取默认的收付款账户和收付款方式:用在分录添加新行功能，业务往来单位修改事件和收付款账户修改事件时，取收付款方式默认值
        /// </summary>
        /// <param name="settleTypeId">收付款方式</param>
        /// <param name="fbankinfoList">收付款账户</param>
        /// <returns></returns>
        private bool GetSettleTypeAndAccountByBizType(out long settleTypeId, out DynamicObject fbankinfoList)
        {
            // The out parameters are assigned first, so every early return gives false,
            // settleTypeId 0 and a null fbankinfoList.
            bool isSucess = false;
            settleTypeId = 0;
            fbankinfoList = null;

            // Only supplier, customer, employee-info and FIN_OTHERS unit types are looked up. Any
            // other unit type returns false.
            string fFromFormId = this.Model.GetValue(this.BillHeadInfo.FBUSINESSUNITTYPE).ToString();
            long fromID = this.Model.GetBaseDataID(this.BillHeadInfo.FBUSINESSUNIT);
            if (!StringUtils.EqualsIgnoreCase(fFromFormId, "BD_Supplier") &&
                !StringUtils.EqualsIgnoreCase(fFromFormId, "BD_Customer") &&
                !StringUtils.EqualsIgnoreCase(fFromFormId, "BD_Empinfo") &&
                !StringUtils.EqualsIgnoreCase(fFromFormId, "FIN_OTHERS"))
            {
                return isSucess;
            }
            // A unit id of 0 or below means no unit is chosen, so no default is looked up.
            if (fromID <= 0)
            {
                return isSucess;
            }

            // The unit form's metadata is loaded first, and its dynamic type is used to load the
            // unit record by id. This lets the same steps serve all four unit kinds.
            FormMetadata frommeta = MetaDataServiceHelper.GetFormMetaData(this.Context, fFromFormId);

            DynamicObject fromBizObj = BusinessDataServiceHelper.LoadSingle(this.Context, fromID, frommeta.BusinessInfo.GetDynamicObjectType());
            if (ObjectUtils.IsNullOrEmpty(fromBizObj))
            {
                return isSucess;
            }

            // SettleTypeAndAccount chooses the defaults from the loaded unit record. Its success
            // flag and out values are returned unchanged.
            SettleTypeAndAccount fromRtSettleTypeAndAccount = new SettleTypeAndAccount(fFromFormId, fromBizObj);
            isSucess = fromRtSettleTypeAndAccount.GetSettleTypeAndAccountByBizType(out settleTypeId, out fbankinfoList);


            return isSucess;
        }

        #endregion

        #region 对外属性列表
        /// <summary>
        /// 静态信息单据头
        /// </summary>
        public BillHeadInfo BillHeadInfo
        {
            get
            {
                // The helper is created on first access from the view's current form id and cached
                // from then on. Only ConstructInfoByFormId replaces it. The other helper
                // properties below follow the same pattern.
                if (null == this._BillHeadInfo)
                {
                    this._BillHeadInfo = new BillHeadInfo(this.View.BillBusinessInfo.GetForm().Id);
                }
                return this._BillHeadInfo;
            }
        }

        /// <summary>
        /// 静态信息单据体
        /// </summary>
        public BillMainDetailInfo BillMainDetailInfo
        {
            get
            {
                if (null == this._BillMainDetailInfo)
                {
                    this._BillMainDetailInfo = new BillMainDetailInfo(this.View.BillBusinessInfo.GetForm().Id);
                }
                return this._BillMainDetailInfo;
            }
        }

        /// <summary>
        /// 静态信息来源
        /// </summary>
        public BillSourceInfo BillSourceInfo
        {
            get
            {
                if (null == this._BillSourceInfo)
                {
                    this._BillSourceInfo = new BillSourceInfo(this.View.BillBusinessInfo.GetForm().Id);
                }
                return this._BillSourceInfo;
            }
        }

        /// <summary>
        /// 静态信息系统参数
        /// </summary>
        public SystemParaInfo SystemParaInfo
        {
            get
            {
                if (null == this._SystemParaInfo)
                {
                    this._SystemParaInfo = new SystemParaInfo(this.View.BillBusinessInfo.GetForm().Id);
                }
                return this._SystemParaInfo;
            }
        }

        /// <summary>
        /// 静态信息表单类型
        /// </summary>
        public BillRecPayBillInfo BillRecPayBillInfo
        {
            get
            {
                if (null == this._BillRecPayBillInfo)
                {
                    this._BillRecPayBillInfo = new BillRecPayBillInfo(this.View.BillBusinessInfo.GetForm().Id);
                }
                return this._BillRecPayBillInfo;
            }
        }

        /// <summary>
        /// 静态信息表单工具栏
        /// </summary>
        public BillBarItemInfo BillBarItemInfo
        {
            get
            {
                if (null == this._BillBarItemInfo)
                {
                    this._BillBarItemInfo = new BillBarItemInfo(this.View.BillBusinessInfo.GetForm().Id);
                }
                return this._BillBarItemInfo;
            }
        }

        /// <summary>
        /// 静态信息混合信息
        /// </summary>
        public BillBlendInfo BillBlendInfo
        {
            get
            {
                if (null == this._BillBlendInfo)
                {
                    this._BillBlendInfo = new BillBlendInfo(this.View.BillBusinessInfo.GetForm().Id);
                }
                return this._BillBlendInfo;
            }
        }

        /// <summary>
        /// 子系统Id
        /// </summary>
        public string SubSystemId
        {
            get
            {
                // A blank cached value counts as not yet loaded. When OpenParameter has no
                // subsystem id, the check repeats on each access and the result is an empty
                // string, never null.
                if (string.IsNullOrWhiteSpace(this._SubSystemId))
                {
                    if (string.IsNullOrWhiteSpace(this.View.OpenParameter.SubSystemId))
                    {
                        this._SubSystemId = string.Empty;
                    }
                    else
                    {
                        this._SubSystemId = this.View.OpenParameter.SubSystemId;
                    }
                }
                return this._SubSystemId;
            }
        }

        /// <summary>
        /// 单据FormId
        /// </summary>
        public string FormId
        {
            get
            {
                // The form id is not cached; it is read from the view's metadata on every access.
                return this.View.BillBusinessInfo.GetForm().Id;
            }
        }

        /// <summary>
        /// 字段修改事件集合
        /// </summary>
        public Dictionary<string, Action<BeforeUpdateValueEventArgs>> BeforeChanges { get; set; }

        /// <summary>
        /// 数据改变事件集合
        /// </summary>
        public Dictionary<string, Action> DataChanges { get; set; }

        /// <summary>
        /// 单据体数据改变事件集合
        /// </summary>
        public Dictionary<string, Action<int>> DataChangesWo { get; set; }

        /// <summary>
        /// F7选择事件集合
        /// </summary>
        public Dictionary<string, Func<string, string>> F7Selects { get; set; }

        /// <summary>
        /// 工具栏按钮点击事件集合
        /// </summary>
        public Dictionary<string, Action> AfterBarItemClicks { get; set; }

        /// <summary>
        /// 获取单据体行数
        /// </summary>
        public int BillMainDetailEntryRow
        {
            get
            {
                // The count is read from the model on each access. A loop that uses it in its
                // condition re-reads it on every iteration.
                return this.Model.GetEntryRowCount(this.BillMainDetailInfo.FDETAILBILLENTRY);
            }
        }

        /// <summary>
        /// 获取合同往来单位类型
        /// </summary>
        public string CurrentContactUnitType
        {
            get
            {
                // The stored value is converted to a string. Combo items set by
                // RebindConAndBizUntiType use form ids as values, so this is the chosen unit's
                // form id.
                return this.Model.GetValue(this.BillHeadInfo.FCONTACTUNITTYPE).ToString();
            }
        }

        /// <summary>
        /// 获取业务往来单位类型
        /// </summary>
        public string CurrentBusinessUnitType
        {
            get
            {
                return this.Model.GetValue(this.BillHeadInfo.FBUSINESSUNITTYPE).ToString();
            }
        }

        /// <summary>
        /// 获取业务类型
        /// </summary>
        public string CurrentBusinessType
        {
            get
            {
                // A null or empty field yields an empty string, so callers can compare the result
                // without a null check.
                object businessType = this.Model.GetValue(this.BillHeadInfo.FBUSINESSTYPE);
                if (!ObjectUtils.IsNullOrEmpty(businessType))
                {
                    return businessType.ToString();
                }

                return string.Empty;
            }
        }
        #endregion

        #region 虚方法

        /// <summary>
        /// 新建完毕后操作
        /// </summary>
        public virtual void DealWithAfterCreateNewData()
        {
            // The cash start-date parameter is read for the payment org. If it is empty,
            // isInitDesk is false and ParanView is true, both the business org and the payment org
            // are cleared.
            long payOrgId = this.Model.GetBaseDataID(BillHeadInfo.FPAYORGID);
            string CNStartDate = CommonServiceHelper.GetParamterByCtgOrgAcct(Context,"CN", 0, payOrgId, "CNStartDate");
            var f7PayOrgid = this.Model.GetBaseDataFieldByKey(this.BillHeadInfo.FPAYORGID);
            if (!isInitDesk && (CNStartDate.Length <= 0 && ParanView))
            {
                this.Model.SetValue(this.BillHeadInfo.FBUSINESSORGID, null);
                this.Model.SetValue(this.BillHeadInfo.FPAYORGID, null);
            }
            // On add-new, the default currency, settlement currency and business type are set
            // first. Exchange rate, converted amounts and the default settle type and account
            // follow only when a source bill exists.
            if (this.View.OpenParameter.Status == OperationStatus.ADDNEW)
            {
                this.SetDefCurrencyAndExchangeType();
                //设置默认业务结算币别
                this.SetDefSettleCurrencyAndExchangeType();
                //单据类型
                this.SetBusinessTypeByBillType();
                // The source-bill check needs both property keys to be configured. A form that
                // lacks either skips the conversion steps.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.BillSourceInfo.EntryPropertyKey) &&
                    !ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.BillSourceInfo.SourceNoPropertyKey))
                {
                    bool hasSourceBill = FINCommonFunc.HasSourceBill(this.View, this.BillSourceInfo.EntryPropertyKey,
                        this.BillSourceInfo.SourceNoPropertyKey);
                    if (hasSourceBill)
                    {
                        this.SetExchangeRate();
                        this.UpdateAmountForConvert();
                        //根据业务往来单位设置默认收付款方式、收付款账户
                        this.SSetSettleTypeAndAccountByBizType();
                    }
                }
            }
        }

        /// <summary>
        /// 单据绑定数据后操作
        /// </summary>
        public virtual void DealWithAfterBindData()
        {
            // The exchange rate scale is set in every status. Everything after this check runs
            // only for a newly added bill.
            this.SetExchangeRateScale();
            if (!this.View.OpenParameter.Status.Equals(OperationStatus.ADDNEW))
            {
                return;
            }
            this.SetExchangeRate();
            // Value-update rules are raised before business natures are reset, so the resets below
            // work on rule-updated data.
            this.RaiseDataChangedAfterCopyData();
            //获取单据体行数
            int rowCount = this.Model.GetEntryRowCount(this.BillMainDetailInfo.FDETAILBILLENTRY);

            // For default and copy creation, every row's business nature is reset and the head
            // currency is copied into the settlement currency.
            if (this.View.OpenParameter.CreateFrom == CreateFrom.Default ||
                this.View.OpenParameter.CreateFrom == CreateFrom.Copy)
            {
                for (int i = 0; i < rowCount; i++)
                {
                    this.ResetBusinessNature(i);
                }
                var currencyId = this.Model.GetBaseDataID(this.BillHeadInfo.FCURRENCYID);
                this.Model.SetValue(this.BillHeadInfo.FSETTLECUR, currencyId);
            }
            // For pushed or drawn bills, the settle type and account are set first. Then only rows
            // with no purpose (purpose id below 1) are reset, so purposes brought from the source
            // bill are kept.
            if (this.View.OpenParameter.CreateFrom == CreateFrom.Push ||
               this.View.OpenParameter.CreateFrom == CreateFrom.Draw)
            {
                this.SSetSettleTypeAndAccountByBizType();
                //增加下游来源的单据，已经选择了用途，不需要重置
                for (int i = 0; i < rowCount; i++)
                {
                    long purposeid = this.Model.GetBaseDataID(this.BillMainDetailInfo.FPURPOSEID, i);
                    if (purposeid < 1)
                    {
                        this.ResetBusinessNature(i);
                    }
                }
            }
            //自定义方法
            this.DoSpecialAfterCopyData();
        }

        /// <summary>
        /// 新增数据后，触发金额、组织、汇率及结算币别的值更新规则
        /// </summary>
        public virtual void RaiseDataChangedAfterCopyData()
        {
            Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = this.View.BusinessInfo.GetEntity(this.BillMainDetailInfo.FDETAILBILLENTRY);
            // Pushed bills skip the per-row amount rule. For example, a copied bill with 3 rows
            // raises the business-amount rule 3 times, once per row's data object.
            if (this.View.OpenParameter.CreateFrom != CreateFrom.Push)
            {
                for (int i = 0; i < BillMainDetailEntryRow; i++)
                {
                    this.View.RuleContainer.RaiseDataChanged(this.BillMainDetailInfo.FBUSINESSAMOUNT,
                         this.Model.GetEntityDataObject(entity, i),
                         new Kingdee.BOS.Core.DependencyRules.BOSActionExecuteContext(this.View));
                }
            }
            // The payment org, exchange rate, settle rate and settle currency rules are raised in
            // this order against the head data object, whatever the creation mode.
            this.View.RuleContainer.RaiseDataChanged(this.BillHeadInfo.FPAYORGID,
                         this.Model.DataObject, new Kingdee.BOS.Core.DependencyRules.BOSActionExecuteContext(this.View));
            this.View.RuleContainer.RaiseDataChanged(this.BillHeadInfo.FEXCHANGERATE,
                         this.Model.DataObject, new Kingdee.BOS.Core.DependencyRules.BOSActionExecuteContext(this.View));
            this.View.RuleContainer.RaiseDataChanged(this.BillHeadInfo.FSETTLERATE,
                         this.Model.DataObject, new Kingdee.BOS.Core.DependencyRules.BOSActionExecuteContext(this.View));
            this.View.RuleContainer.RaiseDataChanged(this.BillHeadInfo.FSETTLECUR,
                         this.Model.DataObject, new Kingdee.BOS.Core.DependencyRules.BOSActionExecuteContext(this.View));
        }

        /// <summary>
        /// 根据参数控制是否可以编辑汇率
        /// </summary>
        public virtual void ControlExchangeRateByPara()
        {
            object data = null;
            // 是否允许编辑汇率
            bool exchangeRateModify = false;
            // An org id of 0 or below means no payment org is set. The method then returns and
            // both rate controls keep their current enabled state.
            long orgId = this.Model.GetBaseDataID(this.BillHeadInfo.FPAYORGID);
            // 若付款组织为0代表付款组织未保存,参数是否可修改默认需不可操作
            if (orgId <= 0)
            {
                return;
            }
            //启用的核算组织
            var orgIds = CommonServiceHelper.GetOrgsWithStartDate(this.Context, "CN", "CNStartDate");
            // Orgs that appear in the list of orgs with a cash start date read the cash-management
            // parameter. Other orgs read the key from the form's own system-parameter form.
            if (orgIds.Contains(orgId))
            {
                data = SystemParameterServiceHelper.GetParamter(this.Context, orgId, 0, "CN_SystemParameter",
                    SystemParaKeyConst.CN_EDITEXCHANGEBYMANUALLY);
            }
            else
            {
                data = SystemParameterServiceHelper.GetParamter(this.Context, orgId, 0,
                    this.SystemParaInfo.SystemParameterFormId,
                    this.SystemParaInfo.ExchangeRateModify);
            }
            // A null parameter value means the rates cannot be edited. A non-null value is
            // converted with Convert.ToBoolean.
            exchangeRateModify = data != null && Convert.ToBoolean(data);
            // The exchange rate and the settle rate share one flag, and both fields are refreshed
            // so the new enabled state shows.
            this.View.GetControl(this.BillHeadInfo.FEXCHANGERATE).Enabled = exchangeRateModify;
            this.View.GetControl(this.BillHeadInfo.FSETTLERATE).Enabled = exchangeRateModify;
            View.UpdateView(this.BillHeadInfo.FEXCHANGERATE);
            View.UpdateView(this.BillHeadInfo.FSETTLERATE);
        }

        /// <summary>
        /// 根据来源单据是否填写控制下游分录集的可操作性
        /// </summary>
        public virtual void ControlSrcEntryBySrcBill()
        {
            // With no source entry key configured, visibility is not changed.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.BillSourceInfo.EntryKey))
            {
                return;
            }
            // The control that is shown or hidden is the source entry's container, not the entry
            // itself. SetH5TabPandVisble receives the same container key and flag.
            string key = this.View.GetControl(this.BillSourceInfo.EntryKey).ControlAppearance.Container;
            bool haveSrcBill = this.IsHaveSourceBill();
            this.View.GetControl(key).Visible = haveSrcBill;
            this.SetH5TabPandVisble(key, haveSrcBill);
            View.UpdateView(key);
        }

        #endregion
    }
}
