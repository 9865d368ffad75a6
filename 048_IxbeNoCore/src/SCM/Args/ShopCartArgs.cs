using System;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 购物车下单参数
    /// </summary>
    [Serializable]
    public class ShopCartArgs
    {
        /// <summary>
        /// 购物车内码
        /// </summary>
        public string Fid { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 价目表
        /// </summary>
        public long PriceListId { get; set; }

        /// <summary>
        /// 销售数量
        /// </summary>
        public decimal SaleQty { get; set; }

        /// <summary>
        /// 计价数量
        /// </summary>
        public decimal PriceQty { get; set; }

        /// <summary>
        /// 销售单位
        /// </summary>
        public long SaleUnitId { get; set; }

        /// <summary>
        /// 计价单位
        /// </summary>
        public long PriceUnitId { get; set; }

        /// <summary>
        /// 销售单价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 发货仓库
        /// </summary>
        public long StockId { get; set; }

        /// <summary>
        /// 是否新增
        /// </summary>
        public bool isAdd { get; set; }

        /// <summary>
        /// 客户
        /// </summary>
        public long CustId { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 扩展参数
        /// </summary>
        public string ExtendField { get; set; }
    }
}
