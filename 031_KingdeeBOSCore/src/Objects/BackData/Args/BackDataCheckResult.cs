using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    /// <summary>
    /// 归档条件校验，返回结果集
    /// </summary>
    [Serializable]
    public class BackDataCheckResult
    {
        /// <summary>
        /// 校验集合
        /// </summary>
        public List<BackDataCheckResultItem> CheckItems { get; set; }
    }
}
