/*
 * Declares the AcctCash formula function, fixed at seven arguments. It relies entirely on
 * KDBaseFunctionInfo, so a correct call yields an empty string and design-time validation always
 * reports success.
 */
using FarPoint.CalcEngine;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("AcctCash")]
    public class AcctCashFunctionInfo : KDBaseFunctionInfo
    {

        public override string Name
        {
            get
            {
                return "AcctCash";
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
    }
}
