namespace Kingdee.BOS.Core.Trial
{
    /// <summary>
    /// 试用状态
    /// </summary>
    public enum TrialStatus
    {
        /// <summary>
        /// 有限试用
        /// </summary>
        Limtrial,
        /// <summary>
        /// 第一年使用期
        /// </summary>
        Ontrial,
        /// <summary>
        /// 使用期已过
        /// </summary>
        Exptrial,
        /// <summary>
        /// 禁用
        /// </summary>
        TrialForbid,
        /// <summary>
        /// 未试用
        /// </summary>
        Untrial = 5
    }
}
