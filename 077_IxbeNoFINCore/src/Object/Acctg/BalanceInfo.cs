/*
 * Defines three serializable balance records that implement IBalanceInfo: a detail row, an expense
 * row under a detail, and an expense summary row. Each class is tagged with two table names, one
 * for the accounting table and one for the stock table. Most properties carry BalanceField
 * metadata giving a column name, a KDDbType, a parameter key and flags for the stock and
 * accounting tables. Properties without that attribute hold working values only. The detail row
 * owns a dictionary of expense rows, and GetRowCount on each record reports how many rows it
 * stands for: the detail counts itself plus its expense rows. Constructors set the identifying
 * IDs, while other mapped keys such as DetailId start at zero until assigned.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using IxbeNo.FIN.Core.Attributes;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.Core.Object.Acctg
{
    /// <summary>余额信息类</summary>
    [Serializable]
    [BalanceEntity(AcctgTableName = "T_HS_BALANCEENTRY", StockTableName = "T_HS_INIVBALANCEENTRY")]
    public class BalanceInfo : IBalanceInfo
    {
        /// <summary>余额信息类</summary>
        /// <param name="seqEntryId"></param>
        /// <param name="acctgId"></param>
        /// <param name="dimensionId"></param>
        public BalanceInfo(long seqEntryId, long acctgId, long dimensionId)
        {
            // Only the three keys passed in are set here. EntryId and DetailId, the latter flagged
            // as the primary key, stay zero, and every amount and quantity starts at zero until
            // filled in.
            this.SeqEntryId = seqEntryId;
            this.AcctgId = acctgId;
            this.DimensionId = dimensionId;
        }


        /// <summary>
        /// 成本域ID
        /// </summary>
        [BalanceField(DBFieldKey = "FDIMENSIONID", ParamDBType = KDDbType.Int64, OrmKey = "@DimensionId", StockField = true, AcctgField = true)]
        public long DimensionId { get; set; }

        /// <summary>
        /// 核算领域余额明细分录内码
        /// </summary>
        [BalanceField(DBFieldKey = "FENTRYID", ParamDBType = KDDbType.Int64, OrmKey = "@EntryId", StockField = true, AcctgField = true)]
        public long EntryId { get; set; }

        /// <summary>
        /// 核算领域余额明细分录内码
        /// </summary>
        [BalanceField(DBFieldKey = "FDETAILID", ParamDBType = KDDbType.Int64, OrmKey = "@DetailId", PrimaryKey = true, StockField = true, AcctgField = true)]
        public long DetailId { get; set; }

        /// <summary>
        /// 核算维度ID
        /// </summary>
        [BalanceField(DBFieldKey = "FACCTGID", ParamDBType = KDDbType.Int64, OrmKey = "@AcctgId", StockField = true, AcctgField = true)]
        public long AcctgId { get; set; }
        /// <summary>
        /// 库存处理分录内码
        /// </summary>
        [BalanceField(DBFieldKey = "FSEQENTRYID", ParamDBType = KDDbType.Int64, OrmKey = "@SeqEntryId", StockField = true, AcctgField = true)]
        public long SeqEntryId { get; set; }

        /// <summary>
        /// 期初数量
        /// </summary>
        [BalanceField(DBFieldKey = "FQTY", ParamDBType = KDDbType.Decimal, OrmKey = "@Qty", StockField = true, AcctgField = true)]
        public decimal Qty { get; set; }

        /// <summary>
        /// 期初金额
        /// </summary>
        [BalanceField(DBFieldKey = "FAMOUNT", ParamDBType = KDDbType.Decimal, OrmKey = "@Amount", StockField = true, AcctgField = true)]
        public decimal Amount { get; set; }

        /// <summary>
        /// 期初调整金额
        /// </summary>
        [BalanceField(DBFieldKey = "FBEGINADJAMOUNT", ParamDBType = KDDbType.Decimal, OrmKey = "@BeginAdjAmount", StockField = true, AcctgField = true)]
        public decimal BeginAdjAmount { get; set; }

        /// <summary>
        /// 占用库存数量
        /// </summary>
        public decimal OccupyQty { get; set; }

        /// <summary>
        /// 已关闭数量
        /// </summary>
        public decimal SourceBillQty { get; set; }

        /// <summary>
        /// 原单编码
        /// </summary>
        public string SourceBillNo { get; set; }

        /// <summary>
        /// 数量保留几位小数
        /// </summary>
        public int QtyAccuracy { get; set; }
        /// <summary>
        /// 库存期初数量
        /// </summary>
        public decimal StockQty { get; set; }
        /// <summary>
        /// 库存期初金额
        /// </summary>
        public decimal StockAmount { get; set; }
        /// <summary>
        /// 是否期初信息
        /// </summary>
        public bool IsBeginInfo { get; set; }

        /// <summary>
        /// 使用程序控制是否进入工序领料处理自动调整处理表
        /// </summary>
        public bool OhterCallUpdateProcess { get; set; }

        /// <summary>
        /// 费用信息集合
        /// </summary>
        private Dictionary<long, ExpenseBalanceInfo> _expenseBalanceInfos;
        /// <summary>
        /// Holds the expense rows that belong to this detail row, keyed by a long ID. The getter
        /// never returns null, so callers may add to it directly without checking first.
        /// </summary>
        public Dictionary<long, ExpenseBalanceInfo> ExpenseBalanceInfos
        {
            get
            {
                // The dictionary is created lazily on first read, including after the setter was
                // given null, so the backing field stays null until something reads the property.
                if (this._expenseBalanceInfos == null)
                {
                    _expenseBalanceInfos = new Dictionary<long, ExpenseBalanceInfo>();
                }
                return _expenseBalanceInfos;
            }
            // Assigning stores the caller's dictionary reference and replaces the whole
            // collection. Assigning null is allowed and is undone by the next read, which yields a
            // fresh empty dictionary.
            set { _expenseBalanceInfos = value; }
        }

        /// <summary>返回行数</summary>
        /// <returns></returns>
        public int GetRowCount()
        {
            // Counts this detail row once plus one row per expense entry, which matches
            // ExpenseBalanceInfo.GetRowCount returning 1 for each; for example, a detail with
            // three expense entries gives 1 + 3 = 4. Reading the property here creates the empty
            // dictionary if none existed yet.
            return 1 + this.ExpenseBalanceInfos.Count;
        }
    }

    /// <summary>余额信息类</summary>
    [Serializable]
    [BalanceEntity(AcctgTableName = "T_HS_BALANCEEXPENTRY", StockTableName = "T_HS_INIVBALANCEEXPENTRY")]
    public class ExpenseBalanceInfo : IBalanceInfo
    {
        /// <summary>余额信息类</summary>
        /// <param name="seqEntryId"></param>
        /// <param name="expenseItemId"></param>
        /// <param name="acctgId"></param>
        /// <param name="dimensionId"></param>
        public ExpenseBalanceInfo(long seqEntryId, long expenseItemId, long acctgId, long dimensionId)
        {
            // SeqEntryId can be set only here because its setter is private, so it stays fixed for
            // the life of the object. Unlike on the detail row, it carries no BalanceField mapping
            // on this class. The mapped keys SubDetailId and DetailId are left at zero for later
            // assignment.
            this.SeqEntryId = seqEntryId;
            this.ExpenseItemId = expenseItemId;
            this.AcctgId = acctgId;
            this.DimensionId = dimensionId;
        }

        /// <summary>
        /// 核算领域余额明细费用明细分录内码
        /// </summary>
        [BalanceField(DBFieldKey = "FSUBDETAILID", ParamDBType = KDDbType.Int64, OrmKey = "@SubDetailId", PrimaryKey = true, StockField = true, AcctgField = true)]
        public long SubDetailId { get; set; }

        /// <summary>
        /// 表T_HS_BALANCEENTRY的FENTRYID字段的值
        /// </summary>
        [BalanceField(DBFieldKey = "FDETAILID", ParamDBType = KDDbType.Int64, OrmKey = "@DetailId", StockField = true, AcctgField = true)]
        public long DetailId { get; set; }

        /// <summary>
        /// 核算ID
        /// </summary>
        [BalanceField(DBFieldKey = "FACCTGID", ParamDBType = KDDbType.Int64, OrmKey = "@AcctgId", StockField = true, AcctgField = true)]
        public long AcctgId { get; set; }

        /// <summary>
        /// 成本域ID
        /// </summary>
        [BalanceField(DBFieldKey = "FDIMENSIONID", ParamDBType = KDDbType.Int64, OrmKey = "@DimensionId", StockField = true, AcctgField = true)]
        public long DimensionId { get; set; }

        /// <summary>
        /// 费用额度ID
        /// </summary>
        [BalanceField(DBFieldKey = "FEXPENSESITEMID", ParamDBType = KDDbType.Int64, OrmKey = "@ExpenseItemId", StockField = true, AcctgField = true)]
        public long ExpenseItemId { get; set; }

        /// <summary>
        /// 期初金额
        /// </summary>
        [BalanceField(DBFieldKey = "FAMOUNT", ParamDBType = KDDbType.Decimal, OrmKey = "@Amount", StockField = true, AcctgField = true)]
        public decimal Amount { get; set; }

        /// <summary>
        /// 期初调整金额
        /// </summary>
        [BalanceField(DBFieldKey = "FBEGINADJAMOUNT", ParamDBType = KDDbType.Decimal, OrmKey = "@BeginAdjAmount", StockField = true, AcctgField = true)]
        public decimal BeginAdjAmount { get; set; }

        /// <summary>
        /// 库存处理分录内码
        /// </summary>
        public long SeqEntryId { get; private set; }

        /// <summary>
        /// 库存期初金额
        /// </summary>
        public decimal StockAmount { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price { get; set; }


        /// <summary>返回行数</summary>
        /// <returns></returns>
        public int GetRowCount()
        {
            // An expense row is a leaf with no child collection, so it always counts as exactly
            // one row. BalanceInfo relies on that by adding its expense dictionary's Count instead
            // of summing each entry's own count.
            return 1;
        }
    }

    /// <summary>余额信息类</summary>
    [Serializable]
    [BalanceEntity(AcctgTableName = "T_HS_BALANCEEXP", StockTableName = "T_HS_INIVBALANCEEXP")]
    public class ExpenseBalanceSumInfo : IBalanceInfo
    {
        /// <summary>余额信息类</summary>
        /// <param name="expenseItemId"></param>
        /// <param name="acctgId"></param>
        /// <param name="dimensionId"></param>
        public ExpenseBalanceSumInfo(long expenseItemId, long acctgId, long dimensionId)
        {
            // The summary row is identified by ExpenseItemId, AcctgId and DimensionId and has no
            // sequence entry ID. EntryId and the primary key DetailId stay zero until assigned,
            // and every amount starts at zero.
            this.ExpenseItemId = expenseItemId;
            this.AcctgId = acctgId;
            this.DimensionId = dimensionId;
        }

        /// <summary>
        /// 参照T_HS_BALANCEENTRY(表名+FENTRY)的内码
        /// </summary>
        [BalanceField(DBFieldKey = "FENTRYID", ParamDBType = KDDbType.Int64, OrmKey = "@EntryId", StockField = true, AcctgField = true)]
        public long EntryId { get; set; }

        /// <summary>
        /// 核算领域余额明细费用明细分录内码
        /// </summary>
        [BalanceField(DBFieldKey = "FDETAILID", ParamDBType = KDDbType.Int64, OrmKey = "@DetailId", PrimaryKey = true, StockField = true, AcctgField = true)]
        public long DetailId { get; set; }

        /// <summary>
        /// 核算维度
        /// </summary>
        [BalanceField(DBFieldKey = "FACCTGID", ParamDBType = KDDbType.Int64, OrmKey = "@AcctgId", StockField = true, AcctgField = true)]
        public long AcctgId { get; set; }

        /// <summary>
        /// 成本域ID（核算维度的成本域）
        /// </summary>
        [BalanceField(DBFieldKey = "FDIMENSIONID", ParamDBType = KDDbType.Int64, OrmKey = "@DimensionId", StockField = true, AcctgField = true)]
        public long DimensionId { get; set; }

        /// <summary>
        /// 费用额度ID
        /// </summary>
        [BalanceField(DBFieldKey = "FEXPENSESITEMID", ParamDBType = KDDbType.Int64, OrmKey = "@ExpenseItemId", StockField = true, AcctgField = true)]
        public long ExpenseItemId { get; set; }

        /// <summary>
        /// 本年累计入库金额
        /// </summary>
        [BalanceField(DBFieldKey = "FYEARSUMAMOUNT", ParamDBType = KDDbType.Decimal, OrmKey = "@YearSumAmount", StockField = true, AcctgField = true)]
        public decimal YearSumAmount { get; set; }

        /// <summary>
        /// 本年累计出库金额
        /// </summary>
        [BalanceField(DBFieldKey = "FYEAROUTSUMAMOUNT", ParamDBType = KDDbType.Decimal, OrmKey = "@YearOutSumAmount", StockField = true, AcctgField = true)]
        public decimal YearOutSumAmount { get; set; }

        /// <summary>
        /// 期初金额
        /// </summary>
        [BalanceField(DBFieldKey = "FEXPENSESAMOUNT", ParamDBType = KDDbType.Decimal, OrmKey = "@Amount", StockField = true, AcctgField = true)]
        public decimal Amount { get; set; }

        /// <summary>
        /// 本期入库金额
        /// </summary>
        [BalanceField(DBFieldKey = "FCURRENTINAMOUNT", ParamDBType = KDDbType.Decimal, OrmKey = "@CurrentInAmount", StockField = true, AcctgField = true)]
        public decimal CurrentInAmount { get; set; }

        /// <summary>
        /// 本期出库金额
        /// </summary>
        [BalanceField(DBFieldKey = "FCURRENTOUTAMOUNT", ParamDBType = KDDbType.Decimal, OrmKey = "@CurrentOutAmount", StockField = true, AcctgField = true)]
        public decimal CurrentOutAmount { get; set; }

        /// <summary>
        /// 期初调整金额
        /// </summary>
        [BalanceField(DBFieldKey = "FBEGINADJAMOUNT", ParamDBType = KDDbType.Decimal, OrmKey = "@BeginAdjAmount", StockField = true, AcctgField = true)]
        public decimal BeginAdjAmount { get; set; }


        /// <summary>返回行数</summary>
        /// <returns></returns>
        public int GetRowCount()
        {
            // Also a leaf holding only amounts, so it reports one row; BalanceSumInfo counts these
            // through ExpenseInfos.Count rather than by calling this method.
            return 1;
        }
    }
}
