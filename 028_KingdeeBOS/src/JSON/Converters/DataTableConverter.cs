/*
 * Converts a DataTable to and from a JSON array of row objects in which each column value is
 * followed by a ColumnTypeFullName property holding the column's .NET type name, so ReadJson can
 * rebuild typed columns. WriteJson writes one object per row, or, for a table with no rows, a
 * single object of per-type default values tagged TableRowsIsEmpty so the schema is kept. ReadJson
 * creates columns from the first object that names them and discards that tagged object as a row.
 */
using System;
using System.Data;
using Newtonsoft.Json;

namespace Kingdee.BOS.JSON.Converters
{
    /// <summary>
    /// DataTable转换器，重写Json序列化方法
    /// </summary>
    public class DataTableConverter : JsonConverter
    {
        // 序列化时记录属性列的字段名称
        private const string _ColumnTypeFullName = "ColumnTypeFullName";
        // 序列化时记录DataTable的行空状态
        private const string _TableRowsIsEmpty = "TableRowsIsEmpty";

        /// <summary>
        /// 将DataTable类型序列为Json
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="value"></param>
        /// <param name="serializer"></param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            DataTable source = (DataTable)value;

            var resolver = serializer.ContractResolver as Newtonsoft.Json.Serialization.DefaultContractResolver;
            writer.WriteStartArray();
            if (source.Rows.Count > 0)
            {
                foreach (DataRow row in source.Rows)
                {

                    writer.WriteStartObject();
                    foreach (DataColumn column in row.Table.Columns)
                    {
                        // With NullValueHandling.Ignore, a null or DBNull cell is skipped together
                        // with its type tag, so that column is absent from this row's object.
                        if (serializer.NullValueHandling == NullValueHandling.Ignore &&
                            (row[column] == null || row[column] == DBNull.Value))
                        {
                            continue;
                        }

                        object value_ = row[column];
                        if (row[column] is DBNull || row[column] == null)
                        {
                            // Otherwise a null cell is written as the type's default, e.g. DBNull
                            // in a decimal column becomes 0 and in a string column becomes an
                            // empty string.
                            value_ = GetColumnDataTypeDefaultValue(column.DataType);
                        }
                        if (resolver != null)
                        {
                            writer.WritePropertyName(column.ColumnName);
                        }
                        else
                        {
                            writer.WritePropertyName(column.ColumnName);
                        }
                        // The type tag follows each value under the same key, so an object repeats
                        // ColumnTypeFullName once per column, e.g.
                        // {"Name":"a","ColumnTypeFullName":"System.String","Qty":5,"ColumnTypeFullName":"System.Int32"};
                        // ReadJson depends on this pairing order.
                        serializer.Serialize(writer, value_);
                        // 附加属性类型的写入
                        writer.WritePropertyName(_ColumnTypeFullName);
                        writer.WriteValue(column.DataType.FullName);
                    }
                    writer.WriteEndObject();


                    
                }
            }
            else
            {
                // With no rows, one placeholder object still carries every column and its type,
                // and the TableRowsIsEmpty flag tells ReadJson not to keep it as a row.
                writer.WriteStartObject();
                foreach (DataColumn column in source.Columns)
                {
                    writer.WritePropertyName(column.ColumnName);
                    serializer.Serialize(writer, GetColumnDataTypeDefaultValue(column.DataType));
                    // 附加属性类型的写入
                    writer.WritePropertyName(_ColumnTypeFullName);
                    writer.WriteValue(column.DataType.FullName);
                }
                // 附加表是否有行数据
                writer.WritePropertyName(_TableRowsIsEmpty);
                writer.WriteValue(true);
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// 解析Json到DataTable类型
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="objectType"></param>
        /// <param name="existingValue"></param>
        /// <param name="serializer"></param>
        /// <returns></returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            System.Data.DataTable table;

            // When positioned on a property name, that name becomes the table name and the reader
            // moves to the array start; the following Read then lands on the first row object or
            // the array end.
            if (reader.TokenType == JsonToken.PropertyName)
            {
                table = new System.Data.DataTable((string)reader.Value);
                reader.Read();
            }
            else
            {
                table = new System.Data.DataTable();
            }

            reader.Read();
            while (reader.TokenType == JsonToken.StartObject)
            {
                DataRow row = table.NewRow();
                reader.Read();

                while (reader.TokenType == JsonToken.PropertyName)
                {
                    string columnName = (string)reader.Value;
                    reader.Read();

                    // The token type gives a fallback column type, e.g. a JSON integer maps to
                    // long, which a recorded type name read next can override.
                    Type columnDataType = GetColumnDataType(reader.TokenType);
                    object rowValue = reader.Value ?? DBNull.Value;

                    reader.Read();
                    // If the next property is the type tag, its value is resolved and the reader
                    // moves on; otherwise the reader already sits on the next column name or the
                    // object end, where Value is null and the comparison fails.
                    if (string.Compare((string)reader.Value, _ColumnTypeFullName, true) == 0)
                    {
                        reader.Read();
                        columnDataType = ResolveColumnDataType((string)reader.Value, columnDataType);
                        reader.Read();
                    }

                    // Columns are added only the first time a name is seen, so the first object
                    // fixes each column's type.
                    if (!table.Columns.Contains(columnName))
                    {
                        table.Columns.Add(new DataColumn(columnName, columnDataType));
                    }

                    // A byte[] column whose value arrived as a JSON string is decoded from Base64.
                    if (columnDataType == typeof(byte[]) && rowValue.GetType() == typeof(string))
                    {
                        char[] chars = rowValue.ToString().ToCharArray();
                        var value = Convert.FromBase64CharArray(chars, 0, chars.Length);
                        rowValue = value;
                    }

                    row[columnName] = rowValue;
                }

                row.EndEdit();

                // 如果属性列已经存在，则删除
                if (table.Columns.Contains(_TableRowsIsEmpty))
                {
                    table.Columns.Remove(_TableRowsIsEmpty);
                }
                else
                {
                    table.Rows.Add(row);
                }

                // Moves past EndObject to the next StartObject, or to EndArray, which ends the
                // loop.
                reader.Read();
            }

            return table;
        }

