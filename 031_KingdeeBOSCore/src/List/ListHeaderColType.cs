/*
 * Holds the ColType enum of list header column data types, each with an explicit code.
 */
namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 列表头列类型
    /// </summary>
    public static class ListHeaderColType
    {
        /// <summary>
        /// 列数据类型
        /// </summary>
        public enum ColType
        {
            IntType = 11,
            StringType = 16,
            DateType = 5,
            DateTimeType = 6,
            DecimalType = 7,
            /// <summary>
            /// EnumType is the only negative code, and the codes are not sequential.
            /// </summary>
            EnumType = -1
        }
    }
}
