using System;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 移动配置
    /// </summary>
    [Serializable]
    public class MobConfig
    {
        /// <summary>
        /// 用户id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 用户id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 配置编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 配置内容
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// xml定义
        /// </summary>
        public string XmlValue { get; set; }
    }
}
