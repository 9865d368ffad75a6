namespace Kingdee.BOS.BusinessEntity.Warn
{
    /// <summary>
    /// 预警卡片详细列表数据模型
    /// </summary>
    public class WarnCardDetailModel
    {
        /// <summary>
        /// 数据主键
        /// </summary>
       public string Id { get; set; }

        /// <summary>
        /// 消息Id
        /// </summary>
        public string MessageID { get; set; }

        /// <summary>
        /// 处理状态
        /// </summary>
        public int ProcessStatus { get; set; }

        /// <summary>
        /// 消息标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 消息描述
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 消息等级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 执行时间
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// 预警名称
        /// </summary>
        public string Name { get; set; }
    }
}
