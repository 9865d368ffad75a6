/*
 * Declares the ACCTITEMHZS formula function with exactly eleven arguments. Its design-time
 * validation accepts any input.
 */
using Kingdee.BOS.Core.DynamicForm;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("ACCTITEMHZS")]
    public class AcctItemHzsFunctionInfo : KDBaseFunctionInfo
    {

        public override string Name
        {
            get
            {
                return "ACCTITEMHZS";
            }
        }
        public override int MinArgs
        {
            get
            {
                return 11;
            }
        }
        public override int MaxArgs
        {
            get
            {
                return 11;
            }
        }

        public override IOperationResult Validate4GUI(object[] args)
        {
            IOperationResult result = new OperationResult();
            // Success is set explicitly without reading args, so even an empty or short array
            // passes this check.
            result.IsSuccess = true;
            return result;
        }



    }
}
