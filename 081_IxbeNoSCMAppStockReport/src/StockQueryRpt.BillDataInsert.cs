/*
 * Loads current stock balances and every stock-moving document line into _tmpBillDataTbl, with one
 * grouped INSERT per source table, or per side of a two-sided document. Each statement is built
 * from the shared column list, a SELECT that maps the source's own columns onto those positions,
 * the source's fixed conditions, the common filter and a closing-date condition, and a GROUP BY
 * that echoes the SELECT. BuildCommonFilter receives each source's own organization, material,
 * warehouse, lot and forbid-status columns. BuildCloseOrgInvBalFilter and BuildCloseOrgBillFilter
 * supply the closing cut. The statements are only collected in sqlSet and handed to
 * DBUtils.ExecuteBatch at the end.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using System.Transactions;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class StockQueryRpt : SysReportBaseService
    {
        #region 单据单次插入数据
        /// <summary>
        /// Builds one INSERT ... SELECT per stock source into _tmpBillDataTbl, then runs them
        /// together. Each statement writes rows grouped on organization, owner, material, auxiliary
        /// property, lot, warehouse, status, location, keeper, dates, BOM, MTO number and units.
        /// Quantities are summed within each group. closeOrgs maps an organization id to its
        /// closing date and only feeds the closing-date conditions.
        /// </summary>
        private void InsertBillDataToTmp(IRptParams filter, Dictionary<long, DateTime> closeOrgs)
        {
            // Statements are collected here and executed only at the end. If an exception occurs
            // while the text is being built, nothing has yet been written to the temporary table.
            List<string> sqlSet = new List<string>();
            // One StringBuilder is shared by every block. A block is self-contained between its
            // Clear and its sqlSet.Add, so it can be removed or moved without touching its
            // neighbours.
            StringBuilder strSql = new StringBuilder();
            // Both this list and the SELECT lists give 23 columns. Quantity columns are FBASEQTY
            // and FSECQTY. Every statement feeds FSECUNITID, from a differently named column where
            // needed.
            string columnStr = @"FGUID,
                    FORDERBY,           
                    FSTOCKORGID, 
                    FOWNERTYPEID, 
                    FOWNERID,
                    FSTOCKIO,
                    FMATERIALID, 
                    FAUXPROPID,
                    FLOT,
                    FLOTNO, 
                    FSTOCKID,          
                    FSTOCKSTATUSID, 
                    FSTOCKLOCID,
                    FKEEPERTYPEID, 
                    FKEEPERID, 
                    FPRODUCEDATE, 
                    FEXPIRYDATE, 
                    FBOMID, 
                    FMTONO,        
                    FBASEQTY, 
                    FSECQTY, 
                    FBASEUNITID, 
                    FSECUNITID";
            //即期库存--启用库存管理
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            // The INSERT names its columns, but the SELECT fills them by position. Every SELECT
            // list in this method must therefore follow the order of columnStr exactly. A column
            // added to columnStr needs an expression at the same place in each of the statements
            // below.
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            // NEWID gives every grouped row its own FGUID. FORDERBY is 0 on every row of every
            // statement, so it never tells one source from another.
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Organization and owner are read from the balance row itself. The organization filter
            // and the closing condition below therefore test the same TSE.FSTOCKORGID that is
            // written.
            strSql.AppendLine("TSE.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // FSTOCKIO is only a label. No statement here negates a quantity because a row is 'O'.
            // Any sign change has to come from the quantity expression itself, as in the transfer,
            // assembly and conversion queries.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            // The selected id is TM.FMATERIALID from the remap join, and GROUP BY groups on that
            // same column.
            strSql.AppendLine("TM.FMATERIALID AS FMATERIALID,");
            // A NULL auxiliary property becomes 0, and the NULL lot and MTO texts become ' '. Rows
            // that lack a value therefore group with rows that already hold 0 or ' ', both here
            // and in every statement below.
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            // FLOT keeps the balance row's raw lot id, while FLOTNO comes from the lot master.
            // Both are grouping keys.
            strSql.AppendLine("TSE.FLOT, ISNULL(TBLM.FNUMBER,' ') AS FLOTNO,");
            // Warehouse, status and location are copied as stored, with no ISNULL, so NULL values
            // group only with other NULLs.
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            // Dates come from the lot master only when FISBATCHMANAGE, FISKFPERIOD and
            // FISEXPPARTOFLOT are all '1'. Otherwise the balance row's own dates are kept. GROUP
            // BY uses the same CASE. So, under the lot master branch, balance rows of one lot that
            // differ only in their stored dates collapse into a single row.
            strSql.AppendLine("CASE WHEN TMS.FISBATCHMANAGE = '1' AND TMS.FISKFPERIOD = '1' AND TMS.FISEXPPARTOFLOT = '1' THEN TBLM.FPRODUCEDATE ELSE TSE.FPRODUCEDATE END FPRODUCEDATE,");
            strSql.AppendLine("CASE WHEN TMS.FISBATCHMANAGE = '1' AND TMS.FISKFPERIOD = '1' AND TMS.FISEXPPARTOFLOT = '1' THEN TBLM.FEXPIRYDATE ELSE TSE.FEXPIRYDATE END FEXPIRYDATE,");
            // The BOM id is grouped as stored, so balance rows of one material with different BOM
            // ids stay on separate rows.
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // The balance quantities are end quantities summed across balance rows that share the
            // grouped dimensions. They enter as 'I' rows like any receipt.
            strSql.AppendLine("SUM(TSE.FBASEENDQTY) AS FBASEQTY,");
            // SUM skips NULL entries, so a balance row with a NULL FSECENDQTY adds nothing. If
            // every row in a group is NULL, the sum is NULL.
            strSql.AppendLine("SUM(TSE.FSECENDQTY) AS FSECQTY,");
            // Base and secondary units are grouping keys, so balances of one material kept in two
            // units give two rows.
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // The temporary table receives current balances first. Every later statement adds
            // document rows to the same table. None of them reads the table, so the ordering has
            // no effect on the rows produced.
            strSql.AppendLine(" FROM T_STK_INVBAL TSE ");
            // The balance table holds the material master id. This join maps it to the material id
            // used inside the stock organization. The document queries below join on FMATERIALID
            // directly, so this mapping is what puts balance rows and document rows on the same
            // FMATERIALID.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMASTERID=TSE.FMATERIALID AND TM.FUSEORGID=TSE.FSTOCKORGID ");
            // An inner join, so a material without a T_BD_MATERIALSTOCK row contributes no balance
            // row at all.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID ");
            // TBS supplies the warehouse number to the common filter. As an inner join it also
            // drops balance rows whose warehouse id has no T_BD_STOCK row.
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // LEFT JOIN keeps balance rows that have no lot, or whose lot has no lot master in
            // this organization. Such rows get FLOTNO ' '. If all three flags in the date CASE are
            // '1', they also get NULL dates, because that branch reads the absent lot master.
            strSql.AppendLine(" LEFT JOIN T_BD_LOTMASTER TBLM ON ISNULL(TSE.FLOT,0)=TBLM.FMASTERID AND TBLM.FUSEORGID=TSE.FSTOCKORGID ");
            // This is the only statement that appends the common filter straight after WHERE
            // without testing it for emptiness. Here the builder must return a non-empty
            // condition, or the text would run "WHERE" into "GROUP BY". Lot numbers are matched on
            // TBLM.FNumber, because the balance row carries only the lot id.
            string _filterString = BuildCommonFilter(filter, "TSE.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TBLM.FNumber", "TM.FFORBIDSTATUS");
            strSql.AppendFormat(" WHERE {0}", _filterString);
            // Balances take the closing condition built from the organization map alone. Document
            // queries instead use BuildCloseOrgBillFilter with the history query date and their
            // own date column.
            _filterString = BuildCloseOrgInvBalFilter(closeOrgs);
            // When the closing condition comes back empty, only the common filter limits the
            // balance rows.
            if (!string.IsNullOrEmpty(_filterString))
            {
                // The parentheses keep any OR inside the closing condition from binding to the
                // conditions before it. Without them the filter could widen instead of narrow.
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats every non-aggregated SELECT expression word for word, including the
            // CASE and ISNULL forms. Grouping is then done on the selected value and not on the
            // raw column. If one side is changed without the other, the statement stops compiling.
            strSql.AppendLine(" GROUP BY TSE.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TM.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            // The lot id and the ISNULL lot number are grouped side by side, matching the two
            // selected lot columns.
            strSql.AppendLine("TSE.FLOT, ISNULL(TBLM.FNUMBER,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("CASE WHEN TMS.FISBATCHMANAGE = '1' AND TMS.FISKFPERIOD = '1' AND TMS.FISEXPPARTOFLOT = '1' THEN TBLM.FPRODUCEDATE ELSE TSE.FPRODUCEDATE END,");
            strSql.AppendLine("CASE WHEN TMS.FISBATCHMANAGE = '1' AND TMS.FISKFPERIOD = '1' AND TMS.FISEXPPARTOFLOT = '1' THEN TBLM.FEXPIRYDATE ELSE TSE.FEXPIRYDATE END,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            // Each string ends with a semicolon and forms one complete statement. The batch can
            // therefore hold them as independent entries.
            strSql.AppendLine("TSE.FSECUNITID;");
            // The builder is cleared before it is reused for the next source. Skipping Clear would
            // glue the next INSERT onto the one already stored in sqlSet.
            sqlSet.Add(strSql.ToString());
            #region 追补库存单据
            //生产补料单 T_PRD_FEEDMTRL
            strSql.Clear();
            // Production feed documents: 'O' rows. Quantities and units come from the _Q entry
            // table, not from the data entry.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // The stock organization comes from the document header, not from the entry. The
            // common and closing filters below use the same header column, so the two always
            // agree.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("'O' AS FSTOCKIO,");
            // TM.FMATERIALID equals TSE.FMATERIALID through the join on that column, so this is
            // the entry's own material id.
            strSql.AppendLine("TM.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            // The lot number is the entry's FLOT_TEXT and not a lot master number; document rows
            // join no lot master.
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            // Production and expiry dates are the entry's own values. The lot master branch used
            // for balances does not apply here.
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // Both quantities are read from TSEQ. If the entry and its _Q row disagree, the _Q
            // values are what count here.
            strSql.AppendLine("SUM(TSEQ.FBASESTOCKACTUALQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSEQ.FSECACTUALQTY) AS FSECQTY,");
            // Units also come from TSEQ, and GROUP BY repeats TSEQ for them, so quantity and unit
            // come from the same row.
            strSql.AppendLine("TSEQ.FBASEUNITID,");
            strSql.AppendLine("TSEQ.FSECUNITID ");
            // The header alias TS supplies the organization and the FDATE used by the closing
            // filter.
            strSql.AppendLine(" FROM T_PRD_FEEDMTRL TS ");
            // Entries are tied to their header on FID, so every entry inherits the header's
            // organization and date.
            strSql.AppendLine(" INNER JOIN T_PRD_FEEDMTRLDATA TSE ON TSE.FID=TS.FID ");
            // The _Q row is matched on both FID and FENTRYID. An entry with no _Q row is dropped
            // by the inner join.
            strSql.AppendLine(" INNER JOIN T_PRD_FEEDMTRLDATA_Q TSEQ ON TSE.FID=TSEQ.FID AND TSE.FENTRYID=TSEQ.FENTRYID ");
            // TM gives TM.FNumber and TM.FFORBIDSTATUS to the common filter. An entry whose
            // material id has no T_BD_MATERIAL row is dropped.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read. Any other value, or NULL, leaves the
            // entry out.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // Lot filtering here uses the lot text on the entry, since document rows do not join
            // the lot master.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            // WHERE already holds the flag test, so a non-empty common filter is joined with AND
            // and an empty one is skipped.
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Document rows are cut by each organization's closing date, using the header
            // organization and the header FDATE. Every document query passes its own organization
            // column in this position.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY begins with the header TS.FSTOCKORGID, the same column the SELECT writes as
            // FSTOCKORGID.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TM.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            // Grouping the units from TSEQ keeps them consistent with the TSEQ units that are
            // selected.
            strSql.AppendLine("TSEQ.FBASEUNITID,");
            strSql.AppendLine("TSEQ.FSECUNITID;");
            // This is the second entry of sqlSet, and the list order is the order handed to
            // ExecuteBatch.
            sqlSet.Add(strSql.ToString());

            //生产入库单 T_PRD_INSTOCK
            strSql.Clear();
            // Production receipts: 'I' rows with real quantities.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // The organization comes from the receipt header and the owner from the entry.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TM.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // FBASEREALQTY and FSECREALQTY are summed per group, and nothing changes their sign.
            strSql.AppendLine("SUM(TSE.FBASEREALQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECREALQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_PRD_INSTOCK headers supply FSTOCKORGID, FDATE and the FENTRUSTINSTOCKID tested
            // below.
            strSql.AppendLine(" FROM T_PRD_INSTOCK TS ");
            // Every entry of a qualifying header is a candidate; the entry-level FSTOCKFLAG test
            // comes next.
            strSql.AppendLine(" INNER JOIN T_PRD_INSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            // Warehouse numbers are matched on the entry's own FSTOCKID.
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only headers with FENTRUSTINSTOCKID = 0 are read. Documents with any other value
            // never reach the temporary table through this query.
            strSql.AppendLine(" WHERE TS.FENTRUSTINSTOCKID=0 AND TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The entry's FLOT_TEXT is passed as the lot column, the same text written to FLOTNO.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // The closing cut for this receipt uses the header organization and the header
            // TS.FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY mirrors the SELECT column by column, using TM.FMATERIALID as the SELECT
            // does.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TM.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the third statement.
            sqlSet.Add(strSql.ToString());

            //生产领料单 T_PRD_PICKMTRL
            strSql.Clear();
            // Production picks: 'O' rows. Owner, keeper and base quantity come from the _A table.
            // The secondary quantity, the units and everything else come from the data entry.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Owner fields are taken from TSED. GROUP BY repeats TSED for them so the grouping
            // matches the selected value.
            strSql.AppendLine("TS.FSTOCKORGID,TSED.FOWNERTYPEID,TSED.FOWNERID,");
            strSql.AppendLine("'O' AS FSTOCKIO,");
            // The material is TM.FMATERIALID, which equals the data entry's FMATERIALID through
            // the join.
            strSql.AppendLine("TM.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            // Lot and lot text stay on the data entry TSE.
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            // The keeper comes from TSED, while warehouse, status and location come from TSE. One
            // row can therefore pair the _A keeper with the data entry's warehouse.
            strSql.AppendLine("TSED.FKEEPERTYPEID,TSED.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // The base and secondary quantities come from different tables, TSED and TSE. A change
            // to either table's quantity column affects only its own figure.
            strSql.AppendLine("SUM(TSED.FBASESTOCKACTUALQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECACTUALQTY) AS FSECQTY,");
            // Units are read from TSE even though the base quantity is summed from TSED.
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_PRD_PICKMTRL headers give the organization and the date for the filters.
            strSql.AppendLine(" FROM T_PRD_PICKMTRL TS ");
            strSql.AppendLine(" INNER JOIN T_PRD_PICKMTRLDATA TSE ON TSE.FID=TS.FID ");
            // The _A row is matched on FENTRYID alone. An entry with no _A row drops out of the
            // result.
            strSql.AppendLine(" INNER JOIN T_PRD_PICKMTRLDATA_A TSED ON TSED.FENTRYID = TSE.FENTRYID ");
            // The material join on the data entry's id supplies number and forbid status to the
            // filter and drops entries without a material row.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // The stock flag is tested on the data entry and not on the _A row.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The usual filter columns are passed: header organization, material number, warehouse
            // number, entry lot text and forbid status.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSED.FOWNERTYPEID,TSED.FOWNERID,");
            strSql.AppendLine("TM.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            // Keeper grouping uses TSED, the same table as in the SELECT.
            strSql.AppendLine("TSED.FKEEPERTYPEID,TSED.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the fourth statement.
            sqlSet.Add(strSql.ToString());

            //生产退库单 T_PRD_RESTOCK
            strSql.Clear();
            // Production stock returns: 'O' rows with real quantities.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Owner and keeper are taken from the entry on this document, not from an extension
            // table as on picks.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Labelled 'O', while the quantities below stay positive as summed.
            strSql.AppendLine("'O' AS FSTOCKIO,");
            strSql.AppendLine("TM.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // FBASEREALQTY and FSECREALQTY are the same real-quantity columns as on production
            // receipts.
            strSql.AppendLine("SUM(TSE.FBASEREALQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECREALQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_PRD_RESTOCK headers carry the FEntrustRetStockId tested in the WHERE below.
            strSql.AppendLine(" FROM T_PRD_RESTOCK TS ");
            // Entries are joined on FID with no further extension table.
            strSql.AppendLine(" INNER JOIN T_PRD_RESTOCKENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only headers with FEntrustRetStockId = 0 are read. This mirrors the
            // FENTRUSTINSTOCKID condition on production receipts.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' AND TS.FEntrustRetStockId = 0 ");//需要更新库存
            // Lot filtering uses the entry's FLOT_TEXT.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and date.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats every non-aggregated key of the SELECT.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TM.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the fifth statement.
            sqlSet.Add(strSql.ToString());

            //生产退料单 T_PRD_RETURNMTRL
            strSql.Clear();
            // Production material returns: 'I' rows. The base quantity comes from the _A table and
            // the secondary quantity from the entry.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Owner and keeper come from the entry itself; unlike the pick statement, no _A
            // columns feed them.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Returned material enters as 'I' with positive sums.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TM.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // FBASESTOCKQTY is read from TSEA and FSECSTOCKQTY from TSE. Both are summed within
            // the same group.
            strSql.AppendLine("SUM(TSEA.FBASESTOCKQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECSTOCKQTY) AS FSECQTY,");
            // Units are read from TSE, the table that also gives the secondary quantity.
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_PRD_RETURNMTRL headers supply organization and date.
            strSql.AppendLine(" FROM T_PRD_RETURNMTRL TS ");
            // Entries are joined to their header on FID before the _A row is matched.
            strSql.AppendLine(" INNER JOIN T_PRD_RETURNMTRLENTRY TSE ON TSE.FID=TS.FID ");
            // An inner join on FENTRYID, so entries without an _A row are left out.
            strSql.AppendLine(" INNER JOIN T_PRD_RETURNMTRLENTRY_A TSEA ON TSE.FENTRYID=TSEA.FENTRYID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' contribute; the _A row carries no flag test.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY keeps the entry owner, matching the SELECT.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TM.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the sixth statement.
            sqlSet.Add(strSql.ToString());

            //采购退料单 T_PUR_MRB
            strSql.Clear();
            // Purchase returns: 'O' rows. The material id comes straight from the entry and is not
            // remapped through T_BD_MATERIAL.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // The organization is the header FSTOCKORGID and the owner is the entry's.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("'O' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // FBASEUNITQTY and FAUXUNITQTY are the base and auxiliary quantities; the auxiliary
            // one fills the FSECQTY position.
            strSql.AppendLine("SUM(TSE.FBASEUNITQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FAUXUNITQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            // The auxiliary unit is written into FSECUNITID under an alias. Column order, not the
            // alias, decides where it lands.
            strSql.AppendLine("TSE.FAUXUNITID AS FSECUNITID ");
            // T_PUR_MRB headers give organization and date.
            strSql.AppendLine(" FROM T_PUR_MRB TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_PUR_MRBENTRY TSE ON TSE.FID=TS.FID ");
            // TM is joined only to supply number and forbid status to the filter. An entry whose
            // material row is missing drops out even though TM's id is not selected.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries with FSTOCKFLAG '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // Purchase returns pass the same filter columns as production documents.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY opens with the header organization and entry owner.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // TSE.FMATERIALID is grouped directly, matching the SELECT.
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            // GROUP BY names TSE.FAUXUNITID and not the alias FSECUNITID, because a select-list
            // alias cannot be referenced in GROUP BY.
            strSql.AppendLine("TSE.FAUXUNITID;");
            // Stored as the seventh statement.
            sqlSet.Add(strSql.ToString());

            //采购入库单 T_PUR_RECEIVE
            strSql.Clear();
            // Purchase receipts: 'I' rows. Base and auxiliary unit quantities are handled the same
            // way as on purchase returns.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner, as on purchase returns.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("'I' AS FSTOCKIO,");
            // The entry's material id is written as is.
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // The same base and auxiliary quantity columns as purchase returns, summed without a
            // sign change.
            strSql.AppendLine("SUM(TSE.FBASEUNITQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FAUXUNITQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            // The auxiliary unit fills the FSECUNITID position, as on purchase returns.
            strSql.AppendLine("TSE.FAUXUNITID AS FSECUNITID ");
            // T_PUR_RECEIVE headers give organization and date.
            strSql.AppendLine(" FROM T_PUR_RECEIVE TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_PUR_RECEIVEENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY starts with the same header and owner columns as the SELECT.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            // GROUP BY again names TSE.FAUXUNITID rather than the FSECUNITID alias.
            strSql.AppendLine("TSE.FAUXUNITID;");
            // Stored as the eighth statement.
            sqlSet.Add(strSql.ToString());

            //委外入库单 T_REM_INSTOCK
            strSql.Clear();
            // Subcontract receipts under T_REM: 'I' rows with real quantities.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("'I' AS FSTOCKIO,");
            // The entry's material id is written directly.
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // Real quantities are summed per group.
            strSql.AppendLine("SUM(TSE.FBASEREALQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECREALQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_REM_INSTOCK headers give organization and date.
            strSql.AppendLine(" FROM T_REM_INSTOCK TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_REM_INSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys, starting with the header organization.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the ninth statement.
            sqlSet.Add(strSql.ToString());

            //委外出库单 T_REM_OUTSTOCK
            strSql.Clear();
            // Subcontract issues under T_REM: 'O' rows with real quantities.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Issued lines are labelled 'O' and keep positive sums.
            strSql.AppendLine("'O' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // FBASEREALQTY and FSECREALQTY, the same columns as the T_REM receipts.
            strSql.AppendLine("SUM(TSE.FBASEREALQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECREALQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_REM_OUTSTOCK headers give organization and date.
            strSql.AppendLine(" FROM T_REM_OUTSTOCK TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_REM_OUTSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY starts with the header organization and entry owner.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the tenth statement.
            sqlSet.Add(strSql.ToString());

            //委外领料单 T_REM_PICKMTRL
            strSql.Clear();
            // Subcontract picks under T_REM: 'O' rows. As with production picks, owner, keeper and
            // base quantity come from the _A table.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Owner and keeper are read from TSED. GROUP BY repeats TSED, so the grouping matches
            // what is selected.
            strSql.AppendLine("TS.FSTOCKORGID,TSED.FOWNERTYPEID,TSED.FOWNERID,");
            strSql.AppendLine("'O' AS FSTOCKIO,");
            // The entry's material id is written directly, not through TM.
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSED.FKEEPERTYPEID,TSED.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // The base quantity comes from TSED and the secondary quantity from TSE.
            strSql.AppendLine("SUM(TSED.FBASESTOCKACTUALQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECACTUALQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            // Units stay on TSE although the base quantity comes from TSED.
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_REM_PICKMTRL headers give organization and date.
            strSql.AppendLine(" FROM T_REM_PICKMTRL TS ");
            // Data entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_REM_PICKMTRLDATA TSE ON TSE.FID=TS.FID ");
            // The _A row is matched on FENTRYID alone, and an entry without one drops out.
            strSql.AppendLine(" INNER JOIN T_REM_PICKMTRLDATA_A TSED ON TSED.FENTRYID = TSE.FENTRYID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // The stock flag is tested on the data entry.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the data entry's lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY uses TSED for owner, as in the SELECT.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSED.FOWNERTYPEID,TSED.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            // Keeper grouping also uses TSED.
            strSql.AppendLine("TSED.FKEEPERTYPEID,TSED.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the eleventh statement.
            sqlSet.Add(strSql.ToString());

            //委外退料单 T_REM_RETURNMTRL
            strSql.Clear();
            // Subcontract material returns under T_REM: 'I' rows. The base quantity comes from the
            // _A table.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Returned material enters as 'I' with positive sums.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // FBASESTOCKQTY is taken from TSEA and FSECSTOCKQTY from TSE.
            strSql.AppendLine("SUM(TSEA.FBASESTOCKQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECSTOCKQTY) AS FSECQTY,");
            // Units come from TSE.
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_REM_RETURNMTRL headers give organization and date.
            strSql.AppendLine(" FROM T_REM_RETURNMTRL TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_REM_RETURNMTRLENTRY TSE ON TSE.FID=TS.FID ");
            // The _A row is matched on FENTRYID, and an entry without one adds nothing.
            strSql.AppendLine(" INNER JOIN T_REM_RETURNMTRLENTRY_A TSEA ON TSE.FENTRYID=TSEA.FENTRYID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the twelfth statement.
            sqlSet.Add(strSql.ToString());

            #endregion
            #region 调拨单相关
            //调拨单 T_REM_STKTRANSFERIN
            strSql.Clear();
            // The receiving side of T_REM transfers: 'I' rows at the destination lot, warehouse,
            // status and location.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Receiving rows use the header FSTOCKORGID and the entry's owner columns; the issuing
            // statement after this one switches to the OUT columns.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("'I' AS FSTOCKIO,");
            // The entry's FMATERIALID labels the receiving row, while the issuing row uses
            // FSRCMATERIALID.
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            // The lot and its text come from the destination columns, and the lot filter below
            // also matches FDESTLOT_TEXT.
            strSql.AppendLine("TSE.FDESTLOT AS FLOT, ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO,");
            // The warehouse, status and location are aliased to the common column names. GROUP BY
            // has to use the FDEST columns themselves.
            strSql.AppendLine("TSE.FDESTSTOCKID AS FSTOCKID,TSE.FDESTSTOCKSTATUSID FSTOCKSTATUSID,TSE.FDESTSTOCKLOCID FSTOCKLOCID,");
            // The receiving side keeps the entry's main keeper columns.
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // Any direction other than GENERAL, compared in upper case, enters with a negated
            // quantity. Example: lines of 10 under GENERAL and 4 under another direction, with
            // equal dimensions, sum to 10 + (0 - 4) = 6 in one row.
            strSql.AppendLine("SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END) AS FBASEQTY,");
            // On each line the secondary quantity takes the same sign as the base quantity.
            strSql.AppendLine("SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_REM_STKTRANSFERIN headers supply FTRANSFERDIRECT, FSTOCKORGID and FDATE.
            strSql.AppendLine(" FROM T_REM_STKTRANSFERIN TS ");
            strSql.AppendLine(" INNER JOIN T_REM_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            // TM is joined on the entry's FMATERIALID, the material written to this row.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            // Warehouse number filtering applies to the destination warehouse, because TBS is
            // joined on FDESTSTOCKID.
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FDESTSTOCKID ");
            // Only entries flagged on the receiving side are read. The issuing side uses
            // FSTOCKOUTFLAG in the next statement.
            strSql.AppendLine(" WHERE TSE.FSTOCKINFLAG='1' ");//需要更新库存
            // Organization filtering uses the header FSTOCKORGID for receiving rows.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FDESTLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // The closing cut uses the receiving organization and the header FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            // The destination lot columns are grouped, matching the FLOT and FLOTNO written above.
            strSql.AppendLine("TSE.FDESTLOT, ISNULL(TSE.FDESTLOT_TEXT,' '),");
            // Destination warehouse, status and location form the grouping keys in place of
            // FSTOCKID and its companions.
            strSql.AppendLine("TSE.FDESTSTOCKID,TSE.FDESTSTOCKSTATUSID,TSE.FDESTSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the thirteenth statement; the issuing side of the same documents follows.
            sqlSet.Add(strSql.ToString());

            // The same header and entry tables are read again, this time for the issuing side.
            strSql.Clear();
            // The issuing side of the same T_REM transfers: 'O' rows built from the source columns
            // and the issuing organization.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Organization, owner and keeper all come from the *OUT* columns. This keeps the row
            // under the issuing organization even when it differs from the header FSTOCKORGID.
            strSql.AppendLine("TS.FSTOCKOUTORGID FSTOCKORGID,TSE.FOWNERTYPEOUTID FOWNERTYPEID,TSE.FOWNEROUTID FOWNERID,");
            strSql.AppendLine("'O' AS FSTOCKIO,");
            // The material comes from FSRCMATERIALID, and TM is joined on it too, so material
            // number filtering checks the source material.
            strSql.AppendLine("TSE.FSRCMATERIALID AS FMATERIALID,");
            // The auxiliary property is the same entry column on both sides.
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            // The issuing row keeps the entry's FLOT and FLOT_TEXT rather than the destination
            // lot.
            strSql.AppendLine("TSE.FLOT AS FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            // Source warehouse, status and location fill the FSTOCKID, FSTOCKSTATUSID and
            // FSTOCKLOCID positions for this row.
            strSql.AppendLine("TSE.FSRCSTOCKID AS FSTOCKID,TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID,TSE.FSRCSTOCKLOCID AS FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEOUTID FKEEPERTYPEID,TSE.FKEEPEROUTID FKEEPERID,");
            // The dates are the entry's own FPRODUCEDATE and FEXPIRYDATE on both sides.
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            // The BOM also comes from the source column. Each source column must be repeated as
            // itself in GROUP BY.
            strSql.AppendLine("TSE.FSRCBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // The same direction rule as the receiving side applies. A non-GENERAL line therefore
            // subtracts on both sides.
            strSql.AppendLine("SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END) AS FBASEQTY,");
            strSql.AppendLine("SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            strSql.AppendLine(" FROM T_REM_STKTRANSFERIN TS ");
            // Entries are joined on FID, as on the receiving side.
            strSql.AppendLine(" INNER JOIN T_REM_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FSRCMATERIALID ");
            // TBS is joined on FSRCSTOCKID, so warehouse number filtering applies to the source
            // warehouse.
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSRCSTOCKID ");
            // Only entries whose FSTOCKOUTFLAG is '1' give issuing rows. Through its two flags an
            // entry can feed one side, both sides or neither.
            strSql.AppendLine(" WHERE TSE.FSTOCKOUTFLAG='1' ");//需要更新库存
            // The organization filter uses FSTOCKOUTORGID here, not FSTOCKORGID.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKOUTORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // The closing date is looked up for the issuing organization. The two sides of one
            // transfer can therefore be cut at different dates.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKOUTORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY opens with the OUT organization and owner columns to match the SELECT
            // aliases.
            strSql.AppendLine(" GROUP BY TS.FSTOCKOUTORGID,TSE.FOWNERTYPEOUTID,TSE.FOWNEROUTID,");
            strSql.AppendLine("TSE.FSRCMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSRCSTOCKID,TSE.FSRCSTOCKSTATUSID,TSE.FSRCSTOCKLOCID,");
            // Keeper grouping also uses the OUT columns.
            strSql.AppendLine("TSE.FKEEPERTYPEOUTID,TSE.FKEEPEROUTID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FSRCBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the fourteenth statement.
            sqlSet.Add(strSql.ToString());
            #endregion

            #region 销售出库单
            strSql.Clear();
            // Sales issues: 'O' rows under several extra conditions.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("'O' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // FBASEUNITQTY and FAUXUNITQTY are summed; the auxiliary quantity fills the FSECQTY
            // position.
            strSql.AppendLine("SUM(TSE.FBASEUNITQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FAUXUNITQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            // The auxiliary unit fills the FSECUNITID position.
            strSql.AppendLine("TSE.FAUXUNITID AS FSECUNITID ");
            // T_SAL_OUTSTOCK headers provide organization and date for the filters.
            strSql.AppendLine(" FROM T_SAL_OUTSTOCK TS ");
            strSql.AppendLine(" INNER JOIN T_SAL_OUTSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            // The _F table supplies the row type. Entries without an _F row are left out.
            strSql.AppendLine(" INNER JOIN T_SAL_OUTSTOCKENTRY_F TSEF ON TSE.FENTRYID=TSEF.FENTRYID ");
            // The FIN table is joined per document on FID, and its FISGENFORIOS flag applies to
            // every entry of that document.
            strSql.AppendLine(" INNER JOIN T_SAL_OUTSTOCKFIN TSF ON TSE.FID=TSF.FID ");
            // TM is joined on the entry material to give number and forbid status to the common
            // filter.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            // T_BD_MATERIALBASE supplies FISINVENTORY. Materials whose flag is not '1' are left
            // out of sales rows.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TSE.FMATERIALID=TMB.FMATERIALID ");
            // The warehouse join uses the entry's FSTOCKID.
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only row types 'Son' and 'Standard' pass; any other row type, including a blank one,
            // is excluded. FISGENFORIOS must be exactly '0', so NULL does not pass.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' AND (TSEF.FRowType ='Son' OR TSEF.FRowType = 'Standard') AND (TSF.FISGENFORIOS = '0') AND (TMB.FISINVENTORY = '1') ");//需要更新库存
            // Lot filtering reads the entry's FLOT_TEXT.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            // GROUP BY uses TSE.FAUXUNITID, the column behind the FSECUNITID alias.
            strSql.AppendLine("TSE.FAUXUNITID;");
            // Stored as the fifteenth statement.
            sqlSet.Add(strSql.ToString());
            #endregion

            #region 销售退货单
            // Sales returns: 'I' rows. Row type, FISGENFORIOS and FISINVENTORY are filtered as on
            // sales issues.
            strSql.Clear();
            //銷售退貨--錄銷售退貨單
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Returned goods enter as 'I' with positive sums.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // The same base and auxiliary quantity columns as sales issues.
            strSql.AppendLine("SUM(TSE.FBASEUNITQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FAUXUNITQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FAUXUNITID AS FSECUNITID ");
            // T_SAL_RETURNSTOCK headers give organization and date.
            strSql.AppendLine(" FROM T_SAL_RETURNSTOCK TS ");
            strSql.AppendLine(" INNER JOIN T_SAL_RETURNSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            // The _F row, joined per entry on FENTRYID, supplies FRowType.
            strSql.AppendLine(" INNER JOIN T_SAL_RETURNSTOCKENTRY_F TSEF ON TSE.FENTRYID=TSEF.FENTRYID ");
            // The FIN row is joined per document on FID and supplies FISGENFORIOS.
            strSql.AppendLine(" INNER JOIN T_SAL_RETURNSTOCKFIN TSF ON TSE.FID=TSF.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            // FISINVENTORY is read from T_BD_MATERIALBASE on the entry's material.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TSE.FMATERIALID=TMB.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Equality tests fail on NULL, so a NULL in any of the four tested columns excludes
            // the entry.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' AND (TSEF.FRowType ='Son' OR TSEF.FRowType = 'Standard') AND (TSF.FISGENFORIOS = '0')  AND (TMB.FISINVENTORY = '1')");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            // The auxiliary unit column is grouped under its own name.
            strSql.AppendLine("TSE.FAUXUNITID;");
            // Stored as the sixteenth statement.
            sqlSet.Add(strSql.ToString());
            #endregion
            #region 简单生产
            //简单生产入库单
            strSql.Clear();
            // Simple production receipts: 'I' rows with real quantities.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Receipts enter as 'I'.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // Real quantities are summed without a sign change.
            strSql.AppendLine("SUM(TSE.FBASEREALQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECREALQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_SP_INSTOCK headers give organization and date.
            strSql.AppendLine(" FROM T_SP_INSTOCK TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_SP_INSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the seventeenth statement.
            sqlSet.Add(strSql.ToString());
            // Simple production issues: 'O' rows.
            strSql.Clear();
            // A fresh INSERT into the same temporary table, built on the cleared builder.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Issues enter as 'O' with positive sums.
            strSql.AppendLine("'O' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // The quantities read here are the out quantities FBASEOUTQTY and FSECOUTQTY.
            strSql.AppendLine("SUM(TSE.FBASEOUTQTY) AS FBASEQTY,");
            // FSECOUTQTY is the secondary counterpart of FBASEOUTQTY.
            strSql.AppendLine("SUM(TSE.FSECOUTQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_SP_OUTSTOCK headers give organization and date.
            strSql.AppendLine(" FROM T_SP_OUTSTOCK TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_SP_OUTSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the eighteenth statement.
            sqlSet.Add(strSql.ToString());
            //简单生产领料单
            strSql.Clear();
            // Simple production picks: 'O' rows. Base and secondary actual quantities come from
            // the same entry.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Owner and keeper come from the data entry; this pick joins no _A table.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Picks enter as 'O'.
            strSql.AppendLine("'O' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // FBASEACTUALQTY is summed here, unlike the production pick, which reads
            // FBASESTOCKACTUALQTY from its _A table.
            strSql.AppendLine("SUM(TSE.FBASEACTUALQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECACTUALQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_SP_PICKMTRL headers give organization and date.
            strSql.AppendLine(" FROM T_SP_PICKMTRL TS ");
            // Data entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_SP_PICKMTRLDATA TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the nineteenth statement.
            sqlSet.Add(strSql.ToString());
            //简单生产退料单
            strSql.Clear();
            // Simple production returns: 'I' rows.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Returned material enters as 'I'.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // The base quantity is FBASEQTY and the secondary quantity is FSECSTOCKQTY, two
            // columns with different naming.
            strSql.AppendLine("SUM(TSE.FBASEQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECSTOCKQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_SP_RETURNMTRL headers give organization and date.
            strSql.AppendLine(" FROM T_SP_RETURNMTRL TS ");
            // Entries are joined on FID, with no extension table.
            strSql.AppendLine(" INNER JOIN T_SP_RETURNMTRLENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the twentieth statement.
            sqlSet.Add(strSql.ToString());
            #endregion

            #region 组装拆卸单
            // Assembly products: 'I' rows. The sign depends on the header FAFFAIRTYPE.
            strSql.Clear();
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and the product entry's owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Products and sub-items are both labelled 'I'; only the quantity sign tells assembly
            // from disassembly.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // ASSEMBLY, compared in upper case, adds the product quantity; any other type
            // subtracts it. Example: an ASSEMBLY document producing 5 gives +5, and the same line
            // on a DASSEMBLY document gives -5.
            strSql.AppendLine("SUM(CASE WHEN UPPER(TS.FAFFAIRTYPE)='ASSEMBLY' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END) AS FBASEQTY,");
            strSql.AppendLine("SUM(CASE WHEN UPPER(TS.FAFFAIRTYPE)='ASSEMBLY' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END) AS FSECQTY,");
            // Units are the product entry's own.
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_STK_ASSEMBLY headers carry FAFFAIRTYPE, FSTOCKORGID and FDATE.
            strSql.AppendLine(" FROM T_STK_ASSEMBLY TS ");
            // Product entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_STK_ASSEMBLYPRODUCT TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only product entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the product's lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys for products.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the twenty-first statement.
            sqlSet.Add(strSql.ToString());

            // Assembly sub-items: also 'I' rows, but with the opposite sign rule to products.
            strSql.Clear();
            // The sub-item statement writes into the same table as the product rows.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Owner comes from the sub-item entry, not from its product.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Labelled 'I' like the products above.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // DASSEMBLY adds the sub-item quantity and any other type subtracts it. Example: an
            // ASSEMBLY using 2 of a part gives -2 for that part, next to +5 for the product above;
            // a DASSEMBLY gives +2 and -5.
            strSql.AppendLine("SUM(CASE WHEN UPPER(TS.FAFFAIRTYPE)='DASSEMBLY' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END) AS FBASEQTY,");
            strSql.AppendLine("SUM(CASE WHEN UPPER(TS.FAFFAIRTYPE)='DASSEMBLY' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END) AS FSECQTY,");
            // Units are the sub-item's own.
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // The assembly header is reached again, here to reach sub-items through their
            // products.
            strSql.AppendLine(" FROM T_STK_ASSEMBLY TS ");
            // Sub-items are reached through their product entry: the header is linked by TSEH.FID
            // and the sub-item by the product FENTRYID. A product entry without sub-items
            // contributes nothing here.
            strSql.AppendLine(" INNER JOIN T_STK_ASSEMBLYPRODUCT TSEH ON TSEH.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_STK_ASSEMBLYSUBITEM TSE ON TSE.FENTRYID=TSEH.FENTRYID");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // The stock flag tested is the sub-item's own; the product entry's flag is not checked
            // in this statement.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // Material, warehouse and lot filters apply to the sub-item's own columns.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // The closing cut still uses the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY uses only sub-item columns, so sub-items of different products with equal
            // dimensions merge.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the twenty-second statement.
            sqlSet.Add(strSql.ToString());
            #endregion

            #region 库存其他入库单
            // Other receipts, issuing side: 'I' rows read from the entry's main columns.
            strSql.Clear();
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner for the main side.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // The main side enters as 'I'; the receive side below enters as 'O'.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // FBASEUNITQTY and FAUXUNITQTY, summed as stored.
            strSql.AppendLine("SUM(TSE.FBASEUNITQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FAUXUNITQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            // The auxiliary unit fills the FSECUNITID position.
            strSql.AppendLine("TSE.FAUXUNITID AS FSECUNITID ");
            // T_STK_INSTOCK headers give organization and date.
            strSql.AppendLine(" FROM T_STK_INSTOCK TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_STK_INSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            // The FIN table is joined per document, and only documents whose FISGENFORIOS is
            // exactly '0' pass.
            strSql.AppendLine(" INNER JOIN T_STK_INSTOCKFIN TSF ON TSE.FID=TSF.FID ");
            // TM is joined on the entry material for number and forbid status.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // FSTOCKFLAG gates the main columns. The receive side below is gated on
            // FRECEIVESTOCKFLAG instead, so one entry can feed both statements.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' AND TSF.FISGENFORIOS = '0' ");//需要更新库存
            // The filter receives the header organization and the main lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the main-side keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            // The auxiliary unit column is grouped under its own name.
            strSql.AppendLine("TSE.FAUXUNITID;");
            // Stored as the twenty-third statement.
            sqlSet.Add(strSql.ToString());

            // The receive side of the same T_STK_INSTOCK entries: 'O' rows built from the
            // FRECEIVE* columns.
            strSql.Clear();
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            // Both sides of this document share the header FSTOCKORGID.
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Owner, auxiliary property, lot, warehouse, status, location and MTO come from the
            // FRECEIVE* columns. Keeper, dates and BOM still come from the main entry columns.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FRECEIVEOWNERTYPEID AS FOWNERTYPEID,TSE.FRECEIVEOWNERID AS FOWNERID,");
            // The receive columns enter as 'O'.
            strSql.AppendLine("'O' AS FSTOCKIO,");
            // The material is the same entry FMATERIALID as on the main side; there is no FRECEIVE
            // material column here.
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            // The ISNULL to 0 is applied to FRECEIVEAUXPROPID and repeated in GROUP BY in the same
            // form.
            strSql.AppendLine("ISNULL(TSE.FRECEIVEAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FRECEIVELOT AS FLOT, ISNULL(TSE.FRECEIVELOT_TEXT,' ') AS FLOTNO,");
            // FRECEIVESTOCKSTATUS is aliased to FSTOCKSTATUSID; the column has no ID suffix, and
            // GROUP BY must use it under that name.
            strSql.AppendLine("TSE.FRECEIVESTOCKID AS FSTOCKID,TSE.FRECEIVESTOCKSTATUS AS FSTOCKSTATUSID,TSE.FRECEIVESTOCKLOCID AS FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            // The MTO number comes from FRECEIVEMTONO and is padded to ' ' like every other MTO
            // number.
            strSql.AppendLine("ISNULL(TSE.FRECEIVEMTONO,' ') AS FMTONO,");
            // These are the same FBASEUNITQTY and FAUXUNITQTY as the 'I' statement, so when both
            // flags are '1' an entry gives equal quantities on both sides.
            strSql.AppendLine("SUM(TSE.FBASEUNITQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FAUXUNITQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            // The auxiliary unit again fills FSECUNITID.
            strSql.AppendLine("TSE.FAUXUNITID AS FSECUNITID ");
            // The same header table as the 'I' statement above.
            strSql.AppendLine(" FROM T_STK_INSTOCK TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_STK_INSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            // The FIN row is needed again for the FISGENFORIOS test.
            strSql.AppendLine(" INNER JOIN T_STK_INSTOCKFIN TSF ON TSE.FID=TSF.FID ");
            // The material join is unchanged from the main side.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            // TBS is joined on FRECEIVESTOCKID, so warehouse number filtering applies to the
            // receive warehouse.
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FRECEIVESTOCKID ");
            // Besides the flag, rows need a positive FRECEIVESTOCKID and FRECEIVESTOCKSTATUS.
            // Entries with 0 or NULL in either are left out.
            strSql.AppendLine(" WHERE TSE.FRECEIVESTOCKFLAG='1' AND TSF.FISGENFORIOS = '0' AND TSE.FRECEIVESTOCKID > 0 AND TSE.FRECEIVESTOCKSTATUS > 0 ");//需要更新库存
            // Lot filtering uses FRECEIVELOT_TEXT, the same column that supplies FLOTNO for these
            // rows.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FRECEIVELOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE, as for the main side.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY opens with the FRECEIVE owner columns selected above.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FRECEIVEOWNERTYPEID,TSE.FRECEIVEOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FRECEIVEAUXPROPID,0),");
            strSql.AppendLine("TSE.FRECEIVELOT, ISNULL(TSE.FRECEIVELOT_TEXT,' '),");
            strSql.AppendLine("TSE.FRECEIVESTOCKID,TSE.FRECEIVESTOCKSTATUS,TSE.FRECEIVESTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FRECEIVEMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FAUXUNITID;");
            // Stored as the twenty-fourth statement.
            sqlSet.Add(strSql.ToString());

            // Lot adjustments: 'I' rows whose sign comes from the entry FCONVERTTYPE.
            strSql.Clear();
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Every adjustment line is labelled 'I'; the CASE below sets its sign.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // 'B', in upper case, adds; any other value subtracts. Example: a pair of 8-unit
            // lines, one 'B' and one not, gives +8 under one lot and -8 under the other.
            strSql.AppendLine("SUM(CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END) AS FBASEQTY,");
            strSql.AppendLine("SUM(CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END) AS FSECQTY,");
            // Units are the entry's own.
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_STK_LOTADJUST headers give organization and date.
            strSql.AppendLine(" FROM T_STK_LOTADJUST TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_STK_LOTADJUSTENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry's lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            // Each entry's own lot is grouped, so the added and subtracted lines of one adjustment
            // land on separate rows when their lots differ.
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the twenty-fifth statement.
            sqlSet.Add(strSql.ToString());

            // Miscellaneous receipts: 'I' rows signed by the header FSTOCKDIRECT.
            strSql.Clear();
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Lines are labelled 'I'; FSTOCKDIRECT decides the sign.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // FSTOCKDIRECT is compared as stored, without UPPER. A GENERAL line adds, and any
            // other value subtracts: 6 GENERAL and 2 otherwise sum to 4.
            strSql.AppendLine("SUM(CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END) AS FBASEQTY,");
            strSql.AppendLine("SUM(CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END) AS FSECQTY,");
            // Units are the entry's own.
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_STK_MISCELLANEOUS headers carry FSTOCKDIRECT, which the CASE reads for each line.
            strSql.AppendLine(" FROM T_STK_MISCELLANEOUS TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_STK_MISCELLANEOUSENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the twenty-sixth statement.
            sqlSet.Add(strSql.ToString());

            // Miscellaneous issues: 'O' rows with the same FSTOCKDIRECT sign rule as miscellaneous
            // receipts.
            strSql.Clear();
            // A new INSERT on the cleared builder, for miscellaneous issues.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Labelled 'O'; the FSTOCKDIRECT CASE can still make the summed quantity negative.
            strSql.AppendLine("'O' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // A non-GENERAL line enters negated, so a GENERAL issue of 5 and another line of 3 sum
            // to 2.
            strSql.AppendLine("SUM(CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END) AS FBASEQTY,");
            strSql.AppendLine("SUM(CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END) AS FSECQTY,");
            // Units are the entry's own.
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_STK_MISDELIVERY headers carry FSTOCKDIRECT, FSTOCKORGID and FDATE.
            strSql.AppendLine(" FROM T_STK_MISDELIVERY TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_STK_MISDELIVERYENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the twenty-seventh statement.
            sqlSet.Add(strSql.ToString());

            // T_STK_OEMINSTOCK receipts: 'I' rows with plain summed quantities.
            strSql.Clear();
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Labelled 'I'.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // FBASEQTY and FSECQTY are summed as stored.
            strSql.AppendLine("SUM(TSE.FBASEQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_STK_OEMINSTOCK headers give organization and date.
            strSql.AppendLine(" FROM T_STK_OEMINSTOCK TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_STK_OEMINSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read; no other condition limits this
            // source.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the twenty-eighth statement.
            sqlSet.Add(strSql.ToString());
            #endregion

            #region 委外入库退货单
            // T_STK_OEMINSTOCKRTN returns: 'I' rows with plain summed quantities.
            strSql.Clear();
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Labelled 'I', like the matching receipts.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // Quantities are summed as stored. The FRETURNTYPE test below, not a CASE, limits
            // which returns count.
            strSql.AppendLine("SUM(TSE.FBASEQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_STK_OEMINSTOCKRTN headers carry FRETURNTYPE, FSTOCKORGID and FDATE.
            strSql.AppendLine(" FROM T_STK_OEMINSTOCKRTN TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_STK_OEMINSTOCKRTNENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only headers with FRETURNTYPE 'StockReMat' are read, compared as stored.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' AND TS.FRETURNTYPE='StockReMat' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the twenty-ninth statement.
            sqlSet.Add(strSql.ToString());
            #endregion

            #region 状态转换单
            // Status conversions: 'I' rows signed by FCONVERTTYPE.
            strSql.Clear();
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Every conversion line is labelled 'I'; FCONVERTTYPE sets its sign.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // 'B' adds and any other value subtracts. A 3-unit 'B' line and a 3-unit line of
            // another type give +3 and -3 under their own status.
            strSql.AppendLine("SUM(CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END) AS FBASEQTY,");
            strSql.AppendLine("SUM(CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END) AS FSECQTY,");
            // Units are the entry's own.
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_STK_STATUSCONVERT headers give organization and date.
            strSql.AppendLine(" FROM T_STK_STATUSCONVERT TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_STK_STATUSCONVERTENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            // Each entry's own status is grouped, so lines of one document stay apart when their
            // statuses differ.
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the thirtieth statement.
            sqlSet.Add(strSql.ToString());

            // Stock conversions: 'I' rows, with the same FCONVERTTYPE rule as status conversions.
            strSql.Clear();
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Labelled 'I'; FCONVERTTYPE sets the sign.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // Example: a 'b' line of 4 counts as +4, because UPPER is applied before the
            // comparison.
            strSql.AppendLine("SUM(CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END) AS FBASEQTY,");
            strSql.AppendLine("SUM(CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_STK_STOCKCONVERT headers give organization and date.
            strSql.AppendLine(" FROM T_STK_STOCKCONVERT TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_STK_STOCKCONVERTENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the thirty-first statement.
            sqlSet.Add(strSql.ToString());
            #endregion

            #region 盘盈
            // Count gains: 'I' rows using the gain quantities.
            strSql.Clear();
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Gains are labelled 'I' with positive sums.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // FBASEGAINQTY and FSECGAINQTY are the gain columns, not a general quantity.
            strSql.AppendLine("SUM(TSE.FBASEGAINQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECGAINQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_STK_STKCOUNTGAIN headers give organization and date.
            strSql.AppendLine(" FROM T_STK_STKCOUNTGAIN TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_STK_STKCOUNTGAINENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the thirty-second statement.
            sqlSet.Add(strSql.ToString());
            #endregion

            #region 盘亏

            // Count losses: 'O' rows using the loss quantities. They stay positive like every
            // other 'O' row.
            strSql.Clear();
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("'O' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // FBASELOSSQTY and FSECLOSSQTY are the loss columns.
            strSql.AppendLine("SUM(TSE.FBASELOSSQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECLOSSQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_STK_STKCOUNTLOSS headers give organization and date.
            strSql.AppendLine(" FROM T_STK_STKCOUNTLOSS TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_STK_STKCOUNTLOSSENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the thirty-third statement.
            sqlSet.Add(strSql.ToString());
            #endregion

            #region 库存调拨单
            // Direct stock transfers, receiving side: 'I' rows at the destination dimensions.
            strSql.Clear();
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Receiving rows use the header FSTOCKORGID and the entry's owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("'I' AS FSTOCKIO,");
            // The entry's FMATERIALID labels the receiving row.
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            // The destination lot and its text are used, as on T_REM transfers.
            strSql.AppendLine("TSE.FDESTLOT AS FLOT, ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO,");
            // Destination warehouse, status and location fill the common positions.
            strSql.AppendLine("TSE.FDESTSTOCKID AS FSTOCKID,TSE.FDESTSTOCKSTATUSID FSTOCKSTATUSID,TSE.FDESTSTOCKLOCID FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // Non-GENERAL directions, compared in upper case, enter negated, following the same
            // rule as the T_REM transfers.
            strSql.AppendLine("SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END) AS FBASEQTY,");
            strSql.AppendLine("SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // This header table also holds step transfer-ins, told apart by FOBJECTTYPEID.
            strSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            // The _T row supplies FRowType. Entries without a _T row are left out.
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY_T TSET ON TSET.FENTRYID=TSE.FENTRYID ");
            // TM is joined on the entry material for number and forbid status.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            // TMB is joined on the entry's FMATERIALID for the FISINVENTORY test.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TSE.FMATERIALID=TMB.FMATERIALID ");
            // Warehouse numbers are matched on the destination warehouse.
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FDESTSTOCKID ");
            // Only FOBJECTTYPEID 'STK_TransferDirect' is read here; the other object types in this
            // table go to the step transfer queries below. Row types 'Son', 'Standard' and ' '
            // pass, FISINVENTORY must be '1', and FISGENFORIOS may be any non-NULL value other
            // than '1'.
            strSql.AppendLine(" WHERE TSE.FSTOCKINFLAG='1' AND TS.FISGENFORIOS<>'1' AND TS.FOBJECTTYPEID='STK_TransferDirect' AND (TSET.FRowType ='Son' OR TSET.FRowType = 'Standard' OR TSET.FRowType=' ') AND TMB.FISINVENTORY = '1'  ");//需要更新库存
            // The filter receives the header organization and FDESTLOT_TEXT, the lot text written
            // to FLOTNO.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FDESTLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the receiving organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys, using the destination columns.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FDESTLOT, ISNULL(TSE.FDESTLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FDESTSTOCKID,TSE.FDESTSTOCKSTATUSID,TSE.FDESTSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the thirty-fourth statement.
            sqlSet.Add(strSql.ToString());

            // Direct stock transfers, issuing side: 'O' rows built from the source columns and the
            // issuing organization.
            strSql.Clear();
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // The OUT organization, owner and keeper columns, as on the T_REM issuing side.
            strSql.AppendLine("TS.FSTOCKOUTORGID FSTOCKORGID,TSE.FOWNERTYPEOUTID FOWNERTYPEID,TSE.FOWNEROUTID FOWNERID,");
            strSql.AppendLine("'O' AS FSTOCKIO,");
            // The source material is written, and TM, TMB and the filters use it too.
            strSql.AppendLine("TSE.FSRCMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            // The entry's FLOT and FLOT_TEXT, not the destination lot.
            strSql.AppendLine("TSE.FLOT AS FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            // Source warehouse, status and location fill the common positions.
            strSql.AppendLine("TSE.FSRCSTOCKID AS FSTOCKID,TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID,TSE.FSRCSTOCKLOCID AS FSTOCKLOCID,");
            // The keeper comes from the OUT columns.
            strSql.AppendLine("TSE.FKEEPERTYPEOUTID FKEEPERTYPEID,TSE.FKEEPEROUTID FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            // The source BOM is written and grouped.
            strSql.AppendLine("TSE.FSRCBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // The same direction rule as the receiving side, so a non-GENERAL line subtracts here
            // too.
            strSql.AppendLine("SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END) AS FBASEQTY,");
            strSql.AppendLine("SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // The same header table, read again for the issuing side.
            strSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            // The _T row is still required, for the same FRowType test.
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY_T TSET ON TSET.FENTRYID=TSE.FENTRYID ");
            // TM is joined on the source material, so material filtering checks FSRCMATERIALID.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FSRCMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TSE.FSRCMATERIALID=TMB.FMATERIALID ");
            // Warehouse numbers are matched on the source warehouse.
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSRCSTOCKID ");
            // The conditions match the receiving side, with FSTOCKOUTFLAG in place of
            // FSTOCKINFLAG. FISINVENTORY is checked on the source material.
            strSql.AppendLine(" WHERE TSE.FSTOCKOUTFLAG='1' AND TS.FISGENFORIOS<>'1' AND (TS.FOBJECTTYPEID='STK_TransferDirect') AND (TSET.FRowType ='Son' OR TSET.FRowType = 'Standard' OR TSET.FRowType=' ') AND TMB.FISINVENTORY = '1' "); //需要更新库存
            // The filter receives FSTOCKOUTORGID and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKOUTORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // The closing cut is looked up for the issuing organization.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKOUTORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY opens with the OUT columns that the SELECT aliases.
            strSql.AppendLine(" GROUP BY TS.FSTOCKOUTORGID,TSE.FOWNERTYPEOUTID,TSE.FOWNEROUTID,");
            strSql.AppendLine("TSE.FSRCMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSRCSTOCKID,TSE.FSRCSTOCKSTATUSID,TSE.FSRCSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEOUTID,TSE.FKEEPEROUTID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FSRCBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the thirty-fifth statement.
            sqlSet.Add(strSql.ToString());
            #endregion
            #region 分步式调入单
            //调入
            strSql.Clear();
            // Step transfer-in documents, receiving side: 'I' rows with plain sums and no
            // direction sign.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner for the receiving side.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Every entry flagged FSTOCKINFLAG gives a receiving row; FVESTONWAY is not tested in
            // this statement.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            // The destination lot and its text fill FLOT and FLOTNO.
            strSql.AppendLine("TSE.FDESTLOT AS FLOT, ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO,");
            // Destination warehouse, status and location fill the common positions.
            strSql.AppendLine("TSE.FDESTSTOCKID AS FSTOCKID,TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID,TSE.FDESTSTOCKLOCID AS FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // Plain FBASEQTY and FSECQTY, without the path loss that the A and B statements add.
            strSql.AppendLine("SUM(TSE.FBASEQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // Step transfer-ins share the header table with direct transfers.
            strSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            // No _T join here, so entries without a _T row still count on this side.
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            // TM is joined on the entry's FMATERIALID.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            // Warehouse numbers are matched on the destination warehouse.
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FDESTSTOCKID ");
            // Only FOBJECTTYPEID 'STK_TRANSFERIN' is read, so direct transfers in the same table
            // are not counted twice.
            strSql.AppendLine(" WHERE TSE.FSTOCKINFLAG='1' AND TS.FISGENFORIOS<>'1' AND TS.FOBJECTTYPEID='STK_TRANSFERIN' ");//需要更新库存
            // The filter receives the header organization and FDESTLOT_TEXT.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FDESTLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the receiving organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys with the destination columns.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FDESTLOT, ISNULL(TSE.FDESTLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FDESTSTOCKID,TSE.FDESTSTOCKSTATUSID,TSE.FDESTSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the thirty-sixth statement.
            sqlSet.Add(strSql.ToString());
            //调出方--在途归属A
            strSql.Clear();
            // The issuing side of step transfer-ins whose FVESTONWAY is 'A': 'O' rows under the
            // issuing organization and the source columns.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // The OUT organization, owner and keeper columns place these rows under the issuing
            // organization.
            strSql.AppendLine("TS.FSTOCKOUTORGID AS FSTOCKORGID,TSE.FOWNERTYPEOUTID AS FOWNERTYPEID,TSE.FOWNEROUTID AS FOWNERID,");
            // Labelled 'O'.
            strSql.AppendLine("'O' AS FSTOCKIO,");
            // The source material is written and used by TM.
            strSql.AppendLine("TSE.FSRCMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            // The entry's own lot and text.
            strSql.AppendLine("TSE.FLOT AS FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            // Source warehouse, status and location fill the common positions.
            strSql.AppendLine("TSE.FSRCSTOCKID AS FSTOCKID,TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID,TSE.FSRCSTOCKLOCID AS FSTOCKLOCID,");
            // The keeper comes from the OUT columns.
            strSql.AppendLine("TSE.FKEEPERTYPEOUTID AS FKEEPERTYPEID,TSE.FKEEPEROUTID AS FKEEPERID,");
            // Dates and MTO come from the FSRC columns, not from the columns used on the receiving
            // row.
            strSql.AppendLine("TSE.FSRCPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FSRCEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FSRCBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FSRCMTONO,' ') AS FMTONO,");
            // The path loss is added to the quantity. Example: 100 received with 2 lost on the way
            // gives an issued row of 102.
            strSql.AppendLine("SUM(TSE.FBASEQTY+TSET.FBASEPATHLOSSQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECQTY+TSET.FSECPATHLOSSQTY) AS FSECQTY,");
            // Units are the entry's own.
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // The same step transfer-in documents as the receiving statement.
            strSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            // The _T row supplies the path loss; entries without one are dropped.
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY_T TSET ON TSE.FENTRYID=TSET.FENTRYID ");
            // TM is joined on FSRCMATERIALID, so material filtering checks the source material.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FSRCMATERIALID ");
            // Warehouse numbers are matched on the source warehouse.
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSRCSTOCKID ");
            // A document has one FVESTONWAY value, so it feeds either this 'A' statement or the
            // 'B' statement below, never both.
            strSql.AppendLine(" WHERE TSE.FSTOCKOUTFLAG='1' AND TS.FISGENFORIOS<>'1' AND TS.FVESTONWAY ='A' AND TS.FOBJECTTYPEID='STK_TRANSFERIN' ");//需要更新库存
            // The filter receives FSTOCKOUTORGID and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKOUTORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // The closing cut uses the issuing organization.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKOUTORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY opens with the OUT organization and owner columns.
            strSql.AppendLine(" GROUP BY TS.FSTOCKOUTORGID,TSE.FOWNERTYPEOUTID,TSE.FOWNEROUTID,");
            strSql.AppendLine("TSE.FSRCMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSRCSTOCKID,TSE.FSRCSTOCKSTATUSID,TSE.FSRCSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEOUTID,TSE.FKEEPEROUTID,");
            // The FSRC dates are grouped as selected.
            strSql.AppendLine("TSE.FSRCPRODUCEDATE,");
            strSql.AppendLine("TSE.FSRCEXPIRYDATE,");
            strSql.AppendLine("TSE.FSRCBOMID,");
            strSql.AppendLine("ISNULL(TSE.FSRCMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the thirty-seventh statement.
            sqlSet.Add(strSql.ToString());
            //调入方--在途归属B
            strSql.Clear();
            // Step transfer-ins whose FVESTONWAY is 'B': 'O' rows under the receiving organization
            // at the destination dimensions.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner, the same as the receiving statement.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Labelled 'O' although it uses the destination dimensions.
            strSql.AppendLine("'O' AS FSTOCKIO,");
            // The entry's FMATERIALID is written, as on the receiving side.
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            // The destination lot and its text fill FLOT and FLOTNO.
            strSql.AppendLine("TSE.FDESTLOT AS FLOT, ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO,");
            // Destination warehouse, status and location fill the common positions.
            strSql.AppendLine("TSE.FDESTSTOCKID AS FSTOCKID,TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID,TSE.FDESTSTOCKLOCID AS FSTOCKLOCID,");
            // The keeper comes from the entry's main columns.
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            // The dates are the entry's own, as on the receiving row.
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // The path loss is added here as well: 100 plus 2 lost gives 102.
            strSql.AppendLine("SUM(TSE.FBASEQTY+TSET.FBASEPATHLOSSQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECQTY+TSET.FSECPATHLOSSQTY) AS FSECQTY,");
            // Units are the entry's own.
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // The same step transfer-in documents again.
            strSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            // The _T row supplies the path loss, and entries without one drop out.
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY_T TSET ON TSE.FENTRYID=TSET.FENTRYID ");
            // TM is joined on the entry's FMATERIALID.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            // Warehouse numbers are matched on the destination warehouse.
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FDESTSTOCKID ");

            // These rows are gated on FSTOCKOUTFLAG, although they are built from the destination
            // columns. Lot filtering uses FDESTLOT_TEXT.
            strSql.AppendLine(" WHERE TSE.FSTOCKOUTFLAG='1' AND TS.FISGENFORIOS<>'1' AND TS.FVESTONWAY ='B' AND TS.FOBJECTTYPEID='STK_TRANSFERIN' ");//需要更新库存
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FDESTLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // These rows share every grouping key with the receiving statement's rows for the same
            // entries; they differ only in FSTOCKIO and the added path loss.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FDESTLOT, ISNULL(TSE.FDESTLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FDESTSTOCKID,TSE.FDESTSTOCKSTATUSID,TSE.FDESTSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the thirty-eighth statement.
            sqlSet.Add(strSql.ToString());
            #endregion
            #region 分步式调出单
            //调出
            strSql.Clear();
            // Step transfer-out documents, issuing side: 'O' rows at the source warehouse, status
            // and location.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Labelled 'O'.
            strSql.AppendLine("'O' AS FSTOCKIO,");
            // The entry's FMATERIALID is written.
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            // The entry's own lot and text.
            strSql.AppendLine("TSE.FLOT AS FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            // Source warehouse, status and location fill the common positions.
            strSql.AppendLine("TSE.FSRCSTOCKID AS FSTOCKID,TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID,TSE.FSRCSTOCKLOCID AS FSTOCKLOCID,");
            // The keeper comes from the main columns.
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // FBASEQTY and FSECQTY are summed without a direction sign.
            strSql.AppendLine("SUM(TSE.FBASEQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_STK_STKTRANSFEROUT headers carry FOBJECTTYPEID, FVESTONWAY and the organizations.
            strSql.AppendLine(" FROM T_STK_STKTRANSFEROUT TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFEROUTENTRY TSE ON TSE.FID=TS.FID ");
            // TM is joined on the entry's FMATERIALID.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            // Warehouse numbers are matched on the source warehouse.
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSRCSTOCKID ");
            // Only FOBJECTTYPEID 'STK_TRANSFEROUT' is read, and FISGENFORIOS may be any non-NULL
            // value other than '1'.
            strSql.AppendLine(" WHERE TSE.FSTOCKOUTFLAG='1' AND TS.FISGENFORIOS<>'1' AND TS.FOBJECTTYPEID='STK_TRANSFEROUT' ");//需要更新库存
            // The filter receives the header FSTOCKORGID and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // The source warehouse columns are grouped, matching the SELECT.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSRCSTOCKID,TSE.FSRCSTOCKSTATUSID,TSE.FSRCSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the thirty-ninth statement.
            sqlSet.Add(strSql.ToString());

            //调出方--在途归属A
            strSql.Clear();
            // Step transfer-outs whose FVESTONWAY is 'A': 'I' rows under the header organization
            // at the source warehouse, gated on FSTOCKINFLAG.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // The same organization and owner as the step-out issuing row.
            strSql.AppendLine("TS.FSTOCKORGID AS FSTOCKORGID,TSE.FOWNERTYPEID AS FOWNERTYPEID,TSE.FOWNERID AS FOWNERID,");
            // Labelled 'I'.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            // The entry's FMATERIALID, as on the issuing row.
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            // The entry's own lot and text.
            strSql.AppendLine("TSE.FLOT AS FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            // The warehouse, status and location are the source ones, the same as on the issuing
            // row above.
            strSql.AppendLine("TSE.FSRCSTOCKID AS FSTOCKID,TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID,TSE.FSRCSTOCKLOCID AS FSTOCKLOCID,");
            // The keeper comes from the main columns.
            strSql.AppendLine("TSE.FKEEPERTYPEID AS FKEEPERTYPEID,TSE.FKEEPERID AS FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // Plain sums, equal to the issuing row's for the same entries.
            strSql.AppendLine("SUM(TSE.FBASEQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // The same step transfer-out documents.
            strSql.AppendLine(" FROM T_STK_STKTRANSFEROUT TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFEROUTENTRY TSE ON TSE.FID=TS.FID ");
            // TM is joined on the entry's FMATERIALID.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            // Warehouse numbers are matched on the source warehouse.
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSRCSTOCKID ");
            // FVESTONWAY 'A' and 'B' are exclusive per document, so each document takes one of
            // this statement and the next.
            strSql.AppendLine(" WHERE TSE.FSTOCKINFLAG='1' AND TS.FISGENFORIOS<>'1' AND TS.FVESTONWAY='A' AND TS.FOBJECTTYPEID='STK_TRANSFEROUT' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // The grouping keys are identical to the step-out issuing statement. For an entry with
            // both flags '1' and FVESTONWAY 'A', the two rows differ only in FSTOCKIO.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSRCSTOCKID,TSE.FSRCSTOCKSTATUSID,TSE.FSRCSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the fortieth statement.
            sqlSet.Add(strSql.ToString());
            //调入方--在途归属B
            strSql.Clear();
            // Step transfer-outs whose FVESTONWAY is 'B': 'I' rows under the receiving
            // organization at the destination dimensions.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Organization, owner and keeper come from the *IN* columns, and the material and BOM
            // from the FDEST columns.
            strSql.AppendLine("TS.FSTOCKINORGID AS FSTOCKORGID,TSE.FOWNERTYPEINID AS FOWNERTYPEID,TSE.FOWNERINID AS FOWNERID,");
            // Labelled 'I'.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            // The destination material is written, and TM joins on it too.
            strSql.AppendLine("TSE.FDESTMATERIALID AS FMATERIALID,");
            // The auxiliary property is the entry's common column.
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            // The destination lot and its text.
            strSql.AppendLine("TSE.FDESTLOT AS FLOT, ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO,");
            // Destination warehouse, status and location fill the common positions.
            strSql.AppendLine("TSE.FDESTSTOCKID AS FSTOCKID,TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID,TSE.FDESTSTOCKLOCID AS FSTOCKLOCID,");
            // The keeper comes from the IN columns.
            strSql.AppendLine("TSE.FKEEPERTYPEINID AS FKEEPERTYPEID,TSE.FKEEPERINID AS FKEEPERID,");
            // Dates and MTO come from the FDEST columns.
            strSql.AppendLine("TSE.FDESTPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FDESTEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FDESTBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FDESTMTONO,' ') AS FMTONO,");
            // Plain sums without path loss.
            strSql.AppendLine("SUM(TSE.FBASEQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // The same step transfer-out documents.
            strSql.AppendLine(" FROM T_STK_STKTRANSFEROUT TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFEROUTENTRY TSE ON TSE.FID=TS.FID ");
            // TM is joined on FDESTMATERIALID, so material filtering checks the destination
            // material.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FDESTMATERIALID ");
            // Warehouse numbers are matched on the destination warehouse.
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FDESTSTOCKID ");
            // Gated on FSTOCKINFLAG, FVESTONWAY 'B' and the STK_TRANSFEROUT object type.
            strSql.AppendLine(" WHERE TSE.FSTOCKINFLAG='1' AND TS.FISGENFORIOS<>'1' AND TS.FVESTONWAY ='B' AND TS.FOBJECTTYPEID='STK_TRANSFEROUT' ");//需要更新库存
            // Organization filtering and the closing date both use FSTOCKINORGID for these rows.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKINORGID", "TM.FNumber", "TBS.FNumber", "TSE.FDESTLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // The closing cut is looked up for the receiving organization.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKINORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY opens with the IN organization and owner columns.
            strSql.AppendLine(" GROUP BY TS.FSTOCKINORGID,TSE.FOWNERTYPEINID,TSE.FOWNERINID,");
            strSql.AppendLine("TSE.FDESTMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FDESTLOT, ISNULL(TSE.FDESTLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FDESTSTOCKID,TSE.FDESTSTOCKSTATUSID,TSE.FDESTSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEINID,TSE.FKEEPERINID,");
            strSql.AppendLine("TSE.FDESTPRODUCEDATE,");
            strSql.AppendLine("TSE.FDESTEXPIRYDATE,");
            strSql.AppendLine("TSE.FDESTBOMID,");
            strSql.AppendLine("ISNULL(TSE.FDESTMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the forty-first statement.
            sqlSet.Add(strSql.ToString());
            #endregion
            #region 消耗
            //T_SUB_EXCONSUME
            strSql.Clear();
            // Subcontract consumption: 'O' rows.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Labelled 'O' with positive sums.
            strSql.AppendLine("'O' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // The base quantity is FBASEUNITQTY and the secondary quantity is FSECACTUALQTY.
            strSql.AppendLine("SUM(TSE.FBASEUNITQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECACTUALQTY) AS FSECQTY,");
            // Units are the entry's own.
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_SUB_EXCONSUME headers give organization and date.
            strSql.AppendLine(" FROM T_SUB_EXCONSUME TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_SUB_EXCONSUMEENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the forty-second statement.
            sqlSet.Add(strSql.ToString());

            //补料单
            strSql.Clear();
            // Subcontract feeds: 'O' rows. Quantities and units come from the _Q table, matched on
            // FID and FENTRYID.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // The owner comes from TSE, while quantities come from TSEQ.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Labelled 'O'.
            strSql.AppendLine("'O' AS FSTOCKIO,");
            // The entry's material id is written.
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // The quantities come from TSEQ, and GROUP BY repeats TSEQ for the units.
            strSql.AppendLine("SUM(TSEQ.FBASESTOCKACTUALQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSEQ.FSECACTUALQTY) AS FSECQTY,");
            strSql.AppendLine("TSEQ.FBASEUNITID,");
            strSql.AppendLine("TSEQ.FSECUNITID ");
            // T_SUB_FEEDMTRL headers give organization and date.
            strSql.AppendLine(" FROM T_SUB_FEEDMTRL TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_SUB_FEEDMTRLENTRY TSE ON TSE.FID=TS.FID ");
            // Entries with no _Q row add nothing to this statement.
            strSql.AppendLine(" INNER JOIN T_SUB_FEEDMTRLENTRY_Q TSEQ ON TSE.FID=TSEQ.FID AND TSE.FENTRYID=TSEQ.FENTRYID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // The stock flag is tested on TSE, not on TSEQ.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY keeps the TSE owner columns, as selected.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            // The units are grouped from TSEQ, as selected.
            strSql.AppendLine("TSEQ.FBASEUNITID,");
            strSql.AppendLine("TSEQ.FSECUNITID;");
            // Stored as the forty-third statement.
            sqlSet.Add(strSql.ToString());

            //领料单
            strSql.Clear();
            // Subcontract picks: 'O' rows. Owner and keeper come from the _A table.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Owner and keeper are read from TSEQ, an alias for the _A table here. GROUP BY uses
            // the same alias.
            strSql.AppendLine("TS.FSTOCKORGID,TSEQ.FOWNERTYPEID,TSEQ.FOWNERID,");
            strSql.AppendLine("'O' AS FSTOCKIO,");
            // The entry's material id is written.
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            // Warehouse, status and location come from TSE.
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSEQ.FKEEPERTYPEID,TSEQ.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' ') AS FMTONO,");
            // Both quantities are read from TSE, unlike the production and T_REM picks, which take
            // the base quantity from their _A table.
            strSql.AppendLine("SUM(TSE.FBASESTOCKACTUALQTY) AS FBASEQTY,");
            strSql.AppendLine("SUM(TSE.FSECACTUALQTY) AS FSECQTY,");
            // Units are the entry's own.
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_SUB_PICKMTRL headers give organization and date.
            strSql.AppendLine(" FROM T_SUB_PICKMTRL TS ");
            strSql.AppendLine(" INNER JOIN T_SUB_PICKMTRLDATA TSE ON TSE.FID=TS.FID ");
            // The _A row is matched on both FID and FENTRYID. Entries without one are left out.
            strSql.AppendLine(" INNER JOIN T_SUB_PICKMTRLDATA_A TSEQ ON TSE.FID=TSEQ.FID AND TSE.FENTRYID=TSEQ.FENTRYID ");
            // TM is joined on the entry's material.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY takes owner from TSEQ, as in the SELECT.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSEQ.FOWNERTYPEID,TSEQ.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSEQ.FKEEPERTYPEID,TSEQ.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSE.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // Stored as the forty-fourth statement.
            sqlSet.Add(strSql.ToString());

            //退料单
            strSql.Clear();
            // Subcontract returns: 'I' rows. The MTO number comes from the _A table.
            strSql.AppendLine(" INSERT /*+ APPEND */ INTO " + this._tmpBillDataTbl + " ( ");
            strSql.AppendLine(columnStr);
            strSql.AppendLine(")");
            strSql.AppendLine(" SELECT NEWID() FGUID,0 FORDERBY,");
            // Header organization and entry owner.
            strSql.AppendLine("TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            // Labelled 'I'.
            strSql.AppendLine("'I' AS FSTOCKIO,");
            strSql.AppendLine("TSE.FMATERIALID AS FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID,");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO,");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE AS FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE AS FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID AS FBOMID,");
            // The MTO number comes from TSEA, and GROUP BY repeats ISNULL(TSEA.FMTONO,' ') to
            // match.
            strSql.AppendLine("ISNULL(TSEA.FMTONO,' ') AS FMTONO,");
            // FBASESTOCKQTY from TSE is the base quantity.
            strSql.AppendLine("SUM(TSE.FBASESTOCKQTY) AS FBASEQTY,");
            // FSECQTY from TSE is the secondary quantity.
            strSql.AppendLine("SUM(TSE.FSECQTY) AS FSECQTY,");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID ");
            // T_SUB_RETURNMTRL headers give organization and date.
            strSql.AppendLine(" FROM T_SUB_RETURNMTRL TS ");
            // Entries are joined on FID.
            strSql.AppendLine(" INNER JOIN T_SUB_RETURNMTRLENTRY TSE ON TSE.FID=TS.FID ");
            // The _A row is matched on FENTRYID alone. Its only selected column is FMTONO, but
            // entries without it are still dropped.
            strSql.AppendLine(" INNER JOIN T_SUB_RETURNMTRLENTRY_A TSEA ON TSE.FENTRYID=TSEA.FENTRYID ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=TSE.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TBS.FSTOCKID=TSE.FSTOCKID ");
            // Only entries whose FSTOCKFLAG is '1' are read.
            strSql.AppendLine(" WHERE TSE.FSTOCKFLAG='1' ");//需要更新库存
            // The filter receives the header organization and the entry lot text.
            _filterString = BuildCommonFilter(filter, "TS.FSTOCKORGID", "TM.FNumber", "TBS.FNumber", "TSE.FLOT_TEXT", "TM.FFORBIDSTATUS");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND {0}", _filterString);
            }
            // Closing cut on the header organization and FDATE.
            _filterString = BuildCloseOrgBillFilter(closeOrgs, this._stockHisQueryDate, "TS.FSTOCKORGID", "TS.FDATE");
            if (!string.IsNullOrEmpty(_filterString))
            {
                strSql.AppendFormat(" AND ({0})", _filterString);
            }
            // GROUP BY repeats the SELECT keys.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,");
            strSql.AppendLine("TSE.FMATERIALID,");
            strSql.AppendLine("ISNULL(TSE.FAUXPROPID,0),");
            strSql.AppendLine("TSE.FLOT, ISNULL(TSE.FLOT_TEXT,' '),");
            strSql.AppendLine("TSE.FSTOCKID,TSE.FSTOCKSTATUSID,TSE.FSTOCKLOCID,");
            strSql.AppendLine("TSE.FKEEPERTYPEID,TSE.FKEEPERID,");
            strSql.AppendLine("TSE.FPRODUCEDATE,");
            strSql.AppendLine("TSE.FEXPIRYDATE,");
            strSql.AppendLine("TSE.FBOMID,");
            strSql.AppendLine("ISNULL(TSEA.FMTONO,' '),");
            strSql.AppendLine("TSE.FBASEUNITID,");
            strSql.AppendLine("TSE.FSECUNITID;");
            // The forty-fifth and last statement; sqlSet now holds every source.
            sqlSet.Add(strSql.ToString());
            #endregion
            // Nothing reaches the temporary table before this call. Every statement is a complete
            // INSERT, and none reads the temporary table.
            DBUtils.ExecuteBatch(this.Context, sqlSet, 10);
        }

        #endregion

    }
}
