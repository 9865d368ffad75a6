
namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 强制解锁库存枚举
    /// </summary>
    public enum UnlockStockOperateType
    {
        /// <summary>
        /// 未知操作
        /// </summary>
        Unknown,
        /// <summary>
        /// 销售订单 反审核
        /// </summary>
        SaleOrderUnaudit,
        /// <summary>
        /// 销售订单 关闭
        /// </summary>
        SaleOrderBillClose,
        /// <summary>
        /// 销售订单 变更审核
        /// </summary>
        SaleOrderChange,
        /// <summary>
        /// 销售出库单 审核
        /// </summary>
        OutStockAudit,
        /// <summary>
        /// 销售出库单 反审核
        /// </summary>
        OutStockUnaudit,
        /// <summary>
        /// 销售出库单 保存
        /// </summary>
        OutStockSave,
        /// <summary>
        /// 销售出库单 删除
        /// </summary>
        OutStockDelete
    }
}
