/*
 * Describes where a mobile table or chart gets its rows: the query text, its SQL type, whether it
 * is a stored procedure, the keyword parameters and the grid fields. Clone copies the whole source
 * through ObjectUtils.CreateCopy.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Report
{
    /// <summary>
    /// 表格/图表的SQL数据源：取值SQL、关键词（参数）与字段集
    /// </summary>
    [Serializable]
    public class TableSQLDataSource : ICloneable, ITableFieldDataSource
    {
        /// <summary>
        /// A new source starts with empty lists, empty SQL and SQLType 1, so none of them is null.
        /// </summary>
        public TableSQLDataSource()
        {
            FieldList = new List<GridField>();
            KeyWordList = new List<KeyWordField>();
            SQL = "";
            SQLType = 1;
        }

        [SimpleProperty]
        [DefaultValue("")]
        public string SQL { get; set; }

        [SimpleProperty]
        public int SQLType { get; set; }

        [CollectionProperty]
        public List<GridField> FieldList { get; private set; }

        [CollectionProperty]
        public List<KeyWordField> KeyWordList { get; set; }

        [SimpleProperty]
        [DefaultValue(false)]
        public bool IsStoredProc { get; set; }

        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }
    }
}
