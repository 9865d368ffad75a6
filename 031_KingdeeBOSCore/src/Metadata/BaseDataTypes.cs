/*
 * Field type codes as int constants taken from the matching SqlStorageType members. Being const,
 * they are compiled into callers.
 */
namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 字段的数据类型码（Field.FieldType，同SqlStorageType的取值）
    /// </summary>
    public static class BaseDataTypes
    {
        public const int DateTime = (int)SqlStorageType.SqlDatetime;

        public const int Integer = (int)SqlStorageType.SqlInt;

        public const int Decimal = (int)SqlStorageType.SqlDecimal;

        public const int Long = (int)SqlStorageType.SqlBigInt;

        public const int Bool = (int)SqlStorageType.SqlBoolean;
    }
}
