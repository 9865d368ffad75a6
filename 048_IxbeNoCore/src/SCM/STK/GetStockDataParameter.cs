using System;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 获取库存明细数据参数
    /// </summary>
    [Serializable]
    public class GetStockDataParameter
    {
        /// <summary>
        /// 筛选条件--公共
        /// </summary>
        public string BillDataCommonFilter { get; set; }
        /// <summary>
        /// 库存表进行关联的SQL语句
        /// </summary>
        public string BalDataRelateForSql { get; set; }
        /// <summary>
        /// 库存表进行关联Oracle语句
        /// </summary>
        public string BalDataRelateForOracle { get; set; }
        /// <summary>
        /// 通过SQL语句在库存表上进行筛选
        /// </summary>
        public string BalDataFilterForSql { get; set; }
        /// <summary>
        /// 在库存表上进行筛选的Oracle语句
        /// </summary>
        public string BalDataFilterForOracle { get; set; }
    }
}
