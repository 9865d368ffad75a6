/*
 * Formats the analyst's DataValue as a decimal string with the amount field's scale. A non-decimal
 * value makes the cast fail.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Business.Bill.Service.FieldTypeAnalysis
{
    public class AmountFieldAnalyst : BaseAnalyst, IFieldAnalyst<AmountField>
    {
        public object getFieldValue(AmountField field)
        {
            return Kingdee.BOS.Core.Util.FieldFormatterUtil.GetDecimalFormatString(base.Context, (decimal)base.DataValue, field.FieldScale);
        }
    }
}
