/*
 * Changes the default date formatting of DateVariableReader to include the time, as yyyy-MM-dd
 * HH:mm:ss.
 */
using System;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Warn.Message;

namespace Kingdee.BOS.Core.Warn.Reader
{
    public class DateTimeVariableReader : DateVariableReader
    {
        public override string GetFormatDisplayValue(DateTime value, int lcid = 2052)
        {
                return  value.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
