namespace Kingdee.BOS.BizTipsInfo
{
    /// <summary>
    /// 一组业务提示（同一编码下各层级的提示）
    /// </summary>
    public interface IBizTipsInfos
    {
        /// <summary>
        /// 提示信息的ID
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// 提示编码
        /// </summary>
        string Number { get; set; }

        /// <summary>
        /// 是否强制更新
        /// </summary>
        bool IsForceUpdate { get; set; }

        /// <summary>
        /// 业务对象标识
        /// </summary>
        string ObjectTypeId { get; set; }

        /// <summary>
        /// 是否有效
        /// </summary>
        bool IsValid();
    }
}
