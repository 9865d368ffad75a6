/*
 * Drives the bill's bank-related actions for the current detail row: it fills counterparty bank
 * fields from a picker form, shows bank or cash balances after a permission check, and sets a
 * default settlement type and bank account. GetOppositeBankAcc opens the picker, and
 * ChildFromClosed copies what it returns into the row. QueryBankBalance and QueryCashBalance both
 * call IsPerMissionToOperate, which calls GetFilterByReport once per report. They then read the
 * balance and format it with the currency's precision. QueryBalanceForAcctNO and
 * GetBankAccountBalance are virtual hooks whose base bodies return no data, so in this class the
 * bank path falls back to a zero balance. SetDefaultSettletypeId keeps its query result in the
 * shared fsettletypeData field and reuses it on later calls.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Object.WB;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;

namespace IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn
{
    public abstract partial class AbstractRecPayRefundEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 获取对方银行账号相关信息
        /// </summary>
        /// <returns></returns>
        public virtual void GetOppositeBankAcc()
        {
            // The partner ID and its type come from the header business-unit field. The picker
            // form needs both to list that partner's bank accounts.
            long bizPartnerId = this.View.Model.GetBaseDataID(_BillHeadInfo.FBUSINESSUNIT);

            // Only these four unit types open the picker. For any other type the method does
            // nothing and shows no message.
            string unitType = this.View.Model.GetValue(_BillHeadInfo.FBUSINESSUNITTYPE) as string;
            // 【本方银行账户带出对方银行账户信息调整】修复269367 信息内容更新 269967    
            if (unitType == "BD_Supplier" || unitType == "BD_Customer" || unitType == "BD_Empinfo" || unitType == "FIN_OTHERS")
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(bizPartnerId))
                {
                    // A new GUID is used as the page ID each time, so every call opens its own
                    // picker instance instead of reusing one.
                    DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                    showParameter.PageId = Guid.NewGuid().ToString();
                    showParameter.FormId = "CN_OPPBANKINFO";
                    // The picker reads the partner through these two custom parameters, UNITID and
                    // UNITTYPE.
                    showParameter.CustomComplexParams.Add("UNITID", bizPartnerId);
                    showParameter.CustomComplexParams.Add("UNITTYPE", unitType);
                    // 添加返回事件回调
                    this.View.ShowForm(showParameter, new Action<FormResult>(ChildFromClosed));
                }
            }
        }

        /// <summary>
        /// 子窗体（选择对方银行账号open()）回调事件
        /// </summary>
        /// <param name="obj"></param>
        public virtual void ChildFromClosed(FormResult obj)
        {
            // ReturnData is null when the picker closes without a selection. In that case the row
            // is left as it was.
            if (obj.ReturnData == null)
            {
                return;
            }
            // The picker returns a string-to-string map, so numeric values such as bank type or
            // bank detail ID arrive as text and are converted below.
            Dictionary<string, string> returnData = (Dictionary<string, string>)obj.ReturnData;
            // Values go to the row that is current in the detail entry when the picker closes, not
            // the row that was current when it opened.
            int row = this.View.Model.GetEntryCurrentRowIndex(this._BillMainDetailInfo.FDETAILBILLENTRY);

            // Each field is written only if its key is present, so a partial result leaves the
            // other fields untouched. SetValue is followed by UpdateView so the grid cell shows
            // the new value.
            if (returnData.ContainsKey("FBANKHOLDER"))
            {
                this.View.Model.SetValue(this._BillMainDetailInfo.FOPPOSITECCOUNTNAME, returnData["FBANKHOLDER"], row);
                this.View.UpdateView(this._BillMainDetailInfo.FOPPOSITECCOUNTNAME, row);
            }
            if (returnData.ContainsKey("FOPENBANKNAME"))
            {
                this.View.Model.SetValue(this._BillMainDetailInfo.FOPPOSITEBANKNAME, returnData["FOPENBANKNAME"], row);
                this.View.UpdateView(this._BillMainDetailInfo.FOPPOSITEBANKNAME, row);
            }
            if (returnData.ContainsKey("FBANKCODE"))
            {
                this.View.Model.SetValue(this._BillMainDetailInfo.FOPPOSITEBANKACCOUNT, returnData["FBANKCODE"], row);
                this.View.UpdateView(this._BillMainDetailInfo.FOPPOSITEBANKACCOUNT, row);
            }
            // 付款单，收款退款单 额外处理
            if (FormId.Equals("AP_PAYBILL") || FormId.Equals("AR_REFUNDBILL"))
            {
                // Bank type is stored as a base-data ID, so the text value is parsed to a long.
                // Text that is not numeric makes Convert.ToInt64 throw.
                if (returnData.ContainsKey("FBankTypeRec"))
                {
                    this.View.Model.SetValue("FBankTypeRec", Convert.ToInt64(returnData["FBankTypeRec"]), row);
                    this.View.UpdateView("FBankTypeRec", row);
                }
                if (returnData.ContainsKey("FCNAPS"))
                {
                    this.View.Model.SetValue("FCNAPS", returnData["FCNAPS"], row);
                    this.View.UpdateView("FCNAPS", row);
                }
                if (returnData.ContainsKey("FOpenAddressRec"))
                {
                    this.View.Model.SetValue("FOpenAddressRec", returnData["FOpenAddressRec"], row);
                    this.View.UpdateView("FOpenAddressRec", row);
                }
                if (returnData.ContainsKey("FSwiftCode"))
                {
                    this.View.Model.SetValue("FSwiftCode", returnData["FSwiftCode"], row);
                    this.View.UpdateView("FSwiftCode", row);
                }
                if (returnData.ContainsKey("FBankDetail"))
                {
                    // The bank-detail record is loaded to get its region data. If no record
                    // exists, neither the detail ID nor any region field is written.
                    DynamicObject bankDetail = FINCommonFunc.GetDynamicObject(base.Context, Convert.ToInt64(returnData["FBankDetail"]), "WB_BankDetail");
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(bankDetail))
                    {
                        this.View.Model.SetValue("FBankDetail", Convert.ToInt64(returnData["FBankDetail"]), row);
                        // Country, province, city, district and district code are copied from the
                        // loaded record, so they always match the chosen bank detail.
                        this.View.Model.SetValue("FCountry", Convert.ToString(bankDetail["Country"]), row);
                        this.View.Model.SetValue("FNProvince", Convert.ToString(bankDetail["Province"]), row);
                        this.View.Model.SetValue("FNCity", Convert.ToString(bankDetail["City"]), row);
                        this.View.Model.SetValue("FNDistrict", Convert.ToString(bankDetail["District"]), row);
                        this.View.Model.SetValue("FDistrictCode", Convert.ToString(bankDetail["DistrictCode"]), row);
                        this.View.UpdateView("FBankDetail", row);
                        this.View.UpdateView("FCountry", row);
                        this.View.UpdateView("FNProvince", row);
                        this.View.UpdateView("FNCity", row);
                        this.View.UpdateView("FNDistrict", row);
                        this.View.UpdateView("FDistrictCode", row);
                    }
                }
            }
            // 付款申请单 额外处理
            if (FormId.Equals("CN_PAYAPPLY"))
            {
                // For the payment apply form only the SWIFT code and the bank-detail ID are
                // copied. No record lookup is done and no region fields are filled.
                if (returnData.ContainsKey("FSwiftCode"))
                {
                    this.View.Model.SetValue("FSwiftCode", returnData["FSwiftCode"], row);
                    this.View.UpdateView("FSwiftCode", row);
                }
                if (returnData.ContainsKey("FBankDetail"))
                {
                    this.View.Model.SetValue("FBankDetail", Convert.ToInt64(returnData["FBankDetail"]), row);
                    this.View.UpdateView("FBankDetail", row);
                }
            }
        }

        /// <summary>
        /// 查询银行账户余额
        /// </summary>
        public virtual void QueryBankBalance()
        {
            // The account is read from the current detail row. If no row is focused or its account
            // is empty, the user is asked to select a bank-account row.
            int row = this.View.Model.GetEntryCurrentRowIndex(this._BillMainDetailInfo.FDETAILBILLENTRY);
            DynamicObject account = this.View.Model.GetValue(this._BillMainDetailInfo.FACCOUNTID, row) as DynamicObject;
            if (account == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请定位到具体的银行账号分录行，才能查询银行账号余额", "003192000017754", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                return;
            }
            string acctNumber = Convert.ToString(account["Number"]);
            long payOrgId = this.View.Model.GetBaseDataID("FPAYORGID");
            // The permission check runs before the currency check, using four report forms. Access
            // through any one of them allows the query.
            if (!IsPerMissionToOperate(acctNumber, "CN_BANKACNT", new List<string>() { "CN_BankDailyReport", "CN_BankDetailReport", "CN_BankJournal", "CN_FundPositionReport" }, payOrgId))
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有银行账号{0}的查询余额权限！", "003192000035990", SubSystemType.FIN, new object[0]), acctNumber), MessageBoxType.Notice);
                return;
            }
            // The balance starts at zero and stays zero if neither lookup below finds a matching
            // row. The message then shows 0 and not an error.
            decimal balance = 0M;
            // Currency is a header field, read at index 0. An ID of 0 or less means no currency is
            // chosen.
            long currencyId = this.View.Model.GetBaseDataID("FCURRENCYID", 0);
            if (currencyId <= 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选择币别", "003192000017755", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                return;
            }
            DynamicObject currency = this.View.Model.GetValue("FCURRENCYID") as DynamicObject;
            // 如果是"结算中心账户"取'账户余额明细表(按账号)'；更新接口：添加余额查询接口，删除对账单获取余额接口 173861
            if (Convert.ToBoolean(account["FIsSupBank"]))
            {
                // For a settlement-center account the currency's code is looked up, because
                // QueryBalanceForAcctNO takes a map from currency code to a list of account
                // numbers.
                QueryBuilderParemeter queryParameter = new QueryBuilderParemeter()
                {
                    FormId = "BD_Currency",
                    SelectItems = SelectorItemInfo.CreateItems("FCode"),
                    FilterClauseWihtKey = "FCURRENCYID=" + currencyId,
                };
                DynamicObjectCollection resultObjs = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParameter, null);
                Dictionary<string, List<string>> lstBankAcctNo = new Dictionary<string, List<string>>();
                // Example: a currency with code C and account 6222 gives the map { C: ["6222"] }.
                lstBankAcctNo.Add(Convert.ToString(resultObjs[0]["FCode"]), new List<string>() { acctNumber });
                List<BalanceQueryResult> balResult = this.QueryBalanceForAcctNO(lstBankAcctNo);
                if (balResult != null)
                {
                    if (balResult.Count > 0)
                    {
                        // Only the result whose AccNo equals this account number is used. Other
                        // accounts in the result are ignored.
                        if (balResult.Any(o => o.AccNo == acctNumber))
                        {
                            balance = Convert.ToDecimal(balResult.Where(o => o.AccNo == acctNumber).FirstOrDefault().CurrentBalance);
                        }
                    }
                }
            }
            else
            {
                // For other accounts the balance is looked up by account ID and pay org. The first
                // row whose currency matches the header currency supplies FAmount.
                long bankAccId = Convert.ToInt64(account["ID"]);
                DynamicObjectCollection balColls = GetBankAccountBalance(payOrgId, bankAccId);
                if (balColls != null && balColls.Count > 0)
                {
                    if (balColls.Any(o => Convert.ToInt64(o["FCURRENCYID"]) == currencyId))
                    {
                        balance = balColls.FirstOrDefault(it => Convert.ToInt64(it["FCURRENCYID"]) == currencyId).GetValue<decimal>("FAmount");
                    }
                }
            }

            // The format item is assembled from the currency's AmountDigits. For example, 2 gives
            // "{1:N2}", so 1234.5 shows with group separators and two decimals, such as 1,234.50,
            // after the currency symbol.
            this.View.ShowMessage(string.Format(ResManager.LoadKDString("账户余额：", "003192000020630", SubSystemType.FIN, new object[0]) + " {0} {1:N" + currency["AmountDigits"] + "}",
                currency["Sysmbol"], balance), MessageBoxType.Advise);
        }

        /// <summary>
        /// 查询内部账户
        /// </summary>
        public virtual void QueryInnerBalance()
        {
        }

        /// <summary>
        /// 获取权限过滤条件
        /// </summary>
        /// <param name="baseDataFormId"></param>
        /// <param name="reportFormId"></param>
        /// <param name="payOrgIds"></param>
        /// <returns></returns>
        public virtual string GetFilterByReport(string baseDataFormId, string reportFormId, List<long> payOrgIds)
        {
            // The base data form's metadata supplies the business info and subsystem that the
            // data-rule request needs.
            FormMetadata formMetadata = MetaDataServiceHelper.GetFormMetaData(this.View.Context, baseDataFormId);
            // The request is built as a lookup for the base data form, with the report as parent
            // form and isolation limited to the given orgs. The permission item ID is a fixed
            // value.
            DataRuleFilterParamenter filterParameter = new DataRuleFilterParamenter(baseDataFormId)
            {
                // 权限项Id
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                SubSystemId = formMetadata.BusinessInfo.GetForm().SubsysId,
                BusinessInfo = formMetadata.BusinessInfo,
                IsLookUp = true,
                ParentFormId = reportFormId,
                bzIsolateOrgIds = payOrgIds
            };
            DataRuleFilterObject dataRule = PermissionServiceHelper.LoadDataRuleFilter(this.View.Context, filterParameter);
            // The caller treats an empty FilterString as having no data-rule restriction for that
            // report.
            return dataRule.FilterString;
        }

        /// <summary>
        /// 是否有该账号查询余额权限
        /// </summary>
        /// <param name="acctNo"></param>
        /// <param name="baseDataFormID"></param>
        /// <param name="reportFormIds"></param>
        /// <param name="payOrgId"></param>
        /// <returns></returns>
        public virtual bool IsPerMissionToOperate(string acctNo, string baseDataFormID, List<string> reportFormIds, long payOrgId)
        {
            bool Flag = true;
            StringBuilder filter = new StringBuilder();
            // Only reports the user may view for this pay org are considered. Reports without view
            // rights add nothing to the filter.
            foreach (string formid in reportFormIds)
            {
                if (AccessServiceHelper.PermissionAuthExView(this.Context, this.View.OpenParameter.SubSystemId, formid, payOrgId))
                {
                    string orgs = GetFilterByReport(baseDataFormID, formid, new List<long>() { payOrgId });
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(orgs))
                    {
                        // An empty filter from any viewable report means unrestricted access, so
                        // the method returns true without querying accounts.
                        return true;
                    }
                    else if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter))
                    {
                        // Filters from several reports are joined with OR. Example: filters A and
                        // B give "A" then " or B", each on its own line, so matching either rule
                        // is enough.
                        filter.AppendLine(orgs);
                    }
                    else
                    {
                        filter.AppendLine(" or " + orgs);
                    }
                }
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter))
            {
                // If no report was viewable, the filter is still empty at this point and access is
                // denied.
                return false;
            }
            QueryBuilderParemeter qParameter = new QueryBuilderParemeter
            {
                FormId = baseDataFormID,
                SelectItems = SelectorItemInfo.CreateItems("FNumber"),
                FilterClauseWihtKey = filter.ToString()
            };
            // The combined filter selects the account numbers the user may see. Access is granted
            // only if acctNo is among them.
            DynamicObjectCollection queryResult = QueryServiceHelper.GetDynamicObjectCollection(this.Context, qParameter, null);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryResult) && queryResult.Count() > 0)
            {
                if (queryResult.Select(p => Convert.ToString(p["Fnumber"])).Contains(acctNo))
                {
                    Flag = true;
                }
                else
                {
                    Flag = false;
                }
            }
            else
            {
                Flag = false;
            }
            return Flag;
        }

        /// <summary>
        /// 查询现金余额
        /// </summary>
        public virtual void QueryCashBalance()
        {
            // Cash balance is only offered when the current row's settlement type exists and its
            // TYPE is 1. Both failures show the same message.
            int row = this.View.Model.GetEntryCurrentRowIndex(this._BillMainDetailInfo.FDETAILBILLENTRY);
            DynamicObject settleType = this.View.Model.GetValue(this._BillMainDetailInfo.FSETTLETYPEID, row) as DynamicObject;
            if (Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(settleType))
            {
                this.View.ShowMessage(ResManager.LoadKDString("当前结算方式不是现金结算方式，不能查询现金余额！", "003192000036075", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                return;
            }
            //现金结算方式
            if (Convert.ToInt64(settleType["TYPE"]) != 1)
            {
                this.View.ShowMessage(ResManager.LoadKDString("当前结算方式不是现金结算方式，不能查询现金余额！", "003192000036075", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                return;
            }
            DynamicObject cashAccount = this.View.Model.GetValue(this._BillMainDetailInfo.FCashAccount, row) as DynamicObject;
            // Without a cash account the ID stays 0 and the number stays "0". The permission check
            // then looks for an account numbered "0", and the denial message leaves out the
            // number.
            long cashAcctId = 0;
            string acctNumber = "0";
            if (!Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(cashAccount))
            {
                cashAcctId = Convert.ToInt64(cashAccount["ID"]);
                acctNumber = Convert.ToString(cashAccount["Number"]);
            }
            // 现金账号查询余额权限标识
            long payOrgId = this.View.Model.GetBaseDataID("FPAYORGID");
            if (!IsPerMissionToOperate(acctNumber, "CN_CASHACCOUNT", new List<string>() { "CN_CashDailyReport", "CN_CashDetailReport", "CN_CashJournal", "CN_FundPositionReport" }, payOrgId))
            {
                if (acctNumber.Equals("0"))
                    this.View.ShowMessage(ResManager.LoadKDString("您没有现金账号的查询余额权限！", "003192000036076", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                else
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有现金账号{0}的查询余额权限！", "003192000035992", SubSystemType.FIN, new object[0]), acctNumber), MessageBoxType.Notice);
                return;
            }
            // As in QueryBankBalance, the balance stays zero unless a matching row is found, and
            // currency must be chosen first.
            decimal balance = 0M;
            long currencyId = this.View.Model.GetBaseDataID("FCURRENCYID", 0);
            if (currencyId <= 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选择币别", "003192000017755", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                return;
            }
            DynamicObject currency = this.View.Model.GetValue("FCURRENCYID") as DynamicObject;
            // 使用收付款账户余额查询统一查询接口 185553
            DynamicObjectCollection balColls = CNOpenServiceHelper.GetBalanceAmount(this.Context, DateTime.MaxValue.AddDays(-1), payOrgId, 0, currencyId, null, IxbeNo.FIN.Core.DocumentStatus.C.ToString());
            if (balColls != null && balColls.Count > 0)
            {
                if (balColls.Any(o => Convert.ToInt64(o["FCURRENCYID"]) == currencyId && Convert.ToInt64(o["FBankAcntID"]) == cashAcctId))
                {
                    // The balance row is picked by cash account ID, and the check above it tests
                    // both the currency and this ID. If no row has this ID, the balance stays 0.
                    balance = balColls.FirstOrDefault(it => Convert.ToInt64(it["FBankAcntID"]) == cashAcctId).GetValue<decimal>("FAmount");
                }
            }
            // Shown in the same way as the bank balance: the currency symbol, then the amount
            // formatted with N and the currency's AmountDigits.
            this.View.ShowMessage(string.Format(ResManager.LoadKDString("账户余额：", "003192000020630", SubSystemType.FIN, new object[0]) + " {0} {1:N" + currency["AmountDigits"] + "}",
                currency["Sysmbol"], balance), MessageBoxType.Advise);
        }

        /// <summary>
        /// 查询余额
        /// </summary>
        /// <param name="lstBankAcctNo"></param>返回查询的银行账号余额信息
        /// <returns></returns>
        public virtual List<BalanceQueryResult> QueryBalanceForAcctNO(Dictionary<string, List<string>> lstBankAcctNo)
        {
            // The base version returns an empty list. Unless a derived class overrides it,
            // settlement-center accounts always show a zero balance.
            return new List<BalanceQueryResult>();
        }

        /// <summary>
        /// 根据账户ID获取账户余额
        /// </summary>
        /// <returns></returns>
        public virtual DynamicObjectCollection GetBankAccountBalance(long payOrgId, long bankAccID)
        {
            // The base version returns null. QueryBankBalance checks for null, so non-settlement
            // accounts show zero unless this is overridden.
            return null;
        }

        /// <summary>
        /// 如果存在默认结算方式，默认设置结算方式
        /// </summary>
        /// <param name="row">默认结算方式所在分录行</param>
        /// <param name="fsetletypeId">默认结算方式分录字段名</param>
        public virtual void SetDefaultSettletypeId(int row, string fsetletypeId = "FSETTLETYPEID")
        {
            // fsettletypeData caches the default settlement types across calls. The database is
            // queried only while the cache is null or empty, so a query that finds nothing is run
            // again on the next call.
            if (fsettletypeData == null || fsettletypeData.Count == 0)
            {
                // The query selects settlement types flagged as default and limited by fixed
                // document-status and forbid-status values.
                QueryBuilderParemeter qParameter = new QueryBuilderParemeter
                {
                    FormId = "BD_SETTLETYPE",
                    SelectItems = SelectorItemInfo.CreateItems("FID"),
                    FilterClauseWihtKey = string.Format(@"FISDEFAULT='1' AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ")
                };
                fsettletypeData = QueryServiceHelper.GetDynamicObjectCollection(this.Context, qParameter, null);
                if (fsettletypeData != null && fsettletypeData.Count() > 0)
                {
                    // If several settlement types match, the first row returned is used. If none
                    // match, the field is left unchanged.
                    this.View.Model.SetValue(fsetletypeId, fsettletypeData[0]["FID"], row);
                }

            }
            else
            {
                this.View.Model.SetValue(fsetletypeId, fsettletypeData[0]["FID"], row);
            }
        }

        /// <summary>
        /// 设置默认收/付款银行账户
        /// </summary>
        /// <param name="fInOrOut">收付方向</param>
        /// <param name="fSettleCategory">结算类别</param>
        public virtual void SetDefaultAccountId(int row, long fInOrOut, long fSettleCategory, string facccountId)
        {
            // The default account depends on the header pay org, the direction and the settlement
            // category passed in.
            long acctId = CommonServiceHelper.GetDefBankAccount(this.Context, this.View.Model.GetValue<long>("FPAYORGID"), fInOrOut, fSettleCategory);
            // A result of 0 means no default account. The field is then cleared with null rather
            // than set to ID 0, which also removes any earlier account on that row.
            if (acctId == 0)
            {
                this.View.Model.SetValue(facccountId, null, row);
            }
            else
            {
                this.View.Model.SetValue(facccountId, acctId, row);
            }
        }
    }
}
