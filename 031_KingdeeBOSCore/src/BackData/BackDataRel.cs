/*
 * Holds a data-center archiving plan as a list of BackDataRelEntry items. The constructor starts
 * the list empty, so callers can add entries without first checking for null.
 */
using Kingdee.BOS.Core.BackData;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BackData
{
    /// <summary>
    /// 数据中心归档方案
    /// </summary>
    [Serializable]
    public class BackDataRel
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public BackDataRel()
        {
            this.RelTables = new List<BackDataRelEntry>();
        }

        /// <summary>
        /// 归档方案
        /// </summary>
        public List<BackDataRelEntry> RelTables { get; set; }
    }
}
