/*
 * Holds the bill, material, partner, tax-type and org keys that a tax rule lookup matches against.
 * Its Equals and GetHashCode are value-based, so two instances with equal fields compare equal and
 * hash alike. TaxRuleCondition adds, for each dimension, the condition kind, operator and value
 * text that TaxRuleCache reads from rule data.
 */
using System;
using Newtonsoft.Json;

namespace Kingdee.BOS.Business.Bill.Service.Tax
{
    /// <summary>
    /// 规则条件参数
    /// </summary>
    [Serializable]
    public class TaxRuleConditionParam
    {
        /// <summary>
        /// Leaves every string null, every enum at its default and MainBusinessOrg at 0.
        /// </summary>
        public TaxRuleConditionParam()
        {
            
        }
        /// <summary>
        /// 参数初始化
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="billType"></param>
        /// <param name="material"></param>
        /// <param name="taxCategoryForMaterial"></param>
        /// <param name="supplierOrCustomer"></param>
        /// <param name="taxCategoryForSupplierOrCustomer"></param>
        /// <param name="parterType"></param>
        public TaxRuleConditionParam(string bill, string billType, string material, string taxCategoryForMaterial,
            string supplierOrCustomer, string taxCategoryForSupplierOrCustomer, PartnerType parterType,TaxType taxType)
        {
            // MainBusinessOrg is not among the arguments and stays 0 unless set afterwards;
            // TaxRuleCalc compares it with each rule's UseOrg when base data is isolated by org.
            this.Bill = bill;
            this.BillType = billType;
            this.Material = material;
            this.TaxCategoryForMaterial = taxCategoryForMaterial;
            this.SupplierOrCustomer = supplierOrCustomer;
            this.TaxCategoryForSupplierOrCustomer = taxCategoryForSupplierOrCustomer;
            this.PartnerType = parterType;
            this.TaxType = taxType;
        }
        /// <summary>
        /// 单据编码
        /// </summary>
        public string Bill { get; set; }
        /// <summary>
        /// 单据类型ID
        /// </summary>
        public string BillType { get; set; }
        /// <summary>
        /// 重载计算
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Unchecked lets the multiply-add wrap around on overflow instead of throwing. Each
            // field folds in as hash * 31 plus its own hash, with null strings adding 0: with Bill
            // null the first step gives 17 * 31 + 0 = 527, and the next step starts from 527 * 31
            // = 16337.
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + (Bill == null ? 0 : Bill.GetHashCode());
                hash = hash * 31 + (BillType == null ? 0 : BillType.GetHashCode());
                hash = hash * 31 + (Material == null ? 0 : Material.GetHashCode());
                hash = hash * 31 + (TaxCategoryForMaterial == null ? 0 : TaxCategoryForMaterial.GetHashCode());
                hash = hash * 31 + (SupplierOrCustomer == null ? 0 : SupplierOrCustomer.GetHashCode());
                hash = hash * 31 + (TaxCategoryForSupplierOrCustomer == null ? 0 : TaxCategoryForSupplierOrCustomer.GetHashCode());
                hash = hash * 31 + PartnerType.GetHashCode();
                hash = hash * 31 + TaxType.GetHashCode();
                // The org id is added as its own integer value.
                hash = hash * 31 + MainBusinessOrg;
                return hash;
            }
        }
        /// <summary>
        /// 重载比较
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // Exact type check: an argument whose runtime type is TaxRuleCondition makes this
            // return false, even when it is this same instance.
            if (obj.GetType() != typeof(TaxRuleConditionParam))
                return false;
            TaxRuleConditionParam p = obj as TaxRuleConditionParam;
            // string.Equals compares ordinally and case-sensitively, and two null strings count as
            // equal, matching the null handling in GetHashCode.
            return string.Equals(this.Bill, p.Bill)
                && string.Equals(this.BillType, p.BillType)
                && string.Equals(this.Material, p.Material)
                && string.Equals(this.TaxCategoryForMaterial, p.TaxCategoryForMaterial)
                && string.Equals(this.SupplierOrCustomer, p.SupplierOrCustomer)
                && string.Equals(this.TaxCategoryForSupplierOrCustomer, p.TaxCategoryForSupplierOrCustomer)
                && object.Equals(this.PartnerType, p.PartnerType)
                && object.Equals(this.TaxType, p.TaxType)
                && this.MainBusinessOrg == p.MainBusinessOrg;
        }

        /// <summary>
        /// 物料
        /// </summary>
        public string Material { get; set; }

        /// <summary>
        /// 物料税分类
        /// </summary>
        public string TaxCategoryForMaterial { get; set; }

        /// <summary>
        /// 供应商客户
        /// </summary>
        public string SupplierOrCustomer { get; set; }

        /// <summary>
        ///供应商客户税分类
        /// </summary>
        public string TaxCategoryForSupplierOrCustomer { get; set; }

        /// <summary>
        /// 合作伙伴类型(供应商或客户)
        /// </summary>
        public PartnerType PartnerType { get; set; }

        /// <summary>
        ///  计税方式 2 财务服务税率方式
        /// </summary>
        public TaxType TaxType { get; set; }

        /// <summary>
        /// 主营业务组织
        /// </summary>
        public int MainBusinessOrg { get; set; }
    }
    /// <summary>
    /// 规则条件
    /// </summary>
    [Serializable]
    public class TaxRuleCondition : TaxRuleConditionParam
    {
        /// <summary>
        /// TaxRuleCache sets this from the business-type condition entry; it is None when the entry
        /// has no determinant value.
        /// </summary>
        public BusinessType BusinessType { get; set; }

        public string BusinessTypeValue { get; set; }

        public RegionType RegionType { get; set; }

        public string RegionTypeValue { get; set; }

        public ProductType ProductType { get; set; }

        public string ProductTypeValue { get; set; }

        public TransactionType TransactionType { get; set; }

        /// <summary>
        /// Holds the VALUERANGEKEY text of the transaction-type entry, or null.
        /// </summary>
        public string TransactionTypeTypeValue { get; set; }

        /// <summary>
        /// Each operator is None when the rule entry has no Operators value or its text is not an
        /// integer.
        /// </summary>
        public Operator BusinessTypeOperator { get; set; }

        public Operator RegionTypeOperator { get; set; }

        public Operator ProductTypeOperator { get; set; }

        public Operator TransactionTypeOperator { get; set; }
    }
}
