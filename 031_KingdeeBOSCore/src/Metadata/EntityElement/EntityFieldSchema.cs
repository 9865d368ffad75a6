/*
 * Turns one row of a column-schema table into a typed description of a database column. The
 * constructor reads each schema column by name and substitutes a fixed fallback when the cell is
 * DBNull. It also normalizes ProviderType into a SqlDbType value, whether the row carries a
 * numeric code or a type name. EntityTableSchema builds one of these per schema row and keys it by
 * the upper-cased ColumnName.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 描    述：实体元素集合
    /// </summary>
    [Serializable]
    public class EntityFieldSchema
    {
        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public EntityFieldSchema(DataRow dr)
        {
            // A null row leaves every property at its default: null ColumnName, zero sizes and
            // ProviderType, null DataType, and false flags.
            if (dr == null)
            {
                return;
            }

            // Upper-cased with the invariant culture so that table lookups can ignore case. A
            // missing name becomes an empty string.
            this.ColumnName = (dr["ColumnName"] is DBNull ? string.Empty : (string)dr["ColumnName"]).ToUpperInvariant();
            this.ColumnOrdinal = dr["ColumnOrdinal"] is DBNull ? 0 : (Int32)dr["ColumnOrdinal"];
            this.ColumnSize = dr["ColumnSize"] is DBNull ? 0 : (Int32)dr["ColumnSize"];
            // Convert.ToInt16 accepts any numeric cell type, so precision and scale are read
            // whatever integer width the provider reports. A value above 32767 would throw
            // OverflowException.
            this.NumericPrecision = dr["NumericPrecision"] is DBNull ? (short)0 : Convert.ToInt16(dr["NumericPrecision"]);
            this.NumericScale = dr["NumericScale"] is DBNull ? (short)0 : Convert.ToInt16(dr["NumericScale"]);
            // A missing data type falls back to string.
            this.DataType = dr["DataType"] is DBNull ? typeof(string) : ((Type)dr["DataType"]);
            // ProviderType is resolved in one of three ways. DBNull maps to BigInt, an all-digit
            // value is taken as an existing numeric code, and anything else is matched as a type
            // name below.
            if (dr["ProviderType"] is DBNull)
            {
                //自定义字段允许数据库无字段
                ProviderType = (int)SqlDbType.BigInt;
            }
            else if (Regex.IsMatch(Convert.ToString(dr["ProviderType"]), @"^\d+$"))
            {
                // The regex checks only the text form, while the (Int32) cast also needs the cell
                // to hold a boxed Int32. For example, a cell holding 8 yields ProviderType 8.
                this.ProviderType = (Int32)dr["ProviderType"];
            }
            else
            {
                // Maps type names to SqlDbType codes; for example, "int8" becomes
                // (int)SqlDbType.BigInt. Matching is case-sensitive, and an unlisted name leaves
                // ProviderType at 0.
                switch (Convert.ToString(dr["ProviderType"]))
                {
                    case "int4":
                        ProviderType = (int)SqlDbType.Int;
                        break;
                    case "int8":
                        ProviderType = (int)SqlDbType.BigInt;
                        break;
                    case "varchar":
                        ProviderType = (int)SqlDbType.VarChar;
                        break;
                    case "bool":
                    case "bit":
                        ProviderType = (int)SqlDbType.Bit;
                        break;
                    // All five date and time names collapse to DateTime, so the difference between
                    // time-only and time-zone types is not kept.
                    case "date":
                    case "time":
                    case "timetz":
                    case "timestamp":
                    case "timestamptz":
                        ProviderType = (int)SqlDbType.DateTime;
                        break;
                    case "bytea":
                        ProviderType = (int)SqlDbType.Image;
                        break;
                    case "int2":
                        ProviderType = (int)SqlDbType.SmallInt;
                        break;
                    case "float8":
                        this.ProviderType = (int)SqlDbType.Float;
                        break;
                    case "numric":
                    case "numeric":
                        this.ProviderType = (int)SqlDbType.Decimal;
                        break;
                    case "char":

                        this.ProviderType = (int)SqlDbType.NChar;
                        break;
                    case "text":
                        this.ProviderType = (int)SqlDbType.NText;
                        break;
                    case "Money":
                        this.ProviderType = (int)SqlDbType.Money;
                        break;
                    case "xml":
                        this.ProviderType = (int)SqlDbType.Xml;
                        break;
                    default:
                        break;
                }
            }
            // Each flag is true only when the cell is not DBNull and holds true; DBNull reads as
            // false.
            this.AllowDBNull = dr["AllowDBNull"] is DBNull == false && (bool)dr["AllowDBNull"];
            this.IsUnique = !(dr["IsUnique"] is DBNull) && (bool)dr["IsUnique"];
            this.IsKey = !(dr["IsKey"] is DBNull) && (bool)dr["IsKey"];
        }
        #endregion

        /// <summary>
        /// 列名
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// 此列的序号
        /// </summary>
        public int ColumnOrdinal { get; set; }

        /// <summary>
        /// 此列的长度
        /// </summary>
        public int ColumnSize { get; set; }

        /// <summary>
        /// 此列的准确位数
        /// </summary>
        public Int16 NumericPrecision { get; set; }

        /// <summary>
        /// 此列的小数位数
        /// </summary>
        public Int16 NumericScale { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        public Type DataType { get; set; }

        /// <summary>
        /// 数据库类型
        /// </summary>
        public int ProviderType { get; set; }

        /// <summary>
        /// 指示列是否允许为 DBNull
        /// </summary>
        public bool AllowDBNull { get; set; }

        /// <summary>
        /// 指示列中的值是否必须是唯一值
        /// </summary>
        public bool IsUnique { get; set; }

        /// <summary>
        /// 指示列是否是主键的一部分
        /// </summary>
        public bool IsKey { get; set; }

        /// <summary>
        /// 是否自增
        /// </summary>
        public bool IsAutoIncrement { get; set; }

        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue { get; set; }
    }
}
