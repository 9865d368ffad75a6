/*
 * Extension helpers for Kingdee BOS plug-in code. They cover several jobs: turning list selections
 * into numeric key lists, collecting the selected rows of an entry grid, adding validation errors
 * with a default title, joining strings, mapping between DbType, SQL column text and CLR types,
 * reading typed DataRow cells, small date and enum conversions, and reading a field's plain value
 * from a row. The methods share no state and can be called in any order. Some are built to work
 * together: ToSqlFieldItem picks a DbType plus a SQL default literal, and ToDbTypeString turns a
 * DbType into column definition text.
 */
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.Utils;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Dynamic;
using DynamicObject = Kingdee.BOS.Orm.DataEntity.DynamicObject;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

namespace IxbeNo.Core.MFG.EntityHelper
{
    /// <summary>
    /// 系统框架扩展
    /// </summary>
    public static class SysBclExtend
    {
        #region DynamicObject
        /// <summary>
        /// The return value is false only when the list holds header PrimaryKeyValue keys. It is
        /// true when the list holds entry keys or when nothing usable was found. Null or empty
        /// input returns true with an empty list. Example: IsFullBill false, rows with entry key ""
        /// and primary key "15" and "15" yields [15] and returns false.
        /// </summary>
        public static bool GetSelectRowsKeyList(this IEnumerable<ListSelectedRow> selectedRows, out List<long> lstKeyId, bool IsFullBill)
        {
            bool isHad = true;
            lstKeyId = new List<long>();
            if (selectedRows != null && selectedRows.Count() > 0)
            {
                if (IsFullBill == true)
                {
                    isHad = false;
                    // Values that do not parse, or parse to zero or less, are filtered out first,
                    // so Convert.ToInt64 in the Select cannot throw. Distinct collapses several
                    // selected entry rows of one bill into a single header key.
                    lstKeyId = selectedRows.Where(w =>
                    {
                        long lKey = 0;
                        return long.TryParse(w.PrimaryKeyValue, out lKey) && lKey > 0;
                    }).Select(k => { return Convert.ToInt64(k.PrimaryKeyValue); }).Distinct().ToList();
                }
                else
                {
                    // Entry keys are kept without Distinct, so each selected entry row contributes
                    // its own id.
                    lstKeyId = selectedRows.Where(w =>
                    {
                        long lKey = 0;
                        return long.TryParse(w.EntryPrimaryKeyValue, out lKey) && lKey > 0;
                    }).Select(k => { return Convert.ToInt64(k.EntryPrimaryKeyValue); }).ToList();
                    // If no row carries a usable entry key, for example when selecting from a
                    // header-only list, the method falls back to the distinct header keys.
                    if (lstKeyId.Count <= 0)
                    {
                        lstKeyId = selectedRows.Where(w =>
                        {
                            long lKey = 0;
                            return long.TryParse(w.PrimaryKeyValue, out lKey) && lKey > 0;
                        }).Select(k => { return Convert.ToInt64(k.PrimaryKeyValue); }).Distinct().ToList();
                        if (lstKeyId.Count > 0)
                        {
                            isHad = false;
                        }
                    }
                }
            }

            return isHad;
        }
        /// <summary>
        /// Fills both key lists from the same rows: entry keys in selection order, header keys
        /// deduplicated. Null or empty input leaves both lists empty and still returns true.
        /// </summary>
        public static bool GetSelectRowsKeyList(this IEnumerable<ListSelectedRow> selectedRows, out List<long> lstEntityKeyId, out List<long> lstPkKeyId)
        {
            bool isHad = true;
            lstEntityKeyId = new List<long>();
            lstPkKeyId = new List<long>();
            if (selectedRows != null && selectedRows.Count() > 0)
            {
                lstEntityKeyId = selectedRows.Where(w =>
                {
                    long lKey = 0;
                    return long.TryParse(w.EntryPrimaryKeyValue, out lKey) && lKey > 0;
                }).Select(k => { return Convert.ToInt64(k.EntryPrimaryKeyValue); }).ToList();

                lstPkKeyId = selectedRows.Where(w =>
                {
                    long lKey = 0;
                    return long.TryParse(w.PrimaryKeyValue, out lKey) && lKey > 0;
                }).Select(k => { return Convert.ToInt64(k.PrimaryKeyValue); }).Distinct().ToList();
                // The result reflects only the entry key list; header keys found alone do not
                // change it.
                isHad = !ListUtils.IsEmpty(lstEntityKeyId);
            }

            return isHad;

        }
        /// <summary>
        /// 获取分录当前选中行的所有数据实体集合
        /// </summary>
        /// <param name="billView"></param>
        /// <param name="entryKey"></param>
        /// <returns></returns>
        /// <remarks>为避免审核，禁用，关闭，反审核，更改状态操作的时候提示分录行标识未定义的问题，才特意增加此方法</remarks>
        public static IEnumerable<DynamicObject> GetSelectedRowDatas(this IBillView view, string entryKey)
        {
            List<DynamicObject> refs = new List<DynamicObject>();
            // The grid control is looked up under the entry entity's own key. Its selected indices
            // point into the model's row collection for that same entity.
            EntryEntity entryEntity = view.BusinessInfo.GetEntryEntity(entryKey);
            int[] selectRows = view.GetControl<EntryGrid>(entryEntity.Key).GetSelectedRows();
            DynamicObjectCollection rowCollection = view.Model.GetEntityDataObject(entryEntity);
            foreach (int row in selectRows)
            {
                // Indices outside the current collection are skipped rather than throwing. For
                // example, index -1 or index 5 with 3 rows adds nothing, so the result can be
                // shorter than the selection.
                if (row >= 0 && row < rowCollection.Count)
                {
                    refs.Add(rowCollection[row]);
                }
            }
            return refs;
        }

