/*
 * Builds the SQL statements that feed subcontract return-material bill rows into the stock-detail
 * data set. InitialFullField points the shared entry-table name at the return entry table.
 * GetFullSql then appends a movement statement to the caller's list and, when IncludeQcData is
 * set, an inspection statement built by GetQcDataSql. Both statements read the header, entry and
 * _A extension tables and reuse the base class's material and stock joins and filters.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 委外退料单库存流水取数
    /// </summary>
    public class SubReturnMtrlGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// 初始化编译字段
        /// </summary>
        public override void InitialFullField()
        {
            // Base initialization runs first, so the FEntryTable value assigned next is the one
            // left in place for later SQL building.
            base.InitialFullField();
            this.FEntryTable = "T_SUB_RETURNMTRLENTRY";
        }

        /// <summary>
        /// 获取完整SQL
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();// 取数SQL
            // The SELECT built below supplies the rows for the statement that GetInsertSql begins.
            sbSql.AppendLine(GetInsertSql());
            sbSql.AppendLine(" SELECT ");
            sbSql.AppendLine(SelListFieldSql());
            sbSql.AppendLine(" ,0 AS FORDERBY, ");
            // Rows are tagged outbound and the amount is negated while the price stays as stored,
            // so a return worth 120 is written as FIOAMOUNT -120.
            sbSql.AppendLine(" 'O' AS FSTOCKIO, ");
            sbSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            sbSql.AppendLine(" 0-ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");
            sbSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sbSql.AppendLine(" ISNULL(TS.FCURRID,0) AS FCURRID, ");
            sbSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            // The date uses the same FFullDate expression as GetQcDataSql, so both statements date
            // a row alike.
            sbSql.AppendLine(string.Format(" {0} AS FDATE, ", FFullDate));
            sbSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            sbSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sbSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sbSql.AppendLine(" 0 AS FDEPARTMENTID, ");
            sbSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sbSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sbSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sbSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "SUB_RETURNMTRL"));
            sbSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("委外退料单", "004021030005509", Kingdee.BOS.Resource.SubSystemType.SCM)));
            sbSql.AppendLine(" TS.FID AS FBILLID, ");
            sbSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sbSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sbSql.AppendLine(" TS.FBILLTYPE AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sbSql.AppendLine(" ISNULL(TSEA.FMTONO, ' ') AS FMTONO, ");
            // Opening and inbound columns are zero because this bill only fills the outbound side.
            sbSql.AppendLine(" 0 AS FBASEQCQTY, ");
            sbSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            sbSql.AppendLine(" 0 AS FSECQCQTY, ");
            sbSql.AppendLine(" 0 AS FBASEINQTY, ");
            sbSql.AppendLine(" 0 AS FBASEINPRICE, ");
            sbSql.AppendLine(" 0 AS FSECINQTY, ");//调整逻辑：不考虑第二单位
            // Outbound quantities are the negated entry quantities, so a return of 5 base units is
            // written as FBASEOUTQTY -5.
            sbSql.AppendLine(" (0-TSE.FBASESTOCKQTY) AS FBASEOUTQTY, ");
            sbSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sbSql.AppendLine(" (0-TSE.FSECQTY) AS FSECOUTQTY ");
            sbSql.AppendLine(" ,ISNULL(TSL.FMEMO,' ') AS FNOTE ");
            sbSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sbSql.AppendLine(" ,ISNULL(TSEA.FSRCBILLTYPE,' ') AS FSRCBILLTYPE,ISNULL(TSEA.FSRCBILLNO,' ') AS FSRCBILLNO ");
            sbSql.AppendLine(" ,0 AS FCUSTID,ISNULL(TS.FSUBSUPPLIERID,0) AS FSUPPLIERID ");
            sbSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sbSql.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");

            // Bill-unit columns are added only when ReadBillUnitAndQty is set; they keep the same
            // sign rule, with inbound at zero and outbound negated.
            if (this.ReadBillUnitAndQty)
            {
                sbSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FSECUNITID AS FAUXUNITID,0 AS FINQTY,0 AS FAUXINQTY,0 - TSE.FQTY AS FOUTQTY, 0 - TSE.FSECQTY AS FAUXOUTQTY ");
            }
            
            sbSql.AppendLine(" FROM T_SUB_RETURNMTRL TS ");
            sbSql.AppendLine(" INNER JOIN T_SUB_RETURNMTRLENTRY TSE ON TSE.FID=TS.FID ");
            // This is an inner join, so an entry with no _A row is dropped; the MTO number and
            // source-bill fields come from this table.
            sbSql.AppendLine(" INNER JOIN T_SUB_RETURNMTRLENTRY_A TSEA ON TSE.FENTRYID=TSEA.FENTRYID ");
            // The left join on the locale keeps entries that have no memo in that locale, and
            // their FNOTE becomes ' '.
            sbSql.AppendFormat(" LEFT JOIN T_SUB_RETURNMTRLENTRY_L TSL ON TSE.FENTRYID=TSL.FENTRYID AND FLOCALEID={0} ", this.FLocaleId);
            base.LinkMaterialTable(sbSql);
            this.LinkStockTable(sbSql);
            sbSql.AppendLine(" WHERE ");
            sbSql.AppendLine(this.qzDateFilter);
            // The common filter names TSE.FMTONO, but this bill keeps the MTO number on the _A
            // table, so the alias is rewritten before use.
            sbSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter.Replace("TSE.FMTONO", "TSEA.FMTONO")));
            // The list holds no parameters; every value is already inlined in the text.
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));

            //是否获取品质检验合格量数据
            if (this.IncludeQcData)
            {
                // The inspection statement is added after the movement statement in the same list.
                this.GetQcDataSql(lstSql);
            }
        }

        /// <summary>
        /// 获取品质检验合格量
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Sums entry quantities per grouping key from GetGroupbyQcSql and writes them as
            // inbound ('I') inspection quantities with FORDERBY -200, unlike the 0 used by the
            // movement rows.
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();// 取数SQL

            sbSql.AppendLine(GetInsertQcSql());
            sbSql.AppendLine(" SELECT ");
            sbSql.AppendLine(this.QCSelListFieldSql());
            sbSql.AppendLine(string.Format(" ,{0} AS FDATE, ", FFullDate));
            sbSql.AppendLine(" -200 AS FORDERBY, ");
            sbSql.AppendLine(" 'I' AS FSTOCKIO, ");
            sbSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sbSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sbSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sbSql.AppendLine(" ISNULL(TSEA.FMTONO, ' ') AS FMTONO, ");
            sbSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sbSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sbSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sbSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            // These sums stay positive: two entries of 3 and 4 in one group give FBASEQCQTY 7.
            sbSql.AppendLine(" SUM(TSE.FBASESTOCKQTY) AS FBASEQCQTY, ");
            sbSql.AppendLine(" SUM(TSE.FSECQTY) AS FSECQCQTY ");
            sbSql.AppendLine(" FROM T_SUB_RETURNMTRL TS ");
            sbSql.AppendLine(" INNER JOIN T_SUB_RETURNMTRLENTRY TSE ON TSE.FID=TS.FID ");
            sbSql.AppendLine(" INNER JOIN T_SUB_RETURNMTRLENTRY_A TSEA ON TSE.FENTRYID=TSEA.FENTRYID ");
            
            base.LinkMaterialTable(sbSql);
            this.LinkStockTable(sbSql);
            sbSql.AppendLine(" WHERE ");
            // The date window here is qcDateFilter, not the qzDateFilter used for movements.
            sbSql.AppendLine(this.qcDateFilter);
            sbSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter.Replace("TSE.FMTONO", "TSEA.FMTONO")));
            // The GROUP BY gets the same MTO alias rewrite as the select list and the filter,
            // since the select reads TSEA.FMTONO.
            sbSql.AppendLine(this.GetGroupbyQcSql().Replace("TSE.FMTONO", "TSEA.FMTONO"));
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }

    }
}
