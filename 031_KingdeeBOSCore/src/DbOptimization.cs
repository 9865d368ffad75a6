using System.Collections.Generic;

namespace Kingdee.BOS.Core
{
    /// <summary>
    /// 索引优化列表项
    /// </summary>
    public class DbOptimization
    {
        /// <summary>
        /// 统计信息修复SQL
        /// </summary>
        public List<string> StatisticsSql { get; set; }

        /// <summary>
        /// 索引重建SQL
        /// </summary>
        public List<string> ReindexSql { get; set; }

        /// <summary>
        /// 索引碎片整理SQL
        /// </summary>
        public List<string> FramentReorgnizeSql { get; set; }
    }
}
