/*
 * Gives fixed string codes to the metrics recorded for an accounting run, so each timing or count
 * can be tagged by key. Codes fall in two bands: 10 to 14 for elapsed times and 20 to 28 for row
 * counts, and no two constants share a value.
 */
namespace IxbeNo.FIN.Core.Const
{
    public class AcctgPerformanceConstKey
    {
        /// <summary>
        /// The codes are strings, not integers, so they compare as text: "10" sorts before "9", and
        /// numeric ordering needs a conversion.
        /// </summary>
        public const string CalTime = "10";
        //保存期初余额耗时
        public const string SaveBalanceTime = "11";
        //保存核算结果耗时
        public const string SaveCostResultTime = "12";
        //获取单据出入库明细数量+成本耗时
        public const string GetStockSeqTime = "13";
        //清理核算中产生的临时数据耗时
        public const string ClearDataTime = "14";
        //物料范围-行数
        public const string MaterialRangeCount = "20";
        //出入库明细数量
        public const string OutInStockSeqCount = "21";
        //本期费用
        public const string InvBalanceExpCount = "22";
        //本期费用结余-行数
        public const string InvBalanceEntryCount = "23";
        //费用分配结果行数
        public const string ExpalloResultRecCount = "24";
        //成本计算产品成本行数
        public const string CostAlloResultRecCount = "25";
        //投入产量行数
        public const string ProOrderInfoCount = "26";
        //成本计算本期生产发生物料行数
        public const string CostMaterialCount = "27";
        //成本计算本期生产发生费用行数
        public const string CostCalExpenseCount = "28";
    }
}
