/*
 * Carries the inputs for building a select-entity join query: form and entity keys, a filter
 * clause, extra join tables, SQL parameters and query builder options.
 */
using Kingdee.BOS.Core.SqlBuilder;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BusinessFlow.ServiceArgs
{
    /// <summary>
    /// BOS界面选式单据体的参数
    /// </summary>
    public class BuildSelectEntityJoinTableArgs
    {
        /// <summary>
        /// Both lists start empty and have private setters, so callers add to them rather than
        /// replace them.
        /// </summary>
        public BuildSelectEntityJoinTableArgs(string formId, string selectEntityKey)
        {
            FormId = formId;
            SelectEntityKey = selectEntityKey;
            ExtJoinTables = new List<ExtJoinTableDescription>();
            SqlParams = new List<SqlParam>();
        }

        public string FormId { get; set; }
        public string SelectEntityKey { get; set; }

        public string FilterClauseWihtKey { get; set; }

        public List<ExtJoinTableDescription> ExtJoinTables { get; private set; }

        public List<SqlParam> SqlParams { get; private set; }

        public QueryBuilderParemeter QueryParameter { get; set; }
    }
}
