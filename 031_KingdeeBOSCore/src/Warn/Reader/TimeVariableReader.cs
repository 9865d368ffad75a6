using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.Warn.Reader
{
    /// <summary>
    /// 时间
    /// </summary>
    public class TimeVariableReader : DateVariableReader
    {
        /// <summary>
        ///     获取格式化值
        /// </summary>
        /// <param name="value">需要格式化的值</param>
        /// <param name="lcid">语系值，默认为 2052</param>
        /// <returns>格式化后的数据</returns>
        public override string GetFormatDisplayValue(DateTime value, int lcid = 2052)
        {
            // Only the time part is shown, in 24-hour form with seconds; the lcid argument is
            // ignored.
            return value.ToString("HH:mm:ss");
        }
    }
}
