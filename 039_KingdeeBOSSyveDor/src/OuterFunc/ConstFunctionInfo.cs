/*
 * Declares the Const formula function, which returns its single argument unchanged.
 */
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("Const")]
    public class ConstFunctionInfo : KDBaseFunctionInfo
    {
        protected override object EvaluateFunction(object[] args)
        {
            // The base Evaluate has already ensured exactly one argument, so index 0 exists. A
            // null argument comes back as null.
            return args[0];
        }

        public override int MaxArgs
        {
            get
            {
                return 1;
            }
        }

        public override int MinArgs
        {
            get
            {
                return 1;
            }
        }

        public override string Name
        {
            get
            {
                return "Const";
            }
        }
    }
}
