using System;

namespace IxbeNo.FIN.Core.Object.GL
{
    /// <summary>
    /// The schedule of an automatic voucher scheme. Day, Hour, Minute and Second are read together
    /// with Frequency.
    /// </summary>
    public class VchAutoBuildSchemeObject
    {
        /// <summary>
        /// 自动生成凭证方案内码
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 建单类型
        /// </summary>
        public string BuildType { get; set; }
        /// <summary>
        /// 建单人类型
        /// </summary>
        public string CreatorType { get; set; }
        /// <summary>
        /// 建单人
        /// </summary>
        public int SelCreatorId { get; set; }
        /// <summary>
        /// 执行时间选择
        /// </summary>
        public string Frequency { get; set; }
        /// <summary>
        /// 日
        /// </summary>
        public int Day { get; set; }
        /// <summary>
        /// 时
        /// </summary>
        public int Hour { get; set; }
        /// <summary>
        /// 分
        /// </summary>
        public int Minute { get; set; }
        /// <summary>
        /// 秒
        /// </summary>
        public int Second { get; set; }
        /// <summary>
        /// 下次执行时间
        /// </summary>
        public DateTime NextExeTime { get; set; }
    }
}
