namespace Kingdee.BOS.Mobile.Printer.Common
{
    /// <summary>
    /// 元素类型
    /// </summary>
    public enum PrintElementType
    {
        /// <summary>
        /// 头部
        /// </summary>
        Header,
        /// <summary>
        /// 体
        /// </summary>
        Body,
        /// <summary>
        /// 尾部
        /// </summary>
        Footer
    }
}
