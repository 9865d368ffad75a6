namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 库存预警初始化参数
    /// </summary>
    public class StockAlertParam
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public long FID { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 库存组织
        /// </summary>
        public long StockOrg { get; set; }

        /// <summary>
        /// 对应库存组织的仓库
        /// </summary>
        public long StockId { get; set; }

        /// <summary>
        /// 库存基本单位
        /// </summary>
        public long BaseUnitId { get; set; }

        /// <summary>
        /// 最小库存
        /// </summary>
        public decimal MinStock { get; set; }

        /// <summary>
        /// 安全库存
        /// </summary>
        public decimal SafeStock { get; set; }

        /// <summary>
        /// 再订货点
        /// </summary>
        public decimal ReorderGood { get; set; }

        /// <summary>
        /// 经济订货批量
        /// </summary>
        public decimal EconReorderQty { get; set; }

        /// <summary>
        /// 最大库存
        /// </summary>
        public decimal MaxStock { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public int RowId { get; set; }
    }
}
