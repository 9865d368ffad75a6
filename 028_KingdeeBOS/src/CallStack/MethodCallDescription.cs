/*
 * Holds a method and the call attributes gathered from it and from its declaring type.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.CallStack
{
    public class MethodCallDescription
    {
        public System.Reflection.MethodBase MethodBase
        {
            get;
            set;
        }

        public List<AbstractCallAttribute> CallAttribues { get; set; }
    }
}
