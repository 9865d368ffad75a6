namespace Kingdee.BOS.ORM.DataEntity
{
    /// <summary>
    /// 合并语句中目标行匹配时的操作
    /// </summary>
    public enum MatchedOption
    {
        /// <summary>
        /// 更新
        /// </summary>
        Update = 0,

        /// <summary>
        /// 删除
        /// </summary>
        Delete = 1
    }
}
