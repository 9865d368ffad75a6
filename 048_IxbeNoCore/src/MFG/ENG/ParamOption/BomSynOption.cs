using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.Core.MFG.ENG.ParamOption
{
    /// <summary>
    /// BOM同步过滤条件
    /// </summary>
    [Serializable]
    public class BomSynOption
    {
        /// <summary>
        /// BOM录入界面参数
        /// </summary>
        public BusinessInfo BSCBusinessInfo { get; set; }

        /// <summary>
        /// BOM-组织间同步单据的工厂Id
        /// </summary>
        public long SrcOrgId { get; set; }

        /// <summary>
        /// BOM-组织间同步单据的工厂Id
        /// </summary>
        public long useOrgId { get; set; }

        /// <summary>
        /// BOM-组织间同步单据的bomid
        /// </summary>
        public List<long> bomIds { get; set; }

        /// <summary>
        /// BOM-工厂应用同步-列表显示条件过滤 应用工厂Id
        /// </summary>
        public long UseOrgId { get; set; }

        /// <summary>
        /// BOM-工厂应用同步-列表显示条件过滤 物料BOM masterId
        /// </summary>
        public List<long> BomMasterIds { get; set; }
    }
}
