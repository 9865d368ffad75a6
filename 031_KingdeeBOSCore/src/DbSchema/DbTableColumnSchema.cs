/*
 * Serializable description of a database table: its name and a list of its column entries.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DbSchema
{
    [Serializable]
    public class DbTableColumnSchema
    {
        public DbTableColumnSchema(string tableName)
        {
            this.TableName = tableName;
            // Columns starts as an empty list so columns can be added right after construction.
            this.Columns = new List<DbTableColumn>();
        }
        /// <value>The name of the table.</value>
        public string TableName { get; set; }
        public List<DbTableColumn> Columns { get; set; }
    }

}
