/*
 * Runs the ORM's reads and batched writes against the data centre of the Context given at
 * construction, passing each call straight on to DBUtils.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.App.Data;

namespace Kingdee.BOS.Orm.Drivers
{
    /// <summary>The database driver of the application server: the data centre of the Context, through DBUtils.</summary>
    public class OLEDbDriver : IDbDriver
    {
        public OLEDbDriver(Context ctx)
        {
            this.Context = ctx;
        }

        public Context Context { get; private set; }

        public IDataReader ExecuteReader(string sql, IEnumerable<SqlParam> parameters)
        {
            return DBUtils.ExecuteReader(this.Context, sql, parameters);
        }

        public int ExecuteBatch(IList<KeyValuePair<string, List<SqlParam>>> statements)
        {
            // Null or empty input returns 0 without reaching the database.
            if (statements == null || statements.Count == 0)
            {
                return 0;
            }
            // Each pair's key is the SQL text and its value is the parameter list for that
            // statement.
            return DBUtils.ExecuteBatch(this.Context, statements.Select(s => new SqlObject(s.Key, s.Value)).ToList());
        }
    }
}
