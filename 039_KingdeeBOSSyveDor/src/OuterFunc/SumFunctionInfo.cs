/*
 * Exposes the spreadsheet engine's built-in SUM as the Sum report function. Evaluation and the
 * argument limits both come from one FarPoint SumFunctionInfo created in the constructor.
 * DynamicParamType and FuncParamDynamic report the parameters as dynamic with type decimal.
 */
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("Sum")]
    public class SumFunctionInfo : KDBaseFunctionInfo
    {
        public SumFunctionInfo()
        {
            // The fully qualified name is needed because an unqualified SumFunctionInfo here would
            // resolve to this class itself.
            this._sumFunc = new FarPoint.CalcEngine.SumFunctionInfo();
        }

        protected override object EvaluateFunction(object[] args)
        {
            return this._sumFunc.Evaluate(args);
        }

        public override int MaxArgs
        {
            get
            {
                return this._sumFunc.MaxArgs;
            }
        }

        public override int MinArgs
        {
            get
            {
                return this._sumFunc.MinArgs;
            }
        }

        public override string Name
        {
            get
            {
                return "Sum";
            }
        }

        public override Type DynamicParamType
        {
            get
            {
                return typeof(decimal);
            }
        }

        public override bool NeedRecalculateWithItem
        {
            get
            {
                return this._NeedRecalculateWithItem;
            }
            set
            {
                this._NeedRecalculateWithItem = value;
            }
        }

        /// <summary>
        /// Always true, so this function's parameters are flagged as dynamic, with DynamicParamType
        /// giving their type.
        /// </summary>
        public override bool FuncParamDynamic
        {
            get
            {
                return true;
            }
        }

        private FarPoint.CalcEngine.SumFunctionInfo _sumFunc;

        private bool _NeedRecalculateWithItem = true;
    }
}
