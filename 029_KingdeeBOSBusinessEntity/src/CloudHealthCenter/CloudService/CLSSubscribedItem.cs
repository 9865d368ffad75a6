using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.CloudService
{
    /// <summary>
    /// 服务记录
    /// </summary>
    public class CLSSubscribedItem
    {
        /// <summary>
        /// 清理项目的FormID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 清理项目的标准编码
        /// </summary>
        public String Code { get; set; }

        /// <summary>
        ///  最新访问时间
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        ///  刷新时间
        /// </summary>
        public DateTime RefreshTime { get; set; }
    }
}
