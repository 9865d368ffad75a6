/*
 * Member value handler for base data fields, which finds a data entity's row through RowHandle.
 * Reads wrap the referenced object in a BaseFieldDynamicRow, except for lot and base-data text
 * fields, which return the raw value or null. Without a model, writes set the row's properties
 * directly and keep the reference object, its id and, for lot and text fields, the display text in
 * step. With a model, the value goes to Model.SetValue instead.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.DependencyRules.RowModel
{
    /// <summary>
    /// 用于构建BOSDynamic；
    /// </summary>
    class BaseDataFieldMemberValueHandler : AbstractMemberValueHandler
    {

        Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField baseDataField;
        public BaseDataFieldMemberValueHandler(IDynamicFormModel model, Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField field, Func<object, object> rowHandle)
            : base(model, field, rowHandle)
        {
            baseDataField = field;
        }

        public override object GetValue(object sourceDataEntity)
        {
            var dynamicRow = RowHandle(sourceDataEntity) as DynamicObject;
            // A missing row still yields a wrapper holding null, not null itself.
            if (dynamicRow == null)
            {
                return new BaseFieldDynamicRow(baseDataField, null);
            }
            var value = baseDataField.GetFieldValue(dynamicRow);

            // Lot and base-data text fields return null for a null, empty or whitespace value such
            // as "  ", and return any other value as is.
            if (baseDataField is LotField || baseDataField is BaseDataTextField)
            {
                if (string.IsNullOrWhiteSpace(Convert.ToString(value)))
                {
                    return null;
                }
                else
                {
                    return value;
                }
            }
            else
            {
                // The value is cast with as DynamicObject, so a value of any other type is wrapped
                // as null.
                return new BaseFieldDynamicRow(baseDataField, value as DynamicObject);
            }
        }

        public override void SetValue(object dataEntity, int rowIndex, object value)
        {
            // Unwraps a BaseFieldDynamicRow, so the value stored is the referenced DynamicObject.
            if (value is BaseFieldDynamicRow)
                value = ((BaseFieldDynamicRow)value).ActiveObject;
            DynamicObject currentObject = RowHandle(dataEntity) as DynamicObject;

            if (Model == null)
            {
                if (baseDataField is LotField || baseDataField is BaseDataTextField)
                {
                    string text = string.Empty;
                    object pkvalue = null;
                    object objVal = null;
                    bool bLot = baseDataField is LotField;
                    bool isTextType = false; //标记是文本字段
                    LotField lotField = null;
                    BaseDataTextField txtField = null;
                    if (bLot)
                    {
                        lotField = baseDataField as LotField;
                        // OnlyText and TextAndSelect count as text input. For these, only the
                        // string form of value is stored, and the reference object and id are both
                        // set to null; e.g. value 123 stores text "123" with no reference.
                        isTextType = (lotField.InputModel == LotField.Enum_InputModel.OnlyText || lotField.InputModel == LotField.Enum_InputModel.TextAndSelect);
                    }
                    else
                    {
                        txtField = baseDataField as BaseDataTextField;
                        isTextType = (txtField.InputModel == BaseDataTextField.Enum_InputModel.OnlyText || txtField.InputModel == BaseDataTextField.Enum_InputModel.TextAndSelect);
                    }
                    if (isTextType)
                    {
                        text = Convert.ToString(value);
                    }
                    else
                    {
                        // In the other input models, the reference object is kept and its Id
                        // becomes the ref id. The text is the referenced number when
                        // NumberProperty is set, and empty otherwise.
                        objVal = value;
                        if (value != null && value is DynamicObject)
                        {
                            var mValue = value as DynamicObject;
                            pkvalue = mValue["Id"];
                            if (baseDataField.NumberProperty != null)
                            {
                                text = Convert.ToString(baseDataField.GetRefPropertyValue(mValue, baseDataField.NumberProperty.Key));
                            }
                        }
                    }
                    if (bLot)
                    {
                        lotField.TextDynamicProperty.SetValue(currentObject, text);
                    }
                    else
                    {
                        txtField.TextDynamicProperty.SetValue(currentObject, text);
                    }
                    baseDataField.DynamicProperty.SetValue(currentObject, objVal);
                    baseDataField.RefIDDynamicProperty.SetValue(currentObject, pkvalue);
                }
                else
                {
                    baseDataField.DynamicProperty.SetValue(currentObject, value);
                    object pkvalue = null;
                    // A value that is not a DynamicObject is still written to DynamicProperty, but
                    // the ref id is left null.
                    if (value != null && value is DynamicObject)
                    {
                        pkvalue = ((DynamicObject)value)["Id"];
                    }
                    baseDataField.RefIDDynamicProperty.SetValue(currentObject, pkvalue);
                }
            }
            else
            {
                var dyValue = value as DynamicObject;
                if (dyValue != null)
                {
                    var refDataType = dyValue.DynamicObjectType;
                    // A DynamicObject of a type other than the referenced form's is replaced by
                    // its primary key value before Model.SetValue.
                    if (refDataType != baseDataField.RefFormDynamicObjectType)
                    {
                                value=OrmUtils.GetPrimaryKeyValue(dyValue, false);
                    }
                }
                this.Model.SetValue(baseDataField, currentObject, value, rowIndex);
            }
        }
    }

}
