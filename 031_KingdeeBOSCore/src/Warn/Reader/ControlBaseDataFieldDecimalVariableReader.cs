/*
 * Formats a decimal row value with a digit count taken from the base-data record that controls the
 * field. Subclasses only name the property that holds that count: AmountDigits, PriceDigits or
 * Precision. TryGetPrecision reads it from the control field's "_Ref" object through
 * BaseFieldVariableReader.GetRefObjectValue, and GetFormatValue applies it with WarnFormatterUtil.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Warn.Message;

namespace Kingdee.BOS.Core.Warn.Reader
{
    /// <summary>
    /// 使用基础资料的精度字段 决定变量精度
    /// </summary>
    public abstract class ControlBaseDataFieldDecimalVariableReader : AbstractVariableReader
    {
        /// <summary>
        /// 精度控制字段key
        /// </summary>
        public abstract string ControlFieldPrecisionKey { get; }


        protected override bool TryGetDisplay(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            // Only the field key column is consulted; when it exists, success is reported even if
            // its value is null.
            if (warnRowData.IsExistsField(wsField.FormField.Key))
            {
                val = warnRowData[wsField.FormField.Key];
                if (val != null)
                {
                    var field = wsField.FormField;
                    if (field == null)
                    {
                        val = base.GetFormatDisplayValue(wsField, val);
                    }
                    else
                    {
                        var control = field.ControlField;
                        var basefield = control as BaseDataField;
                        // Example: a control record whose PriceDigits is "4" makes a price reader
                        // format "12.5" with 4 digits. If the property is missing or not an
                        // integer, 2 is used.
                        var precision = 2;
                        if (basefield != null && TryGetPrecision(warnRowData, basefield, out precision))
                        {
                            val = GetFormatValue(val.ToString(), precision);
                        }
                        else
                        {
                            val = base.GetFormatDisplayValue(wsField, val);
                        }
                    }
                }
                return true;
            }
            val = null;
            return false;
        }

        /// <summary>
        /// Get formatted value
        /// </summary>
        /// <returns></returns>
        public virtual string GetFormatValue(string value, int precision)
        {
            // Text that does not parse as a decimal is returned unchanged.
            decimal output = 0;
            if (WarnFormatterUtil.TryParseDecimal(value, out output))
            {
                return WarnFormatterUtil.GetFormatValue(output, precision);
            }
            return value;
        }

        /// <summary>
        /// Inquire field decimal digits key
        /// </summary>
        /// <param name="warnRowData"></param>
        /// <param name="baseDataField"></param>
        /// <param name="precision"></param>
        /// <returns></returns>
        protected virtual bool TryGetPrecision(WarnRowData warnRowData, BaseDataField baseDataField, out int precision)
        {
            // This returns true whether or not the control record supplied a digit count, so a
            // lookup miss still formats with the default of 2.
            precision = 2;
            var val = BaseFieldVariableReader.GetRefObjectValue(warnRowData, baseDataField, this.ControlFieldPrecisionKey);
            if (val != null)
            {
                int output = 0;
                if (int.TryParse(val.ToString(), out output))
                {
                    precision = output;
                    return true;
                }
            }
            return true;
        }
    }
}
