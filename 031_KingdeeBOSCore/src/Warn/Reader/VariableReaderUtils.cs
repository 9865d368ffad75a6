/*
 * Static helpers that pull values out of a warning row, either through a reader or directly by
 * column name, and turn them into strings or other types. The string variants map null to an empty
 * string. The SelectField variants also tolerate a null field or a column that is absent from the
 * row. TryGetDisplayValue extends VariableReaderContianer, so a caller can fetch a formatted value
 * for a variable whose reader was added to the container earlier.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using System;

namespace Kingdee.BOS.Core.Warn.Reader
{
    public static class VariableReaderUtils
    {
        public static string GetValueString(IVariableReader variableValueReader, WarnVariableField wvField, WarnRowData rowData)
        {
            object val = GetValue(variableValueReader, wvField, rowData);
            if (val == null)
            {
                return string.Empty;
            }
            return val.ToString();
        }

        /// <summary>
        /// 通
        /// </summary>
        /// <param name="variableValueReader"></param>
        /// <param name="wvField"></param>
        /// <param name="rowData"></param>
        /// <returns></returns>
        public static object GetValue(IVariableReader variableValueReader, WarnVariableField wvField, WarnRowData rowData)
        {
            object val = null;
            // The reader's success flag is discarded. A failed read leaves val null, which the
            // string variant then shows as empty.
            variableValueReader.TryGetValue(rowData, wvField, out val);
            return val;
        }

        public static object GetValue(WarnVariableField wvField, WarnRowData rowData)
        {
            // Unlike the SelectField overloads, this indexes the row without first checking that
            // the column exists.
            return rowData[wvField.SelectFieldName];
        }

        public static string GetValueString(WarnVariableField wvField, WarnRowData rowData)
        {
            object val = GetValue(wvField, rowData);
            if (val == null)
            {
                return string.Empty;
            }
            return val.ToString();
        }
        public static object GetValue(SelectField selectField, WarnRowData rowData)
        {
            if (selectField == null)
            {
                return null;
            }
            if (rowData.IsExistsField(selectField.FieldName))
            {
                return rowData[selectField.FieldName];
            }
            return null;
        }
        public static object TryGetValue(SelectField selectField, WarnRowData rowData, out object obj)
        {
            obj = null;
            if (selectField == null)
            {
                return false;
            }
            if (rowData.IsExistsField(selectField.FieldName))
            {
                obj = rowData[selectField.FieldName];
                return true;
            }
            return false;
        }
        public static string GetValueString(SelectField selectField, WarnRowData rowData)
        {
            object val = GetValue(selectField, rowData);
            if (val == null)
            {
                return string.Empty;
            }
            return val.ToString();
        }


         public static bool TryGetDisplayValue(this VariableReaderContianer contianer, WarnRowData rowData, WarnVariableField wvField,out object val)
        {
            val = null;
            if (contianer == null)
            {
                return false;
            }
            IVariableReader reader = null;
            // True means a reader was registered for the variable, not that it produced a value,
            // so val may still be null.
            if (contianer.TryGetReader(wvField, out reader))
            {
                reader.TryGetDisplayValue(rowData, wvField,out val);                              
                return true;
            }
            return false;
        }


         public static T Convert<T>(object value, T defaultValue)
         {
             if (value == null)
             {
                 return defaultValue;
             }
             Type toType = typeof(T);
             try
             {
                 // Strings are handled by ToString, so any value converts. Other target types go
                 // through Convert.ChangeType, which needs an IConvertible value.
                 if (toType == typeof(string))
                 {
                     return (T)(object)value.ToString();
                 }
                 object val = System.Convert.ChangeType(value, toType);
                 return (T)val;
             }
             catch (Exception ex)
             {
                 // Conversion failures are logged at debug level and the default is returned.
                 // Example: Convert<int>("abc", 0) returns 0.
                 Logger.Debug("WARN", string.Format("convert the value to the type is errro.value:{0},type:{1},msg:{2}",value,toType.FullName,ex.Message));
             }
             return defaultValue;
         }
     
    }
}
