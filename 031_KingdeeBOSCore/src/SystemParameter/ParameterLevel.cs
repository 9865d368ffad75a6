namespace Kingdee.BOS.Core.SystemParameter
{
    /// <summary>
    /// 参数的级别（名称即存取参数时的级别文本）
    /// </summary>
    public enum ParameterLevel
    {
        /// <summary>
        /// 用户参数
        /// </summary>
        UserParameter
    }
}
