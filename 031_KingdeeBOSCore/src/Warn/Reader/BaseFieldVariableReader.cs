/*
 * Reads base-data reference fields out of a warning row. For display it prefers the referenced
 * object stored under the field key plus "_Ref" and shows the property named by the field's
 * display field. Otherwise it reads the object under the field's property name and shows its NAME
 * property. The raw value comes from the key plus "_Id" column. The public static helpers each
 * fetch the "_Ref" object and pull one property from it, and other readers in this folder reuse
 * them, such as the precision lookup of the decimal readers.
 */
using System;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Warn.Message;

namespace Kingdee.BOS.Core.Warn.Reader
{
    /// <summary>
    /// 基础资料 名称 读取器
    /// </summary>
    public class BaseFieldVariableReader : AbstractVariableReader
    {
        protected override bool TryGetDisplay(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            // The presence of the "_Ref" column is enough to report success, even if no object is
            // stored there; in that case the display text is an empty string.
            if (warnRowData.IsExistsField(wsField.FormField.Key + "_Ref"))
            {
                var baseField = wsField.FormField as BaseDataField;
                val = GetRefValue(warnRowData, baseField);
                return true;
            }
            else if (warnRowData.IsExistsField(wsField.FormField.PropertyName))
            {
                var baseField = wsField.FormField as BaseDataField;
                val = GetBaseDataValue(warnRowData, baseField);
                return true;
            }
            val = null;
            return false;
        }

        /// <summary>
        /// Only the "_Id" column counts as the value; the inherited SelectFieldName lookup is not
        /// used by this reader.
        /// </summary>
        protected override bool TryGet(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            if (warnRowData.IsExistsField(wsField.FormField.Key + "_Id"))
            {
                val = warnRowData[wsField.FormField.Key + "_Id"];
                return true;
            }
            val = null;
            return false;
        }

        /// <summary>
        /// Converts the display property to text: strings pass through, other values use ToString,
        /// and null becomes an empty string.
        /// </summary>
        public static string GetRefValue(WarnRowData warnRowData, BaseDataField baseField)
        {
            object value = BaseFieldVariableReader.GetRefObjectValue(warnRowData, baseField);
            if (value is string)
            {
                return value as string;
            }
            if (value != null)
            {
                return value.ToString();
            }
            return string.Empty;
        }


        /// <summary>
        /// 返回基础资料Name字段值
        /// </summary>
        /// <param name="warnRowData"></param>
        /// <param name="baseField"></param>
        /// <returns></returns>
        public static string GetRefNameValue(WarnRowData warnRowData, BaseDataField baseField)
        {
            // A missing reference object, a field without a name property and a null name value
            // all give an empty string, so this never returns null.
            DynamicObject value = warnRowData[baseField.Key + "_Ref"] as DynamicObject;
            if (value == null)
            {
                return string.Empty;
            }
            string objName = baseField.NameProperty.PropertyName;
            if (!StringUtils.IsEmpty(objName))
            {
                return (value[objName] ?? "").ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// 返回基础资料Number字段值
        /// </summary>
        /// <param name="warnRowData"></param>
        /// <param name="baseField"></param>
        /// <returns></returns>
        public static string GetRefNumberValue(WarnRowData warnRowData, BaseDataField baseField)
        {
            DynamicObject value = warnRowData[baseField.Key + "_Ref"] as DynamicObject;
            if (value == null)
            {
                return string.Empty;
            }
            string objNumber = baseField.NumberProperty.PropertyName;
            if (!StringUtils.IsEmpty(objNumber))
            {
                return (value[objNumber] ?? "").ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Looks up the property "msterID" by a case-insensitive match on the reference object's
        /// property names. It returns false with val null when the object or that property is
        /// missing, and a found property may still yield a null val.
        /// </summary>
        public static bool GetRefmsterID(WarnRowData warnRowData, BaseDataField baseField, out object val)
        {
            val = null;
            DynamicObject value = warnRowData[baseField.Key + "_Ref"] as DynamicObject;
            if (value == null)
            {
                return false;
            }
            string objName = "msterID";
            if (value.GetDataEntityType().Properties.Any(c => c.Name.Equals(objName, StringComparison.OrdinalIgnoreCase)))
            {
                val= value[objName];
                return true;
            }
            return false;
        }
        /// <summary>
        /// 返回基础资料显示字段值
        /// </summary>
        /// <param name="warnRowData"></param>
        /// <param name="baseField"></param>
        /// <returns></returns>
        public static object GetRefObjectValue(WarnRowData warnRowData, BaseDataField baseField)
        {
            // Results are mixed: with no reference object or no display property name this returns
            // an empty string, otherwise the raw property value, which may be null.
            DynamicObject value = warnRowData[baseField.Key + "_Ref"] as DynamicObject;
            if (value == null)
            {
                return string.Empty;
            }
            string objName = baseField.GetRefPropertyNameByKey(baseField.SrcDisplayFieldName);
            if (!StringUtils.IsEmpty(objName))
            {
                return value[objName];
            }
            return string.Empty;
        }

        /// <summary>
        /// 返回基础资料指定属性值
        /// </summary>
        /// <param name="warnRowData"></param>
        /// <param name="baseField"></param>
        /// <returns></returns>
        public static object GetRefObjectValue(WarnRowData warnRowData, BaseDataField baseField, string key)
        {
            // Two misses give different results: no reference object gives an empty string, while
            // an object lacking key gives null. TryGetPrecision in
            // ControlBaseDataFieldDecimalVariableReader treats both as not found, since neither
            // parses as an integer.
            DynamicObject value = warnRowData[baseField.Key + "_Ref"] as DynamicObject;
            if (value == null)
            {
                return string.Empty;
            }
            if (value.Contains(key))
            {
                return value[key];
            }
            return null;
        }

        /// <summary>
        /// Reads the object stored under the field's property name rather than the "_Ref" column.
        /// No object gives an empty string, but a missing NAME property or a null NAME gives null.
        /// </summary>
        public string GetBaseDataValue(WarnRowData warnRowData, BaseDataField baseField)
        {
            DynamicObject value = warnRowData[baseField.PropertyName] as DynamicObject;
            if (value == null)
            {
                return string.Empty;
            }
            string objName = "NAME";
            var columns = value.GetDataEntityType().Properties;
            if (columns != null && columns.ContainsKey(objName))
            {
                var objval = value[objName];
                if (objval is string)
                {
                    return objval as string;
                }
                if (objval != null)
                {
                    return objval.ToString();
                }
            }
            return null;
        }
    }
}
