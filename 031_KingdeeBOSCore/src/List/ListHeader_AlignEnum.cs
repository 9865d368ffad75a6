namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 列表头对齐方式
    /// </summary>
    public enum ListHeader_AlignEnum
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default = 0,

        /// <summary>
        /// 左对齐
        /// </summary>
        Left = 1,

        /// <summary>
        /// 居中
        /// </summary>
        Center = 2,

        /// <summary>
        /// 右对齐
        /// </summary>
        Right = 3
    }
}
