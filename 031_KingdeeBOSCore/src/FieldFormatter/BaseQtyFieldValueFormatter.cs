/*
 * Formats base quantities like any decimal field, except that the display scale comes from the
 * control object's Precision property.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 辅助属性基本数量字段值格式化器
    /// </summary>
    public class BaseQtyFieldValueFormatter : DecimalFieldValueFormatter
    {
        /// <summary>
        /// 控制字段的精度属性名称
        /// </summary>
        public override string ControlFieldPrecisionKey
        {
            get
            {
                return "Precision";
            }
        }
    }
}
