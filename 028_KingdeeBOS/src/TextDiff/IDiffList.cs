using System;

namespace Kingdee.BOS.TextDiff
{
    /// <summary>
    /// 参与差异比较的列表
    /// </summary>
    public interface IDiffList
    {
        /// <summary>
        /// 元素个数
        /// </summary>
        /// <returns></returns>
        int Count();

        /// <summary>
        /// 按索引获取可比较的元素
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        IComparable GetByIndex(int index);
    }
}
