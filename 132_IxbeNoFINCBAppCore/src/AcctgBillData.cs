// Assembly IxbeNo.FIN.CB.App.Core: AcctgBillData, which fills a cost report's work table with the
// bill lines that inventory costing accounted in the report's periods (AbstractHSRelatedRpt.GetBillData, PutInOutPutRpt
// GetCompletionQty). The work table's columns come from the report's field dictionary: each key names a bill field role
// (FMaterialField, FQtyField, ...) and each of its KeyAlais an item of it — the role's own value (Key = the role) or a
// property of the base data it refers to (FNAME, FNUMBER, FSPECIFICATION) — written to the column Alais. The lines are
// read from the costing's in/out sequence (T_HS_OUTINSTOCKSEQ, its history table / view by period as the reports read
// it) of the dimension, within the accounting periods of T_HS_OUTACCTG, the bill forms, bill number and material number
// ranges of the condition and its configured filter (CongfigFilter, on alias seq). Roles and items with no source in the
// sequence (order number, production type, ...: the reports fill them afterwards) keep the column's default.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;

namespace IxbeNo.FIN.CB.App.Core
{
    /// <summary>
    /// Each call builds and runs one INSERT ... SELECT. Requested columns are paired with
    /// expressions on the sequence line, base-data joins are collected by alias, and the WHERE
    /// clause and its parameters grow from the condition. Nothing is read back.
    /// </summary>
    public class AcctgBillData
    {
        /// <summary>Each role's value on the sequence line.</summary>
        private static readonly Dictionary<string, string> RoleValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "FCargoOwnerId", "seq.FOWNERID" },
            { "FBillFromId", "seq.FBILLFROMID" },
            { "FBillTypeId", "seq.FBILLTYPEID" },
            { "FBILLIDKEY", "seq.FBILLID" },
            { "FEntryIdKey", "seq.FBILLENTRYID" },
            { "FBILLNOKEY", "seq.FBILLNO" },
            { "FBILLSEQKEY", "seq.FBILLSEQ" },
            { "FMaterialField", "seq.FMATERIALID" },
            { "FStockField", "seq.FSTOCKID" },
            { "FStockLocField", "seq.FSTOCKLOCID" },
            { "FDEPTFIELD", "seq.FDEPTID" },
            { "FQtyField", "seq.FQTY" },
            { "FAmountField", "seq.FACCTGAMOUNT" },
            { "FBillDateField", "seq.FBILLDATE" },
            { "FBASICUNITFIELD", "seq.FBASEUNITID" },
            { "FBatchField", "seq.FLOTID" },
            { "FBOMNumberField", "seq.FBOMID" },
            { "FAidPropertyField", "seq.FAUXPROPID" },
            { "FMTONO", "seq.FMTONO" },
            { "FSTOCKSTATUSFIELD", "seq.FSTOCKSTATUSID" },
            { "FExpenseItemField", "seq.FEXPENSEID" }
        };

        /// <summary>Base-data items of a role: role|item -> (join alias, join, column).</summary>
        private static readonly Dictionary<string, string[]> RoleItems = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "FCargoOwnerId|FNAME", new[] { "own_l", " LEFT JOIN T_ORG_ORGANIZATIONS_L own_l ON own_l.FORGID = seq.FOWNERID AND own_l.FLOCALEID = @LCID", "own_l.FNAME" } },
            { "FBillTypeId|FNAME", new[] { "bt_l", " LEFT JOIN T_BAS_BILLTYPE_L bt_l ON bt_l.FBILLTYPEID = seq.FBILLTYPEID AND bt_l.FLOCALEID = @LCID", "bt_l.FNAME" } },
            { "FMaterialField|FNUMBER", new[] { "mat", " LEFT JOIN T_BD_MATERIAL mat ON mat.FMATERIALID = seq.FMATERIALID", "mat.FNUMBER" } },
            { "FMaterialField|FNAME", new[] { "mat_l", " LEFT JOIN T_BD_MATERIAL_L mat_l ON mat_l.FMATERIALID = seq.FMATERIALID AND mat_l.FLOCALEID = @LCID", "mat_l.FNAME" } },
            { "FMaterialField|FSPECIFICATION", new[] { "mat_l", " LEFT JOIN T_BD_MATERIAL_L mat_l ON mat_l.FMATERIALID = seq.FMATERIALID AND mat_l.FLOCALEID = @LCID", "mat_l.FSPECIFICATION" } },
            { "FStockField|FNAME", new[] { "stk_l", " LEFT JOIN T_BD_STOCK_L stk_l ON stk_l.FSTOCKID = seq.FSTOCKID AND stk_l.FLOCALEID = @LCID", "stk_l.FNAME" } },
            { "FDEPTFIELD|FNAME", new[] { "dep_l", " LEFT JOIN T_BD_DEPARTMENT_L dep_l ON dep_l.FDEPTID = seq.FDEPTID AND dep_l.FLOCALEID = @LCID", "dep_l.FNAME" } },
            { "FBatchField|FNUMBER", new[] { "lot", " LEFT JOIN T_BD_LOTMASTER lot ON lot.FLOTID = seq.FLOTID", "lot.FNUMBER" } },
            { "FBOMNumberField|FNUMBER", new[] { "bom", " LEFT JOIN T_ENG_BOM bom ON bom.FID = seq.FBOMID", "bom.FNUMBER" } },
            { "FMTONO|FNUMBER", new[] { "", "", "seq.FMTONO" } }
        };

        public void GetAcctgBillData(Context ctx, HSRelatedRptCondition condition, Dictionary<string, KeyAlaises> dataFields, string tableName)
        {
            // columns and values always grow together, so index i of one matches index i of the
            // other in the INSERT list and the SELECT list.
            List<string> columns = new List<string>();
            List<string> values = new List<string>();
            // Joins are keyed by alias, so the material's FNAME and FSPECIFICATION items, which
            // both use mat_l, add that join only once.
            Dictionary<string, string> joins = new Dictionary<string, string>();
            foreach (KeyValuePair<string, KeyAlaises> role in dataFields)
            {
                foreach (KeyAlais item in role.Value)
                {
                    // An Alais already taken, compared ignoring case, is skipped. When two roles
                    // write the same column, the role enumerated first supplies it.
                    if (columns.Contains(item.Alais, StringComparer.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    string value;
                    string[] source;
                    // An item whose Key equals its role's key takes the role's own sequence
                    // column: item FQtyField under role FQtyField reads seq.FQTY.
                    if (string.Equals(item.Key, role.Key, StringComparison.OrdinalIgnoreCase) && RoleValues.TryGetValue(role.Key, out value))
                    {
                        columns.Add(item.Alais);
                        values.Add(value);
                    }
                    else if (RoleItems.TryGetValue(role.Key + "|" + item.Key, out source))
                    {
                        columns.Add(item.Alais);
                        values.Add(source[2]);
                        // FMTONO|FNUMBER has an empty alias and no join, because it reads
                        // seq.FMTONO directly.
                        if (source[0].Length > 0)
                        {
                            joins[source[0]] = source[1];
                        }
                    }
                }
            }
            // When no column maps to the sequence, no statement runs and the table is left
            // unchanged.
            if (columns.Count == 0)
            {
                return;
            }

            // The range end falls back to the start period when either EndYear or EndPeriod is
            // zero, which gives a single-period query.
            int endYear = condition.EndYear == 0 || condition.EndPeriod == 0 ? condition.Year : condition.EndYear;
            int endPeriod = condition.EndYear == 0 || condition.EndPeriod == 0 ? condition.Period : condition.EndPeriod;
            YearPeriod start = new YearPeriod { Year = condition.Year, Period = condition.Period };
            YearPeriod end = new YearPeriod { Year = endYear, Period = endPeriod };
            YearPeriod current = new YearPeriod { Year = condition.CurYear, Period = condition.CurPeriod };
            // The FROM source is picked from the live table, its history table and the view using
            // the start, end and current periods. The statement aliases whichever name comes back
            // as seq.
            string seqView = PublicFunction.ExchangeHistoryTable(start, end, current, "T_HS_OutInStockSeq", "T_HS_OutInStockSeq_H", "V_HS_OutInStockSeq");

            // @LCID falls back to 2052 when the context has no user locale. Only the localized _L
            // joins use it.
            List<SqlParam> paras = new List<SqlParam>
            {
                new SqlParam("@LCID", KDDbType.Int32, ctx.UserLocale == null ? 2052 : ctx.UserLocale.LCID),
                new SqlParam("@DimId", KDDbType.Int64, CommonFunction.GetDimensionIDByAcctPolicy(ctx, condition.AcntSystemId, condition.AcntOrgId, condition.AcntPolicyId)),
                new SqlParam("@FromPeriod", KDDbType.Int32, condition.Year * 100 + condition.Period),
                new SqlParam("@ToPeriod", KDDbType.Int32, endYear * 100 + endPeriod)
            };
            // Periods are compared as year * 100 + period so that integer order follows period
            // order. Period 12 of year 7 gives 712 and period 1 of year 8 gives 801, and 712 <
            // 801. Both bounds are inclusive.
            StringBuilder where = new StringBuilder(" WHERE ag.FDIMENSIONID = @DimId AND ag.FYEAR * 100 + ag.FPERIOD >= @FromPeriod AND ag.FYEAR * 100 + ag.FPERIOD <= @ToPeriod");
            // A null form list counts as empty, blank ids are dropped and duplicates removed, and
            // each remaining id gets its own parameter. For example, [A, blank, A, B] becomes IN
            // (@Form0,@Form1) bound to A and B. An empty list adds no form filter.
            List<string> forms = (condition.BillFormIds ?? new List<string>()).Where(f => !string.IsNullOrWhiteSpace(f)).Distinct().ToList();
            if (forms.Count > 0)
            {
                where.AppendFormat(" AND seq.FBILLFROMID IN ({0})", string.Join(",", forms.Select((f, i) => "@Form" + i)));
                paras.AddRange(forms.Select((f, i) => new SqlParam("@Form" + i, KDDbType.String, f)));
            }
            // Bill number bounds are inclusive string comparisons and apply independently, so
            // giving only one leaves the other side open.
            if (!string.IsNullOrWhiteSpace(condition.StartBillNumber))
            {
                where.Append(" AND seq.FBILLNO >= @StartBillNo");
                paras.Add(new SqlParam("@StartBillNo", KDDbType.String, condition.StartBillNumber));
            }
            if (!string.IsNullOrWhiteSpace(condition.EndBillNumber))
            {
                where.Append(" AND seq.FBILLNO <= @EndBillNo");
                paras.Add(new SqlParam("@EndBillNo", KDDbType.String, condition.EndBillNumber));
            }
            if (!string.IsNullOrWhiteSpace(condition.StartMaterialNumber) || !string.IsNullOrWhiteSpace(condition.EndMaterialNumber))
            {
                // A material number range needs the mat join even when no material number column
                // was requested. Assigning under the same alias key keeps the join from being
                // added twice.
                joins["mat"] = RoleItems["FMaterialField|FNUMBER"][1];
                // The range compares a LEFT JOINed column, so a line with no matching material has
                // a null number, fails the comparison and drops out.
                if (!string.IsNullOrWhiteSpace(condition.StartMaterialNumber))
                {
                    where.Append(" AND mat.FNUMBER >= @StartMaterial");
                    paras.Add(new SqlParam("@StartMaterial", KDDbType.String, condition.StartMaterialNumber));
                }
                if (!string.IsNullOrWhiteSpace(condition.EndMaterialNumber))
                {
                    where.Append(" AND mat.FNUMBER <= @EndMaterial");
                    paras.Add(new SqlParam("@EndMaterial", KDDbType.String, condition.EndMaterialNumber));
                }
            }
            // The configured filter is raw SQL appended after one space. It must start with its
            // own connective, such as AND, and can only refer to aliases present in this
            // statement: seq, ag or a collected join.
            if (!string.IsNullOrWhiteSpace(condition.CongfigFilter))
            {
                where.Append(" ").Append(condition.CongfigFilter);
            }

            StringBuilder sql = new StringBuilder();
            // The INNER JOIN to T_HS_OUTACCTG keeps only sequence lines tied to an accounting
            // record, and the dimension and period filters test that record, not the line.
            sql.AppendFormat("INSERT INTO {0} ({1}) SELECT {2} FROM {3} seq INNER JOIN T_HS_OUTACCTG ag ON ag.FID = seq.FACCTGID",
                tableName, string.Join(",", columns), string.Join(",", values), seqView);
            // Every collected join is a LEFT JOIN placed after the accounting join, so a line
            // missing base data still arrives, with null in those columns.
            foreach (string join in joins.Values)
            {
                sql.Append(join);
            }
            sql.Append(where);
            // Runs the INSERT with the collected parameters; nothing is returned to the caller.
            FINDBUtils.ExecuteWithTime(ctx, sql.ToString(), paras);
        }
    }
}
