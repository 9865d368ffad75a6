using System;

namespace Kingdee.BOS.BusinessEntity.OSS.Dto.Resource
{
    /// <summary>
    /// 运维平台给数据中心下发的A/B测试配置
    /// </summary>
    [Serializable]
    public class ABTestProperties
    {
        /// <summary>
        /// 帮助中心模式（1为云知识帮助中心）
        /// </summary>
        public int HelpCenterMode { get; set; }
    }
}
