using System;

namespace Kingdee.BOS.Apm.DataChange
{
    /// <summary>
    /// Numeric values are fixed: 0 unknown, 1 none, 2 insert, 3 update, 4 delete.
    /// </summary>
    [Serializable]
    public enum DataOperateType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknow = 0,
        /// <summary>
        /// 没有变更
        /// </summary>
        None = 1,
        /// <summary>
        /// 新增
        /// </summary>
        Insert = 2,
        /// <summary>
        /// 修改
        /// </summary>
        Update = 3,
        /// <summary>
        /// 删除
        /// </summary>
        Delete = 4
    }
}
