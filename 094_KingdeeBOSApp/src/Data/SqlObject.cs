using System.Collections.Generic;

namespace Kingdee.BOS.App.Data
{
    /// <summary>
    /// One SQL statement with its parameters, for DBUtils.ExecuteBatch.
    /// </summary>
    public class SqlObject
    {
        public SqlObject(string sql, List<SqlParam> paramList)
        {
            this.Sql = sql;
            this.Param = paramList;
        }

        /// <summary>A statement without parameters.</summary>
        public SqlObject(string sql)
            : this(sql, new List<SqlParam>())
        {
        }

        public SqlObject(string sql, SqlParam param)
            : this(sql, new List<SqlParam> { param })
        {
        }

        public string Sql { get; set; }

        public List<SqlParam> Param { get; set; }
    }
}
