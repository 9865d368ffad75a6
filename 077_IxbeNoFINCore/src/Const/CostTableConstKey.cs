/*
 * Names the temporary tables and views used in cost calculation, as string constants so callers
 * can share one key per table.
 */
namespace IxbeNo.FIN.Core.Const
{
    public class CostTableConstKey
    {
        public const string CalOrderRangeTable = "CalOrderRangeTable"; //计算生产订单范围临时表
        public const string AcctgRangeFilterTable = "AcctgRangeFilterTable";//过滤后会计核算纬度临时表
        /// <summary>
        /// The value keeps the Fiter spelling of the name, so the constant is the reliable way to
        /// reach it.
        /// </summary>
        public const string MaterialRangeFiterTable = "MaterialRangeFiterTable";//过滤后物料范围临时表
        public const string ExpAllocOutInStockSeqTable = "ExpAllocOutInStockSeqTable"; //期间销售数量计算临时表
        public const string TransferTable = "TransferTable";
        /// <summary>
        /// 已配置bom关系
        /// </summary>
        public const string WipBomTable = "WipBomTable";

        /// <summary>检查数量视图表头</summary>
        public const string V_HS_OutInStockSeq = "V_HS_OutInStockSeq";

        /// <summary>费用分配单检查</summary>
        public const string V_HS_Expenses = "V_HS_Expenses";

        /// <summary>核算维度_成本核算范围</summary>
        public const string PeriodHSDimeTable = "PeriodHSDimeTable";

        /// <summary>计算生产订单构成表（关联产品BOM，变更数据中扩展出来的)</summary>
        public const string MainOrderInfoTable = "MainOrderInfoTable";

        /// <summary>
        /// Differs from MainOrderInfoTable only by HS, and it is a separate key with its own value.
        /// </summary>
        public const string MainOrderInfoHSTable = "MainOrderInfoHSTable";
    }
}
