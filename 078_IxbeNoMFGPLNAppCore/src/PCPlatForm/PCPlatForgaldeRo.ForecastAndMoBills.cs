/*
 * Builds and runs two list queries: one over approved forecast bill entries and one over
 * production order entries. Each method grows SQL text in a StringBuilder alongside a matching
 * list of SqlParam values. Each non-empty id or bill-number list in PCPlatQueryOption becomes an
 * inner join against a table-valued parameter, so an empty list means no filter on that dimension.
 * Bill-number bounds go in as named parameters, while organisation, bill type and status lists are
 * spliced into IN clauses after quote handling, the status lists through ToSqlInList. Both methods
 * return DynamicObject rows from AppServiceContext.DbUtils, and the forecast rows fill many
 * production-order columns with constant placeholders under shared aliases.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.PCPlatForm
{
	public partial class PCPlatForgaldeRo : IPCPlatForgaldeRo
	{
		/// <summary>
		/// 查询预测单列表数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="queryOption"></param>
		/// <returns></returns>
		private IEnumerable<DynamicObject> QueryFCBillListData(Context ctx, PCPlatQueryOption queryOption)
        {
            // The SQL text and its parameters are built side by side, and every placeholder
            // appended to the text gets a SqlParam with the same name before the query runs.
            StringBuilder sqlPublicList = new StringBuilder();
            var parameters = new List<SqlParam>();
            sqlPublicList.AppendLine(" SELECT ");
            // SEQ numbers the rows by latest start date first, then bill number, then entry
            // sequence descending. It is computed over the joined and filtered result, so
            // numbering starts at 1 for each call.
            sqlPublicList.AppendLine(" ROW_NUMBER() OVER(ORDER BY FOE.FSTARTDATE DESC,FO.FBILLNO,FOE.FSEQ DESC) AS SEQ, ");
            // Constant columns like this one give forecast rows the same aliases the production
            // order query fills with real values.
            sqlPublicList.AppendLine(" 0 AS ISSELECT, ");  //是否选择
            sqlPublicList.AppendLine(" FO.FBILLNO ORDERBILLNO, "); // 需求单据编号
            // ORDERLEVEL is 0 here and 1 in the production order query, so rows from the two
            // sources can be told apart by this column.
            sqlPublicList.AppendLine(" 0 AS ORDERLEVEL, "); // 需求超额完成度 
            sqlPublicList.AppendLine(" '' AS COMPLETECON, "); // 需求物料超额完成度  
            sqlPublicList.AppendLine(" 0.0 AS INVCOMQTY, "); // 需求物料超额完成度：存货完工数量 
            sqlPublicList.AppendLine(" 0.0 AS EXPCOMQTY, "); //需求物料超额完成度：预计入库数量 
            sqlPublicList.AppendLine(" 'PLN_FORECAST' AS ORDERFORMID_ID, "); //需求单据表单ID 
            sqlPublicList.AppendLine(" FO.FBILLTYPEID AS ORDERBILLTYPE_ID, "); // 需求单据类型ID 
            sqlPublicList.AppendLine(" '' AS ORDERSTATUS, "); //需求单据行状态  
            sqlPublicList.AppendLine(" '' AS PICKMTRLSTATUS, "); //需求单据行领料状态                  仅生产任务单有值
            sqlPublicList.AppendLine(" FOE.FMATERIALID AS ORDERMTRLID_ID, "); //需求物料ID 
            sqlPublicList.AppendLine(" FOE.FAUXPROPID AS ORDERAUXPROPID_ID, "); //需求物料的辅助属性ID 
            sqlPublicList.AppendLine(" FOE.FBOMID AS ORDERBOMID_ID, "); // 需求物料的BOMID 
            sqlPublicList.AppendLine(" FOE.FMTONO AS ORDERMTONO, "); //需求单据行计划跟踪号 
            sqlPublicList.AppendLine(" FOE.FCUSTID AS ORDERCUSTID_ID, "); //需求单据行客户ID 
            sqlPublicList.AppendLine(" 0 AS ORDERWORKSHOPID_ID, "); //需求单据行生产车间ID 仅生产任务单有值
            sqlPublicList.AppendLine(" 0 AS PURORGID_ID, "); //需求单据行采购组织ID            仅采购申请单有值
            sqlPublicList.AppendLine(" 0 AS ORDERSUPPLIER_ID, "); //需求单据行供应商ID           仅采购订单有值
            sqlPublicList.AppendLine(" FOE.FUNITID AS ORDERUNITID_ID, "); // 需求单据行单位ID 
            sqlPublicList.AppendLine(" FOE.FQTY AS ORDERQTY, "); //需求单数量
            sqlPublicList.AppendLine(" FOE.FPRIORITY AS ORDERPRIORITY, "); //需求单据优先级 
            sqlPublicList.AppendLine(" FOE.FSTARTDATE AS DELIVERYDATE, "); //需求交货日期 仅销售、采购、委外订单有值
            sqlPublicList.AppendLine(" 0 AS PICKMTLQTY, "); //需求单据行领料数量            仅生产任务单有值
            sqlPublicList.AppendLine(" NULL AS EXECUTESTATUS, "); //需求单据执行状态               仅基础计划单有值，基础计划单没有单据状态指标 
            sqlPublicList.AppendLine(" 0 AS REPORTQTY, "); //需求单据行汇报数量             仅生产任务单有值 
            sqlPublicList.AppendLine(" 0 AS INSTOCKQTY, "); //需求单据行入库数量             仅生产任务单有值
            sqlPublicList.AppendLine(" 0 AS NOINSTOCKQTY, "); //需求单据行未入库数量           仅生产任务单有值  
            sqlPublicList.AppendLine(" FO.FBILLNO AS BILLNO, "); //需求单的'单据编号'指标，用于关联需求单和计划订单，与FSOURCEBILLNO对应 
            sqlPublicList.AppendLine(" FOE.FSEQ AS ORDERSEQ, "); //需求单据行序列 
            sqlPublicList.AppendLine(" FO.FID AS ORDERID, "); //需求单据ID 
            sqlPublicList.AppendLine(" FOE.FENTRYID AS ORDERENTRYID, "); //需求单据行ID 
            sqlPublicList.AppendLine(" FOE.FBASEUNITID AS BASEUNITID_ID, "); // 需求单据行基本单位ID 
            sqlPublicList.AppendLine(" FOE.FBASEQTY AS BASEUNITQTY, "); //需求单据行基本数量 
            sqlPublicList.AppendLine(" FO.FFOREORGID AS ORDERORGID_ID "); // 需求单据的组织ID 
            sqlPublicList.AppendLine(" FROM T_PLN_FORECAST FO");
            // Each optional filter below is an inner join against a table-valued parameter, so a
            // row survives only if its key is in the list. When several are given, all must match,
            // so the result is their intersection.
            if (!ListUtils.IsEmpty(queryOption.foBillNos))
            {
                // The list is de-duplicated before it is sent, because a repeated bill number in
                // the joined table would return each matching forecast row twice. The distinct
                // count and parameter name build the join source, whose FID column holds the bill
                // numbers themselves.
                sqlPublicList.AppendFormat(" INNER JOIN {0} FO1 ON FO.FBILLNO=FO1.FID ", StringUtils.GetSqlWithCardinality(queryOption.foBillNos.Distinct<string>().Count<string>(), "@FOBILLNOS", 3, true));
                parameters.Add(new SqlParam("@FOBILLNOS", KDDbType.udt_nvarchartable, queryOption.foBillNos.Distinct<string>().ToArray<string>()));
            }
            // The entry join must come before the customer and entry-id filters, because both
            // reference FOE.
            sqlPublicList.AppendLine(" INNER JOIN T_PLN_FORECASTENTRY FOE ON FO.FID=FOE.FID ");
            if (!ListUtils.IsEmpty(queryOption.fcCustIds))
            {
                // The customer filter matches on the entry-level customer, so one bill can
                // contribute some entries and not others.
                sqlPublicList.AppendFormat(" INNER JOIN {0} TT ON FOE.FCUSTID=TT.FID ", StringUtils.GetSqlWithCardinality(queryOption.fcCustIds.Distinct<long>().Count<long>(), "@CUSTIDS", 1, true));
                parameters.Add(new SqlParam("@CUSTIDS", KDDbType.udt_inttable, queryOption.fcCustIds.Distinct<long>().ToArray<long>()));
            }
            if (!ListUtils.IsEmpty(queryOption.foRangeEntryIds))
            {
                sqlPublicList.AppendFormat(" INNER JOIN {0} FOE1 ON FOE.FENTRYID=FOE1.FID ", StringUtils.GetSqlWithCardinality(queryOption.foRangeEntryIds.Distinct<long>().Count<long>(), "@FOENTRYIDS", 1, true));
                parameters.Add(new SqlParam("@FOENTRYIDS", KDDbType.udt_inttable, queryOption.foRangeEntryIds.Distinct<long>().ToArray<long>()));
            }
            sqlPublicList.AppendLine(" WHERE FO.FDOCUMENTSTATUS ='C' AND FO.FCANCELSTATUS='A' AND  FOE.FCLOSESTATUS ='A' "); //审批通过且未作废的预测单  未关闭的行
            // The comma-separated org list is written into the text rather than passed as a
            // parameter. Single quotes are doubled and each comma becomes quote-comma-quote, so
            // "100,200" yields IN ('100','200'). Spaces around items are kept as written.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.fcOrgIds))
                sqlPublicList.AppendFormat(" AND FO.FFOREORGID IN ('{0}')", queryOption.fcOrgIds.Replace("'", "''").Replace(",", "','")).AppendLine();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.fcBillFrom))
            {
                // Bill number bounds compare as strings and are inclusive. Either bound may be
                // given alone; for example, only fcBillFrom keeps every bill number sorting at or
                // after it.
                sqlPublicList.AppendLine(" AND FO.FBILLNO>=@FCBILLFROM");
                parameters.Add(new SqlParam("@FCBILLFROM", KDDbType.String, queryOption.fcBillFrom));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.fcBillTo))
            {
                sqlPublicList.AppendLine(" AND FO.FBILLNO<=@FCBILLTO");
                parameters.Add(new SqlParam("@FCBILLTO", KDDbType.String, queryOption.fcBillTo));
            }
            // Only the parameters whose conditions were appended are in the list, so the text and
            // the parameter array always agree.
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlPublicList.ToString(), parameters.ToArray());
        }

        /// <summary> 
        /// 查询生产订单列表数据 
        /// </summary> 
        /// <param name="ctx"></param> 
        /// <param name="queryOption"></param> 
        /// <returns></returns> 
        private IEnumerable<DynamicObject> QueryMoBillListData(Context ctx, PCPlatQueryOption queryOption)
        {
            // Unlike the forecast query, this one has no SEQ column. It reads progress fields from
            // the entry's A, Q and D extension tables, all tied to the entry id.
            var parameters = new List<SqlParam>();
            var sqlPublicList = new StringBuilder();
            // The columns draw on several extension tables: completion and match fields and
            // remarks from D; status, priority and report quantity from A; and pick status and
            // unstocked quantities from Q.
            sqlPublicList.AppendLine(" SELECT 0 AS ISSELECT, MO.FBILLNO ORDERBILLNO, 1 AS ORDERLEVEL, MOED.FCOMPLETECON AS COMPLETECON, MOED.FINVMATCHQTY AS INVCOMQTY, MOED.FMATCHQTY AS EXPCOMQTY, MOED.FMATCHDATE AS EXPCOMDATE,'PRD_MO' AS ORDERFORMID_ID,  ");
            sqlPublicList.AppendLine(" MO.FBILLTYPE AS ORDERBILLTYPE_ID, MOEA.FSTATUS AS ORDERSTATUS, MOEQ.FPICKMTRLSTATUS AS PICKMTRLSTATUS, MOE.FMATERIALID AS ORDERMTRLID_ID,  ");
            sqlPublicList.AppendLine(" MOE.FAUXPROPID AS ORDERAUXPROPID_ID,MOE.FBOMID AS ORDERBOMID_ID, MOE.FMTONO AS ORDERMTONO, 0 AS ORDERCUSTID_ID, MOE.FWORKSHOPID AS ORDERWORKSHOPID_ID,  ");
            sqlPublicList.AppendLine(" 0 AS PURORGID_ID, 0 AS ORDERSUPPLIER_ID, MOE.FUNITID AS ORDERUNITID_ID, MOE.FQTY AS ORDERQTY, MOEA.FPRIORITY AS ORDERPRIORITY,");
            sqlPublicList.AppendLine(" MOE.FPLANSTARTDATE AS PLANSTARTDATE, MOE.FPLANFINISHDATE AS PLANFINISHDATE, MOEQ.FPICKMTLQTY AS PICKMTLQTY, NULL AS EXECUTESTATUS, MOEA.FRPTFINISHQTY AS REPORTQTY,  ");
            // INSTOCKQTY adds the qualified, failed and scrap in-stock quantities and
            // FSTOCKINREMADEQTY, then subtracts FRESTKQTY. For example, 80+5+2+3-10 gives 80.
            sqlPublicList.AppendLine(" MOEA.FSTOCKINQUAAUXQTY+MOEA.FSTOCKINFAILAUXQTY+MOEA.FSTOCKINSCRAPQTY+MOEQ.FSTOCKINREMADEQTY-MOEQ.FRESTKQTY AS INSTOCKQTY, MOEQ.FNOSTOCKINQTY AS NOINSTOCKQTY, ");
            sqlPublicList.AppendLine(" MOED.FREMARKS AS FOLLOWMEMO,MOE.FISSUSPEND AS ISSUSPEND,MO.FBILLNO AS BILLNO, MOE.FSEQ AS ORDERSEQ, MO.FID AS ORDERID, MOE.FENTRYID AS ORDERENTRYID,MOE.FBASEUNITID AS BASEUNITID_ID, ");
            sqlPublicList.AppendLine(" MO.FDOCUMENTSTATUS AS DOCUMENTSTATUS,MOE.FBASEUNITQTY AS BASEUNITQTY,MOEQ.FBASENOSTOCKINQTY AS BASENOSTOCKINQTY,MO.FPRDORGID AS ORDERORGID_ID,MO.FDATE AS ORDERDATE,0.0 AS BASEINVCOMQTY, ");
            sqlPublicList.AppendLine(" MOE.FSALEORDERNO AS SALEORDERNO,MOE.FSALEORDERENTRYSEQ AS SALEORDERENTRYSEQ,MOEA.FREQSRC AS REQSRC ");
            sqlPublicList.AppendLine(" FROM T_PRD_MO MO ");
            // This mirrors the forecast bill-number filter: the de-duplicated list becomes a
            // joined table whose FID column holds MO bill numbers.
            if (!ListUtils.IsEmpty(queryOption.moBillNos))
            {
                sqlPublicList.AppendFormat("INNER JOIN {0} MO1 ON MO.FBILLNO=MO1.FID", StringUtils.GetSqlWithCardinality(queryOption.moBillNos.Distinct<string>().Count<string>(), "@MOBILLNOS", 3, true));
                parameters.Add(new SqlParam("@MOBILLNOS", KDDbType.udt_nvarchartable, queryOption.moBillNos.Distinct<string>().ToArray<string>()));
            }
            sqlPublicList.AppendLine(" INNER JOIN T_PRD_MOENTRY MOE ON MO.FID=MOE.FID ");
            // This join sits after the MOE join because it references MOE.FENTRYID.
            if (!ListUtils.IsEmpty(queryOption.moRangeEntryIds))
            {
                sqlPublicList.AppendFormat(" INNER JOIN {0} MOE1 ON MOE.FENTRYID=MOE1.FID ", StringUtils.GetSqlWithCardinality(queryOption.moRangeEntryIds.Distinct<long>().Count<long>(), "@MORANGEENTRYIDS", 1, true));
                parameters.Add(new SqlParam("@MORANGEENTRYIDS", KDDbType.udt_inttable, queryOption.moRangeEntryIds.Distinct<long>().ToArray<long>()));
            }
            sqlPublicList.AppendLine(" INNER JOIN T_PRD_MOENTRY_A MOEA ON MOE.FENTRYID=MOEA.FENTRYID ");
            if (!ListUtils.IsEmpty(queryOption.workShopIds))
            {
                sqlPublicList.AppendFormat(" INNER JOIN {0} TT ON MOE.FWORKSHOPID=TT.FID ", StringUtils.GetSqlWithCardinality(queryOption.workShopIds.Distinct<long>().Count<long>(), "@WORKSHOPIDS", 1, true));
                parameters.Add(new SqlParam("@WORKSHOPIDS", KDDbType.udt_inttable, queryOption.workShopIds.Distinct<long>().ToArray<long>()));
            }
            if (!ListUtils.IsEmpty(queryOption.mtrlIds))
            {
                sqlPublicList.AppendFormat(" INNER JOIN {0} TT1 ON MOE.FMATERIALID=TT1.FID ", StringUtils.GetSqlWithCardinality(queryOption.mtrlIds.Distinct<long>().Count<long>(), "@MTRLIDS", 1, true));
                parameters.Add(new SqlParam("@MTRLIDS", KDDbType.udt_inttable, queryOption.mtrlIds.Distinct<long>().ToArray<long>()));
            }
            if (!ListUtils.IsEmpty(queryOption.planIds))
            {
                // The planner filter goes through material plan data. An entry is kept when its
                // material has a plan row whose FPLANERID is in planIds.
                sqlPublicList.AppendLine(" INNER JOIN T_BD_MATERIALPLAN MB ON MOE.FMATERIALID=MB.FMATERIALID ");
                sqlPublicList.AppendFormat(" INNER JOIN {0} TT2 ON MB.FPLANERID=TT2.FID", StringUtils.GetSqlWithCardinality(queryOption.planIds.Distinct<long>().Count<long>(), "@PLANIDS", 1, true));
                parameters.Add(new SqlParam("@PLANIDS", KDDbType.udt_inttable, queryOption.planIds.Distinct<long>().ToArray<long>()));
            }
            // When explicit entry ids are given, no WHERE clause is written. The status conditions
            // are appended right after this join and become part of its ON clause, which for an
            // inner join filters the same way. Cancel status, product type, organisation,
            // bill-number range and bill type are then not checked.
            if (!ListUtils.IsEmpty(queryOption.moEntryIds))
            {
                sqlPublicList.AppendFormat(" INNER JOIN {0} TT3 ON MOE.FENTRYID=TT3.FID ", StringUtils.GetSqlWithCardinality(queryOption.moEntryIds.Distinct<long>().Count<long>(), "@MOENTRYIDS", 1, true));
                parameters.Add(new SqlParam("@MOENTRYIDS", KDDbType.udt_inttable, queryOption.moEntryIds.Distinct<long>().ToArray<long>()));
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.documentStatus))
                    sqlPublicList.AppendFormat(" AND MO.FDOCUMENTSTATUS IN ('{0}') ", (object)ToSqlInList(queryOption.documentStatus));
                // Without an explicit order status list, entries are limited to FSTATUS values 1
                // through 5.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.orderStatus))
                    sqlPublicList.AppendFormat(" AND MOEA.FSTATUS IN ('{0}') ", (object)ToSqlInList(queryOption.orderStatus));
                else
                    sqlPublicList.AppendLine("AND  MOEA.FSTATUS IN('1','2','3','4','5')");
            }
            // The Q and D joins come after the optional conditions above, so those conditions
            // attach to the TT3 join and not to these.
            sqlPublicList.AppendLine(" INNER JOIN T_PRD_MOENTRY_Q MOEQ ON MOEA.FENTRYID=MOEQ.FENTRYID ");
            sqlPublicList.AppendLine(" INNER JOIN T_PRD_MOENTRY_D MOED ON MOE.FENTRYID=MOED.FENTRYID ");
            // This is the path when no entry ids are given. The WHERE clause keeps only entries of
            // orders with FCANCELSTATUS 'A' and FPRODUCTTYPE '1', then adds each optional
            // condition.
            if (ListUtils.IsEmpty<long>(queryOption.moEntryIds))
            {
                sqlPublicList.AppendLine(" WHERE MO.FCANCELSTATUS='A'  AND MOE.FPRODUCTTYPE='1' ");
                // The status lists go through ToSqlInList, which trims blanks and stray quotes
                // from each item. The org and bill type lists below only double quotes and split
                // on commas.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.documentStatus))
                    sqlPublicList.AppendFormat(" AND MO.FDOCUMENTSTATUS IN ('{0}') ", (object)ToSqlInList(queryOption.documentStatus));
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.orderStatus))
                    sqlPublicList.AppendFormat(" AND MOEA.FSTATUS IN ('{0}') ", (object)ToSqlInList(queryOption.orderStatus));
                else
                    sqlPublicList.AppendLine("AND  MOEA.FSTATUS IN('1','2','3','4','5')");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.prdOrgIds))
                    sqlPublicList.AppendFormat(" AND MO.FPRDORGID IN ('{0}')", queryOption.prdOrgIds.Replace("'", "''").Replace(",", "','")).AppendLine();
                // As in the forecast query, the bounds are inclusive string comparisons and each
                // may be given alone.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.moBillFrom))
                {
                    sqlPublicList.AppendLine(" AND MO.FBILLNO>=@MOBILLFROM");
                    parameters.Add(new SqlParam("@MOBILLFROM", KDDbType.String, queryOption.moBillFrom));
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.moBillTo))
                {
                    sqlPublicList.AppendLine(" AND MO.FBILLNO<=@MOBILLTO");
                    parameters.Add(new SqlParam("@MOBILLTO", KDDbType.String, queryOption.moBillTo));
                }
                // Bill type ids become quoted strings in the IN list; for example, "a,b" yields IN
                // ('a','b').
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(queryOption.moBillTypeIds))
                    sqlPublicList.AppendFormat(" AND MO.FBILLTYPE IN ('{0}') ", (object)queryOption.moBillTypeIds.Replace("'", "''").Replace(",", "','"));
            }
            // The SELECT has no ORDER BY, so rows come back in whatever order the database
            // produces.
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlPublicList.ToString(), parameters.ToArray());
        }

        /// <summary>
        /// Turns a comma-separated list into the inner part of a quoted SQL IN list. Each item is
        /// trimmed of spaces and then of surrounding single quotes, remaining quotes are doubled,
        /// and items are joined with ','. For "A, 'B'" the result is A','B, which the caller wraps
        /// as IN ('A','B'). An empty item, as in "A,,B", yields '' in the list. A null argument
        /// would throw on Split, which is why each caller checks for blank first.
        /// </summary>
        private static string ToSqlInList(string values)
        {
            return string.Join("','", values.Split(',').Select(v => v.Trim().Trim('\'').Replace("'", "''")));
        }
    }
}
