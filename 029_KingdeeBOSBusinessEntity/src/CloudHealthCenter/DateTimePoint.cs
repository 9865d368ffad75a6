using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// 时间点数值
    /// </summary>
    [Serializable]
    public class DateTimePoint<T>
    {
        /// <summary>
        /// 值
        /// </summary>
        public T Value { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime DateTime { get; set; }
    }
}
