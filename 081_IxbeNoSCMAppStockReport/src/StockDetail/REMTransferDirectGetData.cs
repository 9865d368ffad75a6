/*
 * Builds the SQL that feeds production-line in-process warehouse transfer bills into the stock
 * detail report, reading header table T_REM_STKTRANSFERIN with its entries. Each bill entry is
 * posted twice: once against the destination stock, organisation and owner, and once, through the
 * reverse-posting queries, against the source stock, the transfer-out organisation and the out
 * owners. GetFullSql adds the destination detail insert, then the destination opening balance,
 * then the source detail and source opening balance, the opening queries only when IncludeQcData
 * is set. The out-side column strings held in the fields replace the inherited org and owner
 * column names inside the shared filters, so one filter serves both sides.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.App.Data;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
	/// <summary>
	/// 生产线在制仓库调拨单取值方案
	/// </summary>
	public class REMTransferDirectGetData : AbstractStockDetailGetData
	{
        /// <summary>
        /// Owner column of the transfer-out side; the reverse queries select it as FOWNERID and put
        /// it in place of FFullOwnerId inside comFilter.
        /// </summary>
        private String FOutOwnerId = "TSE.FOWNEROUTID";										//调出方(库存状态)
        /// <summary>
        /// Owner type column of the transfer-out side; the reverse queries select it as
        /// FOWNERTYPEID and put it in place of FFullOwnerType inside comFilter.
        /// </summary>
        private String FoutOwnerType = "TSE.FOWNERTYPEOUTID";								//调出方(库存状态)
        /// <summary>
        /// Transfer-out organisation, taken from the bill header rather than the entry; it replaces
        /// FFullStockOrgId in the reverse queries' filters and heads the GROUP BY of
        /// GetSubQcDataSql.
        /// </summary>
        private String FOutStockOrgId = "TS.FSTOCKOUTORGID";								//调出方(库存组织)

        /// <summary>
        /// Destination lot column; the destination-side queries put it in place of FLotNo in
        /// comFilter, so a lot filter is matched against the lot the goods arrive in.
        /// </summary>
        private String FDestLOT_TEXT = "TSE.FDESTLOT_TEXT";

        public REMTransferDirectGetData()
        {
        }

        /// <summary>
        /// 初始化全局字段默认值，主要是供子类替换某些字段定义
        /// </summary>
        public override void InitialFullField()
        {
            // The base defaults are set first so the three assignments below override them,
            // pointing owner columns and the entry table at the transfer-in entry; the opening
            // GROUP BY and the text swaps in the reverse queries depend on these exact strings.
            base.InitialFullField();
            FFullOwnerType = "TSE.FOWNERTYPEID";                                //调入方(库存状态)
            FFullOwnerId = "TSE.FOWNERID";										//调入方(库存状态)
            FEntryTable = "T_REM_STKTRANSFERINENTRY";							//单据体表，调入方单据体主表
        }

        /// <summary>
        /// 获取单据汇总取数内容
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // 1.基本取数
            this.GetDataSql(lstSql);

            // 2.期初取数（常态）
            if (this.IncludeQcData)
            {
                // Statements are added in a fixed order: destination detail, destination opening,
                // source detail, source opening. Each method appends one SqlObject, so the list
                // grows by two statements, or by four when IncludeQcData is true.
                this.GetQcDataSql(lstSql);
            }

            // 3.基本取数(反记帐) 
            // 4.期初取数(反记帐)(常态)
            GetSubDataSql(lstSql);

            // The reverse detail query is always added; only its opening counterpart depends on
            // IncludeQcData.
            if (this.IncludeQcData)
            {
                this.GetSubQcDataSql(lstSql);
            }
        }

        /// <summary>
        /// 获取单据基本取数Sql
        /// </summary>
        private void GetDataSql(List<SqlObject> lstSql)
        {
            // Builds an insert of one report row per transfer entry, booked at the destination
            // stock, lot, location and status.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(this.GetInsertSql());
            sbSql.AppendLine(" SELECT ");
            sbSql.AppendLine(this.SelListFieldSql());
            // FORDERBY 0 marks a detail row; the opening rows use -200.
            sbSql.AppendLine(" ,0 AS FORDERBY, ");
            // Direction decides the sign: 'GENERAL' is an inbound row with positive in quantities,
            // 'RETURN' an outbound row with negative out quantities, compared case-insensitively
            // through UPPER. Example: GENERAL with FBASEQTY 10 gives FSTOCKIO 'I' and FBASEINQTY
            // 10; RETURN with 10 gives 'O' and FBASEOUTQTY -10. Any other value gives 'O' with
            // zero in and out quantities.
            sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 'I' ");
            sbSql.AppendLine(" ELSE 'O' END AS FSTOCKIO, ");
            sbSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            // Only RETURN negates the amount, in step with its negative out quantity; every other
            // direction keeps the stored amount.
            sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-ISNULL(TSE.FAMOUNT,0) ELSE ISNULL(TSE.FAMOUNT,0) END AS FIOAMOUNT, ");
            sbSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sbSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");
            sbSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sbSql.AppendLine(" {0} AS FDATE, ".FormatWith(this.FFullDate));
            sbSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            // The ' ' and 0 fallbacks are the same ISNULL expressions the opening query groups on,
            // so a null lot, MTO number or location yields identical keys in both.
            sbSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO, ");
            sbSql.AppendLine(" TSE.FDESTSTOCKID AS FSTOCKID, ");
            sbSql.AppendLine(" 0 AS FDEPARTMENTID, ");
            sbSql.AppendLine(" ISNULL(TSE.FDESTSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sbSql.AppendLine(" TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sbSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID AS FBOMID,");
            sbSql.AppendLine(" 'REM_TransferDirect' AS FFORMID, ");
            // The bill name is the localized resource text placed inside an N'' literal.
            sbSql.AppendLine(" N'{0}' AS FBILLNAME, ".FormatWith(ResManager.LoadKDString("生产线在制仓库调拨单", "004021000015595", SubSystemType.SCM)));
            sbSql.AppendLine(" TS.FID AS FBILLID, ");
            sbSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sbSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sbSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sbSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sbSql.AppendLine(" 0 AS FBASEQCQTY, ");
            sbSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            sbSql.AppendLine(" 0 AS FSECQCQTY, ");
            sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE 0 END AS FBASEINQTY, ");
            sbSql.AppendLine(" 0 AS FBASEINPRICE, ");
            sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY ELSE 0 END AS FSECINQTY, ");
            sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-TSE.FBASEQTY ELSE 0 END AS FBASEOUTQTY, ");
            sbSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN (0-TSE.FSECQTY) ");
            sbSql.AppendLine(" ELSE 0 END AS FSECOUTQTY ");
            sbSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            sbSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            // Source bill type: charge type 'R' maps to REM_ProdLineCompleteReport, 'P' to
            // REM_CVA, otherwise the stored source bill type or a single space.
            sbSql.AppendLine(" ,(CASE WHEN TSR.FSRCCHARGEBILLTYPE ='R' THEN 'REM_ProdLineCompleteReport' WHEN TSR.FSRCCHARGEBILLTYPE ='P' THEN 'REM_CVA' ELSE ISNULL(TSR.FSRCBILLTYPEID,' ') END) AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            sbSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            sbSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            // The stock flag comes from the entry's in flag here and from its out flag in
            // GetSubDataSql.
            sbSql.AppendLine(",TSE.FSTOCKINFLAG AS FSTOCKFLAG ");
            // Bill-unit columns are appended only when ReadBillUnitAndQty is set, so the selected
            // column count depends on this flag; they follow the same GENERAL/RETURN sign rules as
            // the base quantities, with aux unit data from the _T extension.
            if (ReadBillUnitAndQty)
            {
                sbSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSET.FEXTAUXUNITID AS FAUXUNITID, ");
                sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FQTY ELSE 0 END AS FINQTY, ");
                sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSET.FEXTAUXUNITQTY ELSE 0 END AS FAUXINQTY, ");
                sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-TSE.FQTY ELSE 0 END AS FOUTQTY, ");
                sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN (0-TSET.FEXTAUXUNITQTY) ELSE 0 END AS FAUXOUTQTY ");
            }
            // Inner joins to the _R and _T entry extensions mean an entry missing either extension
            // row produces no detail row.
            sbSql.AppendLine(" FROM T_REM_STKTRANSFERIN TS ");
            sbSql.AppendLine(" INNER JOIN  T_REM_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            sbSql.AppendLine(" INNER JOIN  T_REM_STKTRANSFERINENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
            sbSql.AppendLine(" INNER JOIN  T_REM_STKTRANSFERINENTRY_T TSET ON TSET.FENTRYID=TSE.FENTRYID ");

            // Material is linked through LinkMaterialTable on this side; the reverse queries join
            // T_BD_MATERIAL on FSRCMATERIALID themselves.
            this.LinkMaterialTable(sbSql);
            // The stock table is joined only when the filter refers to it, on the destination
            // stock; LEFT JOIN keeps entries whose stock has no row.
            if (this.FilterIncludeStock())
            {
                sbSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON TSE.FDESTSTOCKID=TBS.FSTOCKID ");
            }
            sbSql.AppendLine(" WHERE ");

            // qzDateFilter and comFilter are prebuilt condition strings inserted verbatim;
            // comFilter gets its lot column swapped to the destination lot.
            sbSql.AppendLine(this.qzDateFilter);
            sbSql.AppendLine(" AND ({0}) ".FormatWith(this.comFilter.Replace(this.FLotNo, this.FDestLOT_TEXT)));
            // Bill-list reports add the extra 'TRANSFERIN' condition from
            // GetSpecialControlFilterStr.
            if (this.ReportType == StockRptCommon.RptType.StockBillList)
            {
                sbSql.AppendLine(" {0} ".FormatWith(this.GetSpecialControlFilterStr("TRANSFERIN")));
            }

            // The statement carries no parameters; every value is already inlined in the text.
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }
        /// <summary>
        /// 获取单据期初取数Sql
        /// </summary>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Destination opening balance: sums quantities per org, owner, material, property,
            // lot, MTO, stock, location, status, keeper, dates and BOM, giving one 'I' row per
            // group with FORDERBY -200.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(this.GetInsertQcSql());
            sbSql.AppendLine(" SELECT ");
            sbSql.AppendLine(this.QCSelListFieldSql());
            sbSql.AppendLine(", {0} AS FDATE, ".FormatWith(this.FFullDate));
            sbSql.AppendLine(" -200 AS FORDERBY, ");
            sbSql.AppendLine(" 'I' AS FSTOCKIO, ");
            sbSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sbSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sbSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO, ");
            sbSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sbSql.AppendLine(" TSE.FDESTSTOCKID AS FSTOCKID, ");
            sbSql.AppendLine(" ISNULL(TSE.FDESTSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sbSql.AppendLine(" TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sbSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID AS FBOMID,");
            // Both CASEs reduce to adding FBASEQTY for every row: GENERAL gives qty - 0, any other
            // direction gives 0 - (0 - qty). Example: GENERAL 10 and RETURN 4 give FBASEQCQTY 14,
            // the same as in minus out of the detail rows (10, and 0 - (-4)).
            sbSql.AppendLine(" SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE 0 END ");
            sbSql.AppendLine("  - CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE 0-TSE.FBASEQTY END ) AS FBASEQCQTY, ");
            // Secondary quantity follows the same rule with FSECQTY.
            sbSql.AppendLine(" SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY ELSE 0 END ");
            sbSql.AppendLine("  - CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE 0-TSE.FSECQTY END ) AS FSECQCQTY ");
            sbSql.AppendLine(" FROM T_REM_STKTRANSFERIN TS ");
            sbSql.AppendLine(" INNER JOIN T_REM_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            // Only the entry table is joined here, without the _R and _T extensions the detail
            // query requires.
            this.LinkMaterialTable(sbSql);
            if (this.FilterIncludeStock())
            {
                // This stock join is INNER, so when the filter uses stock columns, entries without
                // a matching stock row drop out of the opening sums.
                sbSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TSE.FDESTSTOCKID=TBS.FSTOCKID ");
            }
            sbSql.AppendLine(" WHERE ");

            // Uses qcDateFilter rather than the detail query's qzDateFilter.
            sbSql.AppendLine(this.qcDateFilter);
            sbSql.AppendLine(" AND ({0}) ".FormatWith(this.comFilter.Replace(this.FLotNo, this.FDestLOT_TEXT)));
            // Grouping keys repeat the selected ISNULL expressions exactly; the org key is the
            // header FSTOCKORGID while the owner keys are the columns set in InitialFullField.
            sbSql.AppendLine(" GROUP BY TS.FSTOCKORGID,{0},{1},TSE.FMATERIALID,ISNULL(TSE.FAUXPROPID,0), ".FormatWith(this.FFullOwnerType, this.FFullOwnerId));
            sbSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' '),ISNULL(TSE.FMTONO, ' '),TSE.FDESTSTOCKID,ISNULL(TSE.FDESTSTOCKLOCID,0),TSE.FDESTSTOCKSTATUSID ");
            sbSql.AppendLine(" ,TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID,");
            // FFullDate closes the GROUP BY list, matching the FDATE column selected above, so
            // each distinct date gets its own opening row.
            sbSql.AppendLine(this.FFullDate);

            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }
        /// <summary>
        /// 单据反记账取数Sql构建
        /// </summary>
        private void GetSubDataSql(List<SqlObject> lstSql)
        {
            // Reverse posting against the source side of the same entries: source material, lot,
            // stock, location, status, BOM and out keeper, with the out org and owners.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(this.GetInsertSql());
            sbSql.AppendLine(" SELECT ");
            // The leading org, owner, entry-table and entry-id columns are written out here with
            // the out-side expressions, where GetDataSql takes them from SelListFieldSql.
            sbSql.AppendLine(" {0} AS FSTOCKORGID, ".FormatWith(this.FOutStockOrgId));
            sbSql.AppendLine(" {0} AS FOWNERTYPEID, ".FormatWith(this.FoutOwnerType));
            sbSql.AppendLine(" {0} AS FOWNERID ".FormatWith(this.FOutOwnerId));
            sbSql.AppendLine(" , '{0}' AS FENTRYTABLE, ".FormatWith(this.FEntryTable));
            sbSql.AppendLine(" {0} AS FBILLENTRYID ".FormatWith(this.FEntryIdKey));
            sbSql.AppendLine(" ,0 AS FORDERBY, ");
            // Signs mirror GetDataSql: GENERAL is an 'O' row with positive out quantities, any
            // other direction an 'I' row with negative in quantities. Example: GENERAL 10 gives
            // FBASEOUTQTY 10; RETURN 10 gives FBASEINQTY -10.
            sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 'O' ");
            sbSql.AppendLine(" ELSE 'I' END AS FSTOCKIO, ");
            sbSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            // The amount keeps its stored sign for every direction here.
            sbSql.AppendLine(" ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");
            sbSql.AppendLine(" TSE.FSRCMATERIALID AS FMATERIALID, ");
            sbSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");
            sbSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sbSql.AppendLine(" {0} AS FDATE, ".FormatWith(this.FFullDate));
            sbSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            sbSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sbSql.AppendLine(" TSE.FSRCSTOCKID AS FSTOCKID, ");
            sbSql.AppendLine(" 0 AS FDEPARTMENTID, ");
            sbSql.AppendLine(" ISNULL(TSE.FSRCSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sbSql.AppendLine(" TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            // Keeper and BOM come from the out keeper and the source BOM columns.
            sbSql.AppendLine(" TSE.FKEEPERTYPEOUTID,TSE.FKEEPEROUTID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FSRCBOMID,");
            sbSql.AppendLine(" 'REM_TransferDirect' AS FFORMID, ");
            sbSql.AppendLine(" N'{0}' AS FBILLNAME, ".FormatWith(ResManager.LoadKDString("生产线在制仓库调拨单", "004021000015595", SubSystemType.SCM)));
            sbSql.AppendLine(" TS.FID AS FBILLID, ");
            sbSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sbSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sbSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sbSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sbSql.AppendLine(" 0 AS FBASEQCQTY, ");
            sbSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            sbSql.AppendLine(" 0 AS FSECQCQTY, ");
            sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0  ELSE (0-TSE.FBASEQTY) END AS FBASEINQTY, ");
            sbSql.AppendLine(" 0 AS FBASEINPRICE, ");
            sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0  ELSE (0-TSE.FSECQTY) END AS FSECINQTY, ");
            sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE 0 END AS FBASEOUTQTY, ");
            sbSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY ELSE 0 END AS FSECOUTQTY ");
            sbSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            sbSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sbSql.AppendLine(" ,(CASE WHEN TSR.FSRCCHARGEBILLTYPE ='R' THEN 'REM_ProdLineCompleteReport' WHEN TSR.FSRCCHARGEBILLTYPE ='P' THEN 'REM_CVA' ELSE ISNULL(TSR.FSRCBILLTYPEID,' ') END) AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            sbSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            sbSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sbSql.AppendLine(",TSE.FSTOCKOUTFLAG AS FSTOCKFLAG ");
            // Bill-unit columns follow the same GENERAL/non-GENERAL sign rule as the base
            // quantities above.
            if (ReadBillUnitAndQty)
            {
                sbSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSET.FEXTAUXUNITID AS FAUXUNITID, ");
                sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE (0-TSE.FQTY) END AS FINQTY, ");
                sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE (0-TSET.FEXTAUXUNITQTY) END AS FAUXINQTY, ");
                sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FQTY ELSE 0 END AS FOUTQTY, ");
                sbSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSET.FEXTAUXUNITQTY ELSE 0 END AS FAUXOUTQTY ");
            }
            sbSql.AppendLine(" FROM T_REM_STKTRANSFERIN TS ");
            sbSql.AppendLine(" INNER JOIN T_REM_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            sbSql.AppendLine(" INNER JOIN T_REM_STKTRANSFERINENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
            sbSql.AppendLine(" INNER JOIN  T_REM_STKTRANSFERINENTRY_T TSET ON TSET.FENTRYID=TSE.FENTRYID ");
            // Material is joined on the source material when the filter needs it, in place of
            // LinkMaterialTable.
            if (this.FilterIncludeMaterial())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TSE.FSRCMATERIALID=TM.FMATERIALID ");
            }
            if (this.FilterIncludeStock())
            {
                // The optional stock join is on the source stock and stays a LEFT JOIN.
                sbSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON TSE.FSRCSTOCKID=TBS.FSTOCKID ");
            }
            sbSql.AppendLine(" WHERE ");

            // Org, owner type and owner id columns are replaced as plain text with the out-side
            // ones, so a filter on org or owner selects by the transfer-out side; only text
            // spelled exactly as those strings is changed, and the date filter gets just the org
            // swap.
            sbSql.AppendLine(this.qzDateFilter.Replace(FFullStockOrgId, FOutStockOrgId));
            sbSql.AppendLine(" AND ({0}) ".FormatWith(this.comFilter.Replace(this.FFullStockOrgId, this.FOutStockOrgId).Replace(this.FFullOwnerType, this.FoutOwnerType).Replace(this.FFullOwnerId, this.FOutOwnerId)));
            // Bill-list reports add the 'TRANSFEROUT' condition instead of 'TRANSFERIN'.
            if (this.ReportType == StockRptCommon.RptType.StockBillList)
            {
                sbSql.AppendLine(" {0} ".FormatWith(this.GetSpecialControlFilterStr("TRANSFEROUT")));
            }

            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }
        /// <summary>
        /// 单据反记账期初取数Sql构建
        /// </summary>
        private void GetSubQcDataSql(List<SqlObject> lstSql)
        {
            // Source opening balance, the counterpart of GetQcDataSql: grouped by out org, out
            // owners and the source-side keys, still emitted as 'I' rows with FORDERBY -200 but
            // with negative sums.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(this.GetInsertQcSql());
            sbSql.AppendLine(" SELECT ");
            sbSql.AppendLine(" {0} AS FSTOCKORGID, ".FormatWith(this.FOutStockOrgId));
            sbSql.AppendLine(" {0} AS FOWNERTYPEID, ".FormatWith(this.FoutOwnerType));
            sbSql.AppendLine(" {0} AS FOWNERID ".FormatWith(this.FOutOwnerId));
            sbSql.AppendLine(", {0} AS FDATE, ".FormatWith(this.FFullDate));
            sbSql.AppendLine(" -200 AS FORDERBY, ");
            sbSql.AppendLine(" 'I' AS FSTOCKIO, ");
            sbSql.AppendLine(" TSE.FSRCMATERIALID AS FMATERIALID, ");
            sbSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sbSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sbSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sbSql.AppendLine(" TSE.FSRCSTOCKID AS FSTOCKID, ");
            sbSql.AppendLine(" ISNULL(TSE.FSRCSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sbSql.AppendLine(" TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sbSql.AppendLine(" TSE.FKEEPERTYPEOUTID,TSE.FKEEPEROUTID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FSRCBOMID,");
            // Both CASEs reduce to subtracting FBASEQTY for every row: GENERAL gives 0 - qty, any
            // other direction gives (0 - qty) - 0. Example: GENERAL 10 and RETURN 4 give
            // FBASEQCQTY -14.
            sbSql.AppendLine(" SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE (0-TSE.FBASEQTY) END ");
            sbSql.AppendLine(" - CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE 0 END) AS FBASEQCQTY, ");
            // Secondary quantity follows the same rule with FSECQTY.
            sbSql.AppendLine(" SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE (0-TSE.FSECQTY) END ");
            sbSql.AppendLine(" - CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY ELSE 0 END) AS FSECQCQTY ");
            sbSql.AppendLine(" FROM T_REM_STKTRANSFERIN TS ");
            sbSql.AppendLine(" INNER JOIN T_REM_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            if (this.FilterIncludeMaterial())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TSE.FSRCMATERIALID=TM.FMATERIALID ");
            }
            if (this.FilterIncludeStock())
            {
                // INNER join on the source stock, as in the destination opening query.
                sbSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TSE.FSRCSTOCKID=TBS.FSTOCKID ");
            }
            sbSql.AppendLine(" WHERE ");

            // qcDateFilter is inserted as given, and comFilter gets the same out-side swaps as in
            // GetSubDataSql.
            sbSql.AppendLine(this.qcDateFilter);
            sbSql.AppendLine(" AND ({0}) ".FormatWith(this.comFilter.Replace(this.FFullStockOrgId, this.FOutStockOrgId).Replace(this.FFullOwnerType, this.FoutOwnerType).Replace(this.FFullOwnerId, this.FOutOwnerId)));
            // GROUP BY uses the out org, owner type and owner id expressions selected above, then
            // the source keys and FFullDate.
            sbSql.AppendLine(" GROUP BY {0},{1},{2},TSE.FSRCMATERIALID,ISNULL(TSE.FAUXPROPID,0), ".FormatWith(this.FOutStockOrgId, this.FoutOwnerType, this.FOutOwnerId));
            sbSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' '),ISNULL(TSE.FMTONO, ' '),TSE.FSRCSTOCKID,ISNULL(TSE.FSRCSTOCKLOCID,0),TSE.FSRCSTOCKSTATUSID ");
            sbSql.AppendLine(" ,TSE.FKEEPERTYPEOUTID,TSE.FKEEPEROUTID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FSRCBOMID,");
            sbSql.AppendLine(this.FFullDate);

            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }
        /// <summary>
        /// 获取明细账表过滤条件附加控制
        /// </summary>
        private string GetSpecialControlFilterStr(string sType)
        {
            // Returns an empty string unless the report is a bill list; otherwise 'TRANSFERIN'
            // reads extControlFlag entry 'TRANSFERDIRECTIN' and 'TRANSFEROUT' reads
            // 'TRANSFERDIRECTOUT', wrapping the value as ' AND (...)'. A null dictionary, a
            // missing key or any other sType also yields the empty string, so callers can append
            // the result unconditionally.
            string str = "";
            if (this.ReportType != StockRptCommon.RptType.StockBillList) { return str; }   //只针对单据明细处理其他单据列表
            if (sType.Equals("TRANSFERIN"))
            {
                if (this.extControlFlag != null && this.extControlFlag.ContainsKey("TRANSFERDIRECTIN"))
                {
                    // Convert.ToString turns the stored object into the condition text, which is
                    // inserted verbatim.
                    str = " AND ({0})".FormatWith(Convert.ToString(this.extControlFlag["TRANSFERDIRECTIN"]));
                }
            }
            else if (sType.Equals("TRANSFEROUT"))
            {
                if (this.extControlFlag != null && this.extControlFlag.ContainsKey("TRANSFERDIRECTOUT"))
                {
                    str = " AND ({0})".FormatWith(Convert.ToString(this.extControlFlag["TRANSFERDIRECTOUT"]));
                }
            }
            return str;
        }
    }
}
