namespace Kingdee.BOS.Core.Warn
{
    /// <summary>
    /// 提醒变量类型
    /// </summary>
    public enum WarnVariableType
    {
        /// <summary>
        /// None
        /// </summary>
        None,
        /// <summary>
        /// Nomal
        /// </summary>
        Nomal,
        /// <summary>
        /// 轻应用
        /// </summary>
        LightApp,
        /// <summary>
        /// 系统方案固定变量
        /// </summary>
        Solution,
    }
}
