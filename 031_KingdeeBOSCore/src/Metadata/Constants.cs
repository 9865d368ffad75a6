namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 元数据用到的常量
    /// </summary>
    public static class Constants
    {
        /// <summary>空字符串（可用于常量表达式与特性参数）</summary>
        public const string EmptyString = "";
    }
}
