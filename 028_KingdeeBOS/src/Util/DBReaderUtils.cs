using System;
using System.Data;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 按列名读取数据读取器当前行的值
    /// </summary>
    public static class DBReaderUtils
    {
        /// <summary>
        /// 列的值转成T；空值（DBNull）为T的默认值
        /// </summary>
        public static T GetValue<T>(IDataReader reader, string column)
        {
            object value = reader[column];
            if (value == null || value == DBNull.Value)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value, target);
        }

        /// <summary>
        /// 列的文本；空值为空串
        /// </summary>
        public static string GetString(IDataReader reader, string column)
        {
            return GetValue<string>(reader, column) ?? string.Empty;
        }
    }
}
