using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BackData
{
    /// <summary>
    /// 归档条件校验返回参数
    /// </summary>
    [Serializable]
    public class BackDataCheckTimeResult
    {
        /// <summary>
        /// Key:formId, Value:线程Id
        /// </summary>
        public Dictionary<string, long> FormDatas { get; set; }
    }
}
