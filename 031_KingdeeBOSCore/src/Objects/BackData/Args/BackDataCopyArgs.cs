using Kingdee.BOS.Core.BackData;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    /// <summary>
    /// 归档拷贝参数
    /// </summary>
    [Serializable]
    public class BackDataCopyArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public BackDataCopyArgs()
        {
            // SuccessPkIds starts out empty. SuccessUnionPkIds is left null.
            this.SuccessPkIds = new List<string>();
        }

        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 表归档配置
        /// </summary>
        public BackDataRelEntry BackDataRelEntry { get; set; }

        /// <summary>
        /// 主键集合
        /// </summary>
        public string[] PkIds { get; set; }

        /// <summary>
        /// 归档成功的主键集合
        /// </summary>
        public List<string> SuccessPkIds { get; set; }

        /// <summary>
        /// Composite-key successes: one inner list of key values for each row.
        /// </summary>
        public List<List<string>> SuccessUnionPkIds { get; set; }
    }
}
