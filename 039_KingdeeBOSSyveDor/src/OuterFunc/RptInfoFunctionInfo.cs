/*
 * Declares the RptInfo report function, which takes exactly one argument. It adds a GUI-time check
 * that hands the arguments to the inherited ValidateRptInfoFunction and returns the collected
 * result. NeedRecalculateWithItem starts true and can be changed.
 */
using FarPoint.CalcEngine;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("RptInfo")]
    public class RptInfoFunctionInfo : KDBaseFunctionInfo
    {
        public override string Name
        {
            get
            {
                return "RptInfo";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 1;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 1;
            }
        }

        public override bool NeedRecalculateWithItem
        {
            get
            {
                return this._NeedRecalculateWithItem;
            }
            set
            {
                this._NeedRecalculateWithItem = value;
            }
        }

        public override IOperationResult Validate4GUI(object[] args)
        {
            OperationResult opResult = new OperationResult();
            // Passes the argument array, 0 and the result object to the inherited helper, then
            // returns opResult in whatever state the helper left it.
            ValidateRptInfoFunction(args, 0, opResult);
            return opResult;
        }

        private bool _NeedRecalculateWithItem = true;
    }
}
