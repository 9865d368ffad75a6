/*
 * Extends SqlBomExpandOption with a material count, a flag for selecting BOM child rows, and an
 * outsource-display flag that starts on.
 */
using System;

namespace IxbeNo.Core.MFG.ENG.ParamOption
{
    /// <summary>
    /// 性能优化中COM展开参数
    /// </summary>
    [Serializable]
    public class BomExpandOption_ForPSV : SqlBomExpandOption
    {
        public BomExpandOption_ForPSV(Kingdee.BOS.Core.Metadata.FormMetadata bomMetadata)
            : base(bomMetadata)
        {
            // This runs after the base constructor, so the flag is true until a caller changes it.
            this.IsShowOutSource = true;
        }

        /// <summary>
        /// 物料数量,用来平衡数量
        /// 用于bd_Bom_Basic
        /// </summary>
        public int MaterialNum { get; set; }
        public bool IsShowOutSource { get; set; }

        /// <summary>
        /// 是否为选BOM用的下层用料明细
        /// </summary>
        public bool IsForSelBomChildren { get; set; }
    }
}
