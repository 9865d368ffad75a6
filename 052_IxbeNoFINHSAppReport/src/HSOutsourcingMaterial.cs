/*
 * Builds a detail report of outsourcing material issues, feeds and returns from the sequence table
 * passed in as seqTableName. BuildReportData creates a session temp table, and InsertSeqRows fills
 * it from sequence rows joined to the bill heads and master data. Three MERGE statements then copy
 * stock units, quantities, memos, stock status and the parent material number from the bill
 * entries. TransferTempTable copies the sorted rows into the report table and converts quantities
 * into the stock units. When chxExpense is set, entries are also split into one row per expense
 * item, and FISTOTAL marks the entry-level total rows. GetSummaryColumnInfo picks the FISTOTAL
 * value that summaries use and clears hasExpense, which BuildReportData reads to choose its
 * branch.
 */
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.Entity;
using Kingdee.BOS;
using IxbeNo.FIN.App.Core;
using Kingdee.BOS.Orm;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.BD;
using Kingdee.BOS.App;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using Kingdee.BOS.Core.Enums;
using IxbeNo.Core.SCM;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// Report plug-in on top of AbstractOutInStockRpt; the base class supplies the flags, digit
    /// settings, SQL templates and table helpers used throughout.
    /// </summary>
    [Description("委外发料明细表")]
    public class HSOutsourcingMaterial : AbstractOutInStockRpt
    {
        public override void Initialize()
        {
            // The base initialisation must run first so that ReportProperty and its column
            // mappings exist before the entry below is added.
            base.Initialize();
            // Registers FParentMaterialId as the default column displayed in place of FPRODUCTID.
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FPRODUCTID", "FParentMaterialId");
        }

        #region 构建数据集
        /// <summary>
        /// 重载基类方法
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override List<string> BuildFormIds(IRptParams filter)
        {
            // A non-empty list from the base class wins and is returned unchanged, so the three
            // outsourcing forms are only a fallback when the base supplies none.
            List<string> formIds = base.BuildFormIds(filter);
            if (!formIds.IsEmpty())
            {
                return formIds;
            }

            // These form ids must match the heads joined in BuildBusinessField and the three MERGE
            // updates; a form added here without a matching branch there gets no supplier, picker
            // or stock-unit data.
            formIds.Add("SUB_PickMtrl");//"领料"
            formIds.Add("SUB_FEEDMTRL");//"补料"
            formIds.Add("SUB_RETURNMTRL");//委外退料
            return formIds;
        }
        #endregion

        #region 汇总列信息
        /// <summary>
        /// 获取报表汇总列信息
        /// </summary>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // The expense-split run writes two kinds of rows: entry totals with FISTOTAL = 1 and
            // per-expense rows with FISTOTAL = 0. Summaries then read only the totals, so an
            // entry's quantity is counted once. Every other run marks all rows 0 through the temp
            // table default, so the filter keeps all of them.
            if (chxExpense && !hasExpense)
            {
                filter.SumFilter = " FISTOTAL = 1 ";
            }
            else
            {
                filter.SumFilter = " FISTOTAL = 0 ";
            }
            // Clearing the flag here affects the next read of hasExpense, including the branch
            // that BuildReportData takes.
            hasExpense = false;
            // Amount and the three quantities are plain sums. FPRICE is CUSTOMIZE because an
            // average price cannot be summed and is computed in GetSummaryColumsSQL.
            List<SummaryField> summaryFields = new List<SummaryField>();
            summaryFields.Add(new SummaryField("FAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            summaryFields.Add(new SummaryField("FQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            summaryFields.Add(new SummaryField("FStockQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            summaryFields.Add(new SummaryField("FSecStockQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            summaryFields.Add(new SummaryField("FPRICE", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.CUSTOMIZE));
            return summaryFields;
        }
        /// <summary>
        /// 得到汇总的SQL语句块
        /// </summary>
        /// <param name="summaryFields"></param>
        /// <returns></returns>
        protected override string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            StringBuilder sb = new StringBuilder();
            // Summary price is total amount over total quantity, rounded to UserPriceDigit; a zero
            // quantity total yields 0 instead of a division error. Example: rows of 100 for 3 and
            // 50 for 2 give 150 / 5 = 30. The amount is cast to decimal(28,10) before dividing so
            // the quotient keeps its decimals.
            sb.AppendFormat(" ,case Sum(FQty)    when 0 then 0 else Round(to_decimal(Sum(FAMOUNT),28,10)   /Sum(FQty),{0})    end as FPRICE ", UserPriceDigit);
            // The price expression starts with a comma, so it is appended after the base summary
            // columns.
            return base.GetSummaryColumsSQL(summaryFields) + sb.ToString();
        }

        #endregion

        /// <summary>
        /// 构建临时表
        /// </summary>
        /// <param name="seqTableName"></param>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        protected override void BuildReportData(string seqTableName, IRptParams filter, string tableName)
        {
            // The base build runs before the local temp table is created and filled.
            base.BuildReportData(seqTableName, filter, tableName);

            // The column list must contain every column that GetInsertFields, the MERGE updates
            // and BuildSelectFields refer to, or those statements fail.
            string tableMateDetail = BuildTempTableFields();

            // The session temp table gets a generated name that is returned here, so every later
            // step must use tempTable rather than the literal template name.
            string tempTable = AppServiceContext.DBService.CreateSessionTemplateTable(this.Context, "TM_HS_OUTSRCMATEDETAIL", tableMateDetail);
            // The MERGE updates and unit conversion look rows up by material, so the index is
            // created before any data is written.
            CreateIndexForTempTable("IDX_TM_HS_OUTSRCMATE_MATID", tempTable, "FMATERIALID");
            // Expense split. Total rows are inserted first with the bill amount and FISTOTAL = 1,
            // and only they are enriched by the updates. The per-expense rows are inserted
            // afterwards, so the MERGE statements never touch them. CleanExpQtyPrice then zeroes
            // their quantities and prices, leaving only the allocated amount.
            if (chxExpense && !hasExpense)
            {
                #region expense
                //插入基础数据
                InsertSeqRows(seqTableName, filter, tempTable, true);
                //更新其他字段的值
                UpdateOtherFields(tempTable, filter);
                //包裹辅助属性
                UpdateFlexItem(tempTable);
                // The voucher update runs before the second insert, so it too reaches only the
                // total rows.
                UpdateVoucherVchGroupNo(filter, tempTable);
                InsertSeqRows(seqTableName, filter, tempTable, false);

                // Must run after the second insert; total rows hold FEXPENSEID ' ' and are
                // excluded by the cleaning condition.
                CleanExpQtyPrice(tempTable);
                #endregion
            }
            else
            {
                // With chxExpense set and hasExpense already true, this insert still uses the
                // per-expense joins but writes no total rows and skips all enrichment. Otherwise
                // it writes one plain row per sequence entry.
                InsertSeqRows(seqTableName, filter, tempTable, false);
                // Enrichment is skipped when hasExpense is true, leaving stock units, memo and
                // parent material empty in that run.
                if (!hasExpense)
                {
                    //更新其他字段的值
                    UpdateOtherFields(tempTable, filter);
                    //包裹辅助属性
                    UpdateFlexItem(tempTable);
                    UpdateVoucherVchGroupNo(filter, tempTable);
                }

            }

            //将临时表数据合计写入报表临时表
            TransferTempTable(tempTable, filter, tableName);

            // The session table is only needed until its rows have been copied into tableName.
            AppServiceContext.DBService.DropSessionTemplateTable(this.Context, tempTable);//删除临时表
        }

        #region 将临时表数据合计统一写入报表临时表
        /// <summary>
        /// 转移临时表
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        private void TransferTempTable(string tempTable, IRptParams filter, string tableName)
        {
            // Rows are ordered by date, bill, material and entry sequence, and FISTOTAL desc
            // places an entry's total row before its expense rows. Example with chxExpense: "
            // FBillDate asc,FBILLNO asc, FMaterialNumber asc  ,FBillSeq asc,FISTOTAL desc
            // ,FExpenseID asc".
            string sortString = string.Format(" FBillDate asc,FBILLNO asc, FMaterialNumber asc  ,FBillSeq asc,FISTOTAL desc {0}",chxExpense?" ,FExpenseID asc":"");
            StringBuilder tableSql = new StringBuilder();
            // The sort string is formatted into KSQL_SEQ, which is placed after the field list.
            // SELECT INTO creates tableName from the temp table, so its columns are exactly those
            // chosen by BuildSelectFields plus that expression.
            tableSql.AppendFormat(" SELECT {0} {1} INTO {2} ", BuildSelectFields(), string.Format(KSQL_SEQ, sortString), tableName);
            tableSql.AppendFormat(" FROM {0} ", tempTable);
            AppServiceContext.DBService.Execute(this.Context, tableSql.ToString());
            //单位换算  
            HSRptCommonfunction.UnitConvert(this.Context, tableName, "FUnitId", "FStockUnitId", "FQty", "FStockQty", "FStockPrice", "FMATERIALID");
            HSRptCommonfunction.UnitConvert(this.Context, tableName, "FUnitId", "FSecStockUnitId", "FQty", "FSecStockQty", "FSecStockPrice", "FMATERIALID");
        }

        /// <summary>
        /// 更新其他字段的值
        /// </summary>
        /// <param name="SUBTable"></param>
        private void UpdateOtherFields(string SUBTable, IRptParams filter)
        {
            // Each MERGE only matches rows whose FBillFormId equals its own bill's form id, so the
            // three updates touch disjoint rows and their order does not matter.
            UpdateSUBPickMtrl(SUBTable);//更新委外领料
            UpdateSUBFEEDMTRL(SUBTable);//更新委外补料
            UpdateSUBRETURNMTRL(SUBTable);//更新委外退料
        }
        /// <summary>
        /// 更新委外领料
        /// </summary>
        /// <param name="SUBTable"></param>
        private void UpdateSUBPickMtrl(string SUBTable)
        {
            StringBuilder strSql = new StringBuilder();

            // The temp table is both the MERGE target and, as M0 inside the source query, a filter
            // that limits the source to entries already in the report.
            strSql.AppendFormat(" MERGE INTO {0} U0 USING", SUBTable);

            // Picking: stock and secondary quantities come from the actual-quantity columns of the
            // entry table B. Missing memo, unit or status names become a single space.
            strSql.AppendLine("(select distinct ISNULL(MAL.FNUMBER,' ') as FParentMaterialId,A.FID,A.FBILLNO,B.FENTRYID,ISNULL(L.FMEMO,' ') AS FMEMO, ISNULL(D.FNAME,' ') AS FStockUnitName,B.FSTOCKUNITID,B.FSTOCKACTUALQTY AS FStockQty,ISNULL(E.FNAME,' ') AS FSecStockUnitName,");
            strSql.AppendLine(" B.FSECUNITID as FSecStockUnitId,B.FSECACTUALQTY AS FSecStockQty,ISNULL(H.FNAME,' ') AS FStockStatus,");
            // A unit missing from T_BD_UNIT falls back to a precision of 10, which matches the
            // placeholder written by InsertSeqRows.
            strSql.AppendLine(" ISNULL(UN1.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(UN2.FPRECISION,10) AS FSECSTOCKPRECISION");
            strSql.AppendLine(" from T_SUB_PICKMTRL A");
            strSql.AppendLine(" INNER JOIN T_SUB_PICKMTRLDATA B ON B.FID=A.FID");
            strSql.AppendLine(" INNER JOIN T_SUB_PICKMTRLDATA_A C ON C.FENTRYID=B.FENTRYID");


            // Joining on form id keeps feed or return entries that share an FID or entry id with a
            // picking entry out of this update.
            strSql.AppendFormat(" INNER JOIN {0} M0 ON M0.FBILLENTRYID=B.FENTRYID AND M0.FBILLID=A.FID AND M0.FBillFormId=A.FFORMID", SUBTable);
            // Inner join: an entry whose parent material is not in T_BD_MATERIAL produces no
            // source row, and its report row keeps the values from the insert.
            strSql.AppendFormat(" INNER JOIN T_BD_MATERIAL MAL ON MAL.FMATERIALID=C.FParentMaterialId ");
            strSql.AppendFormat(" LEFT JOIN T_SUB_PICKMTRLDATA_L L ON L.FENTRYID=B.FENTRYID AND  L.FLOCALEID = {0} ", Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN T_BD_UNIT_L D ON D.FUNITID=B.FSTOCKUNITID AND  D.FLOCALEID = {0} ", Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN T_BD_UNIT_L E ON E.FUNITID=B.FSECUNITID AND E.FLOCALEID={0} ", Context.UserLocale.LCID);
            strSql.AppendLine(" LEFT JOIN T_BD_UNIT UN1 ON UN1.FUNITID = B.FSTOCKUNITID  ");
            strSql.AppendLine(" LEFT JOIN T_BD_UNIT UN2 ON UN2.FUNITID = B.FSECUNITID  ");
            strSql.AppendFormat(" LEFT JOIN T_BD_STOCKSTATUS_L H ON H.FSTOCKSTATUSID=B.FSTOCKSTATUSID AND H.FLOCALEID={0} ", Context.UserLocale.LCID);

            // Rows match on entry id, bill id and bill number together. DISTINCT collapses the
            // duplicate source rows that the M0 join creates when an entry appears in several temp
            // rows, because MERGE cannot update one target row from several source rows.
            strSql.AppendLine(") U1 ON (U0.FBILLENTRYID=U1.FENTRYID AND U0.FBILLID=U1.FID AND U0.FBILLNO=U1.FBILLNO)");

            strSql.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            strSql.AppendLine(" U0.FMemo=U1.FMEMO,");
            strSql.AppendLine(" U0.FStockUnitId=U1.FStockUnitId,");
            strSql.AppendLine(" U0.FSecStockUnitId=U1.FSecStockUnitId,");
            strSql.AppendLine(" U0.FStockUnitName=U1.FStockUnitName,");
            strSql.AppendLine(" U0.FSecStockUnitName=U1.FSecStockUnitName,");
            strSql.AppendLine(" U0.FStockQty=U1.FStockQty,");
            strSql.AppendLine(" U0.FSecStockQty=U1.FSecStockQty,");
            strSql.AppendLine(" U0.FStockStatuS=U1.FStockStatus,");
            // Precision columns replace the fixed 10 written at insert with each unit's own
            // precision.
            strSql.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION,");
            strSql.AppendLine(" U0.FParentMaterialId=U1.FParentMaterialId");

            AppServiceContext.DBService.Execute(Context, strSql.ToString());
        }
        /// <summary>
        /// 更新委外补料
        /// </summary>
        /// <param name="SUBTable"></param>
        private void UpdateSUBFEEDMTRL(string SUBTable)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.AppendFormat(" MERGE INTO {0} U0 USING", SUBTable);

            // Feeding: unlike picking, unit ids and actual quantities come from the _Q table C
            // rather than the entry table B, while stock status is still taken from B.
            strSql.AppendLine("(select distinct ISNULL(MAL.FNUMBER,' ') as FParentMaterialId,A.FID,A.FBILLNO,B.FENTRYID,ISNULL(L.FMEMO,' ') AS FMEMO, ISNULL(D.FNAME,' ') AS FStockUnitName,C.FSTOCKUNITID,C.FSTOCKACTUALQTY AS FStockQty,ISNULL(E.FNAME,' ') AS FSecStockUnitName,");
            strSql.AppendLine(" C.FSECUNITID as FSecStockUnitId,C.FSECACTUALQTY AS FSecStockQty,ISNULL(H.FNAME,' ') AS FStockStatuS,");
            strSql.AppendLine(" ISNULL(UN1.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(UN2.FPRECISION,10) AS FSECSTOCKPRECISION");
            strSql.AppendLine(" from T_SUB_FEEDMTRL A");
            strSql.AppendLine(" INNER JOIN T_SUB_FEEDMTRLENTRY B ON B.FID=A.FID");
            // The parent material is also read from C, so a feed entry without a row in
            // T_SUB_FEEDMTRLENTRY_Q gets no update.
            strSql.AppendLine(" INNER JOIN T_SUB_FEEDMTRLENTRY_Q C ON C.FENTRYID=B.FENTRYID");

            strSql.AppendFormat(" LEFT JOIN T_SUB_FEEDMTRLENTRY_L L ON L.FENTRYID=B.FENTRYID  AND L.FLOCALEID={0}", Context.UserLocale.LCID);

            strSql.AppendFormat(" INNER JOIN {0} M0 ON M0.FBILLENTRYID=B.FENTRYID AND M0.FBILLID=A.FID AND M0.FBillFormId=A.FFORMID", SUBTable);
            strSql.AppendFormat(" INNER JOIN T_BD_MATERIAL MAL ON MAL.FMATERIALID=C.FParentMaterialId ");
            strSql.AppendFormat(" LEFT JOIN T_BD_UNIT_L D ON D.FUNITID=C.FSTOCKUNITID AND  D.FLOCALEID = {0} ", Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN T_BD_UNIT_L E ON E.FUNITID=C.FSECUNITID AND E.FLOCALEID={0} ", Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN T_BD_STOCKSTATUS_L H ON H.FSTOCKSTATUSID=B.FSTOCKSTATUSID AND H.FLOCALEID={0} ", Context.UserLocale.LCID);
            strSql.AppendLine(" LEFT JOIN T_BD_UNIT UN1 ON UN1.FUNITID = C.FSTOCKUNITID  ");
            strSql.AppendLine(" LEFT JOIN T_BD_UNIT UN2 ON UN2.FUNITID = C.FSECUNITID  ");

            strSql.AppendLine(" ) U1 ON (U0.FBILLENTRYID=U1.FENTRYID AND U0.FBILLID=U1.FID AND U0.FBILLNO=U1.FBILLNO)");

            strSql.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            strSql.AppendLine(" U0.FMemo=U1.FMEMO,");
            strSql.AppendLine(" U0.FStockUnitId=U1.FStockUnitId,");
            strSql.AppendLine(" U0.FStockUnitName=U1.FStockUnitName,");
            strSql.AppendLine(" U0.FSecStockUnitName=U1.FSecStockUnitName,");
            strSql.AppendLine(" U0.FStockQty=U1.FStockQty,");
            strSql.AppendLine(" U0.FSecStockQty=U1.FSecStockQty,");
            strSql.AppendLine(" U0.FSecStockUnitId=U1.FSecStockUnitId,");
            strSql.AppendLine(" U0.FStockStatuS=U1.FStockStatuS,");
            strSql.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION,");
            strSql.AppendLine(" U0.FParentMaterialId=U1.FParentMaterialId");

            AppServiceContext.DBService.Execute(Context, strSql.ToString());
        }
        /// <summary>
        /// 更新委外退料
        /// </summary>
        /// <param name="SUBTable"></param>
        private void UpdateSUBRETURNMTRL(string SUBTable)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.AppendFormat(" MERGE INTO {0} U0 USING", SUBTable);


            // Returns are negated so they reduce issued quantities. Example: 5 returned stock
            // units are stored as -5, and a secondary quantity of 2 as -2. Unlike the other two
            // bills, the plain FSTOCKQTY and FSECQTY columns are read.
            strSql.AppendLine("(select distinct ISNULL(MAL.FNUMBER,' ') as FParentMaterialId,A.FID,A.FBILLNO,B.FENTRYID,ISNULL(L.FMEMO,' ') AS FMEMO, ISNULL(D.FNAME,' ') AS FStockUnitName,B.FSTOCKUNITID,-1*B.FSTOCKQTY AS FStockQty,ISNULL(E.FNAME,' ') AS FSecStockUnitName, ");
            strSql.AppendLine(" B.FSECUNITID as FSecStockUnitId , -1*B.FSECQTY AS FSecStockQty,ISNULL(H.FNAME,' ') AS FStockStatuS, ");
            strSql.AppendLine(" ISNULL(UN1.FPRECISION,10) AS FSTOCKPRECISION,ISNULL(UN2.FPRECISION,10) AS FSECSTOCKPRECISION");
            strSql.AppendLine(" from T_SUB_RETURNMTRL A ");
            strSql.AppendLine(" INNER JOIN T_SUB_RETURNMTRLENTRY B ON B.FID=A.FID ");
            strSql.AppendLine(" INNER JOIN T_SUB_RETURNMTRLENTRY_A C ON C.FENTRYID=B.FENTRYID ");

            strSql.AppendFormat(" INNER JOIN {0} M0 ON M0.FBILLENTRYID=B.FENTRYID AND M0.FBILLID=A.FID AND M0.FBillFormId=A.FFORMID", SUBTable);
            strSql.AppendFormat(" LEFT JOIN T_SUB_RETURNMTRLENTRY_L L ON L.FENTRYID=B.FENTRYID  AND  L.FLOCALEID =  {0} ", Context.UserLocale.LCID);

            strSql.AppendFormat(" INNER JOIN T_BD_MATERIAL MAL ON MAL.FMATERIALID=C.FParentMaterialId ");
            strSql.AppendFormat(" LEFT JOIN T_BD_UNIT_L D ON D.FUNITID=B.FSTOCKUNITID AND  D.FLOCALEID =  {0} ", Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN T_BD_UNIT_L E ON E.FUNITID=B.FSECUNITID AND E.FLOCALEID= {0} ", Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN T_BD_STOCKSTATUS_L H ON H.FSTOCKSTATUSID=B.FSTOCKSTATUSID AND H.FLOCALEID= {0} ", Context.UserLocale.LCID);
            strSql.AppendLine(" LEFT JOIN T_BD_UNIT UN1 ON UN1.FUNITID = B.FSTOCKUNITID  ");
            strSql.AppendLine(" LEFT JOIN T_BD_UNIT UN2 ON UN2.FUNITID = B.FSECUNITID  ");

            strSql.AppendLine(" ) U1 ON (U0.FBILLENTRYID=U1.FENTRYID AND U0.FBILLID=U1.FID AND U0.FBILLNO=U1.FBILLNO)");

            strSql.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            strSql.AppendLine(" U0.FMemo=U1.FMEMO,");
            strSql.AppendLine(" U0.FStockUnitId=U1.FStockUnitId,");
            strSql.AppendLine(" U0.FStockUnitName=U1.FStockUnitName,");
            strSql.AppendLine(" U0.FSecStockUnitName=U1.FSecStockUnitName,");
            strSql.AppendLine(" U0.FSecStockUnitId=U1.FSecStockUnitId,");
            strSql.AppendLine(" U0.FStockQty=U1.FStockQty,");
            strSql.AppendLine(" U0.FSecStockQty=U1.FSecStockQty,");
            // Only returns reset the secondary price here, as the row amount over the negated
            // secondary quantity. Example: amount 100 and FSecStockQty -4 give -25; a zero
            // quantity gives 0.
            strSql.AppendLine(" U0.FSecStockPrice=CASE U1.FSecStockQty WHEN 0 THEN 0 ELSE U0.FAmount/U1.FSecStockQty END,");
            strSql.AppendLine(" U0.FStockStatuS=U1.FStockStatuS,");
            strSql.AppendLine(" U0.FStockQtyPrecision = U1.FSTOCKPRECISION,U0.FSecStockQtyPrecision = U1.FSECSTOCKPRECISION,");
            strSql.AppendLine(" U0.FParentMaterialId=U1.FParentMaterialId");
            AppServiceContext.DBService.Execute(Context, strSql.ToString());
        }
        #endregion
        #region 插入基础数据
        /// <summary>
        /// Inserts one temp row per sequence entry, or with chxExpense and isSum false, one row per
        /// expense line of that entry. The SELECT column order has to follow GetInsertFields
        /// exactly, including the three expense columns that appear only when chxExpense is set.
        /// </summary>
        private void InsertSeqRows(string seqTableName, IRptParams filter, string tempTable, bool isSum = false)
        {
            List<SqlParam> custParam = new List<SqlParam>();
            // The filter text and its parameters are built together; custParam is later passed to
            // DBUtils.Execute, so every @name in the text must be added to it.
            string insideFilter = this.GetOthersInOutFilter(filter, custParam);
            // Without the per-expense joins, the expense item bounds keep entries that have an
            // expense allocation within the range.
            if (!(chxExpense && !isSum) && insideFilter.Contains("exp.FNUMBER"))
            {
                // The expense bounds are cut out of the filter text and moved into the EXISTS
                // subquery below, where the alias exp exists. Their parameters stay in custParam,
                // so @STARTEXPNUMBER and @ENDEXPNUMBER still bind. The strings must match
                // GetOthersInOutFilter character for character, or Replace finds nothing and the
                // query refers to a missing alias.
                string expCond = "";
                foreach (string cond in new[] { " and exp.FNUMBER >= @STARTEXPNUMBER", " and exp.FNUMBER <= @ENDEXPNUMBER" })
                {
                    if (insideFilter.Contains(cond))
                    {
                        insideFilter = insideFilter.Replace(cond, "");
                        expCond += cond;
                    }
                }
                // An entry passes when at least one of its expense lines under the calDimensionId
                // accounting dimension lies in the range, so each entry still yields a single row.
                // With no bounds, expCond is empty and the subquery only needs some expense line
                // to exist.
                insideFilter += string.Format(" and exists (select 1 from {0} seq inner join {1} acct on seq.FACCTGID=acct.FID and acct.FDIMENSIONID={2} inner join {3} t4 on seq.FEntryId=t4.FSeqEntryId inner join {4} exp on t4.FExpensesItemId = exp.FEXPID where T0.FBILLFROMID=seq.FBILLFROMID and T0.FBILLENTRYID=seq.FBILLENTRYID {5})",
                    GetTable("T_HS_OutInStockSeq", null), "T_HS_OUTACCTG", calDimensionId, GetTable("T_HS_Expenses", null), "T_BD_EXPENSE", expCond);
            }

            StringBuilder strSql = new StringBuilder();
            // Column list and SELECT below are built separately, so adding a column means changing
            // both in the same position.
            strSql.AppendFormat("INSERT INTO {0} {1}", tempTable, GetInsertFields());

            strSql.AppendLine(" SELECT T0.FBILLDATE,T0.FCreateDate,");
            strSql.AppendLine(" META.FNAME as FBillFormName,");
            strSql.AppendLine(" T0.FBILLFROMID as FBillFormId,");
            strSql.AppendLine(" T0.FBILLNO as FBillNo,");
            strSql.AppendLine(" T0.FBILLSEQID as FBillSeq,");
            strSql.AppendLine(" T0.FBILLID as FBillId,");
            strSql.AppendLine(" T0.FBillEntryId as FBillEntryId,");
            strSql.AppendLine(" T1.FMATERIALID,");
            strSql.AppendLine(" T1.FNUMBER as FMaterialNumber,");
            strSql.AppendLine(" ISNULL(T2.FNAME,' ') as FMaterialName,");
            strSql.AppendLine(" ISNULL(T2.FSPECIFICATION,' ') as FSpecification,");
            strSql.AppendLine(" ISNULL(T1G.FNAME,' ') as FMaterialGroup,");
            strSql.AppendLine(" ISNULL(T1C.FNAME,' ') as FCategoryID,");
            strSql.AppendLine(" T0.FBASEUNITID as FUnitId,");
            strSql.AppendLine(" ISNULL(T3.FNAME,' ') as FUnitName,");
            // Quantity, price and the other base-unit values come straight from the sequence row.
            // Only the amount changes with the mode.
            strSql.AppendLine("  T0.FQTY  as FQty,");
            strSql.AppendLine(" T0.FPRICE as FPrice,");
            // Per-expense rows carry the amount allocated to their expense line; total rows and
            // plain rows carry the entry amount.
            if (chxExpense && !isSum)
            {
                strSql.AppendLine("  t4.FAcctgAmount  as FAmount,");
            }
            else
            {
                strSql.AppendLine("  T0.FAMOUNT  as FAmount,");
            }
            strSql.AppendLine(" TU3.FPrecision as FPrecision,");
            // Fixed 10 placeholders; the MERGE updates overwrite them with the unit precisions.
            strSql.AppendFormat(" {0} as FStockQtyPrecision,", 10);
            strSql.AppendFormat(" {0} as FSecStockQtyPrecision,", 10);
            strSql.AppendFormat(" {0} as FPriceDigits,", UserPriceDigit);
            strSql.AppendFormat(" {0} as FAmountDigits,", UserAmountDigit);
            strSql.AppendLine(" ISNULL(batch.FNUMBER,' ') as FLOT,");
            // The three expense columns are written only in expense mode, matching
            // GetInsertFields. Per-expense rows get the expense number and name with FISTOTAL 0,
            // and total rows get a blank id, the strSum label and FISTOTAL 1.
            if (chxExpense && !isSum)
            {
                strSql.AppendLine(" isnull(exp.FNUMBER,N' ') as FEXPENSEID , isnull(exp_L.FNAME,N' ') as FEXPENSENAME,");
                strSql.AppendLine(" 0 as FISTOTAL,");
            }
            else if (chxExpense)
            {
                if (isSum)
                {
                    strSql.AppendFormat(" N' ' as FEXPENSEID , N'{0}' as FEXPENSENAME,", strSum);
                    strSql.AppendLine(" 1 as FISTOTAL,");
                }
            }
            strSql.AppendLine(" T0.FOWNERID as FOwnerId,");
            strSql.AppendLine(" ISNULL(owner.FNAME,' ') as FOwnerName,");
            strSql.AppendLine(" T0.FStockId as FStockId,");
            strSql.AppendLine(" ISNULL(st.FNAME,' ') as FStockName,");
            strSql.AppendLine(" T0.FSTOCKLOCID,");
            strSql.AppendLine(" ISNULL(T0.FMTONO,' ') as FMTONO,");
            strSql.AppendLine(" ISNULL(BOM.FNUMBER,' ') as FBomNumber,");
            strSql.AppendLine(" T0.FAUXPROPID as FAuxPropId,");
            strSql.AppendLine(" ISNULL(T0.FORDERNUMBER,' ') AS FSubReqBillNo,");
            strSql.AppendLine(" ISNULL(T0.FORDERNUMBERSEQ,0) AS FSubReqEntrySeq,");
            strSql.AppendLine(" ISNULL(SUP2.FNAME,' ') AS FSupplierName,");
            // A supplier with a corresponding organisation above 0 is labelled InnerSupplier. Any
            // other value, including a missing supplier from the left join, is labelled
            // OutSupplier.
            strSql.AppendFormat(" CASE WHEN SUP1.FCORRESPONDORGID >0  THEN '{0}'  ELSE '{1}'  END AS FSUPPLIERTYPE,", InnerSupplier, OutSupplier);
            strSql.AppendLine(" ISNULL(STK_ORG.FNAME,' ') AS FStockOrgName,");
            strSql.AppendLine(" ISNULL(STA_L.FNAME,' ') AS FPickName,");
            strSql.AppendLine(" ISNULL(STO.FNAME,' ') AS FStoreName,");
            strSql.AppendLine(" ISNULL(T6.FNAME,' ') AS FCreatName,");
            // The cross-trade flag is turned into the Yes or No text; any value other than 1,
            // including null, gives No.
            strSql.AppendFormat(" CASE U1.FIsCrossTrade WHEN 1 THEN '{0}' ELSE '{1}' END AS FAcroCorpTrans, ", Yes, No);
            strSql.AppendLine(" T0.FPRODUCTID,N' ' as FVOUCHERBILLNO,");
            strSql.AppendLine(" ISNULL(productL.FNAME,' ') AS FProductName");
            strSql.AppendFormat(" FROM {0} T0", seqTableName);
            // U1 supplies the head fields of whichever bill the sequence row belongs to. The match
            // uses bill id, form id and the sequence entry id, because BuildBusinessField keys
            // each head row by M0.FENTRYID.
            strSql.AppendFormat(" INNER JOIN ({0}) U1 ON T0.FBILLID=U1.FID AND T0.FBILLFROMID = U1.FFORMID AND T0.FENTRYID=U1.FENTRYID ", BuildBusinessField(seqTableName));
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL T1 ON T0.FMATERIALID = T1.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE T1B ON T1B.FMATERIALID = T1.FMATERIALID ");
            strSql.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L T2 ON T1.FMATERIALID = T2.FMATERIALID AND T2.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN T_BD_MATERIALCATEGORY_L T1C ON T1C.FCATEGORYID = T1B.FCATEGORYID AND T1C.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN T_BD_MATERIALGROUP_L T1G ON T1G.FID = T1.FMATERIALGROUP AND T1G.FLOCALEID = {0} ", this.Context.UserLocale.LCID);

            strSql.AppendLine(" LEFT JOIN T_BD_UNIT TU3 ON TU3.FUNITID = T0.FBASEUNITID ");
            strSql.AppendFormat(" LEFT JOIN T_BD_UNIT_L T3 ON T3.FUNITID = T0.FBASEUNITID AND T3.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            strSql.AppendLine(" LEFT JOIN T_ENG_BOM BOM ON BOM.FID = T0.FBOMID ");
            strSql.AppendFormat(" LEFT JOIN T_META_OBJECTTYPE_L META ON META.FID = T0.FBILLFROMID AND META.FLOCALEID = {0} ", this.Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN T_BD_STOCK_L st ON st.FSTOCKID = T0.FSTOCKID AND st.FLOCALEID = {0} ", Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L owner ON owner.FORGID = T0.FOwnerId AND owner.FLOCALEID = {0} ", Context.UserLocale.LCID);

            strSql.AppendLine(" LEFT JOIN T_BD_SUPPLIER SUP1 ON SUP1.FSUPPLIERID = U1.FSUPPLIERID ");
            strSql.AppendFormat(" LEFT JOIN T_BD_SUPPLIER_L SUP2 ON SUP2.FSUPPLIERID=SUP1.FSUPPLIERID AND SUP2.FLOCALEID={0}", Context.UserLocale.LCID);

            strSql.AppendFormat(" LEFT JOIN {0} batch on batch.FLOTID = T0.FLOT  ", "T_BD_LOTMASTER");

            strSql.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L STK_ORG ON STK_ORG.FORGID=T0.FStockOrgID AND STK_ORG.FLOCALEID={0}", Context.UserLocale.LCID);
            // STA is joined only so the picker range in the filter can compare STA.FNUMBER; its
            // name comes from STA_L.
            strSql.AppendLine(" LEFT JOIN T_BD_STAFF STA ON STA.FSTAFFID=U1.FPICKERID ");
            strSql.AppendFormat(" LEFT JOIN T_BD_STAFF_L STA_L ON STA_L.FSTAFFID=U1.FPICKERID AND STA_L.FLOCALEID={0}", Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN V_BD_WAREHOUSEWORKERS_L STO ON STO.FID=U1.FSTOCKERID AND STO.FLOCALEID={0}", Context.UserLocale.LCID);

            strSql.AppendLine(" LEFT JOIN T_SEC_USER T6 ON  T6.FUSERID = U1.FCREATORID ");
            strSql.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L productL ON productL.FMATERIALID = T0.FPRODUCTID  AND productL.FLOCALEID={0}", Context.UserLocale.LCID);
            // Per-expense joins. The left join to the sequence table is followed by inner joins on
            // it, so entries without an expense line in the chosen dimension are dropped, and an
            // entry with three expense lines yields three rows.
            if (chxExpense && !isSum)
            {
                strSql.AppendFormat(" left join {0} seq on T0.FBILLFROMID=seq.FBILLFROMID and T0.FBILLENTRYID=seq.FBILLENTRYID  ", GetTable("T_HS_OutInStockSeq", null));
                strSql.AppendFormat(" inner join {0} acct on seq.FACCTGID=acct.FID and acct.FDIMENSIONID={1}", "T_HS_OUTACCTG", calDimensionId);
                strSql.AppendFormat(" inner join {0} t4 on seq.FEntryId=t4.FSeqEntryId  ", GetTable("T_HS_Expenses", null));
                strSql.AppendFormat(" inner join {0} exp on t4.FExpensesItemId = exp.FEXPID   ", "T_BD_EXPENSE");
                strSql.AppendFormat(" left join {0} exp_L on t4.FExpensesItemId = exp_L.FEXPID and exp_L.FLOCALEID={1} ", "T_BD_EXPENSE_L", Context.UserLocale.LCID);
            }
            //记录对应仓库编码

            if (filter.FilterParameter.CustomFilter["FSTARTSTOCKNUMBER"] != null || filter.FilterParameter.CustomFilter["FENDSTOCKNUMBER"] != null)
            {
                // Added only when a stock bound is set, because only then does the filter refer to
                // Stock.FNUMBER.
                strSql.AppendFormat(" left join {0} Stock  on T0.FSTOCKID=Stock.FSTOCKID", "t_BD_Stock");
            }
            // 1=1 lets the filter text begin with " and" even when it is the first condition.
            strSql.AppendFormat(" WHERE 1=1 {0} ", insideFilter);
            DBUtils.Execute(Context, strSql.ToString(), custParam);
        }
        /// <summary>
        /// 构建业务单据需要关联的临时表数据
        /// </summary>
        /// <param name="seqTempTable">源单序时簿临时表</param>
        /// <returns></returns>
        private string BuildBusinessField(string seqTempTable)
        {
            StringBuilder sbSql = new StringBuilder();

            // Picking heads already have FSUPPLIERID and FPICKERID. The two other branches alias
            // their columns to these names so that the UNION ALL lines up.
            sbSql.AppendLine(" select M0.FENTRYID,S1.FID,S1.FFORMID,S1.FSUPPLIERID,S1.FPICKERID,S1.FIsCrossTrade,S1.FSTOCKERID,S1.FCREATORID ");
            sbSql.AppendFormat(" from T_SUB_PICKMTRL S1 INNER JOIN {0} M0 ON S1.FID = M0.FBILLID AND M0.FBILLFROMID = S1.FFORMID", seqTempTable);
            
            sbSql.AppendLine(" union ALL");
            // Feeding heads use FSubSupplierId as the supplier.
            sbSql.AppendLine(" select M0.FENTRYID,S2.FID,S2.FFORMID,S2.FSubSupplierId as FSUPPLIERID,S2.FPICKERID,S2.FIsCrossTrade,S2.FSTOCKERID,S2.FCREATORID ");
            sbSql.AppendFormat(" from T_SUB_FEEDMTRL S2 INNER JOIN {0} M0 ON S2.FID = M0.FBILLID AND M0.FBILLFROMID = S2.FFORMID", seqTempTable);

            sbSql.AppendLine(" union ALL");
            // Returns take the returner as the picker, so the picker range filter and FPickName
            // apply to the returner on these bills.
            sbSql.AppendLine(" select M0.FENTRYID,S3.FID,S3.FFORMID,S3.FSubSupplierId as FSUPPLIERID,S3.FReturnerId AS FPICKERID,S3.FIsCrossTrade,S3.FSTOCKERID,S3.FCREATORID ");
            sbSql.AppendFormat(" from T_SUB_RETURNMTRL S3 INNER JOIN {0} M0 ON S3.FID = M0.FBILLID AND M0.FBILLFROMID = S3.FFORMID", seqTempTable);

            return sbSql.ToString();
        }

        /// <summary>
        /// 插入临时表字段
        /// </summary>
        /// <returns></returns>
        private string GetInsertFields()
        {
            // Column names for the INSERT, in the order InsertSeqRows selects them. The expense
            // columns are listed only with chxExpense; otherwise the temp table defaults fill
            // them.
            StringBuilder fieldsSql = new StringBuilder();
            fieldsSql.AppendLine("(FBILLDATE,");
            fieldsSql.AppendLine("FCreateDate,");
            fieldsSql.AppendLine("FBillFormName,");
            fieldsSql.AppendLine("FBillFormId,");
            fieldsSql.AppendLine("FBillNo,");
            fieldsSql.AppendLine("FBillSeq,");
            fieldsSql.AppendLine("FBillId,");
            fieldsSql.AppendLine("FBillEntryId,");
            fieldsSql.AppendLine("FMATERIALID,");
            fieldsSql.AppendLine("FMaterialNumber,");
            fieldsSql.AppendLine("FMaterialName,");
            fieldsSql.AppendLine("FSpecification,");
            fieldsSql.AppendLine("FMaterialGroup,");
            fieldsSql.AppendLine("FCategoryID,");
            fieldsSql.AppendLine("FUnitId,");
            fieldsSql.AppendLine("FUnitName,");
            fieldsSql.AppendLine("FQty,");
            fieldsSql.AppendLine("FPrice,");
            fieldsSql.AppendLine("FAmount,");
            fieldsSql.AppendLine("FPrecision,");
            fieldsSql.AppendLine("FStockQtyPrecision,");
            fieldsSql.AppendLine("FSecStockQtyPrecision,");
            fieldsSql.AppendFormat("FPriceDigits,");
            fieldsSql.AppendFormat("FAmountDigits,");
            fieldsSql.AppendLine("FLot,");            
            // Must use the same condition as the expense columns in InsertSeqRows, or the INSERT
            // column and value counts differ.
            if(chxExpense)
            {
                fieldsSql.AppendLine("FEXPENSEID,");
                fieldsSql.AppendLine("FEXPENSENAME,");
                fieldsSql.AppendLine("FISTOTAL,");
            }
            fieldsSql.AppendLine("FOwnerId,");
            fieldsSql.AppendLine("FOwnerName,");
            fieldsSql.AppendLine("FStockId,");
            fieldsSql.AppendLine("FStockName,");
            fieldsSql.AppendLine("FSTOCKLOCId,");
            fieldsSql.AppendLine("FMTONO,");
            fieldsSql.AppendLine("FBomNumber,");
            fieldsSql.AppendLine("FAuxPropId,");
            fieldsSql.AppendLine("FSubReqBillNo,");
            fieldsSql.AppendLine("FSubReqEntrySeq,");
            fieldsSql.AppendLine("FSupplierName,");
            fieldsSql.AppendLine("FSupplierType,");
            fieldsSql.AppendLine("FStockOrgName,");
            fieldsSql.AppendLine("FPickName,");
            fieldsSql.AppendLine("FStoreName,");
            fieldsSql.AppendLine("FCreatName,");
            fieldsSql.AppendLine("FAcroCorpTrans,");
            fieldsSql.AppendLine("FPRODUCTID,");
            fieldsSql.AppendLine("FVOUCHERBILLNO,");
            fieldsSql.AppendLine("FProductName)");
            return fieldsSql.ToString();
        }

        #region Formatting methods
        /// <summary>
        /// Schema for the session temp table, including the columns only the MERGE updates and unit
        /// conversion fill, such as stock units, memo, status and parent material.
        /// </summary>
        private string BuildTempTableFields()
        {
            StringBuilder fieldsSb = new StringBuilder();
            fieldsSb.AppendLine("(FBILLDATE DATETIME,");
            fieldsSb.AppendLine("FBillFormName NVARCHAR(30),");
            fieldsSb.AppendLine("FBillFormId VARCHAR(36),");
            fieldsSb.AppendLine("FBillNo VARCHAR(255),");
            fieldsSb.AppendLine("FBillSeq INT,");
            fieldsSb.AppendLine("FBillId INT,");
            fieldsSb.AppendLine("FBillEntryId INT,");
            fieldsSb.AppendLine("FMATERIALID INT,");
            fieldsSb.AppendLine("FMaterialNumber VARCHAR(255),");
            fieldsSb.AppendLine("FMaterialName NVARCHAR(255),");
            fieldsSb.AppendLine("FSpecification NVARCHAR(510),");
            fieldsSb.AppendLine("FMaterialGroup NVARCHAR(255),");
            fieldsSb.AppendLine("FCategoryID NVARCHAR(160),");
            fieldsSb.AppendLine("FUnitId INT,");
            fieldsSb.AppendLine("FUnitName NVARCHAR(255),");
            fieldsSb.AppendLine("FQty decimal(28,10),");
            fieldsSb.AppendLine("FPrice decimal(28,10),");
            fieldsSb.AppendLine("FAmount decimal(28,10),");

            fieldsSb.AppendLine("FStockUnitId INT,");
            fieldsSb.AppendLine("FStockUnitName NVARCHAR(255),");
            fieldsSb.AppendLine("FStockQty decimal(28,10),");
            fieldsSb.AppendLine("FStockPrice decimal(28,10),");
            fieldsSb.AppendLine("FSecStockUnitId INT,");
            fieldsSb.AppendLine("FSecStockUnitName NVARCHAR(510),");
            fieldsSb.AppendLine("FSecStockQty DECIMAL(28,10),");
            fieldsSb.AppendLine("FSecStockPrice DECIMAL(28,10),");

            fieldsSb.AppendLine("FPrecision INT,");
            fieldsSb.AppendLine("FStockQtyPrecision INT,");
            fieldsSb.AppendLine("FSecStockQtyPrecision INT,");
            fieldsSb.AppendFormat("FPriceDigits INT,");
            fieldsSb.AppendFormat("FAmountDigits INT,");
            fieldsSb.AppendLine("FLot nvarchar(510),");

            fieldsSb.AppendLine("FOwnerId INT,");
            fieldsSb.AppendLine("FOwnerName NVARCHAR(255),");
            fieldsSb.AppendLine("FStockId INT,");
            fieldsSb.AppendLine("FStockName NVARCHAR(255),");
            fieldsSb.AppendLine("FSTOCKLOCId INT,");
            fieldsSb.AppendLine("FSTOCKLOCName NVARCHAR(255),");
            fieldsSb.AppendLine("FMTONO NVARCHAR(510),");
            fieldsSb.AppendLine("FBomNumber NVARCHAR(255),");

            fieldsSb.AppendLine("FVOUCHERBILLNO NVARCHAR(255),");//原发料凭证
            fieldsSb.AppendLine("FAuxPropId INT,");
            fieldsSb.AppendLine("FAuxPropName NVARCHAR(1020),");
            fieldsSb.AppendLine("FStockStatus NVARCHAR(80),");
            fieldsSb.AppendLine("FMemo nvarchar(510),");
            fieldsSb.AppendLine("FStoreId INT,");
            fieldsSb.AppendLine("FStoreName nvarchar(255),");
            fieldsSb.AppendLine("FCreatName nvarchar(255),");
            fieldsSb.AppendLine("FCreateDate DATETIME,");

            // The ' ' default gives rows inserted without expense columns a blank expense id,
            // which CleanExpQtyPrice skips. The 0 default on FISTOTAL lets those rows pass the
            // FISTOTAL = 0 summary filter.
            fieldsSb.AppendLine("FEXPENSEID  varchar(255) default(' '),");
            fieldsSb.AppendLine("FEXPENSENAME nvarchar(255) default(' '),");
            fieldsSb.AppendLine("FISTOTAL int default(0),");

            fieldsSb.AppendLine("FSubReqBillNo NVARCHAR(255),");
            fieldsSb.AppendLine("FSubReqEntrySeq INT,");
            fieldsSb.AppendLine("FPRODUCTID INT,");
            // Holds the parent material number set by the MERGE updates, not an id, which is why
            // it is text.
            fieldsSb.AppendLine("FParentMaterialId NVARCHAR(255),");
            fieldsSb.AppendLine("FProductName NVARCHAR(255),");
            fieldsSb.AppendLine("FSupplierName NVARCHAR(255),");
            fieldsSb.AppendLine("FSupplierType NVARCHAR(255),");
            fieldsSb.AppendLine("FStockOrgName NVARCHAR(255),");
            fieldsSb.AppendLine("FPickName NVARCHAR(255),");
            fieldsSb.AppendLine("FAcroCorpTrans NVARCHAR(80))");
            return fieldsSb.ToString();
        }
        /// <summary>
        /// Columns copied into the report table. Some temp columns such as FOwnerId and FSupplierId
        /// do not appear here and are not carried over.
        /// </summary>
        private string BuildSelectFields()
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("FBILLDATE,");
            strSql.AppendLine("FBillFormName,");
            strSql.AppendLine("FBillNo,");
            strSql.AppendLine("FBillSeq,");
            strSql.AppendLine("FBillId,");
            strSql.AppendLine("FBillFormId,");
            strSql.AppendLine("FBillEntryId,");
            strSql.AppendLine("FMATERIALID,");
            strSql.AppendLine("FMaterialNumber,");
            strSql.AppendLine("FMaterialName,");
            strSql.AppendLine("FSpecification,");
            strSql.AppendLine("FMaterialGroup,");
            strSql.AppendLine("FCategoryID,");
            strSql.AppendLine("FUnitId,");
            strSql.AppendLine("FUnitName,");
            strSql.AppendLine("FQty,");
            strSql.AppendLine("FPrice,");
            strSql.AppendLine("FAmount,");
            strSql.AppendLine("FStockUnitId,");
            strSql.AppendLine("FStockUnitName,");
            strSql.AppendLine("FStockQty,");
            strSql.AppendLine("FStockPrice,");
            strSql.AppendLine("FSecStockUnitId,");
            strSql.AppendLine("FSecStockUnitName,");
            strSql.AppendLine("FSecStockQty,");
            strSql.AppendLine("FSecStockPrice,");

            strSql.AppendLine("FPrecision,");
            strSql.AppendLine("FStockQtyPrecision,");
            strSql.AppendLine("FSecStockQtyPrecision,");
            strSql.AppendLine("FPriceDigits,");
            strSql.AppendLine("FAmountDigits,");
            strSql.AppendLine("FLot,");

            strSql.AppendLine("FOwnerName,");
            strSql.AppendLine("FStockId,");
            strSql.AppendLine("FStockName,");
            strSql.AppendLine("FSTOCKLOCName,");
            strSql.AppendLine("FMTONO,");
            strSql.AppendLine("FBomNumber,");
            strSql.AppendLine("FVOUCHERBILLNO,");
            strSql.AppendLine("FAuxPropName,");
            strSql.AppendLine("FAuxPropId,");
            strSql.AppendLine("FStockStatus,");
            strSql.AppendLine("FMemo,");
            strSql.AppendLine("FStoreId,");
            strSql.AppendLine("FCreateDate,");

            strSql.AppendLine("FSubReqBillNo,");
            strSql.AppendLine("FSubReqEntrySeq,");
            strSql.AppendLine("FParentMaterialId,");
            strSql.AppendLine("FSupplierName,");
            strSql.AppendLine("FSupplierType,");
            strSql.AppendLine("FStockOrgName,");
            strSql.AppendLine("FPickName,");
            strSql.AppendLine("FAcroCorpTrans,");
            strSql.AppendLine("FStoreName,");
            strSql.AppendLine("FCreatName,");
            strSql.AppendLine("FPRODUCTID,");
            strSql.AppendLine("FProductName,");
            // FISTOTAL is always copied because the summary filter refers to it in both modes.
            strSql.AppendLine("FISTOTAL,");
            if (chxExpense)
            {
                strSql.AppendFormat(" FEXPENSEID,");
                strSql.AppendFormat(" FEXPENSENAME,");
            }

            // The list ends with a comma because TransferTempTable appends the KSQL_SEQ expression
            // right after it.
            return strSql.ToString();
        }
        /// <summary>
        /// Translates the custom filter into SQL conditions on the aliases T0, T1, SUP1, STA, exp
        /// and Stock used in InsertSeqRows, adding a parameter for each one. Each condition starts
        /// with " and" so it can follow WHERE 1=1.
        /// </summary>
        private string GetOthersInOutFilter(IRptParams filter, List<SqlParam> custParam)
        {
            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
            StringBuilder sbSql = new StringBuilder();
            // An _Id of "0" means the range bound is unset; otherwise the Number of the referenced
            // object is compared as text.
            if (Convert.ToString(dyFilter["FSTARTMATERIALID_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@STARTMATERIALNumber", KDDbType.String, (dyFilter["FSTARTMATERIALID"] as DynamicObject)["Number"]));
                sbSql.AppendLine(" and T1.FNUMBER >=@STARTMATERIALNumber ");
            }

            if (Convert.ToString(dyFilter["FENDMATERIALID_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@ENDBILLNO", KDDbType.String, (dyFilter["FENDMATERIALID"] as DynamicObject)["Number"]));
                sbSql.AppendLine(" and T1.FNUMBER <=@ENDBILLNO ");
            }

            if (Convert.ToString(dyFilter["FSupplier_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@FStartSUPPLIERID", KDDbType.String, (dyFilter["FSupplier"] as DynamicObject)["Number"]));
                sbSql.AppendLine(" and SUP1.FNUMBER >=@FStartSUPPLIERID ");
            }

            if (Convert.ToString(dyFilter["FEndSupplier_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@EndFSUPPLIERID", KDDbType.String, (dyFilter["FEndSupplier"] as DynamicObject)["Number"]));
                sbSql.AppendLine(" and SUP1.FNUMBER <=@EndFSUPPLIERID ");
            }

            if (Convert.ToString(dyFilter["FPickMtrlEr_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@FSTAFFID", KDDbType.String, (dyFilter["FPickMtrlEr"] as DynamicObject)["StaffNumber"]));
                sbSql.AppendLine(" and STA.FNUMBER >=@FSTAFFID ");
            }

            if (Convert.ToString(dyFilter["FEndPickMtrlEr_Id"]) != "0")
            {
                custParam.Add(new SqlParam("@EndFSTAFFID", KDDbType.String, (dyFilter["FEndPickMtrlEr"] as DynamicObject)["StaffNumber"]));
                sbSql.AppendLine(" and STA.FNUMBER <=@EndFSTAFFID ");
            }

            // "1" keeps suppliers with a corresponding organisation above 0 and "2" keeps those
            // equal to 0. Any other non-empty value adds no condition.
            if (Convert.ToString(dyFilter["FSUPPLIERTYPE"]) != "")
            {
                if (dyFilter["FSUPPLIERTYPE"].ToString() == "1")//内部供应商
                {
                    sbSql.AppendLine(" AND SUP1.FCORRESPONDORGID>0");

                }
                else if (dyFilter["FSUPPLIERTYPE"].ToString() == "2")//外部供应商
                {
                    sbSql.AppendLine(" AND  SUP1.FCORRESPONDORGID =0 ");
                }
            }
            // The expense item bounds refer to exp, which InsertSeqRows joins only for per-expense
            // rows and otherwise moves into an EXISTS subquery.
            DynamicObject StartBudgetsubject = dyFilter["EXPENID"] as DynamicObject;
            DynamicObject EndBudgetsubject = dyFilter["ENDEXPENID"] as DynamicObject;

            // The appended text must stay exactly " and exp.FNUMBER >= @STARTEXPNUMBER" and " and
            // exp.FNUMBER <= @ENDEXPNUMBER", because InsertSeqRows finds these conditions by
            // string matching.
            if (StartBudgetsubject != null )
            {
                custParam.Add(new SqlParam("@STARTEXPNUMBER", KDDbType.String, StartBudgetsubject["Number"]));
                sbSql.Append(" and exp.FNUMBER >= @STARTEXPNUMBER");
            }
            if (EndBudgetsubject != null )
            {
                custParam.Add(new SqlParam("@ENDEXPNUMBER", KDDbType.String, EndBudgetsubject["Number"]));
                sbSql.Append(" and exp.FNUMBER <= @ENDEXPNUMBER");
            }
            // Stock bounds use the alias Stock, which InsertSeqRows joins only when one of these
            // filter values is present.
            DynamicObject Start = dyFilter["FSTARTSTOCKNUMBER"] as DynamicObject;
            DynamicObject End = dyFilter["FENDSTOCKNUMBER"] as DynamicObject;

            if (Start != null )
            {
                custParam.Add(new SqlParam("@STARTSTOCKNUMBER", KDDbType.String, Start["Number"]));
                sbSql.Append(" and Stock.FNUMBER >= @STARTSTOCKNUMBER");
            }
            if (End != null )
            {
                custParam.Add(new SqlParam("@ENDSTOCKNUMBER", KDDbType.String, End["Number"]));
                sbSql.Append(" and Stock.FNUMBER <= @ENDSTOCKNUMBER");
            }

            // Bill number and the outsourcing order number are exact matches; null or
            // whitespace-only values add no condition.
            if (dyFilter["FBillNo"] != null && !string.IsNullOrWhiteSpace(dyFilter["FBillNo"].ToString()))
            {
                custParam.Add(new SqlParam("@FILTERBILLNO", KDDbType.String, Convert.ToString(dyFilter["FBillNo"])));
                sbSql.Append(" and  T0.FBILLNO =@FILTERBILLNO");
            }
            if (dyFilter["FSubReqBillNo"] != null && !string.IsNullOrWhiteSpace(dyFilter["FSubReqBillNo"].ToString()))
            {
                custParam.Add(new SqlParam("@FILTERSUBREQBILLNO", KDDbType.String, Convert.ToString(dyFilter["FSubReqBillNo"])));
                sbSql.Append(" and T0.FORDERNUMBER =@FILTERSUBREQBILLNO");
            }
            return sbSql.ToString();
        }
        /// <summary>
        /// Zeroes the quantity and price columns of per-expense rows, identified by a non-blank
        /// FEXPENSEID. An entry's quantity is then carried only by its total row, and each expense
        /// row shows only its allocated amount.
        /// </summary>
        private void CleanExpQtyPrice(string tableName)
        {
            string sql = string.Format("update {0} set FQTY=0,FPRICE=0,FStockQty=0,FStockPrice=0,FSecStockQty=0,FSecStockPrice=0 where FEXPENSEID <> ' ' ", tableName);
            DBUtils.Execute(Context, sql);
        }
        #endregion
        #endregion
    }
}
