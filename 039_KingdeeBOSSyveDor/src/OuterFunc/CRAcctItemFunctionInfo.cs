/*
 * Declares the CR_AcctItem report function. It accepts 11 or 12 arguments and hands its
 * designer-side argument check to the shared Validate4CRFuncGUI routine of the base class.
 */
using Kingdee.BOS.Core.DynamicForm;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    /// <summary>
    /// CR_AcctItem(基础数据账簿,记账账簿,会计月期,科目代码,币别,各种维度取数锚点,科目属性,核算维度组ID,维度值的标签,组件使用范围,具体要取数的维度名称,附加条件)
    /// </summary>
    [Serializable]
    [KDFunctionAttribDes("CR_AcctItem")]
    public class CRAcctItemFunctionInfo: KDBaseFunctionInfo
    {
        public override string Name
        {
            get { return "CR_AcctItem"; }
        }
        /// <summary>
        /// The twelfth argument, the extra condition in the summary, is optional, so MinArgs is one
        /// less than MaxArgs.
        /// </summary>
        public override int MinArgs
        {
            get { return 11; }
        }
        public override int MaxArgs
        {
            get { return 12; }
        }
        public override IOperationResult Validate4GUI(object[] args)
        {
            return Validate4CRFuncGUI(args);
        }
    }
}
