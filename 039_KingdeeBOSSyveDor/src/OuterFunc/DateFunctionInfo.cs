/*
 * Registers a function named "Date" that forwards evaluation and its argument limits to a FarPoint
 * DateFunctionInfo created with each instance.
 */
using FarPoint.CalcEngine;

using Kingdee.BOS.MeldaRo.Util;

using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    /// <summary>
    /// 自定义的DATE函数，这里主要是传入的年月日可以是一个日期型
    /// </summary>
    [Serializable]
    [KDFunctionAttribDes("Date")]
    public class DateFunctionInfo : KDBaseFunctionInfo
    {
        /// <summary>
        /// The FarPoint instance is created in the constructor and used both for evaluation and for
        /// the MinArgs and MaxArgs bounds.
        /// </summary>
        private FarPoint.CalcEngine.DateFunctionInfo _dateFunc;

        public DateFunctionInfo()
            : base()
        {
            _dateFunc = new FarPoint.CalcEngine.DateFunctionInfo();
        }

        /// <summary>
        /// Arguments are passed through unchanged, so the accepted argument types and the error
        /// results are those of the FarPoint implementation.
        /// </summary>
        protected override object EvaluateFunction(object[] args)
        {
            return ((FarPoint.CalcEngine.FunctionInfo)_dateFunc).Evaluate(args);
        }

        public override int MaxArgs
        {
            get
            {
                return ((FarPoint.CalcEngine.FunctionInfo)_dateFunc).MaxArgs;
            }
        }

        public override int MinArgs
        {
            get
            {
                return ((FarPoint.CalcEngine.FunctionInfo)_dateFunc).MinArgs;
            }
        }

        public override string Name
        {
            get
            {
                return "Date";
            }
        }
    }
}
