using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 成本汇总结果
    /// </summary>
    public class CostSumResult
    {
        /// <summary>
        /// 生成的中心库出入库流水数
        /// </summary>
        public int StockSeqCount { get; set; }
        /// <summary>
        /// 生成的即时库存数
        /// </summary>
        public int InivBalanceCount { get; set; }
        /// <summary>
        /// 生成的成本记录数
        /// </summary>
        public int CostRecCount { get; set; }
        /// <summary>
        /// 生成的费用记录数
        /// </summary>
        public int ExpRecCount { get; set; }
        /// <summary>
        /// 归集的制造单据笔数
        /// </summary>
        public int ProOrderCount { get; set; }
    }

    /// <summary>
    /// 成本分摊结果
    /// </summary>
    public class CostAllotResult
    {
        /// <summary>
        /// 生成的分摊/结转记录数
        /// </summary>
        public int CostSendCount { get; set; }

        /// <summary>
        /// 涉及的制造单据笔数 
        /// </summary>
        public int ProOrderCount { get; set; }
    }
}
