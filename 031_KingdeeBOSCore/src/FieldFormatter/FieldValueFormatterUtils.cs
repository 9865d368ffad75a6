/*
 * Shared helpers that the field value formatters use to turn raw bill data into display values.
 * Convert does a lenient type conversion that falls back to a default. The GetObjectData and
 * GetFieldValue overloads find the entity row that holds a field through
 * BillDynamicObjectValueReader and then read the field from that row. GetControlFieldObjectData
 * does the same for the field that a control is bound to. GetMulDataFieldDisplayValue walks the
 * rows of a multi-select collection and joins the referenced records' number or name with
 * semicolons. None of the helpers keep state between calls.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 字段格式化公共方法
    /// </summary>
    public static class FieldValueFormatterUtils
    {
        /// <summary>
        /// To the.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static T Convert<T>(object value, T defaultValue)
        {
            // A null value never reaches ChangeType, and the caller's default comes back as is, so
            // Convert<long>(null, 0) gives 0.
            if (value == null)
            {
                return defaultValue;
            }
            Type targetType = typeof(T);
            try
            {
                // Strings go through ToString instead of ChangeType, so any object can be shown as
                // text, not only IConvertible ones.
                if (targetType == typeof(string))
                {
                    return (T)(object)value.ToString();
                }
                // ChangeType needs the value to implement IConvertible and to fit the target type.
                // For example, Convert<long>("12", 0) yields 12, while "abc" raises a
                // FormatException that the catch below turns into the default.
                object converted = System.Convert.ChangeType(value, targetType);
                return (T)converted;
            }
            catch (Exception ex)
            {
                // Conversion failures are logged at debug level and swallowed, so a caller cannot
                // tell a failed conversion from a value that really equals the default.
                Logger.Debug("WARN", string.Format("convert the value to the type is errro.value:{0},type:{1},msg:{2}", value, targetType.FullName, ex.Message));
                return defaultValue;
            }
        }
        /// <summary>
        /// Gets the ref object data.
        /// </summary>
        /// <param name="dynamicObject">The dynamic object.</param>
        /// <param name="baseField">The base field.</param>
        public static DynamicObject GetRefObjectData(DynamicObject dynamicObject, BaseDataField baseField)
        {
            // The referenced record sits under the field key plus "_Ref", so a field keyed FUnitId
            // is read from FUnitId_Ref.
            string refObjectKey = baseField.Key + "_Ref";
            if (!DynamicObjectUtils.Contains(dynamicObject, refObjectKey))
            {
                // Null is returned both when the key is absent and, below, when the stored value
                // is not a DynamicObject.
                return null;
            }
            DynamicObject refObject = dynamicObject[refObjectKey] as DynamicObject;
            return refObject;
        }
       
        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="billDynamicObjectValueReader">The bill dynamic object value reader.</param>
        /// <param name="baseField">The base field.</param>
        /// <returns></returns>
        public static DynamicObject GetObjectData(BillDynamicObjectValueReader billDynamicObjectValueReader, BaseDataField baseField)
        {
            // The reader locates the entity row that owns the field. When no row is found, null is
            // returned rather than an empty object.
            DynamicObject entityDyObject = billDynamicObjectValueReader.GetFieldDataObject(baseField);
            if (entityDyObject != null)
            {
                // The field value is cast with as, so a value that is not a DynamicObject also
                // yields null.
                DynamicObject dynamicObject = baseField.GetFieldValue(entityDyObject) as DynamicObject;
                return dynamicObject;
            }
            return null;
        }
        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="billDynamicObjectValueReader">The bill dynamic object value reader.</param>
        /// <param name="baseField">The base field.</param>
        /// <param name="rowIndex">Index of the row.</param>
        /// <returns></returns>
        public static DynamicObject GetObjectData(BillDynamicObjectValueReader billDynamicObjectValueReader, BaseDataField baseField, int rowIndex)
        {
            // Works like the overload above, except that the reader picks the row of the field's
            // entity at rowIndex.
            DynamicObject entityDyObject = billDynamicObjectValueReader.GetFieldDataObject(baseField, rowIndex);
            if (entityDyObject != null)
            {
                DynamicObject dynamicObject = baseField.GetFieldValue(entityDyObject) as DynamicObject;
                return dynamicObject;
            }
            return null;
        }
        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="billDynamicObjectValueReader">The bill dynamic object value reader.</param>
        /// <param name="baseField">The base field.</param>
        /// <param name="entityDyObject">The entity dy object.</param>
        /// <returns></returns>
        public static DynamicObject GetObjectData(BillDynamicObjectValueReader billDynamicObjectValueReader, BaseDataField baseField, DynamicObject entityDyObject)
        {
            // The caller has already located the entity row, so the field value is read straight
            // from entityDyObject.
            if (entityDyObject != null)
            {
                DynamicObject dynamicObject = baseField.GetFieldValue(entityDyObject) as DynamicObject;
                return dynamicObject;
            }
            return null;
        }
        /// <summary>
        /// Gets the field value.
        /// </summary>
        /// <param name="billDynamicObjectValueReader">The bill dynamic object value reader.</param>
        /// <param name="field">The field.</param>
        /// <returns></returns>
        public static object GetFieldValue(BillDynamicObjectValueReader billDynamicObjectValueReader, Field field)
        {
            // Unlike GetObjectData, the raw field value is returned without a cast, so simple
            // values such as numbers or text come back unchanged.
            DynamicObject entityDyObject = billDynamicObjectValueReader.GetFieldDataObject(field);
            if (entityDyObject != null)
            {
                return field.GetFieldValue(entityDyObject);
            }
            return null;
        }

        /// <summary>
        /// 获取控件字段表中指定字段的数据对象
        /// </summary>
        /// <param name="billDynamicObjectValueReader">数据表中数据获取器</param>
        /// <param name="billDyObject">单据数据对象</param>
        /// <param name="fieldDyObject">当前字段所在实体表中的数据对象</param>
        /// <param name="field">当前需要获取原始值的字段，为BasedataField或AssistantDataField类型</param>
        /// <param name="controlField">控件所绑定的字段</param>
        /// <returns></returns>
        public static object GetControlFieldObjectData(BillDynamicObjectValueReader billDynamicObjectValueReader, DynamicObject billDyObject, DynamicObject fieldDyObject, Field field, Field controlField)
        {
            // When the field and the control's field live in the same entity (keys compared
            // ignoring case), the control's value is read from the same row as the field.
            if (StringUtils.EqualsIgnoreCase(field.EntityKey, controlField.EntityKey))
            {
                return controlField.GetFieldValue(fieldDyObject);
            }

            //返回特殊显示字段的引用对象的值
            if (billDynamicObjectValueReader != null)
            {
                // Otherwise the control's field belongs to another entity, so its row is looked up
                // through the reader. A null reader or a missing row gives null.
                DynamicObject refRefDataObject = billDynamicObjectValueReader.GetFieldDataObject(controlField);
                if (refRefDataObject != null)
                {
                    return controlField.GetFieldValue(refRefDataObject);
                }
            }
            return null;
        }

        /// <summary>
        /// Get Mul BaseData Display Value
        /// </summary>
        /// <param name="mulBaseDataEntitySet"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        public static string GetMulDataFieldDisplayValue(DynamicObjectCollection mulBaseDataEntitySet, BaseDataField field)
        {
            //判断mulBaseDataEntitySet是否为null
            if (mulBaseDataEntitySet == null) return null;
            // Rows whose reference is null are skipped entirely and add no separator.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            //循环mulBaseDataEntitySet中的动态对象
            foreach (DynamicObject item in mulBaseDataEntitySet)
            {
                // 取到当前行引用的资料动态对象
                var refRealObject = (DynamicObject)field.DynamicProperty.GetValueFast(item);
                if (refRealObject == null) continue;

                // A semicolon is written whenever the builder already holds text, so references
                // named A and B produce "A;B".
                if (!string.IsNullOrEmpty(sb.ToString())) { sb.Append(";"); }

                //取到引用对象中对应的显示字段值
                var srcPropName = field.NumberProperty != null && field.SrcDisplayFieldName == field.NumberProperty.Key ? field.NumberProperty.PropertyName : field.NameProperty.PropertyName;
                // The number is shown only when SrcDisplayFieldName names the number property; in
                // every other case the name property is used. A referenced record that lacks the
                // chosen property contributes an empty string.
                var value = DynamicObjectUtils.Contains(refRealObject, srcPropName) ? refRealObject[srcPropName] : string.Empty;

                // A LocaleValue is turned into its text form, so multilingual names are appended
                // as plain strings.
                if (value is LocaleValue) value = value.ToString();

                string nameValue = string.Empty;
                if (value != null)
                {
                    nameValue = value.ToString();
                }
                // A blank or whitespace name adds nothing, although the separator before it has
                // already been written.
                if (!string.IsNullOrWhiteSpace(nameValue))
                {
                    sb.Append(nameValue);
                }
            }
            // An empty collection, or one whose references are all null, returns an empty string.
            // A null collection returned null above.
            return sb.ToString();
        }
    }
}
