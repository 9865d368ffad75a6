/*
 * Implements GetFieldValue(fieldKey). It looks up the field in the model's business info, finds
 * the current row of the entity that owns the field, and returns the model's value for that field
 * at that row.
 */
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.Expression;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.DynamicForm.Function
{
    /// <summary>
    /// 获取字段值函数
    /// Name:GetFieldValue
    /// Parameter1:字段Key
    /// </summary>
    public class GetFieldValueFunction : AbstractFunction
    {
        /// <summary>
        /// 根据表达式函数进行数据的解析
        /// </summary>
        /// <returns></returns>
        public override object Eval()
        {
            ExpressionEvaluator evaluator = (ExpressionEvaluator)this.ParamValueProvider;
            DynamicObject targetObject = evaluator.Model.DataObject;
            BusinessInfo targetEntity = evaluator.Model.BusinessInfo;
            Context context = evaluator.Model.Context;

            // With exactly one parameter, the key is resolved against the form's fields; any other
            // count returns empty text rather than null.
            if (Parameters.Length == 1)
            {
                Field field = targetEntity.GetField(Parameters[0].ToString());
                // The row comes from the owning entity's current row, not the evaluator's Row, so
                // header and entry fields each use their own position.
                int row = evaluator.Model.GetEntryCurrentRowIndex(field.EntityKey);
                object fieldValue = evaluator.Model.GetValue(field, row);
                return fieldValue;
            }
            else
            {
                return "";
            }

        }
    }
}
