using System;

namespace Kingdee.BOS.Core.BackData
{
    /// <summary>
    /// 校验数据中心方案主键返回值
    /// </summary>
    [Serializable]
    public class BackDataCheckPKResult
    {
        /// <summary>
        /// 校验结果
        /// </summary>
        public bool IsExists { get; set; }

        /// <summary>
        /// 已占用方案数据标识
        /// </summary>
        public string BackFormId { get; set; }
    }
}