        #endregion

        #region ValidateContext

        /// <summary>
        /// Wraps the platform AddError so callers pass only the entity, its index and a message. A
        /// blank or whitespace title is replaced by a localized default, and the entity's "Id"
        /// becomes the error's key.
        /// </summary>
        public static void AddError(this ValidateContext validateContext, DynamicObject dataEntity, int dataEntityIndex, string message, string title = "", string displayFieldKey = "")
        {
            if (string.IsNullOrWhiteSpace(title))
            {
                title = ResManager.LoadKDString("Contoso提示", "002405030021151", SubSystemType.BASE);
            }
            // Convert.ToString turns a null Id into an empty string instead of throwing.
            string entityKey = Convert.ToString(dataEntity["Id"]);
            validateContext.AddError(dataEntity, new ValidationErrorInfo(displayFieldKey, entityKey, dataEntityIndex, 0, "0", message, title));
        }

        #endregion

        #region 字符串扩展

        /// <summary>
        /// 将分割的字符串按指定分隔符拼接，最后一段按照新的分隔符拼接
        /// </summary>
        /// <param name="splitValues"></param>
        /// <param name="joinStr"></param>
        /// <param name="lastJoinStr"></param>
        /// <returns></returns>
        public static string JoinSpecLast(this IEnumerable<string> splitValues, string joinStr, string lastJoinStr)
        {
            // The list is copied so the input sequence is never modified. Example: ["a","b","c"]
            // with ", " and " and " gives "a, b and c". A single item, or a blank lastJoinStr,
            // gives a plain string.Join with joinStr.
            List<string> lstValues = splitValues.ToList();
            string lastVal = null;
            if (lstValues.Count >= 2 && !string.IsNullOrWhiteSpace(lastJoinStr))
            {
                lastVal = lstValues.Last();
                lstValues.RemoveAt(lstValues.Count - 1);
            }
            // A blank last value is neither appended nor preceded by lastJoinStr.
            return string.Join(joinStr, lstValues) + (!string.IsNullOrWhiteSpace(lastVal) ? lastJoinStr + lastVal : "");
        }
        #endregion

