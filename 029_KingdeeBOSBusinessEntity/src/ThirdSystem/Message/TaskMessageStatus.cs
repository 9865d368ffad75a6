namespace Kingdee.BOS.BusinessEntity.ThirdSystem.Message
{
    /// <summary>
    /// 待办通知状态。
    /// </summary>
    public enum TaskMessageStatus
    {
        /// <summary>
        /// The default, 0. The real states start at UnRead = 1.
        /// </summary>
        None,
        /// <summary>
        /// 未读。
        /// </summary>
        UnRead,
        /// <summary>
        /// 已读。
        /// </summary>
        Read,
        /// <summary>
        /// 已办。
        /// </summary>
        Deal,
        /// <summary>
        /// 删除待办。
        /// </summary>
        Delete
    }
}
