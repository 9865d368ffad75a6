namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// 分解服务器实例格式串
    /// </summary>
    public class ServerInstanceInfo
    {
        /// <summary>
        /// 服务器名称
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// 服务SID
        /// </summary>
        public string ServerSID { get; set; }

        /// <summary>
        /// 服务器端口
        /// </summary>
        public string ServerPort { get; set; }
    }
}
