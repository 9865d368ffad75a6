using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 预警数据行: one row of alert data, read by field name whatever the source
    /// (a dynamic object of a bill query, or a data row of a report table).
    /// </summary>
    public abstract class WarnRowData
    {
        /// <summary>
        /// [字段]按字段名取值
        /// </summary>
        public abstract object this[string field] { get; }

        /// <summary>
        /// [字段]是否存在该字段
        /// </summary>
        public abstract bool IsExistsField(string field);
    }

    /// <summary>
    /// 基于动态对象的预警数据行
    /// </summary>
    public class WarnRowDynamicObject : WarnRowData
    {
        public DynamicObject DataRow { get; private set; }

        public WarnRowDynamicObject(DynamicObject dataRow)
        {
            this.DataRow = dataRow;
        }

        public override object this[string field]
        {
            get { return this.DataRow[field]; }
        }

        public override bool IsExistsField(string field)
        {
            return this.DataRow != null && this.DataRow.DynamicObjectType.Properties.ContainsKey(field);
        }
    }

    /// <summary>
    /// 基于报表数据行的预警数据行. With a field map, a requested field name is first mapped to
    /// the column that holds it; names not in the map are read as column names.
    /// </summary>
    public class WarnRowDataRow : WarnRowData
    {
        private Dictionary<string, string> _mapfields;

        public DataRow DataRow { get; private set; }

        public WarnRowDataRow(DataRow dataRow)
        {
            this.DataRow = dataRow;
        }

        public WarnRowDataRow(DataRow dataRow, Dictionary<string, string> mapfields)
            : this(dataRow)
        {
            this._mapfields = mapfields;
        }

        private string GetColumnName(string field)
        {
            string column;
            if (this._mapfields != null && field != null && this._mapfields.TryGetValue(field, out column))
            {
                return column;
            }
            return field;
        }

        public override object this[string field]
        {
            get { return this.DataRow[this.GetColumnName(field)]; }
        }

        public override bool IsExistsField(string field)
        {
            return this.DataRow != null && this.DataRow.Table.Columns.Contains(this.GetColumnName(field));
        }
    }
}
