/*
 * Produces display text for base-data fields from the referenced base-data object held in the
 * formatter context. It also offers static helpers that read a reference object's display value,
 * name, number, master id or a named property. TryGetDisplayFormatValue gets its text from
 * GetRefValue, which reads the property through GetRefObjectValue. The other helpers read the
 * property names configured on the BaseDataField. For a null reference object, every helper
 * returns an empty string, or false in the master-id case.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Linq;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 基础资料字段值格式化器
    /// </summary>
    public class BaseFieldValueFormatter : AbstractFieldValueFormatter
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
            if (val == null)
            {
                return false;
            }

            var baseField = formatterContext.Field as BaseDataField;
            if (baseField != null)
            {
                // Without the referenced object in the context, formatting fails and
                // GetFormatValue shows the raw field value instead of display text.
                var objectValue = formatterContext.BaseDataRefData;
                if (objectValue != null)
                {
                    // GetRefValue never returns null, so a resolved reference with no display
                    // property, or a null one, shows as an empty string.
                    val = BaseFieldValueFormatter.GetRefValue(objectValue, baseField);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return base.TryGetDisplayFormatValue(formatterContext, out val);
            }
        }

        /// <summary>
        /// 根据基础信息获取对象中的显示值
        /// </summary>
        /// <param name="objRef">基础资料对象</param>
        /// <param name="baseField">基础资料字段</param>
        public static string GetRefValue(DynamicObject objRef, BaseDataField baseField)
        {
            // Strings pass through unchanged, other objects use ToString, and null becomes an
            // empty string.
            var objectValue = GetRefObjectValue(objRef, baseField);
            if (objectValue is string)
            {
                return objectValue as string;
            }
            else if (objectValue != null)
            {
                return objectValue.ToString();
            }
            else
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// 获取参考字段的名称
        /// </summary>
        public static string GetRefNameValue(DynamicObject objRef, BaseDataField baseField)
        {
            if (objRef == null)
            {
                return string.Empty;
            }
            // The name is read from the property configured as the field's NameProperty; a null
            // stored value gives an empty string.
            var nameKey = baseField.NameProperty.PropertyName;
            if (!StringUtils.IsEmpty(nameKey))
            {
                return (objRef[nameKey] ?? "").ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取参考字段的编码
        /// </summary>
        public static string GetRefNumberValue(DynamicObject objRef, BaseDataField baseField)
        {
            if (objRef == null)
            {
                return string.Empty;
            }
            // Works like the name lookup, but uses the field's NumberProperty.
            var numberKey = baseField.NumberProperty.PropertyName;

            if (!StringUtils.IsEmpty(numberKey))
            {
                return (objRef[numberKey] ?? "").ToString();
            }
            return string.Empty;
        }


        /// <summary>
        /// 尝试获取参考对象的msterID
        /// </summary>
        public static bool TryGetRefmsterID(DynamicObject objRef, BaseDataField baseField, out object val)
        {
            val = null;
            if (objRef == null)
            {
                return false;
            }
            string msterID = "msterID";
            // The property-name check ignores case. When the entity type has no such property, val
            // stays null and the result is false.
            if (objRef.GetDataEntityType().Properties.Any(c => c.Name.Equals(msterID, StringComparison.OrdinalIgnoreCase)))
            {
                val = objRef[msterID];
                return true;
            }

            return false;
        }

        /// <summary>
        /// 根据基础属性获取基础资料对象过程字段的属性值
        /// </summary>
        public static object GetRefObjectValue(DynamicObject objRef, BaseDataField baseField)
        {
            if (objRef == null)
            {
                return string.Empty;
            }
            // The field's SrcDisplayFieldName is mapped to a property name on the reference
            // object. If no name comes back, an empty string is returned. A found property returns
            // its raw value, which may be null or a non-string.
            var keyName = baseField.GetRefPropertyNameByKey(baseField.SrcDisplayFieldName);
            if (!StringUtils.IsEmpty(keyName))
            {
                return objRef[keyName];
            }
            return string.Empty;
        }

        /// <summary>
        /// A null object gives an empty string but a missing key gives null, so callers see the two
        /// cases differently.
        /// </summary>
        public static object GetRefObjectValue(DynamicObject objRef, BaseDataField baseField, string key)
        {
            if (objRef == null)
            {
                return string.Empty;
            }

            if (DynamicObjectUtils.Contains(objRef, key))
            {
                return objRef[key];
            }

            return null;
        }

        /// <summary>
        /// 获取基础资料控件过程显示值(已微控件单据体编辑）
        /// </summary>
        public string GetBaseDataValue(DynamicObject baseDataValue, BaseDataField baseField)
        {
            if (baseDataValue == null)
            {
                return string.Empty;
            }
            // Reads the fixed NAME property rather than the field's configured display property.
            // Unlike the static helpers, a missing NAME property or a null value returns null, not
            // an empty string.
            var nameKey = "NAME";
            var properties = baseDataValue.GetDataEntityType().Properties;
            if (properties != null && properties.ContainsKey(nameKey))
            {
                var objectValue = baseDataValue[nameKey];
                if (objectValue is string)
                {
                    return objectValue as string;
                }
                else if (objectValue != null)
                {
                    return objectValue.ToString();
                }
            }
            return null;
        }
    }
}
