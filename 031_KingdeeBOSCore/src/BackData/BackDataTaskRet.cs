/*
 * Carries a date to fill in, together with the key of the query map date field that it applies to.
 */
using System;

namespace Kingdee.BOS.Core.BackData
{
    [Serializable]
    public class BackDataTaskRet
    {
        /// <summary>
        /// 填充的日期
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 设置那个查询Map的日期字段
        /// </summary>
        public string EndDateFieldKey { get; set; }
    }
}
