/*
 * Declares the ACCTITEMHBS formula function with eleven arguments, validated at design time by the
 * shared CR check in KDBaseFunctionInfo.
 */
using Kingdee.BOS.Core.DynamicForm;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("ACCTITEMHBS")]
    public class AcctItemHbsFunctionInfo : KDBaseFunctionInfo
    {

        public override string Name
        {
            get
            {
                return "ACCTITEMHBS";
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
            // That check needs the item at index 2 and the data type at index 6, and it adds one
            // error for each that is blank.
            return Validate4CRFuncGUI(args);
        }



    }
}
