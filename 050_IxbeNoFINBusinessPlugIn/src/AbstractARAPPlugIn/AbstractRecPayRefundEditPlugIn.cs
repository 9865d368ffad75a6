/*
 * Registers field-change, before-change, lookup-filter and toolbar handlers for receipt, payment
 * and refund bills in dictionaries keyed by upper-cased field keys. The helper methods keep
 * exchange rates, settlement rates, default accounts and lookup filters consistent with header
 * values. GenerateDataChangedActions creates every dictionary afresh, so it must run before any
 * handler lookup. The rate methods read currency, book currency, rate type and bill date from the
 * view model, fetch a rate through a service helper and write it back. Other helpers reset
 * detail-row accounts, build a bill-type filter from detail rows, and reject a settlement type
 * when a licence is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn
{

    /// <summary>
    /// 收款单、收款退款单、付款单、付款退款单维护、付款申请单通用抽象插件
    /// </summary>
    public abstract partial class AbstractRecPayRefundEdit : AbstractBillPlugIn
    {
        #region 共通方法
        /// <summary>
        /// 生成Action说白了委托
        /// </summary>
        public virtual void GenerateDataChangedActions()
        {
            //插入前（公共）
            BeforeChanges = new Dictionary<string, Action<BeforeUpdateValueEventArgs>>();
            //插入后（公共）
            DataChanges = new Dictionary<string, Action>();
            //带row插入后（公共）
            DataChangesWo = new Dictionary<string, Action<int>>();
            //F7（公共）
            F7Selects = new Dictionary<string, Func<string, string>>();
            //工具栏插入后（公共）
            AfterBarItemClicks = new Dictionary<string, Action>();
            //插入前
            BeforeChanges.Add(BillSourceInfo.CurrentBizAmount.ToUpperInvariant(), CheckCurrAmountIsMorePlanAmount);
            //插入后
            DataChanges.Add(BillHeadInfo.FSETTLEORGID.ToUpperInvariant(), UpdatedAfterSettleOrgChanged);
            // Keys are upper-cased with ToUpperInvariant, so lookups must use upper-case keys too.
            // Dictionary.Add throws on a duplicate key, so a field key may appear only once per
            // dictionary, although several keys may share one handler.
            DataChanges.Add(BillHeadInfo.FDATE.ToUpperInvariant(), SetExchangeRate);
            DataChanges.Add(BillHeadInfo.FCURRENCYID.ToUpperInvariant(), ClearBill);
            // Book currency and rate type both feed the bill exchange rate, so a change to either
            // recomputes it through SingleSetChangeRate.
            DataChanges.Add(BillHeadInfo.FMAINBOOKCURRID.ToUpperInvariant(), SingleSetChangeRate);
            DataChanges.Add(BillHeadInfo.FEXCHANGETYPE.ToUpperInvariant(), SingleSetChangeRate);
            // A change of settlement currency recomputes only the settlement rate, not the bill
            // exchange rate.
            DataChanges.Add(BillHeadInfo.FSETTLECUR.ToUpperInvariant(), SingleSetSettleRate);
            DataChanges.Add(BillHeadInfo.FCONTACTUNIT.ToUpperInvariant(), UpdatedAfteryContactUnitChanged);
            DataChanges.Add(BillHeadInfo.FBUSINESSUNIT.ToUpperInvariant(), UpdatedAfterByBizType);
            DataChanges.Add(BillHeadInfo.FBILLTYPEID.ToUpperInvariant(), SetBusinessTypeByBillType);
            //带row插入后
            DataChangesWo.Add(BillMainDetailInfo.FSETTLETYPEID.ToUpperInvariant(), UpdatedBySettleTypeChanged);
            // CurrentBizAmount also has a check in BeforeChanges. Each dictionary is separate, so
            // one key can carry both a before-check and a row-aware after-change handler.
            DataChangesWo.Add(BillSourceInfo.CurrentBizAmount.ToUpperInvariant(), UpdateRecPayRefundTotalAmountFor);
            //F7（公共）
            F7Selects.Add(BillHeadInfo.FSETTLEORGID.ToUpperInvariant(), GetSettleOrgFilter);
            // Filter delegates take a string and return filter text. Payer and receiving unit
            // share the frozen-state filter, so both lookups are restricted the same way.
            F7Selects.Add(BillHeadInfo.FPAYORGID.ToUpperInvariant(), GetPayOrgFilter);
            F7Selects.Add(BillHeadInfo.FPAYUNIT.ToUpperInvariant(), GetContactUnitFilterByFrozenState);
            F7Selects.Add(BillHeadInfo.FRECTUNIT.ToUpperInvariant(), GetContactUnitFilterByFrozenState);
            F7Selects.Add(BillHeadInfo.FSALESMAN.ToUpperInvariant(), GetSalesManFilter);
            F7Selects.Add(BillMainDetailInfo.FPURPOSEID.ToUpperInvariant(), GetPurposeFilter);
            //工具栏插入后
            AfterBarItemClicks.Add(BillBarItemInfo.tbSplitQuery.ToUpperInvariant(), OpenBlendRecordDetails);
            // Both toolbar items open the same blend-record view.
            AfterBarItemClicks.Add(BillBarItemInfo.tbQueryBlend.ToUpperInvariant(), OpenBlendRecordDetails);
            //----------------------start添加差异依赖：如果存在依赖则放在下述差异依赖区域后面---------------------------
            DataChanges.Add(BillHeadInfo.FSETTLEMAINBOOKID.ToUpperInvariant(), SingleSetSettleRate);
            // Settlement book currency and settlement rate type also drive the settlement rate,
            // alongside the settlement currency registered above.
            DataChanges.Add(BillHeadInfo.FSETTLEEXCHANGETYPE.ToUpperInvariant(), SingleSetSettleRate);
            // Settlement type gets a before-change licence check in addition to its row-aware
            // after-change handler. When the check sets Cancel, the new settlement type is
            // rejected.
            BeforeChanges.Add(BillMainDetailInfo.FSETTLETYPEID.ToUpperInvariant(), CheckIsHavePJSystemLicense);
            // The literal key is already upper-case, so it matches the upper-cased lookups without
            // conversion.
            DataChangesWo.Add("FRECTUNIT_M", UpdatedByMoreRectunitChanged);
            // The entry-level amount key is registered only when it is set, so a blank key never
            // enters either dictionary.
            if (!BillSourceInfo.CurrentEntryBizAmount.IsNullOrEmptyOrWhiteSpace())
            {
                DataChangesWo.Add(BillSourceInfo.CurrentEntryBizAmount.ToUpperInvariant(), UpdateSrcRecPayRefundTotalAmt);
                BeforeChanges.Add(BillSourceInfo.CurrentEntryBizAmount.ToUpperInvariant(), CheckCurrEntryAmtIsMoreSrcPlanAmount);
            }
            //----------------------end---------------------------
        }
        /// <summary>
        /// 是否变更了对方核算组织Field
        /// </summary>
        private bool IsChangedOppoAccount()
        {
            // Returns true only for the four counterparty form types, compared without regard to
            // case. Any other type string gives false.
            string fBusinessUnitType = this.View.Model.GetValue(BillHeadInfo.FBUSINESSUNITTYPE).ToString();
            if (!(fBusinessUnitType.EqualsIgnoreCase("BD_Supplier")
                || fBusinessUnitType.EqualsIgnoreCase("BD_Customer")
                || fBusinessUnitType.EqualsIgnoreCase("BD_Empinfo")
                || fBusinessUnitType.EqualsIgnoreCase("FIN_OTHERS")))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 清楚对方用途收款账户
        /// </summary>
        /// <param name="settletype"></param>
        /// <param name="row"></param>
        private void IsClearFaccountIds(long settletype, int row)
        {
            // Only these four bill forms have their account reset; on any other form the row's
            // account is left untouched.
            if (FormId.EqualsIgnoreCase("AR_RECEIVEBILL") ||
               FormId.EqualsIgnoreCase("AP_REFUNDBILL") ||
               FormId.EqualsIgnoreCase("AR_REFUNDBILL") ||
               FormId.EqualsIgnoreCase("AP_PAYBILL"))
            {
                DynamicObject account = this.View.Model.GetValue<DynamicObject>(this.BillMainDetailInfo.FACCOUNTID, row);
                // The account is cleared (set to 0) only when one is present and its numeric
                // FACCOUNTTYPE differs from the settlement type. For example, type 2 against
                // settletype 1 clears it, while an empty account is kept.
                if (!account.IsNullOrEmpty() && Convert.ToInt64(account["FACCOUNTTYPE"]) != settletype)
                {
                    this.View.Model.SetValue(this.BillMainDetailInfo.FACCOUNTID, 0, row);
                }
            }
        }
        /// <summary>
        /// String variant of the check above. The account is cleared only when the FACCOUNTTYPE
        /// property exists and its text differs from faccountType ignoring case. If the property is
        /// absent, the account is kept.
        /// </summary>
        private void IsClearFaccountIdBySetteles(string faccountType, int row)
        {
            if (FormId.EqualsIgnoreCase("AR_RECEIVEBILL") ||
               FormId.EqualsIgnoreCase("AP_REFUNDBILL") ||
               FormId.EqualsIgnoreCase("AR_REFUNDBILL") ||
               FormId.EqualsIgnoreCase("AP_PAYBILL"))
            {
                DynamicObject account = this.View.Model.GetValue<DynamicObject>(this.BillMainDetailInfo.FACCOUNTID, row);
                if (!account.IsNullOrEmpty() && account.Contains("FACCOUNTTYPE") && !(Convert.ToString(account["FACCOUNTTYPE"]).EqualsIgnoreCase(faccountType)))
                {
                    this.View.Model.SetValue(this.BillMainDetailInfo.FACCOUNTID, 0, row);
                }
            }
        }
        /// <summary>
        /// 展开或动收展区
        /// </summary>
        /// <param name="billKey">FID</param>
        /// <param name="Visble">false为收起areabusiness区域，true为设置为默认不控制</param>
        public virtual void SetH5TabPandVisble(string billKey, bool Visble)
        {
            // Only the HTML client receives the expandBizPanel action, with the payload [billKey,
            // Visble]; other client types are left unchanged.
            if (Context.ClientType == ClientType.HTML)
            {
                JSONArray jSONArray = new JSONArray();
                jSONArray.Add(billKey);
                jSONArray.Add(Visble);
                this.View.AddAction("expandBizPanel", jSONArray);
            }
        }
        /// <summary>
        /// 受款方、付款方变更时，带出该组织的默认现金账户
        /// </summary>
        /// <param name="fpayorgid"></param>
        /// <param name="row"></param>
        public virtual void SetCashAccount(long fpayorgid, int row)
        {
            // A positive default cash account id is written to the row. Zero or a negative id
            // clears the row's FCashAccount to null, so a stale account never remains.
            long defCashAccount = CommonServiceHelper.GetDefCashAccount(Context, fpayorgid);
            if (defCashAccount > 0)
            {
                this.View.Model.SetValue("FCashAccount", defCashAccount, row);
            }
            else
            {
                this.View.Model.SetValue("FCashAccount", null, row);
            }
        }
        /// <summary>
        /// 设置结算组织的默认币别、结算汇率
        /// </summary>
        public virtual void SetDefSettleCurrencyAndExchangeType()
        {
            // These comparisons are case-sensitive, unlike the ignore-case form-id checks
            // elsewhere in this class.
            if (FormId.Equals("AP_PAYBILL") || FormId.Equals("AP_REFUNDBILL") || FormId.Equals("AR_RECEIVEBILL") || FormId.Equals("AR_REFUNDBILL"))
            {
                long settleOrgId = this.View.Model.GetBaseDataID(BillHeadInfo.FSETTLEORGID);
                if (settleOrgId <= 0)
                {
                    // With no settlement organisation there is nothing to look up, so both fields
                    // are left as they are.
                    return;
                }
                JSONObject currencyAndExchangeTypeByBizOrgID = CommonServiceHelper.GetDefCurrencyAndExchangeTypeByBizOrgID(Context, settleOrgId);
                if (currencyAndExchangeTypeByBizOrgID == null)
                {
                    return;
                }
                // The settlement book currency is always overwritten from FCyForID once defaults
                // are found.
                this.View.Model.SetValue(BillHeadInfo.FSETTLEMAINBOOKID, currencyAndExchangeTypeByBizOrgID["FCyForID"]);
                long settleExchangeTypeId = this.View.Model.GetBaseDataID(BillHeadInfo.FSETTLEEXCHANGETYPE);
                // The rate type is kept only for a new bill that has a source bill and already
                // carries a rate type. Editing an existing bill, a new bill without a source, or a
                // rate-type id of 0 all take the organisation's default.
                if (View.OpenParameter.Status != OperationStatus.ADDNEW || !IsHaveSourceBill() || settleExchangeTypeId <= 0)
                {
                    this.View.Model.SetValue(BillHeadInfo.FSETTLEEXCHANGETYPE, currencyAndExchangeTypeByBizOrgID["FRateType"]);
                }
            }
        }
        /// <summary>
        /// 设置结算汇率
        /// </summary>
        public void SingleSetSettleRate()
        {
            // The scale step runs before any early return, so precision is applied even when the
            // rate value itself is kept.
            this.SingleSetSettleRateScale();
            DynamicObjectCollection collection = this.View.Model.DataObject[_BillSourceInfo.EntryPropertyKey] as DynamicObjectCollection;
            // The source type comes from the first source-entry row only. An empty or missing
            // collection gives "", which makes isPushRate false.
            string sourceType = (collection != null && collection.Count > 0) ? Convert.ToString(collection[0][this.BillSourceInfo.SourceTypePro]) : "";
            bool isPushRate = sourceType.Length > 0 && RateBillConvert.IsPushRate(sourceType, this.FormId);
            bool settleSystemParatem = RateBillConvert.GetSystemParatem(Context,this.View.Model.GetBaseDataID(BillHeadInfo.FPAYORGID));
            // When the source bill pushes its rate, the rate is kept in two cases. The first is
            // when the system parameter for the payment organisation is true. The second is when a
            // receive-settle bill feeds a receipt bill.
            if (isPushRate)
            {
                if (settleSystemParatem) 
                {
                    return;
                }
                if (sourceType.EqualsIgnoreCase("SC_RECEIVESETTLEBILL") && this.FormId.EqualsIgnoreCase("AR_RECEIVEBILL")) 
                {
                    return;
                }
            }

            // Settlement-specific book currency and rate type are used when both properties exist
            // on the data object. Otherwise the header book currency and rate type are used as the
            // base.
            if (this.View.Model.DataObject.DynamicObjectType.Properties.Contains(BillHeadInfo.FSETTLEMAINBOOKID) 
                && this.View.Model.DataObject.DynamicObjectType.Properties.Contains(BillHeadInfo.FSETTLEEXCHANGETYPE)) 
            {
                this.SetRate(BillHeadInfo.FSETTLERATE, BillHeadInfo.FSETTLECUR, BillHeadInfo.FSETTLEMAINBOOKID, BillHeadInfo.FSETTLEEXCHANGETYPE);
            }
            else 
            {
                this.SetRate(BillHeadInfo.FSETTLERATE, BillHeadInfo.FSETTLECUR, BillHeadInfo.FMAINBOOKCURRID, BillHeadInfo.FEXCHANGETYPE);
            }
        }
        /// <summary>
        /// 设置汇率
        /// </summary>
        public void SingleSetChangeRate()
        {
            // The scale is set before the rate, the same order as SingleSetSettleRate.
            this.SingleSetExchangeRateScale();
            this.SetRate(BillHeadInfo.FEXCHANGERATE, BillHeadInfo.FCURRENCYID, BillHeadInfo.FMAINBOOKCURRID, BillHeadInfo.FEXCHANGETYPE);
        }
        /// <summary>
        /// 设置汇率
        /// </summary>
        /// <param name="rateIdKey">汇率key</param>
        /// <param name="currencyIdKey">币别key</param>
        /// <param name="mainBookCurrencyIdKey">记账币别key</param>
        /// <param name="rateTypeIdKey">汇率类型key</param>
        public void SetRate(string rateIdKey, string currencyIdKey, string mainBookCurrencyIdKey, string rateTypeIdKey)
        {
            long currencyId = this.View.Model.GetBaseDataID(currencyIdKey);
            long mainBookCurrencyId = this.View.Model.GetBaseDataID(mainBookCurrencyIdKey);
            long exchangeTypeId = this.View.Model.GetBaseDataID(rateTypeIdKey);
            // A missing currency or book currency leaves the rate unchanged. A rate-type id of 0
            // is still passed to the service.
            if ((currencyId <= 0L) || (mainBookCurrencyId <= 0L))
            {
                return;
            }
            DateTime? dateTime = this.View.Model.GetValue(BillHeadInfo.FDATE) as DateTime?;
            // Without a bill date no rate is fetched, and the old value stays.
            if (dateTime != null && dateTime.HasValue)
            {
                decimal EXCHANGERate = CommonServiceHelper.GetExchangeBusRate(this.Context, currencyId, mainBookCurrencyId, exchangeTypeId, dateTime.Value);
                this.View.Model.SetValue(rateIdKey, EXCHANGERate);
                // Only the rate field is refreshed on screen.
                this.View.UpdateView(rateIdKey);
            }
        }
        /// <summary>
        /// 单据转换付款退款单及收款退款单，影响汇率的引入，由系统参数控制（默认为false）
        /// </summary>
        public bool GetIsCarryRateBySrcBill(Context ctx, long orgId)
        {
            // The parameter is read for the given organisation. Convert.ToBoolean on null yields
            // false, so an unset parameter means the source rate is not carried.
            object value = Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper.GetParamter(ctx, orgId, 0, "CN_SystemParameter", "FRECPAYCARRYRATE");
            return Convert.ToBoolean(value);
        }
        /// <summary>
        /// 根据结算方式类型设置来款单据类型过滤
        /// </summary>
        /// <param name="filter"></param>
        public virtual StringBuilder GetFilterRecOrPayBillBySettleType(StringBuilder filter)
        {
            // Scans the recpay detail rows and appends a bill-type restriction to the caller's
            // builder in place. The same builder is returned.
            Entity entity = this.View.BusinessInfo.GetEntity(this.BillRecPayBillInfo.FDETAILBILLENTRY);
            DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entity);
            Field setteleField = this.View.BusinessInfo.GetField(this.BillMainDetailInfo.FSETTLETYPEID);
            if (entityDataObject != null && entityDataObject.Count > 0)
            {
                //有票据类型
                var res = entityDataObject.Where(o =>
                {
                    var dynobj = o[setteleField.PropertyName] as DynamicObject;
                    // A row qualifies when its settlement type has type "3" and a non-blank
                    // FRECBILLTYPE. Distinct drops repeated bill types.
                    return dynobj != null && dynobj.Contains("FRECBILLTYPE") && dynobj.Contains("type") && Convert.ToString(dynobj["type"]).EqualsIgnoreCase("3") && !((Convert.ToString(dynobj["FRECBILLTYPE"]).IsNullOrEmptyOrWhiteSpace())); ;
                }).Select(k =>
                {
                    DynamicObject dynobj = k[setteleField.PropertyName] as DynamicObject;
                    return dynobj["FRECBILLTYPE"].ToString();
                }).Distinct().ToList();
                //没有票据类型
                if (entityDataObject.Any(o =>
                {
                    // If any type-3 row has a blank bill type, the filter is returned unchanged.
                    // Such a row lifts the restriction for all rows.
                    DynamicObject dynobj = o[setteleField.PropertyName] as DynamicObject;
                    return dynobj != null && dynobj.Contains("FRECBILLTYPE") && dynobj.Contains("type") && Convert.ToString(dynobj["type"]).EqualsIgnoreCase("3") && (Convert.ToString(dynobj["FRECBILLTYPE"]).IsNullOrEmptyOrWhiteSpace());
                }))
                {
                    return filter;
                }
                else
                {
                    if (res != null && res.Count() > 0)
                    {
                        // Single quotes are doubled before joining. For example, types A and B
                        // give " and FBILLTYPE IN ('A','B')".
                        filter.AppendFormat(" and FBILLTYPE IN ('{0}')", string.Join("','", res.Select(t => t.Replace("'", "''")).ToArray()));
                    }
                }
            }
            return filter;
        }
        /// <summary>
        /// 校验是否购买了票据管理
        /// </summary>
        public virtual void CheckIsHavePJSystemLicense(BeforeUpdateValueEventArgs e)
        {
            // A blank new value skips the check, so clearing the settlement type is always
            // allowed.
            if (!e.Value.IsNullOrEmptyOrWhiteSpace())
            {
                long settletypeid = 0;
                // The value arrives either as a base-data object, whose "id" is read, or as a raw
                // id.
                if (e.Value is DynamicObject)
                {
                    settletypeid = Convert.ToInt64((e.Value as DynamicObject)["id"]);
                }
                else
                {
                    settletypeid = Convert.ToInt64(e.Value);
                }
                QueryBuilderParemeter paramter = new QueryBuilderParemeter();
                paramter.FormId = "BD_SETTLETYPE";
                paramter.SelectItems = SelectorItemInfo.CreateItems("FID,FTYPE");
                paramter.FilterClauseWihtKey = string.Format(" FID={0}  ", settletypeid);
                // Looks up the settlement type by id; FTYPE "3" is the only type that needs the
                // licence.
                DynamicObjectCollection type = QueryServiceHelper.GetDynamicObjectCollection(Context, paramter);
                if (type != null && type.Count > 0 && Convert.ToString(type[0]["FTYPE"]).EqualsIgnoreCase("3"))
                {
                    bool billManagement = LicenseVerifier.IsHaveSystemLicense(Context, "BillManagement");
                    if (!billManagement)
                    {
                        // Cancel rejects the new settlement type, and the error message explains
                        // the missing module.
                        e.Cancel = true;
                        string bid = ResManager.LoadKDString("使用票据管理的功能时，请购买票据管理模块！如有票据的收付款业务，但不需要进行票据管理，可增加“内部结算”的结算方式处理，具体可参考", "003192030034653", SubSystemType.FIN);
                        this.View.ShowErrMessage(bid + " https://support.example/article/1001");
                    }
                }
            }
        }
        /// <summary>
        /// 款方发生更改后事件
        /// </summary>
        public virtual void UpdatedByMoreRectunitChanged(int row)
        {
            // Handles a change of the per-row receiving unit and refreshes that row's account
            // through UpdateMoreRecAccountByBizType.
            long moreRcetunit = this.View.Model.GetBaseDataID("FRECTUNIT_M", row);
            DynamicObject account = null;
            long settletype = 0;
            string fBusinessUnitType = this.View.Model.GetValue(BillHeadInfo.FBUSINESSUNITTYPE).ToString();
            if (!(fBusinessUnitType.EqualsIgnoreCase("BD_Supplier")
                || fBusinessUnitType.EqualsIgnoreCase("BD_Customer")
                || fBusinessUnitType.EqualsIgnoreCase("BD_Empinfo")
                || fBusinessUnitType.EqualsIgnoreCase("FIN_OTHERS")))
            {
                // For non-counterparty business-unit types, the account update runs only when the
                // row's unit is cleared (0), with a null account. Otherwise nothing changes.
                if (moreRcetunit == 0)
                {
                    this.UpdateMoreRecAccountByBizType(account, row);
                }
                return;
            }
            // For counterparty types with a unit set, the unit is loaded through its own form
            // metadata, and the settlement type and account are derived from that data.
            if (moreRcetunit > 0)
            {
                //认具体核算组织类型
                FormMetadata meta = MetaDataServiceHelper.GetFormMetaData(this.Context, fBusinessUnitType);
                var data = BusinessDataServiceHelper.LoadSingle(this.Context, moreRcetunit, meta.BusinessInfo.GetDynamicObjectType());
                SettleTypeAndAccount settleTypeAndAccount = new SettleTypeAndAccount(fBusinessUnitType, data);
                settleTypeAndAccount.GetSettleTypeAndAccountByBizType(out settletype, out account);
            }
            // For a counterparty type whose unit is 0, account is still null here, so the row
            // update receives no account.
            this.UpdateMoreRecAccountByBizType(account, row);
        }
        #endregion 共通方法
    }
}
