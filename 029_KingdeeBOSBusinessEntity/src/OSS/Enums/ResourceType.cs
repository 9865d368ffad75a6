namespace Kingdee.BOS.BusinessEntity.OSS.Enums
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum ResourceType
    {
        /// <summary>
        /// 空
        /// </summary>
        None,
        /// <summary>
        /// 资源同步集合
        /// </summary>
        ResourceSynchronizerProperties,
        /// <summary>
        /// 日志流主站集合
        /// </summary>
        OSLogMasterProperties,
        /// <summary>
        /// 日志流客户端集合
        /// </summary>
        OSClientProperties = 4,
        /// <summary>
        /// 日志流中台接收者集合
        /// </summary>
        HarvesterProperties = 8,
        /// <summary>
        /// ABtest主配置集合
        /// </summary>
        ABTestProperties = 16,
        /// <summary>
        /// 消息推送主配置集合
        /// </summary>
        KDMessagePushingProperties = 32
    }
}
