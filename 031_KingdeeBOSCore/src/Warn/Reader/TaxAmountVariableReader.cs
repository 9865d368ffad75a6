/*
 * Produces the display text for a tax-inclusive amount. It finds the value in the row under the
 * form field's key, falls back to the field's property name, and then formats it. Quantity fields
 * are rounded to the precision read from their controlling unit base-data field, and all other
 * fields use the inherited display formatter. The precision comes from BaseFieldVariableReader's
 * reference lookup, and the number formatting comes from WarnFormatterUtil.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.Warn.Reader
{
    /// <summary>
    /// 含税金额数据处理Reader
    /// </summary>
    public class TaxAmountVariableReader : AbstractVariableReader
    {
        protected override bool TryGetDisplay(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            val = null;
            // The key is tried first, so when the row holds both columns the property-name column
            // is ignored.
            if (warnRowData.IsExistsField(wsField.FormField.Key))
            {
                val = warnRowData[wsField.FormField.Key];
            }
            else if (warnRowData.IsExistsField(wsField.FormField.PropertyName))
            {
                val = warnRowData[wsField.FormField.PropertyName];                
            }
            if (val != null)
            {
                QtyField qtyField = wsField.FormField as QtyField;
                if (qtyField == null)
                {
                    val = GetFormatDisplayValue(wsField, val);
                }
                else
                {
                    BaseDataField unitField = qtyField.ControlField as BaseDataField;
                    int precision = 2;

                    // 使用情景：税额计算，精度直接用单位数据精度: 19.5604424999
                    if (unitField != null && TryGetPrecision(warnRowData, unitField, out precision))
                    {
                        // The value goes through ToString and is parsed again, which also drops
                        // thousands separators. Example: a raw value of 19.5604424999 with unit
                        // precision 2 becomes "19.56".
                        val = GetFormatValue(val.ToString(), precision);
                    }
                    else
                    {
                        val = GetFormatDisplayValue(wsField, val);
                    }
                }
            }
            return val != null;
        }

        public string GetFormatValue(string value, int precision)
        {
            decimal deciamlValue = 0m;

            // Text that is blank or not a number is returned unchanged.
            if (WarnFormatterUtil.TryParseDecimal(value, out deciamlValue))
            {
                return WarnFormatterUtil.GetFormatValue(deciamlValue, precision);
            }
            return value;
        }

        private bool TryGetPrecision(WarnRowData warnRowData, BaseDataField unitField, out int precision)
        {
            // Defaults to 2 when the unit has no precision or its precision is not an integer; the
            // method reports success in every case.
            precision = 2;
            object val = BaseFieldVariableReader.GetRefObjectValue(warnRowData, unitField, "Precision");
            if (val != null)
            {
                int vPrecision = 0;
                if (int.TryParse(val.ToString(), out vPrecision))
                {
                    precision = vPrecision;
                }
            }
            return true;
        }
    }
}
