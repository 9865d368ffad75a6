/*
 * Defines the summary balance record and a dimension record extended with accounting data.
 * BalanceSumInfo is tagged with an accounting table and a stock table and maps most of its
 * quantities and amounts to columns through BalanceField metadata. It uses DimensionId together
 * with EntryId as its primary key, and AcctgDimeEntryId is the one mapped field that names only
 * the stock flag. It owns three lazily created child dictionaries: detail BalanceInfo rows, nested
 * BalanceSumInfo records and ExpenseBalanceSumInfo rows. Its GetRowCount walks them to total the
 * rows the whole tree represents. AcctgDimensionInfo extends DimensionInfo with processing IDs,
 * valuation and price data, and lazily created dictionaries of expense amounts and stock
 * dimensions.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using IxbeNo.FIN.Core.Attributes;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.Core.Object.Acctg
{
    /// <summary>汇总余额信息类</summary>
    [Serializable]
    [BalanceEntity(AcctgTableName = "T_HS_BALANCE", StockTableName = "T_HS_INIVBALANCE")]
    public class BalanceSumInfo : IBalanceInfo
    {
        /// <summary>汇总</summary>
        /// <param name="dimeEntryId"></param>
        /// <param name="acctgId"></param>
        /// <param name="dimensionId"></param>
        public BalanceSumInfo(long dimeEntryId, long acctgId, long dimensionId)
        {
            // Sets DimeEntryId, AcctgId and DimensionId. EntryId, the second half of the primary
            // key, is not a constructor argument and stays zero until assigned. All quantities and
            // amounts start at zero, and EndInitKey and ValuationMethod start as null.
            this.DimeEntryId = dimeEntryId;
            this.AcctgId = acctgId;
            this.DimensionId = dimensionId;
        }

        /// <summary>
        /// 成本域ID（核算维度的成本域）
        /// </summary>
        [BalanceField(DBFieldKey = "FDIMENSIONID", PrimaryKey = true, ParamDBType = KDDbType.Int64,
                       OrmKey = "@DimensionId", StockField = true, AcctgField = true)]
        public long DimensionId { get; set; }

        /// <summary>
        /// 参照FENTRY表(表名+FENTRY)的内码
        /// </summary>
        [BalanceField(DBFieldKey = "FENTRYID", PrimaryKey = true, ParamDBType = KDDbType.Int64,
                       OrmKey = "@EntryId", StockField = true, AcctgField = true)]
        public long EntryId { get; set; }

        /// <summary>
        /// 核算维度（供应链的核算维度ID）
        /// </summary>
        [BalanceField(DBFieldKey = "FID", ParamDBType = KDDbType.Int64,
                       OrmKey = "@AcctgId", StockField = true, AcctgField = true)]
        public long AcctgId { get; set; }

        /// <summary>
        /// 期初日之前的余额是否启用，汇总余额表，FENDINITKEY=核算维度+FACCTGDIMEENTRYID
        /// </summary>
        [BalanceField(DBFieldKey = "FENDINITKEY", ParamDBType = KDDbType.String,
                       OrmKey = "@EndInitKey", StockField = true, AcctgField = true)]
        public string EndInitKey { get; set; }

        /// <summary>
        /// 核算维度行号，核算维度汇总时的ID，如核算维度全勾和部分勾选的
        /// </summary>
        [BalanceField(DBFieldKey = "FDIMEENTRYID", ParamDBType = KDDbType.Int64,
                       OrmKey = "@DimeEntryId", StockField = true, AcctgField = true)]
        public long DimeEntryId { get; set; }

        /// <summary>
        /// 核算维度汇总行号，存货核算的核算维度行号依赖，如出入库维度，计量单位，单价等，
        /// A:供应链出入库维度   B:核算维度
        /// </summary>
        [BalanceField(DBFieldKey = "FACCTGDIMEENTRYID", ParamDBType = KDDbType.Int64,
                        OrmKey = "@AcctgDimeEntryId", StockField = true)]
        public long AcctgDimeEntryId { get; set; }

        /// <summary>
        /// 本期已出库数量(如费用额度完工的数量非存货入库单上的数量）
        /// </summary>
        [BalanceField(DBFieldKey = "FOUTSTOCKQTY", ParamDBType = KDDbType.Decimal,
                       OrmKey = "@OutStockQty", StockField = true, AcctgField = true)]
        public decimal OutStockQty { get; set; }

        /// <summary>
        /// 期初数量
        /// </summary>
        [BalanceField(DBFieldKey = "FQTY", ParamDBType = KDDbType.Decimal,
                       OrmKey = "@Qty", StockField = true, AcctgField = true)]
        public decimal Qty { get; set; }

        /// <summary>
        /// 期初金额
        /// </summary>
        [BalanceField(DBFieldKey = "FAMOUNT", ParamDBType = KDDbType.Decimal,
                       OrmKey = "@Amount", StockField = true, AcctgField = true)]
        public decimal Amount { get; set; }

        /// <summary>
        /// 本年累计入库金额
        /// </summary>
        [BalanceField(DBFieldKey = "FYEARSUMAMOUNT", ParamDBType = KDDbType.Decimal,
                       OrmKey = "@YearSumAmount", StockField = true, AcctgField = true)]
        public decimal YearSumAmount { get; set; }

        /// <summary>
        /// 本年累计入库数量
        /// </summary>
        [BalanceField(DBFieldKey = "FYEARSUMQTY", ParamDBType = KDDbType.Decimal,
                       OrmKey = "@YearSumQty", StockField = true, AcctgField = true)]
        public decimal YearSumQty { get; set; }

        /// <summary>
        /// 本年累计出库数量
        /// </summary>
        [BalanceField(DBFieldKey = "FYEAROUTSUMQTY", ParamDBType = KDDbType.Decimal,
                       OrmKey = "@YearOutSumQty", StockField = true, AcctgField = true)]
        public decimal YearOutSumQty { get; set; }

        /// <summary>
        /// 本年累计出库金额
        /// </summary>
        [BalanceField(DBFieldKey = "FYEAROUTSUMAMOUNT", ParamDBType = KDDbType.Decimal,
                       OrmKey = "@YearOutSumAmount", StockField = true, AcctgField = true)]
        public decimal YearOutSumAmount { get; set; }

        /// <summary>
        /// 本期入库数量
        /// </summary>
        [BalanceField(DBFieldKey = "FCURRENTINQTY", ParamDBType = KDDbType.Decimal,
                       OrmKey = "@CurrentInQty", StockField = true, AcctgField = true)]
        public decimal CurrentInQty { get; set; }

        /// <summary>
        /// 本期入库金额
        /// </summary>
        [BalanceField(DBFieldKey = "FCURRENTINAMOUNT", ParamDBType = KDDbType.Decimal,
                       OrmKey = "@CurrentInAmount", StockField = true, AcctgField = true)]
        public decimal CurrentInAmount { get; set; }

        /// <summary>
        /// 本期出库数量
        /// </summary>
        [BalanceField(DBFieldKey = "FCURRENTOUTQTY", ParamDBType = KDDbType.Decimal,
                       OrmKey = "@CurrentOutQty", StockField = true, AcctgField = true)]
        public decimal CurrentOutQty { get; set; }

        /// <summary>
        /// 本期出库金额
        /// </summary>
        [BalanceField(DBFieldKey = "FCURRENTOUTAMOUNT", ParamDBType = KDDbType.Decimal,
                       OrmKey = "@CurrentOutAmount", StockField = true, AcctgField = true)]
        public decimal CurrentOutAmount { get; set; }

        /// <summary>
        /// 期初调整金额
        /// </summary>
        [BalanceField(DBFieldKey = "FBEGINADJAMOUNT", ParamDBType = KDDbType.Decimal,
                       OrmKey = "@BeginAdjAmount", StockField = true, AcctgField = true)]
        public decimal BeginAdjAmount { get; set; }

        /// <summary>存货计价方式</summary>
        public string ValuationMethod { get; set; }

        /// <summary>
        /// 余额集合
        /// </summary>
        private Dictionary<long, BalanceInfo> _balanceInfos;
        /// <summary>
        /// Detail rows under this summary, keyed by a long ID. Like the other collections here, the
        /// getter creates an empty dictionary when the field is null, so reads never see null.
        /// </summary>
        public Dictionary<long, BalanceInfo> BalanceInfos
        {
            get
            {
                if (this._balanceInfos == null)
                {
                    _balanceInfos = new Dictionary<long, BalanceInfo>();
                }
                return _balanceInfos;
            }
            // The setter stores the given reference as is, so later changes made through that
            // dictionary show up here. Null is accepted and is replaced on the next read.
            set { _balanceInfos = value; }
        }


        /// <summary>
        /// 存货汇总信息
        /// </summary>
        private Dictionary<long, BalanceSumInfo> _stockBalanceSumInfos;
        /// <summary>
        /// Nested summary records of the same type, so a summary can hold a tree of summaries;
        /// GetRowCount recurses into each one.
        /// </summary>
        public Dictionary<long, BalanceSumInfo> StockBalanceSumInfos
        {
            get
            {
                if (this._stockBalanceSumInfos == null)
                {
                    _stockBalanceSumInfos = new Dictionary<long, BalanceSumInfo>();
                }
                return _stockBalanceSumInfos;
            }
            set { _stockBalanceSumInfos = value; }
        }

        /// <summary>
        /// 费用额度余额信息
        /// </summary>
        private Dictionary<long, ExpenseBalanceSumInfo> _expenseInfos;
        /// <summary>
        /// Expense summary rows for this record; each counts as exactly one row in GetRowCount.
        /// </summary>
        public Dictionary<long, ExpenseBalanceSumInfo> ExpenseInfos
        {
            get
            {
                if (this._expenseInfos == null)
                {
                    _expenseInfos = new Dictionary<long, ExpenseBalanceSumInfo>();
                }
                return _expenseInfos;
            }
            set { _expenseInfos = value; }
        }

        /// <summary>
        /// 所属组织分配出库数量，即该条核算维度所在货主组织收到其它组织分配过来的数量相关余额金额
        /// 只在核算维度余额表中保存且只与核算维度余额表相关
        /// 取存货档所属货主组织的分配出库数量(供存货跨期出库时核算维度余额的取值上限，多维度时为该字段值*各个核算维度出库比例)
        /// </summary>
        public decimal InOrgAllotOutStockQty { get; set; }

        /// <summary>
        /// 分配入数量
        /// </summary>
        public decimal InOrgAllotInStockQty { get; set; }

        /// <summary>
        /// 返回行数
        /// </summary>
        public int GetRowCount()
        {
            // Starts at 1 for this summary row itself, then adds each child's count. Reading the
            // three collection properties here creates any dictionaries that were still null.
            int Count = 1;
            foreach (KeyValuePair<long, BalanceInfo> item in BalanceInfos)
            {
                // Each detail row contributes 1 plus its expense entries, so a detail with two
                // expenses adds 3.
                Count += item.Value.GetRowCount();
            }
            foreach (KeyValuePair<long, BalanceSumInfo> item in StockBalanceSumInfos)
            {
                // Recursive call: a nested summary adds its whole subtree, computed by this same
                // method.
                Count += item.Value.GetRowCount();
            }
            // Expense summary rows always count as one, so their Count is added directly. For
            // example, two details with one and zero expenses (2 + 1 = 3), one nested summary with
            // no children (1) and two expense rows (2) give 1 + 3 + 1 + 2 = 7.
            return Count + ExpenseInfos.Count;
        }

    }

    /// <summary>会计核算维度信息</summary>
    [Serializable]
    public class AcctgDimensionInfo : DimensionInfo
    {
        /// <summary>处理分录内码</summary>
        public long ProcessEntryId { get; set; }


        /// <summary>库存处理分录内码</summary>
        public long DimeEntryId { get; set; }

        /// <summary>必须同级类型</summary>
        public long MustsameLevel { get; set; }

        /// <summary>批号</summary>
        public string LotNumber { get; set; }

        /// <summary>存货计价方式</summary>
        public string ValuationMethod { get; set; }

        /// <summary>核算范围（存货档案 存货类别 仓库 货主）</summary>
        public long AcctgRangeId { get; set; }

        /// <summary>单价，当不存在期初余额表，但是需要作零出库时</summary>
        public decimal Price { get; set; }

        /// <summary>物料所属物料组ID</summary>
        public long MaterialGroup { get; set; }

        /// <summary>费用额度已出库</summary>
        public int OutStockLevel { get; set; }

        /// <summary>费用额度</summary>
        private Dictionary<long, decimal> _expenseDatas;
        /// <summary>
        /// Expense amounts keyed by a long ID, created on first read like the collections above, so
        /// callers can add or look up values without a null check. Assigning null is undone by the
        /// next read.
        /// </summary>
        public Dictionary<long, decimal> ExpenseDatas
        {
            get
            {
                if (this._expenseDatas == null)
                {
                    _expenseDatas = new Dictionary<long, decimal>();
                }
                return _expenseDatas;
            }
            set { _expenseDatas = value; }
        }

        /// <summary>
        /// Plain string kept beside ExpenseDatas with no mapping attribute; nothing in this class
        /// links its value to the dictionary's contents.
        /// </summary>
        public string ExpenseDataSource { get; set; }
        /// <summary>费用额度</summary>
        private Dictionary<long, decimal> _outReturnExpenseDatas;
        /// <summary>
        /// A second expense-amount dictionary, separate from ExpenseDatas and created lazily in the
        /// same way. The two share an instance only if a caller assigns the same dictionary to
        /// both.
        /// </summary>
        public Dictionary<long, decimal> OutReturnExpenseDatas
        {
            get
            {
                if (this._outReturnExpenseDatas == null)
                {
                    _outReturnExpenseDatas = new Dictionary<long, decimal>();
                }
                return _outReturnExpenseDatas;
            }
            set { _outReturnExpenseDatas = value; }
        }

        /// <summary>
        /// Paired with OutReturnExpenseDatas the same way ExpenseDataSource sits beside
        /// ExpenseDatas, with no logic here tying the two together.
        /// </summary>
        public string OutReturnExpenseDataSource { get; set; }

        /// <summary>
        /// 存货维度信息
        /// </summary>
        private Dictionary<long, StockDimensionInfo> _stockDimeInfos;
        /// <summary>
        /// Stock dimensions keyed by a long ID, also created on first read so the getter never
        /// yields null; the setter stores the caller's dictionary reference.
        /// </summary>
        public Dictionary<long, StockDimensionInfo> StockDimeInfos
        {
            get
            {
                if (this._stockDimeInfos == null)
                {
                    _stockDimeInfos = new Dictionary<long, StockDimensionInfo>();
                }
                return _stockDimeInfos;
            }
            set { _stockDimeInfos = value; }
        }
    }
}
