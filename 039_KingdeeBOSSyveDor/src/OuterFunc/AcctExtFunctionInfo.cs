/*
 * Declares the AcctExt formula function with exactly seven arguments. Its Evaluate override only
 * forwards to KDBaseFunctionInfo, which returns #VALUE? for any other count and otherwise an empty
 * string, because this class supplies no EvaluateFunction.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("AcctExt")]
    public class AcctExtFunctionInfo : KDBaseFunctionInfo
    {
        public override string Name
        {
            get
            {
                return "AcctExt";
            }
        }
        public override int MinArgs
        {
            get
            {
                return 7;
            }
        }
        public override int MaxArgs
        {
            get
            {
                return 7;
            }
        }

        public override object Evaluate(object[] args)
        {
            return base.Evaluate(args);
        }
    }
}
