namespace Kingdee.BOS.Business.Bill.Service.Tax
{
    /// <summary>
    /// 税规类型
    /// </summary>
    public enum TaxType
    {
        /// <summary>
        /// 税组合
        /// </summary>
        TaxCombination,
        /// <summary>
        /// 税率
        /// </summary>
        TaxRate,
        /// <summary>
        /// 缴税 (050 ArApTaxService). 2 is the next free number, chosen without evidence.
        /// </summary>
        LevyTax = 2,
        /// <summary>
        /// 自动 (050 TaxRateInfoService). 3 is the next free number, chosen without evidence.
        /// </summary>
        Auto = 3
    }

    /// <summary>
    /// 单据范围类型枚举
    /// </summary>
    public enum BusinessType
    {
        /// <summary>
        /// 空
        /// </summary>
        None,
        /// <summary>
        /// 单据
        /// </summary>
        Bill,
        /// <summary>
        /// 单据类型
        /// </summary>
        BillType,
    }

    /// <summary>
    /// 交易对象范围类型枚举
    /// </summary>
    public enum TransactionType
    {
        /// <summary>
        /// 空
        /// </summary>
        None,
        /// <summary>
        /// 供应商
        /// </summary>
        Supplier,
        /// <summary>
        /// 供应商税类别ID
        /// </summary>
        TaxCategoryForSupplier,
        /// <summary>
        /// 客户
        /// </summary>
        Customer,
        /// <summary>
        /// 客户税类别ID
        /// </summary>
        TaxCategoryForCustomer,
    }
    /// <summary>
    /// 物料范围
    /// </summary>
    public enum ProductType
    {
        /// <summary>
        /// 空
        /// </summary>
        None,
        /// <summary>
        /// 物料
        /// </summary>
        Material,
        /// <summary>
        /// 物料税类别ID
        /// </summary>
        TaxCategoryForMaterial,
    }

    /// <summary>
    /// 地区范围
    /// </summary>
    public enum RegionType
    {
        /// <summary>
        /// 空
        /// </summary>
        None,
        /// <summary>
        /// 国家
        /// </summary>
        Country,
        /// <summary>
        /// 地区
        /// </summary>
        Area
    }

    /// <summary>
    /// 应税条件
    /// </summary>
    public enum Operator
    {
        /// <summary>
        /// 等于
        /// </summary>
        Equal,
        /// <summary>
        /// 不等于
        /// </summary>
        NotEqual,
        /// <summary>
        /// 与关键词相等
        /// </summary>
        EqualToCriticalFactor,
        /// <summary>
        /// 与关键词不等
        /// </summary>
        NotEqualToCriticalFactor,
        /// <summary>
        /// 界于
        /// </summary>
        Scope,
        /// <summary>
        /// 临时枚举值
        /// </summary>
        None = 0xFFFF,
    }

    /// <summary>
    /// 往来单位类型
    /// </summary>
    public enum PartnerType
    {
        /// <summary>
        /// 供应商
        /// </summary>
        Supplier,
        /// <summary>
        /// 客户
        /// </summary>
        Customer
    }

    /// <summary>
    /// 税率查询结果来源类型
    /// </summary>
    public enum ResultFromType
    {
        /// <summary>
        /// 税务规则
        /// </summary>
        TaxRule = 1,
        /// <summary>
        /// 物料
        /// </summary>
        Material,
        /// <summary>
        /// 供应商
        /// </summary>
        Supplier,
        /// <summary>
        /// 客户
        /// </summary>
        Customer,
        /// <summary>
        /// 费用项目
        /// </summary>
        Expense,
        /// <summary>
        /// 同税率仅取采购设置 (050 ArApTaxService). 6 is the next free number, chosen without evidence.
        /// </summary>
        SameTaxRateOnlyUsePurSet = 6,
        /// <summary>
        /// 同税率仅取销售设置 (050 ArApTaxService). 7 is the next free number, chosen without evidence.
        /// </summary>
        SameTaxRateOnlyUseSaleSet = 7
    }
}
