/*
 * Keeps the amounts of receipt, payment and refund bills in step with their source rows, and fills
 * default currencies, exchange-rate types, rates, rate decimal places, settle types and accounts
 * when header or row values change. Detail rows and source rows are matched on a shared link id:
 * UpdateAmountByLinkId copies the summed source amount onto the single detail row that carries the
 * id, and UpdateSrcAmountByLinkId spreads the detail total back over the source rows.
 * UpdatedAfterSettleOrgChanged runs the currency and exchange-type setters before SetExchangeRate.
 * Every method reads and writes through View.Model and View.BusinessInfo and keeps no state of its
 * own.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn
{
    /// <summary>
    /// 收款单、收款退款单、付款单、付款退款单维护、付款申请单通用抽象插件
    /// </summary>
    public abstract partial class AbstractRecPayRefundEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 根据Linkid更新单据金额
        /// </summary>
        /// <param name="row">当前行</param>
        /// <param name="linkId">Linkid</param>
        protected virtual void UpdateAmountByLinkId(int row, string linkId)
        {
            // The detail rows that carry linkId are found by their SEQ, which counts from 1. The
            // query is lazy, so Count() and First() below each walk the entry again.
            var bizInfo = View.BusinessInfo.GetEntity(BillRecPayBillInfo.FDETAILBILLENTRY);
            DynamicObjectCollection billEntryRows = View.Model.GetEntityDataObject(bizInfo);
            IEnumerable<int> rowIndexs = billEntryRows
                .Where(a => Convert.ToString(a["FLINKROWID"]) == linkId)
                .Select(a => Convert.ToInt32(a["SEQ"]));

            // 更新单据上的对应明细行
            Entity srcBillEntryEntity = View.BusinessInfo.GetEntity(BillSourceInfo.EntryKey);
            DynamicObjectCollection srcEntrys = View.Model.GetEntityDataObject(srcBillEntryEntity);
            Field srcAmount = View.BusinessInfo.GetField(BillSourceInfo.CurrentBizAmount);

            // Source rows are matched with case-sensitive string equality here, while
            // UpdateSrcAmountByLinkId matches them ignoring case. For example, two linked source
            // rows with current amounts 300 and 200 give a price of 500.
            decimal price = srcEntrys
                .Where(a => Convert.ToString(a["FSRCLINKROWID"]) == linkId)
                .Sum(a => Convert.ToDecimal(a[srcAmount.PropertyName]));

            // More than one detail row sharing a link id always ends in an exception. Only for an
            // AR_RECEIVEBILL whose row comes from SAL_SaleOrder is FASSORDERAMOUNT written with
            // the summed price before the throw.
            if (rowIndexs.Count() > 1)
            {
                // 提示数据错误
                if (StringUtils.EqualsIgnoreCase(View.BusinessInfo.GetForm().Id, "AR_RECEIVEBILL")
                    && StringUtils.EqualsIgnoreCase(View.Model.GetValue<string>("FSRCBILLTYPEID", row, null), "SAL_SaleOrder"))
                {
                    View.Model.SetValue("FASSORDERAMOUNT", price, row);
                }
                throw new Exception(ResManager.LoadKDString("当前单据数据错误，请重新录入。", "003192030035575", SubSystemType.FIN));
            }
            else if (rowIndexs.Count() == 1)
            {
                // SEQ counts from 1 but SetValue takes a 0-based index, so SEQ 3 writes row index
                // 2. When no detail row matches, nothing is changed.
                this.View.Model.SetValue(BillMainDetailInfo.FBUSINESSAMOUNT, price, rowIndexs.First() - 1);
            }
        }

        /// <summary>
        /// 根据Linkid更新单据当前金额
        /// </summary>
        /// <param name="row">当前行</param>
        public virtual void UpdateSrcRecPayRefundTotalAmt(int row)
        {
            // The source amounts are spread again only when the CN_SystemParameter value
            // FLINKAGESRC is present and true and the row has a non-blank link id. Otherwise the
            // call does nothing.
            object linkageSrc = SystemParameterServiceHelper.GetParamter(this.Context, 0L, 0L, "CN_SystemParameter", "FLINKAGESRC", 0L);
            if (linkageSrc != null && Convert.ToBoolean(linkageSrc))
            {
                string value = this.View.Model.GetValue<string>("FLINKROWID", row, "");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {
                    this.UpdateSrcAmountByLinkId(row, value);
                }
            }
        }

        /// <summary>
        /// 根据Linkid更新单据上对应的源单金额，主要是用在收付款单的修改场景
        /// </summary>
        /// <param name="row">当前单据体行</param>
        /// <param name="linkId">Linkid</param>
        protected virtual void UpdateSrcAmountByLinkId(int row, string linkId)
        {
            Entity billEntryEntity = View.BusinessInfo.GetEntity(BillRecPayBillInfo.FDETAILBILLENTRY);
            DynamicObjectCollection billEntrys = View.Model.GetEntityDataObject(billEntryEntity);
            Field entryAmount = View.BusinessInfo.GetField(BillSourceInfo.CurrentEntryBizAmount);
            // The sum covers every detail row sharing the link id, not only the given row. A
            // negative total returns at once and leaves the source rows as they were.
            decimal entryTotal = billEntrys
                .Where(a => Convert.ToString(a["FLINKROWID"]) == linkId)
                .Sum(a => Convert.ToDecimal(a[entryAmount.PropertyName]));
            if (entryTotal < 0.0M)
            {
                return;
            }
            Entity srcEntryEntity = View.BusinessInfo.GetEntity(BillSourceInfo.EntryKey);
            DynamicObjectCollection srcEntrys = View.Model.GetEntityDataObject(srcEntryEntity);
            Field srcPlanAmount = View.BusinessInfo.GetField(BillSourceInfo.PlanBizAmount);
            Field srcCurrentAmount = View.BusinessInfo.GetField(BillSourceInfo.CurrentBizAmount);
            // The plan total includes negative plan rows. If the detail total is larger than the
            // plan total, an exception is thrown that reports both sums.
            decimal planTotal = srcEntrys
                .Where(a => StringUtils.EqualsIgnoreCase(Convert.ToString(a["FSRCLINKROWID"]), linkId))
                .Sum(a => Convert.ToDecimal(a[srcPlanAmount.PropertyName]));
            if (entryTotal > planTotal)
            {
                throw new Exception(string.Format("当前单据数据明细金额之和{0}大于源单明细计划金额之和{1}，请重新录入。", entryTotal, planTotal));
            }
            // Negative plan rows keep their own plan amount as their current amount, so their
            // absolute values are added to the amount left to place on positive rows, which keeps
            // the net of current amounts equal to entryTotal. For example, plan rows 100, -20 and
            // 50 with entryTotal 110 give a remainder of 130. The rows then get 100, -20 and 30,
            // which nets to 110.
            decimal remainAmount = entryTotal + srcEntrys
                .Where(a => StringUtils.EqualsIgnoreCase(Convert.ToString(a["FSRCLINKROWID"]), linkId)
                    && Convert.ToDecimal(a[srcPlanAmount.PropertyName]) < 0.0M)
                .Sum(a => Math.Abs(Convert.ToDecimal(a[srcPlanAmount.PropertyName])));
            // srcRow counts every source row, linked or not, so SetValue gets the row's real index
            // in the entry.
            int srcRow = 0;
            foreach (DynamicObject srcEntry in srcEntrys)
            {
                if (StringUtils.EqualsIgnoreCase(Convert.ToString(srcEntry["FSRCLINKROWID"]), linkId))
                {
                    decimal planAmount = Convert.ToDecimal(srcEntry[srcPlanAmount.PropertyName]);
                    // Positive rows are filled in entry order until the remainder runs out. Once
                    // it is 0, each later row with a zero or positive plan amount gets 0 through
                    // this branch.
                    if (planAmount >= remainAmount)
                    {
                        View.Model.SetValue(srcCurrentAmount.Key, remainAmount, srcRow);
                        remainAmount = 0M;
                    }
                    else if (planAmount > 0.0M)
                    {
                        View.Model.SetValue(srcCurrentAmount.Key, planAmount, srcRow);
                        remainAmount -= planAmount;
                    }
                    else if (planAmount < 0.0M)
                    {
                        View.Model.SetValue(srcCurrentAmount.Key, planAmount, srcRow);
                    }
                    else
                    {
                        View.Model.SetValue(srcCurrentAmount.Key, 0, srcRow);
                    }
                }
                ++srcRow;
            }
            // The source entry grid is refreshed so the new current amounts show.
            View.UpdateView(BillSourceInfo.EntryKey);
        }

        /// <summary>
        /// 结算组织改变后的更新操作，表头的本位币与汇率类型，如果没有源单，从参数设置中获取，
        /// 并且需求要求及时的带出来，故在结算组织的值改变的事件中进行取值
        /// </summary>
        protected virtual void UpdatedAfterSettleOrgChanged()
        {
            // SetExchangeRate runs last, after the main book currency, the exchange type and the
            // settle currency have been written for the new organisation.
            ControlExchangeRateByPara();
            SetDefCurrencyAndExchangeType();
            SetDefSettleCurrencyAndExchangeType();
            this.SetExchangeRate();
        }

        /// <summary>
        /// 设置表头的本位币与汇率类型
        /// 新增单据，如果没有源单，表头的本位币、汇率类型，根据参数设置中获取到值，带出来，只能修改本位币
        /// </summary>
        public virtual void SetDefCurrencyAndExchangeType()
        {
            // FPAYORGID is used as the business organisation. With no organisation, or no defaults
            // found for it, nothing is changed.
            long payOrgId = BillExtension.GetBaseDataID((IDynamicFormModel)base.View.Model, this.BillHeadInfo.FPAYORGID, 0);
            if (payOrgId <= 0L)
                return;
            Kingdee.BOS.JSON.JSONObject def = CommonServiceHelper.GetDefCurrencyAndExchangeTypeByBizOrgID(this.Context, payOrgId, 0L);
            if (def == null)
                return;
            ((IDynamicFormModel)base.View.Model).SetValue(this.BillHeadInfo.FMAINBOOKCURRID, def["FCyForID"]);
            long exchangeTypeId = BillExtension.GetBaseDataID((IDynamicFormModel)base.View.Model, this.BillHeadInfo.FEXCHANGETYPE, 0);
            // The exchange type is replaced by the default unless the bill is new, has a source
            // bill and already has an exchange type. In that one case the type carried from the
            // source is kept.
            if (((DynamicFormOpenParameter)base.View.OpenParameter).Status != OperationStatus.ADDNEW || !IsHaveSourceBill() || exchangeTypeId <= 0L)
            {
                ((IDynamicFormModel)base.View.Model).SetValue(this.BillHeadInfo.FEXCHANGETYPE, def["FRateType"]);
            }
        }

        /// <summary>
        /// 是否不控制汇率的情况：
        /// 1、核销相关应付和应退：应付的下游是付款单，应退的下游是退款单；应收的下游是收款单，应退的下游是退款单，且承载汇率设置为：未勾选相异币别核销时汇率取单据汇率；
        /// 2、应收的下游是收款单，且不为自制收款单；
        /// </summary>
        public virtual void SetExchangeRate()
        {
            DynamicObjectCollection dataObject = ((IDynamicFormModel)base.View.Model).DataObject[this._BillSourceInfo.EntryPropertyKey] as DynamicObjectCollection;
            string str = dataObject != null && dataObject.Count > 0 ? Convert.ToString(dataObject[0][this.BillSourceInfo.SourceTypePro]) : "";
            // Only the first source row's type is checked. carryRefundRate covers a refund bill whose source
            // is the matching receipt or payment bill, when the organisation setting says to carry
            // the rate from the source bill.
            bool carryRefundRate = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(str) && (StringUtils.EqualsIgnoreCase(str, "AP_PAYBILL") && StringUtils.EqualsIgnoreCase(this.FormId, "AP_REFUNDBILL") || StringUtils.EqualsIgnoreCase(str, "AR_RECEIVEBILL") && StringUtils.EqualsIgnoreCase(this.FormId, "AR_REFUNDBILL")) && GetIsCarryRateBySrcBill(base.Context, BillExtension.GetBaseDataID((IDynamicFormModel)base.View.Model, this.BillHeadInfo.FPAYORGID, 0));
            // A receipt bill whose source type is SC_RECEIVESETTLEBILL is also treated as taking
            // its rate from the source. In either case SingleSetChangeRate is skipped, but
            // SingleSetSettleRate runs every time.
            bool rateFromSource = carryRefundRate || StringUtils.EqualsIgnoreCase(str, "SC_RECEIVESETTLEBILL") && StringUtils.EqualsIgnoreCase(this.FormId, "AR_RECEIVEBILL");
            if (!rateFromSource)
                SingleSetChangeRate();
            SingleSetSettleRate();

        }

        /// <summary>
        /// 为汇率及结算汇率设置精度
        /// </summary>
        public void SetExchangeRateScale()
        {
            // Both the exchange-rate field and the settle-rate field get their display decimal
            // places.
            SingleSetExchangeRateScale();
            SingleSetSettleRateScale();
        }
        public void SingleSetExchangeRateScale()
        {
            // The number of decimals comes from the header exchange-rate type, looked up by id. A
            // missing type gives id 0 to the lookup.
            long baseDataId = BillExtension.GetBaseDataID((IDynamicFormModel)base.View.Model, this.BillHeadInfo.FEXCHANGETYPE, 0);
            int exchangeRateTypeDecimal = CommonServiceHelper.GetExchangeRateTypeDecimal(this.Context, baseDataId);
            var exRate = (DecimalFieldAppearance)base.View.GetFieldEditor<FieldEditor>(BillHeadInfo.FEXCHANGERATE, 0).ControlAppearance;
            base.View.StyleManager.SetScale(exRate, (short)exchangeRateTypeDecimal);
        }

        public void SingleSetSettleRateScale()
        {
            long baseDataId = BillExtension.GetBaseDataID((IDynamicFormModel)base.View.Model, this.BillHeadInfo.FEXCHANGETYPE, 0);
            int exchangeRateTypeDecimal = CommonServiceHelper.GetExchangeRateTypeDecimal(this.Context, baseDataId);
            var settleRate = (DecimalFieldAppearance)base.View.GetFieldEditor<FieldEditor>(BillHeadInfo.FSETTLERATE, 0).ControlAppearance;
            // If the bill has a separate settle exchange-type property and it is set, that type's
            // decimals apply to the settle rate. Otherwise the settle rate uses the header
            // exchange type's decimals.
            if(base.View.Model.DataObject.DynamicObjectType.Properties.Contains(BillHeadInfo.FSETTLEEXCHANGETYPE))
            {
                exchangeRateTypeDecimal = BillExtension.GetBaseDataID((IDynamicFormModel)base.View.Model, this.BillHeadInfo.FSETTLEEXCHANGETYPE, 0) > 0 ? CommonServiceHelper.GetExchangeRateTypeDecimal(this.Context, BillExtension.GetBaseDataID((IDynamicFormModel)base.View.Model, this.BillHeadInfo.FSETTLEEXCHANGETYPE, 0)) : exchangeRateTypeDecimal;
            }
            base.View.StyleManager.SetScale(settleRate, (short)exchangeRateTypeDecimal);
        }

        /// <summary>
        /// 往来单位改变后的更新操作 币别
        /// </summary>
        protected virtual void UpdatedAfteryContactUnitChanged()
        {
            // 设置核算组织的币别
            SetCurrencyByContactUnit();
        }

        /// <summary>
        /// 按照往来单位带出币别：
        /// 1）取付款单：取往来单位供应商财务信息中的付款币别；
        /// 2）有没有为空：取往来单位供应商基本信息中的往来币别。
        /// </summary>
        public virtual void SetCurrencyByContactUnit()
        {
            long contactUnitId = BillExtension.GetBaseDataID((IDynamicFormModel)base.View.Model, this.BillHeadInfo.FCONTACTUNIT, 0);
            long nCurrId = BillExtension.GetBaseDataID((IDynamicFormModel)base.View.Model, this.BillHeadInfo.FCURRENCYID, 0);
            // Only supplier and customer contact units lead to a currency. Any other contact type,
            // or an empty contact unit, leaves the currency as it was.
            if (!StringUtils.EqualsIgnoreCase(this.CurrentContactUnitType, "BD_Supplier")
                && !StringUtils.EqualsIgnoreCase(this.CurrentContactUnitType, "BD_Customer"))
                return;
            if (contactUnitId <= 0L)
                return;
            // The whole contact-unit record is loaded through the metadata of its own form, so its
            // finance sub-entry and trading-currency fields can be read.
            FormMetadata formMetadata = MetaDataServiceHelper.GetFormMetaData(this.Context, this.CurrentContactUnitType);
            DynamicObject dynamicObject = BusinessDataServiceHelper.LoadSingle(this.Context, (object)contactUnitId, formMetadata.BusinessInfo.GetDynamicObjectType(), null);
            if (ObjectUtils.IsNullOrEmpty(dynamicObject))
                return;
            // A supplier gives the pay currency of its first SupplierFinance row, and returns
            // early if it has none. A customer gives its trading currency. A non-positive result
            // leaves FCURRENCYID unchanged.
            if (StringUtils.EqualsIgnoreCase(this.CurrentContactUnitType, "BD_Supplier"))
            {
                if (!(dynamicObject["SupplierFinance"] is DynamicObjectCollection objectCollection) || ObjectUtils.IsNullOrEmpty(objectCollection) || objectCollection.Count <= 0)
                    return;
                nCurrId = Convert.ToInt64(objectCollection[0]["PayCurrencyId_Id"]);
            }
            else
                nCurrId = Convert.ToInt64(dynamicObject["TRADINGCURRID_ID"]);
            if (nCurrId <= 0L)
                return;
            ((IDynamicFormModel)base.View.Model).SetValue(this.BillHeadInfo.FCURRENCYID, (object)nCurrId);
        }

        /// <summary>
        /// 收付款类型改变后的更新操作，表头的本位币与汇率类型，如果没有源单，从参数设置中获取，
        /// 并且需求要求及时的带出来，故在结算组织的值改变的事件中进行取值
        /// </summary>
        protected virtual void UpdatedAfterByBizType()
        {
            SetSettleTypeAndAccountByBizType();
        }

        /// <summary>
        /// 设置结算方式与对方账户
        /// </summary>
        public virtual void SetSettleTypeAndAccountByBizType()
        {
            long bizTypeSettle;
            DynamicObject bizTypeOppAccount;
            // The settle type id and the counterparty account come from the business type. They
            // are read once and then applied to every main detail row.
            this.GetSettleTypeAndAccountByBizType(out bizTypeSettle, out bizTypeOppAccount);
            bool isChangedOppoAccount = this.IsChangedOppoAccount();
            for (int row = 0; row < this.BillMainDetailEntryRow; ++row)
            {
                var tmpSettleType = this.View.Model.GetValue(this.BillMainDetailInfo.FSETTLETYPEID, row) as DynamicObject;
                if (bizTypeSettle > 0L)
                {
                    // A row whose current settle type has TYPE 3 keeps it. Rows with any other
                    // type, or with none, get the business type's settle type, but only when that
                    // id is positive.
                    if (tmpSettleType == null || tmpSettleType["TYPE"].ToString() != 3.ToString())
                    {
                        this.View.Model.SetItemValueByID(this.BillMainDetailInfo.FSETTLETYPEID, (object)bizTypeSettle, row);
                    }
                }

                // Account values are applied only when IsChangedOppoAccount reports true, and this
                // check is made once for all rows.
                if (isChangedOppoAccount)
                    this.UpdateAccountByBizType(bizTypeOppAccount, row);
            }
        }

        /// <summary>
        /// 如果没有对方账户才设置结算方式和账户
        /// </summary>
        public virtual void SSetSettleTypeAndAccountByBizType()
        {
            long bizTypeSettle;
            DynamicObject bizTypeOppAccount;
            this.GetSettleTypeAndAccountByBizType(out bizTypeSettle, out bizTypeOppAccount);
            bool isHaveSourceBill = this.IsHaveSourceBill();
            bool isChangedOppoAccount = this.IsChangedOppoAccount();
            // Unlike SetSettleTypeAndAccountByBizType, this variant only fills rows that have no
            // settle type yet, and never overwrites one already set.
            for (int row = 0; row < this.BillMainDetailEntryRow; ++row)
            {
                long baseDataId = BillExtension.GetBaseDataID((IDynamicFormModel)this.View.Model, this.BillMainDetailInfo.FSETTLETYPEID, row);
                if (bizTypeSettle > 0L && baseDataId == 0L)
                    this.View.Model.SetItemValueByID(this.BillMainDetailInfo.FSETTLETYPEID, (object)bizTypeSettle, row);
                var key1 = "FOPPOSITEBANKACCOUNT";
                var key2 = "FOPPOSITECCOUNTNAME"; 
                var key3 = "FOPPOSITEBANKNAME";
                // CN_PAYAPPLY keeps the counterparty account in different fields. The comparison
                // here is case-sensitive.
                if (FormId.Equals("CN_PAYAPPLY"))
                {
                    key1 = "FEACHBANKACCOUNT";
                    key2 = "FEACHCCOUNTNAME";
                    key3 = "FEACHBANKNAME";
                }

                // The account from the business type is applied only on a bill with a source, and
                // only when the account number, account name, bank name and FBankDetail on the row
                // are all empty.
                if (isHaveSourceBill
                    && ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(key1, row))
                    && ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(key2, row))
                    && ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(key3, row))
                    && ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FBankDetail", row)))
                {
                    if (isChangedOppoAccount)
                        this.UpdateAccountByBizType(bizTypeOppAccount, row);
                }
            }
        }

        /// <summary>
        /// 设置默认账户：根据结算方式设置银行账户，直连银行账号，现金账户
        /// 规则如下：
        /// 设置：结算方式为网银，设置页签勾选了自动启用结算账户，且当前银行存款账户不在申请结算账号列表中
        /// （当前账户的账号类型不等于结算方式的账户类型）时，按照启用申请单，根据账户类型筛选第一个银行账户；
        /// 结算方式为现金时，设置现金账户，是网银时将银行存款账户设置为空
        /// 启用申请单时如果未启用，需要进行清空
        /// 银行账户并未改变=》按结算方式来设置银行账户与直连银行账号
        /// 银行账户为空=》按结算方式来设置银行账户与直连银行账号
        /// </summary>
        /// <param name="row"></param>
        /// <param name="cashFieldKey"></param>
        /// <param name="bankFieldKey"></param>
        public virtual void SetDefAccount(int row, string cashFieldKey, string bankFieldKey)
        {
            DynamicObject settleTpyeValue = BillExtension.GetValue<DynamicObject>((IDynamicFormModel)base.View.Model, "FSETTLETYPEID", row, (DynamicObject)null);
            long bankAcctId = BillExtension.GetBaseDataID((IDynamicFormModel)base.View.Model, bankFieldKey, row);
            long cashAcctId = BillExtension.GetBaseDataID((IDynamicFormModel)base.View.Model, cashFieldKey, row);
            DynamicObject obj = BillExtension.GetValue<DynamicObject>((IDynamicFormModel)base.View.Model, bankFieldKey, row, (DynamicObject)null);
            long nOrgId = BillExtension.GetValue<long>((IDynamicFormModel)base.View.Model, "FPAYORGID", 0, 0L);
            // With no paying organisation or no settle type on the row, both the bank and the cash
            // account fields are cleared.
            if (nOrgId == 0L || settleTpyeValue == null)
            {
                ((IDynamicFormModel)base.View.Model).SetValue(bankFieldKey, (object)null, row);
                ((IDynamicFormModel)base.View.Model).SetValue(cashFieldKey, (object)null, row);
            }
            else
            {
                // TYPE 2 goes through the bank path, which uses the settle type's account type.
                // TYPE 1 sets a cash account for the organisation. Any other TYPE clears both
                // account fields.
                long num = Convert.ToInt64(settleTpyeValue["TYPE"]);
                if (num == 2L)
                {
                    string str = Convert.ToString(settleTpyeValue["FACCOUNTTYPE"]);
                    // A TYPE 2 settle type with no account type returns without changing the
                    // accounts.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(str))
                        return;
                    long iAccountType = Convert.ToInt64(str);
                    // The bank account is kept when it is set, loads, and has the same account
                    // type as the settle type. For example, with settle type account type 1, a
                    // bank account of type 1 stays and one of type 2 is replaced by a default.
                    if (!(bankAcctId == 0L || ObjectUtils.IsNullOrEmpty(obj) || !(Convert.ToInt64(obj["FACCOUNTTYPE"]) == iAccountType)))
                        return;//对方账户存在，但结算方式没有变就不进行设置
                    SetDefaultAccountId(row, 2L, iAccountType, bankFieldKey);
                }
                else if (num == 1L)
                {
                    SetCashAccount(nOrgId, row);
                }
                else
                {
                    ((IDynamicFormModel)base.View.Model).SetValue(bankFieldKey, (object)null, row);
                    ((IDynamicFormModel)base.View.Model).SetValue(cashFieldKey, (object)null, row);
                }
            }
        }

        /// <summary>
        /// 结算方式改变后的更新操作，其中，以收款账户为源的情况下，根据条件动态更新账户
        /// 条件1：银行账户并未改变，且结算方式与银行账户的类型不一致则改变银行账户
        /// 条件2：银行账户为空，则改变银行账户
        /// </summary>
        /// <param name="row">当前行</param>
        public virtual void UpdatedBySettleTypeChanged(int row)
        {
            long bizTypeSettle;
            DynamicObject bizTypeOppAccount;
            // The flag returned here is replaced just below. Only the counterparty account from
            // the business type is used further on.
            bool isChangedOppoAccount = this.GetSettleTypeAndAccountByBizType(out bizTypeSettle, out bizTypeOppAccount);
            DynamicObject settleType = this.View.Model.GetValue(this.BillMainDetailInfo.FSETTLETYPEID, row) as DynamicObject;
            // Accounts are updated only when the row's settle type exists and its TYPE is 2. Any
            // other settle type, or none, leaves the row untouched.
            if (!ObjectUtils.IsNullOrEmpty(settleType)
                && settleType["TYPE"].ToString().Equals(2.ToString()))
            {//判断结算方式是否为网银
                isChangedOppoAccount = true;
            }
            else
            {
                isChangedOppoAccount = false;
            }

            if (isChangedOppoAccount)
            {
                this.UpdateAccountByBizType(bizTypeOppAccount, row);
                // When the settle type carries a non-blank account type, clearing is decided by
                // that account type. Otherwise it is decided by the settle type's Id.
                if (DynamicObjectUtils.Contains(settleType, "FACCOUNTTYPE")
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(settleType["FACCOUNTTYPE"])))
                    this.IsClearFaccountIdBySetteles(Convert.ToString(settleType["FACCOUNTTYPE"]), row);
                else if (settleType != null)
                {
                    this.IsClearFaccountIds(Convert.ToInt64(settleType["Id"]), row);
                }
            }
        }

    }
}
