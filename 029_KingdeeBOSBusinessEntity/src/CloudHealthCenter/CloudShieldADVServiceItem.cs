using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// 云盾服务子类
    /// </summary>
    public class CloudShieldADVServiceItem
    {
        /// <summary>
        /// 名称
        /// </summary>
        public String Name { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        public String Value { get; set; }

        /// <summary>
        /// 是否正常
        /// </summary>
        public bool IsNormal { get; set; }
    }
}
