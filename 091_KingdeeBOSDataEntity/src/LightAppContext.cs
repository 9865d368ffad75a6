namespace Kingdee.BOS {
    /// <summary>
    /// 轻应用上下文
    /// </summary>
    [System.Serializable]
    public class LightAppContext {
        /// <summary>
        /// 鉴权ticket
        /// </summary>
        public string ticket { get; set; }
        /// <summary>
        /// appid
        /// </summary>
        public string appid { get; set; }
        /// <summary>
        /// 企业Id
        /// </summary>
        public string eid { get; set; }
        /// <summary>
        /// 业务人员标识
        /// </summary>
        public string openid { get; set; }
        /// <summary>
        /// 业务人员名称
        /// </summary>
        public string username { get; set; }
        /// <summary>
        /// 云之家通讯录
        /// </summary>
        public string[] CloudContacts { get; set; }
        /// <summary>
        /// 设备Id
        /// </summary>
        public string DeviceId { get; set; }
    }
}
