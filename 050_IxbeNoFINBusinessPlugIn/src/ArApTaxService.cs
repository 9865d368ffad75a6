/*
 * Extends TaxService for a bill view. It builds a tax-rule condition from the bill's contact unit
 * and its type, the main business org, the bill type and FCOSTID, then runs the platform
 * TaxRuleCalc. When a rule is found, the purchase-only and sale-only same-rate result types are
 * swapped to match the partner type, and the default rate is filled from the adjusted type.
 * GetArApTaxRuleResult calls PrepareTaxRuleConditionParam and returns a blank result when no bill
 * form was set, which happens when the bill has no contact unit.
 */
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Business.Bill.Service.Tax;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 应收应付税务重载
    /// </summary>
    public class ArApTaxService : TaxService
    {
        /// <summary>
        /// Model keys for the contact unit and for its form type, which decides whether it is
        /// treated as supplier or customer.
        /// </summary>
        private const string FCONTACTUNIT = "FCONTACTUNIT";
        private const string FCONTACTUNITTYPE = "FCONTACTUNITTYPE";
        /// <summary>
        /// Set by the constructor and read for every model value used to build the condition.
        /// </summary>
        private IBillView view;
        public ArApTaxService(IBillView fromView)
        {
            view = fromView;
        }

        public TaxRuleResult GetArApTaxRuleResult(Context ctx)
        {
            TaxRuleResult ret = new TaxRuleResult();
            TaxRuleConditionParam taxRuleConditionPara = PrepareTaxRuleConditionParam(ctx);
            // Bill is filled only after a contact unit is found, so an empty Bill returns the new,
            // blank result without running the rules.
            if (ObjectUtils.IsNullOrEmpty(taxRuleConditionPara.Bill))
            {
                return ret;
            }
            Kingdee.BOS.Business.Bill.Service.Tax.State.TaxRuleCalc ruleCalc = new Kingdee.BOS.Business.Bill.Service.Tax.State.TaxRuleCalc(taxRuleConditionPara, ctx);
            ret = ruleCalc.GetTaxRuleResult();
            if (ret.IsFind)
            {
                #region 非缴税计算
                // Example: a customer partner with SameTaxRateOnlyUsePurSet becomes
                // SameTaxRateOnlyUseSaleSet, and a supplier with the sale setting becomes the
                // purchase one; other result types pass through unchanged.
                switch (ret.ResultFromType)
                {
                    case ResultFromType.SameTaxRateOnlyUsePurSet:
                        if (taxRuleConditionPara.PartnerType == PartnerType.Customer)
                        {
                            ret.ResultFromType = ResultFromType.SameTaxRateOnlyUseSaleSet;
                        }
                        break;
                    case ResultFromType.SameTaxRateOnlyUseSaleSet:
                        if (taxRuleConditionPara.PartnerType == PartnerType.Supplier)
                        {
                            ret.ResultFromType = ResultFromType.SameTaxRateOnlyUsePurSet;
                        }
                        break;
                }
                // The default rate is computed from the possibly swapped result type.
                ret.DefaultValue = GetTaxRateFromType(ctx, ret.ResultFromType, taxRuleConditionPara);
                #endregion
            }
            return ret;
        }

        public TaxRuleConditionParam PrepareTaxRuleConditionParam(Context ctx)
        {
            TaxRuleConditionParam param = new TaxRuleConditionParam();
            var fContactunit = view.Model.GetValue(FCONTACTUNIT) as DynamicObject;
            var fContactunitType = view.Model.GetValue(FCONTACTUNITTYPE).ToString();
            // Without a contact unit the parameter stays default, which the caller detects through
            // the empty Bill.
            if (fContactunit == null)
            {
                return param;
            }
            #region 主业务组织
            // Takes the first OrgField flagged IsMainOrg 1; a form without one leaves
            // MainBusinessOrg unset.
            var baseMainOrgField = view.BillBusinessInfo.GetFieldList()
                .Where(p => (p is OrgField) && ((p as OrgField).IsMainOrg == 1))
                .Select(p => (p as OrgField)).FirstOrDefault();
            if (baseMainOrgField != null)
            {
                var value = view.Model.GetValue(baseMainOrgField.Key);
                if (value != null)
                {
                    var datavalue = value as DynamicObject;
                    // A value that isn't a DynamicObject gives -1; an org whose Id is 100 gives
                    // 100.
                    param.MainBusinessOrg = datavalue == null ? -1 : int.Parse(datavalue["Id"].ToString());
                }
            }
            #endregion
            string filterCondition = "";
            // Only BD_Supplier and BD_Customer set PartnerType and a lookup filter; any other type
            // leaves the filter empty, so no tax category is looked up.
            switch (fContactunitType)
            {
                case "BD_Supplier":
                    param.PartnerType = PartnerType.Supplier;
                    filterCondition = $" FSUPPLIERID = {fContactunit["Id"]} ";
                    break;
                case "BD_Customer":
                    param.PartnerType = PartnerType.Customer;
                    filterCondition = $" FCUSTID = {fContactunit["Id"]} ";
                    break;
            }
            // 单据类型取基类型
            var billType = view.Model.GetValue("FBillTypeID") as DynamicObject;
            //根据往来单位查询税务类别
            var taxType = string.IsNullOrEmpty(filterCondition) ? null : BaseFunction.GetBasePerptyMore(ctx, fContactunitType, new string[] { "FTAXTYPE" }, filterCondition).FirstOrDefault();
            // Tax type is always LevyTax; the FTAXTYPE lookup above uses only the first row
            // returned.
            param.TaxType = Kingdee.BOS.Business.Bill.Service.Tax.TaxType.LevyTax;
            param.Bill = view.BillBusinessInfo.GetForm().Id;
            // A bill without a bill type passes a null BillType.
            param.BillType = billType == null ? null : billType["Id"].ToString();
            param.SupplierOrCustomer = fContactunit["Id"].ToString();
            // The tax category stays null when no partner row or FTAXTYPE value was found.
            param.TaxCategoryForSupplierOrCustomer = taxType?["FTAXTYPE"]?.ToString();
            // The material comes from FCOSTID only when that field holds a value.
            var cost = view.Model.GetValue("FCOSTID") as DynamicObject;
            if (cost != null)
            {
                param.Material = cost["Id"].ToString();
            }
            return param;
        }
    }
}
