/*
 * Declares the AdjustData formula function with exactly twelve arguments. For the design-time
 * editor it runs three independent checks: the two organization arguments must differ, the item
 * must be filled and the data type must be filled. Each failed check adds its own SysError entry
 * and clears IsSuccess, so all problems are reported together.
 */
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("AdjustData")]
    public class AdjustDataFunctionInfo : KDBaseFunctionInfo
    {

        public override string Name
        {
            get
            {
                return "AdjustData";
            }
        }
        public override int MinArgs
        {
            get
            {
                return 12;
            }
        }
        public override int MaxArgs
        {
            get
            {
                return 12;
            }
        }

        public override Core.DynamicForm.IOperationResult Validate4GUI(object[] args)
        {
            Core.DynamicForm.IOperationResult result = new Core.DynamicForm.OperationResult();

            // Null becomes empty text before the comparison, so two null organizations count as
            // equal and are rejected, as are "100" and "100". The comparison is exact, so "100"
            // and "100 " pass.
            string fromOrgId = args[1] == null ? string.Empty : args[1].ToString();
            string toOrgId = args[2] == null ? string.Empty : args[2].ToString();
            if (fromOrgId == toOrgId)
            {
                string title = ResManager.LoadKDString("合法性检测", "002410030023543", SubSystemType.REPORT);
                string text = ResManager.LoadKDString("核算组织和被投资公司应该控制不相同", "002410030026246", SubSystemType.REPORT);
                result.ValidationErrors.Add(new BOS.Core.Validation.ValidationErrorInfo(string.Empty, "0", 0, 0, "0", text, title, BOS.Core.Validation.ErrorLevel.SysError));
                result.IsSuccess = false;
            }

            // Index 3 holds the item; a null or whitespace-only value fails.
            string rptItem = args[3] == null ? string.Empty : args[3].ToString();
            if (string.IsNullOrWhiteSpace(rptItem))
            {
                string title = ResManager.LoadKDString("合法性检测", "002410030023543", SubSystemType.REPORT);
                string text = ResManager.LoadKDString("[项目]为必录", "002410030023544", SubSystemType.REPORT); 
                result.ValidationErrors.Add(new BOS.Core.Validation.ValidationErrorInfo(string.Empty, "0", 0, 0, "0", text, title, BOS.Core.Validation.ErrorLevel.SysError));
                result.IsSuccess = false;
            }

            // Index 7 holds the data type, so args must have at least eight elements or indexing
            // throws.
            string maValueTypeIndexInArgs = args[7] == null ? string.Empty : args[7].ToString();
            if (string.IsNullOrWhiteSpace(maValueTypeIndexInArgs))
            {
                string title = ResManager.LoadKDString("合法性检测", "002410030023543", SubSystemType.REPORT);
                string text = ResManager.LoadKDString("[数据类型]为必录", "002410030023545", SubSystemType.REPORT);
                result.ValidationErrors.Add(new BOS.Core.Validation.ValidationErrorInfo(string.Empty, "0", 0, 0, "0", text, title, BOS.Core.Validation.ErrorLevel.SysError));
                result.IsSuccess = false;
            }
            return result;
        }

    }
}
