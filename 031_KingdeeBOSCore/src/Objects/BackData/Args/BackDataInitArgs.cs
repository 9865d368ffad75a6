using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    /// <summary>
    /// 归档前处理指定表参数
    /// </summary>
    [Serializable]
    public class BackDataInitArgs
    {
        /// <summary>
        /// 归档表
        /// </summary>
        public List<string> Tables { get; set; }

        /// <summary>
        /// 自定义过滤条件
        /// </summary>
        public string CustomFilterString { get; set; }

        /// <summary>
        /// 自定义sql参数列表
        /// </summary>
        public List<SqlParam> CustomSqlParams { get; set; }
    }
}
