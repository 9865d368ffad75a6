namespace Kingdee.BOS.BusinessEntity.OSS.Enums
{
    /// <summary>
    /// None = 0 is the default of an unset field. The other members number 1 to 3 in declaration
    /// order.
    /// </summary>
    public enum MonitorType
    {
        /// <summary>
        /// 空
        /// </summary>
        None,
        /// <summary>
        /// 桌面客户端
        /// </summary>
        Receive,
        /// <summary>
        /// 服务端
        /// </summary>
        Accept,
        /// <summary>
        /// 云之家客户端
        /// </summary>
        Export
    }
}
