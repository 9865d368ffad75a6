using System;

namespace Kingdee.BOS.Core.Enums
{
    /// <summary>
    /// 网格选中类型
    /// </summary>
    public enum ENUM_GridSelectedType
    {
        /// <summary>
        /// The zero value, so an uninitialized field of this type means no selection mode rather
        /// than single-row selection.
        /// </summary>
        None = 0,

        /// <summary>
        /// 单行选中
        /// </summary>
        SingleRow,

        /// <summary>
        ///多行选中
        /// </summary>
        MultiRow,

        /// <summary>
        /// 多格选中
        /// </summary>
        Cell,
    }

    /// <summary>
    /// 行类型
    /// </summary>
    [Flags]
    public enum ENUM_ROWTYPE
    {
        /// <summary>
        /// With [Flags], 0 means no flag is set, so test for it with equality rather than HasFlag.
        /// </summary>
        Default = 0,
        /// <summary>
        /// Each value is a distinct bit, so row types can be combined, e.g. Normal | Summary = 16 +
        /// 128 = 144.
        /// </summary>
        Header = 1,
        Normal = 16,
        Expand = 32,
        ExpandWaiting = 64,
        Summary = 128
    }
}
