// Enums and constants that only 052's reports name, unqualified and in no file of the tree (their assembly is unknown;
// 052 is the lowest layer that uses them). Values are taken from the literals that the same reports write beside them.
namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 存货收发明细表的行类型（FROWTYPE），取值与 InOutStockDetailService 各段写入的数字一致
    /// </summary>
    public enum EInOutStockRow
    {
        /// <summary>期初结存（FINOUTKEY 1, FROWTYPE 1）</summary>
        BeginOfPeriod_amount = 1,
        /// <summary>期初调整（跨期调整）</summary>
        BeginOfPeriod_adjust = 2,
        /// <summary>成本调整（业务调整）</summary>
        CostAdjust = 5,
        /// <summary>期末调整</summary>
        EndOfPeriod_adjust = 6,
        /// <summary>本期小计（由按单本期合计汇总）</summary>
        SumCurOfMonth = 7,
        /// <summary>按单本期合计</summary>
        SumCurPeriodByBill = 8,
        /// <summary>期末结存</summary>
        EndOfPeriod_amount = 9,
        /// <summary>合计（整个区间）</summary>
        Total = 10,
        /// <summary>本年累计</summary>
        SumCurOfYear = 11,
        /// <summary>本年汇总（中间行，不显示）</summary>
        CostAllAmount = 12,
        /// <summary>按费用项目的本年汇总（中间行，不显示）</summary>
        CostSplit_Mateiral = 13
    }

    /// <summary>
    /// 出入库序列的出入库类型（FOUTINSTOCKTYPE）
    /// </summary>
    public enum EOutInStockType
    {
        /// <summary>成本调整生成的行（其它报表以字面值 12 排除）</summary>
        CostAdjustType = 12
    }

    /// <summary>
    /// 过滤条件的查询方式（RadioGroup：0 按期间，1 按日期）
    /// </summary>
    public enum PeriodType
    {
        Period = 0,
        Date = 1
    }

    /// <summary>
    /// 核算项目组合的查询表标识（FlexParameters 的 type：1 辅助属性，2 仓位）
    /// </summary>
    public static class FlexGroupType
    {
        public const int AuxPropFlex = 1;
        public const int FlexPosition = 2;
    }

    /// <summary>
    /// 核算项目组合类别（FlexParameters 的 type）
    /// </summary>
    public enum FlexInfoEnum
    {
        AuxProp = 1,
        StockLoc = 2
    }

    /// <summary>
    /// 核算过程数据类型（FCALDATATYPE）
    /// </summary>
    public enum HS_CalDataType
    {
        /// <summary>调整（取排序号时以字面值 '6' 排除的行）</summary>
        Adjust = 6
    }

    /// <summary>
    /// 存货核算报表用到的表名
    /// </summary>
    public static class HSConst
    {
        public const string T_HS_OutInStockSeq = "T_HS_OutInStockSeq";
        public const string T_HS_Expenses = "T_HS_Expenses";
        public const string T_BD_EXPENSE = "T_BD_EXPENSE";
        public const string T_BD_EXPENSE_L = "T_BD_EXPENSE_L";
        public const string T_BD_STOCK = "T_BD_STOCK";
    }
}
