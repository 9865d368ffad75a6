using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    /// <summary>
    /// 下游单据目标组织基础资料过滤条件元素,用于设置单据转换层的人员过滤条件等
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class TargetOrgBDFilterElement
    {
        /// <summary>
        /// 基础资料标识
        /// </summary>
        [SimpleProperty]
        public String BaseDataFieldKey { get; set; }

        /// <summary>
        /// 实体标识关联属性值标识,比如人员的部门,用于目标查找指定部门下的人员
        /// </summary>
        [SimpleProperty]
        public String RefPropertyKey { get; set; }

        /// <summary>
        /// 过滤条件
        /// </summary>
        [SimpleProperty(true)]
        public String Filter { get; set; }

    }
}
