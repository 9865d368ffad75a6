/*
 * Wraps the value of a related flex group field in a row object for reading, and unwraps it again
 * for writing. GetValue uses RowHandle to find the current row and always returns a
 * RelatedFlexFieldDynamicRow, even when there is no row. SetValue accepts either that wrapper or a
 * raw value. With no model, it writes the object and its ID straight onto the row. With a model,
 * it hands the write to the model.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.DependencyRules.RowModel
{
    /// <summary>
    /// 关联引用辅助档案的数据集成服务中的属性解析
    /// </summary>
    internal class RelatedFlexFieldMemberValueHandler : AbstractMemberValueHandler
    {
        public RelatedFlexFieldMemberValueHandler(IDynamicFormModel model,
            RelatedFlexGroupField field, Func<object, object> rowHandle)
            : base(model, field, rowHandle)
        {
        }

        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="sourceDataEntity">源数据包实体</param>
        /// <returns></returns>
        public override object GetValue(object sourceDataEntity)
        {
            // 获取当前行
            var curObj = RowHandle(sourceDataEntity);
            // When RowHandle finds no row, a wrapper around a null object is still returned, so
            // callers get a row object rather than null.
            if (curObj == null)
            {
                return new RelatedFlexFieldDynamicRow((RelatedFlexGroupField)Field, null);
            }

            // 获取实体字段值
            var fieldValue = this.Field.GetFieldValue((Kingdee.BOS.Orm.DataEntity.DynamicObject)curObj);
            // The "as" cast turns a field value that is not a DynamicObject into a null inside the
            // wrapper.
            return new RelatedFlexFieldDynamicRow(
                (RelatedFlexGroupField)this.Field, fieldValue as Kingdee.BOS.Orm.DataEntity.DynamicObject);
        }

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="dataEntity">数据实体</param>
        /// <param name="rowIndex">行索引</param>
        /// <param name="value">值</param>
        /// <returns></returns>
        public override void SetValue(object dataEntity, int rowIndex, object value)
        {
            // 当前值类型
            var flexRow = value as RelatedFlexFieldDynamicRow;
            // A wrapper produced by GetValue is replaced by its ActiveObject, so the rest of the
            // method works on the raw object.
            if (flexRow != null)
            {
                value = flexRow.ActiveObject;
            }

            // 当前行
            var curObj =  (Kingdee.BOS.Orm.DataEntity.DynamicObject)RowHandle(dataEntity);
            if (Model == null)
            {
                // Without a model, the object property and its reference ID property are both set
                // here so they stay in step; a null or non-DynamicObject value leaves the ID null.
                this.Field.DynamicProperty.SetValue(curObj, value);
                object checkedItemID = null;
                if (value != null && value is Orm.DataEntity.DynamicObject)
                {
                    checkedItemID = ((Orm.DataEntity.DynamicObject)value)["Id"];
                }

                ((RelatedFlexGroupField)this.Field).RefIDDynamicProperty.SetValue(curObj, checkedItemID);
            }
            else
            {
                var refValue = value as Kingdee.BOS.Orm.DataEntity.DynamicObject;
                // A DynamicObject whose type differs from the field's reference form type is
                // passed to the model as its primary key value instead.
                if (refValue != null && !((RelatedFlexGroupField)Field).RefFormDynamicObjectType.Equals(refValue.DynamicObjectType))
                {
                    value = Kingdee.BOS.Orm.OrmUtils.GetPrimaryKeyValue(refValue, false);
                }

                // The model performs the write for the given row index.
                Model.SetValue(this.Field, curObj, value, rowIndex);
            }
        }
    }
}
