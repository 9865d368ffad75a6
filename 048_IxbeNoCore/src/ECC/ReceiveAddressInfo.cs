namespace IxbeNo.Core.ECC
{
    /// <summary>
    /// 收货地址信息
    /// </summary>
    public class ReceiveAddressInfo
    {
        /// <summary>
        /// 收货人电话
        /// </summary>
        public string ReceiverPhone { get; set; }

        /// <summary>
        /// 收货人手机
        /// </summary>
        public string ReceiverMobile { get; set; }

        /// <summary>
        /// 收货人姓名
        /// </summary>
        public string ReceiverName { get; set; }

        /// <summary>
        /// 收货人邮编
        /// </summary>
        public string ReceiverZip { get; set; }

        /// <summary>
        /// 完整地址
        /// </summary>
        public string FullAddress { get; set; }
    }
}
