namespace Kingdee.BOS.Core.Warn
{
    /// <summary>
    /// 合同信息
    /// </summary>
    public class WarnContractsInfo
    {
        /// <summary>
        /// 电话
        /// </summary>
        public string Tel { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Id
        /// </summary>
        public object Id { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }
    }
}
