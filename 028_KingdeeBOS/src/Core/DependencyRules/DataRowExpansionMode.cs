namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 触发行与目标表数据行的关系
    /// </summary>
    public enum DataRowExpansionMode
    {
        /// <summary>
        /// 同级：目标表即触发表，数据行就是触发行
        /// </summary>
        Peer = 0,

        /// <summary>
        /// 触发行是目标行的上级：目标行为各触发行的下级行
        /// </summary>
        Parent = 1,

        /// <summary>
        /// 触发行是目标行的下级：目标行为各触发行所属的上级行
        /// </summary>
        Items = 2
    }
}
