/*
 * Shared part of an abstract bill plug-in for receipt, payment, refund and payment-application
 * forms. It copies a chosen counterparty bank row into the current entry row's account fields, and
 * it builds filter strings for lookup fields such as pay org, settlement org, contact unit,
 * salesman, purpose and bank account. The account fill picks target field keys by form id and
 * source property names by the header's business unit type. Most filter builders take the incoming
 * filter and return it joined with their own condition by AND. Other members open the blend-record
 * list for the current row, clear settlement amounts on every row, and read a grouping flag from
 * the system parameters.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 描述：收款单、收款退款单、付款单、付款退款单维护、付款申请单通用抽象插件
/// </summary>
namespace IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn
{
    public abstract partial class AbstractRecPayRefundEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 更改收款/退款/付款/会计科目的
        /// </summary>
        /// <param name="fbankinfoList"></param>
        /// <param name="i"></param>
        public virtual void UpdateAccountByBizType(DynamicObject fbankinfoList, int i)
        {
            // Bank rows filled through the trade-bank path are left as they are: nothing on the
            // row is written or cleared.
            if (this.IsFromTradeBank())
            {
                return;
            }
            // These are the default keys for the opposite party's account, holder name and bank
            // name; CN_PAYAPPLY swaps in its FEACH* keys, so every later
            // SetValue(value/text/bankNameKey) writes the form's own fields.
            string value = "FOPPOSITEBANKACCOUNT";
            string text = "FOPPOSITECCOUNTNAME";
            string bankNameKey = "FOPPOSITEBANKNAME";
            if (this.FormId.Equals("CN_PAYAPPLY"))
            {
                value = "FEACHBANKACCOUNT";
                text = "FEACHCCOUNTNAME";
                bankNameKey = "FEACHBANKNAME";
            }
            // An empty bank row clears the three core fields on row i, plus the extras each form
            // carries, and returns before the header unit type is read.
            if (ObjectUtils.IsNullOrEmpty(fbankinfoList))
            {
                this.View.Model.SetValue(value, null, i);
                this.View.Model.SetValue(text, null, i);
                this.View.Model.SetValue(bankNameKey, null, i);
                if (this.FormId.Equals("CN_PAYAPPLY"))
                {
                    this.View.Model.SetValue("FBankDetail", null, i);
                }
                // AP_PAYBILL and AR_REFUNDBILL also hold the receiving bank's type, open address,
                // CNAPS, SWIFT, region, country, bank detail and district code, so all of these
                // are emptied together.
                if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AP_PAYBILL") || StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AR_REFUNDBILL"))
                {
                    this.View.Model.SetValue("FBankTypeRec", null, i);
                    this.View.Model.SetValue("FOpenAddressRec", null, i);
                    this.View.Model.SetValue("FCNAPS", null, i);
                    this.View.Model.SetValue("FSwiftCode", null, i);
                    this.View.Model.SetValue("FNProvince", null, i);
                    this.View.Model.SetValue("FNCity", null, i);
                    this.View.Model.SetValue("FNDistrict", null, i);
                    this.View.Model.SetValue("FCountry", null, i);
                    this.View.Model.SetValue("FBankDetail", null, i);
                    this.View.Model.SetValue("FDistrictCode", null, i);
                }
                if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "CN_PAYAPPLY"))
                {
                    this.View.Model.SetValue("FSwiftCode", null, i);
                }
                // Certificate type and number exist only on AP_PAYBILL, so only that form clears
                // them here.
                if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AP_PAYBILL"))
                {
                    this.View.Model.SetValue("FCertType", null, i);
                    this.View.Model.SetValue("FCertNum", null, i);
                }
                return;
            }
            // The header's business unit type decides which property names are read. Supplier,
            // employee and FIN_OTHERS rows use BankCode/BankHolder/OpenBankName, while customer
            // rows use BANKCODE/ACCOUNTNAME/OPENBANKNAME. Any other type writes none of the three
            // core fields but still reaches the form-specific blocks further down.
            string businessUnitType = this.View.Model.GetValue(this.BillHeadInfo.FBUSINESSUNITTYPE).ToString();
            if (StringUtils.EqualsIgnoreCase(businessUnitType, "BD_Supplier"))
            {
                this.View.Model.SetValue(value, System.Convert.ToString(fbankinfoList["BankCode"]), i);
                this.View.Model.SetValue(text, System.Convert.ToString(fbankinfoList["BankHolder"]), i);
                this.View.Model.SetValue(bankNameKey, System.Convert.ToString(fbankinfoList["OpenBankName"]), i);
                if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "CN_PAYAPPLY"))
                {
                    // On the payment application, supplier rows also carry a SWIFT code and a bank
                    // detail id.
                    this.View.Model.SetValue("FSwiftCode", System.Convert.ToString(fbankinfoList["SwiftCode"]), i);
                    this.View.Model.SetValue("FBankDetail", System.Convert.ToString(fbankinfoList["BankDetail_id"]), i);
                }
            }
            else if (StringUtils.EqualsIgnoreCase(businessUnitType, "BD_Customer"))
            {
                this.View.Model.SetValue(value, System.Convert.ToString(fbankinfoList["BANKCODE"]), i);
                this.View.Model.SetValue(text, System.Convert.ToString(fbankinfoList["ACCOUNTNAME"]), i);
                this.View.Model.SetValue(bankNameKey, System.Convert.ToString(fbankinfoList["OPENBANKNAME"]), i);
                if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "CN_PAYAPPLY"))
                {
                    this.View.Model.SetValue("FBankDetail", System.Convert.ToString(fbankinfoList["BankDetail_id"]), i);
                }
            }
            else if (StringUtils.EqualsIgnoreCase(businessUnitType, "BD_Empinfo"))
            {
                this.View.Model.SetValue(value, System.Convert.ToString(fbankinfoList["BankCode"]), i);
                this.View.Model.SetValue(text, System.Convert.ToString(fbankinfoList["BankHolder"]), i);
                this.View.Model.SetValue(bankNameKey, System.Convert.ToString(fbankinfoList["OpenBankName"]), i);
                if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "CN_PAYAPPLY"))
                {
                    this.View.Model.SetValue("FBankDetail", System.Convert.ToString(fbankinfoList["BankDetail_id"]), i);
                }
                // Employee rows on AP_PAYBILL also supply certificate type and number, which are
                // the same fields the empty-row branch clears.
                if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AP_PAYBILL"))
                {
                    this.View.Model.SetValue("FCertType", System.Convert.ToString(fbankinfoList["CertType"]), i);
                    this.View.Model.SetValue("FCertNum", System.Convert.ToString(fbankinfoList["CertNum"]), i);
                }
            }
            else if (StringUtils.EqualsIgnoreCase(businessUnitType, "FIN_OTHERS"))
            {
                this.View.Model.SetValue(value, System.Convert.ToString(fbankinfoList["BankCode"]), i);
                this.View.Model.SetValue(text, System.Convert.ToString(fbankinfoList["BankHolder"]), i);
                this.View.Model.SetValue(bankNameKey, System.Convert.ToString(fbankinfoList["OpenBankName"]), i);
                if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "CN_PAYAPPLY"))
                {
                    this.View.Model.SetValue("FSwiftCode", System.Convert.ToString(fbankinfoList["SwiftCode"]), i);
                    this.View.Model.SetValue("FBankDetail", System.Convert.ToString(fbankinfoList["BankDetail_id"]), i);
                }
            }
            // On these two forms the extended receiving-bank fields are filled for every unit
            // type. The bank type is only written when the row has a BankTypeRec_id property;
            // otherwise the old value stays.
            if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AP_PAYBILL") || StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AR_REFUNDBILL"))
            {
                if (DynamicObjectUtils.Contains(fbankinfoList, "BankTypeRec_id"))
                {
                    this.View.Model.SetValue("FBankTypeRec", System.Convert.ToInt64(fbankinfoList["BankTypeRec_id"]), i);
                }
                this.View.Model.SetValue("FOpenAddressRec", System.Convert.ToString(fbankinfoList["OpenAddressRec"]), i);
                this.View.Model.SetValue("FCNAPS", System.Convert.ToString(fbankinfoList["CNAPS"]), i);
                // When the row references a BankDetail object, region and district come from that
                // object. Without it they are cleared so a previous selection's region cannot
                // remain on the row.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fbankinfoList["BankDetail"]))
                {
                    this.View.Model.SetValue("FNProvince", System.Convert.ToString(((fbankinfoList["BankDetail"] as DynamicObject))["Province"]), i);
                    this.View.Model.SetValue("FNCity", System.Convert.ToString(((fbankinfoList["BankDetail"] as DynamicObject))["City"]), i);
                    this.View.Model.SetValue("FNDistrict", System.Convert.ToString(((fbankinfoList["BankDetail"] as DynamicObject))["District"]), i);
                    this.View.Model.SetValue("FCountry", System.Convert.ToString(((fbankinfoList["BankDetail"] as DynamicObject))["Country"]), i);
                    this.View.Model.SetValue("FBankDetail", System.Convert.ToString(fbankinfoList["BankDetail_id"]), i);
                    this.View.Model.SetValue("FDistrictCode", System.Convert.ToString(((fbankinfoList["BankDetail"] as DynamicObject))["DistrictCode"]), i);
                }
                else
                {
                    this.View.Model.SetValue("FNProvince", null, i);
                    this.View.Model.SetValue("FNCity", null, i);
                    this.View.Model.SetValue("FNDistrict", null, i);
                    this.View.Model.SetValue("FCountry", null, i);
                    this.View.Model.SetValue("FBankDetail", null, i);
                    this.View.Model.SetValue("FDistrictCode", null, i);
                }
                // Only supplier and FIN_OTHERS rows write FSwiftCode here; customer and employee
                // selections leave the field as it was.
                if (StringUtils.EqualsIgnoreCase(businessUnitType, "BD_Supplier") || StringUtils.EqualsIgnoreCase(businessUnitType, "FIN_OTHERS"))
                {
                    this.View.Model.SetValue("FSwiftCode", System.Convert.ToString(fbankinfoList["SwiftCode"]), i);
                }
            }
            // On CN_PAYAPPLY, supplier and FIN_OTHERS rows get FSwiftCode written from the same
            // SwiftCode property read in their branches above.
            if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "CN_PAYAPPLY"))
            {
                if (StringUtils.EqualsIgnoreCase(businessUnitType, "BD_Supplier") || StringUtils.EqualsIgnoreCase(businessUnitType, "FIN_OTHERS"))
                {
                    this.View.Model.SetValue("FSwiftCode", System.Convert.ToString(fbankinfoList["SwiftCode"]), i);
                }
            }
        }
        /// <summary>
        /// 获取付款组织过滤条件
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        public virtual string GetPayOrgFilter(string strSource)
        {
            // There are three outcomes: an empty string once the desk is open, " 1=1 " when
            // ParanView is false (strSource is dropped in both cases), and otherwise an IN list of
            // orgs with a CN start date.
            string strPayOrgFilter = string.Empty;
            //弹出桌面后不再给付款组织追加过滤条件
            if (isInitDesk)
            {
                return strPayOrgFilter;
            }

            // 付款组织账簿启用填充过滤条件
            if (!ParanView)
            {
                //账簿模式无付款组织账簿启用过滤条件
                return " 1=1 ";
            }
            //用公共方法获取所有启用的组织
            List<long> enablePayOrgList = CommonServiceHelper.GetOrgsWithStartDate(this.Context, "CN", "CNStartDate", 0L);
            // For example, enabled orgs [1001, 1002] with strSource "A=1" give "A=1 AND FORGID in
            // (1001,1002)". With no enabled org the condition becomes " 1=2 ", so the lookup shows
            // nothing.
            string extParam = string.Empty;
            if (enablePayOrgList.Count > 0)
            {
                extParam = string.Format("FORGID in ({0})", string.Join(",", enablePayOrgList));
            }
            if (string.IsNullOrWhiteSpace(extParam))
            {
                extParam = " 1=2 ";
            }
            if (!string.IsNullOrWhiteSpace(strSource))
            {
                extParam = strSource + " AND " + extParam;
            }
            return extParam;
        }

        /// <summary>
        /// 获取结算组织过滤条件
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        public virtual string GetSettleOrgFilter(string strSource)
        {
            //通用方法只在桌面情况下判断
            if (!this.isInitDesk)
                return strSource;
            //重新封装判断参数授权组织，如果有原先的结算组织过滤条件也把原先的补充上
            string fromId = this.View.BusinessInfo.GetForm().Id;
            // The list is seeded with -1 so the IN clause always has at least one element. For
            // example, no enabled org yields "FORGID in (-1)", and orgs [3, 7] with an empty
            // strSource yield " FORGID in (-1,3,7)".
            List<long> lstOrgs = new List<long>() { -1 };
            // AP_PAYBILL and AP_REFUNDBILL take orgs with an AP start date; every other form takes
            // orgs with an AR start date.
            List<long> funOrgIds = new List<long>();
            //应付的单据取应付启用组织，其余取应收启用组织
            funOrgIds = (StringUtils.EqualsIgnoreCase(fromId, "AP_PAYBILL") || StringUtils.EqualsIgnoreCase(fromId, "AP_REFUNDBILL"))
                    ? CommonServiceHelper.GetOrgsWithStartDate(this.Context, "AP", "APStartDate", 0L)
                    : CommonServiceHelper.GetOrgsWithStartDate(this.Context, "AR", "ARStartDate", 0L);

            //用公共方法拿到的结算组织id列表
            foreach (long item in funOrgIds)
            {
                lstOrgs.Add(item);
            }
            if (lstOrgs.Count <= 0)
            {
                strSource = " 1 = 2 ";
            }
            //参数条件逻辑
            strSource = ObjectUtils.IsNullOrEmptyOrWhiteSpace(strSource)
                ? strSource + string.Format(" FORGID in ({0})", string.Join(",", lstOrgs))
                : strSource + string.Format(" AND FORGID in ({0})", string.Join(",", lstOrgs));
            return strSource;
        }

        /// <summary>
        /// 设置往来单位过滤条件
        /// </summary>
        /// <param name="strSource">原过滤条件</param>
        /// <returns></returns>
        private string GetContactUnitFilterByFrozenState(string strSource)
        {
            string strFilter = string.Empty;
            // Receipt and payables-refund bills test the payer type; receivables-refund and
            // payment bills test the receiver type. Only a customer counterparty gets a condition,
            // and the SQL charindex test drops customers whose FFREEZELIMIT contains the matching
            // limit word.
            switch (this.FormId)
            {
                case "AR_RECEIVEBILL":
                case "AP_REFUNDBILL":
                    if (StringUtils.EqualsIgnoreCase(View.Model.GetValue<string>("FPAYUNITTYPE", 0, null), "BD_Customer"))
                    {
                        strFilter +=" charindex('ReceiveMoney',FFREEZELIMIT)=0";
                    }
                    break;
                case "AR_REFUNDBILL":
                case "AP_PAYBILL":
                    if (StringUtils.EqualsIgnoreCase(View.Model.GetValue<string>("FRECTUNITTYPE", 0, null), "BD_Customer"))
                    {
                        strFilter += " charindex('ReturnMoney',FFREEZELIMIT)=0";
                    }
                    break;
                default:
                    break;
            }
            // For other forms or unit types strFilter stays empty and only strSource is passed on
            // to the join.
            return StringUtils.JoinFilterString(strSource, strFilter, "AND");
        }
        /// <summary>
        /// 获取销售业务员过滤条件
        /// </summary>
        /// <param name="strSourceFilter"></param>
        /// <returns></returns>
        public virtual string GetSalesManFilter(string strSourceFilter)
        {
            string strSalesManFilter = string.Empty;
            long businessgroupId = View.Model.GetBaseDataID(this.BillHeadInfo.FBUSINESSGROUP, 0);
            // When no business group is chosen (id 0 or below), the incoming filter is returned
            // unchanged.
            if (businessgroupId <= 0)
            {
                return strSourceFilter;
            }
            // For example, group id 12 with source "X=1" returns "X=1 AND  foperatorgroupid=12 ".
            strSalesManFilter = string.Format(" foperatorgroupid={0} ", businessgroupId);
            if (string.IsNullOrWhiteSpace(strSourceFilter))
            {
                return strSalesManFilter;
            }
            else
            {
                return strSourceFilter + " AND " + strSalesManFilter;
            }
        }

        public virtual string GetPurposeFilter(string strSourceFilter)
        {
            string strPurposeFilter = string.Empty;
            //依据单据主分录关联的源单类型作为单据业务类型
            DynamicObjectCollection entryDataObject = View.Model.DataObject[this.BillSourceInfo.EntryPropertyKey] as DynamicObjectCollection;
            string strSourceType = string.Empty;
            if (!ObjectUtils.IsNullOrEmpty(entryDataObject) && entryDataObject.Count > 0)
            {
                DynamicObject firstSourceInfo = entryDataObject.FirstOrDefault();
                strSourceType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(firstSourceInfo[this.BillSourceInfo.SourceTypePro]) ? string.Empty : firstSourceInfo[this.BillSourceInfo.SourceTypePro].ToString();
                // For expense-reimbursement sources whose first row carries purpose 20606, the
                // filter is narrowed to that single id and returned at once, which drops
                // strSourceFilter.
                if (strSourceType.Equals("ER_ExpReimbursement") || strSourceType.Equals("ER_ExpReimbursement_Travel"))
                {
                    if (firstSourceInfo != null && DynamicObjectUtils.Contains(firstSourceInfo, "FPAYPURPOSEID_Id")
                   && System.Convert.ToInt64(firstSourceInfo["FPAYPURPOSEID_Id"]) == 20606L)
                    {
                        strPurposeFilter = " fid=20606";
                        return strPurposeFilter;
                    }
                }
            }
            // A bill with a source bill whose type appears in any FBILLFROMID of the matching form
            // list is limited to purposes with FFINMANEGEMENT='1', minus ids 20018 and 20011.
            DynamicObjectCollection collection = BaseFunction.GetMatchBillFormIds(this.Context);
            if (this.IsHaveSourceBill() && collection.Any(o =>
            {
                if (((object)o["FBILLFROMID"]).ToString().Equals(strSourceType))
                    return true;
                return false;
            }))
            {
                strPurposeFilter = string.Format(" FFINMANEGEMENT='{0}' AND FID<>{1} AND FID<>{2}", 1, 20018L, 20011L);
            }
            // How the two parts combine: an empty source returns the purpose part (which may be
            // empty), an empty purpose part returns the source, and otherwise both are joined with
            // AND.
            if (string.IsNullOrWhiteSpace(strSourceFilter))
            {
                return strPurposeFilter;
            }
            if (string.IsNullOrWhiteSpace(strPurposeFilter))
            {
                return strSourceFilter;
            }
            return strSourceFilter + " AND " + strPurposeFilter;
        }



        /// <summary>
        /// 打开勾兑记录明细
        /// </summary>
        public virtual void OpenBlendRecordDetails()
        {
            long orgId = this.View.Model.GetBaseDataID("FSETTLEORGID", 0);
            // The view permission on CN_BLENDDATA is checked for the settlement org on header row
            // 0 within the form's subsystem; without it a warning is shown and nothing opens.
            if (!AccessServiceHelper.PermissionAuthExView(this.Context, ((IDynamicFormView)base.View).OpenParameter.SubSystemId, "CN_BLENDDATA", orgId))
            {
                ((IDynamicFormView)base.View).ShowWarnningMessage(ResManager.LoadKDString("没有查看勾兑记录的权限！", "003192000009326", SubSystemType.FIN, new object[0]), "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                return;
            }
            // The row is read from the main detail entry at currentRowIndex. An empty entry or an
            // index past its end returns without a message.
            Entity entity = ((IDynamicFormView)base.View).BusinessInfo.GetEntity(this.BillMainDetailInfo.FDETAILBILLENTRY);
            DynamicObjectCollection entityDataObject = ((IDynamicFormModel)base.View.Model).GetEntityDataObject(entity);
            if (null == entityDataObject || entityDataObject.Count <= 0 || this.currentRowIndex >= entityDataObject.Count)
            {
                return;
            }
            DynamicObject dynamicObject = entityDataObject[this.currentRowIndex];
            if (ObjectUtils.IsNullOrEmpty(dynamicObject))
            {
                return;
            }
            // Only rows whose blend flag is true can show records; a missing or false flag gives
            // the "not blended" warning.
            if (null == dynamicObject || null == dynamicObject[this.BillBlendInfo.ProBlend] || !System.Convert.ToBoolean(dynamicObject[this.BillBlendInfo.ProBlend]))
            {
                ((IDynamicFormView)base.View).ShowWarnningMessage(ResManager.LoadKDString("当前选中分录行没有勾对！", "003192000009327", SubSystemType.FIN, new object[0]), "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                return;
            }
            // A fresh page id opens the blend list in a new main tab each time, even for the same
            // row.
            ListShowParameter listShowParameter = new ListShowParameter
            {
                PageId = Guid.NewGuid().ToString(),
                FormId = "CN_BLENDDATA",
                OpenStyle = 
                {
                    ShowType = ShowType.MainNewTabPage
                }
            };
            // The target list gets the source form id and the row's ID as custom parameters so it
            // can pick out the matching records.
            listShowParameter.CustomParams.Add("SRCBILLFORMID", this.FormId);
            listShowParameter.CustomParams.Add("SRCENTRYID", dynamicObject["ID"].ToString());
            ((IDynamicFormView)base.View).ShowForm(listShowParameter);
        }

        /// <summary>
        /// This builds the bank-account filter from the settlement type on the given row; with no
        /// settlement type the source filter comes back unchanged.
        /// </summary>
        public virtual string GetFaccountidFilter(string strSourceFilter, int row)
        {
            //按"结算方式.账户类型"的账户类型过滤
            string strFilter = string.Empty;
            DynamicObject settleType = ((IDynamicFormModel)base.View.Model).GetValue<DynamicObject>(this.BillMainDetailInfo.FSETTLETYPEID, row, null);
            if (ObjectUtils.IsNullOrEmpty(settleType))
            {
                return strSourceFilter;
            }
            // A settlement type with its own FACCOUNTTYPE uses that value directly, quoted into
            // the condition.
            if (DynamicObjectUtils.Contains(settleType, "FACCOUNTTYPE") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(System.Convert.ToString(settleType["FACCOUNTTYPE"])))
            {
                strFilter = string.Format(" FACCOUNTTYPE='{0}' ", System.Convert.ToString(settleType["FACCOUNTTYPE"]));
            }
            else
            {
                // Otherwise the settlement category decides. For example, category 20 gives
                // 20-19=1 and so FACCOUNTTYPE='2', category 19 gives '1', and any other category
                // gives '0'.
                long categeoryID = System.Convert.ToInt64(settleType["SETTLECATEGORY"]);
                if (categeoryID <= 20 && categeoryID >= 19)
                {
                    switch (categeoryID - 19)
                    {
                        case 0:
                            strFilter = " FACCOUNTTYPE='1'   ";
                            break;
                        case 1:
                            strFilter = " FACCOUNTTYPE='2'   ";
                            break;
                    }
                }
                else
                {
                    strFilter = " FACCOUNTTYPE='0'   ";
                }
            }
            return StringUtils.JoinFilterString(strSourceFilter, strFilter, "AND");
        }

        /// <summary>
        /// The exchange rate is set first; then, on each row of the BillRealRecFormId entry, the
        /// linked receivable id and the return and par amounts are cleared.
        /// </summary>
        private void ClearBill()
        {
            this.SingleSetChangeRate();
            int entryRowCount = this.View.Model.GetEntryRowCount(this.BillRecPayBillInfo.BillRealRecFormId);
            for (int i = 0; i < entryRowCount; i++)
            {
                this.View.Model.SetValue(this.BillRecPayBillInfo.FBILLRECID, null, i);
                this.View.Model.SetValue("FReturnAmount", null, i);
                this.View.Model.SetValue("FParAmount", null, i);
            }
        }
        /// <summary>
        /// 根据系统参数判断是否按源单分组
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="orgId">组织Id</param>
        /// <returns></returns>
        private bool GetGroupFlagBySysParam(Context ctx, long orgId)
        {

            // This loads CN_SystemParameter for the given org in the current context.
            DynamicObject sysParam = SystemParameterServiceHelper.Load(base.Context, orgId, 0L, "CN_SystemParameter", 0L, true);

            // The stored flag is negated, so true means grouping by source bill (ISNOTGROUPBYSRC
            // is off).
            return !sysParam.GetValue<bool>("ISNOTGROUPBYSRC");
        }

    }
}
