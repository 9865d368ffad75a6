/*
 * Carries the parameters for computing lowest BOM codes: the caller, preview flags, the accepted
 * BOM statuses, the nesting check metadata and an extension option passed between services.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using System;
using System.ComponentModel;

namespace IxbeNo.Core.MFG.PLN.ParamOption
{
    [Serializable]
    public class LowestBomCodeOption : ICloneable
    {
        /// <summary>
        /// The DefaultValue attributes on the flags are metadata only and the constructor does not
        /// apply them. IncludeSubstitute therefore starts false and BomStatus starts at zero.
        /// </summary>
        public LowestBomCodeOption(FormMetadata nestingCheckMetadata)
        {
            this.NestingCheckMetaData = nestingCheckMetadata;
            this.LBomCoudeTaskId = string.Empty;
            this.ExtendOption = OperateOption.Create();
        }

        /// <summary>
        /// 是否MRP调用
        /// </summary>
        [DefaultValue(false)]
        public bool IsFromMrpCalc { get; set; }

        /// <summary>
        /// 是否显示单个物料的最底层BOM编码（数据预览时使用）
        /// </summary>
        [DefaultValue(false)]
        public bool IsShowDetail { get; set; }

        /// <summary>
        /// 是否考虑替代（数据预览时使用）
        /// </summary>
        [DefaultValue(true)]
        public bool IncludeSubstitute { get; set; }

        /// <summary>
        /// BOM单状态
        /// </summary>
        [DefaultValue(BOSEnums.Enu_BillStatus.CAISSUE | BOSEnums.Enu_BillStatus.DOOPENED | BOSEnums.Enu_BillStatus.AUDITED)]
        public BOSEnums.Enu_BillStatus BomStatus { get; set; }

        /// <summary>
        /// 套裁加工检测元数据
        /// </summary>
        public FormMetadata NestingCheckMetaData { get; private set; }

        public string LBomCoudeTaskId { get; set; }

        /// <summary>
        /// 扩展OPTION,用于业务之间透传参数及ID
        /// </summary>
        public OperateOption ExtendOption { get; set; }

        /// <summary>
        /// Builds a new instance from the same metadata only. Flags, BomStatus, the task ID and
        /// ExtendOption are reset rather than copied.
        /// </summary>
        public object Clone()
        {
            return new LowestBomCodeOption(this.NestingCheckMetaData);
        }

        public struct T_NewBomFromIntegrityCheckParam
        {
            public long OrgId;
            public long MaterialId;
            public int SourceCaller;
        }
    }
}
