/*
 * Formats base-property fields, which show one property of the base-data object chosen in their
 * controlling base-data field. TryGetDisplayFormatValue takes the reference object from the
 * context, preferring BaseDataRefData and falling back to ControlRefData. It then asks the
 * controlling field for the property named by SrcDisplayFieldName. GetPropertyFieldValue does a
 * similar lookup on an object passed in directly.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Linq;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 基础属性字段值格式化器
    /// </summary>
    public class BasePropertyFieldValueFormatter : AbstractFieldValueFormatter
    {
        /// <summary>
        /// 获取字段值的显示格式化的值
        /// </summary>
        /// <param name="formatterContext">字段值格式化上下文</param>
        /// <param name="val">输出参数, 返回字段值或其对应的显示值</param>
        /// <returns>返回格式化是否成功</returns>
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val)
        {
            val = formatterContext.Value;
            var field = formatterContext.Field as BasePropertyField;
            if (field != null)
            {
                var controlField = field.ControlField as BaseDataField;
                // When the controlling field is not a base-data field, or no reference object is
                // available, val keeps the raw value and success is still reported.
                if (controlField != null)
                {
                    var objectValue = formatterContext.BaseDataRefData;
                    if (objectValue == null)
                    {
                        objectValue = formatterContext.ControlRefData;
                    }
                    if (objectValue != null)
                    {
                        val = controlField.GetRefPropertyValue(objectValue, field.SrcDisplayFieldName);
                    }
                }

                return true;
            }
            else if (val != null)
            {
                return base.TryGetDisplayFormatValue(formatterContext, out val);
            }

            return false;
        }

        /// <summary>
        /// 获取基础属性控件的值(已微控件单据体编辑）
        /// </summary>
        public string GetPropertyFieldValue(DynamicObject baseDataObject, BaseDataField baseField, BasePropertyField basePropertyField)
        {
            if (baseField == null)
            {
                return string.Empty;
            }
            // Both a source field and an object are needed, and the property name is resolved
            // through the base-data field's mapping of SrcDisplayFieldName.
            if (basePropertyField.SourceField != null && baseDataObject != null)
            {
                var keyName = baseField.GetRefPropertyNameByKey(basePropertyField.SrcDisplayFieldName);
                if (StringUtils.IsEmpty(keyName))
                {
                    return string.Empty;
                }
                if (DynamicObjectUtils.Contains(baseDataObject, keyName))
                {
                    var value = baseDataObject[keyName];
                    if (value != null)
                    {
                        // A property whose value is itself an object is shown by that object's
                        // Name property, or as an empty string when it has none.
                        if (value is DynamicObject)
                        {
                            var dyObj = value as DynamicObject;
                            if (DynamicObjectUtils.Contains(dyObj, "Name"))
                            {
                                return Convert.ToString(dyObj["Name"]);
                            }

                            return string.Empty;
                        }
                        return value.ToString();
                    }
                }
            }
            return string.Empty;
        }
    }
}
