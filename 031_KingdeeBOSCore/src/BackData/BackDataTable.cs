/*
 * Names the archive database by its identifier, and the table in it that receives archived rows.
 */
using System;

namespace Kingdee.BOS.Core.BackData
{
    [System.Serializable]
    public class BackDataTable
    {
        /// <summary>
        /// 归档库数据库标识
        /// </summary>
        public string DBId { get; set; }

        /// <summary>
        /// 归档表地址
        /// </summary>
        public string BackTableName { get; set; }
    }
}
