using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.App.Data
{
    /// <summary>
    /// New ids for a table: each table has its own database sequence (made on first use), so ids increase and are
    /// never handed out twice.
    /// </summary>
    public class SequenceReader
    {
        private readonly Context _ctx;

        public SequenceReader(Context ctx)
        {
            this._ctx = ctx;
        }

        public IEnumerable<T> GetSequence<T>(string tableName, int count)
        {
            if (count <= 0)
            {
                return new T[0];
            }
            string sequence = SequenceName(tableName);
            DBUtils.Execute(this._ctx, "CREATE SEQUENCE IF NOT EXISTS " + sequence);
            List<T> ids = new List<T>(count);
            using (IDataReader reader = DBUtils.ExecuteReader(this._ctx, "SELECT nextval('" + sequence + "') FROM generate_series(1, @count)", new SqlParam("@count", KDDbType.Int32, count)))
            {
                while (reader.Read())
                {
                    ids.Add((T)Convert.ChangeType(reader.GetValue(0), typeof(T)));
                }
            }
            return ids;
        }

        /// <summary>The sequence of a table: Z_ and the table name, letters, digits and _ only (lower case).</summary>
        private static string SequenceName(string tableName)
        {
            StringBuilder name = new StringBuilder("z_");
            foreach (char c in (tableName ?? string.Empty).ToLowerInvariant())
            {
                name.Append(char.IsLetterOrDigit(c) && c < 128 ? c : '_');
            }
            return name.ToString();
        }
    }
}
