using System;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// Switches that choose which data-rule sources apply; every flag defaults to false when unset.
    /// </summary>
    public class BaseDataRuleSourceConfig
    {
        /// <summary>
        /// 单据层数据权限配置
        /// </summary>
        public Boolean IsUseFormDataRule { get; set; }

        /// <summary>
        /// 是否启用纯基础资料规则顺序
        /// </summary>
        public Boolean isUseOnlyBaseDataRuleForRpt { get; set; }

        /// <summary>
        /// 是否应用列表下查
        /// </summary>
        public Boolean IsEnabledDetialDRForList { get; set; }

        /// <summary>
        /// 是否应用序时簿下查权限
        /// </summary>
        public Boolean IsEnabledDetialDRForOpenOrder { get; set; }

        /// <summary>
        /// 是否启用数据规则存在授权数据则应用
        /// </summary>
        public Boolean IsEnabledDataRuleApplyNotEmptyRole { get; set; }
    }
}
