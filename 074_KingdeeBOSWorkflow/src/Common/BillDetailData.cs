/*
 * Turns a decimal field's raw string value into display text for one form row. The public entry
 * resolves the field to a DecimalField, either directly or through a base-property field's source
 * field. It then hands the field to a private overload that reads the row's control data
 * (currency, price or unit) to get the scale and the currency symbol. That overload chooses
 * between region-based formatting through the model's context and plain numeric-format-string
 * formatting, then attaches the symbol. Any exception on the public path falls back to returning
 * the input text unchanged.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Workflow.Common
{
    /// <summary>
    /// BillDetailData数据单元格操作
    /// </summary>
    [Serializable]
    public class BillDetailData
    {
        public static string GetDecimalFormatString(IDynamicFormModel model, Field field, string fieldValue, int row, DecimalFieldAppearance appearance)
        {
            // Any exception while formatting is swallowed, so the caller always gets back at least
            // the original text.
            try
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldValue))
                {
                    return fieldValue;
                }
                DecimalField decimalField = field as DecimalField;
                if (decimalField != null)
                {
                    fieldValue = GetDecimalFormatString(model, decimalField, fieldValue, row, appearance);
                    return fieldValue;
                }
                // A base-property field shows a value taken from another field, so its SourceField
                // decides whether decimal formatting applies; every other field type passes
                // through untouched.
                if (field is BasePropertyField)
                {
                    BasePropertyField basePropertyField = (BasePropertyField)field;
                    decimalField = (basePropertyField.SourceField as DecimalField);
                    if (decimalField != null)
                    {
                        fieldValue = GetDecimalFormatString(model, decimalField, fieldValue, row, appearance);
                        return fieldValue;
                    }
                }
                return fieldValue;
            }
            catch
            {
                return fieldValue;
            }
        }

        private static string GetDecimalFormatString(IDynamicFormModel model, DecimalField decimalField, string fieldValue, int row, DecimalFieldAppearance appearance)
        {
            if (decimalField == null)
            {
                return fieldValue;
            }
            // Integer fields and fields marked DisplayByReallyPrecision later have their formatted
            // text passed through FieldFormatterUtil.GetNoZeroString.
            bool displayByReallyPrecision = decimalField is IntegerField || decimalField.DisplayByReallyPrecision;
            string displayFormatString = string.Empty;
            // The appearance's custom display format is used only for fields that do not use
            // regional formatting, and a non-empty format also stops the currency symbol from
            // being added further down.
            if (appearance != null && !decimalField.IsUseRegion && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(appearance.DisplayFormatString))
            {
                displayFormatString = appearance.DisplayFormatString;
            }
            decimal num;
            // Without a model there is no control data or context, and non-numeric text cannot be
            // scaled, so both cases go to the plain string formatter with the field's own scale.
            if (model == null || !decimal.TryParse(fieldValue, out num))
            {
                return GetDecimalFormatString(fieldValue, decimalField.FieldScale, displayFormatString, displayByReallyPrecision);
            }
            // A zero value on a field configured not to show zeros becomes an empty cell.
            if (!decimalField.IsZeroShow() && num == 0m)
            {
                return string.Empty;
            }
            // With no control field or control entity, both the scale and the formatting mode come
            // from the decimal field itself.
            if (decimalField.ControlField == null || decimalField.ControlField.Entity == null)
            {
                return GetDecimalFormatString(model, decimalField, fieldValue, displayFormatString, displayByReallyPrecision, num);
            }
            DynamicObject dynamicObject;
            // Header and sub-header values exist once per form, so they are read without the row
            // index; entry fields are read at the given row.
            if (decimalField.ControlField.Entity is HeadEntity || decimalField.ControlField.Entity is SubHeadEntity)
            {
                dynamicObject = (model.GetValue(decimalField.ControlField) as DynamicObject);
            }
            else
            {
                dynamicObject = (model.GetValue(decimalField.ControlField, row) as DynamicObject);
            }
            if (dynamicObject == null)
            {
                return GetDecimalFormatString(model, decimalField, fieldValue, displayFormatString, displayByReallyPrecision, num);
            }
            // The control object can override the field's scale: AmountDigits for amount fields,
            // PriceDigits for price fields, and Precision when the control field is a unit. If the
            // stored value does not parse, int.TryParse leaves fieldScale at 0, which the string
            // formatter then treats as its ten-decimal default.
            int fieldScale = decimalField.FieldScale;
            if (decimalField is AmountField && DynamicObjectUtils.Contains(dynamicObject, "AmountDigits"))
            {
                int.TryParse(Convert.ToString(dynamicObject["AmountDigits"]), out fieldScale);
            }
            else if (decimalField is PriceField && DynamicObjectUtils.Contains(dynamicObject, "PriceDigits"))
            {
                int.TryParse(Convert.ToString(dynamicObject["PriceDigits"]), out fieldScale);
            }
            else if (decimalField.ControlField is UnitField && DynamicObjectUtils.Contains(dynamicObject, "Precision"))
            {
                int.TryParse(Convert.ToString(dynamicObject["Precision"]), out fieldScale);
            }
            string symbol = string.Empty;
            bool displaySymbol = false;
            string symbolPostion = string.Empty;
            // A symbol is used only when the control object has both Sysmbol and IsShowCSymbol and
            // the flag equals boolean true; FormatOrder is read as text for the position check
            // below.
            if (DynamicObjectUtils.Contains(dynamicObject, "Sysmbol") && DynamicObjectUtils.Contains(dynamicObject, "IsShowCSymbol") && dynamicObject["IsShowCSymbol"].Equals(true))
            {
                symbol = Convert.ToString(dynamicObject["Sysmbol"]);
                displaySymbol = true;
                if (DynamicObjectUtils.Contains(dynamicObject, "FormatOrder") && dynamicObject["FormatOrder"] != null)
                {
                    symbolPostion = dynamicObject["FormatOrder"].ToString();
                }
            }
            fieldValue = (decimalField.IsUseRegion ? GetDecimalFormatString(num, model.Context, fieldScale, displayByReallyPrecision) : GetDecimalFormatString(fieldValue, fieldScale, displayFormatString, displayByReallyPrecision));
            if (!displaySymbol || string.IsNullOrWhiteSpace(symbol) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(displayFormatString))
            {
                return fieldValue;
            }
            // A FormatOrder of "2" puts the symbol after the number; any other value, including
            // empty, puts it in front, so symbol "$" with "1,234.50" gives "$1,234.50".
            if (symbolPostion == "2")
            {
                fieldValue += symbol;
                return fieldValue;
            }
            fieldValue = symbol + fieldValue;
            return fieldValue;
        }

        /// <summary>
        /// Used when no control data is available: fields using regional formatting go through the
        /// context region with the field scale, and the others go to the plain string formatter.
        /// </summary>
        private static string GetDecimalFormatString(IDynamicFormModel model, DecimalField decimalField, string fieldValue, string displayFormatString, bool displayByReallyPrecision, decimal decVal)
        {
            if (!decimalField.IsUseRegion)
            {
                return GetDecimalFormatString(fieldValue, decimalField.FieldScale, displayFormatString, displayByReallyPrecision);
            }
            return GetDecimalFormatString(decVal, model.Context, decimalField.FieldScale, displayByReallyPrecision);
        }

        private static string GetDecimalFormatString(decimal decVal, Context context, int digits, bool displayByReallyPrecision)
        {
            string returnValue;
            // NumberFormatArgs carries the context's region and the digit count into
            // FieldFormatterUtil; without a context the decimal's default ToString is used.
            if (context != null)
            {
                NumberFormatArgs formatArgs = new NumberFormatArgs(context.Region, digits);
                returnValue = FieldFormatterUtil.GetDecimalFormatString(decVal, formatArgs);
            }
            else
            {
                returnValue = decVal.ToString();
            }
            if (displayByReallyPrecision)
            {
                returnValue = FieldFormatterUtil.GetNoZeroString(returnValue);
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the primary key of the object referenced under the field's dynamic property name
        /// in data. It returns null when any input is missing, the property is absent, or the value
        /// is not a DynamicObject; errors are logged and also give null.
        /// </summary>
        private static object GetDynamicObjectFieldPkValue(DynamicObject data, Field field)
        {
            try
            {
                if (field != null && data != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.Key) && field.DynamicProperty != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.DynamicProperty.Name) && DynamicObjectUtils.Contains(data, field.DynamicProperty.Name))
                {
                    DynamicObject refData = data[field.DynamicProperty.Name] as DynamicObject;
                    if (refData != null)
                    {
                        return OrmUtils.GetPrimaryKeyValue(refData, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("BOS Mobile Html5", ex.Message, ex);
            }
            return null;
        }

        private static string GetDecimalFormatString(string fieldValue, int fieldScale = 10, string displayFormart = "", bool displayByReallyPrecision = false)
        {
            decimal decVal;
            if (!decimal.TryParse(fieldValue, out decVal))
            {
                return fieldValue;
            }
            // A scale of zero or below keeps the N10 pattern. For example, scale 2 turns 1234.5
            // into "1,234.50", with separators following the current culture, while scale 0 gives
            // ten decimals.
            string format = "{0:N10}";
            if (fieldScale > 0)
            {
                format = "{0:N" + fieldScale + "}";
            }
            fieldValue = string.Format(format, decVal);
            // A custom display format is applied to the re-parsed, already rounded text, so with
            // scale 2 and input 1.23456 the format sees 1.23; re-parsing accepts the group
            // separators because decimal.TryParse allows thousands by default.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(displayFormart))
            {
                if (decimal.TryParse(fieldValue, out decVal))
                {
                    fieldValue = decVal.ToString(displayFormart);
                }
            }
            else if (displayByReallyPrecision)
            {
                fieldValue = FieldFormatterUtil.GetNoZeroString(fieldValue);
            }
            return fieldValue;
        }

        /// <summary>
        /// Maps null and zero alike to "0"; other values use the decimal's default ToString, so
        /// trailing zeros carried in its scale are kept.
        /// </summary>
        private static string ConvertSummaryValue(decimal? value)
        {
            if (value == null || value.Value == 0m)
            {
                return "0";
            }
            return value.Value.ToString();
        }
    }
}
