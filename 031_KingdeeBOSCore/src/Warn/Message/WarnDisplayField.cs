namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 预警消息设置的预警属性字段设置实体
    /// </summary>
    public class WarnDisplayField
    {
        /// <summary>
        /// 预警消息设置的基础资料 ID 
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 预警消息设置的唯一标识
        /// </summary>
        public long EntryId { get; set; }
        /// <summary>
        /// 预警消息设置的字段名称
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 预警消息设置的排序
        /// </summary>
        public int Seq { get; set; }
        /// <summary>
        /// 预警消息设置的统计方法
        /// </summary>
        public string TotalSet { get; set; }
        /// <summary>
        /// 预警消息设置的是否作链接
        /// </summary>
        public bool isLink { get; set; }
        public string FullKey { get; set; }
        /// <summary>
        /// 预警消息设置的显示宽度
        /// </summary>
        public string FieldWidth { get; set; }
        /// <summary>
        /// One field setting for a warning message. isLink marks whether the field is shown as a
        /// link.
        /// </summary>
        public WarnDisplayField()
        { }
    }
}
