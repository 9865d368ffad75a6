namespace IxbeNo.Core.Mobile.Objects.GoldenTax
{
    /// <summary>
    /// Holds a client secret along with the client id, so instances must not be logged or echoed
    /// back.
    /// </summary>
    public class PiaoZoneClient
    {
        /// <summary>
        /// 公司税号
        /// </summary>
        public string TaxNumber { set; get; }

        /// <summary>
        /// 票账通ClientId
        /// </summary>
        public string PiaoZoneClientId { set; get; }

        /// <summary>
        /// 票账通客户密钥
        /// </summary>
        public string PiaoZoneClientSecret { set; get; }
    }
}
