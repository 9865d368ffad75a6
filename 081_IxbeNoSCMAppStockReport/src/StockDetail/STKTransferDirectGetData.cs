/*
 * Builds the SQL statements that feed direct-transfer bill lines into the stock detail report,
 * recording each line both as a receipt into the destination warehouse and as an issue from the
 * source warehouse. GetFullSql first resolves the price mode through GetProceSource. It then
 * appends INSERT…SELECT statements to the caller's list in a fixed order: inbound detail, optional
 * inbound opening balance, outbound detail, and optional outbound opening balance. Unless the mode
 * is SELFPRICE, it also appends an inbound and outbound pair priced from linked upstream lines.
 * The outbound builders reuse the shared filter strings by swapping the column texts set in
 * InitialFullField for outbound organisation and owner columns.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using static IxbeNo.SCM.App.Stock.Report.StockRptCommon;
using System;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 库存明细表-取数适配器-直接调拨
    /// </summary>
    public class STKTransferDirectGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// 出库时,业务对象ID取调出货主组织
        /// </summary>
        private string FOutOwnerId = "TSE.FOWNEROUTID";
        /// <summary>
        /// 出库时,业务对象类型取调出货主类型
        /// </summary>
        private string FoutOwnerType = "TSE.FOWNERTYPEOUTID";
        /// <summary>
        /// 出库时,库存组织ID取调出库存组织
        /// </summary>
        private string FOutStockOrgId = "TS.FSTOCKOUTORGID";

        /// <summary>
        /// 入库时对应的批次字段为调入批次
        /// </summary>
        private string FDestLOT_TEXT = "TSE.FDESTLOT_TEXT";

        /// <summary>
        /// 价格来源
        /// </summary>
        protected string PriceSource = "";

        /// <summary>
        /// 初始化特殊字段(如单据体表名，单据体FK，存在货主和调出、调入货主等)
        /// </summary>
        public override void InitialFullField()
        {
            // Base defaults are set first so that the assignments below override them instead of
            // being overwritten.
            base.InitialFullField();

            // These owner column texts are what the outbound builders search for in comFilter when
            // swapping in outbound owner columns, and the inbound opening-balance query groups on
            // them; a swap only takes effect where comFilter contains these exact texts.
            this.FFullOwnerType = "TSE.FOWNERTYPEID";
            this.FFullOwnerId = "TSE.FOWNERID";
            // Entry table name that the outbound query writes into FENTRYTABLE; both directions
            // read the same transfer-in entry table.
            this.FEntryTable = "T_STK_STKTRANSFERINENTRY";
        }

        /// <summary>
        /// 获取实现适配接口对应的全部sql
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // Must run before any fragment is built, because PriceSource stays empty until
            // GetProceSource sets it and every branch below compares it against IOSPRICE or
            // SELFPRICE.
            this.GetProceSource();

            string strPrice = "";
            string strAmount = "";
            string strJoin = "";
            string strWhere = "";
            // 调出库存组织与调入库存组织一致，或调出账簿与调入账簿一致（调出成本取成本价,调入成本来源上游价格也是取成本价）
            strPrice = " ISNULL(TSE.FPRICE,0) ";
            // First pass takes the line's own price and negates the amount for return-direction
            // bills, e.g. a RETURN line with amount 100 yields FIOAMOUNT -100, while a GENERAL
            // line keeps 100.
            strAmount = " CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-ISNULL(TSE.FAMOUNT,0) ELSE ISNULL(TSE.FAMOUNT,0) END ";


            strWhere = "";

            // In IOSPRICE mode the first pass keeps only lines whose owner type is not an
            // organisation, or whose inbound and outbound owner organisations are equal;
            // cross-owner organisation lines are left to the upstream-priced pass. For any other
            // PriceSource value no owner condition is added here.
            if (this.PriceSource == STKTransferDirectGetData.IOSPRICE)
            {
                // IOS模式-组织下，组织间采购价取成本价，上期取上期金额，期间金额取期间金额
                strWhere = " AND (TSE.FOwnerTypeID <> 'BD_OwnerOrg'  OR (TSE.FOwnerTypeID = 'BD_OwnerOrg' AND TSE.FOWNERID = TSE.FOWNEROUTID )) ";
            }

            // Inbound detail statement with the first-pass price, amount and owner condition;
            // strJoin is still empty at this point.
            string sql = GetTransInDataSql(strPrice, strAmount, strJoin, strWhere);
            lstSql.Add(new SqlObject(sql));
            // Opening balances are built only when IncludeQcData is set, and these queries sum
            // quantities without price or amount columns.
            if (this.IncludeQcData)
            {
                GetQcDataSql(lstSql);
            }
            // 调出库存组织与调入库存组织一致，或调出账簿与调入账簿一致（调出成本取成本价,调入成本来源上游价格也是取成本价）
            strPrice = " ISNULL(TSE.FPRICE,0) ";
            // The outbound pass resets every fragment to the same values as the inbound pass, so
            // both directions of a line are priced and filtered alike.
            strAmount = " CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-ISNULL(TSE.FAMOUNT,0) ELSE ISNULL(TSE.FAMOUNT,0) END ";

            strWhere = "";

            if (this.PriceSource == STKTransferDirectGetData.IOSPRICE)
            {
                // IOS模式-组织下，组织间采购价取成本价，上期取上期金额，期间金额取期间金额
                strWhere = " AND (TSE.FOwnerTypeID <> 'BD_OwnerOrg'  OR (TSE.FOwnerTypeID = 'BD_OwnerOrg' AND TSE.FOWNERID = TSE.FOWNEROUTID )) ";
            }

            // Outbound detail statement over the same bill lines, read from the source-side
            // columns.
            sql = GetTransOutDataSql(strPrice, strAmount, strJoin, strWhere);

            lstSql.Add(new SqlObject(sql));

            // The outbound opening balance follows its detail statement in the list.
            if (this.IncludeQcData)
            {
                GetSubQcDataSql(lstSql);
            }
            // SELFPRICE means each line is priced from itself, so processing stops here; the
            // upstream-priced pass below runs for any other value, such as IOSPRICE.
            if (this.PriceSource == STKTransferDirectGetData.SELFPRICE)
            {
                return;
            }
            // 按上游单据行价格取数，没有时按本身价格处理
            strPrice = " CASE WHEN T5.FPRICE IS NULL THEN ISNULL(TSE.FPRICE,0) ELSE T5.FPRICE END ";
            // Second pass takes price and amount from the linked line T5 when it has them and from
            // the bill line otherwise, still negating the amount for RETURN bills; e.g. T5 amount
            // NULL with line amount 80 on a GENERAL bill gives 80, and T5 amount 90 on a RETURN
            // bill gives -90.
            strAmount = " CASE WHEN T5.FAMOUNT IS NULL THEN (CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-ISNULL(TSE.FAMOUNT,0) ELSE ISNULL(TSE.FAMOUNT,0) END) ELSE (CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-T5.FAMOUNT ELSE T5.FAMOUNT END) END ";
            // T5 gathers price and amount from transfer-in lines on bills flagged FISGENFORIOS '1'
            // whose link record names a direct-transfer line as its source, matched back by source
            // entry id and source bill id. The LEFT JOIN keeps lines without such a link, and
            // those fall back to their own price.
            strJoin = @" LEFT JOIN (SELECT TLIIK.FSID,TLIIK.FSBILLID,TLIIEF.FPRICE,TLIIEF.FAMOUNT FROM T_STK_STKTRANSFERINENTRY_LK TLIIK
      LEFT JOIN T_STK_STKTRANSFERINENTRY_R TLIIER ON TLIIER.FENTRYID = TLIIK.FENTRYID
      LEFT JOIN T_STK_STKTRANSFERINENTRY TLIIEF ON TLIIER.FENTRYID = TLIIEF.FENTRYID 
      LEFT JOIN T_STK_STKTRANSFERIN TLIIH ON TLIIER.FID = TLIIH.FID 
     WHERE TLIIH.FOBJECTTYPEID = 'STK_TRANSFERIN' AND TLIIK.FSTABLENAME = 'T_STK_STKTRANSFERINENTRY' AND TLIIER.FSRCBILLTYPEID = 'STK_TransferDirect' AND TLIIH.FISGENFORIOS = '1') T5 
ON TSE.FENTRYID = T5.FSID AND TS.FID = T5.FSBILLID ";

            // This condition selects exactly the lines the IOSPRICE first pass left out:
            // organisation-owned lines whose inbound and outbound owners differ.
            strWhere = " AND (TSE.FOwnerTypeID = 'BD_OwnerOrg' AND TSE.FOWNERID <> TSE.FOWNEROUTID ) ";
            sql = GetTransInDataSql(strPrice, strAmount, strJoin, strWhere);
            lstSql.Add(new SqlObject(sql));
            // 按上游单据行价格取数，没有时按本身价格处理
            strPrice = " CASE WHEN T5.FPRICE IS NULL THEN ISNULL(TSE.FPRICE,0) ELSE T5.FPRICE END ";
            strAmount = " CASE WHEN T5.FAMOUNT IS NULL THEN (CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-ISNULL(TSE.FAMOUNT,0) ELSE ISNULL(TSE.FAMOUNT,0) END) ELSE (CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-T5.FAMOUNT ELSE T5.FAMOUNT END) END ";
            // Same lookup for the issue side, reading price and amount from linked transfer-out
            // lines on bills flagged FISGENFORIOS '1'.
            strJoin = @" LEFT JOIN (SELECT TLIIK.FSID,TLIIK.FSBILLID,TLIIEF.FPRICE,TLIIEF.FAMOUNT FROM T_STK_STKTRANSFEROUTENTRY_LK TLIIK
      LEFT JOIN T_STK_STKTRANSFEROUTENTRY_R TLIIER ON TLIIER.FENTRYID = TLIIK.FENTRYID 
      LEFT JOIN T_STK_STKTRANSFEROUTENTRY TLIIEF ON TLIIER.FENTRYID = TLIIEF.FENTRYID 
      LEFT JOIN T_STK_STKTRANSFEROUT TLIIH ON TLIIER.FID = TLIIH.FID 
     WHERE TLIIK.FSTABLENAME = 'T_STK_STKTRANSFERINENTRY' AND TLIIER.FSRCBILLTYPEID = 'STK_TransferDirect' AND TLIIH.FISGENFORIOS = '1') T5 
ON TSE.FENTRYID = T5.FSID AND TS.FID = T5.FSBILLID ";

            // Same owner condition as the inbound second pass, so each cross-owner line also gets
            // one upstream-priced issue row.
            strWhere = " AND (TSE.FOwnerTypeID = 'BD_OwnerOrg' AND TSE.FOWNERID <> TSE.FOWNEROUTID ) ";
            sql = GetTransOutDataSql(strPrice, strAmount, strJoin, strWhere);
            lstSql.Add(new SqlObject(sql));
        }

        /// <summary>
        /// 获取实际使用的价格来源
        /// </summary>
        protected virtual void GetProceSource()
        {
            // Negative-stock and bill-list reports always use the bill's own price, whatever the
            // filter holds.
            if (this.ReportType == RptType.Negative || this.ReportType == RptType.StockBillList)
            {
                this.PriceSource = STKTransferDirectGetData.SELFPRICE;
                return;
            }
            // Only a filter form that defines TransDirectPriceSource can choose the mode, and its
            // value is stored as given.
            if (this.RptParam.FilterParameter.CustomFilter.DynamicObjectType.Properties.ContainsKey("TransDirectPriceSource"))
            {
                // Convert.ToString turns a null value into an empty string, which then falls
                // through to IOSPRICE.
                string vsource = Convert.ToString(this.RptParam.FilterParameter.CustomFilter["TransDirectPriceSource"]);
                if (!string.IsNullOrWhiteSpace(vsource))
                {
                    this.PriceSource = vsource;
                }
                else
                {
                    this.PriceSource = STKTransferDirectGetData.IOSPRICE;
                }
                return;
            }
            // Without that filter field the mode falls back to SELFPRICE, which skips the
            // upstream-priced pass.
            this.PriceSource = STKTransferDirectGetData.SELFPRICE;
        }

        /// <summary>
        ///  获取调入数据
        /// </summary>
        private string GetTransInDataSql(string strPrice, string strAmount, string strJoin, string strWhere)
        {
            // Writes each direct-transfer line as a movement of the destination warehouse.
            // GetInsertSql and SelListFieldSql supply the target and the leading columns, and
            // INSERT…SELECT matches columns by position, so the select order here must stay
            // aligned with that insert list.
            StringBuilder sSql = new StringBuilder();
            sSql.AppendLine(GetInsertSql());
            sSql.AppendLine(" SELECT ");
            sSql.AppendLine(SelListFieldSql());
            // Detail rows carry order key 0, against -200 on opening-balance rows.
            sSql.AppendLine(" ,0 AS FORDERBY, ");
            sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 'I' ");// 一般调出时为入库，退货时为出库
            sSql.AppendLine(" ELSE 'O' END AS FSTOCKIO, ");
            // The price and amount fragments from GetFullSql are spliced in verbatim, so they may
            // refer to TS, TSE and any alias strJoin brings in, such as T5.
            sSql.AppendLine().AppendFormat(" {0} AS FIOPRICE, ", strPrice);
            sSql.AppendLine().AppendFormat(" {0} AS FIOAMOUNT, ", strAmount);
            sSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");
            sSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sSql.AppendLine(String.Format(" {0} AS FDATE, ", FFullDate));
            sSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            // Destination lot, warehouse, location and status describe where goods arrive; a NULL
            // lot becomes a single space and a NULL location becomes 0.
            sSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO, ");
            sSql.AppendLine(" TSE.FDESTSTOCKID AS FSTOCKID, ");
            sSql.AppendLine(" 0 AS FDEPARTMENTID, ");
            sSql.AppendLine(" ISNULL(TSE.FDESTSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sSql.AppendLine(" TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID AS FBOMID,");
            // Form id and bill name are the same on every row, and the bill name is loaded as a
            // localised resource string.
            sSql.AppendLine(String.Format(" '{0}' AS FFORMID, ", StockRptCommon.STRFORMID_STK_TransferDirect));
            sSql.AppendLine(String.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("直接调拨单", "004021030005494", SubSystemType.SCM)));
            sSql.AppendLine(" TS.FID AS FBILLID, ");
            sSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sSql.AppendLine(" 0 AS FBASEQCQTY, ");
            sSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            sSql.AppendLine(" 0 AS FSECQCQTY, ");
            // GENERAL bills fill the in columns, while RETURN bills fill the out columns with
            // negated quantities; e.g. a RETURN line of base qty 5 gives FBASEINQTY 0 and
            // FBASEOUTQTY -5.
            sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE 0 END AS FBASEINQTY, ");
            sSql.AppendLine(" 0 AS FBASEINPRICE, ");
            sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY ELSE 0 END AS FSECINQTY, ");
            sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-TSE.FBASEQTY ELSE 0 END AS FBASEOUTQTY, ");
            sSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN (0-TSE.FSECQTY) ");
            sSql.AppendLine(" ELSE 0 END AS FSECOUTQTY ");
            sSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            sSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sSql.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            sSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            sSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sSql.AppendLine(",TSE.FSTOCKINFLAG AS FSTOCKFLAG ");
            // Bill unit, auxiliary unit and their quantities are added only when
            // ReadBillUnitAndQty is set, using the same GENERAL/RETURN split.
            if (this.ReadBillUnitAndQty)
            {
                sSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSET.FEXTAUXUNITID AS FAUXUNITID, ");
                sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FQTY ELSE 0 END AS FINQTY, ");
                sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSET.FEXTAUXUNITQTY ELSE 0 END AS FAUXINQTY, ");
                sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-TSE.FQTY ELSE 0 END AS FOUTQTY, ");
                sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN (0-TSET.FEXTAUXUNITQTY) ELSE 0 END AS FAUXOUTQTY ");
            }
            // The _R and _T entry tables are inner-joined, so a line missing either record
            // produces no row.
            sSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            sSql.AppendLine(" INNER JOIN  T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            sSql.AppendLine(" INNER JOIN  T_STK_STKTRANSFERINENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
            sSql.AppendLine(" INNER JOIN  T_STK_STKTRANSFERINENTRY_T TSET ON TSET.FENTRYID=TSE.FENTRYID ");
            sSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TSE.FMATERIALID=TMB.FMATERIALID ");
            LinkMaterialTable(sSql);// 关联物料表
            if (FilterIncludeStock())
            {
                // The warehouse table is joined on the destination warehouse only when the filter
                // refers to it, and as a LEFT JOIN in detail queries.
                sSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON TSE.FDESTSTOCKID=TBS.FSTOCKID ");
            }
            // Empty in the first pass; in the second pass it holds the T5 upstream lookup.
            sSql.AppendLine().AppendFormat(" {0} ", strJoin);
            sSql.AppendLine(" WHERE ");
            // Detail rows are limited by qzDateFilter, while opening balances use qcDateFilter.
            sSql.AppendLine(this.qzDateFilter);
            // Lot conditions in the common filter are redirected to the destination lot column.
            sSql.AppendLine(String.Format(" AND ({0}) ", this.comFilter.Replace(this.FLotNo, this.FDestLOT_TEXT)));
            // Bills flagged FISGENFORIOS '1' are excluded; the second pass reaches their prices
            // only through the T5 join.
            sSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') ");
            // Only Son, Standard or blank row types and materials flagged as inventory are
            // counted.
            sSql.AppendFormat(" AND (TS.FOBJECTTYPEID='{0}')  AND (TSET.FRowType ='Son' OR TSET.FRowType = 'Standard' OR TSET.FRowType=' ') AND TMB.FISINVENTORY = '1' ", StockRptCommon.STRFORMID_STK_TransferDirect);
            // When bnoInnerTrans is set, transfers of business type InnerOrgTransfer are left out.
            if (this.bnoInnerTrans)
            {
                sSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }
            // The owner condition chosen in GetFullSql is appended after the fixed conditions.
            sSql.AppendLine().AppendFormat(" {0} ", strWhere);
            // Bill-list reports append the extra condition stored under the inbound key.
            if (this.ReportType == RptType.StockBillList)
            {
                sSql.AppendLine(String.Format(" {0} ", GetSpecialControlFilterStr("TRANSFERIN")));
            }
            return sSql.ToString();
        }

        /// <summary>
        /// 获取调入期初数据
        /// </summary>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Sums destination-side movements matched by qcDateFilter into one opening quantity
            // for each combination of organisation, owner, material, auxiliary property, lot, plan
            // tracking number, warehouse, location, status, keeper, dates and BOM.
            StringBuilder sSql = new StringBuilder();
            sSql.AppendLine(GetInsertQcSql());
            sSql.AppendLine(" SELECT ");
            sSql.AppendLine(QCSelListFieldSql());
            sSql.AppendLine(String.Format(", {0} AS FDATE, ", FFullDate));
            // Order key -200 sets these rows apart from detail rows, which use 0.
            sSql.AppendLine(" -200 AS FORDERBY, ");
            // Opening rows are always marked 'I'; the sign of the summed quantity carries the
            // direction.
            sSql.AppendLine(" 'I' AS FSTOCKIO, ");
            sSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO, ");
            sSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sSql.AppendLine(" TSE.FDESTSTOCKID AS FSTOCKID, ");
            sSql.AppendLine(" ISNULL(TSE.FDESTSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sSql.AppendLine(" TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID AS FBOMID,");
            // For example, a GENERAL line of base qty 10 adds 10 to FBASEQCQTY.
            sSql.AppendLine(" SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE 0 END ");// 一般调拨单减退货单
            sSql.AppendLine("  - CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE 0-TSE.FBASEQTY END ) AS FBASEQCQTY, ");
            sSql.AppendLine(" SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY ELSE 0 END ");// 一般调拨单减退货单
            sSql.AppendLine("  - CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE 0-TSE.FSECQTY END ) AS FSECQCQTY ");
            sSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            sSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            sSql.AppendLine(" INNER JOIN  T_STK_STKTRANSFERINENTRY_T TSET ON TSET.FENTRYID=TSE.FENTRYID ");
            sSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TSE.FMATERIALID=TMB.FMATERIALID ");
            LinkMaterialTable(sSql);// 关联物料表
            if (FilterIncludeStock())
            {
                // Unlike the detail query, this warehouse join is INNER, so under a warehouse
                // filter a line whose destination warehouse has no warehouse record is dropped.
                sSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TSE.FDESTSTOCKID=TBS.FSTOCKID ");
            }
            sSql.AppendLine(" WHERE ");
            sSql.AppendLine(this.qcDateFilter);
            sSql.AppendLine(String.Format(" AND ({0}) ", this.comFilter.Replace(this.FLotNo, this.FDestLOT_TEXT)));
            sSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') ");
            sSql.AppendFormat(" AND (TS.FOBJECTTYPEID='{0}')  AND (TSET.FRowType ='Son' OR TSET.FRowType = 'Standard' OR TSET.FRowType=' ') AND TMB.FISINVENTORY = '1' ", StockRptCommon.STRFORMID_STK_TransferDirect);
            if (this.bnoInnerTrans)
            {
                sSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }
            // GROUP BY must list every non-aggregated select column, including TS.FSTOCKORGID and
            // the owner columns set in InitialFullField, so a column added to the select list has
            // to be added here too.
            sSql.AppendLine(String.Format(" GROUP BY TS.FSTOCKORGID,{0},{1},TSE.FMATERIALID,ISNULL(TSE.FAUXPROPID,0), ", FFullOwnerType, FFullOwnerId));
            sSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' '),ISNULL(TSE.FMTONO, ' '),TSE.FDESTSTOCKID,ISNULL(TSE.FDESTSTOCKLOCID,0),TSE.FDESTSTOCKSTATUSID ");
            sSql.AppendLine(" ,TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID,");
            // FFullDate is both selected and grouped, so opening quantities are split by that date
            // expression.
            sSql.AppendLine(FFullDate);
            lstSql.Add(new SqlObject(sSql.ToString()));
        }

        /// <summary>
        /// 获取调出数据
        /// </summary>
        private string GetTransOutDataSql(string strPrice, string strAmount, string strJoin, string strWhere)
        {
            // Builds the issue side of the same bill lines from the same tables, but organisation,
            // owner, material, lot, warehouse, location, status, keeper and BOM come from the
            // outbound or source columns.
            StringBuilder sSql = new StringBuilder();
            sSql.AppendLine(GetInsertSql());
            sSql.AppendLine(" SELECT ");
            // These leading columns are written out here with the outbound organisation and owner,
            // where the inbound query calls SelListFieldSql.
            sSql.AppendLine(String.Format(" {0} AS FSTOCKORGID, ", FOutStockOrgId));
            sSql.AppendLine(String.Format(" {0} AS FOWNERTYPEID, ", FoutOwnerType));
            sSql.AppendLine(String.Format(" {0} AS FOWNERID ", FOutOwnerId));
            sSql.AppendLine(String.Format(" , '{0}' AS FENTRYTABLE, ", FEntryTable));
            sSql.AppendLine(String.Format(" {0} AS FBILLENTRYID ", FEntryIdKey));
            sSql.AppendLine(" ,0 AS FORDERBY, ");
            sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 'O' ");// 一般调拨单为出库，退货单为入库
            sSql.AppendLine(" ELSE 'I' END AS FSTOCKIO, ");
            sSql.AppendLine().AppendFormat(" {0} AS FIOPRICE, ", strPrice);
            sSql.AppendLine().AppendFormat(" {0} AS FIOAMOUNT, ", strAmount);
            // The material comes from FSRCMATERIALID, so issue rows are reported under the source
            // material.
            sSql.AppendLine(" TSE.FSRCMATERIALID AS FMATERIALID, ");
            sSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");
            sSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sSql.AppendLine(String.Format(" {0} AS FDATE, ", FFullDate));
            sSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            // Source lot, warehouse, location and status; a NULL lot becomes a single space and a
            // NULL location becomes 0.
            sSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sSql.AppendLine(" TSE.FSRCSTOCKID AS FSTOCKID, ");
            sSql.AppendLine(" 0 AS FDEPARTMENTID, ");
            sSql.AppendLine(" ISNULL(TSE.FSRCSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sSql.AppendLine(" TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sSql.AppendLine(" TSE.FKEEPERTYPEOUTID,TSE.FKEEPEROUTID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FSRCBOMID,");
            sSql.AppendLine(String.Format(" '{0}' AS FFORMID, ", StockRptCommon.STRFORMID_STK_TransferDirect));
            sSql.AppendLine(String.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("直接调拨单", "004021030005494", SubSystemType.SCM)));
            sSql.AppendLine(" TS.FID AS FBILLID, ");
            sSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sSql.AppendLine(" 0 AS FBASEQCQTY, ");
            sSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            sSql.AppendLine(" 0 AS FSECQCQTY, ");
            // This mirrors the inbound split: GENERAL lines fill the out columns, and RETURN lines
            // fill the in columns negated; e.g. a GENERAL line of base qty 5 gives FBASEOUTQTY 5,
            // while a RETURN line gives FBASEINQTY -5.
            sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0  ELSE (0-TSE.FBASEQTY) END AS FBASEINQTY, ");
            sSql.AppendLine(" 0 AS FBASEINPRICE, ");
            sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0  ELSE (0-TSE.FSECQTY) END AS FSECINQTY, ");
            sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE 0 END AS FBASEOUTQTY, ");
            sSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY ELSE 0 END AS FSECOUTQTY ");
            sSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            sSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sSql.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            sSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            sSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            // The outbound flag FSTOCKOUTFLAG fills FSTOCKFLAG here, against FSTOCKINFLAG on the
            // inbound side.
            sSql.AppendLine(",TSE.FSTOCKOUTFLAG AS FSTOCKFLAG ");
            if (this.ReadBillUnitAndQty)
            {
                sSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSET.FEXTAUXUNITID AS FAUXUNITID, ");
                sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE (0-TSE.FQTY) END AS FINQTY, ");
                sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE (0-TSET.FEXTAUXUNITQTY) END AS FAUXINQTY, ");
                sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FQTY ELSE 0 END AS FOUTQTY, ");
                sSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSET.FEXTAUXUNITQTY ELSE 0 END AS FAUXOUTQTY ");
            }
            // Same source tables as the inbound query, but the material base table is joined on
            // the source material.
            sSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            sSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            sSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
            sSql.AppendLine(" INNER JOIN  T_STK_STKTRANSFERINENTRY_T TSET ON TSET.FENTRYID=TSE.FENTRYID ");
            sSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TSE.FSRCMATERIALID=TMB.FMATERIALID ");
            if (FilterIncludeMaterial())// 过滤时物料时关联物料表
            {
                sSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TSE.FSRCMATERIALID=TM.FMATERIALID ");
            }
            if (FilterIncludeStock())
            {
                sSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON TSE.FSRCSTOCKID=TBS.FSTOCKID ");
            }
            sSql.AppendLine().AppendFormat(" {0} ", strJoin);
            sSql.AppendLine(" WHERE ");
            // The date and common filters are rewritten from FFullStockOrgId, FFullOwnerType and
            // FFullOwnerId to TS.FSTOCKOUTORGID, TSE.FOWNERTYPEOUTID and TSE.FOWNEROUTID. As a
            // result, a filter on organisation or owner selects issues from that organisation or
            // owner. Lot conditions are not redirected here.
            sSql.AppendLine(this.qzDateFilter.Replace(this.FFullStockOrgId, FOutStockOrgId));
            sSql.AppendLine(String.Format(" AND ({0}) ", this.comFilter.Replace(this.FFullStockOrgId, FOutStockOrgId).Replace(this.FFullOwnerType, FoutOwnerType).Replace(this.FFullOwnerId, FOutOwnerId)));
            sSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') ");
            sSql.AppendFormat(" AND (TS.FOBJECTTYPEID='{0}') AND (TSET.FRowType ='Son' OR TSET.FRowType = 'Standard' OR TSET.FRowType=' ') AND TMB.FISINVENTORY = '1' ", StockRptCommon.STRFORMID_STK_TransferDirect);
            if (this.bnoInnerTrans)
            {
                sSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }
            sSql.AppendLine().AppendFormat(" {0} ", strWhere);
            // Bill-list reports append the extra condition stored under the outbound key.
            if (this.ReportType == RptType.StockBillList)
            {
                sSql.AppendLine(String.Format(" {0} ", GetSpecialControlFilterStr("TRANSFEROUT")));
            }
            return sSql.ToString();
        }

        /// <summary>
        /// 获取调出期初数据
        /// </summary>
        private void GetSubQcDataSql(List<SqlObject> lstSql)
        {
            // Sums source-side movements into opening quantities, grouped by the outbound
            // organisation, outbound owner and the source-side dimensions.
            StringBuilder sSql = new StringBuilder();
            sSql.AppendLine(GetInsertQcSql());
            sSql.AppendLine(" SELECT ");
            sSql.AppendLine(String.Format(" {0} AS FSTOCKORGID, ", FOutStockOrgId));
            sSql.AppendLine(String.Format(" {0} AS FOWNERTYPEID, ", FoutOwnerType));
            sSql.AppendLine(String.Format(" {0} AS FOWNERID ", FOutOwnerId));
            sSql.AppendLine(String.Format(", {0} AS FDATE, ", FFullDate));
            sSql.AppendLine(" -200 AS FORDERBY, ");
            // Marked 'I' like the inbound opening rows; the negative sums below carry the
            // reduction.
            sSql.AppendLine(" 'I' AS FSTOCKIO, ");
            sSql.AppendLine(" TSE.FSRCMATERIALID AS FMATERIALID, ");
            sSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sSql.AppendLine(" TSE.FSRCSTOCKID AS FSTOCKID, ");
            sSql.AppendLine(" ISNULL(TSE.FSRCSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sSql.AppendLine(" TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sSql.AppendLine(" TSE.FKEEPERTYPEOUTID,TSE.FKEEPEROUTID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FSRCBOMID,");
            // For example, a GENERAL line of base qty 10 contributes -10, lowering the source
            // warehouse's opening quantity.
            sSql.AppendLine(" SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE (0-TSE.FBASEQTY) END ");// 一般调拨单减退货单
            sSql.AppendLine(" - CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE 0 END) AS FBASEQCQTY, ");
            sSql.AppendLine(" SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE (0-TSE.FSECQTY) END ");// 一般调拨单减退货单
            sSql.AppendLine(" - CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY ELSE 0 END) AS FSECQCQTY ");
            sSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            sSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            sSql.AppendLine(" INNER JOIN  T_STK_STKTRANSFERINENTRY_T TSET ON TSET.FENTRYID=TSE.FENTRYID ");
            sSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TSE.FSRCMATERIALID=TMB.FMATERIALID ");
            if (FilterIncludeMaterial())
            {
                sSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TSE.FSRCMATERIALID=TM.FMATERIALID ");
            }
            if (FilterIncludeStock())
            {
                // As in the inbound opening query, the warehouse join here is INNER.
                sSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TSE.FSRCSTOCKID=TBS.FSTOCKID ");
            }
            sSql.AppendLine(" WHERE ");
            // Only the common filter is redirected to outbound columns, while qcDateFilter is used
            // as given.
            sSql.AppendLine(this.qcDateFilter);
            sSql.AppendLine(String.Format(" AND ({0}) ", this.comFilter.Replace(this.FFullStockOrgId, FOutStockOrgId).Replace(this.FFullOwnerType, FoutOwnerType).Replace(this.FFullOwnerId, FOutOwnerId)));
            sSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') ");
            sSql.AppendFormat(" AND (TS.FOBJECTTYPEID='{0}') AND (TSET.FRowType ='Son' OR TSET.FRowType = 'Standard' OR TSET.FRowType=' ') AND TMB.FISINVENTORY = '1' ", StockRptCommon.STRFORMID_STK_TransferDirect);
            if (this.bnoInnerTrans)
            {
                sSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }
            // Grouping uses the outbound organisation and owner columns so that it matches the
            // select list.
            sSql.AppendLine(String.Format(" GROUP BY {0},{1},{2},TSE.FSRCMATERIALID,ISNULL(TSE.FAUXPROPID,0), ", FOutStockOrgId, FoutOwnerType, FOutOwnerId));
            sSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' '),ISNULL(TSE.FMTONO, ' '),TSE.FSRCSTOCKID,ISNULL(TSE.FSRCSTOCKLOCID,0),TSE.FSRCSTOCKSTATUSID ");
            sSql.AppendLine(" ,TSE.FKEEPERTYPEOUTID,TSE.FKEEPEROUTID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FSRCBOMID,");
            sSql.AppendLine(FFullDate);

            lstSql.Add(new SqlObject(sSql.ToString()));
        }

        /// <summary>
        /// 获取特殊控制条件过滤字符串
        /// </summary>
        private string GetSpecialControlFilterStr(string sType)
        {
            // Returns an empty string outside bill-list reports, and also when extControlFlag is
            // null or lacks the key for the requested direction.
            string strWhere = "";
            if (this.ReportType != RptType.StockBillList)
            {
                return strWhere;
            }
            // sType must be exactly TRANSFERIN or TRANSFEROUT, and any other value yields an empty
            // string; the stored value is inserted as SQL text inside AND ( ).
            if (sType.Equals("TRANSFERIN"))
            {
                if (this.extControlFlag != null && this.extControlFlag.ContainsKey("TRANSFERDIRECTIN"))
                {
                    strWhere = String.Format(" AND ({0})", Convert.ToString(extControlFlag["TRANSFERDIRECTIN"]));
                }
            }
            else if (sType.Equals("TRANSFEROUT"))
            {
                if (this.extControlFlag != null && this.extControlFlag.ContainsKey("TRANSFERDIRECTOUT"))
                {
                    strWhere = String.Format(" AND ({0})", Convert.ToString(extControlFlag["TRANSFERDIRECTOUT"]));
                }
            }
            return strWhere;
        }

        /// <summary>
        /// IOS模式使用
        /// </summary>
        public static readonly string IOSPRICE = "2";
        /// <summary>
        /// 自有模式使用
        /// </summary>
        public static readonly string SELFPRICE = "1";
    }
}
