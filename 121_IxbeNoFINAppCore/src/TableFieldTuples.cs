// IxbeNo.FIN.App.Core.TableFieldTuples, as 049's FinCloudARService uses it to build
// "INSERT INTO t (Table1Fields) SELECT Table2Fields ...": pairs of a target column and the expression that fills it.
using System.Collections.Generic;

namespace IxbeNo.FIN.App.Core
{
    public class TableFieldTuples
    {
        private readonly List<KeyValuePair<string, string>> _items = new List<KeyValuePair<string, string>>();

        /// <summary>Adds a target column and the select expression for it.</summary>
        public void Add(string table1Field, string table2Field)
        {
            _items.Add(new KeyValuePair<string, string>(table1Field, table2Field));
        }

        /// <summary>The target columns, comma-separated, in the order added.</summary>
        public string Table1Fields
        {
            get { return string.Join(",", _items.ConvertAll(i => i.Key)); }
        }

        /// <summary>The select expressions, comma-separated, in the order added.</summary>
        public string Table2Fields
        {
            get { return string.Join(",", _items.ConvertAll(i => i.Value)); }
        }
    }
}
