namespace Kingdee.BOS.BusinessEntity.Warn
{
    /// <summary>
    /// One alert card for one user; Id is a long key while WarnId is kept as a string, so the two
    /// ids cannot be compared directly.
    /// </summary>
    public class WarnCardModel
    {
        /// <summary>
        /// 预警执行表的主键
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 预警Id
        /// </summary>
        public string WarnId { get; set; }

        /// <summary>
        /// 是否展示
        /// </summary>
        public bool IsShow { get; set; }

        /// <summary>
        /// 预警状态（上一次执行结果、启停状态等）
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// 卡片标题（可定义）
        /// </summary>
        public string CardTitle { get; set; }

        /// <summary>
        /// 预警名称
        /// </summary>
        public string WarnName { get; set; }

        /// <summary>
        /// 预警等级
        /// </summary>
        public int Level { get; set; }

    }
}
