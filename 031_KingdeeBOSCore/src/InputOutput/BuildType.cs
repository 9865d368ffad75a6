using System;

namespace Kingdee.BOS.Core.InputOutput
{
    /// <summary>
    /// 构造方式
    /// </summary>
    [Serializable]
    public enum BuildType
    {
        /// <summary>
        /// 新增
        /// </summary>
        AddOne = 0,

        /// <summary>
        /// 转换
        /// </summary>
        Convert = 1
    }
}
