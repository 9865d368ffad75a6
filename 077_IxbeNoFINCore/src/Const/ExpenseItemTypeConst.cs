using System;

namespace IxbeNo.FIN.Core.Const
{
    /// <summary>
    /// 描   述：成本项目常量
    /// </summary>
    public class ExpenseItemTypeConst
    {
        /// <summary>
        /// 描   述：费用项目类型-材料费
        /// </summary>
        public const String CL = "CL";

        /// <summary>
        /// 描   述：费用项目类型-委外加工费
        /// </summary>
        public const String WW = "WW";

        /// <summary>
        /// 描   述：费用项目类型-制造费用
        /// </summary>
        public const String CX = "CX";

        /// <summary>
        /// 描   述：费用项目类型-燃料费
        /// </summary>
        public const String ZZ = "ZZ";

        /// <summary>
        /// 描   述：费用项目类型-采购费用
        /// </summary>
        public const String CG = "CG";

        /// <summary>
        /// 描   述：费用项目类型-其他
        /// </summary>
        public const String OTHER = "OT";
        /// <summary>
        /// 描   述：费用项目类型-营销费用
        /// </summary>
        public const String SM = "SM";
    }
}
