namespace Kingdee.BOS.Core.BusinessFlow
{
    /// <summary>
    /// 参数方向
    /// </summary>
    public enum ArgumentDirection
    {
        /// <summary>
        /// 默认入参
        /// </summary>
        In,
        /// <summary>
        /// 出参
        /// </summary>
        Out,
        /// <summary>
        /// 出入参都有，默认入参
        /// </summary>
        InOut
    }
}
