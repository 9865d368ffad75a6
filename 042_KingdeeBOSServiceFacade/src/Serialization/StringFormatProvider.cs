/*
 * Supplies invariant-culture number and date formats for turning message text into values, so
 * parsing never depends on the machine's regional settings.
 */
using System;
using System.Globalization;

namespace Kingdee.BOS.ServiceFacade
{
    /// <summary>
    /// 报文文本转换为值时的格式：与区域无关
    /// </summary>
    public class StringFormatProvider : IFormatProvider
    {
        public object GetFormat(Type formatType)
        {
            return CultureInfo.InvariantCulture.GetFormat(formatType);
        }
    }
}
