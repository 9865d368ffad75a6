/*
 * Exposes the FarPoint calc engine's Average as a KD formula function. The argument limits and the
 * computation come from a wrapped FarPoint AverageFunctionInfo, while KDBaseFunctionInfo adds the
 * count check and turns exceptions into error text. It reports a decimal result type and dynamic
 * parameters, and it recalculates with items by default.
 */
using FarPoint.CalcEngine;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    /// <summary>
    /// 放于公式中仅仅计算
    /// </summary>
    [Serializable]
    [KDFunctionAttribDes("Average")]
    public class AverageFunctionInfo : KDBaseFunctionInfo
    {
        /// <summary>
        /// Fully qualified because, inside this namespace, this class's own name hides the FarPoint
        /// type of the same name.
        /// </summary>
        private FarPoint.CalcEngine.AverageFunctionInfo _averageFunc;

        /// <summary>
        /// Starts true, unlike the base default of false, and backs the overriding
        /// NeedRecalculateWithItem property.
        /// </summary>
        bool _NeedRecalculateWithItem = true;
        public AverageFunctionInfo()
        {
            _averageFunc = new FarPoint.CalcEngine.AverageFunctionInfo();
        }

        /// <summary>
        /// Runs only after the base Evaluate has checked the count against the wrapped limits. Any
        /// exception from FarPoint is caught there.
        /// </summary>
        protected override object EvaluateFunction(object[] args)
        {
            return _averageFunc.Evaluate(args);
        }

        public override int MaxArgs
        {
            get
            {
                return _averageFunc.MaxArgs;
            }
        }

        public override int MinArgs
        {
            get
            {
                return _averageFunc.MinArgs;
            }
        }

        public override string Name
        {
            get
            {
                return "Average";
            }
        }
        /// <summary>
        /// 函数返回结果类型
        /// </summary>
        public override Type DynamicParamType
        {
            get { return typeof(decimal); }
        }

        public override bool NeedRecalculateWithItem
        {
            get
            {
                return _NeedRecalculateWithItem;
            }
            set
            {
                _NeedRecalculateWithItem = value;
            }
        }

        /// <summary>
        /// 函数参数是否动态
        /// </summary>
        public override bool FuncParamDynamic
        {
            get
            {
                return true;
            }
        }
    }
}
