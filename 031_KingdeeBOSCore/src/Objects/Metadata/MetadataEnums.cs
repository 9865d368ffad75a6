/*
 * Serializable enumerations describing metadata changes: what changed, the kind of change, the row
 * operation and which property area changed.
 */
using System;

namespace Kingdee.BOS.Core.Objects.Metadata
{
    /// <summary>
    /// 变更类型
    /// </summary>
    [Serializable]
    public enum ChangeType
    {
        BusinessInfo = 0,
        LayoutInfo = 1,
        Conflict = 2,
        Unknow = 3
    }

    /// <summary>
    /// 元数据变更类型
    /// </summary>
    [Serializable]
    public enum MetaChangeType
    {
        MetaChange = 0,
        ChangeConflict = 1
    }

    /// <summary>
    /// 操作类型
    /// </summary>
    [Serializable]
    public enum OperationType
    {
        Update = 0,
        Insert = 1,
        Delete = 2,
        /// <summary>
        /// None is 3 here, not 0, so default(OperationType) is Update; likewise,
        /// default(ChangeType) is BusinessInfo.
        /// </summary>
        None = 3
    }

    /// <summary>
    /// 属性变更类型
    /// </summary>
    [Serializable]
    public enum PropertyChangeType
    {
        Basic = 0,
        PlugIn = 1,
        EntityRule = 2,
        FormBusinessService = 3
    }
}
