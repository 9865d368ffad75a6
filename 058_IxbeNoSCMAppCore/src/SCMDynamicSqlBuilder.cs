/*
 * Extends the platform's dynamic SQL builder so that selected fields can be emitted under
 * caller-chosen aliases. BuildSQLSelect walks the selected field keys, and for keys found in
 * SelectFieldKeysAs it asks the field for its select name under that alias.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;

using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core
{
    public class SCMDynamicSqlBuilder : DynamicSqlBuilder
    {
        /// <summary>
        /// The alias map must be non-null by the time SQL is built, because BuildSQLSelect calls
        /// ContainsKey on it.
        /// </summary>
        public SCMDynamicSqlBuilder(Context context, QueryInfo queryInfo,
            SqlBuilderParameter sqlbuilderparameter, Dictionary<string, string> selectFieldKeysAs)
            : base(context, queryInfo, sqlbuilderparameter)
        {
            SelectFieldKeysAs = selectFieldKeysAs;
        }

        /// <summary>
        /// 查询字段(<字段Key， 字段别名>)
        /// </summary>
        public Dictionary<string, string> SelectFieldKeysAs { get; set; }

        protected override void BuildSQLSelect()
        {
            StringBuilder fieldSelect = new StringBuilder();
            StringBuilder fieldAlias = new StringBuilder();
            string tableName = string.Empty;

            // Duplicate keys are emitted once, and keys unknown to the query are skipped.
            // SQLFields keeps the plain field names in the same order, and when no field remains
            // both strings end up empty.
            foreach (var fieldKey in SelectFieldKeys.Distinct())
            {
                var selectField = this.QueryInfo.GetSelectField(fieldKey);
                if (selectField == null) continue;

                tableName = SelectFieldKeysAs.ContainsKey(fieldKey) ? selectField.GetSelectFieldName(SelectFieldKeysAs[fieldKey])
                    : selectField.GetSelectFieldName();
                fieldSelect.Append(tableName).Append(",");
                fieldAlias.Append(selectField.FieldName).Append(",");
            }
            if (fieldSelect.Length > 0)
            {
                fieldSelect.Remove(fieldSelect.Length - 1, 1);
                fieldAlias.Remove(fieldAlias.Length - 1, 1);
            }

            this.SQLSelect = fieldSelect.ToString();
            this.SQLFields = fieldAlias.ToString();
        }
    }
}
