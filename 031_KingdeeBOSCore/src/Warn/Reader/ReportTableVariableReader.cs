/*
 * Reads a report row's value by the variable's select-field name and returns the cell as stored,
 * with no formatting, so a display read and a raw read give the same object.
 */
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.Warn.Reader
{
    /// <summary>
    /// 处理报表数据
    /// </summary>
    public class ReportTableVariableReader : AbstractVariableReader
    {
        protected override bool TryGetDisplay(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            if (warnRowData.IsExistsField(wsField.SelectFieldName))
            {
                val = warnRowData[wsField.SelectFieldName];
                return true;
            }
            // A column absent from the row gives null and false.
            val = null;
            return false;
        }

        protected override bool TryGet(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            if (warnRowData.IsExistsField(wsField.SelectFieldName))
            {
                val = warnRowData[wsField.SelectFieldName];
                return true;
            }
            val = null;
            return false;
        }
    }
}
