/*
 * Keeps the date formatting rules but makes every fallback to GetFormatDisplayValue include the
 * time of day, as yyyy-MM-dd HH:mm:ss.
 */
using System;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.FieldFormatter
{
	public class DateTimeFieldValueFormatter : DateFieldValueFormatter
	{
        public override string GetFormatDisplayValue(DateTime value)
        {
            return value.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
