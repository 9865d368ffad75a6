using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// SQL报表数据源: the report's columns and the keywords of its SQL text. Both lists start
    /// empty.
    /// </summary>
    [Serializable]
    public class SQLDataSource
    {
        public SQLDataSource()
        {
            this.FieldList = new List<RptFilterGridField>();
            this.KeyWordList = new List<RptKeyWordField>();
        }

        [CollectionProperty]
        public List<RptFilterGridField> FieldList { get; private set; }

        [CollectionProperty]
        public List<RptKeyWordField> KeyWordList { get; set; }
    }
}
