/*
 * Holds form identifier strings, grouped by subsystem in nested static classes; only the cost
 * subsystem, SubSys_CB, is present.
 */
namespace IxbeNo.Core.FIN
{
    /// <summary> 表单标识常量 </summary>
    public class FINFormKeyConst
    {
        /// <summary>
        /// The class carries no state; its constants are read through the nested class without an
        /// instance.
        /// </summary>
        public FINFormKeyConst() { }

        /// <summary>
        /// 成本
        /// </summary>
        public static class SubSys_CB
        {
            /// <summary>
            /// 生产任务单类型待选项
            /// </summary>
            public const string V_CB_PROORDERTYPE = "V_CB_PROORDERTYPE";
            /// <summary>成本类型</summary>
            public const string CB_COMPLETIONCOST = "CB_COMPLETIONCOST";
            /// <summary>成本核算维度</summary>
            public const string CB_COMPLETIONCOSTQTYAMT = "CB_COMPLETIONCOSTQTYAMT";
        }
    }
}
