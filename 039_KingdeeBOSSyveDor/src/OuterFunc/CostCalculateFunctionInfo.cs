/*
 * Declares the CBJS formula function with exactly fourteen arguments. It adds no computation or
 * validation, so KDBaseFunctionInfo returns an empty string for a correct call and #VALUE?
 * otherwise.
 */
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("CBJS")]
    public class CostCalculateFunctionInfo : KDBaseFunctionInfo
    {


        public override string Name
        {
            get
            {
                return "CBJS";
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 14;
            }
        }
        public override int MinArgs
        {
            get
            {
                return 14;
            }
        }
    }
}
