/*
 * Formats decimal values for display using the field's scale, region settings and an optional
 * custom display format. When a control object is in the context, a scale and a currency symbol
 * can also come from that object. The value is parsed as a decimal, zero may be blanked, and a
 * DecimalDispalyConvertor produces the text. Subclasses choose which control-object property
 * supplies the scale through ControlFieldPrecisionKey.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 小数字段值格式化器
    /// </summary>
    public class DecimalFieldValueFormatter : AbstractFieldValueFormatter
    {
        /// <summary>
        /// 取消使用字段精度配置显示精度, 是否使用真实的数值精度显示
        /// </summary>
        public virtual bool DisplayByReallyPrecision { get; set; }

        /// <summary>
        /// 控制字段的精度属性名称
        /// </summary>
        public virtual string ControlFieldPrecisionKey { get; private set; }
        /// <summary>
        /// 构造方法
        /// </summary>
        public DecimalFieldValueFormatter()
        {
            this.DisplayByReallyPrecision = false;
        }

        /// <summary>
        /// 获取字段值的显示格式化的值
        /// </summary>
        /// <param name="formatterContext">字段值格式化上下文</param>
        /// <param name="val">输出参数, 返回字段值或其对应的显示值</param>
        /// <returns>返回格式化是否成功</returns>
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val)
        {
            val = formatterContext.Value;
            if (val == null)
            {
                return false;
            }

            var field = formatterContext.Field as DecimalField;
            if (field == null)
            {
                return false;
            }

            // The formatter's own flag takes precedence when true; otherwise the field's setting
            // decides.
            var displayByReallyPrecision = this.DisplayByReallyPrecision;
            if (!displayByReallyPrecision)
            {
                displayByReallyPrecision = field.DisplayByReallyPrecision;
            }

            var fieldAppearance = formatterContext.FieldAppearance;
            var dispalyFormat = string.Empty;
            // A custom format string is used only for fields that don't follow region settings.
            // Region-based fields get the context's Region instead, so the two never combine.
            if (!field.IsUseRegion && fieldAppearance != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldAppearance.DisplayFormatString))
            {
                dispalyFormat = fieldAppearance.DisplayFormatString;
            }

            var arg = val.ToString();
            decimal value = 0;
            // Text that is not a decimal fails with val set to its string form, though
            // GetFormatValue then returns the original value.
            if(!decimal.TryParse(arg, out value))
            {
                val = arg;
                return false;
            }

            // When the field hides zeros, zero is shown as an empty string, and this counts as
            // success.
            if (!field.IsZeroShow() && value == 0)
            {
                val = string.Empty;
                return true;
            }

            var decimalDispalyConvertor = new DecimalDispalyConvertor();
            var controlDecimalObj = formatterContext.ControlRefData;
            // Without a control field or control object, the field's own scale is used and no
            // currency symbol is added.
            if (field.ControlField == null || controlDecimalObj == null)
            {
                decimalDispalyConvertor.Scale = field.FieldScale;
                decimalDispalyConvertor.Region = field.IsUseRegion ? formatterContext.Region : null;
                decimalDispalyConvertor.DispalyFormat = dispalyFormat;
                decimalDispalyConvertor.DisplayByReallyPrecision = displayByReallyPrecision;
                val = decimalDispalyConvertor.Convert(value);
                return true;
            }

            var scale = field.FieldScale;
            var number = 10;
            // Example: with FieldScale 2, a ControlFieldPrecisionKey of "AmountDigits" and a
            // control-object value of 4, the scale is 4. A missing key or a non-integer value
            // keeps 2.
            if (!StringUtils.IsEmpty(this.ControlFieldPrecisionKey) && int.TryParse(Convert.ToString(controlDecimalObj[this.ControlFieldPrecisionKey]), out number))
            {
                scale = number;
            }

            decimalDispalyConvertor.Scale = scale;
            decimalDispalyConvertor.Region = field.IsUseRegion ? formatterContext.Region : null;
            decimalDispalyConvertor.DispalyFormat = dispalyFormat;
            decimalDispalyConvertor.DisplayByReallyPrecision = displayByReallyPrecision;
            val = decimalDispalyConvertor.Convert(value);

            // A currency symbol is added only when no custom display format is in use.
            if (!StringUtils.IsEmpty(dispalyFormat))
            {
                return true;
            }

            AmountSymbolConvertor amountSymbolConvertor = this.CreateAmountSymbolConvertor(controlDecimalObj);
            if (amountSymbolConvertor == null)
            {
                return true;
            }

            val = amountSymbolConvertor.Convert(val as string);
            return true;
        }

        /// <summary>
        /// Returns a convertor only when the control object has both Sysmbol and IsShowCSymbol, and
        /// IsShowCSymbol holds boolean true. FormatOrder is read when present; otherwise it stays
        /// empty and the symbol goes in front.
        /// </summary>
        private AmountSymbolConvertor CreateAmountSymbolConvertor(DynamicObject controlDecimalObj)
        {
            if (controlDecimalObj == null)
            {
                return null;
            }
            var sysmbol = string.Empty;
            var isNeedAmountSymbol = false;
            var formatOrder = string.Empty;
            if (DynamicObjectUtils.Contains(controlDecimalObj, "Sysmbol") && DynamicObjectUtils.Contains(controlDecimalObj, "IsShowCSymbol") && controlDecimalObj["IsShowCSymbol"].Equals(true))
            {
                sysmbol = Convert.ToString(controlDecimalObj["Sysmbol"]);
                isNeedAmountSymbol = true;
                if (DynamicObjectUtils.Contains(controlDecimalObj, "FormatOrder") && controlDecimalObj["FormatOrder"] != null)
                {
                    formatOrder = controlDecimalObj["FormatOrder"].ToString();
                }
            }

            if (!isNeedAmountSymbol)
            {
                return null;
            }

            return new AmountSymbolConvertor()
            {
                Sysmbol = sysmbol,
                FormatOrder = formatOrder
            };
        }
    }
}
