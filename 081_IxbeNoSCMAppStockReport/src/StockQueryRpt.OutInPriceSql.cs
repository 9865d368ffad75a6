/*
 * Builds and runs one SQL statement that, for every material listed in the caller's table, records
 * the most recent nonzero unit cost found on stock documents on or after the begin date. Each
 * distinct set of stock dimensions gets one row in the _tmpIONewPriceDataTbl temporary table.
 * GetNewOutInPriceSql assembles the text in a StringBuilder and switches dialect fragments between
 * SQL Server and other databases. It reads class state shared with the rest of the partial class:
 * IsSplitPageByOrg, _pagerParm and _stkOrgIdCollect select the stock organisations, and
 * _tmpIONewPriceDataTbl names the target, which must already exist with matching columns. A common
 * table expression TPC unions fourteen document queries into price rows keyed by material,
 * dimensions and a time string; the outer query keeps the rows at each key's latest time and takes
 * their highest price.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Report;
using IxbeNo.Core.SCM;
using Kingdee.BOS.Cache;
using Kingdee.BOS.Orm;
using IxbeNo.SCM.App;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class StockQueryRpt : SysReportBaseService
    {
        /// <summary>
        /// 获取零售出入库自动核算的最新成本价格SQL
        /// </summary>
        /// <param name="tableName">正向单据的物料集合表</param>
        /// <param name="strField">库存维度字段集合,如（XXX.FSTOCKID）</param>
        /// <param name="strAnd">两表的库存维度连接条件,如(AND T0.FSTOCKID=T1.FSTOCKID)</param>
        /// <param name="beginDate">期初开始时间</param>
        /// <param name="endDate">期初结束时间</param>
        private void GetNewOutInPriceSql(string tableName, string strField, string strAnd, DateTime beginDate, DateTime endDate)
        {
            var sb = new StringBuilder();
            // Placeholders in strField are rewritten once per alias. TSE is the entry row in each
            // branch, TCC is the outer latest-date set, and no prefix is used for the insert
            // column list and the inner GROUP BY. For example 'XXX.FSTOCKID,' becomes
            // 'TSE.FSTOCKID,', 'TCC.FSTOCKID,' and 'FSTOCKID,'.
            string strFTmp = strField.Replace("XXX.", "TSE.");
            string strF = strField.Replace("XXX.", "TCC.");
            // The caller's T0/T1 join condition is reused between the latest-date set and the CTE,
            // so 'AND T0.FSTOCKID=T1.FSTOCKID' becomes 'AND TCC.FSTOCKID=TPC.FSTOCKID'.
            string strA = strAnd.Replace("T0.", "TCC.");
            strA = strA.Replace("T1.", "TPC.");
            // strField is written directly before FMATERIALID in every column list, so it must be
            // empty or have a comma after each field.
            strField = strField.Replace("XXX.", "");
            // These defaults are the Oracle forms, and the SQL Server block below overwrites each
            // one. FBIZDATE is built as fixed-width 'YYYY-MM-DD HH24:MI:SS' text, so MAX on the
            // text picks the latest time. getMDate turns the start date stored as text in
            // T0.FVALUE into a date one day earlier.
            string nvl = "NVL", to_char = "TO_CHAR(", to_date = " 'YYYY-MM-DD HH24:MI:SS')", sys_guid = "LOWER(SYS_GUID())", beginDateP = ":BegDate", getMDate = "(TO_DATE(T0.FVALUE, 'YYYY-MM-DD HH24:MI:SS') -1)";
            string strSpace = " ";
            string _stkWhere = "";
            // _stkWhere is the organisation filter suffix. When paging by organisation it is '='
            // plus the page's organisation, e.g. '=100001'; otherwise it is 'IN(' plus
            // _stkOrgIdCollect, e.g. 'IN(100001,100002)'. It follows every FSTOCKORGID,
            // FSTOCKINORGID and FORGID test below.
            if (IsSplitPageByOrg)
            {
                _stkWhere = string.Format("={0}", _pagerParm.StockOrgId.ToString());
            }
            else
            {
                _stkWhere = string.Format("IN({0})", _stkOrgIdCollect);
            }

            // SQL Server style 20 of CONVERT yields the same 'yyyy-mm-dd hh:mi:ss' text as the
            // Oracle TO_CHAR mask, so FBIZDATE compares alike on both databases.
            if (Context.DatabaseType == DatabaseType.SQLServer)
            {
                nvl = "ISNULL";
                to_char = "CONVERT(VARCHAR(20),";
                to_date = "20)";
                sys_guid = "LOWER(NEWID())";
                beginDateP = "@BegDate";
                getMDate = "DATEADD(DD, -1, CONVERT(DATETIME, T0.FVALUE))";
                strSpace = "";
            }
            // Expressions in strField already written with ISNULL become NVL on other databases;
            // on SQL Server this replacement changes nothing.
            strFTmp = strFTmp.Replace("ISNULL", nvl);

            //如果是SQL，将条件字段替换为isnull处理
            if (Context.DatabaseType == DatabaseType.SQLServer)
            {
                // In an equality join NULL never equals NULL, so a key whose production date,
                // expiry date or lot is null would find no TPC row and drop out of the result.
                // Wrapping both sides with a fixed default makes them match: two null lots compare
                // as '' = '' and join.
                strA = strA.Replace("TCC.FPRODUCEDATE", "ISNULL(TCC.FPRODUCEDATE,'2000-01-01')")
                        .Replace("TCC.FEXPIRYDATE", "ISNULL(TCC.FEXPIRYDATE,'2000-01-01')")
                        .Replace("TPC.FPRODUCEDATE", "ISNULL(TPC.FPRODUCEDATE,'2000-01-01')")
                        .Replace("TPC.FEXPIRYDATE", "ISNULL(TPC.FEXPIRYDATE,'2000-01-01')")
                        .Replace("TCC.FLOTNO", "ISNULL(TCC.FLOTNO,'')")
                        .Replace("TPC.FLOTNO", "ISNULL(TPC.FLOTNO,'')");
            }
            else
            {
                // Oracle treats '' as NULL, so the lot default is a single space; dates get an
                // explicit TO_DATE default.
                strA = strA.Replace("TCC.FPRODUCEDATE", "NVL(TCC.FPRODUCEDATE,TO_DATE('2000-01-01', 'YYYY-MM-DD HH24:MI:SS'))")
                        .Replace("TCC.FEXPIRYDATE", "NVL(TCC.FEXPIRYDATE,TO_DATE('2000-01-01', 'YYYY-MM-DD HH24:MI:SS'))")
                        .Replace("TPC.FPRODUCEDATE", "NVL(TPC.FPRODUCEDATE,TO_DATE('2000-01-01', 'YYYY-MM-DD HH24:MI:SS'))")
                        .Replace("TPC.FEXPIRYDATE", "NVL(TPC.FEXPIRYDATE,TO_DATE('2000-01-01', 'YYYY-MM-DD HH24:MI:SS'))")
                        .Replace("TCC.FLOTNO", "NVL(TCC.FLOTNO,' ')")
                        .Replace("TPC.FLOTNO", "NVL(TPC.FLOTNO,' ')");
            }
            // When the lot is a dimension, the lot text column is selected instead, so
            // 'TSE.FLOTNO' becomes 'NVL(TSE.FLOT_TEXT,' ') FLOTNO'. Later replacements of
            // 'TSE.FLOT' also match this text, turning it into TSE.FDESTLOT_TEXT.
            if (strField.IndexOf("FLOTNO") > -1)
            {
                strFTmp = strFTmp.Replace("TSE.FLOTNO", string.Format("{0}(TSE.FLOT_TEXT,' ') FLOTNO", nvl));
            }
            // The stock organisation comes from the header TS and is aliased back to FSTOCKORGID,
            // so the CTE column name still matches the dimension list.
            if (strField.IndexOf("FSTOCKORGID") > -1)
            {
                strFTmp = strFTmp.Replace("TSE.FSTOCKORGID", "TS.FSTOCKORGID FSTOCKORGID ");
            }

            //拼装插入暂存表临时表
            sb.AppendLine(string.Format(" INSERT /*+ APPEND */ INTO {0} (FGUID,FPRICE,FPRICEDIGITS,FAMOUNTDIGITS,FDATE,{1} FMATERIALID) ", _tmpIONewPriceDataTbl, strField));
            // The INSERT header is kept separate because its position depends on the dialect:
            // Oracle takes it before WITH, and SQL Server takes it after the CTE. The APPEND hint
            // is an Oracle direct-path hint, and SQL Server reads it as a plain comment.
            string sql_tmpIODataTbl = sb.ToString();
            sb.Clear();

            //从以下单据拉取本期和期初
            //单据列表:
            //0.我方收料单-----------------------T_STK_INSTOCKENTRY;T_STK_INSTOCKENTRY_F;T_STK_INSTOCK;T_STK_INSTOCKFIN-OK
            //1.盘盈入库单-----------------------T_STK_MISCELLANEOUSENTRY;T_STK_MISCELLANEOUS-OK
            //2.生产入库单-----------------------T_PRD_INSTOCKENTRY;T_PRD_INSTOCK-OK
            //3.委外入库单-----------------------T_SP_INSTOCKENTRY;T_SP_INSTOCK-OK
            //4.调拨入库单-----------------------T_STK_STKTRANSFERINENTRY;T_STK_STKTRANSFERIN-OK
            //5.期初堪库----------------------------T_STK_INVINITDETAIL;T_STK_INVINIT，使用生产启用日期FSTARTDATE-OK
            //6.销售出库单-----------------------T_SAL_OUTSTOCKENTRY;T_SAL_OUTSTOCKENTRY_F;T_SAL_OUTSTOCK;T_SAL_OUTSTOCKFIN-OK
            //7.盘亏出库单-----------------------T_STK_MISDELIVERYENTRY;T_STK_MISDELIVERY-OK
            //8.领料出库单-----------------------T_PRD_PICKMTRLDATA;T_PRD_PICKMTRLDATA_A;T_PRD_PICKMTRL-OK
            //9.委外出库单-----------------------T_SP_PICKMTRLDATA;T_SP_PICKMTRL-OK
            //10.调拨出库单(调出方)-------------------T_STK_STKTRANSFEROUTENTRY;T_STK_STKTRANSFEROUT-OK
            //11.调拨出库单(委托方)-------------------T_STK_STKTRANSFEROUTENTRY;T_STK_STKTRANSFEROUT-OK
            //12.调拨出库单(调入方)-------------------T_STK_STKTRANSFEROUTENTRY;T_STK_STKTRANSFEROUT-OK

            //加上金额!=0判断，因期初成本为0会读出物料的入库成本均为0
            sb.AppendLine("/*dialect*/ ");
            // Oracle form: INSERT ... WITH TPC AS (...) SELECT ...
            if (Context.DatabaseType != DatabaseType.SQLServer)
            {
                sb.AppendLine(sql_tmpIODataTbl);
            }
            // The union is wrapped in T0 so that the EXISTS filter on tableName, added after the
            // last branch, applies once to every branch.
            sb.AppendLine("WITH TPC AS (SELECT T0.* FROM (");

            //0.收料单
            sb.AppendLine(string.Format(" SELECT ROUND(CAST({0}(TSEF.FCOSTPRICE,0)*{0}(TSF.FEXCHANGERATE,1) AS DECIMAL(23,10)),{0}(TBC.FPRICEDIGITS,0)) AS FIOPRICE,{0}(TBC.FPRICEDIGITS,0) AS FPRICEDIGITS,{0}(TBC.FAMOUNTDIGITS,0) AS FAMOUNTDIGITS,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", nvl, to_char, to_date));
            // UNION ALL needs the same columns in the same order in every branch, so each branch
            // emits strFTmp, remapped to its own columns, followed by the material.
            sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strFTmp));
            sb.AppendLine(" FROM T_STK_INSTOCKENTRY TSE ");
            sb.AppendLine(" INNER JOIN T_STK_INSTOCKENTRY_F TSEF ON TSE.FID=TSEF.FID AND TSE.FENTRYID=TSEF.FENTRYID ");
            // Headers with document status 'Z' are excluded and only cancel status 'A' is kept;
            // every later branch except initial stock repeats this pair.
            sb.AppendLine(" INNER JOIN T_STK_INSTOCK TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
            sb.AppendLine(" INNER JOIN T_STK_INSTOCKFIN TSF ON TSE.FID=TSF.FID ");
            sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID=TSF.FLOCALCURRID ");
            // Rows are limited to documents created on or after the begin-date parameter, owner
            // type 'BD_OwnerOrg', the selected organisations and a nonzero cost price.
            sb.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID {1} AND {2}(TSEF.FCOSTPRICE,0)<>0 ", beginDateP, _stkWhere, nvl));
            sb.AppendLine(" UNION ALL ");

            //1.盘盈入库单
            sb.AppendLine(string.Format(" SELECT ROUND({0}(TSE.FPRICE,0),{0}(TBC.FPRICEDIGITS,0)) AS FIOPRICE,{0}(TBC.FPRICEDIGITS,0) AS FPRICEDIGITS,{0}(TBC.FAMOUNTDIGITS,0) AS FAMOUNTDIGITS,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", nvl, to_char, to_date));
            sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strFTmp));
            sb.AppendLine(" FROM T_STK_MISCELLANEOUSENTRY TSE ");
            sb.AppendLine(" INNER JOIN T_STK_MISCELLANEOUS TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
            // Price digits here come from the header's base currency; other branches use FCURRID,
            // FLOCALCURRID or FCURRENCYID of their own header or finance table.
            sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID=TS.FBASECURRID ");
            sb.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID {1} AND {2}(TSE.FPRICE,0)<>0 ", beginDateP, _stkWhere, nvl));
            sb.AppendLine(" UNION ALL ");

            //2.生产入库单
            sb.AppendLine(string.Format(" SELECT ROUND({0}(TSE.FPRICE,0),{0}(TBC.FPRICEDIGITS,0)) AS FIOPRICE,{0}(TBC.FPRICEDIGITS,0) AS FPRICEDIGITS,{0}(TBC.FAMOUNTDIGITS,0) AS FAMOUNTDIGITS,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", nvl, to_char, to_date));
            sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strFTmp));
            sb.AppendLine(" FROM T_PRD_INSTOCKENTRY TSE ");
            sb.AppendLine(" INNER JOIN T_PRD_INSTOCK TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
            sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID=TS.FCURRID ");
            sb.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID {1} AND {2}(TSE.FPRICE,0)<>0 ", beginDateP, _stkWhere, nvl));
            sb.AppendLine(" UNION ALL ");

            //3.委外入库单
            sb.AppendLine(string.Format(" SELECT ROUND({0}(TSE.FPRICE,0),{0}(TBC.FPRICEDIGITS,0)) AS FIOPRICE,{0}(TBC.FPRICEDIGITS,0) AS FPRICEDIGITS,{0}(TBC.FAMOUNTDIGITS,0) AS FAMOUNTDIGITS,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", nvl, to_char, to_date));
            sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strFTmp));
            sb.AppendLine(" FROM T_SP_INSTOCKENTRY TSE ");
            sb.AppendLine(" INNER JOIN T_SP_INSTOCK TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
            sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID=TS.FCURRID ");
            sb.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID {1} AND {2}(TSE.FPRICE,0)<>0 ", beginDateP, _stkWhere, nvl));
            sb.AppendLine(" UNION ALL ");

            //4.调拨入库单
            sb.AppendLine(string.Format(" SELECT ROUND({0}(TSE.FPRICE,0),{0}(TBC.FPRICEDIGITS,0)) AS FIOPRICE,{0}(TBC.FPRICEDIGITS,0) AS FPRICEDIGITS,{0}(TBC.FAMOUNTDIGITS,0) AS FAMOUNTDIGITS,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", nvl, to_char, to_date));
            // For transfer-in rows the stock, location, status and lot come from the destination
            // columns, renamed back with AS so the union columns line up.
            sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strFTmp.Replace("TSE.FSTOCKID", "TSE.FDESTSTOCKID AS FSTOCKID")
                                                                                   .Replace("TSE.FSTOCKLOCID", "TSE.FDESTSTOCKLOCID AS FSTOCKLOCID")
                                                                                   .Replace("TSE.FSTOCKSTATUSID", "TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID")
                                                                                   .Replace("TSE.FLOT", "TSE.FDESTLOT")));
            sb.AppendLine(" FROM T_STK_STKTRANSFERINENTRY TSE ");
            sb.AppendLine(" INNER JOIN T_STK_STKTRANSFERIN TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
            sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID=TS.FBASECURRID ");
            // This first transfer-in branch takes any FVESTONWAY value, but only rows with
            // FISGENFORIOS not '1' and object type STK_TRANSFERIN.
            sb.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FISGENFORIOS<>'1' AND TS.FOBJECTTYPEID='STK_TRANSFERIN' AND TS.FSTOCKORGID {1} AND {2}(TSE.FPRICE,0)<>0 ", beginDateP, _stkWhere, nvl));
            sb.AppendLine(" UNION ALL ");
            // The second transfer-in branch reads stock status from the source column and also
            // requires FVESTONWAY 'B'. A document meeting both branches therefore yields two rows,
            // which can differ in status.
            sb.AppendLine(string.Format(" SELECT ROUND({0}(TSE.FPRICE,0),{0}(TBC.FPRICEDIGITS,0)) AS FIOPRICE,{0}(TBC.FPRICEDIGITS,0) AS FPRICEDIGITS,{0}(TBC.FAMOUNTDIGITS,0) AS FAMOUNTDIGITS,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", nvl, to_char, to_date));
            sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strFTmp.Replace("TSE.FSTOCKID", "TSE.FDESTSTOCKID AS FSTOCKID")
                                                                                   .Replace("TSE.FSTOCKLOCID", "TSE.FDESTSTOCKLOCID AS FSTOCKLOCID")
                                                                                   .Replace("TSE.FSTOCKSTATUSID", "TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID")
                                                                                   .Replace("TSE.FLOT", "TSE.FDESTLOT")));
            sb.AppendLine(" FROM T_STK_STKTRANSFERINENTRY TSE ");
            sb.AppendLine(" INNER JOIN T_STK_STKTRANSFERIN TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
            sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID=TS.FBASECURRID ");
            sb.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FVESTONWAY ='B' AND TS.FISGENFORIOS<>'1' AND TS.FOBJECTTYPEID='STK_TRANSFERIN' AND TS.FSTOCKORGID {1} AND {2}(TSE.FPRICE,0)<>0 ", beginDateP, _stkWhere, nvl));
            sb.AppendLine(" UNION ALL ");

            //5.期初堪库
            sb.AppendLine(string.Format(" SELECT ROUND(CAST({0}(TSE.FAMOUNT/TSE.FBASEQTY, 0) AS DECIMAL(23,10)),{0}(TBC.FPRICEDIGITS,0)) AS FIOPRICE,{0}(TBC.FPRICEDIGITS,0) AS FPRICEDIGITS,{0}(TBC.FAMOUNTDIGITS,0) AS FAMOUNTDIGITS, {1}TT.FSARTDATE,{2} AS FBIZDATE, ", nvl, to_char, to_date));
            // For initial stock, the keeper type and keeper are held on the header, so those
            // references are redirected to TS.
            sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strFTmp.Replace("TSE.FKEEPERTYPEID", "TS.FKEEPERTYPEID").Replace("TSE.FKEEPERID", "TS.FKEEPERID")));
            sb.AppendLine(" FROM T_STK_INVINITDETAIL TSE ");
            sb.AppendLine(" INNER JOIN T_STK_INVINIT TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' ");
            // TT gives, for each organisation, the day before its STK STARTSTOCKDATE profile
            // value; organisations with no such value are dropped by the inner join.
            sb.AppendLine(string.Format(" INNER JOIN (SELECT {0} FSARTDATE,T0.FORGID FROM (SELECT FORGID,FVALUE FROM T_BAS_SYSTEMPROFILE ", getMDate));
            // strSpace rules out a blank profile value: the check is against '' on SQL Server and
            // against ' ' elsewhere, since '' is null on Oracle.
            sb.AppendLine(string.Format(" WHERE FORGID {0} AND FCATEGORY = 'STK' AND FKEY = 'STARTSTOCKDATE' AND FVALUE <> '{1}' AND FVALUE IS NOT NULL) T0) TT ", _stkWhere, strSpace));
            sb.AppendLine(" ON TS.FSTOCKORGID = TT.FORGID");
            sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID=TS.FCURRENCYID ");
            // Only initial stock headers with status 'C' whose derived date is on or after the
            // begin date contribute.
            sb.AppendLine(string.Format(" WHERE TSE.FBASEQTY <> 0 AND TT.FSARTDATE >= {0} AND TS.FDOCUMENTSTATUS ='C' AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID {1} AND {2}(TSE.FAMOUNT,0)<>0 ", beginDateP, _stkWhere, nvl));
            sb.AppendLine(" UNION ALL ");

            //6.销售出库单
            sb.AppendLine(string.Format(" SELECT ROUND(CAST({0}(TSEF.FCOSTPRICE,0)*{0}(TSF.FEXCHANGERATE,1) AS DECIMAL(23,10)),{0}(TBC.FPRICEDIGITS,0)) AS FIOPRICE,{0}(TBC.FPRICEDIGITS,0) AS FPRICEDIGITS,{0}(TBC.FAMOUNTDIGITS,0) AS FAMOUNTDIGITS,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", nvl, to_char, to_date));
            sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strFTmp));
            sb.AppendLine(" FROM T_SAL_OUTSTOCKENTRY TSE ");
            sb.AppendLine(" INNER JOIN T_SAL_OUTSTOCKENTRY_F TSEF ON TSE.FID=TSEF.FID AND TSE.FENTRYID=TSEF.FENTRYID ");
            sb.AppendLine(" INNER JOIN T_SAL_OUTSTOCK TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
            sb.AppendLine(" INNER JOIN T_SAL_OUTSTOCKFIN TSF ON TSE.FID=TSF.FID ");
            sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID=TSF.FLOCALCURRID ");
            sb.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID {1} AND {2}(TSEF.FCOSTPRICE,0)<>0 ", beginDateP, _stkWhere, nvl));
            sb.AppendLine(" UNION ALL ");

            //7.盘亏出库单
            sb.AppendLine(string.Format(" SELECT ROUND({0}(TSE.FPRICE,0),{0}(TBC.FPRICEDIGITS,0)) AS FIOPRICE,{0}(TBC.FPRICEDIGITS,0) AS FPRICEDIGITS,{0}(TBC.FAMOUNTDIGITS,0) AS FAMOUNTDIGITS,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", nvl, to_char, to_date));
            sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strFTmp));
            sb.AppendLine(" FROM T_STK_MISDELIVERYENTRY TSE ");
            sb.AppendLine(" INNER JOIN T_STK_MISDELIVERY TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
            sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID=TS.FBASECURRID ");
            sb.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID {1} AND {2}(TSE.FPRICE,0)<>0 ", beginDateP, _stkWhere, nvl));
            sb.AppendLine(" UNION ALL ");

            //8.领料出库单
            sb.AppendLine(string.Format(" SELECT ROUND({0}(TSE.FPRICE,0),{0}(TBC.FPRICEDIGITS,0)) AS FIOPRICE,{0}(TBC.FPRICEDIGITS,0) AS FPRICEDIGITS,{0}(TBC.FAMOUNTDIGITS,0) AS FAMOUNTDIGITS,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", nvl, to_char, to_date));
            // Pick-list owner and keeper are stored in the _A table joined by FENTRYID, so these
            // dimensions and the owner type filter read TSEA.
            sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strFTmp.Replace("TSE.FOWNERTYPEID", "TSEA.FOWNERTYPEID").Replace("TSE.FOWNERID", "TSEA.FOWNERID").Replace("TSE.FKEEPERTYPEID", "TSEA.FKEEPERTYPEID").Replace("TSE.FKEEPERID", "TSEA.FKEEPERID")));
            sb.AppendLine(" FROM T_PRD_PICKMTRLDATA TSE ");
            sb.AppendLine(" INNER JOIN T_PRD_PICKMTRLDATA_A TSEA ON TSE.FENTRYID=TSEA.FENTRYID ");
            sb.AppendLine(" INNER JOIN T_PRD_PICKMTRL TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
            sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID=TS.FCURRID ");
            sb.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TSEA.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID {1} AND {2}(TSE.FPRICE,0)<>0 ", beginDateP, _stkWhere, nvl));
            sb.AppendLine(" UNION ALL ");

            //9.委外出库单
            sb.AppendLine(string.Format(" SELECT ROUND({0}(TSE.FPRICE,0),{0}(TBC.FPRICEDIGITS,0)) AS FIOPRICE,{0}(TBC.FPRICEDIGITS,0) AS FPRICEDIGITS,{0}(TBC.FAMOUNTDIGITS,0) AS FAMOUNTDIGITS,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", nvl, to_char, to_date));
            sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strFTmp));
            sb.AppendLine(" FROM T_SP_PICKMTRLDATA TSE ");
            sb.AppendLine(" INNER JOIN T_SP_PICKMTRL TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
            sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID=TS.FCURRID ");
            sb.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID {1} AND {2}(TSE.FPRICE,0)<>0 ", beginDateP, _stkWhere, nvl));
            sb.AppendLine(" UNION ALL ");

            //10.调拨出库单(调出方)
            sb.AppendLine(string.Format(" SELECT ROUND({0}(TSE.FPRICE,0),{0}(TBC.FPRICEDIGITS,0)) AS FIOPRICE,{0}(TBC.FPRICEDIGITS,0) AS FPRICEDIGITS,{0}(TBC.FAMOUNTDIGITS,0) AS FAMOUNTDIGITS,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", nvl, to_char, to_date));
            // The sending side of a transfer-out reports the source stock, location and status.
            sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strFTmp.Replace("TSE.FSTOCKID", "TSE.FSRCSTOCKID AS FSTOCKID")
                                                                                   .Replace("TSE.FSTOCKLOCID", "TSE.FSRCSTOCKLOCID AS FSTOCKLOCID")
                                                                                   .Replace("TSE.FSTOCKSTATUSID", "TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID")));
            sb.AppendLine(" FROM T_STK_STKTRANSFEROUTENTRY TSE ");
            sb.AppendLine(" INNER JOIN T_STK_STKTRANSFEROUT TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
            sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID=TS.FBASECURRID ");
            sb.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FISGENFORIOS<>'1' AND TS.FOBJECTTYPEID='STK_TRANSFEROUT' AND TS.FSTOCKORGID {1} AND {2}(TSE.FPRICE,0)<>0 ", beginDateP, _stkWhere, nvl));
            sb.AppendLine(" UNION ALL ");

            //11.调拨出库单(委托方)
            sb.AppendLine(string.Format(" SELECT ROUND({0}(TSE.FPRICE,0),{0}(TBC.FPRICEDIGITS,0)) AS FIOPRICE,{0}(TBC.FPRICEDIGITS,0) AS FPRICEDIGITS,{0}(TBC.FAMOUNTDIGITS,0) AS FAMOUNTDIGITS,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", nvl, to_char, to_date));
            // This branch pairs the source stock and location with the destination status and
            // requires FVESTONWAY 'A'.
            sb.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID ", strFTmp.Replace("TSE.FSTOCKID", "TSE.FSRCSTOCKID AS FSTOCKID")
                                                                                   .Replace("TSE.FSTOCKLOCID", "TSE.FSRCSTOCKLOCID AS FSTOCKLOCID")
                                                                                   .Replace("TSE.FSTOCKSTATUSID", "TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID")));
            sb.AppendLine(" FROM T_STK_STKTRANSFEROUTENTRY TSE ");
            sb.AppendLine(" INNER JOIN T_STK_STKTRANSFEROUT TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
            sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID=TS.FBASECURRID ");
            sb.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FVESTONWAY ='A' AND TS.FISGENFORIOS<>'1' AND TS.FOBJECTTYPEID='STK_TRANSFEROUT' AND TS.FSTOCKORGID {1} AND {2}(TSE.FPRICE,0)<>0 ", beginDateP, _stkWhere, nvl));
            sb.AppendLine(" UNION ALL ");

            //12.调拨出库单(调入方)
            sb.AppendLine(string.Format(" SELECT ROUND({0}(TSE.FPRICE,0),{0}(TBC.FPRICEDIGITS,0)) AS FIOPRICE,{0}(TBC.FPRICEDIGITS,0) AS FPRICEDIGITS,{0}(TBC.FAMOUNTDIGITS,0) AS FAMOUNTDIGITS,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", nvl, to_char, to_date));
            // On the receiving side of a transfer-out, the material, organisation and every
            // dimension come from the destination or 'IN' columns. With FSTOCKORGID as a
            // dimension, 'TS.FSTOCKORGID FSTOCKORGID' becomes 'TS.FSTOCKINORGID FSTOCKORGID'.
            sb.AppendLine(string.Format(" {0}TSE.FDESTMATERIALID AS FMATERIALID ", strFTmp.Replace("TS.FSTOCKORGID", "TS.FSTOCKINORGID")
                                                                                   .Replace("TSE.FSTOCKID", "TSE.FDESTSTOCKID AS FSTOCKID")
                                                                                   .Replace("TSE.FSTOCKLOCID", "TSE.FDESTSTOCKLOCID AS FSTOCKLOCID")
                                                                                   .Replace("TSE.FSTOCKSTATUSID", "TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID")
                                                                                   .Replace("TSE.FLOT", "TSE.FDESTLOT")
                                                                                   .Replace("TSE.FBOMID", "TSE.FDESTBOMID AS FBOMID")
                                                                                   .Replace("TSE.FPRODUCEDATE", "TSE.FDESTPRODUCEDATE AS FPRODUCEDATE")
                                                                                   .Replace("TSE.FEXPIRYDATE", "TSE.FDESTEXPIRYDATE AS FEXPIRYDATE")
                                                                                   .Replace("TSE.FMTONO", "TSE.FDESTMTONO AS FMTONO")
                                                                                   .Replace("TSE.FPROJECTNO", "TSE.FDESTPROJECTNO AS FPROJECTNO")
                                                                                   .Replace("TSE.FOWNERTYPEID", "TSE.FOWNERTYPEINID AS FOWNERTYPEID")
                                                                                   .Replace("TSE.FOWNERID", "TSE.FOWNERINID AS FOWNERID")
                                                                                   .Replace("TSE.FKEEPERTYPEID", "TSE.FKEEPERTYPEINID AS FKEEPERTYPEID")
                                                                                   .Replace("TSE.FKEEPERID", "TSE.FKEEPERINID AS FKEEPERID")));
            sb.AppendLine(" FROM T_STK_STKTRANSFEROUTENTRY TSE ");
            sb.AppendLine(" INNER JOIN T_STK_STKTRANSFEROUT TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
            sb.AppendLine(" LEFT JOIN T_BD_CURRENCY TBC ON TBC.FCURRENCYID=TS.FBASECURRID ");
            // The filters use the receiving organisation and the inbound owner type instead of the
            // sending side's.
            sb.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TSE.FOWNERTYPEINID = 'BD_OwnerOrg' AND TS.FVESTONWAY ='B' AND TS.FISGENFORIOS<>'1' AND TS.FOBJECTTYPEID='STK_TRANSFEROUT' AND TS.FSTOCKINORGID {1} AND {2}(TSE.FPRICE,0)<>0 ", beginDateP, _stkWhere, nvl));


            // This closes the union and TPC. EXISTS keeps only materials found in tableName, which
            // therefore needs an FMATERIALID column.
            sb.AppendLine(string.Format(" ) T0 WHERE EXISTS (SELECT 1 FROM {0} T1 WHERE T0.FMATERIALID=T1.FMATERIALID) ) ", tableName));
            // SQL Server form: WITH TPC AS (...) INSERT ... SELECT ...
            if (Context.DatabaseType == DatabaseType.SQLServer)
            {
                sb.AppendLine(sql_tmpIODataTbl);
            }
            // Each inserted row gets a new lowercase GUID; FIOPRICE fills FPRICE and the FBIZDATE
            // text fills FDATE.
            sb.AppendLine(string.Format(" SELECT {0}, MAX(TPC.FIOPRICE) FPRICE,MAX(TPC.FPRICEDIGITS) AS FPRICEDIGITS,MAX(TPC.FAMOUNTDIGITS) AS FAMOUNTDIGITS, MAX(TCC.FBIZDATE) FBIZDATE, {1} TCC.FMATERIALID FROM (", sys_guid, strF));
            // TCC holds, for each dimension set and material, the latest FBIZDATE found in TPC.
            sb.AppendLine(string.Format("SELECT MAX(FBIZDATE) FBIZDATE,{0} FMATERIALID FROM TPC GROUP BY {0} FMATERIALID ) TCC", strField));
            // Joining back on that time, the material and strA selects the TPC rows at the latest
            // time. If several share it, e.g. prices 5.10 and 5.20 in the same second, the MAX in
            // the select keeps 5.20, and the digits are also taken by MAX.
            sb.AppendLine(string.Format(" INNER JOIN TPC ON TCC.FBIZDATE = TPC.FBIZDATE AND TCC.FMATERIALID = TPC.FMATERIALID {0} ", strA));
            // Grouping by the TCC dimensions and material produces one inserted row per
            // latest-date key.
            sb.AppendLine(string.Format(" GROUP BY {0} TCC.FMATERIALID ", strF));
            // The begin date is the only parameter; .Date drops its time part, and its marker name
            // matches the dialect chosen above.
            DBUtils.Execute(Context, sb.ToString(), new List<SqlParam> { new SqlParam(beginDateP, KDDbType.DateTime, beginDate.Date) });
        }
    }
}
