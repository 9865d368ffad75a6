/*
 * Declares the REF report function, which takes exactly two arguments. Evaluate only forwards to
 * the inherited implementation. NeedRecalculateWithItem starts true and can be turned off through
 * its setter.
 */
using FarPoint.CalcEngine;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("REF")]
    public class REFFunctionInfo : KDBaseFunctionInfo
    {
        public override string Name
        {
            get
            {
                return "REF";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 2;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 2;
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

        /// <summary>
        /// Backing field for NeedRecalculateWithItem; it holds true until a caller assigns another
        /// value.
        /// </summary>
        private bool _NeedRecalculateWithItem = true;
    }
}
