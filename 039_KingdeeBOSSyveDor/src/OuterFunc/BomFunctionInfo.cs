/*
 * Declares the Bom formula function with exactly three arguments and a design-time check that the
 * first two, product and material, are filled in. Validate4GUI hands a fresh result to the private
 * Validate. That method appends one SysError per missing value and clears IsSuccess, so both gaps
 * can be reported at once. The third argument is not checked.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("Bom")]
    public class BomFunctionInfo : KDBaseFunctionInfo
    {
        public override int MaxArgs
        {
            get
            {
                return 3;
            }
        }

        public override int MinArgs
        {
            get
            {
                return 3;
            }
        }

        public override string Name
        {
            get
            {
                return "Bom";
            }
        }

        public override IOperationResult Validate4GUI(object[] args)
        {
           IOperationResult result = new OperationResult();
            Validate(args, result);
            return result;
        }

        private void Validate(object[] args, IOperationResult opResult)
        {
            // A null or whitespace-only product at index 0 counts as missing. Indexing assumes
            // args has at least two elements.
            string rptItem = args[0] == null ? string.Empty : args[0].ToString();

            if (string.IsNullOrWhiteSpace(rptItem))
            {
                string title = ResManager.LoadKDString("合法性检测", "002410030023543", SubSystemType.REPORT);
                string text = ResManager.LoadKDString("[产品]为必录", "002410000001407", SubSystemType.REPORT);
                opResult.ValidationErrors.Add(new BOS.Core.Validation.ValidationErrorInfo(string.Empty, "0", 0, 0, "0", text, title, BOS.Core.Validation.ErrorLevel.SysError));
                opResult.IsSuccess = false;
            }

            // The same variable is reused for the material at index 1, and each check adds its own
            // error text.
            rptItem = args[1] == null ? string.Empty : args[1].ToString();

            if (string.IsNullOrWhiteSpace(rptItem))
            {
                string title = ResManager.LoadKDString("合法性检测", "002410030023543", SubSystemType.REPORT);
                string text = ResManager.LoadKDString("[物料]为必录", "002410000001408", SubSystemType.REPORT);
                opResult.ValidationErrors.Add(new BOS.Core.Validation.ValidationErrorInfo(string.Empty, "0", 0, 0, "0", text, title, BOS.Core.Validation.ErrorLevel.SysError));
                opResult.IsSuccess = false;
            }
        }
    }
}
