/*
 * Declares the AcctItem formula function with exactly eleven arguments. Evaluation is inherited,
 * and design-time validation only demands that the data type argument be filled.
 */
using FarPoint.CalcEngine;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("AcctItem")]
    public class AcctItemFunctionInfo : KDBaseFunctionInfo
    {

        public override string Name
        {
            get
            {
                return "AcctItem";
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
            // Index 7 is the eighth of the eleven arguments. A null or whitespace-only value adds
            // the required-data-type error and sets IsSuccess false.
            ValidateRptItemDataType(args, 7, result);
            return result;
        }
    }
}
