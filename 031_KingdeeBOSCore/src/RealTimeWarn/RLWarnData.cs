/*
 * Gives real-time warning code one way to read the fields of a row, whether the row is an ADO.NET
 * DataRow or a DynamicObject. Set stores an override in a per-instance dictionary and leaves the
 * row unchanged. Each subclass Get checks that dictionary first and falls back to the row, so a
 * set value shadows the stored one. Each instance gets a fresh Guid string when built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.RealTimeWarn
{
    public abstract class RLWarnData
    {
        public RLWarnData()
        {
            this.Guid = System.Guid.NewGuid().ToString();
            // Keys ignore case, so Set("FQty", ...) followed by Get("fqty") finds the same
            // override.
            this._updateKeyValues = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);
        }

        public string Guid
        {
            get;
            set;
        }

        public abstract object Row
        {
            get;
        }
        public virtual object this[int index]
        {
            get
            {
                return this.Get(index);
            }
        }

        public virtual object this[string field]
        {
            get
            {
                return this.Get(field);
            }
        }

        public abstract object Get(int index);

        public abstract object Get(string field);

        /// <summary>
        /// The name is not checked against the row, so an override can be stored for a field the
        /// row lacks.
        /// </summary>
        public virtual void Set(string field, object val)
        {
            this._updateKeyValues[field] = val;
        }

        public abstract bool IsExistsField(string field);

        public abstract System.Collections.Generic.List<string> GetFields();

        protected bool TryGetUpdateValue(string field, out object val)
        {
            return this._updateKeyValues.TryGetValue(field, out val);
        }

        /// <summary>
        /// Existence is judged from the row, not the override dictionary. A value set for a missing
        /// field is therefore not returned here, though Get(string) returns it.
        /// </summary>
        public virtual bool TryGetValue(string field, out object val)
        {
            val = null;
            bool result;
            if (this.IsExistsField(field))
            {
                val = this.Get(field);
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        private Dictionary<string, object> _updateKeyValues;
    }

    public class RLWarnDataTableRow : RLWarnData
    {
        public DataRow DataRow { get; private set; }
        
        public override object Row
        {
            get
            {
                return this.DataRow;
            }
        }
        public RLWarnDataTableRow(DataRow dataRow)
        {
            this.DataRow = dataRow;
        }
              
        public override object this[int index]
        {
            get
            {
                return this.Get(index);
            }
        }
        public override object this[string field]
        {
            get
            {
                return this.Get(field);
            }
        }

        /// <summary>
        /// The index is turned into a column name so that overrides also apply to reads by
        /// position. Example: with columns FID and FQty, Set("fqty", 5) makes Get(1) return 5.
        /// </summary>
        public override object Get(int index)
        {
            string field = this.DataRow.Table.Columns[index].ColumnName;
            object val = null;
            if (this.TryGetUpdateValue(field, out val))
            {
                return val;
            }
            return this.DataRow[index];
        }

        public override object Get(string field)
        {
            object val = null;
            if (this.TryGetUpdateValue(field, out val))
            {
                return val;
            }
            // DataRow's string indexer throws if the table has no such column.
            return this.DataRow[field];
        }

        public override bool IsExistsField(string field)
        {
            return this.DataRow.Table.Columns.Contains(field);
        }

        public override List<string> GetFields()
        {
            List<string> fields = new List<string>();
            // Names come back in column order, which matches the positions Get(int) uses.
            foreach (DataColumn column in DataRow.Table.Columns)
            {
                fields.Add(column.ColumnName);
            }
            return fields;
        }
    }

    public class RLWarnDynamicObject : RLWarnData
    {
        public DynamicObject DataRow { get; private set; }
        /// <summary>
        /// Field-name cache, filled only when the object's type has no Properties; see GetFields.
        /// </summary>
        private List<string> _fileds;

        public override object Row
        {
            get
            {
                return this.DataRow;
            }
        }
        public RLWarnDynamicObject(DynamicObject dataRow)
        {
            this.DataRow = dataRow;
        }

        public override object this[int index]
        {
            get
            {
                return this.Get(index);
            }
        }
        public override object this[string field]
        {
            get
            {
                return this.Get(field);
            }
        }

        public override object Get(int index)
        {
            // The name at this position in GetFields is used to find an override. Without one, the
            // object is read by the same index.
            string field = this.GetFields()[index];
            object val = null;
            if (this.TryGetUpdateValue(field, out val))
            {
                return val;
            }
            return this.DataRow[index];
        }

        public override object Get(string field)
        {
            object val = null;
            if (this.TryGetUpdateValue(field, out val))
            {
                return val;
            }
            return this.DataRow[field];
        }

        public override bool IsExistsField(string field)
        {
            // With no Properties the field list is empty, so this fallback scan returns false for
            // every name.
            if (this.DataRow.DynamicObjectType.Properties != null)
            {
                return this.DataRow.DynamicObjectType.Properties.ContainsKey(field);
            }

            var fields = GetFields();
            return fields.Any(c => c.Equals(field, StringComparison.OrdinalIgnoreCase));
        }

        public override List<string> GetFields()
        {
            if (_fileds == null)
            {
                List<string> fields = new List<string>();
                if (DataRow.DynamicObjectType.Properties != null)
                {
                    foreach (var property in DataRow.DynamicObjectType.Properties)
                    {
                        fields.Add(property.Name);
                    }
                    // When Properties exist, a new list is built and returned on every call
                    // without setting _fileds, so each Get(int) builds it again.
                    return fields;
                }
                // Reached only when Properties is null, so the cached list is empty.
                _fileds = fields;
            }

            return _fileds;
        }
    }
}
