using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.CloudService
{
    /// <summary>
    /// 云服务
    /// </summary>
    public class CloudServiceSubPluginInfo
    {
        /// <summary>
        /// 插件ID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 对象类型
        /// </summary>
        public String ClassType { get; set; }

        /// <summary>
        /// 插件编码
        /// </summary>
        public String Code { get; set; }
        
    }
}
