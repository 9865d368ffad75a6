/*
 * Declares the AMBAcct formula function with exactly eight arguments. Its Evaluate only defers to
 * KDBaseFunctionInfo, which answers #VALUE? for any other count and otherwise returns the base
 * EvaluateFunction result, an empty string.
 */
using FarPoint.CalcEngine;
using Kingdee.BOS.MeldaRo;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("AMBAcct")]
    public class AMBAcctFunctionInfo : KDBaseFunctionInfo
    {
        public override string Name
        {
            get
            {
                return "AMBAcct";
            }
        }
        public override int MinArgs
        {
            get
            {
                return 8;
            }
        }
        public override int MaxArgs
        {
            get
            {
                return 8;
            }
        }

        public override object Evaluate(object[] args)
        {
            return base.Evaluate(args);

        }
    }
}