        /// <summary>
        /// 根据记录的类型全名解析列数据类型，仅接受DataColumn可存储的基础类型
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="fallback"></param>
        /// <returns></returns>
        private static Type ResolveColumnDataType(string typeName, Type fallback)
        {
            // Searches only the assembly that defines object and returns null instead of throwing
            // when the name is absent, so e.g. "System.Int32" resolves while a type from another
            // assembly uses the fallback.
            Type type = string.IsNullOrEmpty(typeName) ? null : typeof(object).Assembly.GetType(typeName, false);
            if (type == null)
                return fallback;
            // Accepts types with a non-Object TypeCode such as Int32, String, Decimal or DateTime,
            // plus the listed types; any other resolved type gives the fallback.
            if (Type.GetTypeCode(type) != TypeCode.Object || type == typeof(object) || type == typeof(byte[]) ||
                type == typeof(Guid) || type == typeof(TimeSpan) || type == typeof(DateTimeOffset))
                return type;
            return fallback;
        }

        /// <summary>
        /// 根据JsonToken枚举值，返回对应的列数据类型
        /// </summary>
        /// <param name="tokenType"></param>
        /// <returns></returns>
        private static Type GetColumnDataType(JsonToken tokenType)
        {
            switch (tokenType)
            {
                case JsonToken.Integer:
                    return typeof(long);
                case JsonToken.Float:
                    return typeof(double);
                case JsonToken.String:
                case JsonToken.Null:
                case JsonToken.Undefined:
                    return typeof(string);
                case JsonToken.Boolean:
                    return typeof(bool);
                case JsonToken.Date:
                    return typeof(DateTime);
                case JsonToken.Bytes:
                    return typeof(Byte[]);
                default:
                    break;
            }
            // Other tokens, such as a nested object or array as a cell value, throw here.
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// 获取字段类型为空的默认值
        /// </summary>
        /// <param name="dataType">字段类型</param>
        /// <returns></returns>
        private static object GetColumnDataTypeDefaultValue(Type dataType)
        {
            // Used by WriteJson for null cells and the placeholder row; Int64 yields
            // Int64.MinValue because this check runs first, and any unlisted type yields an empty
            // string.
            if (dataType == typeof(Int64))
                return Int64.MinValue;
            if (dataType == typeof(Int16))
                return 0;
            if (dataType == typeof(Int32))
                return 0;
            if (dataType == typeof(Int64))
                return 0;
            if (dataType == typeof(Int32))
                return 0;
            if (dataType == typeof(double))
                return 0d;
            if (dataType == typeof(Single))
                return 0f;
            if (dataType == typeof(Decimal))
                return 0m;
            if (dataType == typeof(char))
                return '\0';
            if (dataType == typeof(string))
                return String.Empty;
            if (dataType == typeof(bool))
                return new bool();
            if (dataType == typeof(DateTime))
                return DateTime.MinValue;
            if (dataType == typeof(byte[]))
                return new byte[1];
            return String.Empty;
        }

        /// <summary>
        /// 能否转换该类型
        /// </summary>
        /// <param name="valueType"></param>
        /// <returns></returns>
        public override bool CanConvert(Type valueType)
        {
            return valueType == typeof(DataTable);
        }
    }
}
