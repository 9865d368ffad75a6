/*
 * Declares the CHSF report function, which takes eight or nine arguments and supplies its own
 * designer-side check instead of the shared one. The check looks only at the eighth argument, the
 * retrieval type in the summary. When that argument is null or whitespace, it records a fatal
 * validation error and marks the result unsuccessful.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    /// <summary>
    /// CHSF(账簿内码,记账账簿,会计月期,物料名称,属性值,数量字段,是否核对数量,取数类型,期次)
    /// </summary>
    [Serializable]
    [KDFunctionAttribDes("CHSF")]
    public class InventoryTransceiverFunctionInfo: KDBaseFunctionInfo
    {
        public override int MaxArgs
        {
            get { return 9; }
        }

        /// <summary>
        /// Only the ninth argument, the period in the summary, may be left out.
        /// </summary>
        public override int MinArgs
        {
            get { return 8; }
        }

        public override string Name
        {
            get { return "CHSF"; }
        }

        public override IOperationResult Validate4GUI(object[] args)
        {
            IOperationResult result = new OperationResult();
            // The result starts as a fresh OperationResult, and only Validate can add errors or
            // clear IsSuccess.
            Validate(args, result);
            return result;
        }

        private void Validate(object[] args, IOperationResult opResult)
        {
            // Index 7 is the eighth argument, which the minimum of 8 always provides. A null
            // becomes an empty string so the whitespace test below also catches it.
            var type = args[7] == null ? string.Empty : args[7].ToString();
            if (string.IsNullOrWhiteSpace(type))
            {
                var seq = ResManager.LoadKDString("合法性检测", "002410030023543", SubSystemType.BOS);
                var message = ResManager.LoadKDString("[取数类型]为必录", "002410000001412", SubSystemType.BOS);
                opResult.ValidationErrors.Add(new ValidationErrorInfo(
                    string.Empty, "0", 0,0, "0", message, seq, ErrorLevel.FatalError));
                opResult.IsSuccess = false;
            }
        }
    }
}