        #region DbType转换
        /// <summary>
        /// Returns only a bare SQL type name. Booleans map to "char", and every unlisted type,
        /// including Guid, falls to "nvarchar(4000)". A call with just the DbType binds to this
        /// overload, because C# prefers the candidate that needs no default arguments.
        /// </summary>
        public static string ToDbTypeString(this DbType type)
        {
            switch (type)
            {
                case DbType.Int16:
                case DbType.UInt16:
                    return "smallint";
                case DbType.Int32:
                case DbType.UInt32:
                    return "int";
                case DbType.Int64:
                case DbType.UInt64:
                    return "bigint";
                case DbType.Decimal:
                case DbType.Double:
                    return "decimal";
                case DbType.Boolean:
                    return "char";
                case DbType.Date:
                case DbType.DateTime:
                case DbType.Time:
                case DbType.DateTime2:
                    return "datetime";
                default:
                    return "nvarchar(4000)";
            }
        }
        /// <summary>
        /// Builds a column definition fragment: type, nullability and an optional default. Example:
        /// Int32 with bNullable false and bHasDefValue true gives " int not null default 0 ".
        /// Unlisted types use iDefLen, so String with length 200 and nullable gives "nvarchar(200)
        /// null  ".
        /// </summary>
        public static string ToDbTypeString(this DbType type, bool bNullable = true, bool bHasDefValue = false, int iDefLen = 4000)
        {
            switch (type)
            {
                case DbType.Int16:
                case DbType.UInt16:
                    return string.Format(" smallint {0} {1} ", bNullable ? "null" : "not null",
                         bHasDefValue ? "default 0" : "");
                case DbType.Int32:
                case DbType.UInt32:
                    return string.Format(" int {0} {1} ", bNullable ? "null" : "not null",
                        bHasDefValue ? "default 0" : "");
                case DbType.Int64:
                case DbType.UInt64:
                    return string.Format(" bigint {0} {1} ", bNullable ? "null" : "not null",
                        bHasDefValue ? "default 0" : "");
                // Decimal and Double both become decimal(23,10), so a double column loses
                // precision beyond 10 fractional digits.
                case DbType.Decimal:
                case DbType.Double:
                    return string.Format(" decimal(23,10) {0} {1} ", bNullable ? "null" : "not null",
                        bHasDefValue ? "default 0" : "");
                case DbType.Boolean:
                    return string.Format(" char(1) {0} {1} ", bNullable ? "null" : "not null",
                        bHasDefValue ? "default '0'" : "");
                case DbType.Date:
                case DbType.DateTime:
                case DbType.Time:
                case DbType.DateTime2:
                    return string.Format(" datetime {0} {1} ", bNullable ? "null" : "not null",
                        bHasDefValue ? "default getdate()" : "");
                // Guids are stored as 32-character text. The default strips the dashes from
                // newid() so that it fits nvarchar(32).
                case DbType.Guid:
                    return string.Format(" nvarchar(32) {0} {1} ", bNullable ? "null" : "not null",
                      bHasDefValue ? "default replace(newid(),'-','')" : "");
                default:
                    return string.Format("nvarchar({0}) {1} {2} ", iDefLen, bNullable ? "null" : "not null",
                        bHasDefValue ? "default ''" : "");
            }
        }
        /// <summary>
        /// DbType转Clr类型
        /// </summary>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public static Type ToClrType(this DbType dbType)
        {
            // Unsigned types map to their signed CLR counterparts. Unlike the SQL mapping, Decimal
            // and Double stay distinct here. Anything unlisted, including Guid-free text types,
            // becomes string.
            switch (dbType)
            {
                case DbType.Int16:
                case DbType.UInt16:
                    return typeof(Int16);
                case DbType.Int32:
                case DbType.UInt32:
                    return typeof(int);
                case DbType.Int64:
                case DbType.UInt64:
                    return typeof(Int64);
                case DbType.Decimal:
                    return typeof(decimal);
                case DbType.Double:
                    return typeof(double);
                case DbType.Boolean:
                    return typeof(bool);
                case DbType.Date:
                case DbType.DateTime:
                case DbType.Time:
                case DbType.DateTime2:
                    return typeof(DateTime);
                case DbType.Guid:
                    return typeof(Guid);
                default:
                    return typeof(string);
            }
        }
        /// <summary>
        /// 获取Clr类型的默认值 
        /// </summary>
        /// <param name="clrType"></param>
        /// <returns></returns>
        public static object DefaultForType(this Type clrType)
        {
            // Reference types yield null. Value types are created with their zeroed value, for
            // example typeof(int) gives 0. For Nullable<T>, Activator.CreateInstance returns null,
            // because an empty nullable boxes to null.
            if (!clrType.IsValueType)
            {
                return null;
            }
            else
            {
                return Activator.CreateInstance(clrType);
            }
        }
        /// <summary>
        /// clr类型转DbType
        /// </summary>
        /// <param name="clrType"></param>
        /// <returns></returns>
        public static DbType ToDbType(this Type clrType)
        {
            // Not an exact inverse of ToClrType. float maps to Decimal, and unsigned types map to
            // signed DbTypes. For example, typeof(uint) gives Int32, which ToClrType turns back
            // into int.
            if (clrType == typeof(Int16) || clrType == typeof(UInt16))
            {
                return DbType.Int16;
            }
            else if (clrType == typeof(Int32) || clrType == typeof(UInt32))
            {
                return DbType.Int32;
            }
            else if (clrType == typeof(Int64) || clrType == typeof(UInt64))
            {
                return DbType.Int64;
            }
            else if (clrType == typeof(decimal) || clrType == typeof(float))
            {
                return DbType.Decimal;
            }
            else if (clrType == typeof(double))
            {
                return DbType.Double;
            }
            else if (clrType == typeof(bool))
            {
                return DbType.Boolean;
            }
            else if (clrType == typeof(DateTime))
            {
                return DbType.DateTime;
            }
            else if (clrType == typeof(Guid))
            {
                return DbType.Guid;
            }
            else
            {
                return DbType.String;
            }
        }


