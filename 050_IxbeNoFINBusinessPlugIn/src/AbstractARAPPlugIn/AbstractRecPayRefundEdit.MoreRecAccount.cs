/*
 * Fills or clears the counterparty bank fields of one row on receipt, payment, refund and
 * payment-apply bill edit forms, using a bank-info record. The field keys it writes depend on the
 * form id, and the record's column names depend on the business-unit type set on the bill header.
 * It also copies a summed source-entry amount into the single detail row that shares a link id. It
 * also works out whether the current bill carries a trade-bank marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn
{
    #region 收款单、收款退款单、付款单、付款退款单维护、付款申请单通用抽象插件

    public abstract partial class AbstractRecPayRefundEdit : AbstractBillPlugIn
    {
        public string TargetFormId = "";
        public string CurQueryEntry = "";
        public string CurQueryEntryId = "";
        /// <summary>
        /// Writes the bank data from fbankinfoList into row i of the entry that holds the _M
        /// fields. A null or empty record clears that row's fields instead of filling them.
        /// </summary>
        public virtual void UpdateMoreRecAccountByBizType(DynamicObject fbankinfoList, int i)
        {
            var fBankAccount = "FOPPOSITEBANKACCOUNT_M";
            var fFCCountName = "FOPPOSITECCOUNTNAME_M";
            var fOPPOSITEBankName = "FOPPOSITEBANKNAME_M";
            // A payment-apply form keeps its bank data in FEACH* fields, so the three keys are
            // swapped here. Every later SetValue then uses the same variables whatever the form
            // is.
            if (FormId.Equals("CN_PAYAPPLY"))
            {
                fBankAccount = "FEACHBANKACCOUNT_M";
                fFCCountName = "FEACHCCOUNTNAME_M";
                fOPPOSITEBankName = "FEACHBANKNAME_M";
            }

            // The clearing path returns early, before the business-unit type is read. It also
            // blanks the extra fields that the payment-apply or payment form would otherwise fill
            // below, so no value from a previous account stays in the row.
            if (ObjectUtils.IsNullOrEmpty(fbankinfoList))
            {
                View.Model.SetValue(fBankAccount, null, i);
                View.Model.SetValue(fFCCountName, null, i);
                View.Model.SetValue(fOPPOSITEBankName, null, i);

                if (FormId.Equals("CN_PAYAPPLY"))
                {
                    View.Model.SetValue("FBANKDETAIL_M", null, i);
                    View.Model.SetValue("FSWIFTCODE_M", null, i);
                }

                if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AP_PAYBILL"))
                {
                    View.Model.SetValue("FCNAPS_M", null, i);
                    View.Model.SetValue("FSWIFTCODE_M", null, i);
                    View.Model.SetValue("FNPROVINCE_M", null, i);
                    View.Model.SetValue("FNCITY_M", null, i);
                    View.Model.SetValue("FNDISTRICT_M", null, i);
                    View.Model.SetValue("FCOUNTRY_M", null, i);
                    View.Model.SetValue("FBANKDETAIL_M", null, i);
                    View.Model.SetValue("FDistrictCode_M", null, i);
                    View.Model.SetValue("FCertType_M", null, i);
                    View.Model.SetValue("FCERTNUM_M", null, i);
                }

                return;
            }

            // This type string picks which column names are read from the record. Supplier,
            // employee and FIN_OTHERS records use BankCode, BankHolder and OpenBankName. Customer
            // records use BANKCODE, ACCOUNTNAME and OPENBANKNAME. If the type matches none of the
            // four, the three main fields are left unchanged, but the AP_PAYBILL block further
            // down still runs.
            var sBusinessObject = View.Model.GetValue(BillHeadInfo.FBUSINESSUNITTYPE).ToString();

            if (StringUtils.EqualsIgnoreCase(sBusinessObject, "BD_Supplier"))
            {
                View.Model.SetValue(fBankAccount, Convert.ToString(fbankinfoList["BankCode"]), i);
                View.Model.SetValue(fFCCountName, Convert.ToString(fbankinfoList["BankHolder"]), i);
                View.Model.SetValue(fOPPOSITEBankName, Convert.ToString(fbankinfoList["OpenBankName"]), i);

                // Only the payment-apply form gets the swift code and bank-detail id from a
                // supplier record.
                if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "CN_PAYAPPLY"))
                {
                    View.Model.SetValue("FSWIFTCODE_M", Convert.ToString(fbankinfoList["SwiftCode"]), i);
                    View.Model.SetValue("FBANKDETAIL_M", Convert.ToString(fbankinfoList["BankDetail_id"]), i);
                }
            }
            else if (StringUtils.EqualsIgnoreCase(sBusinessObject, "BD_Customer"))
            {
                View.Model.SetValue(fBankAccount, Convert.ToString(fbankinfoList["BANKCODE"]), i);
                View.Model.SetValue(fFCCountName, Convert.ToString(fbankinfoList["ACCOUNTNAME"]), i);
                View.Model.SetValue(fOPPOSITEBankName, Convert.ToString(fbankinfoList["OPENBANKNAME"]), i);

                if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "CN_PAYAPPLY"))
                {
                    View.Model.SetValue("FBANKDETAIL_M", Convert.ToString(fbankinfoList["BankDetail_id"]), i);
                }

            }
            else if (StringUtils.EqualsIgnoreCase(sBusinessObject, "BD_Empinfo"))
            {
                View.Model.SetValue(fBankAccount, Convert.ToString(fbankinfoList["BankCode"]), i);
                View.Model.SetValue(fFCCountName, Convert.ToString(fbankinfoList["BankHolder"]), i);
                View.Model.SetValue(fOPPOSITEBankName, Convert.ToString(fbankinfoList["OpenBankName"]), i);
                if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "CN_PAYAPPLY"))
                {
                    View.Model.SetValue("FBANKDETAIL_M", Convert.ToString(fbankinfoList["BankDetail_id"]), i);
                }
                // Certificate type and number are copied only for employee records, and only on
                // the payment bill.
                if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AP_PAYBILL"))
                {
                    View.Model.SetValue("FCertType_M", Convert.ToString(fbankinfoList["CertType"]), i);
                    View.Model.SetValue("FCertNum_M", Convert.ToString(fbankinfoList["CertNum"]), i);
                }
            }
            else if (StringUtils.EqualsIgnoreCase(sBusinessObject, "FIN_OTHERS"))
            {
                View.Model.SetValue(fBankAccount, Convert.ToString(fbankinfoList["BankCode"]), i);
                View.Model.SetValue(fFCCountName, Convert.ToString(fbankinfoList["BankHolder"]), i);
                View.Model.SetValue(fOPPOSITEBankName, Convert.ToString(fbankinfoList["OpenBankName"]), i);
                if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "CN_PAYAPPLY"))
                {
                    View.Model.SetValue("FSWIFTCODE_M", Convert.ToString(fbankinfoList["SwiftCode"]), i);
                    View.Model.SetValue("FBANKDETAIL_M", Convert.ToString(fbankinfoList["BankDetail_id"]), i);
                }
            }

            // The payment bill also shows the receiving address and CNAPS number. It takes region
            // data from the BankDetail object that the record references.
            if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AP_PAYBILL"))
            {
                //收款行地址和银联号也在界面
                View.Model.SetValue("FOPENADDRESSREC_M", Convert.ToString(fbankinfoList["OpenAddressRec"]), i);
                View.Model.SetValue("FCNAPS_M", Convert.ToString(fbankinfoList["CNAPS"]), i);

                //更新对方省、市、县、国家、行别
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fbankinfoList["BankDetail"]))
                {
                    // BankDetail is read as a DynamicObject, and its Province, City, District,
                    // Country and DistrictCode values are copied into the row.
                    View.Model.SetValue("FNProvince_M", Convert.ToString((fbankinfoList["BankDetail"] as DynamicObject)["Province"]), i);
                    View.Model.SetValue("FNCity_M", Convert.ToString((fbankinfoList["BankDetail"] as DynamicObject)["City"]), i);
                    View.Model.SetValue("FNDistrict_M", Convert.ToString((fbankinfoList["BankDetail"] as DynamicObject)["District"]), i);
                    View.Model.SetValue("FCountry_M", Convert.ToString((fbankinfoList["BankDetail"] as DynamicObject)["Country"]), i);
                    View.Model.SetValue("FBankDetail_M", Convert.ToString(fbankinfoList["BankDetail_id"]), i);
                    View.Model.SetValue("FDistrictCode_M", Convert.ToString((fbankinfoList["BankDetail"] as DynamicObject)["DistrictCode"]), i);
                }
                else
                {
                    // When the record has no BankDetail, the region fields are cleared rather than
                    // left as they were. This stops them from still describing an earlier account.
                    View.Model.SetValue("FNProvince_M", null, i);
                    View.Model.SetValue("FNCity_M", null, i);
                    View.Model.SetValue("FNDistrict_M", null, i);
                    View.Model.SetValue("FCountry_M", null, i);
                    View.Model.SetValue("FBankDetail_M", null, i);
                    View.Model.SetValue("FDistrictCode_M", null, i);
                }
                // On the payment bill, the swift code is copied only for supplier and FIN_OTHERS
                // records, the same types whose branches above read SwiftCode.
                if (StringUtils.EqualsIgnoreCase(sBusinessObject, "BD_Supplier") || StringUtils.EqualsIgnoreCase(sBusinessObject, "FIN_OTHERS"))
                {
                    View.Model.SetValue("FSwiftCode_M", Convert.ToString(fbankinfoList["SwiftCode"]), i);
                }
            }
        }

        /// <summary>
        /// Maps srcKey to its target amount field: FSRCDISTAMOUNTFOR goes to FDISTAMOUNTFOR, and
        /// FSRCOUAMOUNTFOR goes to FOUAMOUNTFOR. Any other key, or a blank one, returns without
        /// change. The target is set to the total of the source-entry amounts linked to linkId.
        /// </summary>
        protected virtual void UpdateAmtByLinkId(int row, string linkId, string srcKey)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcKey))
            {
                return;
            }
            string fkey = string.Empty;
            if (StringUtils.EqualsIgnoreCase(srcKey, "FSRCDISTAMOUNTFOR"))
            {
                fkey = "FDISTAMOUNTFOR";
            }
            else if (StringUtils.EqualsIgnoreCase(srcKey, "FSRCOUAMOUNTFOR"))
            {
                fkey = "FOUAMOUNTFOR";
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fkey))
            {
                return;
            }

            Entity recPayDetail = View.BusinessInfo.GetEntity(BillRecPayBillInfo.FDETAILBILLENTRY);
            DynamicObjectCollection recPayDetailData = View.Model.GetEntityDataObject(recPayDetail);
            // These are SEQ values, which start at 1, not row indexes. The query is lazy, so Count
            // and First each run the filter again over the current detail data.
            IEnumerable<int> rows = recPayDetailData.Where(a => Convert.ToString(a["FLINKROWID"]) == linkId)
                .Select(a => Convert.ToInt32(a["SEQ"]));

            Entity billsourceEntry = View.BusinessInfo.GetEntity(BillSourceInfo.EntryKey);
            DynamicObjectCollection billsourceData = View.Model.GetEntityDataObject(billsourceEntry);
            Field field = View.BusinessInfo.GetField(srcKey);
            // The value is summed from the property behind srcKey on every source row whose
            // FSRCLINKROWID equals linkId. For example, two linked rows of 100 and 50 give 150. If
            // no row matches, the total is 0.
            decimal srcAmount = billsourceData.Where(a => Convert.ToString(a["FSRCLINKROWID"]) == linkId)
                .Sum(a => Convert.ToDecimal(a[field.PropertyName]));
            // The amount is written only when exactly one detail row matches. If no row matches,
            // nothing is set either.
            if (rows.Count() > 1) // 错误由业务模块抛出
            {
                return;
            }

            if (rows.Count() == 1)
            {
                // SEQ starts at 1 but the row index starts at 0, so SEQ 3 becomes row index 2.
                // UpdateView then refreshes just that cell.
                View.Model.SetValue(fkey, srcAmount, rows.First() - 1);
                View.UpdateView(fkey, rows.First() - 1);
            }
        }


        private string _SubSystemId = string.Empty;

        /// <summary>
        /// Each form id is checked against its own header marker. The receipt bill and payment
        /// refund bill count as trade-bank when FWBSETTLENO is not blank. The receipt refund bill
        /// and payment bill count when the FISFROMTRADEBANK flag is true. Any other form returns
        /// false.
        /// </summary>
        private bool IsFromTradeBank()
        {
            bool isFromTradeBank = false;
            string formId = this.View.BusinessInfo.GetForm().Id;
            if (StringUtils.EqualsIgnoreCase(formId, "AR_RECEIVEBILL") && !string.IsNullOrWhiteSpace(this.View.Model.GetValue<string>("FWBSETTLENO", 0, null)))
            {
                // 收款单，且来源于网贸单据
                isFromTradeBank = true;
            }
            else if (StringUtils.EqualsIgnoreCase(formId, "AR_REFUNDBILL") && this.View.Model.GetValue<bool>("FISFROMTRADEBANK", 0, false))
            {
                // 收款退款单，且来源于网贸单据
                isFromTradeBank = true;
            }
            else if (StringUtils.EqualsIgnoreCase(formId, "AP_PAYBILL") && this.View.Model.GetValue<bool>("FISFROMTRADEBANK", 0, false))
            {
                // 付款单，且来源于网贸单据
                isFromTradeBank = true;
            }
            else if (StringUtils.EqualsIgnoreCase(formId, "AP_REFUNDBILL") && !string.IsNullOrWhiteSpace(this.View.Model.GetValue<string>("FWBSETTLENO", 0, null)))
            {
                // 付款退款单，且来源于网贸单据
                isFromTradeBank = true;
            }
            return isFromTradeBank;
        }
    }

    #endregion
}
