/*
 * Declares the RptPage report function, which takes exactly one argument. It relies on inherited
 * evaluation because Evaluate is not overridden. NeedRecalculateWithItem is backed by a field that
 * starts true and can be changed through the setter.
 */
using FarPoint.CalcEngine;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("RptPage")]
    public class RptPageFunctionInfo : KDBaseFunctionInfo
    {
        public override string Name
        {
            get
            {
                return "RptPage";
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

        private bool _NeedRecalculateWithItem = true;
    }
}
