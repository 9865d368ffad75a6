namespace Kingdee.BOS.Core.NetworkCtrl
{
    /// <summary>
    /// 计数器返回结果
    /// </summary>
    [System.Serializable]
    public class BFNetworkCtrlResult
    {
        /// <summary>
        /// 并发控制ID
        /// </summary>
        public string NetCtrlID { get; set; }
        /// <summary>
        /// 使用并发控制计数器是否成功
        /// </summary>
        public bool StartSuccess { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 存在而被占用的租户
        /// </summary>
        public string ConflictUserName { get; set; }
        /// <summary>
        /// 是否需要在使用完之后计数器加 1
        /// </summary>
        public bool DoRecord { get; set; }

        /// <summary>
        /// BillID and ObjectName identify the bill and object that the result refers to.
        /// </summary>
        public string BillID { get; set; }
        public string ObjectName { get; set; }
    }

}
