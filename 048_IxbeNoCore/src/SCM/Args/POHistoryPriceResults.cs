using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 采购历史取价结果
    /// </summary>
    public class POHistoryPriceResults
    {
        /// <summary>
        /// 采购订单编码
        /// </summary>
        public string POBillNo;
        /// <summary>
        /// 开单日期
        /// </summary>
        public DateTime Date;
        /// <summary>
        /// 供应商
        /// </summary>
        public long SupplierId;
        /// <summary>
        /// 采购单位
        /// </summary>
        public long UnitId;
        /// <summary>
        /// 采购数量
        /// </summary>
        public decimal Qty;
        /// <summary>
        /// 单价（无税单价）
        /// </summary>
        public decimal Price;
        /// <summary>
        /// 含税单价
        /// </summary>
        public decimal TaxPrice;
        /// <summary>
        /// 付款条件
        /// </summary>
        public long PayConditionId;
        /// <summary>
        /// 收款条件
        /// </summary>
        public long SettleModeId;
        /// <summary>
        /// 币别
        /// </summary>
        public long CurrencyId;
    }

    /// <summary>
    /// 采购历史取价结果集合
    /// </summary>
    public class POHistoryPriceResultsPackage
    {
        #region Properties
        /// <summary>
        /// 最近采购价（价格为最近一笔的采购订单的价格）
        /// </summary>
        public decimal LatestPrice;
        /// <summary>
        /// 平均采购价（价格为最近几笔采购订单的价格平均值）
        /// </summary>
        public decimal AveragePrice;
        /// <summary>
        /// 历史最高采购价（取历史采购订单中的最大价格）
        /// </summary>
        public decimal MaxPrice;

        /// <summary>
        /// 历史最低采购价（取历史采购订单中的最小价格）
        /// </summary>
        public decimal MinPrice;
        /// <summary>
        /// 返回集合
        /// </summary>
        public List<POHistoryPriceResults> Results = new List<POHistoryPriceResults>();
        #endregion

       
    }
}
