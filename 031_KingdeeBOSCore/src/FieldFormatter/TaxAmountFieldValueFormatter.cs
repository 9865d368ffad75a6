/*
 * Formats tax amounts that are quantity fields, using the precision of the unit record referenced
 * through the field's control field. The value is parsed as a decimal and formatted to that
 * precision through WarnFormatterUtil. Other fields, and quantity fields whose control field is
 * not a base data field, fall back to the inherited formatting.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Warn;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 税额字段值格式化
    /// </summary>
    public class TaxAmountFieldValueFormatter : AbstractFieldValueFormatter
    {
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val)
        {
            val = formatterContext.Value;
            if (val == null)
            {
                return false;
            }
            // Only QtyField instances get unit-based precision. Anything else is passed unchanged
            // to the base formatter.
            QtyField qtyField = formatterContext.Field as QtyField;
            if (qtyField == null)
            {
                return base.TryGetDisplayFormatValue(formatterContext, out val);
            }
            BaseDataField unitField = qtyField.ControlField as BaseDataField;
            DynamicObject objRef = formatterContext.BaseDataRefData;
            // Two decimal places is the starting precision, and it stays in use when the unit
            // record gives nothing usable.
            int precision = 2;
            if (unitField != null && TryGetPrecision(objRef, unitField, out precision))
            {
                val = this.GetFormatValue(val.ToString(), precision);
            }
            else
            {
                return base.TryGetDisplayFormatValue(formatterContext, out val);
            }
            return true;
        }
        public string GetFormatValue(string value, int precision)
        {
            decimal deminvalue = new decimal(0);
            // Text that does not parse as a decimal is returned exactly as given.
            if (WarnFormatterUtil.TryParseDecimal(value, out deminvalue))
            {
                return WarnFormatterUtil.GetFormatValue(deminvalue, precision);
            }
            return value;
        }

        /// <summary>
        /// Tries the get precision.
        /// </summary>
        /// <param name="objRef">The object ref.</param>
        /// <param name="unitField">The unit field.</param>
        /// <param name="precision">The precision.</param>
        /// <returns></returns>
        private bool TryGetPrecision(DynamicObject objRef, BaseDataField unitField, out int precision)
        {
            // Always returns true. Precision is the unit's Precision property when that property
            // parses as an int, so "4" gives 4, while a missing value or text such as "4.0" leaves
            // 2.
            precision = 2;
            // The Precision property is read from the unit's referenced record through
            // BaseFieldValueFormatter.GetRefObjectValue.
            object objVal = BaseFieldValueFormatter.GetRefObjectValue(objRef, unitField, "Precision");
            if (objVal != null)
            {
                int precisionNo = 0;
                if (int.TryParse(objVal.ToString(), out precisionNo))
                {
                    precision = precisionNo;
                }
            }
            return true;
        }
    }
}
