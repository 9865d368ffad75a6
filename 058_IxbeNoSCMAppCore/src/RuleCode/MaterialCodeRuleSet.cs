/*
 * Holds the three ids that tie a material, as used by one organization, to the lot code rule set
 * on it.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.Contracts;
using System;

namespace IxbeNo.SCM.App.Core.RuleCode
{
    /// <summary>
    /// 物料规则配置：存储物料单据上的批号规则相关设置值
    /// </summary>
    class MaterialCodeRuleSet
    {
        /// <summary>
        /// 物料内码
        /// </summary>
        public Int64 MaterialMasterId { get; set; }

        /// <summary>
        /// 使用组织
        /// </summary>
        public Int64 UseOrgId { get; set; }

        /// <summary>
        /// 物料上批号规则的配置
        /// </summary>
        public Int64 CodeRuleId { get; set; }

        /// <summary>
        /// The arguments are assigned in the order given and nothing is checked, so zero ids are
        /// stored as they are.
        /// </summary>
        public MaterialCodeRuleSet(Int64 materialId, Int64 useOrgId, Int64 codeRuleId)
        {
            this.MaterialMasterId = materialId;
            this.UseOrgId = useOrgId;
            this.CodeRuleId = codeRuleId;
        }
    }
}
