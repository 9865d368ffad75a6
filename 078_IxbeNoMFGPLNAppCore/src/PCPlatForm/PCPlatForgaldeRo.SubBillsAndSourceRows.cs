/*
 * Builds and runs the SQL that loads T_SUB_REQORDER order rows and T_PRD_MO order rows, and
 * prepares input for BOM expansion. QuerySubBillListData reads T_SUB_REQORDER orders directly,
 * joining one table-valued parameter for each non-empty ID filter and adding text filters for the
 * rest. QueryMoOrSubDatasBySrcData takes rows already loaded, collects their ORDERENTRYID values,
 * and finds T_PRD_MO and T_SUB_REQORDER entries whose sale order or forecast entry is among them.
 * It returns both kinds in one UNION ALL result with the same column layout plus SRCENTRYID. Both
 * queries use ToStatusInList to turn comma-separated status codes into quoted IN lists, while
 * BuildExpandOptionForMaterial and BuildSourceRow produce a fixed expansion option set and one
 * source row per material that has a BOM.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.SCM;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.PCPlatForm
{
    public partial class PCPlatForgaldeRo : IPCPlatForgaldeRo
    {
        /// <summary>
        /// Has two modes chosen by queryOption.subEntryIds: when it is non-empty, the rows come
        /// from those entries and only the ID joins and status filters apply; otherwise a WHERE
        /// clause applies cancel status, product type, organisation, bill number range and bill
        /// type filters as well.
        /// </summary>
        private IEnumerable<DynamicObject> QuerySubBillListData(Context ctx, PCPlatQueryOption queryOption)
        {
            List<SqlParam> sqlParams = new List<SqlParam>();

            StringBuilder stringBuilder = new StringBuilder();

            // The aliases and their order mirror the T_PRD_MO select in
            // QueryMoOrSubDatasBySrcData, so rows from both sources share one shape. Constants
            // such as 0 AS PICKMTLQTY and NULL AS EXECUTESTATUS fill the slots this table has no
            // column for.
            stringBuilder.AppendLine(" SELECT 0 AS ISSELECT, MO.FBILLNO ORDERBILLNO, 1 AS ORDERLEVEL, MOED.FCOMPLETECON AS COMPLETECON, MOED.FINVMATCHQTY AS INVCOMQTY, MOED.FMATCHQTY AS EXPCOMQTY, MOED.FMATCHDATE AS EXPCOMDATE, ");
            stringBuilder.AppendLine(" 'SUB_SUBREQORDER' AS ORDERFORMID_ID, MO.FBILLTYPE AS ORDERBILLTYPE_ID,MOE.FSTATUS AS ORDERSTATUS, MOEA.FPICKMTRLSTATUS AS PICKMTRLSTATUS,  ");
            stringBuilder.AppendLine(" MOE.FMATERIALID AS ORDERMTRLID_ID, MOE.FAUXPROPID AS ORDERAUXPROPID_ID, MOE.FBOMID AS ORDERBOMID_ID, MOE.FMTONO AS ORDERMTONO, 0 AS ORDERCUSTID_ID, 0 AS ORDERWORKSHOPID_ID, ");
            stringBuilder.AppendLine(" MOE.FPURORGID AS PURORGID_ID, MOE.FSUPPLIERID AS ORDERSUPPLIER_ID, MOE.FUNITID AS ORDERUNITID_ID, MOE.FQTY AS ORDERQTY, MOE.FPRIORITY AS ORDERPRIORITY, MOE.FPLANSTARTDATE AS PLANSTARTDATE,");
            stringBuilder.AppendLine(" MOE.FPLANFINISHDATE AS PLANFINISHDATE, 0 AS PICKMTLQTY, NULL AS EXECUTESTATUS, POER.FRECEIVEQTY AS REPORTQTY, MOE.FSTOCKINQTY AS INSTOCKQTY, MOEA.FNOSTOCKINQTY AS NOINSTOCKQTY, ");
            stringBuilder.AppendLine(" MOED.FREMARKS AS FOLLOWMEMO,MOE.FISSUSPEND AS ISSUSPEND, MO.FBILLNO AS BILLNO, MOE.FSEQ AS ORDERSEQ, MO.FID AS ORDERID, MOE.FENTRYID AS ORDERENTRYID,MOEA.FBASEUNITID AS BASEUNITID_ID, ");
            stringBuilder.AppendLine(" MO.FDOCUMENTSTATUS AS DOCUMENTSTATUS,MOEA.FBASEUNITQTY AS BASEUNITQTY,MOEA.FBASENOSTOCKINQTY AS BASENOSTOCKINQTY,MO.FSUBORGID AS ORDERORGID_ID,MO.FDATE AS ORDERDATE,0.0 AS BASEINVCOMQTY, ");
            stringBuilder.AppendLine(" MOEA.FSALEORDERNO AS SALEORDERNO,MOEA.FSALEORDERENTRYSEQ AS SALEORDERENTRYSEQ,MOEA.FREQSRC AS REQSRC ");

            stringBuilder.AppendLine(" FROM T_SUB_REQORDER MO ");

            // Each optional filter is an INNER JOIN against a parameter table of distinct values,
            // so a row survives only if its key is in the list; an empty or missing list adds no
            // join and no restriction.
            if (!ListUtils.IsEmpty(queryOption.subBillNos))
            {
                // Bill numbers are strings, so this join uses an nvarchar table parameter, while
                // every other ID filter below passes longs as an int table.
                stringBuilder.AppendFormat("INNER JOIN {0} MO1 ON MO.FBILLNO=MO1.FID", StringUtils.GetSqlWithCardinality(queryOption.subBillNos.Distinct().Count<string>(), "@SUBBILLNOS", 3, true));
                sqlParams.Add(new SqlParam("@SUBBILLNOS", KDDbType.udt_nvarchartable, queryOption.subBillNos.Distinct().ToArray<string>()));
            }

            stringBuilder.AppendLine(" INNER JOIN T_SUB_REQORDERENTRY MOE ON MO.FID=MOE.FID ");


            if (!ListUtils.IsEmpty(queryOption.subRangeEntryIds))
            {
                stringBuilder.AppendFormat(" INNER JOIN {0} MOE1 ON MOE.FENTRYID=MOE1.FID ", StringUtils.GetSqlWithCardinality(queryOption.subRangeEntryIds.Distinct().Count<long>(), "@SUBRANGEENTRYIDS", 1, true));
                sqlParams.Add(new SqlParam("@SUBRANGEENTRYIDS", KDDbType.udt_inttable, queryOption.subRangeEntryIds.Distinct<long>().ToArray<long>()));
            }

            if (!ListUtils.IsEmpty(queryOption.supplierIds))
            {
                stringBuilder.AppendFormat(" INNER JOIN {0} TT ON MOE.FSUPPLIERID=TT.FID ", StringUtils.GetSqlWithCardinality(queryOption.supplierIds.Distinct().Count<long>(), "@SUPPLIERS", 1, true));
                sqlParams.Add(new SqlParam("@SUPPLIERS", KDDbType.udt_inttable, queryOption.supplierIds.Distinct().ToArray<long>()));
            }

            if (!ListUtils.IsEmpty(queryOption.mtrlIds))
            {
                stringBuilder.AppendFormat(" INNER JOIN {0} TT1 ON MOE.FMATERIALID=TT1.FID ", StringUtils.GetSqlWithCardinality(queryOption.mtrlIds.Distinct().Count<long>(), "@MTRLIDS", 1, true));
                sqlParams.Add(new SqlParam("@MTRLIDS", KDDbType.udt_inttable, queryOption.mtrlIds.Distinct().ToArray<long>()));
            }

            // Planner filtering goes through the material plan table: an entry is kept when its
            // material has a plan row whose FPLANERID is in planIds.
            if (!ListUtils.IsEmpty(queryOption.planIds))
            {
                stringBuilder.AppendLine(" INNER JOIN T_BD_MATERIALPLAN MB ON MOE.FMATERIALID=MB.FMATERIALID ");
                stringBuilder.AppendFormat(" INNER JOIN {0} TT2 ON MB.FPLANERID=TT2.FID", StringUtils.GetSqlWithCardinality(queryOption.planIds.Distinct().Count<long>(), "@PLANIDS", 1, true));
                sqlParams.Add(new SqlParam("@PLANIDS", KDDbType.udt_inttable, queryOption.planIds.Distinct<long>().ToArray<long>()));
            }

            // In this mode no WHERE clause is written, so the status conditions are appended to
            // this join's ON clause; on an INNER JOIN that filters the rows in the same way.
            if (!ListUtils.IsEmpty(queryOption.subEntryIds))
            {
                stringBuilder.AppendFormat(" INNER JOIN {0} TT3 ON MOE.FENTRYID=TT3.FID ", StringUtils.GetSqlWithCardinality(queryOption.subEntryIds.Distinct().Count<long>(), "@SUBENTRYIDS", 1, true));
                sqlParams.Add(new SqlParam("@SUBENTRYIDS", KDDbType.udt_inttable, queryOption.subEntryIds.Distinct().ToArray<long>()));

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.documentStatus))
                {
                    stringBuilder.AppendFormat(" AND MO.FDOCUMENTSTATUS IN ({0}) ", ToStatusInList(queryOption.documentStatus));
                }

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.orderStatus))
                {
                    stringBuilder.AppendFormat(" AND MOE.FSTATUS IN ({0}) ", ToStatusInList(queryOption.orderStatus));
                }
                else
                {
                    // With no order status given, only entries with status codes '1' to '5' are
                    // returned.
                    stringBuilder.AppendLine("AND  MOE.FSTATUS IN('1','2','3','4','5')");
                }
            }
            // The extension tables are joined after the filter joins; POER is a LEFT JOIN, so an
            // entry with no matching purchase order entry is still returned, with a null
            // REPORTQTY.
            stringBuilder.AppendLine(" INNER JOIN T_SUB_REQORDERENTRY_A MOEA ON MOE.FENTRYID=MOEA.FENTRYID ");
            stringBuilder.AppendLine(" INNER JOIN T_SUB_REQORDERENTRY_C MOED ON MOE.FENTRYID=MOED.FENTRYID ");
            stringBuilder.AppendLine(" LEFT JOIN t_PUR_POOrderEntry_R POER ON MOEA.FPURORDERENTRYID=POER.FENTRYID ");
            
            if (ListUtils.IsEmpty(queryOption.subEntryIds))
            {
                // Only cancel status 'A' and product type '1' rows are read in the non-entry-ID
                // mode.
                stringBuilder.AppendLine(" WHERE MO.FCANCELSTATUS='A' AND MOE.FPRODUCTTYPE='1' ");

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.documentStatus))
                {
                    stringBuilder.AppendFormat(" AND MO.FDOCUMENTSTATUS IN ({0}) ", ToStatusInList(queryOption.documentStatus));
                }

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.orderStatus))
                {
                    stringBuilder.AppendFormat(" AND MOE.FSTATUS IN ({0}) ", ToStatusInList(queryOption.orderStatus));
                }
                else
                {
                    stringBuilder.AppendLine("AND  MOE.FSTATUS IN('1','2','3','4','5')");
                }

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.subOrgIds))
                {
                    // subOrgIds is a comma-separated string spliced into the SQL: "100,200"
                    // becomes IN ('100','200'). Quotes are doubled first, and spaces are kept, so
                    // "100, 200" yields ' 200'.
                    stringBuilder.AppendFormat(" AND MO.FSUBORGID IN ('{0}')", queryOption.subOrgIds.Replace("'", "''").Replace(",", "','")).AppendLine();
                }

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.subBillFrom))
                {
                    // Both bounds are inclusive string comparisons on the bill number and are
                    // independent, so either one alone gives an open-ended range.
                    stringBuilder.AppendLine(" AND MO.FBILLNO>=@SUBBILLFROM");
                    sqlParams.Add(new SqlParam("@SUBBILLFROM", KDDbType.String, queryOption.subBillFrom));
                }

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.subBillTo))
                {
                    stringBuilder.AppendLine(" AND MO.FBILLNO<=@SUBBILLTO");
                    sqlParams.Add(new SqlParam("@SUBBILLTO", KDDbType.String, queryOption.subBillTo));
                }

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.subBillTypeIds))
                {
                    // Bill type IDs use the same comma-to-quoted-list splicing as subOrgIds, with
                    // no trimming of spaces.
                    stringBuilder.AppendFormat(" AND MO.FBILLTYPE IN ('{0}') ", queryOption.subBillTypeIds.Replace("'", "''").Replace(",", "','"));
                }
            }

            // Every parameter added above has a distinct name, so all of them can travel with the
            // single command.
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, stringBuilder.ToString(), sqlParams.ToArray());
        }

        /// <summary>
        /// The srcDatas rows act as source documents: their ORDERENTRYID values are matched against
        /// sale order entry IDs when reqSrc is "1", and otherwise against forecast entry IDs.
        /// </summary>
        private DynamicObjectCollection QueryMoOrSubDatasBySrcData(Context ctx, List<DynamicObject> srcDatas, string reqSrc, PCPlatQueryOption queryOption)
        {
            if (ListUtils.IsEmpty(srcDatas))
            {
                // An empty or null input gives null rather than an empty collection, so callers
                // must test for null.
                return null;
            }
            // A row without ORDERENTRYID contributes 0; duplicates are removed so each ID appears
            // once in the parameter tables.
            List<long> list = srcDatas.Select(s => s.GetDynamicValue<long>("ORDERENTRYID", 0L)).Distinct<long>().ToList<long>();

            List<SqlParam> sqlParams = new List<SqlParam>();

            StringBuilder stringBuilder = new StringBuilder();

            // The first half of the UNION reads T_PRD_MO. INSTOCKQTY adds quality, failed and
            // scrap stock-in quantities and remade quantity, then subtracts the FRESTKQTY column:
            // 10+2+1+3-4 gives 12.
            stringBuilder.AppendLine(" SELECT 0 AS ISSELECT, MO.FBILLNO ORDERBILLNO, 1 AS ORDERLEVEL, MOED.FCOMPLETECON AS COMPLETECON, MOED.FINVMATCHQTY AS INVCOMQTY, MOED.FMATCHQTY AS EXPCOMQTY, MOED.FMATCHDATE AS EXPCOMDATE,'PRD_MO' AS ORDERFORMID_ID,  ");
            stringBuilder.AppendLine(" MO.FBILLTYPE AS ORDERBILLTYPE_ID, MOEA.FSTATUS AS ORDERSTATUS, MOEQ.FPICKMTRLSTATUS AS PICKMTRLSTATUS, MOE.FMATERIALID AS ORDERMTRLID_ID,  ");
            stringBuilder.AppendLine(" MOE.FAUXPROPID AS ORDERAUXPROPID_ID,MOE.FBOMID AS ORDERBOMID_ID, MOE.FMTONO AS ORDERMTONO, 0 AS ORDERCUSTID_ID, MOE.FWORKSHOPID AS ORDERWORKSHOPID_ID,  ");
            stringBuilder.AppendLine(" 0 AS PURORGID_ID, 0 AS ORDERSUPPLIER_ID, MOE.FUNITID AS ORDERUNITID_ID, MOE.FQTY AS ORDERQTY, MOEA.FPRIORITY AS ORDERPRIORITY,");
            stringBuilder.AppendLine(" MOE.FPLANSTARTDATE AS PLANSTARTDATE, MOE.FPLANFINISHDATE AS PLANFINISHDATE, MOEQ.FPICKMTLQTY AS PICKMTLQTY, NULL AS EXECUTESTATUS, MOEA.FRPTFINISHQTY AS REPORTQTY,  ");
            stringBuilder.AppendLine(" MOEA.FSTOCKINQUAAUXQTY+MOEA.FSTOCKINFAILAUXQTY+MOEA.FSTOCKINSCRAPQTY+MOEQ.FSTOCKINREMADEQTY-MOEQ.FRESTKQTY AS INSTOCKQTY, MOEQ.FNOSTOCKINQTY AS NOINSTOCKQTY, ");
            stringBuilder.AppendLine(" MOED.FREMARKS AS FOLLOWMEMO,MOE.FISSUSPEND AS ISSUSPEND, MO.FBILLNO AS BILLNO, MOE.FSEQ AS ORDERSEQ, MO.FID AS ORDERID, MOE.FENTRYID AS ORDERENTRYID,MOE.FBASEUNITID AS BASEUNITID_ID, ");
            stringBuilder.AppendLine(" MO.FDOCUMENTSTATUS AS DOCUMENTSTATUS,MOE.FBASEUNITQTY AS BASEUNITQTY,MOEQ.FBASENOSTOCKINQTY AS BASENOSTOCKINQTY,MO.FPRDORGID AS ORDERORGID_ID,MO.FDATE AS ORDERDATE,0.0 AS BASEINVCOMQTY, ");
            stringBuilder.AppendLine(" MOE.FSALEORDERNO AS SALEORDERNO,MOE.FSALEORDERENTRYSEQ AS SALEORDERENTRYSEQ,MOEA.FREQSRC AS REQSRC ");

            // SRCENTRYID is appended last in both halves with the same source choice, because
            // UNION ALL pairs columns by position, not by name.
            if (reqSrc == "1")
            {
                stringBuilder.AppendLine(" ,MOE.FSALEORDERENTRYID AS SRCENTRYID ");
            }
            else
            {
                stringBuilder.AppendLine(" ,TFE.FENTRYID AS SRCENTRYID ");
            }

            stringBuilder.AppendLine(" FROM T_PRD_MO MO ");
            stringBuilder.AppendLine(" INNER JOIN T_PRD_MOENTRY MOE ON MO.FID=MOE.FID ");
           
            if (reqSrc == "1")
            {
                // With reqSrc "1" the entry's sale order entry ID must be one of the collected
                // IDs.
                stringBuilder.AppendFormat("INNER JOIN {0} TT ON MOE.FSALEORDERENTRYID=TT.FID", StringUtils.GetSqlWithCardinality(list.Distinct<long>().Count<long>(), "@SRCENTRYIDS1", 1, true)).AppendLine();
                sqlParams.Add(new SqlParam("@SRCENTRYIDS1", KDDbType.udt_inttable, list.Distinct<long>().ToArray<long>()));
            }
            else
            {
                // For any other reqSrc the entry is tied to a forecast entry through its
                // FSALEORDERENTRYSEQ, which must equal the forecast entry's FSEQ. That forecast
                // entry must be in the ID list, and its header bill number must equal the entry's
                // FSALEORDERNO.
                stringBuilder.AppendLine("INNER JOIN T_PLN_FORECASTENTRY TFE ON MOE.FSALEORDERENTRYSEQ=TFE.FSEQ");
                stringBuilder.AppendFormat("INNER JOIN {0} TT ON TFE.FENTRYID=TT.FID", StringUtils.GetSqlWithCardinality(list.Distinct<long>().Count<long>(), "@SRCENTRYIDS2", 1, true)).AppendLine();
                sqlParams.Add(new SqlParam("@SRCENTRYIDS2", KDDbType.udt_inttable, list.Distinct<long>().ToArray<long>()));
                stringBuilder.AppendLine("INNER JOIN T_PLN_FORECAST TF ON TF.FID=TFE.FID AND MOE.FSALEORDERNO=TF.FBILLNO");
            }

            stringBuilder.AppendLine(" INNER JOIN T_PRD_MOENTRY_A MOEA ON MOE.FENTRYID=MOEA.FENTRYID ");
            stringBuilder.AppendLine(" INNER JOIN T_PRD_MOENTRY_Q MOEQ ON MOEA.FENTRYID=MOEQ.FENTRYID ");
            stringBuilder.AppendLine(" INNER JOIN T_PRD_MOENTRY_D MOED ON MOE.FENTRYID=MOED.FENTRYID ");
            // reqSrc is written straight into the text, so only entries whose FREQSRC equals it
            // are returned, in both halves.
            stringBuilder.AppendFormat(" WHERE MOEA.FREQSRC='{0}' AND MOE.FPRODUCTTYPE='1' ", reqSrc).AppendLine();

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.documentStatus))
            {
                stringBuilder.AppendFormat(" AND MO.FDOCUMENTSTATUS IN ({0}) ", ToStatusInList(queryOption.documentStatus));
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.orderStatus))
            {
                // T_PRD_MO keeps its status in the _A table (MOEA), while the T_SUB_REQORDER half
                // below filters on MOE.FSTATUS, matching where each select reads ORDERSTATUS from.
                stringBuilder.AppendFormat(" AND MOEA.FSTATUS IN ({0}) ", ToStatusInList(queryOption.orderStatus));
            }
            else
            {
                stringBuilder.AppendLine("AND  MOEA.FSTATUS IN('1','2','3','4','5')");
            }

            // UNION ALL keeps every row from both halves, including any duplicates, without
            // sorting.
            stringBuilder.AppendLine(" UNION ALL ");

            stringBuilder.AppendLine(" SELECT 0 AS ISSELECT, MO.FBILLNO ORDERBILLNO, 1 AS ORDERLEVEL, MOED.FCOMPLETECON AS COMPLETECON, MOED.FINVMATCHQTY AS INVCOMQTY, MOED.FMATCHQTY AS EXPCOMQTY, MOED.FMATCHDATE AS EXPCOMDATE, ");
            stringBuilder.AppendLine(" 'SUB_SUBREQORDER' AS ORDERFORMID_ID, MO.FBILLTYPE AS ORDERBILLTYPE_ID, MOE.FSTATUS AS ORDERSTATUS, MOEA.FPICKMTRLSTATUS AS PICKMTRLSTATUS,  ");
            stringBuilder.AppendLine(" MOE.FMATERIALID AS ORDERMTRLID_ID, MOE.FAUXPROPID AS ORDERAUXPROPID_ID, MOE.FBOMID AS ORDERBOMID_ID, MOE.FMTONO AS ORDERMTONO, 0 AS ORDERCUSTID_ID, 0 AS ORDERWORKSHOPID_ID, ");
            stringBuilder.AppendLine(" MOE.FPURORGID AS PURORGID_ID, MOE.FSUPPLIERID AS ORDERSUPPLIER_ID, MOE.FUNITID AS ORDERUNITID_ID, MOE.FQTY AS ORDERQTY, MOE.FPRIORITY AS ORDERPRIORITY, MOE.FPLANSTARTDATE AS PLANSTARTDATE,");
            stringBuilder.AppendLine(" MOE.FPLANFINISHDATE AS PLANFINISHDATE, 0 AS PICKMTLQTY, NULL AS EXECUTESTATUS, POER.FRECEIVEQTY AS REPORTQTY, MOE.FSTOCKINQTY AS INSTOCKQTY, MOEA.FNOSTOCKINQTY AS NOINSTOCKQTY, ");
            stringBuilder.AppendLine(" MOED.FREMARKS AS FOLLOWMEMO,MOE.FISSUSPEND AS ISSUSPEND, MO.FBILLNO AS BILLNO, MOE.FSEQ AS ORDERSEQ, MO.FID AS ORDERID, MOE.FENTRYID AS ORDERENTRYID,MOEA.FBASEUNITID AS BASEUNITID_ID, ");
            stringBuilder.AppendLine(" MO.FDOCUMENTSTATUS AS DOCUMENTSTATUS,MOEA.FBASEUNITQTY AS BASEUNITQTY,MOEA.FBASENOSTOCKINQTY AS BASENOSTOCKINQTY,MO.FSUBORGID AS ORDERORGID_ID,MO.FDATE AS ORDERDATE,0.0 AS BASEINVCOMQTY, ");
            stringBuilder.AppendLine(" MOEA.FSALEORDERNO AS SALEORDERNO,MOEA.FSALEORDERENTRYSEQ AS SALEORDERENTRYSEQ,MOEA.FREQSRC AS REQSRC ");

            if (reqSrc == "1")
            {
                stringBuilder.AppendLine(" ,MOEA.FSALEORDERENTRYID AS SRCENTRYID ");
            }
            else
            {
                stringBuilder.AppendLine(" ,TFE.FENTRYID AS SRCENTRYID ");
            }

            stringBuilder.AppendLine(" FROM T_SUB_REQORDER MO ");
            stringBuilder.AppendLine(" INNER JOIN T_SUB_REQORDERENTRY MOE ON MO.FID=MOE.FID ");
            stringBuilder.AppendLine(" INNER JOIN T_SUB_REQORDERENTRY_A MOEA ON MOE.FENTRYID=MOEA.FENTRYID ");
            stringBuilder.AppendLine(" INNER JOIN T_SUB_REQORDERENTRY_C MOED ON MOE.FENTRYID=MOED.FENTRYID ");

            // The parameter names differ from the first half (@SRCENTRYIDS3 and 4 against 1 and 2)
            // because both halves are sent as one command.
            if (reqSrc == "1")
            {
                stringBuilder.AppendFormat("INNER JOIN {0} TT ON MOEA.FSALEORDERENTRYID=TT.FID", StringUtils.GetSqlWithCardinality(list.Distinct<long>().Count<long>(), "@SRCENTRYIDS3", 1, true)).AppendLine();
                sqlParams.Add(new SqlParam("@SRCENTRYIDS3", KDDbType.udt_inttable, list.Distinct<long>().ToArray<long>()));
            }
            else
            {
                stringBuilder.AppendLine("INNER JOIN T_PLN_FORECASTENTRY TFE ON MOEA.FSALEORDERENTRYSEQ=TFE.FSEQ");
                stringBuilder.AppendFormat("INNER JOIN {0} TT ON TFE.FENTRYID=TT.FID", StringUtils.GetSqlWithCardinality(list.Distinct<long>().Count<long>(), "@SRCENTRYIDS4", 1, true)).AppendLine();
                sqlParams.Add(new SqlParam("@SRCENTRYIDS4", KDDbType.udt_inttable, list.Distinct<long>().ToArray<long>()));
                stringBuilder.AppendLine("INNER JOIN T_PLN_FORECAST TF ON TF.FID=TFE.FID AND MOEA.FSALEORDERNO=TF.FBILLNO");
            }

            // As in QuerySubBillListData, REPORTQTY comes from the purchase order entry and stays
            // null when there is none.
            stringBuilder.AppendLine(" LEFT JOIN t_PUR_POOrderEntry_R POER ON MOEA.FPURORDERENTRYID=POER.FENTRYID ");
            stringBuilder.AppendFormat(" WHERE MOEA.FREQSRC='{0}' AND MOE.FPRODUCTTYPE='1' ", reqSrc).AppendLine();

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.documentStatus))
            {
                stringBuilder.AppendFormat(" AND MO.FDOCUMENTSTATUS IN ({0}) ", ToStatusInList(queryOption.documentStatus));
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.orderStatus))
            {
                stringBuilder.AppendFormat(" AND MOE.FSTATUS IN ({0}) ", ToStatusInList(queryOption.orderStatus));
            }
            else
            {
                stringBuilder.AppendLine("AND  MOE.FSTATUS IN('1','2','3','4','5')");
            }

            // The result holds both order kinds; ORDERFORMID_ID ('PRD_MO' or 'SUB_SUBREQORDER')
            // tells them apart.
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, stringBuilder.ToString(), sqlParams.ToArray());
        }

        /// <summary>
        /// Turns a comma-separated status string into a quoted SQL list: "A, 'B',C" splits to "A",
        /// " 'B'" and "C", is trimmed of spaces and outer quotes, then wrapped to give 'A','B','C'.
        /// An empty item such as in "A,,B" becomes ''.
        /// </summary>
        private static string ToStatusInList(string statuses)
        {
            return string.Join(",", statuses.Split(',').Select(s => "'" + s.Trim().Trim('\'').Replace("'", "''") + "'"));
        }

        /// <summary>
        /// A new option object is built on each call, so a caller may change it without affecting
        /// later calls.
        /// </summary>
        private MemBomExpandOption BuildExpandOptionForMaterial()
        {
            MemBomExpandOption memBomExpandOption = new MemBomExpandOption();
            memBomExpandOption.DeleteExpireMaterial = true;
            memBomExpandOption.DeleteVirtualMaterial = false;
            memBomExpandOption.ExpandVirtualMaterial = true;
            memBomExpandOption.ExpandLevelTo = 0;
            memBomExpandOption.DeleteSkipRow = false;
            memBomExpandOption.ExpandSkipRow = true;
            memBomExpandOption.CsdSubstitution = true;
            memBomExpandOption.IsExpandForbidden = false;
            memBomExpandOption.CsdSubstitution = true;
            memBomExpandOption.ChildCsdYieldRate = false;
            memBomExpandOption.ParentCsdYieldRate = false;
            memBomExpandOption.IsConvertUnitQty = false;
            return memBomExpandOption;
        }

       
        /// <summary>
        /// For each tuple, Item2 and Item3 are used to look up a BOM, and Item1 becomes the row's
        /// material. Tuples with no BOM found are skipped, so the result may be shorter than the
        /// input or empty.
        /// </summary>
        private List<DynamicObject> BuildSourceRow(Context ctx, List<Tuple<long, long, long>> mtrlOrg)
        {
            List<DynamicObject> sourceDy = new List<DynamicObject>();

            DynamicObject bomDy;
            BomForwardSourceDynamicRow dyRow;
            foreach (var item in mtrlOrg)
            {
                // One service call is made per tuple, with 0 passed as the last argument.
                bomDy = AppServiceContext.GetService<IBOGaldeRo>().GetSimpleHighVersionBom(ctx, item.Item2, item.Item3, 0L);
                if (ObjectUtils.IsNullOrEmpty(bomDy))
                {
                    continue;
                }

                // Apart from the BOM and material IDs, the row carries zero quantities and zero or
                // empty IDs, so it names a material and BOM without any demand quantity.
                dyRow = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
                dyRow.BomId_Id = bomDy.GetDynamicValue<long>("Id", 0);
                dyRow.SrcInterId = 0L;
                dyRow.SrcEntryId = 0L;
                dyRow.MaterialId_Id = item.Item1;
                dyRow.TimeUnit = "1";
                dyRow.NeedQty = 0M;
                dyRow.ProdQty = 0M;
                dyRow.UnitId_Id = 0L;
                dyRow.AuxPropId = 0L;
                dyRow.BaseUnitId_Id = 0L;
                dyRow.MtoNo = string.Empty;

                sourceDy.Add(dyRow);
            }

            return sourceDy;
        }
    }
}
