/*
 * Gathers helpers for entity and SQL work. They cover a comparer that matches DynamicObjects by
 * primary key, extensions that add selected rows, convert values with a default, trim null strings
 * and count lazily, and a builder that turns an id list into an inline IN condition or a
 * table-valued parameter join. The builder returns its fragments in a ParamSql. On the table path
 * it also appends the parameter to the caller's SqlParam list, so that list must go with the
 * command that runs the text.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
namespace IxbeNo.Core.MFG.EntityHelper
{
    #region IxbeNo.Core.MFG.EntityHelper
    /// <summary>
    /// Two objects are equal by primary key value when both types define one. A pair where either
    /// lacks one is equal only if it is the same instance.
    /// </summary>
    public class DynamicObjectPkComparer : IEqualityComparer<DynamicObject>
    {
        public bool Equals(DynamicObject x, DynamicObject y)
        {
            if (x == null && y == null) return true;
            if (x == null || y == null) return false;
            if (x.DynamicObjectType.PrimaryKey != null && y.DynamicObjectType.PrimaryKey != null)
            {
                var primaryKeyX = x.DynamicObjectType.PrimaryKey.GetValue(x);
                var primaryKeyY = y.DynamicObjectType.PrimaryKey.GetValue(y);
                // Object.Equals compares the boxed values, so keys of different runtime types,
                // such as a long 5 and an int 5, are not equal.
                return Object.Equals(primaryKeyX, primaryKeyY);
            }
            return Object.ReferenceEquals(x, y);
        }

        public int GetHashCode(DynamicObject obj)
        {
            return obj.ToString().ToLower().GetHashCode();
        }
    }
    public static class OtherExtend
    {
        /// <summary>
        /// 列表选中行主键集合添加多个行主键并判空
        /// </summary>
        /// <param name="lstSelRowsColl">列表选中行主键集合</param>
        /// <param name="lstSelRows">列表选中行集合</param>
        public static void AddRange(this ListSelectedRowCollection lstSelRowsColl,
                                                      IEnumerable<ListSelectedRow> lstSelRows)
        {
            if (lstSelRowsColl == null)
            {
                lstSelRowsColl = new ListSelectedRowCollection();
            }
            // Rows are added in the order given; a null lstSelRows throws from the foreach.
            foreach (var slr in lstSelRows)
            {
                lstSelRowsColl.Add(slr);
            }
        }

        /// <summary>
        /// 类型转换并使用默认值处理空值
        /// OtherExtend_ConvertTo
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T ConvertTo<T>(this object value, T defaultValue = default(T))
        {
            if (value != null)
            {
                Type type = typeof(T);
                // Any IConvertible with non-blank text first tries Convert.ChangeType; when that
                // cannot convert, the converters below and then the default are used.
                if (value is IConvertible && !string.IsNullOrWhiteSpace(value.ToString()))
                {
                    try
                    {
                        return (T)Convert.ChangeType(value, type);
                    }
                    catch (InvalidCastException) { }
                    catch (FormatException) { }
                    catch (OverflowException) { }
                }
                // This is reached when the value is not IConvertible, its text is blank, or
                // ChangeType failed. An exact type match is returned as is, e.g. a blank string
                // asked for as string comes back unchanged.
                if (value.GetType() == type)
                {
                    return (T)value;
                }

                // The value's own converter is asked first to produce the target type, then the
                // target type's converter is asked to read the value. Exceptions from either
                // conversion are not caught. For "abc" to int, ChangeType throws FormatException,
                // the string converter cannot convert to int, and the Int32 converter reports the
                // text invalid, so defaultValue is returned.
                TypeConverter converter = TypeDescriptor.GetConverter(value);
                if (converter != null && converter.CanConvertTo(type))
                {
                    return (T)converter.ConvertTo(value, type);
                }

                converter = TypeDescriptor.GetConverter(type);
                if (converter != null && converter.IsValid(value))
                {
                    return (T)converter.ConvertFrom(value);
                }
            }

            // A null input, or a value that no step can convert, returns defaultValue.
            return defaultValue;
        }

        /// <summary>
        /// 去掉字符串两端的空格并判空
        /// OtherExtend_StringNullTrim
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static string StringNullTrim(this string strValue)
        {
            // Null becomes the empty string, so the result can be chained with other string calls
            // without a null check.
            if (strValue == null)
            {
                return "";
            }
            return strValue.Trim();
        }

        /// <summary>
        /// 判断可枚举集合中元素总数是否大于某个具体数值，默认大于1
        /// OtherExtend_IsCountGreaterThan
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enumerable"></param>
        /// <param name="iCountTest">需要判断的元素个数</param>
        /// <returns></returns>
        public static bool IsCountGreaterThan<T>(this IEnumerable<T> enumerable, int iCountTest = 1)
        {
            var t = 0;
            // A collection answers from Count without enumerating.
            if (enumerable is ICollection<T>)
            {
                return (enumerable as ICollection<T>).Count > iCountTest;
            }

            // Otherwise enumeration stops as soon as the count passes iCountTest. With the default
            // 1, a lazy sequence is read only up to its second item.
            foreach (var item in enumerable)
            {
                t++;
                if (t > iCountTest)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Linq的in查询会因为SQL server参数数量限制而失败。
        /// 使用此方法封装List，返回能够根据数量选择in 语句或者使用表变量的方式来获取结果。
        /// OtherExtend_GetMFGSqlWithCardinality
        /// </summary>
        /// <typeparam name="T">列表参数类型</typeparam>
        /// <param name="ids">数据库表的主键值为int，string列表</param>
        /// <param name="sqlParam">SqlParam列表，内部会自动加参数。</param>
        /// <param name="fitFieldName">查询的物理字段名</param>
        /// <param name="type">类型，1：int 2：string</param>
        /// <param name="tmpName">表变量用到时，表变量的别名</param>
        /// <param name="paramName">表变量参数名称</param>
        /// <param name="inMergeSql">in语句合并字符串</param>
        /// <param name="tmpMergeSql">表变量字符串</param>
        /// <returns>ParamSql, in语句，以及表变量生成的结果(若in语句存在，则表变量是空的)，合并的字符串</returns>
        public static ParamSql GetMFGSqlWithCardinality<T>(this List<T> ids, List<SqlParam> sqlParam, string fitFieldName, int type = 1,
            string tmpName = "TMP", string paramName = "FID", string inMergeSql = " AND {0}", string tmpMergeSql = "")
        {
            var paramSql = new ParamSql();
            // An empty list returns a fresh ParamSql and adds no parameter.
            if (ids.IsEmpty()) return paramSql;
            // Duplicates are removed from the ids that are written into the SQL or the table
            // parameter.
            var idArr = ids.Distinct().ToArray();
            // A string list passed with the default type 1 is switched to type 2 so that its
            // values are quoted; any other type is kept as given.
            if (type == 1 && typeof(T).Name == "String")
            {
                type = 2;
            }
            const int numInCardinality = 100;
            const int numInCardinalityStr = 50;

            var numInCardinalityTmp = numInCardinality;
            if (type != 1)
            {
                numInCardinalityTmp = numInCardinalityStr;//因为varchar类型参数不能超过2000字符，而且参数本身长度不固定，因此string的in语句长度降低到2000/40=50;
            }
            // The size test uses the count before duplicates are removed, e.g. 120 entries with 60
            // distinct still take the table path. Without a caller's list there is nowhere to return
            // the table parameter, so the ids stay in the IN list.
            if (sqlParam == null || ids.Count() <= numInCardinalityTmp)//in在50或100之内
            {
                // Example: ids 3, 5, 3 of type 1 on field t.FID give " t.FID IN (3,5)". Type 2
                // writes 'a','b' and any other type writes N'a',N'b'. Single quotes inside a value
                // are doubled, so b'c becomes 'b''c'.
                paramSql.InConditionSql = string.Format(
                    type switch
                    {
                        2 => " {0} IN ('{1}')",
                        1 => " {0} IN ({1})",
                        _ => " {0} IN (N'{1}')",
                    },
                    fitFieldName, string.Join(type switch
                    {
                        2 => "','",
                        1 => ",",
                        _ => "',N'",
                    }, idArr.Select(id => Convert.ToString(id).Replace("'", "''"))));
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(inMergeSql))
                {
                    // With the default inMergeSql the condition becomes " AND  t.FID IN (3,5)",
                    // ready to append to an existing WHERE clause.
                    paramSql.InConditionSql = string.Format(inMergeSql, paramSql.InConditionSql);
                }
            }
            else
            {
                //使用临时内存表的方式
                //***idArr不能为空
                sqlParam = sqlParam ?? new List<SqlParam>();
                // The parameter is appended to the caller's list.
                sqlParam.Add(new SqlParam("@" + paramName, type switch
                {
                    2 => KDDbType.udt_varchartable,
                    1 => KDDbType.udt_inttable,
                    _ => KDDbType.udt_nvarchartable,
                }, idArr));
                // The parameter added above carries the distinct ids as an int, varchar or
                // nvarchar table for type 1, 2 or any other. The join exposes it under the alias
                // tmpName and matches its FID column to fitFieldName.
                paramSql.TmpTableSql = string.Format(" INNER JOIN {0} {1} ON {1}.FID ={3} ",
                    StringUtils.GetSqlWithCardinality(idArr.Length, "@" + paramName, type, true), tmpName,
                    paramName,
                    fitFieldName);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tmpMergeSql))
                {
                    // tmpMergeSql is empty by default, so the join text stays unwrapped unless a
                    // format containing {0} is given.
                    paramSql.TmpTableSql = string.Format(tmpMergeSql, paramSql.TmpTableSql);
                }
            }
            // Only one branch fills its text, so MergeSql holds whichever fragment was built.
            paramSql.MergeSql = ObjectUtils.IsNullOrEmptyOrWhiteSpace(paramSql.InConditionSql) ? paramSql.TmpTableSql : paramSql.InConditionSql;
            return paramSql;
        }

        /// <summary>
        /// Linq的in查询会因为SQL server参数数量限制而失败。
        /// 使用此方法封装List，返回能够根据数量选择in 语句或者使用表变量的方式来获取结果。
        /// OtherExtend_GetMFGStringSqlWithCardinality
        /// </summary>
        /// <typeparam name="T">列表参数类型</typeparam>
        /// <param name="ids">数据库表的主键值为int，string列表</param>
        /// <param name="sqlParam">SqlParam列表，内部会自动加参数。</param>
        /// <param name="fitFieldName">查询的物理字段名</param>
        /// <param name="type">类型，1：int 2：string</param>
        /// <param name="tmpName">表变量用到时，表变量的别名</param>
        /// <param name="paramName">表变量参数名称</param>
        /// <param name="inMergeSql">in语句合并字符串</param>
        /// <param name="tmpMergeSql">表变量字符串</param>
        /// <returns>in语句，以及表变量生成的结果(若in语句存在，则表变量是空的)，合并的字符串</returns>
        public static string GetMFGStringSqlWithCardinality<T>(this List<T> ids, List<SqlParam> sqlParam, string fitFieldName, int type = 1,
            string tmpName = "TMP", string paramName = "FID", string inMergeSql = " AND {0}", string tmpMergeSql = "")
        {
            // The branch choice and the side effect on sqlParam are the same as in
            // GetMFGSqlWithCardinality. Only the merged text comes back, so a caller tells a join
            // from an IN condition by the text or by whether sqlParam grew.
            var paramSql = ids.GetMFGSqlWithCardinality(sqlParam, fitFieldName, type, tmpName, paramName, inMergeSql, tmpMergeSql);
            return paramSql.MergeSql;
        }
    }
    #endregion
}
