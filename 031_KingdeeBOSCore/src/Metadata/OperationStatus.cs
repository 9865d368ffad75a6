using System;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 操作状态
    /// </summary>
    [Serializable]
    public enum OperationStatus
    {
        /// <summary>
        /// Values are stored as integers, so the existing numbers must not be renumbered.
        /// </summary>
        ADDNEW = 0,
        VIEW = 1,
        EDIT = 2,
        DISASSEMBLY = 3,
        /// <summary>未设置. 4 is the next free number, chosen without evidence.</summary>
        NOTSET = 4,
        /// <summary>新增或查看. 5 is the next free number, chosen without evidence.</summary>
        ADDORVIEW = 5
    }
}
