namespace Kingdee.BOS.Core.CloudHealthCenter.CloudService
{
    /// <summary>
    /// 云服务 - Item
    /// </summary>
    public class CloudServiceItem
    {
        /// <summary>
        /// 标识
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }
}
