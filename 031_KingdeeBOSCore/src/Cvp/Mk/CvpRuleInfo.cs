using Kingdee.BOS;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Cvp.Mk
{
    /// <summary>
    /// 脱敏规则信息
    /// </summary>
    public class CvpRuleInfo
    {
        /// <summary>字段脱敏类型</summary>
        public string CvpType { get; set; }

        /// <summary>敏感字段处理方式</summary>
        public string CvpmtRule { get; set; }

        /// <summary>脱敏服务列表</summary>
        public List<CvpMskRule> MskRules { get; set; }
    }

    /// <summary>
    /// 脱敏服务
    /// </summary>
    public class CvpMskRule
	{
        /// <summary>脱敏类型</summary>
        public string CvpMkType { get; set; }

        /// <summary>系统预置</summary>
        public string IsSysPreset { get; set; }

        /// <summary>脱敏规则</summary>
        public string Rule { get; set; }
    }
}
