/*
 * Declares the RptDate report function with one required and one optional argument. It has no
 * Evaluate override, so evaluation comes entirely from the inherited implementation.
 * NeedRecalculateWithItem starts true and can be changed.
 */
using FarPoint.CalcEngine;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("RptDate")]
    public class RptDateFunctionInfo : KDBaseFunctionInfo
    {
        public override string Name
        {
            get
            {
                return "RptDate";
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
                return 2;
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

        private bool _NeedRecalculateWithItem = true;
    }
}
