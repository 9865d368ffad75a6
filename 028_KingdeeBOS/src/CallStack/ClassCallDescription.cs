/*
 * Pairs a type with the call attributes found on it, as cached by CallDescriptionProvider.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.CallStack
{
    public class ClassCallDescription
    {
        public Type Type
        {
            get;
            set;
        }

        public List<AbstractCallAttribute> CallAttribues { get; set; }
    }
}
