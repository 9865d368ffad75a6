/*
 * A tree node over one DataRow, linked to its parent and child nodes and tagged with parent and
 * entry keys. It also carries flags for whether the row was added and whether failed data is
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.Core.Import
{
    /// <summary>
    /// 单据分录关联数据行
    /// </summary>
    [Serializable()]
    public class RelateRowData
    {
        public System.Data.DataRow Row { get; set; }

        public List<RelateRowData> ChildRows { get; set; }

        public string ParentKey { get; set; }

        public string EntryKey { get; set; }

        public RelateRowData Parent { get; set; }

        public bool IsAdded { get; set; }

        /// <summary>
        /// 跳过失败的单据(例如,最终只会有1条数据失败导致整张单都失败)
        /// </summary>
        public bool IsSkipFailedData { get; set; }
    }
}
