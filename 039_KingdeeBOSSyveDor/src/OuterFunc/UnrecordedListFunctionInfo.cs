/*
 * Declares the WRZ report function, which takes exactly five arguments, and adds a GUI-time check.
 * Validate4GUI builds an OperationResult and runs the private Validate on it. Validate only checks
 * that the second argument is present and not blank; if it is missing, Validate adds a fatal
 * validation error saying the seller organization is required and sets IsSuccess to false.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("WRZ")]
    public class UnrecordedListFunctionInfo : KDBaseFunctionInfo
    {
        public override int MaxArgs
        {
            get
            {
                return 5;
            }
        }

        public override int MinArgs
        {
            get
            {
                return 5;
            }
        }

        public override string Name
        {
            get
            {
                return "WRZ";
            }
        }

        public override IOperationResult Validate4GUI(object[] args)
        {
            OperationResult opResult = new OperationResult();
            Validate(args, opResult);
            return opResult;
        }

        private void Validate(object[] args, IOperationResult opResult)
        {
            // Reads args[1] directly, so args must hold at least two entries. A null entry counts
            // as empty, and whitespace such as " " fails just like "" because IsNullOrWhiteSpace
            // is used.
            string str = args[1] == null ? string.Empty : args[1].ToString();
            if (string.IsNullOrWhiteSpace(str))
            {
                string operation = ResManager.LoadKDString("合法性检测", "002410030023543", SubSystemType.REPORT, new object[0]);
                string text = ResManager.LoadKDString("[销售方组织]为必录", "002410000001427", SubSystemType.REPORT, new object[0]);
                // The other arguments are not checked here, and a passing check leaves opResult as
                // it was constructed.
                opResult.ValidationErrors.Add(new ValidationErrorInfo(string.Empty, "0", 0, 0, "0", text, operation, ErrorLevel.FatalError));
                opResult.IsSuccess = false;
            }
        }
    }
}
