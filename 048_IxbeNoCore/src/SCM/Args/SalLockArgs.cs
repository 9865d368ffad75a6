using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    ///  锁库处理结果
    /// </summary>
    [Serializable]
    public class SalLockArgs
    {
        /// <summary>
        /// 分录内码
        /// </summary>
        public long EntryId { get; set; }

        /// <summary>
        /// 基本单位
        /// </summary>
        public long BaseUnitId { get; set; }

        /// <summary>
        /// 基本单位数量
        /// </summary>
        public decimal BaseQty { get; set; }

        /// <summary>
        /// 库存单位数量
        /// </summary>
        public decimal StockQty { get; set; }

        /// <summary>
        /// 库存单位
        /// </summary>
        public long StockUnitId { get; set; }

        /// <summary>
        /// 库存单位转换到基本单位后的部分已出库数量
        /// </summary>
        public decimal StockBaseStockOutQty { get; set; }

        /// <summary>
        /// 库存单位折算到基本单位后的已退货数量
        /// </summary>
        public decimal StockBaseReBackQty { get; set; }

        /// <summary>
        /// 物料主档
        /// </summary>
        public long MasterId { get; set; }

        /// <summary>
        /// 本次是否解锁
        /// </summary>
        public bool IsStillLock { get; set; }

        /// <summary>
        /// 锁库标识
        /// </summary>
        public string LockFlag { get; set; }

        /// <summary>
        /// 本行锁库数量
        /// </summary>
        public decimal LockQty { get; set; }

        /// <summary>
        /// 本行锁库后的剩余量
        /// </summary>
        public decimal LeftQty { get; set; }

        /// <summary>
        /// 事务超时锁库时行内码
        /// </summary>
        public long PrimaryKey { get; set; }

        /// <summary>
        /// 是否需要根据本行锁库后剩余量解锁库存
        /// </summary>
        public bool LeftLockQtyFlag { get; set; }
    }
}
