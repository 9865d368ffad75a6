/*
 * Declares the AMBItem formula function, which takes exactly 13 arguments. Evaluation comes from
 * KDBaseFunctionInfo, and its design-time validation adds no errors.
 */
using Kingdee.BOS.Core.DynamicForm;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("AMBItem")]
    public class AItemFunctionInfo : KDBaseFunctionInfo
    {
        public override string Name
        {
            get
            {
                return "AMBItem";
            }
        }
        public override int MinArgs
        {
            get
            {
                return 13;
            }
        }
        public override int MaxArgs
        {
            get
            {
                return 13;
            }
        }
        /// <summary>
        /// No argument is inspected. Unlike the base, IsSuccess is not set here, so it keeps
        /// whatever OperationResult starts with.
        /// </summary>
        public override IOperationResult Validate4GUI(object[] args)
        {
            IOperationResult result = new OperationResult();

            return result;
        }

    }
}
