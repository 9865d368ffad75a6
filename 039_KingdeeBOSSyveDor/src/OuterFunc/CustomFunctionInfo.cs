/*
 * Exposes a custom function to the FarPoint calculation engine under the name held in
 * FunctionName, with its argument limits taken from the parameters of FunctionElement.
 */
using FarPoint.CalcEngine;

using Kingdee.BOS.SyveDor.Interfaces;
using Kingdee.BOS.SyveDor.OuterFunc.CustomFunc;

using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    public class CustomFunctionInfo : KDBaseFunctionInfo, ICustomFunction
    {
        public string FunctionName { get; set; }

        /// <summary>
        /// 自定义函数的具体内容部分
        /// </summary>
        public FunctionElement FunctionElement { get; set; }

        public override string Name
        {
            get
            {
                return FunctionName;
            }
        }

        /// <summary>
        /// One more argument than the declared parameters is allowed, e.g. 2 parameters give
        /// MinArgs 2 and MaxArgs 3; with no FunctionElement any count from 0 to 256 passes.
        /// </summary>
        public override int MaxArgs
        {
            get
            {
                if (this.FunctionElement == null)
                {
                    return 256;
                }
                return this.FunctionElement.Params.Count + 1;
            }
        }

        public override int MinArgs
        {
            get
            {
                if (this.FunctionElement == null)
                {
                    return 0;
                }

                return this.FunctionElement.Params.Count;
            }
        }

        /// <summary>
        /// Any exception from EvaluateFunction becomes a string of "#" followed by the message, so
        /// a failing call yields a value instead of passing the exception on.
        /// </summary>
        public override object Evaluate(object[] args)
        {
            object ret = null;
            try
            {
                ret = EvaluateFunction(args);
            }
            catch (Exception e)
            {
                ret = string.Format("#{0}", e.Message);
            }
            return ret;
        }

        public override bool FuncParamDynamic
        {
            get
            {
                return false;
            }
        }
    }
}
