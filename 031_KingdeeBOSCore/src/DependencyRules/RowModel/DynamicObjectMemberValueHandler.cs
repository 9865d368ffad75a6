/*
 * Reads and writes one form field on the row that the inherited row delegate picks out of the
 * given data entity. Reads go through the field's DynamicProperty when it has one and through the
 * field itself otherwise, and multilingual values come back as strings. Writes go through the form
 * model when one was given, so the model's own handling applies, and straight to the property
 * otherwise.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.DependencyRules.RowModel
{
    /// <summary>
    /// DynamicObject 属性绑定
    /// </summary>
    internal class DynamicObjectMemberValueHandler : AbstractMemberValueHandler
    {
        /// <param name="model">动态表单数据模型, 可以为 null, null 则表示外部调用</param>
        /// <param name="field">模型属性</param>
        /// <param name="rowHandle">数据行获取器 (外部调用)</param>
        public DynamicObjectMemberValueHandler(IDynamicFormModel model, Field field, Func<object, object> rowHandle) : base(model, field, rowHandle)
        {
        }

        #region IMemberValueHandler 成员

        public override object GetValue(object sourceDataEntity)
        {
            var row = (DynamicObject)base.RowHandle(sourceDataEntity);
            object value;
            if (Field.DynamicProperty is null)
            { // 部分内置字段属性，无法自增DynamicProperty 属性
                value = base.Field.GetFieldValue(row);
            }
            else
            {
                value = base.Field.DynamicProperty.GetValueFast(row);
            }
            // 多语言值转为字符串
            if (value != null && value is LocaleValue local)
            {
                // Callers get the LocaleValue's string form, not the multilingual object.
                value = local.ToString();
            }
            return value;
        }

        public override void SetValue(object dataEntity, int rowIndex, object value)
        {
            var row = (DynamicObject)RowHandle(dataEntity);
            if (Model is null)
            {
                // This path needs Field.DynamicProperty to be non-null and does not use rowIndex.
                Field.DynamicProperty.SetValue(row, value);
            }
            else
            {
                // Only this path passes rowIndex on, here to the model's SetValue.
                Model.SetValue(Field, row, value, rowIndex);
            }
        }

        /// <summary>
        /// 属性是否只读
        /// </summary>
        public bool IsReadonly => Field.DynamicProperty?.IsReadOnly ?? true;

        #endregion
    }
}
