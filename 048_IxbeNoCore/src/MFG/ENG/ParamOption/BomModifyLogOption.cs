using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.ParamOption
{
    /// <summary>
    /// BOM变更日志查询
    /// </summary>
    [Serializable]
    public class BomModifyLogOption
    {
        /// <summary>
        /// BOM组织
        /// </summary>
        public int HeadUseOrgId { get; set; }

        /// <summary>
        /// BOM编号
        /// </summary>
        public List<int> HeadBomId { get; set; }

        /// <summary>
        /// 更改方式
        /// </summary>
        public List<string> HeadModifyType { get; set; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime BeginModifyDate { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndModifyDate { get; set; }

        /// <summary>
        /// 更改人
        /// </summary>
        public int HeadModifierId { get; set; }

        /// <summary>
        /// 父项编码
        /// </summary>
        public int ParMaterialId { get; set; }

        /// <summary>
        /// 子项编码
        /// </summary>
        public int ChildMaterialId { get; set; }
    }
}
