/*
 * Records one caller and callee pair and whether CallStackValidator allowed that call.
 */
using System.Reflection;

namespace Kingdee.BOS.CallStack
{
    public class MethodCallValidState
    {
        public MethodBase CallMethodBase { get; set; }

        public MethodBase CalledMethodBase { get; set; }

        public bool IsValidState { get; set; }
    }
}
