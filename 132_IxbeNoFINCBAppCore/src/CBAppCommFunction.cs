// Assembly IxbeNo.FIN.CB.App.Core: CBAppCommFunction, the cost (CB) application's shared report
// helpers, with the members 051's reports call (base class of 051's CBRptCommFunction). Written from those callers over the
// tables the reports themselves read: T_CB_PROORDERTYPE (FNUMBER, FSEQ, FPROORDERTYPE, FPROORDERENTRYID, FCOSTCENTERID),
// T_PRD_MOENTRY / T_SUB_REQORDERENTRY (FENTRYID, FPRODUCTTYPE), T_PRD_MO (FISENTRUST, FENTRUSTORGID, FPRDORGID), the bill
// entries' source-order fields as 048's MFG constants name them (PRD in-stock/return: FMOBILLNO, FMOENTRYSEQ, FMOENTRYID;
// outsourcing in-stock/return: FSUBREQBILLNO, FSUBREQENTRYSEQ, FSUBREQENTRYID), T_BAS_SYSTEMPROFILE. Chosen without
// evidence (say so in the README): the cost centre's departments in T_CB_COSTCENTERENTRY (FCOSTCENTERID, FDEPTID), the
// activity-costing flag as profile key "ActivityCost" (077 SystemProfileKeyConst.CB_ActivityCost) of category "CB",
// the order type of each source form (PRD_* PO, SP_* SPO, REM_* REM, SUB_* / STK_InStock / PUR_MRB OUTSRC; the reports'
// own lists in AbstractHSRelatedRpt.GetBillFormsForStockIn and MaterialCostRpt.cs:559).
// SQL is written as the reports write theirs (MERGE INTO ... USING ... WHEN MATCHED THEN UPDATE SET), with the target's
// columns unqualified in SET so that SQL Server and PostgreSQL both take it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.CB.App.Core
{
    public class CBAppCommFunction
    {
        /// <summary>Stock-in forms of production (each in-stock form with its return form).</summary>
        private static readonly string[][] StockInForms =
        {
            new[] { "PO", "PRD_INSTOCK", "PRD_RetStock" },
            new[] { "SPO", "SP_InStock", "SP_OUTSTOCK" },
            new[] { "OUTSRC", "STK_InStock", "PUR_MRB" },
            new[] { "REM", "REM_INSTOCK", "REM_OUTSTOCK" }
        };

        /// <summary>Material issue/return forms of production, by order type.</summary>
        private static readonly string[][] MaterialForms =
        {
            new[] { "PO", "PRD_PickMtrl", "PRD_FeedMtrl", "PRD_ReturnMtrl" },
            new[] { "SPO", "SP_PickMtrl", "SP_ReturnMtrl" },
            new[] { "OUTSRC", "SUB_PickMtrl", "SUB_FEEDMTRL", "SUB_RETURNMTRL" },
            new[] { "REM", "REM_PickMtrl", "REM_ReturnMtrl", "REM_TransferDirect" }
        };

        /// <summary>A date as a KSQL date-time literal for the reports' SQL text.</summary>
        public static string ConvertDate(Context ctx, DateTime date)
        {
            return date.KsqlStr();
        }

        /// <summary>The production stock-in (and stock-return) forms the in-stock reports read by default.</summary>
        public static List<string> GetStockInBillFormIds(Context ctx)
        {
            return StockInForms.SelectMany(f => f.Skip(1)).ToList();
        }

        /// <summary>The material issue/return forms the material cost report reads by default (with miscellaneous delivery).</summary>
        public static List<string> GetMaterialCostFormIds(Context ctx)
        {
            List<string> formIds = MaterialForms.SelectMany(f => f.Skip(1)).ToList();
            formIds.Add("STK_MisDelivery");
            return formIds;
        }

        /// <summary>
        /// The bill types of miscellaneous delivery that count as material issue for costing (their standard bill types);
        /// the material reports delete the other miscellaneous-delivery rows.
        /// </summary>
        public static List<string> GetStdOtherOutStockBillTypes(Context ctx)
        {
            List<string> ids = new List<string>();
            if (!DBUtils.IsExistTable(ctx, "T_BAS_BILLTYPE"))
            {
                return ids;
            }
            foreach (var row in DBUtils.ExecuteDynamicObject(ctx,
                "SELECT FBILLTYPEID FROM T_BAS_BILLTYPE WHERE FBILLFORMID = @FormId AND FISDEFAULT = '1' ORDER BY FBILLTYPEID", null, null,
                System.Data.CommandType.Text, new SqlParam("@FormId", KDDbType.String, "STK_MisDelivery")))
            {
                ids.Add(Convert.ToString(row["FBILLTYPEID"]));
            }
            return ids;
        }

        /// <summary>Whether activity-based costing is enabled for the accounting system, org and policy.</summary>
        public static bool GetActivityCostYesNo(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId)
        {
            object value = DBUtils.ExecuteScalar<object>(ctx,
                "SELECT FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = @Category AND FACCTSYSTEMID = @SysId AND FORGID = @OrgId AND FACCTPOLICYID = @PolicyId AND FKEY = @Key",
                null,
                new SqlParam("@Category", KDDbType.String, "CB"),
                new SqlParam("@SysId", KDDbType.Int64, acctSystemId),
                new SqlParam("@OrgId", KDDbType.Int64, acctOrgId),
                new SqlParam("@PolicyId", KDDbType.Int64, acctPolicyId),
                new SqlParam("@Key", KDDbType.String, SystemProfileKeyConst.CB_ActivityCost));
            string text = Convert.ToString(value);
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The inventory costing's current year and period of the dimension (0 and 0 when not started).</summary>
        public static void GetSystemCurYearPeriod(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, out int year, out int period)
        {
            Tuple<int, int> yearPeriod = CommonFunction.GetSystemCurrYearPeriod(ctx, acctSystemId, acctOrgId, acctPolicyId, "HS");
            year = yearPeriod.Item1;
            period = yearPeriod.Item2;
        }

        /// <summary>
        /// The stock-in reports' filter on the accounting sequence (alias seq): only production stock-in and stock-return lines
        /// that carry a production dimension; with byOrderTypes, only those whose dimension's order type is one of proOrderTypes
        /// (a list of quoted types as the filter builds it, e.g. 'PO','OUTSRC').
        /// </summary>
        public static string GetStockInConfigFilter(Context ctx, string proOrderTypes, bool byOrderTypes)
        {
            string forms = string.Join(",", GetStockInBillFormIds(ctx).Select(f => "'" + f + "'"));
            StringBuilder filter = new StringBuilder();
            filter.AppendFormat(" AND seq.FBILLFROMID IN ({0}) AND EXISTS (SELECT 1 FROM T_CB_PROORDERDIME cfgdime WHERE cfgdime.FPRODUCTDIMEID = seq.FPRODUCTDIMEID", forms);
            if (byOrderTypes && !string.IsNullOrWhiteSpace(proOrderTypes))
            {
                filter.AppendFormat(" AND cfgdime.FPROORDERTYPE IN ({0})", proOrderTypes);
            }
            filter.Append(")");
            return filter.ToString();
        }

        /// <summary>
        /// The statement that gives the work table's rows (FDEPTFIELD) the cost centre of their department: cost centres
        /// narrowed by costCenterWhere (alias ccenter), rows by rowWhere (alias t0); one cost centre per department (the smallest id).
        /// </summary>
        public static string UpdateCostCenterByDeptIdForSubCostCenter(Context ctx, string tableName, string costCenterWhere, string rowWhere)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat(" MERGE INTO {0} t0 USING (", tableName);
            sql.Append(" SELECT ce.FDEPTID, MIN(ccenter.FCOSTCENTERID) AS FCOSTCENTERID FROM T_CB_COSTCENTER ccenter");
            sql.Append(" INNER JOIN T_CB_COSTCENTERENTRY ce ON ce.FCOSTCENTERID = ccenter.FCOSTCENTERID");
            sql.AppendFormat(" WHERE ce.FDEPTID > 0 {0} GROUP BY ce.FDEPTID) t1", costCenterWhere);
            sql.AppendFormat(" ON (t0.FDEPTFIELD = t1.FDEPTID {0})", rowWhere);
            sql.Append(" WHEN MATCHED THEN UPDATE SET FCOSTCENTERID = t1.FCOSTCENTERID");
            return sql.ToString();
        }

        /// <summary>The statement that gives rows the production order type of their source form (rows narrowed by rowWhere, alias t0).</summary>
        public static string UpdateProductionTypeByFormId(Context ctx, string tableName, string rowWhere)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat(" MERGE INTO {0} t0 USING (SELECT FBillFromId, CASE", tableName);
            foreach (string[] forms in StockInForms.Concat(MaterialForms))
            {
                sql.AppendFormat(" WHEN FBillFromId IN ({0}) THEN '{1}'", string.Join(",", forms.Skip(1).Select(f => "'" + f + "'")), forms[0]);
            }
            sql.AppendFormat(" ELSE ' ' END AS FPROORDERTYPE FROM (SELECT DISTINCT FBillFromId FROM {0}) f) t1", tableName);
            sql.AppendFormat(" ON (t0.FBillFromId = t1.FBillFromId {0})", rowWhere);
            sql.Append(" WHEN MATCHED THEN UPDATE SET FPROORDERTYPE = t1.FPROORDERTYPE");
            return sql.ToString();
        }

        /// <summary>
        /// The statements that give production stock-in/return rows their production order (number, line, entry id) from the bill
        /// entries' source-order fields (rows narrowed by rowWhere, alias t0).
        /// </summary>
        public static List<string> UpdateSrcBillInfoForInstock(Context ctx, string tableName, string orderNoField, string orderSeqField, string formIdField,
            string entryIdField, string orderEntryIdField, string rowWhere)
        {
            return new List<string>
            {
                SrcBillInfo(tableName, "T_PRD_INSTOCKENTRY", "PRD_INSTOCK", "FMOBILLNO", "FMOENTRYSEQ", "FMOENTRYID", orderNoField, orderSeqField, formIdField, entryIdField, orderEntryIdField, rowWhere),
                SrcBillInfo(tableName, "T_PRD_RESTOCKENTRY", "PRD_RetStock", "FMOBILLNO", "FMOENTRYSEQ", "FMOENTRYID", orderNoField, orderSeqField, formIdField, entryIdField, orderEntryIdField, rowWhere)
            };
        }

        /// <summary>The same for outsourcing stock-in and returns (purchase in-stock, material return), from the outsourcing order fields.</summary>
        public static List<string> UpdateSrcBillInfoForMRB(Context ctx, string tableName, string orderNoField, string orderSeqField, string formIdField,
            string entryIdField, string orderEntryIdField, string rowWhere)
        {
            return new List<string>
            {
                SrcBillInfo(tableName, "T_STK_INSTOCKENTRY", "STK_InStock", "FSUBREQBILLNO", "FSUBREQENTRYSEQ", "FSUBREQENTRYID", orderNoField, orderSeqField, formIdField, entryIdField, orderEntryIdField, rowWhere),
                SrcBillInfo(tableName, "T_PUR_MRBENTRY", "PUR_MRB", "FSUBREQBILLNO", "FSUBREQENTRYSEQ", "FSUBREQENTRYID", orderNoField, orderSeqField, formIdField, entryIdField, orderEntryIdField, rowWhere)
            };
        }

        private static string SrcBillInfo(string tableName, string entryTable, string formId, string srcNo, string srcSeq, string srcEntryId,
            string orderNoField, string orderSeqField, string formIdField, string entryIdField, string orderEntryIdField, string rowWhere)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat(" MERGE INTO {0} t0 USING (SELECT FENTRYID, {1} AS FSRCBILLNO, {2} AS FSRCSEQ, {3} AS FSRCENTRYID FROM {4}) t1",
                tableName, srcNo, srcSeq, srcEntryId, entryTable);
            sql.AppendFormat(" ON (t0.{0} = t1.FENTRYID AND t0.{1} = '{2}' {3})", entryIdField, formIdField, formId, rowWhere);
            sql.AppendFormat(" WHEN MATCHED THEN UPDATE SET {0} = ISNULL(t1.FSRCBILLNO, ' '), {1} = ISNULL(t1.FSRCSEQ, 0), {2} = ISNULL(t1.FSRCENTRYID, 0)",
                orderNoField, orderSeqField, orderEntryIdField);
            return sql.ToString();
        }

        /// <summary>
        /// The statements that give rows the product type (main, joint, by-product) of their production order line: the
        /// production order entry for PRD forms, the outsourcing order entry for outsourcing forms.
        /// </summary>
        public static List<string> UpdateProductType(Context ctx, string tableName, string productTypeField, string orderEntryIdField, string formIdField)
        {
            string prdForms = string.Join(",", StockInForms[0].Skip(1).Concat(MaterialForms[0].Skip(1)).Select(f => "'" + f + "'"));
            string subForms = string.Join(",", StockInForms[2].Skip(1).Concat(MaterialForms[2].Skip(1)).Select(f => "'" + f + "'"));
            return new List<string>
            {
                string.Format(" MERGE INTO {0} t0 USING (SELECT FENTRYID, FPRODUCTTYPE FROM T_PRD_MOENTRY) t1 ON (t0.{1} = t1.FENTRYID AND t0.{2} IN ({3}))"
                    + " WHEN MATCHED THEN UPDATE SET {4} = t1.FPRODUCTTYPE", tableName, orderEntryIdField, formIdField, prdForms, productTypeField),
                string.Format(" MERGE INTO {0} t0 USING (SELECT FENTRYID, FPRODUCTTYPE FROM T_SUB_REQORDERENTRY) t1 ON (t0.{1} = t1.FENTRYID AND t0.{2} IN ({3}))"
                    + " WHEN MATCHED THEN UPDATE SET {4} = t1.FPRODUCTTYPE", tableName, orderEntryIdField, formIdField, subForms, productTypeField)
            };
        }

        /// <summary>
        /// Cross-org entrusted production: rows of production orders that an org of the accounting org entrusted to a production
        /// org outside it take no department (the trustee's workshop is not the accounting org's), as 051's
        /// AbstractHSRelatedRpt.UpdateCrossOrgBussinessDept does for its own work table.
        /// </summary>
        public static void UpdateDeptIDForEntrustBusiness(Context ctx, CommonBillRptCondition condition, string tableName)
        {
            List<long> orgIds = CommonFunction.GetOrgIdsdByAccountOrgId(ctx, condition.AcntSystemId, condition.AcntOrgId);
            if (orgIds == null || orgIds.Count == 0)
            {
                return;
            }
            // The org ids go in as one list parameter (KSQL's fn_StrSplit list table, which 094's DBUtils binds on PostgreSQL).
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat(" MERGE INTO {0} t0 USING (SELECT DISTINCT MO.FBILLNO, MOENTRY.FSEQ FROM T_PRD_MO MO", tableName);
            sql.Append(" INNER JOIN T_PRD_MOENTRY MOENTRY ON MO.FID = MOENTRY.FID");
            sql.Append(" WHERE MO.FISENTRUST = '1' AND MO.FENTRUSTORGID IN (SELECT SP1.FID FROM TABLE(fn_StrSplit(@ORGIDS, ',', 1)) SP1)");
            sql.Append(" AND MO.FPRDORGID NOT IN (SELECT SP2.FID FROM TABLE(fn_StrSplit(@ORGIDS, ',', 1)) SP2)) t1");
            sql.Append(" ON (t1.FBILLNO = t0.FPROORDERNO AND t1.FSEQ = t0.FPROORDERSEQ)");
            sql.Append(" WHEN MATCHED THEN UPDATE SET FDEPTFIELD = 0");
            DBUtils.Execute(ctx, sql.ToString(), new SqlParam("@ORGIDS", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
        }
    }
}
