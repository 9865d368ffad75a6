/*
 * Wraps a DataTable as warning data so code written against WarnObjectDataCollection can read its
 * rows, fields and count. Each DataRow is wrapped as a WarnRowDataRow, passing the field map when
 * one with entries is set. Fields are the table's column names, and Count comes straight from the
 * table.
 */
using System.Data;
using System.Collections.Generic;
using System.Collections;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// NDataTable数据集合
    /// </summary>
    public class WarnDataTable : WarnObjectDataCollection
    {
        public override WarnDataType WarnDataType
        {
            get
            {
                return WarnDataType.ReportTable;
            }
        }
        /// <summary>
        /// NDataTable类型
        /// </summary>
        public DataTable DataTable { get; private set; }

        public override object DataCollection
        {
            get { return DataTable; }
        }
        private List<WarnRowData> _rows;
        /// <summary>
        /// 映射关系
        /// </summary>
        private Dictionary<string,string> _mapfields;
        /// <summary>
        /// The map is read when rows are wrapped, so one set after the rows are cached has no
        /// effect on them.
        /// </summary>
        public Dictionary<string,string> Mapfields
        {
          get { return _mapfields; }
          set { _mapfields = value; }
        }
        /// <summary>
        /// Rows are wrapped lazily. CreateRows builds the list as the caller enumerates and keeps it
        /// in _rows once enumeration completes; later reads return that list.
        /// </summary>
        public override IEnumerable<WarnRowData> Rows
        {
            get
            {
                if (_rows != null)
                {
                    return _rows;
                }
                return CreateRows();

            }
        }

        /// <summary>
        /// An iterator: nothing runs until it is enumerated, and stopping early, e.g. with First(),
        /// leaves _rows null so the next read wraps the rows again as new objects.
        /// </summary>
        private IEnumerable<WarnRowData> CreateRows()
        {
            List<WarnRowData> rows = new List<WarnRowData>();
            foreach (DataRow row in DataTable.Rows)
            {
                WarnRowDataRow warnRowDataRow;
                // An empty map counts as none, so both null and zero entries use the plain
                // wrapper.
                if (Mapfields != null && Mapfields.Count>0)
                {
                    warnRowDataRow = new WarnRowDataRow(row, Mapfields);
                }
                else
                {
                    warnRowDataRow = new WarnRowDataRow(row);
                }
                rows.Add(warnRowDataRow);
                yield return warnRowDataRow;
            }
            _rows = rows;
        }
        
        /// <summary>
        /// Acts like the Rows getter: the cached list if one full pass has finished, otherwise a
        /// new lazy enumeration.
        /// </summary>
        public override IEnumerable<WarnRowData> GetRows()
        {
            if (_rows != null)
            {
                return _rows;
            }
            return CreateRows();
        }
        public override int Count
        {
            get
            {
                // Counts the table directly, so it neither builds nor needs the cached rows.
                return DataTable.Rows.Count;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="data"></param>
        public WarnDataTable(DataTable data)
        {
            DataTable = data;
        }
        public WarnDataTable(DataTable data, Dictionary<string, string> mapfield)
        {
            DataTable = data;
            this.Mapfields = mapfield;
        }
        public override bool IsExistsField(string field)
        {
            return DataTable.Columns.Contains(field);
        }
        public override List<string> GetFields()
        {
            List<string> list = new List<string>();
            foreach (DataColumn col in DataTable.Columns)
            {
                list.Add(col.ColumnName);
            }
            return list;
        }
    }
}