        public static bool EqualsObjects(this Type clrType, object obj1, object obj2)
        {
            // For string columns, null, empty and whitespace-only values count as equal, so null
            // versus "  " is true. Otherwise object.Equals compares boxed type and value, so int 1
            // versus long 1 is false.
            if (clrType == typeof(System.String))
            {
                if ((obj1 == null || string.IsNullOrWhiteSpace(obj1.ToString())) &&
                    (obj2 == null || string.IsNullOrWhiteSpace(obj2.ToString())))
                {
                    return true;
                }

            }
            return object.Equals(obj1, obj2);
        }

        public static SqlFieldItem ToSqlFieldItem(this Field field)
        {
            SqlFieldItem item = new SqlFieldItem();
            // A field with no column name gets "F" plus its property name, for example property
            // "Qty" becomes "FQty".
            item.Name = string.IsNullOrWhiteSpace(field.FieldName) ? ("F" + field.PropertyName) : field.FieldName;
            item.DbType = System.Data.DbType.String;
            item.Value = "''";
            // Lookup fields default to an integer key column holding literal 0. An INT key type
            // gives Int32, and any other key type gives Int64.
            if (field is ILookUpField)
            {
                LookUpObject look = ((ILookUpField)field).LookUpObject;
                if (look != null)
                {
                    switch (look.PkFieldType)
                    {
                        case EnumPkFieldType.INT:
                            item.DbType = System.Data.DbType.Int32;
                            item.Value = "0";
                            break;
                        default:
                            item.DbType = System.Data.DbType.Int64;
                            item.Value = "0";
                            break;
                    }
                }
            }
            // This switch runs after the lookup branch, so a matching base field type overrides
            // the lookup's DbType and value. Values are SQL literal text: "NULL" for dates and
            // "'0'" for booleans.
            switch (field.FieldType)
            {
                case BaseDataTypes.DateTime:
                    item.DbType = DbType.DateTime;
                    item.Value = "NULL";
                    break;
                case BaseDataTypes.Integer:
                    item.DbType = DbType.Int32;
                    item.Value = "0";
                    break;
                case BaseDataTypes.Decimal:
                    item.DbType = DbType.Double;
                    item.Value = "0";
                    break;
                case BaseDataTypes.Long:
                    item.DbType = DbType.Int64;
                    item.Value = "0";
                    break;
                case BaseDataTypes.Bool:
                    item.DbType = DbType.Boolean;
                    item.Value = "'0'";
                    break;
            }
            return item;
        }


        #endregion

        #region Datarow扩展
        /// <summary>
        /// Datarow扩展方法：获取单元格的指定类型的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dr">数据行记录</param>
        /// <param name="columnIndex">单元格列索引</param>
        /// <param name="defaultVal">默认值</param>
        /// <returns></returns>
        /// <exception cref="T:System.InvalidCastException">单元格列索引为NULL或值类型错误,并且没有绑定默认值</exception>
        public static T GetValue<T>(this DataRow dr, int columnIndex, T defaultVal = default(T))
        {
            // The column name is resolved here, before the delegated try block runs. An
            // out-of-range index therefore throws instead of returning defaultVal.
            return GetValue<T>(dr, dr.Table.Columns[columnIndex].ColumnName, defaultVal);
        }

        /// <summary>
        /// Datarow扩展方法：获取单元格的指定类型的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dr">数据行记录</param>
        /// <param name="columnName">单元格列名称</param>
        /// <param name="defaultVal">默认值</param>
        /// <returns></returns>
        /// <exception cref="T:System.InvalidCastException">单元格列名称为NULL或值类型错误,并且没有绑定默认值</exception>
        public static T GetValue<T>(this DataRow dr, string columnName, T defaultVal = default(T))
        {
            try
            {
                // Structs, enums and Nullable<T> take this branch. Nullable is unwrapped to its
                // underlying type before converting. Example: T = int? with a decimal cell of 5
                // converts to 5.
                if (typeof(T).IsSubclassOf(typeof(ValueType)))
                {
                    Type t = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                    object v = dr[columnName];
                    // Enums are converted through their underlying integer type, so a numeric cell
                    // becomes the matching member.
                    return (T)(t.IsEnum ? Enum.ToObject(t, Convert.ChangeType(v, Enum.GetUnderlyingType(t))) : Convert.ChangeType(v, t));
                }
                else
                {
                    // Reference types are cast directly with no conversion. A DBNull cell, or a
                    // value of another type, fails the cast and falls to the catch.
                    return (T)dr[columnName];
                }
            }
            catch { return defaultVal; }

        }


