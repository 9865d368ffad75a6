/*
 * Reads and writes a multi-select assistant-data field on a row. GetValue fetches the field's
 * collection from the row object and falls back to an empty collection of the referenced entity
 * type. SetValue first unwraps a BaseFieldDynamicRow. With no model, it writes the property and
 * the reference-ID property directly; otherwise it hands the value to the model, after reducing
 * objects of a different type to their primary key.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;


namespace Kingdee.BOS.Core.DependencyRules.RowModel
{
    /// <summary>
    /// 多选辅助资料属性的操作
    /// </summary>
    internal class MulAssistantFieldMemberValueHandler : AbstractMemberValueHandler
    {
        MulAssistantField _baseDataField;
        public MulAssistantFieldMemberValueHandler(IDynamicFormModel model, MulAssistantField field, Func<object, object> rowHandle) : base(model, field, rowHandle)
        {
            _baseDataField = field;

        }

        public override object GetValue(object sourceDataEntity)
        {
            object entity = RowHandle(sourceDataEntity);
            DynamicObject objParent = entity as DynamicObject;
            DynamicObjectCollection doc = null;
            // Without a dynamic property the value is read through the field itself; either way, a
            // result that is not a collection becomes null here.
            if (Field.DynamicProperty == null)
            {
                doc = Field.GetFieldValue(objParent) as DynamicObjectCollection;
            }
            else
            {
                doc = Field.DynamicProperty.GetValue(objParent) as DynamicObjectCollection;
            }

            // Callers get an empty collection typed to the referenced entity instead of null.
            if (doc == null && Field is MulAssistantField)
            {
                doc = new DynamicObjectCollection((Field as MulAssistantField).RefEntityDynamicObjectType);
            }
            return doc;
        }

        public override void SetValue(object dataEntity, int rowIndex, object value)
        {
            BaseFieldDynamicRow dynamicRow = value as BaseFieldDynamicRow;
            if (dynamicRow != null)
            {
                value = dynamicRow.ActiveObject;
            }

            DynamicObject itemData = RowHandle(dataEntity) as DynamicObject;

            // With no model the raw value is stored directly, and the companion ID property gets
            // the value's "Id" member, or null when the value is not a DynamicObject.
            if (Model == null)
            {
                this.Field.DynamicProperty.SetValue(itemData, value);
                object objValue = null;
                if (value != null && value is DynamicObject)
                {
                    objValue = (value as DynamicObject)["Id"];
                }
                // 加入对关联字段是id的情况的处理
                if (Field is MulAssistantField)
                {
                    MulAssistantField assiField = Field as MulAssistantField;
                    if (assiField.RefIDDynamicProperty != null)
                    {
                        (Field as MulAssistantField).RefIDDynamicProperty.SetValue(itemData, objValue);
                    }
                }
            }
            else
            {
                DynamicObject refValue = value as DynamicObject;
                // An object whose type differs from the field's referenced form type is replaced
                // by its primary key before the model sets it; objects of that exact type, and
                // values that are not objects, pass through unchanged.
                if (Field is MulAssistantField && refValue != null && refValue.DynamicObjectType != (Field as MulAssistantField).RefFormDynamicObjectType)
                {
                    value = OrmUtils.GetPrimaryKeyValue(refValue);
                }
                Model.SetValue(Field, itemData, value);
            }

        }
    }



}
