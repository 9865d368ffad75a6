/*
 * Declares the REF_F report function, which accepts seven to nine arguments and forwards
 * evaluation to the inherited implementation. NeedRecalculateWithItem uses a backing field that
 * starts true and can be changed through the setter.
 */
using FarPoint.CalcEngine;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("REF_F")]
    public class REF_FFunctionInfo : KDBaseFunctionInfo
    {
        public override string Name
        {
            get
            {
                return "REF_F";
            }
        }

        public override int MinArgs
        {
            get
            {
                // Together with MaxArgs this sets the allowed range of 7 to 9 arguments, so the
                // last two are optional.
                return 7;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 9;
            }
        }

        public override object Evaluate(object[] args)
        {
            return base.Evaluate(args);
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
