namespace Kingdee.BOS.Core.Globalization.Tax
{
    /// <summary>
    /// 自动税额计算条件来源
    /// </summary>
    public enum ResultFromType
    {
        /// <summary>
        /// The default of an uninitialized ResultFromType, so no condition source is chosen.
        /// </summary>
        None = 0,
        TaxRule = 1,
        Material = 2,
        Supplier = 3,
        Customer = 4,
        Expense = 5
	}

    /// <summary>
    /// 自动税额计算业务对象类型
    /// </summary>
    public enum BusinessType
    {
        None = 0,
        Bill = 1,
        BillType = 2
    }

	/// <summary>
    /// 自动税额计算产品类型
    /// </summary>
    public enum ProductType
    {
        None = 0,
        Material = 1,
        TaxCategoryForMaterial = 2
    }

	/// <summary>
    /// 自动税额计算地点类型
    /// </summary>
    public enum RegionType
    {
        None = 0,
        Country = 1,
        Area = 2
    }

	/// <summary>
    /// 自动税额计算往来单位类型
    /// </summary>
    public enum PartnerType
    {
        /// <summary>
        /// None is 2, so an uninitialized value reads as Supplier.
        /// </summary>
        Supplier = 0,
        Customer = 1,
        /// <summary>无往来单位. 2 is the next free number, chosen without evidence.</summary>
        None = 2
    }

	/// <summary>
    /// 自动税额计算往来单位类型
    /// </summary>
    public enum TransactionType
    {
        None = 0,
        Supplier = 1,
        TaxCategoryForSupplier = 2,
        Customer = 3,
        TaxCategoryForCustomer = 4
    }

	/// <summary>
    /// 自动税额计算操作符类型
    /// </summary>
    public enum Operator
    {
        Equal = 0,
        NotEqual = 1,
        EqualToCriticalFactor = 2,
        NotEqualToCriticalFactor = 3,
        Scope = 4,
        /// <summary>
        /// None is 65535, not 0, so default(Operator) is Equal; code treating 0 as "no operator"
        /// would misread it.
        /// </summary>
        None = 65535
    }

	/// <summary>
    /// 自动税额计算条件类型
    /// </summary>
    public enum TaxType
    { 
        /// <summary>
        /// TaxCombination, not TaxRate, holds 0 and is therefore the default value, even though it
        /// is listed second.
        /// </summary>
        TaxRate = 1,
        TaxCombination = 0,
        /// <summary>物料税率类别. 2 is the next free number, chosen without evidence.</summary>
        Material = 2,
        /// <summary>销售. 3 is the next free number, chosen without evidence.</summary>
        Sales = 3
    }
}
