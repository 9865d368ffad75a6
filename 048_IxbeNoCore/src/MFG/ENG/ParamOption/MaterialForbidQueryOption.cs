using Kingdee.BOS.Core.Metadata;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxbeNo.Core.MFG.ENG.ParamOption
{
    /// <summary>
    /// 禁用子项查询的查询参数包
    /// </summary>
    [Serializable, Description("禁用子项查询的查询参数包")]
    public class MaterialForbidQueryOption
    {
        /// <summary>
        /// 使用组织
        /// </summary>
        public List<long> UseOrgIdList { get; set; }

        /// <summary>
        /// 指定查询的业务对象
        /// </summary>
        public BusinessInfo QueryBusinessInfo { get; set; }
        /// <summary>
        /// 待查询的物料内码列表
        /// </summary>
        public List<long> MaterialIdLst { get; set; }

        /// <summary>
        /// 单个使用组织（优先级高于 UseOrgIdList）
        /// </summary>
        public long UseOrgId { get; set; }
    }
}
