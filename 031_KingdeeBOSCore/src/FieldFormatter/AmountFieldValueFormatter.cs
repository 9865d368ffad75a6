/*
 * Formats amounts like any decimal field, except that the display scale comes from the control
 * object's AmountDigits property.
 */
namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 金额字段值格式化器
    /// </summary>
    public class AmountFieldValueFormatter : DecimalFieldValueFormatter
    {
        /// <summary>
        /// 控制字段的精度属性名称
        /// </summary>
        public override string ControlFieldPrecisionKey
        {
            get
            {
                return "AmountDigits";
            }
        }
    }
}
