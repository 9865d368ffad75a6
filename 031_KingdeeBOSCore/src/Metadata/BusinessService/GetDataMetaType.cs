namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 获取价格、折扣理器类型
    /// </summary>
    public enum GetDataMetaType
    {
        /// <summary>
        /// 采购价格获取管理器 
        /// </summary>
        GetPurPrice,
        /// <summary>
        /// 采购折扣获取管理器
        /// </summary>
        GetPurDiscount,
        /// <summary>
        /// 销售价格获取管理器
        /// </summary>
        GetSalePrice,
        /// <summary>
        /// 销售折扣获取管理器
        /// </summary>
        GetSaleDiscount
    }
}