        #endregion


        public static string KsqlStr(this DateTime dt)
        {
            // Produces the "{ts'...'}" timestamp escape with a 24-hour clock and no fractional
            // seconds, for embedding in KSQL text.
            return "{ts'" + dt.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
        }

        public static int DayOfWeekMFG(this DateTime dt)
        {
            // DayOfWeek numbers Sunday as 0. Remapping it to 7 gives Monday 1 through Sunday 7.
            int iValue = (int)dt.DayOfWeek;
            if (iValue == 0)
            {
                return 7;
            }
            else
            {
                return iValue;
            }
        }

        /// <summary>
        /// 当前日期是今年第几周
        /// </summary>
        /// <param name="datetime">日期</param>
        /// <returns></returns>
        public static int WeekOfYear(this DateTime datetime)
        {
            // Week numbering follows the current thread culture's week rule and first day of week.
            // The same date can therefore give different results under different cultures.
            CultureInfo ci = CultureInfo.CurrentCulture;
            return ci.Calendar.GetWeekOfYear(datetime, ci.DateTimeFormat.CalendarWeekRule, ci.DateTimeFormat.FirstDayOfWeek);
        }





        public static bool EnumEqual(this Enum enuValue, object dstValue)
        {
            // Numeric values are compared as ints through IConvertible. A double is rounded by
            // Convert, so 3.7 matches an enum value of 4. Conversion failures fall through to the
            // later checks.
            if (dstValue is ValueType)
            {
                try
                {
                    int i1 = (int)Convert.ChangeType(enuValue, typeof(int));
                    int i2 = (int)Convert.ChangeType(dstValue, typeof(int));
                    return i1 == i2;
                }
                catch { }
            }
            if (dstValue is string)
            {
                try
                {
                    int i1 = (int)Convert.ChangeType(enuValue, typeof(int));
                    int i2 = 0;
                    // Numeric strings are compared by value. Any other string is compared with the
                    // member name, case-sensitively.
                    if (int.TryParse(dstValue.ToString(), out i2))
                    {
                        return i1 == i2;
                    }
                    else
                    {
                        // Enum.GetName returns null for an undefined value. The resulting
                        // exception is swallowed, and the object.Equals fallback decides.
                        return Enum.GetName(enuValue.GetType(), enuValue).Equals(dstValue.ToString());
                    }
                }
                catch { }
            }
            // The fallback is true only when dstValue is the same enum type with the same value.
            return object.Equals(enuValue, dstValue);
        }

        /// <summary>
        /// 枚举转换
        /// </summary>
        /// <param name="enumValue"></param>
        /// <param name="defValueWhenZero"></param>
        /// <returns></returns>
        public static int ToEnumValue(this string enumValue, int defValueWhenZero = 0)
        {
            int i1 = 0;
            // A failed parse leaves i1 at 0. Null, "abc" and "0" all return defValueWhenZero; for
            // example, "abc" with 5 returns 5, while "-2" returns -2.
            int.TryParse(enumValue, out i1);
            if (i1 != 0)
            {
                return i1;
            }
            return defValueWhenZero;
        }

        public static object SimpleValue(this Field field, DynamicObject activeRowData)
        {
            // A field without a DynamicProperty yields null. The type checks run in order, so a
            // field matching an earlier branch never reaches a later one.
            object defvalue = null;
            if (field.DynamicProperty != null)
            {
                if (field is LotField)
                {
                    // Lot fields return the lot's text property, read by name from the row, rather
                    // than the property object.
                    defvalue = activeRowData.GetDynamicObjectItemValue<string>(((LotField)field).TextPropertyName, null);
                }
                else if (field is BaseDataField)
                {
                    // Base data and related flex group fields return the referenced ID property
                    // instead of the referenced object.
                    defvalue = ((BaseDataField)field).RefIDDynamicProperty.GetValue<object>(activeRowData);
                }
                else if (field is RelatedFlexGroupField)
                {
                    defvalue = ((RelatedFlexGroupField)field).RefIDDynamicProperty.GetValue<object>(activeRowData);
                }
                else
                {
                    defvalue = field.DynamicProperty.GetValue<object>(activeRowData);
                }
            }
            return defvalue;
        }
    }
}
