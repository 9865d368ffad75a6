/*
 * Formats price fields as decimals, naming PriceDigits as the control field precision key in place
 * of the DecimalFieldValueFormatter key.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 价格字段值格式化
    /// </summary>
    public class PriceFieldValueFormatter : DecimalFieldValueFormatter
    {
        /// <summary>
        /// 控制字段Key
        /// </summary>
        public override string ControlFieldPrecisionKey
        {
            get
            {
                return "PriceDigits";
            }
        }
    }
}
