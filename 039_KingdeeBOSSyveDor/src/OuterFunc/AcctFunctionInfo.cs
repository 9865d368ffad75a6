/*
 * Declares the Acct formula function with exactly seven arguments. Evaluate just passes the
 * arguments to KDBaseFunctionInfo, so six or eight arguments give #VALUE? and seven give the empty
 * base result.
 */
using FarPoint.CalcEngine;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("Acct")]
    public class AcctFunctionInfo : KDBaseFunctionInfo
    {

        public override string Name
        {
            get
            {
                return "Acct";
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
