/*
 * Reads methods from the current call stack by frame index, where frame 0 is the helper method
 * itself.
 */
using System.Diagnostics;
using System.Reflection;

namespace Kingdee.BOS.CallStack
{
    public class StackFrameExtensions
    {
        public static bool IsCallMethod(System.Reflection.MethodBase methodBase)
        {
            // Frame 2 is the caller of whoever called IsCallMethod; the result is true only when
            // that method equals methodBase.
            StackFrame stackFrame = new StackFrame(2);
            System.Reflection.MethodBase callMethondBase = stackFrame.GetMethod();
            if (callMethondBase == null)
            {
                return false;
            }
            if (callMethondBase == methodBase)
            {
                return true;
            }
            return false;
        }

        public static System.Reflection.MethodBase GetCallMethodBase(int level = 2)
        {
            // With the default of 2, this returns the caller of the method that called
            // GetCallMethodBase; a level beyond the top of the stack yields a frame whose
            // GetMethod returns null.
            StackFrame stackFrame = new StackFrame(level);
            System.Reflection.MethodBase callMethondBase = stackFrame.GetMethod();
            return callMethondBase;
        }
    }
}
