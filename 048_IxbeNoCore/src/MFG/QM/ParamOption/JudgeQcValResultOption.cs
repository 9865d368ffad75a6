using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using System;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
    /// <summary>
    /// 判断检验值的结果的参数option
    /// </summary>
    [Serializable]
    public class JudgeQcValResultOption
    {
        /// <summary>
        /// 检验值的结果
        /// </summary>
        public Enu_QM_InspectResult ItemStatus { get; set; }
        /// <summary>
        /// 指标检验的比较符
        /// </summary>
        public Enu_QM_CompareSymbol CompareSymbol { get; set; }
        /// <summary>
        /// 指标检验的目标值
        /// </summary>
        public decimal TargetVal { get; set; }
        /// <summary>
        /// 指标检验的上限
        /// </summary>
        public decimal UpLimit { get; set; }
        /// <summary>
        /// 指标检验的下限
        /// </summary>
        public decimal DownLimit { get; set; }
        /// <summary>
        /// 指标检验的检验值
        /// </summary>
        public decimal InspectVal { get; set; }
    }
}
