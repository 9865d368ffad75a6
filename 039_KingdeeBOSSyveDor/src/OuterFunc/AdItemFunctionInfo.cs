/*
 * Declares the AMBDynamicItem formula function, fixed at fourteen arguments, with inherited
 * evaluation.
 */
using Kingdee.BOS.Core.DynamicForm;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("AMBDynamicItem")]
    public class ADItemFunctionInfo : KDBaseFunctionInfo
    {

        public override string Name
        {
            get
            {
                return "AMBDynamicItem";
            }
        }
        public override int MinArgs
        {
            get
            {
                return 14;
            }
        }
        public override int MaxArgs
        {
            get
            {
                return 14;
            }
        }

        public override IOperationResult Validate4GUI(object[] args)
        {
            // Returns a fresh result without inspecting any argument. IsSuccess is left at
            // OperationResult's starting value rather than set as the base does.
            return new OperationResult();
        }

    }
}
