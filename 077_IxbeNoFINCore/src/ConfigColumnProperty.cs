/*
 * Describes one column of a staging table and produces its SQL column definition. TmpColumnType
 * returns an explicit override when one has been set. Otherwise it returns a definition built on
 * each read from ColumnDBType, ColumnLength and AllowNull. As a struct, each copy carries its own
 * override text and settings, so changes made to a copy do not reach the original.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 统一会计 数据整理 用到的表列属性结构
    /// </summary>
    public struct ConfigColumnProperty
    {
        /// <summary>
        /// A cast number outside the named enum members, which the switch below maps together with
        /// Object and Xml to a 2000-character Unicode column.
        /// </summary>
        private const KDDbType ExtendTextDbType = (KDDbType)121;

        /// <summary>
        /// Backing field for the override; null, empty or whitespace-only text counts as unset, in
        /// which case the getter falls back to the generated definition.
        /// </summary>
        private string _TmpColumnType;
        /// <summary>
        /// 配置类型
        /// </summary>
        public Enu_ConfigType ColumnConfigType { get; set; }
        /// <summary>
        /// 允许空
        /// </summary>
        public bool AllowNull { get; set; }
        /// <summary>
        /// 字段长度
        /// </summary>
        public int ColumnLength { get; set; }
        /// <summary>
        /// 字段数据类型
        /// </summary>
        public KDDbType ColumnDBType { get; set; }
        /// <summary>
        /// 临时字段类型
        /// </summary>
        public string TmpColumnType
        {
            get
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_TmpColumnType))
                {
                    return _TmpColumnType;
                }
                return GetColumnTypeString();
            }
            set
            {
                _TmpColumnType = value;
            }
        }
        /// <summary>
        /// 根据字段数据类型生成列定义
        /// </summary>
        /// <returns></returns>
        private string GetColumnTypeString()
        {
            string columnType = string.Empty;
            string nullText = AllowNull ? "NULL" : "NOT NULL";
            // A zero or negative length falls back to 80, so String with ColumnLength 0 and
            // AllowNull false yields NVARCHAR(80) NOT NULL DEFAULT(N' ').
            int length = ColumnLength > 0 ? ColumnLength : 80;
            switch (ColumnDBType)
            {
                // Booleans are stored as a one-character column whose default is a single space,
                // not as a bit column.
                case KDDbType.Boolean:
                    columnType = string.Format(" CHAR(1) {0} DEFAULT(' ') ", nullText);
                    break;
                case KDDbType.Date:
                case KDDbType.DateTime:
                case KDDbType.Time:
                case KDDbType.DateTime2:
                case KDDbType.DateTimeOffset:
                    // Every date and time variant becomes DATETIME with no default, so a NOT NULL
                    // column of this kind needs a value on insert.
                    columnType = string.Format(" DATETIME {0} ", nullText);
                    break;
                case KDDbType.Decimal:
                case KDDbType.Double:
                case KDDbType.Single:
                case KDDbType.VarNumeric:
                    // All floating and decimal kinds share one fixed precision and scale;
                    // ColumnLength has no effect on them.
                    columnType = string.Format(" DECIMAL(23,10) {0} DEFAULT(0) ", nullText);
                    break;
                case KDDbType.Guid:
                    columnType = string.Format(" VARCHAR(36) {0} DEFAULT(' ') ", nullText);
                    break;
                case KDDbType.AnsiString:
                case KDDbType.Binary:
                case KDDbType.Currency:
                case KDDbType.AnsiStringFixedLength:
                    // Only this branch and the Unicode one below use the length, e.g. ColumnLength
                    // 200 with AllowNull true gives VARCHAR(200) NULL DEFAULT(' ').
                    columnType = string.Format(" VARCHAR({0}) {1} DEFAULT(' ') ", length, nullText);
                    break;
                case KDDbType.String:
                case KDDbType.StringFixedLength:
                    columnType = string.Format(" NVARCHAR({0}) {1} DEFAULT(N' ') ", length, nullText);
                    break;
                case KDDbType.Byte:
                case KDDbType.Int16:
                case KDDbType.Int32:
                case KDDbType.Int64:
                case KDDbType.SByte:
                case KDDbType.UInt16:
                case KDDbType.UInt32:
                case KDDbType.UInt64:
                    // Every integer width, including 64-bit and unsigned kinds, maps to INT.
                    columnType = string.Format(" INT {0} DEFAULT(0) ", nullText);
                    break;
                case KDDbType.Object:
                case KDDbType.Xml:
                case ExtendTextDbType:
                    columnType = string.Format(" NVARCHAR(2000) {0} DEFAULT(N' ') ", nullText);
                    break;
            }
            // A type matched by no case leaves the string empty, so TmpColumnType then returns an
            // empty definition.
            return columnType;
        }
    }
}
