using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.Orm.Drivers
{
    /// <summary>
    /// The database a data manager reads and writes: a reader over one query, and a batch of statements run in one
    /// transaction. (The application server's OLEDbDriver runs them on the data centre of a Context.)
    /// </summary>
    public interface IDbDriver
    {
        Context Context { get; }

        /// <summary>The reader owns its connection: disposing it closes the connection.</summary>
        IDataReader ExecuteReader(string sql, IEnumerable<SqlParam> parameters);

        /// <summary>The statements in order, each with its parameters, in one transaction; the rows affected, added up.</summary>
        int ExecuteBatch(IList<KeyValuePair<string, List<SqlParam>>> statements);
    }
}
