using System;

namespace IxbeNo.FIN.Core.Object.GL
{
    /// <summary>
    /// One run of an automatic voucher scheme, with its start and end times and its result.
    /// </summary>
    public class VchAutoBuildSchRecordObject
    {
        /// <summary>
        /// 自动生成方案ID
        /// </summary>
        public int SchemeId { get; set; }
        /// <summary>
        /// 开始建单时间
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// 结束建单时间
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 结果
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// 结果描述
        /// </summary>
        public string ResultDesc { get; set; }
    }
}
