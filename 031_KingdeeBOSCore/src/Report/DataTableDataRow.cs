/*
 * Wraps one ADO.NET DataRow as a report row: Add writes a value into a named column, the indexer
 * reads one back, and ColumnContains checks the row's table schema so callers can test for a
 * column before indexing.
 */
using Kingdee.BOS.JSON;
using System;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Core.Report
{
	public class DataTableDataRow:IRptDataRow
	{
		DataRow _dr;

		/// <summary>
		/// 构造函数
		/// </summary>
		public DataTableDataRow(DataRow dr)
		{
			_dr = dr;
		}

		/// <summary>
		/// 增加一列
		/// </summary>
		public void Add(string filedName,object value)
		{
			_dr[filedName] = value;
		}

        public virtual object this[string fieldName]
        {
            get
            {
                return _dr[fieldName];
            }
        }

        public virtual bool ColumnContains(string fieldName)
        {
            return _dr.Table.Columns.Contains(fieldName);
        }

    }
}
