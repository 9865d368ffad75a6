/*
 * Builds the SQL statements that feed direct-transfer bill lines into a stock in/out detail
 * report. GetFullSql first sets PriceSource through GetProceSource. It then asks GetTransInDataSql
 * and GetTransOutDataSql for INSERT...SELECT statements over the same transfer-in tables: one
 * reads each line from the destination side and the other from the source side, and every
 * statement is appended to the caller's list. When IncludeQcData is set, GetQcDataSql and
 * GetSubQcDataSql add grouped opening-balance statements. Price, amount, extra join and extra
 * condition are passed in as SQL fragments, and the out-side builders reuse the shared filters by
 * swapping in the out-side organization and owner columns held in the private fields.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 直接调拨单进销存数据取数处理插件
    /// </summary>
    public class STKTransferDirectGetDataILExt : AbstractStockDetailGetData
    {
        /// <summary>
        /// Compared with PriceSource in GetFullSql. On a match, the first two statements leave out
        /// organization-owned lines whose in and out owners differ, and the six linked-price
        /// statements are also added.
        /// </summary>
        public static readonly string IOSPRICE = "2"; //按往来内部销售价计算_进销存明细表
        /// <summary>
        /// Compared with PriceSource in GetFullSql. On a match, GetFullSql stops after the plain in
        /// and out statements and their opening rows, so every line is valued at its own TSE.FPRICE
        /// and TSE.FAMOUNT.
        /// </summary>
        public static readonly string SELFPRICE = "1"; //按照自身业务价计算_进销存明细表
        /// <summary>
        /// Out-side owner column. The out-side builders select it as FOWNERID and substitute it for
        /// FFullOwnerId inside comFilter, so owner filters apply to the source owner.
        /// </summary>
        private string FOutOwnerId = "TSE.FOWNEROUTID";
        /// <summary>
        /// Out-side owner type column. It is substituted for FFullOwnerType in the same way and is
        /// used in the out-side GROUP BY.
        /// </summary>
        private string FoutOwnerType = "TSE.FOWNERTYPEOUTID";
        /// <summary>
        /// Out-side stock organization column. It is selected as FSTOCKORGID by the out-side
        /// builders and replaces FFullStockOrgId in their filters.
        /// </summary>
        private string FOutStockOrgId = "TS.FSTOCKOUTORGID";
        /// <summary>
        /// Destination lot column. The in-side builders put it in place of FLotNo inside comFilter,
        /// so a lot filter matches the lot received rather than the lot shipped.
        /// </summary>
        private string FDestLOT_TEXT = "TSE.FDESTLOT_TEXT";
        /// <summary>
        /// Set by GetProceSource at the start of every GetFullSql call. The empty initial value
        /// matches neither constant.
        /// </summary>
        protected string PriceSource = "";
        public override void InitialFullField()
        {
            // The base call comes first so the assignments below overwrite anything the base sets
            // for the same fields.
            base.InitialFullField();

            // In-side owner columns. GetQcDataSql groups on them, and the out-side builders
            // replace them with FoutOwnerType and FOutOwnerId inside comFilter.
            this.FFullOwnerType = "TSE.FOWNERTYPEID";
            this.FFullOwnerId = "TSE.FOWNERID";

            // GetTransOutDataSql writes this literally as FENTRYTABLE. It is also the table name
            // that the linked-bill subqueries in GetFullSql match in FSTABLENAME.
            this.FEntryTable = "T_STK_STKTRANSFERINENTRY";
        }

        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // Must run before the comparisons below, because every branch of this method reads
            // PriceSource.
            GetProceSource();
            string price = "";
            string amount = "";
            string strJoin = "";
            string strWhere = "";
            //1.调入明细
            price = " ISNULL(TSE.FPRICE,0) ";
            // A RETURN transfer negates the line amount, and NULL counts as 0. For example,
            // FAMOUNT 100 becomes -100 on a return and stays 100 otherwise.
            amount = " CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-ISNULL(TSE.FAMOUNT,0) ELSE ISNULL(TSE.FAMOUNT,0) END ";
            strJoin = "";
            strWhere = "";
            // Under IOSPRICE, this keeps lines with a non-organization owner and lines whose
            // organization owner is the same on both sides. Organization-owned lines with
            // differing owners are selected later, split by FISINTERLEGALPERSON and direction, and
            // priced from linked bills.
            if (PriceSource == STKTransferDirectGetDataILExt.IOSPRICE)
            {
                strWhere = " AND (TSE.FOwnerTypeID <> 'BD_OwnerOrg'  OR (TSE.FOwnerTypeID = 'BD_OwnerOrg' AND TSE.FOWNERID = TSE.FOWNEROUTID )) ";
            }
            // strJoin is empty, so no T5 alias exists here, and the price and amount fragments may
            // only reference TS and TSE columns.
            string sql = GetTransInDataSql(price, amount, strJoin, strWhere);
            // No parameters are passed; every value is inlined into the SQL text by the builders.
            lstSql.Add(new SqlObject(sql, new List<SqlParam>()));

            // Destination opening-balance rows are queued right after the in-side detail
            // statement, and the out-side pair follows the same pattern.
            if (IncludeQcData)
            {
                GetQcDataSql(lstSql);
            }
            //2、调出明细
            price = " ISNULL(TSE.FPRICE,0) ";
            // Uses the same sign rule as the in side: the out-side amount is negated on RETURN.
            amount = " CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-ISNULL(TSE.FAMOUNT,0) ELSE ISNULL(TSE.FAMOUNT,0) END ";
            strJoin = "";
            strWhere = "";
            if (PriceSource == STKTransferDirectGetDataILExt.IOSPRICE)
            {
                strWhere = " AND (TSE.FOwnerTypeID <> 'BD_OwnerOrg'  OR (TSE.FOwnerTypeID = 'BD_OwnerOrg' AND TSE.FOWNERID = TSE.FOWNEROUTID )) ";
            }
            // Reads the same transfer lines again, this time through the source material,
            // warehouse, lot and owner.
            sql = GetTransOutDataSql(price, amount, strJoin, strWhere);
            lstSql.Add(new SqlObject(sql, new List<SqlParam>()));

            if (IncludeQcData)
            {
                GetSubQcDataSql(lstSql);
            }
            //按照自身业务价时，取TSE.FPRICE
            //另外，内部交易的调拨单才能按照 进销存业务价计算；
            if (PriceSource == STKTransferDirectGetDataILExt.SELFPRICE)
            {
                // Any PriceSource other than SELFPRICE carries on to the six linked-price
                // statements, including a custom non-blank value from the filter.
                return;
            }

            // Uses the local-currency cost price from a linked in-stock entry when one exists.
            // Otherwise it falls back to the line's own price, with NULL becoming 0.
            price = " CASE WHEN T5.FCOSTPRICE_LC IS NULL THEN ISNULL(TSE.FPRICE,0) ELSE T5.FCOSTPRICE_LC END ";
            amount = " CASE WHEN T5.FCOSTAMOUNT_LC IS NULL THEN ISNULL(TSE.FAMOUNT,0) ELSE T5.FCOSTAMOUNT_LC END ";
            // T5 lists in-stock entries whose link rows point back at a transfer-in entry, whose
            // source bill type is STK_TransferDirect, and whose header has FISGENFORIOS = '1'. The
            // ON clause ties each one to this line by entry id and bill id. The LEFT JOIN keeps
            // lines with no linked entry, and those lines take the CASE fallback.
            strJoin = @" LEFT JOIN (SELECT TLIIK.FSID,TLIIK.FSBILLID,TLIIEF.FCOSTPRICE_LC,TLIIEF.FCOSTAMOUNT_LC FROM T_STK_INSTOCKENTRY_LK TLIIK 
      LEFT JOIN T_STK_INSTOCKENTRY TLIIE ON TLIIE.FENTRYID = TLIIK.FENTRYID
      LEFT JOIN T_STK_INSTOCKENTRY_F TLIIEF ON TLIIE.FENTRYID = TLIIEF.FENTRYID 
      LEFT JOIN T_STK_INSTOCKFIN TLIIH ON TLIIE.FID = TLIIH.FID 
    WHERE TLIIK.FSTABLENAME = 'T_STK_STKTRANSFERINENTRY' AND TLIIE.FSRCBILLTYPEID = 'STK_TransferDirect' AND TLIIH.FISGENFORIOS = '1') T5 
 ON TSE.FENTRYID = T5.FSID AND TS.FID = T5.FSBILLID ";
            // Selects non-return, inter-legal-person lines between different organization owners.
            // The in side of each such line is valued from its linked in-stock entry.
            strWhere = " AND (TSE.FOwnerTypeID = 'BD_OwnerOrg' AND TSE.FOWNERID <> TSE.FOWNEROUTID AND TS.FTRANSFERDIRECT <> 'RETURN' AND TS.FISINTERLEGALPERSON = '1') ";
            sql = GetTransInDataSql(price, amount, strJoin, strWhere);
            lstSql.Add(new SqlObject(sql, new List<SqlParam>()));
            // The out side of the same lines is priced from the linked sales out-stock entry's
            // FCOSTPRICE, and the amount still comes from FCOSTAMOUNT_LC.
            price = " CASE WHEN T5.FCOSTPRICE IS NULL THEN ISNULL(TSE.FPRICE,0) ELSE T5.FCOSTPRICE END ";
            amount = " CASE WHEN T5.FCOSTAMOUNT_LC IS NULL THEN ISNULL(TSE.FAMOUNT,0) ELSE T5.FCOSTAMOUNT_LC END ";
            // Follows the same link pattern against T_SAL_OUTSTOCKENTRY, but filters on FSRCTYPE
            // rather than FSRCBILLTYPEID.
            strJoin = @" LEFT JOIN (SELECT TLIIK.FSID,TLIIK.FSBILLID,TLIIEF.FCOSTPRICE,TLIIEF.FCOSTAMOUNT_LC FROM T_SAL_OUTSTOCKENTRY_LK TLIIK 
      LEFT JOIN T_SAL_OUTSTOCKENTRY_R TLIIER ON TLIIER.FENTRYID = TLIIK.FENTRYID 
      LEFT JOIN T_SAL_OUTSTOCKENTRY_F TLIIEF ON TLIIER.FENTRYID = TLIIEF.FENTRYID 
      LEFT JOIN T_SAL_OUTSTOCKFIN TLIIH ON TLIIER.FID = TLIIH.FID 
    WHERE TLIIK.FSTABLENAME = 'T_STK_STKTRANSFERINENTRY' AND TLIIER.FSRCTYPE = 'STK_TransferDirect' AND TLIIH.FISGENFORIOS = '1') T5 
ON TSE.FENTRYID = T5.FSID AND TS.FID = T5.FSBILLID ";
            // The condition matches the in-side one above, so each such line yields one
            // destination row and one source row.
            strWhere = " AND (TSE.FOwnerTypeID = 'BD_OwnerOrg' AND TSE.FOWNERID <> TSE.FOWNEROUTID AND TS.FTRANSFERDIRECT <> 'RETURN' AND TS.FISINTERLEGALPERSON = '1') ";
            sql = GetTransOutDataSql(price, amount, strJoin, strWhere);
            lstSql.Add(new SqlObject(sql, new List<SqlParam>()));
            // For returns, both the linked amount and the fallback amount are negated. For
            // example, a linked cost amount of 80 is written as -80.
            price = " CASE WHEN T5.FCOSTPRICE_LC IS NULL THEN ISNULL(TSE.FPRICE,0) ELSE T5.FCOSTPRICE_LC END ";
            amount = " CASE WHEN T5.FCOSTAMOUNT_LC IS NULL THEN 0-ISNULL(TSE.FAMOUNT,0) ELSE 0-T5.FCOSTAMOUNT_LC END ";
            // Linked T_PUR_MRBENTRY entries generated from the direct transfer supply the in-side
            // cost for returns.
            strJoin = @" LEFT JOIN (SELECT TLIIK.FSID,TLIIK.FSBILLID,TLIIEF.FCOSTPRICE_LC,TLIIEF.FCOSTAMOUNT_LC FROM T_PUR_MRBENTRY_LK TLIIK 
      LEFT JOIN T_PUR_MRBENTRY TLIIE ON TLIIE.FENTRYID = TLIIK.FENTRYID
      LEFT JOIN T_PUR_MRBENTRY_F TLIIEF ON TLIIE.FENTRYID = TLIIEF.FENTRYID 
      LEFT JOIN T_PUR_MRBFIN TLIIH ON TLIIE.FID = TLIIH.FID 
    WHERE TLIIK.FSTABLENAME = 'T_STK_STKTRANSFERINENTRY' AND TLIIE.FSRCBILLTYPEID = 'STK_TransferDirect' AND TLIIH.FISGENFORIOS = '1' ) T5 
 ON TSE.FENTRYID = T5.FSID AND TS.FID = T5.FSBILLID ";
            // Uses the same owner and legal-person conditions as the non-return pair, restricted
            // to RETURN transfers.
            strWhere = " AND (TSE.FOwnerTypeID = 'BD_OwnerOrg' AND TSE.FOWNERID <> TSE.FOWNEROUTID AND TS.FTRANSFERDIRECT = 'RETURN' AND TS.FISINTERLEGALPERSON = '1') ";
            sql = GetTransInDataSql(price, amount, strJoin, strWhere);
            lstSql.Add(new SqlObject(sql, new List<SqlParam>()));
            // Prices the out side of returns from a linked sales return entry, with the amount
            // negated as on the in side.
            price = " CASE WHEN T5.FCOSTPRICE IS NULL THEN ISNULL(TSE.FPRICE,0) ELSE T5.FCOSTPRICE END ";
            amount = " CASE WHEN T5.FCOSTAMOUNT_LC IS NULL THEN 0-ISNULL(TSE.FAMOUNT,0) ELSE 0-T5.FCOSTAMOUNT_LC END ";
            // Follows the same link shape against T_SAL_RETURNSTOCKENTRY and filters on
            // FSRCBILLTYPEID.
            strJoin = @" LEFT JOIN (SELECT TLIIK.FSID,TLIIK.FSBILLID,TLIIEF.FCOSTPRICE,TLIIEF.FCOSTAMOUNT_LC FROM T_SAL_RETURNSTOCKENTRY_LK TLIIK 
      LEFT JOIN T_SAL_RETURNSTOCKENTRY_R TLIIER ON TLIIER.FENTRYID = TLIIK.FENTRYID
      LEFT JOIN T_SAL_RETURNSTOCKENTRY_F TLIIEF ON TLIIER.FENTRYID = TLIIEF.FENTRYID 
      LEFT JOIN T_SAL_RETURNSTOCKFIN TLIIH ON TLIIER.FID = TLIIH.FID 
    WHERE TLIIK.FSTABLENAME = 'T_STK_STKTRANSFERINENTRY' AND TLIIER.FSRCBILLTYPEID = 'STK_TransferDirect' AND TLIIH.FISGENFORIOS = '1' ) T5 
 ON TSE.FENTRYID = T5.FSID AND TS.FID = T5.FSBILLID ";
            // Pairs with the in-side return statement above, so each return line yields one row
            // per side.
            strWhere = " AND (TSE.FOwnerTypeID = 'BD_OwnerOrg' AND TSE.FOWNERID <> TSE.FOWNEROUTID AND TS.FTRANSFERDIRECT = 'RETURN' AND TS.FISINTERLEGALPERSON = '1') ";
            sql = GetTransOutDataSql(price, amount, strJoin, strWhere);
            lstSql.Add(new SqlObject(sql, new List<SqlParam>()));
            //按往来业务价计算
            price = @" CASE WHEN T5.FPRICE IS NULL THEN ISNULL(TSE.FPRICE,0) ELSE T5.FPRICE END ";
            // Picks the linked amount when present and the line amount otherwise, then negates
            // either one on RETURN. For example, a linked amount of 50 on a return becomes -50.
            amount = " CASE WHEN T5.FAMOUNT IS NULL THEN (CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-ISNULL(TSE.FAMOUNT,0) ELSE ISNULL(TSE.FAMOUNT,0) END) ELSE (CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-T5.FAMOUNT ELSE T5.FAMOUNT END) END ";
            // Here T5 reads transfer-in bills of object type STK_TRANSFERIN that were generated
            // from this direct transfer and have FISGENFORIOS = '1'. Every main query excludes
            // flagged bills and non-direct object types, so in these statements such a bill only
            // supplies prices, never rows of its own.
            strJoin = @" LEFT JOIN (SELECT TLIIK.FSID,TLIIK.FSBILLID,TLIIEF.FPRICE,TLIIEF.FAMOUNT FROM T_STK_STKTRANSFERINENTRY_LK TLIIK 
      LEFT JOIN T_STK_STKTRANSFERINENTRY_R TLIIER ON TLIIER.FENTRYID = TLIIK.FENTRYID
      LEFT JOIN T_STK_STKTRANSFERINENTRY TLIIEF ON TLIIER.FENTRYID = TLIIEF.FENTRYID 
      LEFT JOIN T_STK_STKTRANSFERIN TLIIH ON TLIIER.FID = TLIIH.FID
    WHERE TLIIH.FOBJECTTYPEID = 'STK_TRANSFERIN' AND TLIIK.FSTABLENAME = 'T_STK_STKTRANSFERINENTRY'  AND TLIIER.FSRCBILLTYPEID = 'STK_TransferDirect' AND TLIIH.FISGENFORIOS = '1' ) T5 
 ON TSE.FENTRYID = T5.FSID AND TS.FID = T5.FSBILLID ";
            // Selects organization owners that differ but are not inter-legal-person, in either
            // transfer direction.
            strWhere = " AND (TSE.FOwnerTypeID = 'BD_OwnerOrg' AND TSE.FOWNERID <> TSE.FOWNEROUTID AND TS.FISINTERLEGALPERSON = '0') ";
            sql = GetTransInDataSql(price, amount, strJoin, strWhere);
            lstSql.Add(new SqlObject(sql, new List<SqlParam>()));
            // The out side takes its price from the linked transfer-out bill, with the same
            // fallback to the line's own price.
            price = " CASE WHEN T5.FPRICE IS NULL THEN ISNULL(TSE.FPRICE,0) ELSE T5.FPRICE END ";
            amount = " CASE WHEN T5.FAMOUNT IS NULL THEN (CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-ISNULL(TSE.FAMOUNT,0) ELSE ISNULL(TSE.FAMOUNT,0) END) ELSE (CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-T5.FAMOUNT ELSE T5.FAMOUNT END) END ";
            // Links T_STK_STKTRANSFEROUTENTRY rows back to the transfer-in entry through the same
            // FSID and FSBILLID match.
            strJoin = @" LEFT JOIN (SELECT TLIIK.FSID,TLIIK.FSBILLID,TLIIEF.FPRICE,TLIIEF.FAMOUNT FROM T_STK_STKTRANSFEROUTENTRY_LK TLIIK
      LEFT JOIN T_STK_STKTRANSFEROUTENTRY_R TLIIER ON TLIIER.FENTRYID = TLIIK.FENTRYID
      LEFT JOIN T_STK_STKTRANSFEROUTENTRY TLIIEF ON TLIIER.FENTRYID = TLIIEF.FENTRYID 
      LEFT JOIN T_STK_STKTRANSFEROUT TLIIH ON TLIIER.FID = TLIIH.FID
    WHERE TLIIK.FSTABLENAME = 'T_STK_STKTRANSFERINENTRY' AND TLIIER.FSRCBILLTYPEID = 'STK_TransferDirect' AND TLIIH.FISGENFORIOS = '1' ) T5
 ON TSE.FENTRYID = T5.FSID AND TS.FID = T5.FSBILLID ";
            // Pairs with the in-side non-inter-legal-person statement above.
            strWhere = " AND (TSE.FOwnerTypeID = 'BD_OwnerOrg' AND TSE.FOWNERID <> TSE.FOWNEROUTID AND TS.FISINTERLEGALPERSON = '0') ";
            sql = GetTransOutDataSql(price, amount, strJoin, strWhere);
            lstSql.Add(new SqlObject(sql, new List<SqlParam>()));
        }

        /// <summary>
        /// 取得单据价格来源
        /// </summary>
        protected virtual void GetProceSource()
        {
            // Negative-stock and bill-list report types always use SELFPRICE, whatever the filter
            // holds.
            if (ReportType == StockRptCommon.RptType.Negative || ReportType == StockRptCommon.RptType.StockBillList)
            {
                PriceSource = STKTransferDirectGetDataILExt.SELFPRICE;
            }
            else
            {
                // The custom filter object may not define this property, so it is checked before
                // indexing. When the property is absent, the result is SELFPRICE.
                if (RptParam.FilterParameter.CustomFilter.DynamicObjectType.Properties.ContainsKey("TransDirectPriceSource"))
                {
                    // Convert.ToString turns a null value into an empty string, which the blank
                    // check below sends to IOSPRICE.
                    string tmpPS = Convert.ToString(RptParam.FilterParameter.CustomFilter["TransDirectPriceSource"]);
                    if (!string.IsNullOrWhiteSpace(tmpPS))
                    {
                        // A non-blank value is stored as is. A value other than "1" or "2" skips
                        // the IOSPRICE filter on the first two statements but still reaches the
                        // linked-price statements.
                        PriceSource = tmpPS;
                    }
                    else
                    {
                        // A present but blank setting defaults to IOSPRICE.
                        PriceSource = STKTransferDirectGetDataILExt.IOSPRICE;
                    }
                }
                else
                {
                    // A missing setting defaults to SELFPRICE.
                    PriceSource = STKTransferDirectGetDataILExt.SELFPRICE;
                }
            }
        }

        /// <summary>
        /// 获取调入序时表数据的SQL
        /// </summary>
        /// <returns></returns>
        private string GetTransInDataSql(string strPrice, string strAmount, string strJoin, string strWhere)
        {
            // Builds one INSERT...SELECT that reads transfer-in entries from the destination side.
            // The price, amount, join and where fragments are spliced in verbatim, so each must be
            // valid SQL on its own. The where fragment must be empty or begin with AND.
            StringBuilder strSql = new StringBuilder();
            // The SELECT columns are matched by position to the insert from GetInsertSql. Any
            // column added, removed or moved here needs the same change in GetTransOutDataSql.
            strSql.AppendLine(GetInsertSql());
            strSql.AppendLine(" SELECT ");
            // The inherited select list fills the leading columns. GetTransOutDataSql writes
            // FSTOCKORGID, the owner columns, FENTRYTABLE and FBILLENTRYID explicitly in this
            // position instead.
            strSql.AppendLine(SelListFieldSql());
            strSql.AppendLine(" ,0 AS FORDERBY, ");
            //变动方向
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 'I' ");
            // GENERAL, compared after upper-casing, is a receipt 'I' at the destination. Every
            // other direction, including RETURN, is marked 'O'.
            strSql.AppendLine(" ELSE 'O' END AS FSTOCKIO, ");
            // The caller's expressions land here and may reference T5 only when the caller also
            // passed the join that defines it.
            strSql.AppendLine().AppendFormat(" {0} AS FIOPRICE, ", strPrice);
            strSql.AppendLine().AppendFormat(" {0} AS FIOAMOUNT, ", strAmount);
            //调入用目标
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(string.Format(" {0} AS FDATE, ", FFullDate));
            //调入用目标
            strSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            // Uses the destination lot, with NULL replaced by a single space, matching the lot
            // substitution applied to comFilter below.
            strSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" TSE.FDESTSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" 0 AS FDEPARTMENTID, ");
            strSql.AppendLine(" ISNULL(TSE.FDESTSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID AS FBOMID,");
            strSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_TransferDirect"));
            // The localized bill name is inserted inside an N'' literal.
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("直接调拨单", "004021030005494", SubSystemType.SCM)));
            strSql.AppendLine(" TS.FID AS FBILLID, ");
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            strSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            //兼容报表
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");
            // The opening-balance columns stay zero on detail rows; GetQcDataSql is what fills
            // them.
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            strSql.AppendLine(" 0 AS FSECQCQTY, ");

            //调入基本单位
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE 0 END AS FBASEINQTY, ");
            // Trace with FBASEQTY 10: GENERAL gives FBASEINQTY 10 and FBASEOUTQTY 0, while RETURN
            // gives FBASEINQTY 0 and FBASEOUTQTY -10.
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");
            //辅助单位
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY ELSE 0 END AS FSECINQTY, ");
            //基本单位调出数量-红蓝字处理
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-TSE.FBASEQTY ELSE 0 END AS FBASEOUTQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            //辅助单位
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN (0-TSE.FSECQTY) ");
            // A direction other than GENERAL or RETURN leaves every quantity column at 0 while
            // FSTOCKIO is still 'O'.
            strSql.AppendLine(" ELSE 0 END AS FSECOUTQTY ");

            //扩展：新增字段
            strSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");

            strSql.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            // Customer and supplier are fixed at 0 for transfer rows.
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");

            //创建人ID,修改人ID,审核人ID
            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");

            //出入库标志
            strSql.AppendLine(",TSE.FSTOCKINFLAG AS FSTOCKFLAG ");
            // These six unit and bill-quantity columns are appended only when ReadBillUnitAndQty
            // is set. The insert they feed has to follow the same flag.
            if (ReadBillUnitAndQty)
            {
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSET.FEXTAUXUNITID AS FAUXUNITID, ");
                // The bill-unit quantities follow the same GENERAL and RETURN sign rules as the
                // base quantities above.
                strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FQTY ELSE 0 END AS FINQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSET.FEXTAUXUNITQTY ELSE 0 END AS FAUXINQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-TSE.FQTY ELSE 0 END AS FOUTQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN (0-TSET.FEXTAUXUNITQTY) ELSE 0 END AS FAUXOUTQTY ");
            }
            // All four builders read T_STK_STKTRANSFERIN. The TS and TSE aliases are what the
            // filters and the caller's fragments refer to.
            strSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            strSql.AppendLine(" INNER JOIN  T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN  T_STK_STKTRANSFERINENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
            // The INNER JOINs drop entries that have no _R or _T row.
            strSql.AppendLine(" INNER JOIN  T_STK_STKTRANSFERINENTRY_T TSET ON TSET.FENTRYID=TSE.FENTRYID ");
            //库存类型为“库存”
            strSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TSE.FMATERIALID=TMB.FMATERIALID ");
            //是否包含批号、序列号、BOM报表
            this.LinkMaterialTable(strSql);
            //是否包含仓库
            if (FilterIncludeStock())
            {
                // Adds a LEFT JOIN on the destination warehouse when FilterIncludeStock returns
                // true.
                strSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON TSE.FDESTSTOCKID=TBS.FSTOCKID ");
            }
            // The caller's join follows the fixed joins so that it can refer to TS and TSE.
            strSql.AppendLine().AppendFormat(" {0} ", strJoin);
            strSql.AppendLine(" WHERE ");
            // Detail rows use qzDateFilter, while the opening-balance builders use qcDateFilter.
            strSql.AppendLine(this.qzDateFilter);
            // String.Replace rewrites every occurrence of FLotNo in comFilter to the destination
            // lot column.
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter.Replace(FLotNo,FDestLOT_TEXT)));
            // Bills flagged FISGENFORIOS = '1' never become rows here and are reached only through
            // T5.
            strSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') ");
            // Keeps only direct-transfer bills, Son, Standard or blank row types, and materials
            // with FISINVENTORY = '1'. AppendFormat adds no line break, so each following fragment
            // starts with a space.
            strSql.AppendFormat(" AND (TS.FOBJECTTYPEID='{0}')  AND (TSET.FRowType ='Son' OR TSET.FRowType = 'Standard' OR TSET.FRowType=' ') AND TMB.FISINVENTORY = '1' ", "STK_TransferDirect");
            //增加是否包含业务处理
            if (this.bnoInnerTrans)
            {
                // When bnoInnerTrans is set, transfers of business type InnerOrgTransfer are left
                // out.
                strSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }
            // The caller's extra condition is appended last.
            strSql.AppendLine().AppendFormat(" {0} ", strWhere);
            return strSql.ToString();
        }

        /// <summary>
        /// 获取调入期初数量的SQL
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Builds one grouped INSERT...SELECT of opening quantities at the destination. It
            // produces one row per organization, owner, material, auxiliary property, lot, MTO
            // number, warehouse, location, status, keeper, dates, BOM and FDATE, each holding the
            // net base and secondary quantity of matching transfers.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertQcSql());
            strSql.AppendLine(" SELECT ");
            // The inherited QC select list fills the leading columns, and the GROUP BY below has
            // to cover whatever non-aggregated columns it contributes.
            strSql.AppendLine(QCSelListFieldSql());
            //期初汇总数据
            strSql.AppendLine(string.Format(", {0} AS FDATE, ", FFullDate));
            // Opening rows carry -200 in FORDERBY, while detail rows carry 0.
            strSql.AppendLine(" -200 AS FORDERBY, ");
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");//变动方向统一为入库
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            strSql.AppendLine(" TSE.FDESTSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" ISNULL(TSE.FDESTSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID AS FBOMID,");
            //期初数量
            strSql.AppendLine(" SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE 0 END ");
            // Trace with FBASEQTY 5: GENERAL gives 5 - 0 = 5, and RETURN gives 0 - (0 - 5) = 5.
            // This matches the detail rows, where a return's out quantity of -5 also nets to +5 at
            // the destination.
            strSql.AppendLine("  - CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE 0-TSE.FBASEQTY END ) AS FBASEQCQTY, ");
            strSql.AppendLine(" SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY ELSE 0 END ");
            // The secondary quantity follows the same arithmetic using FSECQTY.
            strSql.AppendLine("  - CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE 0-TSE.FSECQTY END ) AS FSECQCQTY ");

            strSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN  T_STK_STKTRANSFERINENTRY_T TSET ON TSET.FENTRYID=TSE.FENTRYID ");

            //库存类型为“库存”
            strSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TSE.FMATERIALID=TMB.FMATERIALID ");
            //是否包含批号、序列号、BOM报表
            this.LinkMaterialTable(strSql);

            //是否包含仓库
            if (FilterIncludeStock())
            {
                // Here the warehouse join is INNER, so entries without a T_BD_STOCK row drop out
                // when the join is added.
                strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TSE.FDESTSTOCKID=TBS.FSTOCKID ");
            }

            strSql.AppendLine(" WHERE ");
            //期初：截止开始日期
            strSql.AppendLine(this.qcDateFilter);
            // Applies the same destination-lot substitution as the in-side detail query.
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter.Replace(FLotNo, FDestLOT_TEXT)));
            strSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') ");
            // Uses the same bill type, row type and inventory restrictions as the detail rows, so
            // opening and detail figures cover the same lines.
            strSql.AppendFormat(" AND (TS.FOBJECTTYPEID='{0}')  AND (TSET.FRowType ='Son' OR TSET.FRowType = 'Standard' OR TSET.FRowType=' ') AND TMB.FISINVENTORY = '1' ", "STK_TransferDirect");
            //增加是否包含业务处理
            if (this.bnoInnerTrans)
            {
                strSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }
            // The GROUP BY must list every non-aggregated column selected above, or the statement
            // fails; keep the two in step when editing either one.
            strSql.AppendLine(string.Format(" GROUP BY TS.FSTOCKORGID,{0},{1},TSE.FMATERIALID,ISNULL(TSE.FAUXPROPID,0), ", FFullOwnerType, FFullOwnerId));
            //批次、BOM、MTO、库存状态决定了是否为不同的分类信息，所以要分组
            strSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' '),ISNULL(TSE.FMTONO, ' '),TSE.FDESTSTOCKID,ISNULL(TSE.FDESTSTOCKLOCID,0),TSE.FDESTSTOCKSTATUSID ");
            strSql.AppendLine(" ,TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID,");
            // FFullDate is grouped as well, so opening rows are split by that date expression.
            strSql.AppendLine(FFullDate);

            // Queued with no parameters, like the detail statements.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 获取调出序时表数据的SQL
        /// </summary>
        /// <returns></returns>
        private string GetTransOutDataSql(string strPrice, string strAmount, string strJoin, string strWhere)
        {
            // Mirrors GetTransInDataSql from the source side, using the source organization,
            // owner, material, warehouse, location, status, lot and BOM, with the receipt and
            // issue columns swapped.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertSql());
            strSql.AppendLine(" SELECT ");
            //库存组织
            strSql.AppendLine(string.Format(" {0} AS FSTOCKORGID, ", FOutStockOrgId));
            //参与方类型及参与方
            strSql.AppendLine(string.Format(" {0} AS FOWNERTYPEID, ", FoutOwnerType));
            // These explicit organization and owner columns take the place of the leading
            // inherited select list used on the in side, and they must stay in the same order.
            strSql.AppendLine(string.Format(" {0} AS FOWNERID ", FOutOwnerId));
            //来源单据表及单据id
            strSql.AppendLine(string.Format(" , '{0}' AS FENTRYTABLE, ", FEntryTable));
            // FEntryIdKey is an inherited column expression identifying the transfer entry.
            strSql.AppendLine(string.Format(" {0} AS FBILLENTRYID ", FEntryIdKey));

            strSql.AppendLine(" ,0 AS FORDERBY, ");
            //变动方向
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 'O' ");
            // GENERAL is an issue 'O' from the source, and every other direction is a receipt 'I'.
            strSql.AppendLine(" ELSE 'I' END AS FSTOCKIO, ");
            strSql.AppendLine().AppendFormat(" {0} AS FIOPRICE, ", strPrice);
            strSql.AppendLine().AppendFormat(" {0} AS FIOAMOUNT, ", strAmount);
            //调出用源
            strSql.AppendLine(" TSE.FSRCMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(string.Format(" {0} AS FDATE, ", FFullDate));
            //调出用源
            strSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            // Uses the source lot TSE.FLOT_TEXT rather than the destination lot, and no lot
            // substitution is made on this side.
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" TSE.FSRCSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" 0 AS FDEPARTMENTID, ");
            strSql.AppendLine(" ISNULL(TSE.FSRCSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            // The keeper and BOM columns have no aliases, so their position alone places them in
            // the insert.
            strSql.AppendLine(" TSE.FKEEPERTYPEOUTID,TSE.FKEEPEROUTID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FSRCBOMID,");
            strSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_TransferDirect"));
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("直接调拨单", "004021030005494", SubSystemType.SCM)));
            strSql.AppendLine(" TS.FID AS FBILLID, ");
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            strSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            //兼容报表
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            strSql.AppendLine(" 0 AS FSECQCQTY, ");

            //基本单位
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0  ELSE (0-TSE.FBASEQTY) END AS FBASEINQTY, ");
            // Trace with FBASEQTY 10: GENERAL gives FBASEINQTY 0 and FBASEOUTQTY 10, while RETURN
            // gives FBASEINQTY -10 and FBASEOUTQTY 0.
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");
            //辅助单位
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0  ELSE (0-TSE.FSECQTY) END AS FSECINQTY, ");

            //基本单位
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE 0 END AS FBASEOUTQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            //辅助单位
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY ELSE 0 END AS FSECOUTQTY ");

            //扩展：新增字段
            strSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");

            strSql.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            // Customer and supplier stay 0, as on the in side.
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");

            //创建人ID,修改人ID,审核人ID
            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");

            //出入库标志
            strSql.AppendLine(",TSE.FSTOCKOUTFLAG AS FSTOCKFLAG ");
            // The same flag-dependent columns as the in side appear here in the same order, with
            // the swapped signs.
            if (ReadBillUnitAndQty)
            {
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSET.FEXTAUXUNITID AS FAUXUNITID, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE (0-TSE.FQTY) END AS FINQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE (0-TSET.FEXTAUXUNITQTY) END AS FAUXINQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FQTY ELSE 0 END AS FOUTQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSET.FEXTAUXUNITQTY ELSE 0 END AS FAUXOUTQTY ");
            }
            strSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
            strSql.AppendLine(" INNER JOIN  T_STK_STKTRANSFERINENTRY_T TSET ON TSET.FENTRYID=TSE.FENTRYID ");
            //库存类型为“库存”
            strSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TSE.FSRCMATERIALID=TMB.FMATERIALID ");
            // When FilterIncludeMaterial returns true, the material table is joined on the source
            // material. Being an INNER JOIN, it drops entries without a T_BD_MATERIAL row.
            if (this.FilterIncludeMaterial())
            {
                strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TSE.FSRCMATERIALID=TM.FMATERIALID ");
            }
            //是否包含仓库
            if (FilterIncludeStock())
            {
                // LEFT JOIN on the source warehouse, mirroring the in side.
                strSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON TSE.FSRCSTOCKID=TBS.FSTOCKID ");
            }
            strSql.AppendLine().AppendFormat(" {0} ", strJoin);
            // The date filter and comFilter are both rewritten to the out-side organization
            // column, and comFilter is also rewritten to the out-side owner columns.
            strSql.AppendLine(" WHERE ");
            //主查询过滤条件
            strSql.AppendLine(this.qzDateFilter.Replace(FFullStockOrgId, FOutStockOrgId));
            // The three Replace calls run in order, each rewriting every occurrence, so a filter
            // written against the in-side columns selects by the source organization and owner.
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter.Replace(FFullStockOrgId, FOutStockOrgId).Replace(FFullOwnerType, FoutOwnerType).Replace(FFullOwnerId, FOutOwnerId)));
            // Flagged generated bills are excluded here too, leaving them only as a price source
            // through T5.
            strSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') ");
            strSql.AppendFormat(" AND (TS.FOBJECTTYPEID='{0}')  AND (TSET.FRowType ='Son' OR TSET.FRowType = 'Standard' OR TSET.FRowType=' ') AND TMB.FISINVENTORY = '1' ", "STK_TransferDirect");
            //增加是否包含业务处理
            if (this.bnoInnerTrans)
            {
                // Applies the same optional exclusion of InnerOrgTransfer bills as the in side.
                strSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }
            // The caller's where fragment goes last, so it can add conditions on T5.
            strSql.AppendLine().AppendFormat(" {0} ", strWhere);
            return strSql.ToString();
        }

        /// <summary>
        /// 获取调出期初数量的SQL
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetSubQcDataSql(List<SqlObject> lstSql)
        {
            // Builds grouped opening quantities for the source side, one row per source
            // organization, owner, material, lot, MTO number, warehouse, location, status, keeper,
            // dates, BOM and FDATE.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertQcSql());
            strSql.AppendLine(" SELECT ");
            //库存组织、参与方类型及参与方
            strSql.AppendLine(string.Format(" {0} AS FSTOCKORGID, ", FOutStockOrgId));
            strSql.AppendLine(string.Format(" {0} AS FOWNERTYPEID, ", FoutOwnerType));
            strSql.AppendLine(string.Format(" {0} AS FOWNERID ", FOutOwnerId));
            strSql.AppendLine(string.Format(", {0} AS FDATE, ", FFullDate));
            // Uses the same FORDERBY value as the destination opening rows.
            strSql.AppendLine(" -200 AS FORDERBY, ");
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");//变动方向统一为入库
            strSql.AppendLine(" TSE.FSRCMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            strSql.AppendLine(" TSE.FSRCSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" ISNULL(TSE.FSRCSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            // The keeper and BOM columns carry no aliases and rely on position, as in the out-side
            // detail query.
            strSql.AppendLine(" TSE.FKEEPERTYPEOUTID,TSE.FKEEPEROUTID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FSRCBOMID,");
            //期初数量
            strSql.AppendLine(" SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE (0-TSE.FBASEQTY) END ");
            // Trace with FBASEQTY 5: GENERAL gives 0 - 5 = -5, and RETURN gives (0 - 5) - 0 = -5.
            // Both directions therefore lower the source's opening quantity by the stored amount.
            strSql.AppendLine(" - CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE 0 END) AS FBASEQCQTY, ");
            strSql.AppendLine(" SUM(CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 0 ELSE (0-TSE.FSECQTY) END ");
            // The secondary quantity uses the same arithmetic on FSECQTY.
            strSql.AppendLine(" - CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY ELSE 0 END) AS FSECQCQTY ");

            strSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN  T_STK_STKTRANSFERINENTRY_T TSET ON TSET.FENTRYID=TSE.FENTRYID ");

            //库存类型为“库存”
            strSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TSE.FSRCMATERIALID=TMB.FMATERIALID ");
            //是否包含物料信息
            if (this.FilterIncludeMaterial())
            {
                // The INNER material join is added only when FilterIncludeMaterial returns true.
                strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TSE.FSRCMATERIALID=TM.FMATERIALID ");
            }
            //是否包含仓库
            if (FilterIncludeStock())
            {
                // The INNER warehouse join on the source stock drops entries without a T_BD_STOCK
                // row.
                strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TSE.FSRCSTOCKID=TBS.FSTOCKID ");
            }

            strSql.AppendLine(" WHERE ");
            //过滤条件：截止日期
            strSql.AppendLine(this.qcDateFilter);
            // The organization and owner substitutions match the out-side detail query, so both
            // sides are filtered on the same columns.
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter.Replace(FFullStockOrgId, FOutStockOrgId).Replace(FFullOwnerType, FoutOwnerType).Replace(FFullOwnerId, FOutOwnerId)));
            strSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') ");
            // The two AppendFormat calls add no line breaks. AppendFormat treats braces as
            // placeholders, so any literal brace added to these strings must be doubled.
            strSql.AppendFormat(" AND (TS.FOBJECTTYPEID='{0}')", "STK_TransferDirect");
            strSql.AppendFormat(" AND (TSET.FRowType ='Son' OR TSET.FRowType = 'Standard' OR TSET.FRowType=' ') AND TMB.FISINVENTORY = '1' ");
            //增加是否包含业务处理
            if (this.bnoInnerTrans)
            {
                strSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }
            // Grouping uses the out-side organization and owner expressions, matching the columns
            // selected above.
            strSql.AppendLine(string.Format(" GROUP BY {0},{1},{2},TSE.FSRCMATERIALID,ISNULL(TSE.FAUXPROPID,0), ", FOutStockOrgId, FoutOwnerType, FOutOwnerId));
            //批次、BOM、MTO、库存状态决定了是否为不同的分类信息，所以要分组
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' '),ISNULL(TSE.FMTONO, ' '),TSE.FSRCSTOCKID,ISNULL(TSE.FSRCSTOCKLOCID,0),TSE.FSRCSTOCKSTATUSID ");
            strSql.AppendLine(" ,TSE.FKEEPERTYPEOUTID,TSE.FKEEPEROUTID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FSRCBOMID,");
            // FFullDate closes the GROUP BY, so the group list must end with it.
            strSql.AppendLine(FFullDate);

            // Queued after the out-side detail statement with no parameters.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }
    }
}
