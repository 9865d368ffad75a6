namespace IxbeNo.Core.MFG.PRD.MoveMtrl
{
    using System.Collections.Generic;
    using static IxbeNo.Core.MFG.EnumConst.Enums;

    /// <summary>
    /// 超领用料领料时，一个超领用料清单与多个生产订单之间的领料方式
    /// </summary>
    public class BulkMoveMtrlParam
    {
        /// <summary>
        /// 是否按物料相同进行批量
        /// </summary>
        public bool IsTheSameProduct { get; set; }

        /// <summary>
        /// 是否按配方相同进行批量
        /// </summary>
        public bool IsTheSameBom { get; set; }

        /// <summary>
        /// 是否按下推单据体相同进行批量
        /// </summary>
        public Enu_MoveMtrlOrder MoveMtrlOrder { get; set; }

        /// <summary>
        /// 用户选中的生产订单物料清单ID集合
        /// </summary>
        public List<long> SelectedMoEntryIds { get; set; }
    }
}
