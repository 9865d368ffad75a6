using System;

namespace Kingdee.BOS.CallStack
{
    /// <summary>
    /// Passes when the caller is a public method named MethdoName of the type TypeName in the
    /// caller's assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class CallMethodAttribute : AbstractCallAttribute
    {
        public CallMethodAttribute()
        { }

        public CallMethodAttribute(string typeName, string methodName)
        {
            TypeName = typeName;
            MethdoName = methodName;
        }

        public string TypeName { get; set; }

        public string MethdoName { get; set; }
    }
}
