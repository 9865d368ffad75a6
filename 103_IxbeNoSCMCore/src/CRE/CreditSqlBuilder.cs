// Assembly IxbeNo.SCM.Core: CreditSqlBuilder, the SELECT of a bill's credit rows that 059 appends to
// "INSERT INTO T_CRE_CREDITBILLALLDATA/<temp table> (FSESSIONID,FBILLFORMID,FBILLTYPEID,FBILLID,FENTRYID,FORGID,FCUSTID,FDEPTID,
// FSALERID,FSALEGROUPID,FCURRENCYID,FBASEUNITQTY,FSRCTYPE,FBILLCREDITAMOUNT,FDOCUMENTSTATUS,FORIENT,FMATERIALID)"
// (CreditService.ArchivesAndBatchEdit.cs, CreditCheck.cs). Columns come from the field keys of the bill's credit setting; a key the setting
// leaves blank gives 0 (' ' for the text columns).
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Common.BusinessEntity.Credit;

namespace IxbeNo.SCM.Core.CRE
{
    /// <summary>
    /// Builds a SELECT whose columns follow the credit setting's field keys rather than the query's
    /// own select list, and reuses the base builder's FROM, WHERE and filter handling.
    /// </summary>
    public class CreditSqlBuilder : DynamicSqlBuilder
    {
        /// <summary>
        /// Gives the field key behind each output column and the entry entity key, and is read
        /// again on every BuildCreditQuery call.
        /// </summary>
        private readonly CreditSetting setting;
        /// <summary>
        /// Written as one quoted literal in the first column, so every row of a call carries the
        /// same session value.
        /// </summary>
        private readonly string sessionId;

        public CreditSqlBuilder(Context ctx, QueryInfo queryInfo, SqlBuilderParameter parameter, CreditSetting setting, string sessionId)
            : base(ctx, queryInfo, parameter)
        {
            this.setting = setting;
            this.sessionId = sessionId;
        }

        /// <summary>Session given as the check's numeric id (CreditCheck).</summary>
        public CreditSqlBuilder(Context ctx, QueryInfo queryInfo, SqlBuilderParameter parameter, CreditSetting setting, long sessionId)
            : this(ctx, queryInfo, parameter, setting, sessionId.ToString())
        {
        }

        /// <summary>SELECT of the bill rows in the column order above; sign ("+"/"-") is written to FORIENT.</summary>
        public string BuildCreditQuery(string sign)
        {
            List<string> cols = new List<string>();
            // Session id and bill form id go in as string literals with single quotes doubled, so
            // a quote inside them cannot end the literal; a null value becomes the empty literal
            // ''.
            cols.Add("'" + (sessionId ?? string.Empty).Replace("'", "''") + "'");
            cols.Add("'" + (setting.BillFormId ?? string.Empty).Replace("'", "''") + "'");
            cols.Add(Column(setting.BillTypeIdFieldKey, "' '"));
            // Bill id and entry id start as 0 and their positions are kept, because the real
            // column names are only known after BuildSQLFROM has filled SelectTables.
            int billIdIndex = cols.Count; cols.Add("0");
            int entryIdIndex = cols.Count; cols.Add("0");
            cols.Add(Column(setting.SaleOrgIdFieldKey, "0"));
            cols.Add(Column(setting.CustIdFieldKey, "0"));
            cols.Add(Column(setting.DeptIdFieldKey, "0"));
            cols.Add(Column(setting.SalerIdFieldKey, "0"));
            cols.Add(Column(setting.SaleGroupIdFieldKey, "0"));
            cols.Add(Column(setting.CurrencyIdFieldKey, "0"));
            cols.Add(Column(setting.BaseUnitQtyFieldKey, "0"));
            cols.Add(Column(setting.SrcTypeFieldKey, "' '"));
            cols.Add(Column(setting.AmountFieldKey, "0"));
            cols.Add(Column("FDocumentStatus", "' '"));
            // Any sign other than "-", null included, writes '+'.
            cols.Add(sign == "-" ? "'-'" : "'+'");
            cols.Add(Column(setting.MaterialIdFieldKey, "0"));

            // BuildSQLFROM has to run before SQLFrom and SelectTables are read; if it gives no
            // FROM text, the method returns an empty string instead of a SELECT.
            BuildSQLFROM();
            if (string.IsNullOrWhiteSpace(SQLFrom))
                return string.Empty;
            // The table with the lowest Seq is taken as the root, and its primary key fills the
            // bill id column.
            EntityTable root = SelectTables.OrderBy(p => p.Seq).First();
            cols[billIdIndex] = root.PkFullFieldName;
            // The entry table is matched case-insensitively on the setting's EntryEntityKey; with
            // no match, or no entry key name on it, the entry id column stays 0.
            EntityTable entry = SelectTables.FirstOrDefault(p => p.Key != null && p.Key.EqualsIgnoreCase(setting.EntryEntityKey));
            if (entry != null && !string.IsNullOrWhiteSpace(entry.EntryPkFullFieldName))
                cols[entryIdIndex] = entry.EntryPkFullFieldName;

            StringBuilder sb = new StringBuilder();
            sb.Append(" SELECT ").Append(string.Join(",", cols));
            sb.AppendLine(" FROM ").Append(SQLFrom);
            // joinWord makes the first condition open with WHERE and any later one with AND, so a
            // filter alone gives " WHERE (filter)" and both give " WHERE cond" then " AND
            // (filter)".
            string joinWord = " WHERE ";
            if (!string.IsNullOrEmpty(WhereConditionString))
            {
                sb.AppendLine(joinWord + WhereConditionString);
                joinWord = " AND ";
            }
            if (!string.IsNullOrEmpty(FilterClauseString))
                sb.AppendLine(joinWord + "(" + FilterClauseString + ")");
            return sb.ToString();
        }

        /// <summary>
        /// Resolves a field key to its column through GetRealName, or returns the given default
        /// when the key is empty or resolves to nothing; for example, an empty DeptIdFieldKey
        /// yields "0" and an empty SrcTypeFieldKey yields "' '".
        /// </summary>
        private string Column(string key, string blank)
        {
            if (string.IsNullOrWhiteSpace(key))
                return blank;
            string name = GetRealName(key);
            return string.IsNullOrWhiteSpace(name) ? blank : name;
        }
    }
}
